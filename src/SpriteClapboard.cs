/*
 * Orients a clapboard sprite from its SpaceTile direction: the two column directions turn it 90°,
 * and every other direction leaves it unrotated.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteClapboard : SpriteTile
{
    public SpriteClapboard()
        : base()
    {

    }

    public void SetClapboard(SpaceTile st)
    {
        if(goSprite == null)
        {
            return;
        }

        if(st.GetDirection() == Direction.ColUp || st.GetDirection() == Direction.ColDown)
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else
        {
            goSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
}
