/*
 * Shows one cost entry for a research item. It looks up the item's sprite and shows the amount as
 * "x" plus the cost. The amount is colored one way when the player owns at least that many and
 * another way when they do not.
 */
using UnityEngine;
using WuZiLianZhu;

public class CostItemInResearchLabItem : MonoBehaviour {

	public UISprite spCostIcon;
	public UILabel lblCostNum;

	public void Init(WZLZGameItemType costType, int cost)
	{
		WZLZGameItem configItem = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(costType);
		spCostIcon.spriteName = configItem._spriteName;

		WZLZDataManager gdMng = WZLZDataManager.Instance();
		uint gold = gdMng.GetItemCount(costType);

		if(gold >= cost)
			lblCostNum.color = new Color(0.44f, 0.30f, 0.24f);
		else
			lblCostNum.color = new Color(0.95f, 0.28f, 0.28f);

		lblCostNum.text = "x" + cost;
	}
}
