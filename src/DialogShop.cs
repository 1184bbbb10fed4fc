/*
 * A shop dialog with two tabs sharing one grid: the buy tab lists shop items one per row, and the
 * sell tab lists bag treasures three per row. Each tab rebuild clears the grid and sets its own
 * cell layout before repositioning. Selling opens a sell dialog whose confirm callback removes the
 * item, adds its price in gold and rebuilds the sell list.
 */
using UnityEngine;
using WuZiLianZhu;
using System.Collections.Generic;

public class DialogShop : NORDETIADialogBase
{
	public GameObject goGrid;
	public GameObject prefabShopGridItem;
	public UIButton btnBuy;
	public UIButton btnSell;
	
	public GameObject prefabUISellTreasureItem;
	public GameObject preafbDialogSellTreasureItem;
	
	public void Show()
	{
		// The buy tab is built before the open animation, so the dialog opens showing shop items.
		btnBuyClick();
		doShowDialog();
	}
	
	private void createBuyItem()
	{
		NorvaLin.NORDETIATools.clearNode(goGrid);
		List<WZLZShopItemConfig> lst = WZLZConfigManager.sharedConfigManager().getShopItemConfigList();
		foreach(WZLZShopItemConfig item in lst)
		{
			GameObject go = NGUITools.AddChild(goGrid, prefabShopGridItem);
			go.GetComponent<ShopGridItem>().init(item, buyItem);
		}
		
		UIGrid grid = goGrid.GetComponent<UIGrid>();
		// Both tabs share the grid, so each rebuild must set maxPerLine and cell size: here one
		// column of 500 by 120 cells.
		grid.maxPerLine = 1;
		grid.cellWidth = 500;
		grid.cellHeight = 120;
		grid.Reposition();
		goGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void buyItem(int id)
	{
		WZLZShopItemConfig config = WZLZConfigManager.sharedConfigManager().getShopItemConfig(id);
		if(config == null)
			return;
		
		// Only type 1 items are handled: with gold at or above the price, the price is spent;
		// otherwise nothing happens.
		if (config.type == 1) //gold
		{
			WZLZDataManager dataMgr = WZLZDataManager.Instance();
			if (config.price <= dataMgr.GetGold())
			{
				dataMgr.ConsumeGold((uint)config.price);
			}
		}
	}
	
	//sell 是dialog 子功能
	private void createSellItem()
	{
		NorvaLin.NORDETIATools.clearNode(goGrid);
		Dictionary<int, int> mapBag = WZLZAccountManager.SharedAccountManager().getTreasureItemInBag();

		foreach(int id in mapBag.Keys)
		{
			int num = mapBag[id];
			WZLZTreasureItem config = WZLZConfigManager.sharedConfigManager().getTreasureItem(id);

			GameObject go = NGUITools.AddChild(goGrid, prefabUISellTreasureItem);
			UITreasureItem item = go.GetComponent<UITreasureItem>();
			item.init(config, num, sellItemClick);
		}

		UIGrid grid = goGrid.GetComponent<UIGrid>();
		grid.maxPerLine = 3;
		grid.cellWidth = 160;
		grid.cellHeight = 160;
		grid.Reposition();
		goGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void sellItemClick(int id)
	{
		Debug.Log("sellItemClick: " + id);
		
		// The sell dialog is created as a sibling of this dialog at PlayerMapDefine.DIALOG_ZPOS.
		GameObject dialogObject = NorvaLin.NORDETIATools.createDialogObject(this.gameObject.transform.parent.gameObject,
		                                                                 preafbDialogSellTreasureItem,
		                                                                 PlayerMapDefine.DIALOG_ZPOS,
		                                                                 0.1f);
		
		DialogSellTreasureItem dialog = dialogObject.GetComponent<DialogSellTreasureItem>();
		
		if (dialog != null)
		{
			dialog.Show(id, doSellItem);
		}
		else
		{
			Debug.LogWarning("dialog == null");
		}
	}
	
	private void doSellItem(int id)
	{
		WZLZAccountManager aMgr = WZLZAccountManager.SharedAccountManager();
		WZLZTreasureItem config = WZLZConfigManager.sharedConfigManager().getTreasureItem(id);
		
		// The price is read from config before sellTreasureItem runs, and the gold added equals
		// that full price.
		int price = config.price;
		aMgr.sellTreasureItem(id);
		WZLZDataManager.Instance().AddGold((uint)price);
		
		updateSellItem();
	}
	
	private void updateSellItem()
	{
		createSellItem();
	}
	
	public void btnBuyClick()
	{
		btnBuy.isEnabled = false;
		btnSell.isEnabled = true;
		createBuyItem();
	}
	
	public void btnSellClick()
	{
		btnBuy.isEnabled = true;
		btnSell.isEnabled = false;
		createSellItem();
	}
}
