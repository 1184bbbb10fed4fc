/*
 * Lists the player's owned items in a scrolling grid split into two tabs, ordinary items and
 * skins, and shows a detail popup for the tapped entry with use, preview and discard actions. Each
 * tab change and each item change goes through getItemListWithTag, which filters the data
 * manager's item list by config effect type, and then refresh, which rebuilds the grid and clears
 * the selection. _tag and _currentSelectedItem are the shared state that UseItem, DiscardItem and
 * Preview act on. Show opens the two-tab view. ShowSkin opens the skin list and marks the dialog
 * as in game, which changes when the skin-update callback fires.
 */
using UnityEngine;
using static NorvaLin.TTPTools;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;
public class DialogWareHouse : TTPDialogBase 
{
	private int _capacity;
	
	private enum ItemTag
	{
		GameItem = 0,
		GameSkin = 1,
	}
	
	/// <summary>
	/// The selected tab; it decides which half of the item list refresh receives and which flags
	/// each entry is initialised with.
	/// </summary>
	private ItemTag _tag;

	
	/// <summary>
	/// 物品的grid
	/// </summary>
	public GameObject goGrid;
	
	/// <summary>
	/// 物品按钮
	/// </summary>
	public GameObject prefabItemInWareHouse;
	
	private commonCallbackInt cbUseItem;
	
	/// <summary>
	/// The entry whose details are open, or null. itemClick sets it, refresh and hideItemInfo clear
	/// it, and UseItem, DiscardItem and Preview return early while it is null.
	/// </summary>
	private ItemInWareHouse _currentSelectedItem;
	
	public UILabel lblItemName;
	
	public UILabel lblItemDesc;
	
	public GameObject btnUse;
	public GameObject btnPreview;
	public GameObject btnDiscard;
	
	public UISprite spriteBG;
	
	public GameObject nodeDesc;
	public UISprite spDetailsBg;
	
	public UIScrollView scrollView;
	
	/// <summary>
	/// 用来监听道具详情中隐藏道具详情的collider
	/// </summary>
	public GameObject maskCollider;
	
	/// <summary>
	/// 用来监听滚动item时隐藏道具详情的collider
	/// </summary>
	public GameObject scrollCollider;
	
	/// <summary>
	/// 道具的标签按钮
	/// </summary>
	public GameObject btnItemTag;
	
	/// <summary>
	/// 皮肤的标签按钮
	/// </summary>
	public GameObject btnSkinTag;
	
	/// <summary>
	/// 道具标签未选择显示的按钮
	/// </summary>
	public GameObject goGameItemUnSelect;
	
	/// <summary>
	/// 皮肤标签未选择显示的按钮
	/// </summary>
	public GameObject goSkinUnSelect;
	
	protected commonCallback _cbUpdateSkin;
	
	/// <summary>
	/// Set after a skin is used successfully; close reads it so that, when not in game,
	/// _cbUpdateSkin fires once on exit.
	/// </summary>
	private bool _isUpdateSkin;
	
	/// <summary>
	/// True only after ShowSkin. In game, the skin callback fires right after use instead of at
	/// close, and the result alert is delayed.
	/// </summary>
	private bool _isInGame;
	
	/// <summary>
	/// OnSkinTagClick runs first, so the dialog opens on the skin tab with its grid already built.
	/// </summary>
	public void Show(int capacity, List<WZLZItemData> lstGameItem, commonCallback cbClose = null, commonCallback cbUpdateSkin = null) {
		_capacity = capacity;
		doShowDialog();
		OnSkinTagClick(null);
		addEventListener();
		_cbClose = cbClose;
		_cbUpdateSkin = cbUpdateSkin;
	}
	
	public void ShowSkin(List<WZLZItemData> lstGameItem, commonCallback cbClose = null, commonCallback cbUpdateSkin = null) {
		_isInGame = true;
		doShowDialog();
		_tag = ItemTag.GameSkin;
		List<WZLZItemData> lst = getItemListWithTag(_tag);
		refresh(lst);
		// Only the mask and scroll listeners are assigned on this path; the tab buttons get no
		// handlers here.
		UIEventListener.Get(maskCollider).onClick = clickMask;
		UIEventListener.Get(scrollCollider).onClick = clickMask;
		scrollView.onDragStarted = hideItemInfo;
		_cbClose = cbClose;
		_cbUpdateSkin = cbUpdateSkin;
		
	}
	
	void init(List<WZLZItemData> lstGameItem) {
		List<WZLZItemData> lstItem = getItemListWithTag(_tag);
		refresh(lstItem);
	}
	
