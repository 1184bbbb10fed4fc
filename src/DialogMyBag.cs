/*
 * Lists treasures in a scrollable grid under two tabs. The bag tab shows held items with their
 * counts. The gallery shows every configured treasure, and ones missing from the opened list are
 * drawn as unknown. The bag tab is built once the show animation finishes, and clicking a listed
 * item opens its detail dialog.
 */
using UnityEngine;
using WuZiLianZhu;
using System.Collections.Generic;

public class DialogMyBag : NORDETIADialogBase
{
	public GameObject prefabUITreasureItem;
	public GameObject prefabDialogTreasureItemDetail;
	public GameObject goGrid;
	public UIButton btnInMyBag;
	public UIButton btnGallery;
	
	public void show()
	{
		doShowDialog();
	}
	
	protected override void showDone()
	{
		base.showDone();
		btnInMyBagClick();
	}
	
	protected override void close()
	{
		NorvaLin.NORDETIATools.clearNode(goGrid);
		base.close();
	}
	
	public void btnInMyBagClick()
	{
		createItemsInBag();
		// Disabling the current tab's button marks it as active and leaves only the other tab
		// clickable.
		btnInMyBag.isEnabled = false;
		btnGallery.isEnabled = true;
	}
	
	public void btnGalleryClick()
	{
		createItemsInGallery();
		btnInMyBag.isEnabled = true;
		btnGallery.isEnabled = false;
	}
	
	private void createItemsInBag()
	{
		NorvaLin.NORDETIATools.clearNode(goGrid);
		
		Dictionary<int, int> mapBag = WZLZAccountManager.SharedAccountManager().getTreasureItemInBag();
		
		foreach(int id in mapBag.Keys)
		{
			int num = mapBag[id];
			WZLZTreasureItem config = WZLZConfigManager.sharedConfigManager().getTreasureItem(id);
			
			GameObject go = NGUITools.AddChild(goGrid, prefabUITreasureItem);
			UITreasureItem item = go.GetComponent<UITreasureItem>();
			item.init(config, num, gridItemClick);
		}
		
		// Reposition lays out the new children, and ResetPosition scrolls the parent back to the
		// start; the grid's parent must carry a UIScrollView.
		goGrid.GetComponent<UIGrid>().Reposition();
		goGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void createItemsInGallery()
	{
		NorvaLin.NORDETIATools.clearNode(goGrid);
		
		List<WZLZTreasureItem> lst= WZLZConfigManager.sharedConfigManager().lstTreasureItem;
		
		// A missing item list leaves the gallery empty after the clear.
		if (lst == null)
			return;
		
		List<int> lstOpend = WZLZAccountManager.SharedAccountManager().getOpenedTreasureList();
		
		foreach(WZLZTreasureItem config in lst)
		{
			GameObject go = NGUITools.AddChild(goGrid, prefabUITreasureItem);
			UITreasureItem item = go.GetComponent<UITreasureItem>();
			if (lstOpend.Contains(config.id))
				item.init(config, gridItemClick);
			else
				item.initAsUnknown();
		}
		
		goGrid.GetComponent<UIGrid>().Reposition();
		goGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void gridItemClick(int id)
	{
		Debug.Log("gridItemClick: " + id);
		
		// The detail dialog is added to this dialog's parent at z = -200 with panel depth 200, so
		// it sits in front of this one.
		GameObject dialogObject = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, prefabDialogTreasureItemDetail);
		dialogObject.transform.localPosition = new Vector3(0,0,-200);
		WZLZTreasureItem treasure = WZLZConfigManager.sharedConfigManager().getTreasureItem(id);
		dialogObject.GetComponent<DialogTreasureItemDetail>().show(treasure);
		dialogObject.GetComponent<UIPanel>().depth = 200;
	}
}
