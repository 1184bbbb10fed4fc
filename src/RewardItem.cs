/*
 * Shows one reward: the icon sprite comes from the game item config for the type number, and the
 * label reads "x" plus the count, e.g. "x3".
 */
using UnityEngine;
using WuZiLianZhu;

public class RewardItem : MonoBehaviour {

    public UISprite sprtIcon;
    public UILabel lblNum;

    public void SetRewardItem(int type, int num)
    {
        WZLZGameItemType gameItemType = (WZLZGameItemType)type;
        WZLZGameItem item = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(gameItemType);
        sprtIcon.spriteName = item._spriteName;

        lblNum.text = "x" + num;
    }

    public void SetPosAndScale(Vector3 pos, float scale)
    {
        transform.localPosition = pos;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
