/*
 * Sets a gateway sprite's art and orientation from its SpaceTile. The art name joins "Gateway"
 * with the pair id, so pair 2 uses "Gateway2". The rotation is -90° for ColUp, 90° for ColDown,
 * 180° for RowRight, and 0° for any other direction.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteGateway : SpriteTile
{
    public SpriteGateway() 
        : base()
    {

    }

    public void SetGateway(SpaceTile st)
    {
        if(goSprite == null)
        {
            return;
        }
        
        int gpId = st.GetGetwayPairId();
        string strSpriteName = "Gateway" + gpId;
        UISprite sprite = goSprite.GetComponent<UISprite>();
        if(sprite != null)
        {
            sprite.spriteName = strSpriteName;
        }
        
        if(st.GetDirection() == Direction.ColUp)
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, -90);
        }
        else if(st.GetDirection() == Direction.ColDown)
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else if(st.GetDirection() == Direction.RowRight)
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
}
