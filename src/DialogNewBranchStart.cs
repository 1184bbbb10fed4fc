/*
 * Shows a chapter's branch stage: reward rows built from the chapter's branch configs, a locked or
 * passed state, and an OK button that starts the stage for 5 stamina. Claimed rewards are kept as
 * digit flags inside the branch stage record's bestScore. Starting runs on timers: the caller's
 * callback gets the negative cost, the screen is blocked, the dialog hides after 0.3 s, and
 * loading starts after 0.5 s and ends with the game scene push. Closing calls the refresh callback
 * only after a reward was claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;

public class DialogNewBranchStart : NORDETIADialogBase
{
	protected NorvaLin.NORDETIATools.commonCallbackInt _cbOk;
	protected NorvaLin.NORDETIATools.commonCallback _cbReflash;
	
	public UISprite spOk;
	public UILabel lblStart;
	public UISprite spStamina;
	public UILabel lblComsumeStamina;
	
	//new branch
	public GameObject nodeBranchItem;
	public GameObject tempBranchItem;
	public GameObject nodeLock;
	public UITexture texturePig;
	public Texture2D texPig1;
	public Texture2D texPig2;
	
	private int _chapter;
	private int _myStar;
	private int _myRainbow;
	private int _myWing;
	private int _stageID;
	private bool _shouldReflash = false;
	
	private WZLZDataManager _dataMgr;
	
	protected override void Awake()
	{
		base.Awake();
		
		_dataMgr = WZLZDataManager.Instance();
	}
	
	public void Show(int chapter, NorvaLin.NORDETIATools.commonCallbackInt cbOk, NorvaLin.NORDETIATools.commonCallback cbReflash)
	{
		_cbOk = cbOk;
		_cbReflash = cbReflash;
		_chapter = chapter;
		
		// The title is text 674 followed by chapter - 1, so chapter 3 shows the number 2.
		lblTitle.text = LocalTextManager.SharedTextManager().GetText(674)+ (chapter - 1);
		tempBranchItem.SetActive(false);
		
		doShowDialog();
		
		// setBranchCondition sets _stageID and the counts that setBranchStage and later reward
		// clicks read, so it runs first.
		setBranchCondition();
		setBranchStage();
	}
	
	protected override void close()
	{
		base.close();
		if (_cbReflash != null && _shouldReflash == true)
			_cbReflash();
	}
	
	private void createBranchItem(BranchConfig config)
	{
		GameObject go = NGUITools.AddChild(nodeBranchItem, tempBranchItem);
		go.SetActive(true);
		BranchConditionItem item = go.GetComponent<BranchConditionItem>();
		bool isComplete = getBranchRewardIsComplete(config._level, _stageID);
		bool isPassed = isPassStage(_stageID);
		item.Init(config, _myStar, _myRainbow, _myWing, isComplete, isPassed, OnClickGetReward);
	}
	
	private void setBranchCondition()
	{
		_myStar = _dataMgr.GetStarCount();
		_myRainbow = _dataMgr.GetRainbowCount();
		_myWing = _dataMgr.GetWingCount();
		
		List<BranchConfig> lstConfig = WZLZConfigManager.sharedConfigManager().GetBranchConfigList(_chapter);
		foreach(BranchConfig config in lstConfig)
		{
			// A config with a positive _stageID names the branch stage itself and makes no row.
			// Configs that need no star, rainbow or wing are skipped too.
			if (config._stageID > 0)
			{
				_stageID = config._stageID;
				continue;
			}
			else if (config._starNeed == 0 &&
						config._rainbowNeed == 0 &&
						config._wingNeed == 0)
					continue;
			
			createBranchItem(config);
		}
	}
	
	private void setBranchStage()
	{
		// Until the branch stage has a record, the OK button and lock are shown with the first pig
		// texture; once it has one, both are hidden.
		if (isPassStage(_stageID) == false) //achieve not!
		{
			btnOk.gameObject.SetActive(true);
			nodeLock.SetActive(true);
			texturePig.mainTexture = texPig1;
		}
		else//achieve ok!
		{
			btnOk.gameObject.SetActive(false);
			nodeLock.SetActive(false);
			texturePig.mainTexture = texPig2;
			texturePig.MakePixelPerfect();
		}
	}
	
	private bool isPassStage(int stageID) //completed
	{
		return (_dataMgr.GetStageRecord(stageID) != null);
	}

	public void OnClickGetReward(BranchConditionItem item, List<WZLZRewardItemData> lstReward, BranchConfig config)
	{
		// The counts compared here are the ones read when the dialog opened, not fresh values.
		if (_myStar < config._starNeed ||
			_myRainbow < config._rainbowNeed ||
			_myWing < config._wingNeed)
		{
			GameObject goA = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert da = goA.GetComponent<DialogAlert>();
			string strTiless = LocalTextManager.SharedTextManager().GetText(20);
			string strText = LocalTextManager.SharedTextManager().GetText(20);
			da.Show(strTiless, strText, null, null, false, 1.3f);
			return;
		}
		
		// A null reward list still marks the level as claimed below, without granting anything.
		if (lstReward != null)
		{
			GameItemManager.SharedGameItemManager().AddReward(lstReward);
			
			GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
			DialogRewardPanel panel = go.GetComponent<DialogRewardPanel>();
			panel.Show(lstReward);
		}
		
		setBranchRewardNum(config._level, _stageID);
		// The row is updated in place rather than rebuilding the list.
		item.SetBtnRewardActive(true, true, true);
		_shouldReflash = true;
	}
	
	private bool stageIsOpen(int stageId)
	{
		int starNum = _dataMgr.GetStarCount();
		int rainbowNum = _dataMgr.GetRainbowCount();
		int wingNum = _dataMgr.GetWingCount();
		
		StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageId, WZLZStageDifficulty.Branch);
		if (starNum < config.starNeed)
			return	false;
		if (rainbowNum < config.rainbowNeed)
			return false;
		if (wingNum < config.wingNeed)
			return false;
		
		return true;
	}
	
	public override void btnOkClick(GameObject go)
	{
		uint toComsumeStamina = getCosumeStamina();
		if (checkStamina(toComsumeStamina) == false)
			return;
		
		_cbOk(-(int)toComsumeStamina);
		WZLZScreenBlock.sharedBlockManager().SetScreenBlock(true);
		Invoke("playHideDialog", .3f);
		Invoke("delayOkClick", .5f);
	}
	
	private bool checkStamina(uint toComsumeStamina)
	{
		// With too little stamina, the buy-stamina dialog opens and nothing is spent.
		if (_dataMgr.GetStamina() < toComsumeStamina)
		{
			GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogBuyStamina(transform.parent.gameObject);
			go.GetComponent<DialogBuyStamina>().Show();
			return false;
		}
		
		return true;
	}
	
	private void playHideDialog()
	{
		// Calls the base OK handler directly, because this class's override would run the stamina
		// check again.
		base.btnOkClick(btnOk.gameObject);
	}
	
	private void delayOkClick()
	{
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Unreachable", 0.1f, 0.2f);
		UILoading.sharedIntance().PlayShowAnim(loadingDoneOkClick, false);
	}
	
	private void loadingDoneOkClick()
	{
		_dataMgr.FirstComplete = false;
		
		_dataMgr.SelectedStage = _stageID;
		_dataMgr.SelectedStageDifficult = WZLZStageDifficulty.Branch;
		WZLZSceneManager.SharedSceneManager().PushGameScene(_stageID);
	}
	
	private uint getCosumeStamina()
	{
		uint toComsumeStamina = 5;
		return toComsumeStamina;
	}
	
	private void updateStaminaLable()
	{
		uint toComsumeStamina = getCosumeStamina();
		lblComsumeStamina.text = "-"+ toComsumeStamina;
	}
	
	private void setBranchRewardNum(int level, int stageID)
	{
		// bestScore is used as a digit string, raised to at least 1000 so it has four digits, and
		// a '1' at index level - 1 marks that level as claimed. For example, level 3 on a score of
		// 1000: "1000" loses index 2 and gets "1" there, giving 1010. Without a record, nothing is
		// stored.
		int number = 1000;
		WZLZStageRecord record = _dataMgr.GetStageRecord(stageID);
		if (record == null) return;
		if (record.bestScore > number) number = record.bestScore;
		string recordStr = number.ToString();
		if (level == 2)
		{
			recordStr = recordStr.Remove(1,1);
			recordStr = recordStr.Insert(0,"1");
		}
		
		if (level == 3)
		{
			recordStr = recordStr.Remove(2,1);
			recordStr = recordStr.Insert(2,"1");
		}
		
		if (level == 4)
		{
			recordStr = recordStr.Remove(3,1);
			recordStr = recordStr.Insert(3,"1");
		}
		
		Debug.Log("branchRecordStr:" + recordStr);
		record.bestScore = int.Parse(recordStr);
		_dataMgr.SetStageRecord(record);
	}
	
	private bool getBranchRewardIsComplete(int level, int stageID)
	{
		WZLZStageRecord record = _dataMgr.GetStageRecord(stageID);
		if (record == null) return false;
		// Scores of 1000 or less have no flags set. Levels other than 2, 3 and 4 always read as
		// unclaimed.
		if (record.bestScore <= 1000) return false;
		string recordStr = record.bestScore.ToString();
		if (level == 2 && recordStr.Substring(1,1) == "1") return true;
		if (level == 3 && recordStr.Substring(2,1) == "1") return true;
		if (level == 4 && recordStr.Substring(3,1) == "1") return true;
		Debug.Log("branchRecordStr:" + recordStr);
		return false;
	}
}