	/// <summary>
	/// Handlers are assigned with = rather than +=, so calling Show again replaces them instead of
	/// stacking them.
	/// </summary>
	void addEventListener() {
		//切换标签按钮事件
		UIEventListener.Get(btnItemTag).onClick = OnItemTagClick;
		UIEventListener.Get(btnSkinTag).onClick = OnSkinTagClick;
		
		UIEventListener.Get(maskCollider).onClick = clickMask;
		UIEventListener.Get(scrollCollider).onClick = clickMask;
		scrollView.onDragStarted = hideItemInfo;
	}
	
	
	/// <summary>
	/// 道具点击时的回调
	/// </summary>
	void itemClick(ItemInWareHouse item) {
		// The entry is marked selected before the comparison, so tapping the entry that is already
		// selected changes nothing else and keeps the popup as it is.
		item.SetSelected(true);
		if(_currentSelectedItem == item) {
			return;
		}
		else if(_currentSelectedItem != null) {
			_currentSelectedItem.SetSelected(false);
			showItemInfo(true);
			_currentSelectedItem = item;
			// updateBuildingInfo calls ShowNewFlag on _currentSelectedItem, so the assignment on
			// the line above must come first.
			updateBuildingInfo(item.GetGameItem(),item.transform.position);
			
		}
		else {
			showItemInfo(true);
			_currentSelectedItem = item;
			updateBuildingInfo(item.GetGameItem(),item.transform.position);

		}
		

	}
	
	
	void updateBuildingInfo(WZLZGameItemType item,Vector3 pos) {

		WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);
		
		lblItemName.text = LocalTextManager.SharedTextManager().GetItemName(item);
		lblItemDesc.text = LocalTextManager.SharedTextManager().GetItemDesc(item);
		
		// Hammer and undo items get neither a use nor a preview button. Skins get both, with the
		// use button moved left to x -80 to make room. Any other type gets only the use button, at
		// x 3.
		if(config._effectType == ITEM_EFFECT_TYPE.HAMMER ||
			config._effectType ==  ITEM_EFFECT_TYPE.UNDO) {
			btnUse.SetActive(false);
			btnPreview.SetActive(false);
		}
		else if(config._effectType == ITEM_EFFECT_TYPE.SKIN) {
			btnUse.SetActive(true);
			btnUse.transform.localPosition = new Vector3(-80f,-90,0);
			btnPreview.SetActive(true);
			
			//判断是否是新的皮肤
			bool isNewSkin = WZLZDataManager.Instance().GameData.HasNewSkinInRecord(config._id);
			// Opening a skin's details counts as seeing it, so its new mark is removed from the
			// saved data and from the grid entry.
			if(isNewSkin) {
				//去掉new skin的标示
				WZLZDataManager.Instance().GameData.RemoveNewSkinID(config._id);
				//去掉显示的new标示
				_currentSelectedItem.ShowNewFlag(false);
			}

		}
		else {
			btnUse.SetActive(true);
			btnUse.transform.localPosition = new Vector3(3f,-90,0);
			btnPreview.SetActive(false);
		}
		
