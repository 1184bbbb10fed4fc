/*
 * Shows the result after a branch stage is won. Show keeps the stage config, difficulty, record
 * and the level and next callbacks, and treats the win as the first one when there is no record or
 * the record has under one star. It then wires the Next button and opens, after which init plays
 * the win sound. A first win displays the stage reward and leaves it in the data manager for
 * collection; a repeat win clears both the display and that pending reward. Level and Next run
 * their callback, if set, before closing.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class DialogBranchWin : TTPDialogBase {
	public UISprite spPoint1;
	public UISprite spPoint2;
	public UISprite spPoint3;
	public UIButton btnNext;
	public UISprite spriteRewardIcon;
	public UILabel lblRewardNum;
	public GameObject goSparkEffect;
	public RewardItemDisplay rewardItemDisplay;
	
	
	WuZiLianZhu.StageConfig _config;
	WZLZStageDifficulty _difficulty;
	WZLZStageRecord _record;
	private TTPTools.commonCallback _cbLevel;
	private TTPTools.commonCallback _cbNext;
	
	const int DefaultRewardNum = 10;
	
	bool _isFirstWin = false;
	
	public void Show(StageConfig stageConfig, WZLZStageDifficulty difficulty, WZLZStageRecord stageRecord, int score, TTPTools.commonCallback cbLevel, TTPTools.commonCallback cbRepeat, TTPTools.commonCallback cbNext) {
		
		_config = stageConfig;
		_difficulty = difficulty;
		_record = stageRecord;
		
		
		_cbLevel = cbLevel;
		_cbNext = cbNext;
				
		if(_record != null) {
			if(_record.star < 1) {
				_isFirstWin = true;
			}
		}else {
			_isFirstWin = true;
		}
		
		addEventListener();
		doShowDialog();
		init();
	}
	

	
	/// <summary>
	/// Replaces the base open with a UIPopup animation from full scale and does not call the base
	/// version.
	/// </summary>
	protected override void doShowDialog() {
		gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        gameObject.GetComponent<UIPopup>().Open(1.2f, true);
	}
	
	void addEventListener() {
		UIEventListener.Get(btnNext.gameObject).onClick = btnNextClick;
	}
	
	void init() {
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Win", 0.7f, 0.0f);
		
		if(_isFirstWin) {
			initFirstWin();
		}else {
			rewardItemDisplay.Clear();
			initNotFirstWin();	
		}
	}
	
	void initFirstWin() {
		
		StageRewardConfig config1 = WZLZConfigManager.sharedConfigManager().GetStageRewardConfig(_config.id, _difficulty);
		
		rewardItemDisplay.Init(config1, false, true);		
		
		// The reward is only displayed and stored here; no gold or gems are added in this path.
		WZLZDataManager.Instance().ToGetStageReward = config1;
		
		WZLZDataManager.Instance().FirstComplete = true;
	}
	
	void initNotFirstWin() {
		WZLZDataManager.Instance().ToGetStageReward = null;
	}
	
	void initFirstWinStar() {
		
		// The id's last digit picks a point: 21 picks the first, 22 the second, and any other
		// digit the third.
		int index = _config.id%DefaultRewardNum;
		
		if(index == 1) {		
			spPoint1.transform.localScale = Vector3.zero;
			UITweener tween = spPoint1.GetComponent<UITweener>();
			tween.PlayForward();
			spPoint1.depth = 1006;
		}else if(index == 2) {
			spPoint2.transform.localScale = Vector3.zero;
			UITweener tween = spPoint2.GetComponent<UITweener>();
			tween.PlayForward();
			spPoint2.depth = 1006;
		}else {
			spPoint3.transform.localScale = Vector3.zero;
			UITweener tween = spPoint3.GetComponent<UITweener>();
			tween.PlayForward();
			spPoint3.depth = 1006;
		}
	}
	
	void initReward(float percent) {		
		// Truncates toward zero, so 0.5 of 15 gives 7. A rewardItem of 1 pays gold, 2 pays gems,
		// and other values change nothing.
		int createRewardNumber = (int)(percent*_config.rewardNum);
		if(_config.rewardItem == 1) {
			spriteRewardIcon.spriteName = "item_coin";
			lblRewardNum.text = "X"+createRewardNumber;
			WZLZDataManager.Instance().AddGold((uint)createRewardNumber);
		}else if(_config.rewardItem == 2) {
			spriteRewardIcon.spriteName = "item_diamond";
			lblRewardNum.text = "X"+createRewardNumber;
			WZLZDataManager.Instance().AddGem((uint)createRewardNumber);
		}
	}
 	
	void initNotFirstWinStar() {
		
	}
	
	void showIcon() {
		// Lights one, two or all three points for last digits 1, 2 and anything else.
		int index = _config.id%DefaultRewardNum;
		if(index == 1) {
			spPoint1.spriteName = "BranchPoint1";
			spPoint2.spriteName = "BranchPoint3";
			spPoint3.spriteName = "BranchPoint3";
		}else if(index == 2) {
			spPoint1.spriteName = "BranchPoint1";
			spPoint2.spriteName = "BranchPoint1";
			spPoint3.spriteName = "BranchPoint3";	
		}else {
			spPoint1.spriteName = "BranchPoint1";
			spPoint2.spriteName = "BranchPoint1";
			spPoint3.spriteName = "BranchPoint1";
		}
	}	
	
	// 暂时没用
	void playAvatarAnim() {
		Vector3 targetPos = new Vector3(-132, 70, 0);
	}
	
	void playAvatarUp() {
		Vector3 targetPos = new Vector3(-132, 290, 0);
	}
	
	
	public void btnLevelClick(GameObject go)
    {
		if(_cbLevel != null) _cbLevel();
		close();
	}
	
	public void btnNextClick(GameObject go)
    {
		if(_cbNext != null) _cbNext();
		close();
	}
}
