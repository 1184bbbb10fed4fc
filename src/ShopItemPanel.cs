/*
 * Builds the gem shop's item tab. On first show it sorts the shop config into skin, function-item
 * and stamina sections, fills each grid with ItemInShop cells, and stacks the three sections
 * vertically by their row counts. Tapping a cell toggles an animated detail popup, or opens a
 * stage preview for items whose config _effectType is 6. Buying checks the gem balance, then
 * spends gems, grants the item and shows a reward dialog. If the balance is too low it opens a
 * dialog that can jump to the charge tab of the owning DialogGameShop. _selectShopItem is the
 * shared state linking the popup, the buy button and the preview's buy callback.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;

using WuZiLianZhu;

public class ShopItemPanel : MonoBehaviour 
{	
	public GameObject prefabItemInShop;
	
	public UISprite spIcon;
	public UILabel lblDetailName;
	public UILabel lblDetailDesc;
	public UILabel lblNum;
	public GameObject btnBuy;
	public GameObject btnDetailClose;
	public GameObject nodeDesc;
	public UIScrollView scrollView;
	public GameObject goDetailMask;
	public GameObject maskCollider;
	public GameObject scrollCollider;

	public GameObject nodeSkin;
	public GameObject nodeItem;
	public GameObject nodeStamina;
	
	public GameObject goGridSkin;
	public GameObject goGridFuctionItem;
	public GameObject goGridStamina;
	
	public UISprite spSkinBg;
	public UISprite spFuncItemBg;
	public UISprite spStaminaBg;
	
	enum ShopItemType
	{
		SkinType = 1,
		ItemType = 2,
		StaminaType = 3,
	}

	/// <summary>
	/// Stored only on the first ShowShopItem and used by showChargePanel to switch to the charge
	/// tab.
	/// </summary>
	DialogGameShop _dialogshopComp;
	bool _isInit = false;
	/// <summary>
	/// The cell whose details or preview is open. It is null when nothing is selected, and
	/// OnBuyClick and buySelectItem buy it.
	/// </summary>
	private ItemInShop _selectShopItem = null;
	
    void addEventListener()
    {
		// Assigned with =, so these replace earlier handlers. Tapping the mask, the scroll area or
		// the close button, or starting a drag, all close the popup.
		UIEventListener.Get(maskCollider).onClick = OnHideClick;
		UIEventListener.Get(scrollCollider).onClick = OnHideClick;
		UIEventListener.Get(btnBuy).onClick = OnBuyClick;
		UIEventListener.Get(btnDetailClose).onClick = OnHideClick;
		scrollView.onDragStarted = hideItemInfo;
    }

	#region private func

    private void showItemInfo(bool show)
    {
		// The node stays active even when hiding; the y-scale tween down to 0 is what makes it
		// disappear.
		nodeDesc.SetActive(true);
        if (show)
        {
			// Grows from a flat y-scale of 0 to full size in 0.2 s. Hiding shrinks it back in 0.15
			// s.
			nodeDesc.transform.localScale = new Vector3(1, 0, 1);
			iTween.ScaleTo(nodeDesc, iTween.Hash ("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

            goDetailMask.gameObject.SetActive(true);
        }
        else
        {
			iTween.ScaleTo(nodeDesc, iTween.Hash ("scale", new Vector3(1, 0, 1), "time", 0.15f, "easetype", iTween.EaseType.easeInCubic));

            goDetailMask.gameObject.SetActive(false);
        }
    }

    private void updateItemInfo(WZLZGameItemType item, Vector3 pos)
    {
        WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);
        lblDetailName.text = LocalTextManager.SharedTextManager().GetItemName(item);
        lblDetailDesc.text = LocalTextManager.SharedTextManager().GetItemDesc(item);
        spIcon.spriteName = config._spriteName;
        spIcon.MakePixelPerfect();
    }

    private void hideItemInfo()
    {
        showItemInfo(false);
		
		if (_selectShopItem != null) 
		{
			_selectShopItem.SetSelected(false);
			_selectShopItem = null;
		}
    }
	
	private void quickHideItemInfo()
	{
		// Collapses the popup at once with no tween. It leaves _selectShopItem and its selected
		// flag alone.
		nodeDesc.transform.localScale = new Vector3(1, 0, 1);
		goDetailMask.gameObject.SetActive(false);
	}

    private void showItemInfo(ItemInShop item)
    {
        item.SetSelected(true);
        // Tapping the open cell again closes its popup. The SetSelected(true) above is then undone
        // by hideItemInfo.
        if (_selectShopItem == item)
        {
            hideItemInfo();
        }
        else if (_selectShopItem != null)
        {
            _selectShopItem.SetSelected(false);
            WZLZGameItem gameItemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item.GetGameItem());
            // Items with _effectType 6 open the preview dialog and not the popup. They are still
            // stored as the selection so the preview's buy callback can find them.
            if (gameItemConfig._effectType == 6)
            {
                _selectShopItem = item;
                PreviewSkin(item, item._config.price);
            }
            else
            {
                showItemInfo(true);
                _selectShopItem = item;

                updateItemInfo(item.GetGameItem(), item.transform.position);
                lblNum.text = item._config.price.ToString();
            }
        }
        else
        {
            // Same branches as above, for when no earlier selection needs clearing.
            WZLZGameItem gameItemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item.GetGameItem());
            if (gameItemConfig._effectType == 6)
            {
                _selectShopItem = item;
                PreviewSkin(item, item._config.price);
            }
            else
            {
                showItemInfo(true);
                _selectShopItem = item;

                updateItemInfo(item.GetGameItem(), item.transform.position);
                lblNum.text = item._config.price.ToString();
            }
        }
    }
	
	#endregion

	#region Event
	void OnHideClick(GameObject go)
	{
		hideItemInfo();
	}
	
	#endregion
	
	#region public

    public void ShowShopItem(DialogGameShop dialogshopComp)
    {
        // Only the first call builds the lists and wires the listeners; later calls do nothing and
        // keep the first dialog reference.
        if (!_isInit)
        {
            _isInit = true;

            addEventListener();
            showItemList();

            _dialogshopComp = dialogshopComp;
        }
    }
	
	#endregion
	
	#region Public Item

	void showItemList()
	{
		List<WZLZShopItemConfig> lstConfig = WZLZConfigManager.sharedConfigManager().getShopItemConfigList();

		List<WZLZShopItemConfig> lstSkin = new List<WZLZShopItemConfig>();
		List<WZLZShopItemConfig> lstFunctionItem = new List<WZLZShopItemConfig>();
		List<WZLZShopItemConfig> lstStamina = new List<WZLZShopItemConfig>();
		// Type 1 is skins and type 2 is function items. Every other type value, not only 3, goes
		// into the stamina section.
		foreach (var item in lstConfig) 
		{
			if (item.type == (int)ShopItemType.SkinType) 
			{
				lstSkin.Add(item);
			}
			else if (item.type == (int)ShopItemType.ItemType) 
			{
				lstFunctionItem.Add(item);
			}
			else 
			{
				lstStamina.Add(item);
			}
		}
		
		showSkinItemList(lstSkin);
		showFunctionItemList(lstFunctionItem);
		showStaminaItemList(lstStamina);
		// Runs after all three grids are filled, because it uses their counts to place the
		// sections.
		reflashLayout(lstSkin.Count, lstFunctionItem.Count, lstStamina.Count);
		
		// Resets any selection left from a previous build and scrolls back to the top.
		hideItemInfo();
		scrollView.ResetPosition();
	}

	void showSkinItemList(List<WZLZShopItemConfig> lstShopItem)
	{
		NORDETIATools.clearNode(goGridSkin);
		foreach (var item in lstShopItem) 
		{
			GameObject obj = NGUITools.AddChild(goGridSkin, prefabItemInShop);
			ItemInShop itemShopComp = obj.GetComponent<ItemInShop>();
			// Lets drags that start on a cell scroll the list, not just click it.
			itemShopComp.goCollider.AddComponent<UIDragScrollView>();
			
			bool isAlreadyBuy = false;
			// A skin counts as bought when any owned item's config _id equals the shop entry's
			// itemID. The full owned list is scanned once per skin cell.
			List<WZLZItemData> lstItem = WZLZDataManager.Instance().GetGameItemList();
			foreach (var flagItem in lstItem) 
			{
				WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(flagItem._type);
				if (config._id == item.itemID)
				{
					isAlreadyBuy = true;
					break;
				}
			}
			
			// Owned skins show the bought marker and get no buy callback (see ItemInShop.Init).
			itemShopComp.Init(item, showItemInfo, buyShopItem, 1, false, isAlreadyBuy);
		}
	}
	
	//实时购买皮肤时需要刷新Item
	void refreshSkinItem()
	{
		List<WZLZShopItemConfig> lstConfig = WZLZConfigManager.sharedConfigManager().getShopItemConfigList();
		
		List<WZLZShopItemConfig> lstSkin = new List<WZLZShopItemConfig>();
		foreach (var item in lstConfig) 
		{
			if (item.type == (int)ShopItemType.SkinType) 
			{
				lstSkin.Add(item);
			}
		}
		
		// Rebuilds only the skin grid and does not rerun reflashLayout, so it relies on the skin
		// count staying the same.
		showSkinItemList(lstSkin);
	}
	
	void showFunctionItemList(List<WZLZShopItemConfig> lstShopItem)
	{
		NORDETIATools.clearNode(goGridFuctionItem);
		foreach (var item in lstShopItem) 
		{
			GameObject obj = NGUITools.AddChild(goGridFuctionItem, prefabItemInShop);
			ItemInShop itemShopComp = obj.GetComponent<ItemInShop>();
			itemShopComp.goCollider.AddComponent<UIDragScrollView>();
			
			itemShopComp.Init(item, showItemInfo, buyShopItem, 1, false, false);
		}
	}
	
	void showStaminaItemList(List<WZLZShopItemConfig> lstShopItem)
	{
		NORDETIATools.clearNode(goGridStamina);
		foreach (var item in lstShopItem) 
		{
			GameObject obj = NGUITools.AddChild(goGridStamina, prefabItemInShop);
			ItemInShop itemShopComp = obj.GetComponent<ItemInShop>();
			itemShopComp.goCollider.AddComponent<UIDragScrollView>();
			
			itemShopComp.Init(item, showItemInfo, buyShopItem, 1, false, false);
		}
	}
	
	void reflashLayout(int skinItemCount, int fuctionItemCount, int staminaItemCount)
	{
		goGridSkin.GetComponent<UIGrid>().Reposition();
		goGridFuctionItem.GetComponent<UIGrid>().Reposition();
		goGridStamina.GetComponent<UIGrid>().Reposition();
		
		// Sections are three cells wide (count / 3.0, rounded up). For example, 4 skins give 2
		// rows and a background height of 2 * 280 + 60 = 620, and the function section then starts
		// at 472 - 130 - 560 = -218. An empty section has 0 rows, a 60-high background, and takes
		// up only its title height.
		const int firstY = 472;
		int cellH = 280;
		int titleH = 130;
		
		int skinY = firstY;
		int skinRow = Mathf.CeilToInt(skinItemCount / 3.0f);
		nodeSkin.transform.localPosition = new Vector3(0f, skinY, 0f);
		spSkinBg.height = skinRow * cellH + 60;
		
		int fuctionItemY = skinY - titleH - cellH * skinRow;
		int fuctionItemRow = Mathf.CeilToInt(fuctionItemCount / 3.0f);
		nodeItem.transform.localPosition = new Vector3(0f, fuctionItemY, 0f);
		spFuncItemBg.height = fuctionItemRow * cellH + 60;
		
		int staminaItemY = fuctionItemY - titleH - cellH * fuctionItemRow;
		int staminaItemRow = Mathf.CeilToInt(staminaItemCount / 3.0f);
		nodeStamina.transform.localPosition = new Vector3(0f, staminaItemY, 0f);
		spStaminaBg.height = staminaItemRow * cellH + 60;
	}
	
	public void OnBuyClick(GameObject go)
	{
		// buyShopItem returns early when nothing is selected, so pressing buy with no selection
		// only hides the popup.
		buyShopItem(_selectShopItem);
		_selectShopItem = null;
		quickHideItemInfo();
	}
	
	void buyShopItem(ItemInShop item)
	{
		if (item == null)
		{
			return;
		}
		
		tryBuyItem(item._config.price, (WZLZGameItemType)item._config.itemID);
	}
	
	bool tryBuyItem(int costGem, WZLZGameItemType type)
    {
		WZLZDataManager dataMgr = WZLZDataManager.Instance();
		// Too few gems opens a dialog with showChargePanel as its callback, and nothing is spent.
		if (dataMgr.GetGem() < costGem)
		{
			GameObject objNotEnough = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(transform.parent.gameObject);
			DialogNotEnoughGem notEnoughComp = objNotEnough.GetComponent<DialogNotEnoughGem>();
			notEnoughComp.Show(showChargePanel, DialogNotEnoughGemJumpType.ShopGemPanel);
			return false;
		}
		
		// Gems are spent before the item is added, and each purchase grants exactly one unit.
		dataMgr.ConsumeGem((uint)(costGem));
		dataMgr.AddGameItem(type, 1);
		
		showReward(type);

        //皮肤购买后选择皮肤
        if ((int)type >= (int)WZLZGameItemType.RainbowSkin && (int)type <= (int)WZLZGameItemType.NTheme_112)
		{
			WZLZGameItem gameItemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(type);
            int skinId = BoardSkinManager.Instance().GetSkinIdByItemId(gameItemConfig._id);
            BoardSkinManager.Instance().SetCurrentIndex(skinId);
			showItemList();
		}
		
		return false;
    }

    void showReward(WZLZGameItemType type)
    {
		GameObject objReward = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(gameObject);
		DialogRewardPanel rewardComp = objReward.GetComponent<DialogRewardPanel>();
		List<WZLZRewardItemData> lstReward = new List<WZLZRewardItemData>();
		WZLZRewardItemData rewardData = new WZLZRewardItemData();
		rewardData._type = type;
		rewardData._count = 1;
		lstReward.Add(rewardData);
		// The dialog shows the single bought item with count 1 under localized text 197.
		string lb = LocalTextManager.SharedTextManager().GetText(197);
		rewardComp.Show(lstReward, null, lb);
    }

    void showChargePanel()
    {
        // Passes null as the clicked object and relies on _dialogshopComp having been set by
        // ShowShopItem.
        _dialogshopComp.OnChargeTagClick(null);
    }
	
    public void PreviewSkin(ItemInShop skin, int cost)
    {
        if (skin == null)
        {
            return;
        }

        // If the item has no preview stage, nothing opens.
        StageConfig superPreviewStageConfig = GameItemManager.SharedGameItemManager().GetPreviewStageConfig(skin);
        if (superPreviewStageConfig != null)
        {
            // The previewed skin is made current only while the dialog is created and ShowInShop
            // runs. The player's own skin index is restored right after.
            int currentSkinIndex = BoardSkinManager.Instance().GetCurrentSkinIndex();
            WZLZGameItem gameItemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(skin.GetGameItem());
            int skinId = BoardSkinManager.Instance().GetSkinIdByItemId(gameItemConfig._id);
            BoardSkinManager.Instance().SetCurrentIndex(skinId);
            GameObject objPreview = WZLZSpriteFactory.sharedPrefabManager().CreateDialogPreviewStage(transform.parent.gameObject);
            DialogPreviewStage previewComp = objPreview.GetComponent<DialogPreviewStage>();

            WZLZGameItem itemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(skin.GetGameItem());
            string lb = LocalTextManager.SharedTextManager().GetItemName(itemConfig._type);
            // buySelectItem is the dialog's buy callback, so buying from the preview goes through
            // the same gem check as the shop button.
            previewComp.ShowInShop(superPreviewStageConfig, lb, cost, buySelectItem, null);
            BoardSkinManager.Instance().SetCurrentIndex(currentSkinIndex);
        }
    }

    void buySelectItem()
    {
        buyShopItem(_selectShopItem);

		// Clears the selection whether or not the purchase went through.
		_selectShopItem = null;
    }
	
	#endregion
}
