/*
 * Builds one shop cell on top of the warehouse item cell: it adds a price label, a buy button and
 * a "bought" marker. Clicks on the cell and on the buy button go to two separate callbacks.
 */
using UnityEngine;
using WuZiLianZhu;

public class ItemInShop : ItemInWareHouse 
{
	public GameObject btnBuy;
	public UILabel lblPrice;
	public GameObject goAlreadyBuy;
	
	[HideInInspector]
	public WZLZShopItemConfig _config;
	
	private cbItemInShopClick _cbBuy;
	private cbItemInShopClick _cbClick;
	
	public void Init (WZLZShopItemConfig config, cbItemInShopClick cb, cbItemInShopClick cbBuy, int itemCount = 1, bool isEquip = false, bool isSkinAlreadyBuy = false)
	{
		_config = config;
		
		lblPrice.text = config.price.ToString();
		
		_cbBuy = cbBuy;
		_cbClick = cb;
		// Assigns with = so a repeated Init replaces the buy handler instead of adding a second
		// one.
		UIEventListener.Get(btnBuy).onClick = OnBuyClick;
		// Shows the item with a count of 1 and the count label hidden. Cell clicks go through
		// OnItemClick.
		Init((WZLZGameItemType)config.itemID, OnItemClick, 1, false, false, false);
		bool showFuctionItemFinish = isSkinAlreadyBuy;
		if (goAlreadyBuy != null) 
		{
			goAlreadyBuy.SetActive(showFuctionItemFinish);
		}
		
		// An owned skin gets its buy callback cleared, which disables both the buy button and
		// OnItemClick.
		if (isSkinAlreadyBuy) 
		{
			_cbBuy = null;
		}
	}
	
	public void OnItemClick (ItemInWareHouse item)
	{
		if (_cbBuy != null)
		{
			_cbClick(this);
		}
	}
	
	public void OnBuyClick (GameObject go)
	{
		if (_cbBuy != null)
		{
			_cbBuy(this);
		}
	}
	
	public delegate void cbItemInShopClick (ItemInShop item);
}
