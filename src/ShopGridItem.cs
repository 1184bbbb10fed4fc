/*
 * One shop cell: init shows the price and currency icon and keeps the item id, and a click passes
 * that id to the buy callback.
 */
using UnityEngine;
using NorvaLin;

public class ShopGridItem : MonoBehaviour 
{
	public UISprite spriteIcon;
	public UILabel lblName;
	public UISprite spriteMoney;
	public UILabel lblMoney;

	private int itemId;
	private TTPTools.commonCallbackInt callbackBuy;

	public void init(WZLZShopItemConfig cfg, TTPTools.commonCallbackInt cb) 
	{
		itemId = cfg.id;
		lblMoney.text = "" + cfg.price;
		callbackBuy = cb;
        // Type 1 shows the money icon; every other type shows the gem icon.
        if (cfg.type == 1)
        {
            spriteMoney.spriteName = "iconMoney";
        }
        else
        {
            spriteMoney.spriteName = "iconGem";
        }
        spriteMoney.width = 40;
        spriteMoney.height = 40;
	}

	public void btnBuyClick() 
	{
		if (callbackBuy != null)
		{
			callbackBuy(itemId);
		}
	}
}
