/*
 * Runs the player's map scene: on entry it caches shared managers, builds the big map and the
 * walking prince, loads the settings panel from stored options, wires the HUD buttons to handlers
 * that open dialogs, and then may start or resume a guide. Awake must fetch the avatar manager
 * before onEnter, and init must run before any guide or HUD handler, because they use the managers
 * it caches. onResume only refreshes avatars, the map and the HUD signs, and onExit clears the
 * avatar nodes. Shared state includes _isCloseguide, stored in PlayerPrefs, and _firstNoticeFlag,
 * which makes only the first announcement reply lead on to another panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
using DragonBones;

public class PlayerMapSceneControllerNew : ttpSceneControllerBase
{
	public BigMap _bigMap;
	public GameObject goHud;
	public UIHudInfo _hudInfo;
	public GameObject goKGFDebug;
	
	public UIPopupList popupListLanguager;

	public UIPopupList popupListSpeed;

	public GameObject goScreenBlock;
	
	public GameObject goNodePrince;
	
	public GameObject goMusic;
	
	public GameObject goSound;

	public GameObject goQuit;
	
	public GameObject goDebug;
	
	public UISprite spMusic;
	
	public UISprite spSound;
	
	public GameObject nodeGameSpeed;
	
	public GameObject btnGiftCode;
	public GameObject bgSettingInside;
	public GameObject bgSettingInside2;
	public UISprite bgSettingOutside;
	public UISprite bgSettingOutsideFrame;
	public GameObject goLabelVersion;

	/// <summary>
	/// Mirrors the stored music option. initSettingPanel loads it and OnBtnMusicChange flips it
	/// through setMusicSwitch, which also writes it back to the option data.
	/// </summary>
	private bool _musicSwitch = false;
	
	private bool _soundSwitch = false;
	
	/// <summary>
	/// Achievement chosen in the debug popup by OnAchievementChange and used by
	/// OnAddAchievementClick. It stays Ball until the popup changes.
	/// </summary>
	private WuZiLianZhu.WZLZAchievementType debugAchievementTye = WuZiLianZhu.WZLZAchievementType.Ball;
	
	public UIPopupList uiPopAchievement;
	
	public UIInput inputAchievement;
	
	// ad
	public GameObject goBtnAd;
	
	
	
    override public void onEnter(int para)
    {
		// The base class runs first. After it, the button panel is collapsed and init runs on
		// every entry, not just the first.
		base.onEnter (para);
		// set hudinfo button panel hide
		if (_hudInfo.getButtonPanelStretch ()) 
		{
			_hudInfo.QuickHideButtonPanel();
		}
		
		// normal init step
		init ();
		
		// The prologue guide is marked complete before its dialog is created, so the dialog
		// appears on one entry only and later entries skip it.
		bool isCompleteGuide = GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.RecordPrologueID);
		if(!isCompleteGuide)
		{
			WZLZDataManager.Instance().CompleteGuide(WZLZDefine.RecordPrologueID);
			GameObject dialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialogPrologue;
			GameObject go = TTPTools.createDialogObjectInPool(this.transform.parent.gameObject, 
			                                                  dialog, 
			                                                  WuZiLianZhu.PlayerMapDefine.DIALOG_ZPOS, 
			                                                  0.1f);
			go.transform.localScale = Vector3.one;
		}
		// CheckGuideTrigger also returns false while a guide is already running. In that case this
		// branch restarts the running guide at its stored stage, passing false where a new guide
		// would pass true, unless the player has turned guides off.
		if(CheckGuideTrigger() == false)
		{
			if(_guideMng.HasGuideRunning() && !_isCloseguide)
			{
				int targetStage = _guideMng.GetGuideStage();
				_guideMng.BeginNewGuide(targetStage, null, false);
			}
		}
		
		Umeng.Analytics.Event(WZLZDefine.GA_EVENT_MAPSCENEINITDONE);
    }
    
    public override void onResume()
    {
        // Unlike onEnter, this does not call init. Handlers, the prince and the settings panel
        // keep their state, and only the avatars, the map and the HUD signs are refreshed.
        base.onResume();
        _stagePlayerAvatarManager.RefreshFriendsAvatar();
		_bigMap.ResumeBigMap();
		if (_hudInfo.getButtonPanelStretch()) 
		{
			_hudInfo.QuickHideButtonPanel();
		}
		// Each sign is rechecked only while it is hidden. A sign that is already showing stays up
		// without a new check.
		if(_hudInfo.goMailSign.activeSelf == false)
		{
			// mail sign check
			_hudInfo.CheckSystemMailSign();
		}
		if(_hudInfo.goFriendSign.activeSelf == false)
		{
			// friend sign check
			_hudInfo.CheckFriendMailSign();
		}
    }
	
	public override void onExit()
    {
        base.onExit ();
        // Both avatar nodes are emptied on exit. The next onEnter calls init, which calls
        // _stagePlayerAvatarManager.Init again.
        NorvaLin.TTPTools.clearNode(_stagePlayerAvatarManager.NodeFriendsAvater);
        NorvaLin.TTPTools.clearNode(_stagePlayerAvatarManager.NodeMainPlayerAvater);
    }
	
	void Awake()
	{
		// Awake runs before onEnter, so the avatar manager is in place for init, onResume and
		// onExit. It has to sit on the same GameObject as this controller.
		_stagePlayerAvatarManager = gameObject.GetComponent<StagePlayerAvatarManager>();
	}
	
	private StagePlayerAvatarManager _stagePlayerAvatarManager;

	public StagePlayerAvatarManager GetStageAvatarManager()
	{
		return _stagePlayerAvatarManager;
	}
	
	private WZLZSpriteFactory _factory;
	
	private WZLZDataManager _gdMng;

	private AppEvents _appEvent;
	
	private GuideManager _guideMng;
	
	private ResearchLabManager _riMng;
	
	/// <summary>
	/// Holds the endless mode dialog opened last, so UpdateEndlessDialogScore can push a new best
	/// score into it. It stays null until that dialog is first opened.
	/// </summary>
	DialogEndlessMode _dialogEndless;
	
	/// <summary>
	/// Created lazily by the first ShowSpeak call and reused for every later bubble.
	/// </summary>
	DialogSpeak _dialogSpeak;
	
	/// <summary>
	/// True when the player has turned guides off. It is loaded from the PlayerPrefs key
	/// "IsCloseGuide" in initSettingPanel and written by OnHideGuide. While true, guides are
	/// neither triggered nor resumed.
	/// </summary>
	[HideInInspector]
	public bool _isCloseguide = false;
	
	private void init()
	{	
		// The singletons are cached first because the click handlers and CheckGuideTrigger read
		// these fields, not the Instance calls.
		_factory = WZLZSpriteFactory.sharedPrefabManager();
		_gdMng = WZLZDataManager.Instance();
		_appEvent = AppEvents.Instance();
		_guideMng = GuideManager.SharedGuideManager();
		
		_riMng = ResearchLabManager.SharedResearchLabItemManager();
		_riMng.Init();
		
		if(_appEvent != null)
		{
			// The app event callback calls updateResearchItem and updateStamina on each update.
			_appEvent.SetUpdateCallBack(appEventUpdateCallBack);
		}
		
		createBigMap();
		// The prince is built only while its node has no children, so entering the scene again
		// does not stack a second armature.
		if(goNodePrince.transform.childCount < 1)
		{
			createPrince();
		}
		
		initSettingPanel();

		initAvatar();
		
		initHud();
		
		SetScreenBlock(false);

		// Wiring runs on every init. Because each handler is assigned with = and not +=, repeated
		// entries replace the delegates and never add duplicates.
		addEventListener();
		
		goNodeDebugMenu.SetActive(false);
		goNodeMenu.SetActive(false);
		// The quit and debug buttons and the speed selector appear only in debug mode. The menu
		// and the debug menu always start hidden.
		goQuit.SetActive (WZLZDefine.isDebugMode);
		goDebug.SetActive (WZLZDefine.isDebugMode);
		nodeGameSpeed.SetActive (WZLZDefine.isDebugMode);
		
		// The loading screen and waiting mask from the scene change are dismissed only once the
		// map, avatars and HUD are built.
		UILoading.sharedIntance().PlayHideAnim(null);
		UIWaitingMask.Intance().Hide ();
		
		// OnBtnNoticeClick is handed to the HUD as its callback, so the announcement flow starts
		// from HUD init.
		_hudInfo.Init(OnBtnNoticeClick);
		initAchievementDebug();
	}
	
	public GameObject goNodeMenu;
	public GameObject goBtnMenu;
	public GameObject goNodeDebugMenu;
	
	
	
	private void addEventListener()
	{
		UIEventListener.Get(_hudInfo.btnBag.gameObject).onClick = bagClick;
		UIEventListener.Get(_hudInfo.btnEntrance.gameObject).onClick = entranceClick;
		UIEventListener.Get(_hudInfo.btnResearchItem.gameObject).onClick = researchLabClick;
        UIEventListener.Get(_hudInfo.btnProgressStretch.gameObject).onClick = progressStretchClick;
        UIEventListener.Get(_hudInfo.btnButtonPanel.gameObject).onClick = stretchPanelClick;
		UIEventListener.Get(_hudInfo.btnSetting.gameObject).onClick = OnBtnMenuClick;
		UIEventListener.Get(_hudInfo.btnAchievement.gameObject).onClick = achievementClick;
		UIEventListener.Get(_hudInfo.btnShop.gameObject).onClick = shopClick;
		UIEventListener.Get(_hudInfo.btnSign.gameObject).onClick = checkInClick;
		UIEventListener.Get(_hudInfo.btnRedeemCode.gameObject).onClick = redeemCodeClick;
		UIEventListener.Get(_hudInfo.btnChargeableGem.gameObject).onClick = chargeableClick;
		UIEventListener.Get(_hudInfo.btnBuyStamina.gameObject).onClick = buyStaminaClick;
		UIEventListener.Get(_hudInfo.btnRankList.gameObject).onClick = rankListClick;
		UIEventListener.Get(_hudInfo.btnMail.gameObject).onClick = mailClick;
		UIEventListener.Get(_hudInfo.btnFirstGiftBox.gameObject).onClick = OnFirstGiftBoxClick;
		UIEventListener.Get(_hudInfo.btnFriends.gameObject).onClick = onFriendsClick;
	}
	
	private void createBigMap()
	{
		_bigMap.gameObject.SetActive(true); 
		_bigMap.Init(this);
	}
	
	// add language switch
	private void initSettingPanel()
	{
		// Language types map to popup items 0 to 2, and OnLanguageSwitch relies on the same order.
		// Any other language type leaves the popup value as it is.
		LanguageType lagType = WZLZDataManager.Instance().OptionData.GetLanguageType();
		if (lagType == LanguageType.Chinese)
		{
			popupListLanguager.value = popupListLanguager.items[0];
		}
		else if (lagType == LanguageType.English)
		{
			popupListLanguager.value = popupListLanguager.items[1];
		}
		else if (lagType == LanguageType.TraditionalChinese)
		{
			popupListLanguager.value = popupListLanguager.items[2];
		}
		_musicSwitch = WZLZDataManager.Instance().OptionData.GetMusicSwitch();
		// setMusicSwitch also applies the value to the background music manager and writes it back
		// to the option data, so loading here keeps the UI and the audio in sync.
		setMusicSwitch(_musicSwitch);
		
		_soundSwitch = WZLZDataManager.Instance().OptionData.GetSoundSwitch();
		setSoundSwitch(_soundSwitch);
		
		// Any stored value other than 1, including a missing key, counts as guides on.
		_isCloseguide = PlayerPrefs.GetInt("IsCloseGuide") == 1?true:false;
		
		int lastStageId = WZLZDataManager.Instance().GetLastStageId();
		// The gift code button appears only when the last stage is strictly greater than
		// GiftCodeUnlock. The same flag picks the inner background and the panel layout below.
		bool showGiftCode = lastStageId > WZLZDefine.GiftCodeUnlock;
		
		btnGiftCode.SetActive(showGiftCode);
		bgSettingInside.SetActive(showGiftCode);
		bgSettingInside2.SetActive(!showGiftCode);

		if(showGiftCode)
		{
			// Tall layout. The panel is 850 high and the version label moves down to y = -319. The
			// short layout below uses 700 and -167, so the label moves with the extra height.
			bgSettingOutside.height = 850;
			bgSettingOutsideFrame.height = 850;
			
			goLabelVersion.transform.localPosition = new Vector3(
				goLabelVersion.transform.localPosition.x,
				-319.0f,
				0.0f);
		}
		else
		{
			bgSettingOutside.height = 700;
			bgSettingOutsideFrame.height = 700;
			
			goLabelVersion.transform.localPosition = new Vector3(
				goLabelVersion.transform.localPosition.x,
				-167.0f,
				0.0f);
		}
	}
	
	private void initAvatar()
	{
		_stagePlayerAvatarManager.Init(this);
	}
	
	private void initHud()
	{		
		_hudInfo.UpdateStageProgressInfo();
	}
	
	private void createPrince()
	{
		// The node is checked for null here, but init reads its childCount before calling this, so
		// the node must already be set by then.
		if(null == goNodePrince)
		{
			return;
		}
		
		int princeSize = 300;
		
		// Builds the DragonBones armature registered as "Prince". If the factory has no such data
		// it logs a warning and no prince is shown.
		UnityArmatureComponent uAC = UnityFactory.factory.BuildArmatureComponent("Prince");
		
		if (null == uAC)
		{
			Debug.LogWarning("Can NOT Find DragonBone Prince ");
			return;
		}
		
		GameObject princeObj = uAC.gameObject;
		
		princeObj.transform.parent = goNodePrince.transform;
		
		princeObj.transform.localPosition = Vector3.zero;
		
		princeObj.transform.localEulerAngles = Vector3.zero;
		
		Vector3 oldScale = princeObj.transform.localScale;
		
		// Scales x and y to 300 and keeps the original z.
		princeObj.transform.localScale = new Vector3(princeSize, princeSize, oldScale.z);
		
		uAC.sortingLayerName = WZLZDefine.GameScene01Layer;
		
		// The armature is drawn on the GameScene01 sorting layer at order -2.
		uAC.sortingOrder = -2;
		
		uAC.animation.Play("Walk", -1);
	}


	public void ShowSpeak()
	{
		// Picks a random help entry using config group argument 2, then resolves its text ID
		// through the localized text manager.
		WZLZLoadingHelpConfig helpConfig = WZLZConfigManager.sharedConfigManager().GetRandHelpConfig(2);
		string textShow = LocalTextManager.SharedTextManager().GetText(helpConfig.textID);
		
		if(_dialogSpeak == null)
		{
			GameObject dialogObject = NorvaLin.TTPTools.createDialogObject(goNodePrince,
				                                                                         WZLZSpriteFactory.sharedPrefabManager().prefabDialogSpeak,
				                                                                         -300,
				                                                                         0.1f);
			dialogObject.transform.localScale = Vector3.one;
			
			// The bubble is parented to the prince node and offset to (122, 28), so it follows the
			// prince.
			dialogObject.transform.localPosition = new Vector3(122.0f, 28.0f, 0.0f);
		
			_dialogSpeak = dialogObject.GetComponent<DialogSpeak>();
		}
		
		// The same bubble is shown again with new text each call. The trailing 3.3f goes straight
		// to DialogSpeak.Show.
		_dialogSpeak.Show(null,
			                      textShow,
			                      null,
			                      null,
			                      false,
			                      3.3f);
	}
	
	public void CloseSpeak()
	{
		// Closes through the dialog's OK handler. Nothing happens if no bubble has been created
		// yet.
		if(_dialogSpeak != null)
		{
			_dialogSpeak.btnOkClick(null);
		}
	}
	
	// return true is a new guide will be added to show
	public bool CheckGuideTrigger()
	{
		// Nothing triggers while guides are turned off or while this scene object is inactive.
		if(_isCloseguide || gameObject.activeSelf == false)
		{
			return false;
		}
		// A new guide is searched for only when none is running. A running guide makes this return
		// false, which onEnter uses to resume that guide.
		if(_guideMng.HasGuideRunning() == false)
		{
			List<int> completed = _guideMng.GetCompleteGuideList();
			List<int> all = _guideMng.GetAllGuideID();
			if(all == null)
			{
				return false;
			}
			// Guide IDs are scanned in the order GetAllGuideID returns them, skipping the
			// completed ones. The first one whose trigger matches is started and the method
			// returns, so at most one guide begins per call. Example: all = [1, 2, 3], completed =
			// [1], and guide 2 triggers at stage 5 while the last stage is 5, so guide 2 starts.
			foreach(int eachGuideId in all)
			{
				bool isComplete = false;
				foreach(int eachGuideIdComplete in completed)
				{
					if(eachGuideIdComplete == eachGuideId)
					{
						isComplete = true;
						break;
					}
				}
				if(isComplete == false)
				{
					// check eachGuideId is need to trigger
					bool isNeedTrigger = isTriggerNewGuide(eachGuideId);
					if(isNeedTrigger)
					{
						_guideMng.BeginNewGuide(eachGuideId, null, true);
						return true;
					}
				}
			}
		}
		return false;
	}
	private bool isTriggerNewGuide(int guideID)
	{
		// Only trigger type 2 can fire. It fires when the last stage equals triggersTypeParameter
		// exactly, so once the player moves past that stage the guide no longer triggers. A
		// missing config or any other type returns false.
		WZLZGuideConfig gc = WZLZConfigManager.sharedConfigManager().GetGuideConfig(guideID);
		
		if(gc != null)
		{
			if(gc.triggersType == 2)
			{
				int stage = gc.triggersTypeParameter;
				int lastStage = WZLZDataManager.Instance().GetLastStageId();
				if(lastStage == stage)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public void OnBtnMenuClick(GameObject go)
	{
		// CancelInvoke drops every pending Invoke on this component. That stops a closeMenu still
		// queued from a quick close, and it also drops any delayed showCheckInPanel, showGiftPanel
		// or HideUIWaitingMask.
		CancelInvoke();
		
		goNodeMenu.SetActive(true);
		UIPopup up = goNodeMenu.GetComponent<UIPopup>();
		
		up.Open(0.0f, true);
	}
	
	public void OnBtnCloseMenu()
	{
		UIPopup up = goNodeMenu.GetComponent<UIPopup>();
		
		up.Close(0.0f, true);
		
		// The node is deactivated only after the popup's close animation has run for closeDuration
		// seconds.
		Invoke("closeMenu", up.closeDuration);
	}
	
	private void closeMenu()
	{
		goNodeMenu.SetActive(false);	
	}
	
	private void displayMenuButton()
	{
		if(null != goBtnMenu)
		{
			goBtnMenu.SetActive(true);
		}	
	}
	
	private void hideMenuButton()
	{
		if(null != goBtnMenu)
		{
			goBtnMenu.SetActive(false);
		}
	}
	
	public void OnLanguageSwitch()
	{
		if (null != UIPopupList.current)
		{
			// The selected value is compared against the same item order that initSettingPanel
			// uses: 0 is Chinese, 1 is English, 2 is Traditional Chinese.
			if (UIPopupList.current.value == popupListLanguager.items[0])
			{
				OptionData op = WZLZDataManager.Instance().OptionData;
				op.SetLanguage(LanguageType.Chinese);
			}
			else if (UIPopupList.current.value == popupListLanguager.items[1])
			{
				OptionData op = WZLZDataManager.Instance().OptionData;
				op.SetLanguage(LanguageType.English);
			}
			else if (UIPopupList.current.value == popupListLanguager.items[2])
			{
				OptionData op = WZLZDataManager.Instance().OptionData;
				op.SetLanguage(LanguageType.TraditionalChinese);
			}
			
			
			
			// The broadcast goes out even when no item matched, so every localized label under the
			// UI root refreshes after any change.
			UIRoot.Broadcast("OnLocalize");
		}
	}
	
	public void OnGameSpeedSwitch()
	{
		if (null != UIPopupList.current)
		{
			// Items 0 to 3 map to time scales 1, 1.5, 2 and 3. Any other value leaves
			// Time.timeScale unchanged. The scale also speeds up Invoke delays and other scaled
			// timing.
			if (UIPopupList.current.value == popupListSpeed.items[0])
			{
				Time.timeScale = 1.0f;
			}
			else if (UIPopupList.current.value == popupListSpeed.items[1])
			{
				Time.timeScale = 1.5f;
			}
			else if (UIPopupList.current.value == popupListSpeed.items[2])
			{
				Time.timeScale = 2.0f;
			}
			else if (UIPopupList.current.value == popupListSpeed.items[3])
			{
				Time.timeScale = 3.0f;
			}
		}
	}
	
	public void OnHideGuide()
	{
		// Reads the toggle that fired the event and stores it as 1 or 0, which initSettingPanel
		// reads back on the next entry.
		_isCloseguide = UIToggle.current.value;
		if(_isCloseguide == true)
		{
			PlayerPrefs.SetInt("IsCloseGuide", 1);
		}
		else
		{
			PlayerPrefs.SetInt("IsCloseGuide", 0);
		}
	}

	
	public void SetScreenBlock(bool active)
	{
		goScreenBlock.SetActive(active);
	}
	
	private void appEventUpdateCallBack()
	{
		updateResearchItem();
		updateStamina();
	}
	
	private void updateResearchItem()
	{
		_riMng.UpdateResearchItem();
	}
	
	private void updateStamina()
	{
		WZLZDataManager.Instance().UpdateStamina();
	}
	
	
	
	private void entranceClick(GameObject go)
	{
	}	
	
	private void startEndlessMode()
	{
		// Shows a gold popup on the map at (70, -370), with the endless mode cost negated. A cost
		// of 10 would display as -10.
		Vector3 goldPos = new Vector3(70, -370, 0);
		_bigMap.PlayPopResource(goldPos, 1, -1 * (int)WZLZDefine.EndlessModeCost);
	}
	
	private void bagClick(GameObject go)
	{
		int stageId = WZLZDataManager.Instance().GetLastStageId();
		// The feature is locked while the last stage ID minus one is below OpenBag. For example,
		// if OpenBag were 10, a last stage of 10 gives 9 and stays locked, while 11 gives 10 and
		// opens the bag.
		if(stageId - 1 < WZLZDefine.OpenBag)
		{
			GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
			DialogAlert dialog = alertDialog.GetComponent<DialogAlert>();
			string title = LocalTextManager.SharedTextManager().GetText(LocalType.Local_153);
			string text = LocalTextManager.SharedTextManager().GetText(LocalType.Local_154, WZLZDefine.OpenBag.ToString());
			
			dialog.Show(title, text);
		}
		else
		{
			List<WZLZItemData> totalGameItems = WZLZDataManager.Instance().GetGameItemList();
			GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
			                                                _factory.prefabDialogWareHouse, 
			                                                PlayerMapDefine.DIALOG_ZPOS);
			// The warehouse gets the fixed bag capacity, the player's items and updateAvatarFrame,
			// so the main player's skin can be refreshed from inside the dialog.
			dialog.GetComponent<DialogWareHouse>().Show(WZLZDefine.BagCapacity, 
				                                            totalGameItems, 
				                                            null,
				                                            updateAvatarFrame);
		}
	}
	private void updateAvatarFrame()
	{
		_stagePlayerAvatarManager.UpdateMainPlayerSkin();
	}
	
	private void researchLabClick(GameObject go)
	{
		int stageId = WZLZDataManager.Instance().GetLastStageId();
		// Same unlock rule as the bag, using OpenLab and a separate locked message.
		if(stageId - 1 < WZLZDefine.OpenLab)
		{
			GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
			DialogAlert dialog = alertDialog.GetComponent<DialogAlert>();
			string title = LocalTextManager.SharedTextManager().GetText(LocalType.Local_153);
			string text = LocalTextManager.SharedTextManager().GetText(LocalType.Local_155, WZLZDefine.OpenLab.ToString());
			
			dialog.Show(title, text);
		}
		else
		{
			GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
			                                               _factory.prefabDialogResearchLab, 
			                                               PlayerMapDefine.DIALOG_ZPOS);
			DialogResearchLab dialogResearchLab = dialog.GetComponent<DialogResearchLab>();
			
			dialogResearchLab.Show(null);
		}
	}
	
	private void achievementClick(GameObject go)
	{
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogAchievement, 
		                                                PlayerMapDefine.DIALOG_ZPOS);
		dialog.transform.localScale = Vector3.one;
		
		DialogAchievement dialogAchievement = dialog.GetComponent<DialogAchievement>();
		
		dialogAchievement.Show();
	}
	
	private void shopClick(GameObject go)
	{
		// This object is registered as the IAP reward parent before the shop opens. The shop then
		// switches to its item tab, while OnFirstGiftBoxClick opens the gift box tab instead.
		wzlzIAPManager.Instance().SetRewardParent(gameObject);
		
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                                _factory.prefabDialgShop,
		                                                                -500);
		dialog.transform.localScale = Vector3.one;
		
		DialogGameShop dialogGameShop = dialog.GetComponent<DialogGameShop>();
		dialogGameShop.Show(null);
		dialogGameShop.OnShopItemClick(null);
	}
	
	
	private void checkInClick(GameObject go)
	{
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogCheckIn,
		                                                -300);
		dialog.transform.localScale = Vector3.one;
	
		DialogCheckIn dialogCheckIn = dialog.GetComponent<DialogCheckIn>();
		// The HUD is passed in, so the check-in dialog can reach HUD elements.
		dialogCheckIn.Show(_hudInfo);
	}
	
	public void RedeemCodeClick()
	{
		// Public entry for callers that have no GameObject to pass. It opens the same redeem code
		// dialog as the HUD button.
		redeemCodeClick (null);
	}
	
	private void redeemCodeClick(GameObject go)
	{
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogRedeemCode,
		                                                -300);
		dialog.transform.localScale = Vector3.one;
	
		DialogRedeemCode dialogRedeemCode = dialog.GetComponent<DialogRedeemCode>();
		dialogRedeemCode.Show(null);
	}
	
	private void onFriendsClick(GameObject go)
	{
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogFriend,
		                                                -300);
		dialog.transform.localScale = Vector3.one;
		
		DialogFriend dialogGift = dialog.GetComponent<DialogFriend>();
		// The dialog is told whether the friend sign is currently showing.
		bool isExistFriendMail = _hudInfo.goFriendSign.activeSelf;
		dialogGift.Show(null, isExistFriendMail);
	}
	
	private void OnFirstGiftBoxClick(GameObject go)
	{
		wzlzIAPManager.Instance().SetRewardParent(gameObject);
		
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialgShop,
		                                                -500);
		dialog.transform.localScale = Vector3.one;
		
		DialogGameShop dialogGameShop = dialog.GetComponent<DialogGameShop>();
		dialogGameShop.Show(null);
		dialogGameShop.OnGiftBoxTagClick(null);
	}
	
	private void rankListClick(GameObject go)
	{
		// When the network is unreachable, an alert is shown and the rank list is not opened.
		// mailClick follows the same rule.
		if(WZLZRestfulApiManager.sharedRestfulApiManager().CheckInternetReachability() == false)
		{
			GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(
                                                             this.transform.parent.gameObject);
			DialogAlert dialogAlert = alertDialog.GetComponent<DialogAlert>();
			string title = LocalTextManager.SharedTextManager().GetText(LocalType.Local_178);
			string text = LocalTextManager.SharedTextManager().GetText(LocalType.Local_178, WZLZDefine.OpenEndless.ToString());
			
			dialogAlert.Show(title, text);
			return;
		}
		
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogRankList,
		                                                PlayerMapDefine.DIALOG_ZPOS);
		
		dialog.transform.localScale = Vector3.one;
		
		DialogRankList dialogRankList = dialog.GetComponent<DialogRankList>();
		
		dialogRankList.Show(null);
	}
	
	private void mailClick(GameObject go)
	{
		if(WZLZRestfulApiManager.sharedRestfulApiManager().CheckInternetReachability() == false)
		{
			GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(
                                                             this.transform.parent.gameObject);
			DialogAlert dialogAlert = alertDialog.GetComponent<DialogAlert>();
			string title = LocalTextManager.SharedTextManager().GetText(LocalType.Local_178);
			string text = LocalTextManager.SharedTextManager().GetText(LocalType.Local_178, WZLZDefine.OpenEndless.ToString());
			
			dialogAlert.Show(title, text);
			return;
		}
		
		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                _factory.prefabDialogMail,
		                                                PlayerMapDefine.DIALOG_ZPOS);
		
		dialog.transform.localScale = Vector3.one;
		
		DialogMail dialogMail = dialog.GetComponent<DialogMail>();
		
		dialogMail.Show(null);
	}
	
	private void chargeableClick(GameObject go)
	{
		// The IAP manager builds the shop dialog itself and receives this object as its parent.
		wzlzIAPManager.Instance().ShowDialogShop (gameObject);
	}
	
	private void buyStaminaClick(GameObject go)
	{
		GameObject buyStamina = WZLZSpriteFactory.sharedPrefabManager().CreateDialogBuyStamina(this.gameObject);
		
		buyStamina.GetComponent<DialogBuyStamina>().Show();
	}

    private void progressStretchClick(GameObject go)
    {
        // Toggles on the HUD's current state. Each click flips between hidden and shown, and
        // stretchPanelClick works the same way for the button panel.
        if (_hudInfo.GetProgressStretch())
        {
            _hudInfo.ProgressPanelHide();
        }
        else
        {
            _hudInfo.ProgressPanelShow();
        }
    }

    private void stretchPanelClick(GameObject go)
    {
        if (_hudInfo.getButtonPanelStretch())
        {
            _hudInfo.ButtonPanelHide();
        }
        else
        {
            _hudInfo.ButtonPanelShow();
        }
    }
    
	public void OnBtnPrologueText()
	{
		// Replays the prologue from the dialog pool without changing guide completion, unlike the
		// first-entry path in onEnter.
		GameObject dialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialogPrologue;
		GameObject go = NorvaLin.TTPTools.createDialogObjectInPool(this.transform.parent.gameObject, 
		                                                             dialog, 
		                                                             WuZiLianZhu.PlayerMapDefine.DIALOG_ZPOS, 
		                                                             0.1f);
		go.transform.localScale = Vector3.one;
	}
	
	public void OnBtnMusicChange()
	{
		// Flips the current switch. setMusicSwitch handles the visuals, the audio and the stored
		// option.
		if(_musicSwitch)
		{
			setMusicSwitch(false);
		}
		else
		{
			setMusicSwitch(true);
		}
	}
	
	private void setMusicSwitch(bool isOpen)
	{
		if(isOpen)
		{
			_musicSwitch = true;
			// Any running tween on the knob is stopped before the knob snaps to x = 70 (on) or -70
			// (off), so an unfinished animation cannot move it afterwards.
			iTween.Stop(goMusic);
			Vector3 pos = new Vector3(70f, 0f, 0f);
			goMusic.transform.localPosition = pos;
			spMusic.spriteName = "OpenButtonBg";
		}
		else
		{
			_musicSwitch = false;
			iTween.Stop(goMusic);
			Vector3 pos = new Vector3(-70f, 0f, 0f);
			goMusic.transform.localPosition = pos;
			spMusic.spriteName = "CloseButtonBg";
		}
		BackGroundMusicManager.sharedMusicManager().MusicSwitch(_musicSwitch);
		
		// set option data
		WZLZDataManager.Instance().OptionData.SetMusicSwitch(_musicSwitch);
	}
	
	public void OnBtnSoundChange()
	{
		if(_soundSwitch)
		{
			setSoundSwitch(false);
		}
		else
		{
			setSoundSwitch(true);
		}
	}
	
	/// <summary>
	/// Mirrors setMusicSwitch for the sound knob. It only records the option and makes no audio
	/// manager call.
	/// </summary>
	private void setSoundSwitch(bool isOpen)
	{
		if(isOpen)
		{
			_soundSwitch = true;
			iTween.Stop(goSound);
			Vector3 pos = new Vector3(70f, 0f, 0f);
			goSound.transform.localPosition = pos;
			spSound.spriteName = "OpenButtonBg";
		}
		else
		{
			_soundSwitch = false;
			iTween.Stop(goSound);
			Vector3 pos = new Vector3(-70f, 0f, 0f);
			goSound.transform.localPosition = pos;
			spSound.spriteName = "CloseButtonBg";
		}
		
		// set option data
		WZLZDataManager.Instance().OptionData.SetSoundSwitch(_soundSwitch);
	}
	
	public void OnBtnUserInfoClick()
	{
		GameObject dialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogPlayerInfo(this.gameObject);
		DialogPlayerInfo info = dialog.GetComponent<DialogPlayerInfo>();
		info.Show(null);
	}
	
	/// <summary>
	/// True until the first announcement reply arrives. The first reply, even a null or empty one,
	/// leads on to the check-in or gift panel, and later replies never do.
	/// </summary>
	private bool _firstNoticeFlag = true;
	public void OnBtnNoticeClick()
	{
		// No announcement is fetched at the first stage, while a guide is running, or while
		// offline.
		if(WZLZDataManager.Instance().GetLastStageId() <= 1 || _guideMng.HasGuideRunning())
		{
			return;
		}
		
		if(WZLZRestfulApiManager.sharedRestfulApiManager().CheckInternetReachability() == false)
		{
			return;
		}
		
		// The request runs asynchronously. The waiting mask shown next is hidden at the start of
		// cbGetAnnouncement.
		WZLZServer.SharedServer().GetAnnouncement(cbGetAnnouncement);
		
		UIWaitingMask.Intance().Show(string.Empty);
	}
	
	private void cbGetAnnouncement(Announcement result)
	{
		// True when the check-in sign is hidden. A showing sign (false) leads to the check-in
		// panel, and a hidden sign leads to the gift panel.
		bool isPushCheckIn = !_hudInfo.goCheckInSign.activeSelf; // (true: need to push, false: no need to push)
		UIWaitingMask.Intance().Hide();
		
		// A null reply or one with an empty title or content opens no notice. On the first reply,
		// the follow-up panel is opened 0.76 seconds later through Invoke.
		if(result == null)
		{
			if(_firstNoticeFlag)
			{
				if(isPushCheckIn == false)
				{
					Invoke("showCheckInPanel", 0.76f);
				}
				else
				{
					Invoke("showGiftPanel", 0.76f);
				}
				_firstNoticeFlag = false;
			}
			return;
		}
		
		if(result.content == string.Empty || result.title == string.Empty)
		{
			if(_firstNoticeFlag)
			{
				if(isPushCheckIn == false)
				{
					Invoke("showCheckInPanel", 0.76f);
				}
				else
				{
					Invoke("showGiftPanel", 0.76f);
				}
				_firstNoticeFlag = false;
			}
			return;
		}
		
		GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogNotice(
                                                                              this.gameObject);
		string title = result.title;
		
		string text = result.content;
		 
		// Later replies only show the notice. The first reply also passes the follow-up panel as
		// the notice's callback.
		if(_firstNoticeFlag == false)
		{
			alertDialog.GetComponent<DialogNotice>().Show(title, text, null, null, false, 1.3f);
		}
		else
		{
			if(isPushCheckIn == false)
			{
				alertDialog.GetComponent<DialogNotice>().Show(title, text, showCheckInPanel, null, false, 1.3f);
			}
			else
			{
				alertDialog.GetComponent<DialogNotice>().Show(title, text, showGiftPanel, null, false, 1.3f);
			}
			_firstNoticeFlag = false;
		}
	}
	
	private void showCheckInPanel()
	{
		checkInClick (null);
	}
	
	private void showGiftPanel()
	{
		int lastStage = WZLZDataManager.Instance().GetLastStageId();
		// The gift shop opens only once the last stage is past ChapterLevelCount and the first
		// gift box button is active.
		if(lastStage > WZLZDefine.ChapterLevelCount)
		{
			if(_hudInfo.btnFirstGiftBox.activeSelf)
			{
				OnFirstGiftBoxClick(null);
			}
		}
	}
	
	public void OnBtnDebugClick()
	{
		// The main menu is swapped for the debug menu, and the stage label is refreshed to show
		// the current last stage.
		goNodeMenu.SetActive (false);
		goNodeDebugMenu.SetActive (true);
		
		updateLastStageLable ();
	}
	
	public void OnBtnAddGold ()
	{
		WZLZDataManager.Instance().AddGold(1000);
	}

	public void OnBtnAddGem ()
	{
		WZLZDataManager.Instance().AddGem(50);
	}
	
	public void OnBtnAddStamina()
	{
		WZLZDataManager.Instance().AddStamina(50);
	}
	
	/// <summary>
	/// Debug shortcut that adds 5 of each listed tool type.
	/// </summary>
	public void OnBtnAddAllItem ()
	{
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.Hammer, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.Wand, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.ChainBomb, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.Hourglass, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.CrossBomb, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.ChangePlace, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.BigBang, 5);
		WZLZDataManager.Instance().AddTool(WuZiLianZhu.GameToolBase.ToolType.TimeMachine, 5);
	}

	public void OnBtnClearAllItem ()
	{
		// Subtracts 999 from each of the seven tool types listed here.
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.Hammer, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.Wand, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.ChainBomb, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.Hourglass, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.CrossBomb, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.ChangePlace, 999);
		WZLZDataManager.Instance().MinusTool(WuZiLianZhu.GameToolBase.ToolType.BigBang, 999);
	}
	
	public void OnBtnCloseDebugMenuClick()
	{
		goNodeDebugMenu.SetActive (false);
		displayMenuButton();
	}

	public void OnBtnResetClick()
	{
		// After the reset, the scene returns to the login scene.
		WZLZDataManager.Instance().ResetData();
		
		OnBtnBackToLoginClick ();
	}
	
	public void OnBtnAddLastStege ()
	{
		int curStageId = WZLZDataManager.Instance().GetLastStageId();
				
		// Records the current last stage as cleared with 3 stars, score 999, and no hard or super
		// star, then refreshes the label.
		WZLZStageRecord record = new WZLZStageRecord();
		
		record.id = curStageId;
		record.bestScore = 999;
		record.star = 3;
		record.hard = false;
		record.superStar = false;
		
		WZLZDataManager.Instance().CompleteNewStage(record);
		
		updateLastStageLable ();
	}

	private void updateLastStageLable()
	{
		int curStageId = WZLZDataManager.Instance().GetLastStageId();
		
		if (null != lblCrtLastStageId)
		{
			lblCrtLastStageId.text = "当前：" + curStageId;
		}
	}
	
	public UILabel lblCrtLastStageId;
	
	public void OnToggleChangeToLocalConfig ()
	{
		// Each toggle acts only when it turns on, so the flag matches whichever source was
		// switched on last.
		if (UIToggle.current.value)
		{
			Debug.Log ("OnToggleChangeToLocalConfig");
			WZLZDefine.IsLoadStageDataFromWeb = false;
		}
	}

	public void OnToggleChangeToWebConfig ()
	{
		if (UIToggle.current.value)
		{
			Debug.Log ("OnToggleChangeToWebConfig");
			WZLZDefine.IsLoadStageDataFromWeb = true;
		}
	}

	public void OnBtnAddRandomItemClick ()
	{
		// Adds one of every item type from YellowSquare up to but not including Max. The gem lines
		// that follow add further counts on top.
		for (int i = (int)WZLZGameItemType.YellowSquare; i < (int)WZLZGameItemType.Max; ++i)
		{
			WZLZDataManager.Instance().AddGameItem((WZLZGameItemType)i, 1);
		}
		
		WZLZDataManager.Instance().AddGameItem(WZLZGameItemType.OrangeGem, 5);
		WZLZDataManager.Instance().AddGameItem(WZLZGameItemType.YellowGem, 10);
		WZLZDataManager.Instance().AddGameItem(WZLZGameItemType.BlueGem, 15);
		WZLZDataManager.Instance().AddGameItem(WZLZGameItemType.GreenGem, 20);
	}

	public void OnTestClick ()
	{
		testWaitingIcon();
	}
	
	private void initAchievementDebug()
	{
		uiPopAchievement.Clear();
		
		// The popup is filled with the enum names, so OnAchievementChange can turn the chosen text
		// back into the enum with Enum.Parse.
		string[] names = Enum.GetNames(typeof( WuZiLianZhu.WZLZAchievementType )) ;
		foreach (string item in names)
		{
			uiPopAchievement.AddItem(item);
		}
	}
	
	public void OnAchievementChange()
	{
		Debug.Log(uiPopAchievement.value);
		debugAchievementTye = (WZLZAchievementType)Enum.Parse(typeof(WZLZAchievementType), uiPopAchievement.value) ;
	}
	
	public void OnAddAchievementClick()
	{
		string value = inputAchievement.value;
		// Empty input is ignored. Text that is not a number makes int.Parse throw before the
		// progress is saved.
		if (value == string.Empty)
		{
			return;
		}
		
		// Progress is added and then saved at once, and the input box is cleared for the next
		// entry.
		AchievementManager.Instance().AddAchievementProgress((int)debugAchievementTye, int.Parse(value));
		
		// save
		WZLZDataManager.Instance().SaveAchievementsData();
		
		inputAchievement.value = string.Empty;
	}
	
	private void testWaitingIcon()
	{
		// Toggles the waiting mask. When shown from here, it hides itself after 3 seconds through
		// HideUIWaitingMask.
		if (UIWaitingMask.Intance().IsShow())
		{
			UIWaitingMask.Intance().Hide();
		}
		else
		{
			UIWaitingMask.Intance().Show(string.Empty);	
			
			Invoke("HideUIWaitingMask", 3.0f);
		}
	}
	
	private void HideUIWaitingMask()
	{
		UIWaitingMask.Intance().Hide();
	}
	
	private void testMoveAvatar()
	{
		
		_stagePlayerAvatarManager.MoveMainPlayerToNextStage();
	}
	
	
	
	

	public void OnBtnBackToLoginClick ()
	{
		WZLZSceneManager.SharedSceneManager().PopToLoginScene();
	}
	
	public void OnShowLogToggleChange ()
	{
		Debug.Log("OnShowLogToggleChange");
		
		// The debug node is found by name only when the field is unset. If it still cannot be
		// found, the toggle does nothing.
		if (null == goKGFDebug)
		{
			goKGFDebug = GameObject.Find("NodeKGFDebug");
		}	
		
		if (null == goKGFDebug)
		{
			return;
		}
		
		if (UIToggle.current.value)
		{
			goKGFDebug.SetActive(true);
		}
		else
		{
			goKGFDebug.SetActive(false);
		}
	}
	
	private void beginningReward()
	{
	}
	
	public void OnBtnTestShare ()
	{
		TTPLogger.Log ("OnBtnTestShare: ");
		
		ShareContentWrapper.Instance().ShareExceedFriend(88, null);
	}
	
	public void OnBtnEndlessModeClick()
	{
		TTPLogger.Log ("OnBtnEndlessModeClick()");
		int stageId = WZLZDataManager.Instance().GetLastStageId();
		// Same unlock rule as the bag, using OpenEndless.
		if(stageId - 1 < WZLZDefine.OpenEndless)
		{
			GameObject alertDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
			DialogAlert dialogAlert = alertDialog.GetComponent<DialogAlert>();
			string title = LocalTextManager.SharedTextManager().GetText(LocalType.Local_153);
			string text = LocalTextManager.SharedTextManager().GetText(LocalType.Local_156, WZLZDefine.OpenEndless.ToString());
			
			dialogAlert.Show(title, text);
			return;
		}

		GameObject dialog = TTPTools.createDialogObject(this.gameObject, 
		                                                        	                _factory.prefabDialogEndlessMode, 
		                                                        	                PlayerMapDefine.DIALOG_ZPOS);
		DialogEndlessMode dialogEndlessMode = dialog.GetComponent<DialogEndlessMode>();
		// The dialog is kept so UpdateEndlessDialogScore can reach it.
		_dialogEndless = dialogEndlessMode;
		dialogEndlessMode.Show();
	}
	
	public void UpdateEndlessDialogScore(int stageId)
	{
		// Does nothing until an endless mode dialog has been opened.
		if(_dialogEndless != null)
		{
			_dialogEndless.UpdateBestScore(stageId);
		}
	}
	
	public void CbCheckPayNeedToDevilery(string productId)
	{
		GameObject go = this.gameObject;
		// This object is set as the reward parent before the purchase of productId is completed
		// through SuccessBuy.
		wzlzIAPManager.Instance().SetRewardParent(go);
		wzlzIAPManager.Instance().SuccessBuy(productId);
	}
	
	public void CbNothing()
	{
		
	}
	
}