		Vector3 offset = Vector3.zero;;
		// Entries on the left half (x <= 0) get the popup on their right. Entries on the right
		// half get it on their left, with the background mirrored. For example, pos.x 0.3 gives
		// the offset (-295, -180).
		if(pos.x <= 0) {
			spDetailsBg.flip = UIBasicSprite.Flip.Nothing;
			offset= new Vector3(295,-180,0);	
		}
		else {
			spDetailsBg.flip = UIBasicSprite.Flip.Horizontally;
			offset = new Vector3(-295,-180,0);
		}
		// The world position is set first, then the offset is added in local units, and z is set
		// to 0 so the popup stays in the UI plane.
		nodeDesc.transform.position = pos;
		nodeDesc.transform.localPosition += offset; 
		nodeDesc.transform.localPosition = new Vector3(nodeDesc.transform.localPosition.x,nodeDesc.transform.localPosition.y,0);
		// Keeps the popup from going below local y -530: a position that would land at y -600 is
		// raised to -530.
		int limitY = -530;
		if(nodeDesc.transform.localPosition.y < limitY) {
			nodeDesc.transform.localPosition = new Vector3(nodeDesc.transform.localPosition.x,-530f,nodeDesc.transform.localPosition.z);
		}
		
	}
	
	public void DiscardItem() {
		
		if(_currentSelectedItem == null)
			return;
		//放弃道具，物品数量减1
		GameItemManager.SharedGameItemManager().DiscardItem(_currentSelectedItem.GetGameItem());
		List<WZLZItemData> lstItem = getItemListWithTag(_tag);
		refresh(lstItem);
	}
	
	public void UseItem() {
		if(_currentSelectedItem == null)
			return;
		
		// The config is looked up here because hideItemInfo, called below, sets
		// _currentSelectedItem to null.
		WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(_currentSelectedItem.GetGameItem());
		
		GetRewardLogicResult result = GameItemManager.SharedGameItemManager().UseItem(_currentSelectedItem);
		
		// The popup closes and the selection is cleared whether or not the item was used
		// successfully.
		hideItemInfo();
		
		// On success, a skin change is either reported at once (in game) or remembered until
		// close; any rewards open a reward panel, and the tab is rebuilt so the counts are
		// current.
		if(result.isSuccess) {
			if(_tag == ItemTag.GameSkin) {
				_isUpdateSkin = true;
				if(_isInGame && _cbUpdateSkin != null) {
					_cbUpdateSkin();
				}
			}
			if(result.lstRewards.Count > 0) {
				//弹板提示获得奖励
				GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
				DialogRewardPanel dialog = goDialog.GetComponent<DialogRewardPanel>();
				string confirmText = LocalTextManager.SharedTextManager().GetText(TEXT_MESSAGE.TM_STAGE_CLEAR_CONFIRM);
				dialog.Show(result.lstRewards, null,confirmText);
				
			}
			
			List<WZLZItemData> lstItem = getItemListWithTag(_tag);
			refresh(lstItem);
		}
		
		
		
		string title = result.messageTitle;
		string text = result.messageText;
		// The message alert depends only on the result having both a title and a text, not on
		// whether the use succeeded.
		if(title != string.Empty && text != string.Empty) {
			//弹板提示获得奖励
			
			//如果是使用武器，并当前是皮肤界面，Delay 0.8秒后弹出说明
			if(_isInGame && _tag == ItemTag.GameSkin) {
				StartCoroutine(playDialogHint(0.8f,title,text,(WZLZGameItemType)config._unlockID));
			}
			else {
				GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
				DialogAlert dialog = goDialog.GetComponent<DialogAlert>();
				WZLZGameItem keyCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig((WZLZGameItemType)config._unlockID);
				dialog.Show(title,text,null,null,false,1.3f);
			}
		}
		
		
	}
	
	/// <summary>
	/// Waits the given number of seconds, then opens the same alert as the immediate branch,
	/// parented to this dialog's parent.
	/// </summary>
	IEnumerator playDialogHint(float delay,string messageTitle,string messageText, WZLZGameItemType type) {
		yield return new WaitForSeconds(delay);
		
		GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
		DialogAlert dialog = goDialog.GetComponent<DialogAlert>();
		WZLZGameItem keyCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(type);
		dialog.Show(messageTitle,messageText,null,null,false,1.3f);
		
	}
	
	/// <summary>
	/// Outside the game, a used skin is reported once, as the dialog closes, before the base close
	/// runs.
	/// </summary>
	protected override void close () {
		if(_isUpdateSkin && !_isInGame && _cbUpdateSkin != null) {
			_cbUpdateSkin();
		}
		base.close ();
	}
	
	public void Preview() {
		if(_currentSelectedItem == null) {
			return;
		}
		// There is no preview when the manager returns no stage config for the selected entry.
		StageConfig config = GameItemManager.SharedGameItemManager().GetPreviewStageConfig(_currentSelectedItem);
		if(config == null) {
			return;
		}
		
		// The board skin is switched to the previewed skin while the preview dialog is created and
		// shown, then the saved index is put back.
		int currentSkinIdx = BoardSkinManager.Instance().GetCurrentSkinIndex();
		
		WZLZGameItem skinItem = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(_currentSelectedItem.GetGameItem());
		int skinID = BoardSkinManager.Instance().GetSkinIdByItemId(skinItem._id);
		BoardSkinManager.Instance().SetCurrentIndex(skinID);
		
		GameObject goddialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogPreviewStage(transform.parent.gameObject);
		DialogPreviewStage dialog = goddialog.GetComponent<DialogPreviewStage>();
		WZLZGameItem itemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(_currentSelectedItem.GetGameItem());
		string text = LocalTextManager.SharedTextManager().GetItemName(itemCfg._type);
		// The preview's confirm action is UseItem, which acts on whatever _currentSelectedItem is
		// when it is pressed.
		dialog.Show(config,text,UseItem,null);
		
		BoardSkinManager.Instance().SetCurrentIndex(currentSkinIdx);
	}
	
	
	/// <summary>
	/// 刷新物品界面
	/// </summary>
	/// <param name='lstGameItem'>
	/// 物品的列表，注意，必须是已获得的物品列表
	/// </param>
	void refresh(List<WZLZItemData> lstGameItem) {
		// Old entries are destroyed and one new entry is created per list element; the skin and
		// item flags passed to Init come from _tag.
		clearNode(goGrid);
		
		for(int i = 0 ; i < lstGameItem.Count ; ++ i) {
			GameObject node = NGUITools.AddChild(goGrid,prefabItemInWareHouse);
			ItemInWareHouse item = node.GetComponent<ItemInWareHouse>();
			
			// Lets a drag that starts on an entry scroll the list.
			item.goCollider.AddComponent<UIDragScrollView>();
			
			bool isEquip = GameItemManager.SharedGameItemManager().isEquipItem(lstGameItem[i]._type);
			
			item.Init(lstGameItem[i]._type,itemClick,lstGameItem[i]._count,_tag == ItemTag.GameSkin,isEquip,_tag == ItemTag.GameItem);

		}
		UIGrid grid = goGrid.GetComponent<UIGrid>();
		grid.Reposition();
		goGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
		
		// A rebuild always ends with no selection and the popup hidden, because the old entry
		// objects no longer exist.
		_currentSelectedItem = null;
		showItemInfo(false);
		
	}
	
	
	/// <summary>
	/// 显示道具信息，随动画显示
	/// </summary>
	void showItemInfo(bool show) {
		// Showing restarts from zero scale and grows over 0.2 s; hiding shrinks to zero over 0.15
		// s but leaves nodeDesc active.
		if(show) {
			nodeDesc.SetActive(true);
			btnUse.SetActive(true);
			nodeDesc.transform.localScale = Vector3.zero;
			iTween.ScaleTo(nodeDesc,iTween.Hash("scale",Vector3.one,"time",0.2f,"easetype",iTween.EaseType.easeOutCubic));
		}
		else {
			iTween.ScaleTo(nodeDesc,iTween.Hash("scale",Vector3.zero,"time",0.15f,"easetype",iTween.EaseType.easeInCubic));
		}
	}
	
	void hideItemInfo() {
		showItemInfo(false);
		_currentSelectedItem = null;
	}
	
	void clickMask(GameObject go) {
		hideItemInfo();
	}
	
	
	public void OnItemTagClick(GameObject go) {	
		selectTag(ItemTag.GameItem);
		
		List<WZLZItemData> lstItem = getItemListWithTag(_tag);
		refresh(lstItem);
	}
	
	public void OnSkinTagClick(GameObject go) {
		selectTag(ItemTag.GameSkin);
		List<WZLZItemData> lstItem = getItemListWithTag(_tag);
		refresh(lstItem);
	}
	
	/// <summary>
	/// Stores the tag and switches the two overlay objects as a pair, so one is always active and
	/// the other hidden.
	/// </summary>
	void selectTag(ItemTag tag) {
		if(tag == ItemTag.GameItem) {
			_tag = ItemTag.GameItem;
			goGameItemUnSelect.SetActive(true);
			goSkinUnSelect.SetActive(false);
		}
		else {
			_tag = ItemTag.GameSkin;
			goGameItemUnSelect.SetActive(false);
			goSkinUnSelect.SetActive(true);
		}
	}
	
	/// <summary>
	/// Re-reads the whole owned list on every call and splits it by whether the config effect type
	/// is SKIN. Each half keeps the data manager's order.
	/// </summary>
	List<WZLZItemData>getItemListWithTag(ItemTag tag) {
		List<WZLZItemData> lst = WZLZDataManager.Instance().GetGameItemList();
		List<WZLZItemData> lstGameItem = new List<WZLZItemData>();
		List<WZLZItemData> lstSkin = new List<WZLZItemData>();
		
		foreach(WZLZItemData item in lst) {
			WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item._type);
			bool isSkin = config._effectType == ITEM_EFFECT_TYPE.SKIN;
			if(!isSkin) {
				lstGameItem.Add(item);
			}else {
				lstSkin.Add(item);
			}
		}
		if(tag == ItemTag.GameItem) {
			return lstGameItem;
		}
		else {
			
			return lstSkin;
		}
		
	}


	
}
