/*
 * Opens a branch chapter: it lays out the chapter's level icons, finds the level to play next,
 * shows its reward and sets up a start button that costs stamina. Show works out the first level
 * id and builds the path. It greys the button and hides the cost when the player's star, rainbow
 * or wing totals fall short of that level's needs, and it hides the button entirely once every
 * level is cleared. OK either explains the unmet needs or spends stamina, reports the cost through
 * _cbOk, hides the dialog and loads the game scene for the chosen level.
 */
using UnityEngine;

using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class DialogBranchStart : TTPDialogBase {
	// 初始化的时候
	public GameObject nodePath;
	public List<Transform> lstLevelPos;
	public GameObject prefabLevelTemp;
	public GameObject btnHelp;	
	public RewardItemDisplay rewardItemDisplay;
	public GameObject goRewardComplete;
	public UISprite spOk;
	public UILabel lblStart;
	public UISprite spStamina;
	public UILabel lblComsumeStamina;
	
	private int _chapter;	
	int _startLevel = 1;
	int _currentLevel = 1;
	
	protected TTPTools.commonCallbackInt _cbOk;
	
	protected override void Awake ()
	{
		base.Awake();
		UIEventListener.Get(btnHelp).onClick = OnBtnHelpClick;
	}
	
	public void Show(int chapter, TTPTools.commonCallbackInt cbOk)
    {
		_cbOk = cbOk;
		// Appends to the current title, so chapter 3 gives "<title>-3"; a second Show on the same
		// instance would append again.
		lblTitle.text += "-"+chapter;
		_chapter = chapter;
		// Each chapter holds ten ids, so chapter 2 starts at BranchStar+21.
		_startLevel = WZLZDefine.BranchStar+_chapter*10+1;

		setLevel(_startLevel, out _currentLevel);
		updateReward(_currentLevel);
		
		btnOk.gameObject.SetActive(!allPass());
		
		if(stageIsOpen(_currentLevel)) {
			spOk.spriteName = "WideBtn";
			spStamina.gameObject.SetActive(true);
			lblComsumeStamina.gameObject.SetActive(true);
			lblStart.transform.localPosition = new Vector3(-44,0,0);
		}else {
			spOk.spriteName = "GrayButton_new";
			spStamina.gameObject.SetActive(false);
			lblComsumeStamina.gameObject.SetActive(false);
			lblStart.transform.localPosition = Vector3.zero;
		}
		updateStaminaLable();
		
		doShowDialog();		
	}
	
	/// <summary>
	/// Adds one icon per position and moves currentLevel to one past each cleared level, but never
	/// beyond the last position. With five positions from 21 and levels 21 and 22 cleared, current
	/// goes 21, 22, 23 and stops. Icons 21, 22 and 23 are all flagged current, because the flag is
	/// tested before the move.
	/// </summary>
	void setLevel(int startLevel, out int currentLevel) {
		int level = startLevel;
		currentLevel = _startLevel;
		foreach(Transform temp in lstLevelPos) {				
				WZLZStageRecord stageRecord = WZLZDataManager.Instance().GetStageRecord(level);					
				GameObject temp_obj = NGUITools.AddChild(nodePath, prefabLevelTemp);
				temp_obj.transform.localPosition = temp.localPosition;
				StageBranchIcon sbi = temp_obj.GetComponent<StageBranchIcon>();				
				sbi.InitBranch(level, stageRecord != null, currentLevel == level);				
				if(stageRecord != null && currentLevel + 1 < startLevel + lstLevelPos.Count) {
					currentLevel = level+1;	
				}
			level++;
		}
	}
	
	bool allPass() {
		int laseLevel = _startLevel+lstLevelPos.Count-1;
		WZLZStageRecord last = WZLZDataManager.Instance().GetStageRecord(laseLevel);
		return last != null;
	}
	
	bool stageIsOpen(int stageId) {
		// 判断开启条件
		int starCount    = WZLZDataManager.Instance().GetStarCount();
        int rainbowCount = WZLZDataManager.Instance().GetRainbowCount();
        int wingCount    = WZLZDataManager.Instance().GetWingCount();
		 
		StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageId, WZLZStageDifficulty.Branch);
        if (starCount < config.starNeed)
        {	
			return false;
		}
        // rainbow count check.
        if (rainbowCount < config.rainbowNeed)
        {		
			return false;
		}
        // wing count check.
        if (wingCount < config.wingNeed)
        {
			return false;
		}
		return true;
	}
	
	public override void btnOkClick(GameObject go)
    {
		// 如果这一关不开启，弹出对话框
		if(!stageIsOpen(_currentLevel)) {			
			// On the first blocked click the resource guide is marked done and its help is shown;
			// later blocked clicks open the condition dialog.
			if(!GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.StageResourcesGuideID)) {
				WZLZDataManager.Instance().CompleteGuide(WZLZDefine.StageResourcesGuideID);
				GameHelpManager.SharedGameHelpManager().BeginNewHelp(WZLZDefine.StageResourcesHelpID);
				return;
			}
			// 增加如何开启对话框
            GameObject obj_dialog_stage_new = WZLZSpriteFactory.sharedPrefabManager().prefabDialogStageConditionNew;
            GameObject obj_item = TTPTools.createDialogObject(transform.parent.gameObject, obj_dialog_stage_new,PlayerMapDefine.DIALOG_ZPOS,0.1f);
			Vector3 localPos = Vector3.zero;
			obj_item.GetComponent<DialogStageConditionNew>().Show(_currentLevel, WZLZStageDifficulty.Branch);
			
			return;
		}
		
		// 消耗体力值
		uint toConsumeStamina = getCosumeStamina();
		if(!checkStamina(toConsumeStamina)) {
			return;
		}
		
		// The cost is passed as a negative number, e.g. -5; _cbOk is called without a null check.
		_cbOk(-((int)toConsumeStamina));
		
		// 显示加载动画，加载场景
        WZLZScreenBlock.sharedBlockManager().SetScreenBlock(true);
		// The screen block holds input while the dialog hides at 0.3 s and loading starts at 0.5
		// s.
		this.Invoke("playHideDialog", 0.3f);
        this.Invoke("delayOkClick", 0.5f);
	}
	
	public void OnBtnHelpClick(GameObject go) {
		GameHelpManager.SharedGameHelpManager().BeginNewHelp(WZLZDefine.StageResourcesHelpID);
	}
	
	bool checkStamina(uint toConsumeStamina) {
		if(WZLZDataManager.Instance().GetStamina() < toConsumeStamina) {
			GameObject obj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogBuyStamina(transform.parent.gameObject);
			obj.GetComponent<DialogBuyStamina>().Show();
			return false;
		}
		return true;
	}
	
	void playHideDialog() {				
		// Calls the base version, which skips this override's open and stamina checks.
		base.btnOkClick(btnOk.gameObject);
	}
		
	void delayOkClick() {
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Unreachable", 0.1f, 0.2f);
        UILoading.sharedIntance().PlayShowAnim(loadingDoneOkClick, false);
	}
	
	void loadingDoneOkClick() {
		// Cleared here; DialogBranchWin sets it to true on a first win.
		WZLZDataManager.Instance().FirstComplete = false;
		WZLZDataManager.Instance().SelectedStage = _currentLevel;
        WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.Branch;
		WZLZSceneManager.SharedSceneManager().PushGameScene(_currentLevel);		
	}
	
	
	uint getCosumeStamina() {
		uint toConsume = 5;
		return toConsume;
	}
	
	void updateStaminaLable() {
		uint toConsume = getCosumeStamina();
		lblComsumeStamina.text = "-"+toConsume;
	}
	
	void updateReward(int currentLevel) {
		rewardItemDisplay.Clear();
		if(allPass()) {
			goRewardComplete.SetActive(true);
		}else {
			StageRewardConfig config = WZLZConfigManager.sharedConfigManager().GetStageRewardConfig(currentLevel, WZLZStageDifficulty.Branch);
			rewardItemDisplay.Init(config, false, false);
			goRewardComplete.SetActive(false);
		}
	}
}
