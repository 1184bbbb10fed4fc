/*
 * Shows the stage-cleared dialog. Show stores the stage, difficulty, record, score and three
 * navigation callbacks, decides whether this difficulty is cleared for the first time, opens the
 * popup, then fills it in init. A first clear stages the reward on the data manager and, when
 * showDone fires, animates in the icon for the difficulty just cleared; a repeat clear clears the
 * pending stage reward.
 */
using WuZiLianZhu;
using UnityEngine;

public class DialogGameWin : TTPDialogBase
{
	public GameObject goIconStar;
	public GameObject goIconRainbow;
	public GameObject goIconWing;
	
	public UIButton btnLevel;
	
	public UIButton btnRepeat;
	
	public UIButton btnNext;
	
	public UISprite spriteRewardIcon;
	
	public UILabel lblRewardNum;

	public GameObject goSparkEffect;

	public RewardItemDisplay rewardItemDisplay;

	
	StageConfig _config;
	
	WZLZStageDifficulty _difficulty;
	
	WZLZStageRecord _record;

	int recordStar;
	
	int bestScore;
	
	int _score;
	
	NorvaLin.TTPTools.commonCallback _cbLevel;
	NorvaLin.TTPTools.commonCallback _cbRepeat;
	NorvaLin.TTPTools.commonCallback _cbNext;
	
	const int DefaultRewardNum = 10;
	
	bool _isFirstWin;
	
	public void Show (StageConfig stageConfig, WZLZStageDifficulty difficulty, WZLZStageRecord stageRecord, int score,
	                  NorvaLin.TTPTools.commonCallback cbLevel,
	                  NorvaLin.TTPTools.commonCallback cbRepeat,
	                  NorvaLin.TTPTools.commonCallback cbNext)
	{
		this._config = stageConfig;
		this._difficulty = difficulty;
		this._record = stageRecord;
		this._score = score;
		this._cbLevel = cbLevel;
		this._cbRepeat = cbRepeat;
		this._cbNext = cbNext;
		
		// No record makes any clear a first win. With a record, Hard and SuperStar count only
		// while their flag is false, and Normal never counts.
		if(_record != null)
		{
			this.recordStar = _record.star;
			this.bestScore = _record.bestScore;
			
			if(_difficulty == WZLZStageDifficulty.Hard && !_record.hard)
			{
				_isFirstWin = true;
			}
			else if(_difficulty == WZLZStageDifficulty.SuperStar && !_record.superStar)
			{
				_isFirstWin = true;
			}
		}
		else
		{
			_isFirstWin = true;
		}
		// The popup starts opening before init fills it; showDone, 0.7 s later, reads the
		// _isFirstWin set above.
		doShowDialog();
		this.init();
	}
	
	protected override void doShowDialog()
	{
		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		base.gameObject.GetComponent<UIPopup>().Open(1.2f, true);
		base.Invoke("showDone", 0.7f);
	}


	/// <summary>
	/// Icons already earned by the record are shown at full scale; a newly earned one stays hidden
	/// for showIcon to animate in.
	/// </summary>
	void init()
	{
		this.goIconStar.SetActive(false);
		this.goIconRainbow.SetActive(false);
		this.goIconWing.SetActive(false);
		if(this._record != null){
			if(this._record.star > 0){
				this.goIconStar.SetActive(true);
				this.goIconStar.transform.localScale = Vector3.one;
			}
			if(this._record.hard){
				this.goIconRainbow.SetActive(true);
				this.goIconRainbow.transform.localScale = Vector3.one;
			}
			if(this._record.superStar){
				this.goIconWing.SetActive(true);
				this.goIconWing.transform.localScale = Vector3.one;
			}
		}
		
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Win",0.7f,0f);
		if(_isFirstWin)
		{
			initFirstWin();
		}
		else
		{
			rewardItemDisplay.Clear();
			initNotFirstWin();
		}
	}
	
	void initFirstWin()
	{
		// An ad bonus goes to the first slot of types 1 to 4 that matches, and only that one.
		// ToGetAdReward is cleared either way, so an unmatched bonus is dropped.
		StageRewardConfig config = WZLZConfigManager.sharedConfigManager().GetStageRewardConfig(_config.id, _difficulty);
		WZLZRewardItemData adReward = WZLZDataManager.Instance().ToGetAdReward;
		if(adReward!=null){
			if(config.rewardType1 == (int)adReward._type){
				config.rewardNum1 += adReward._count;
			}else if(config.rewardType2 == (int)adReward._type)
			{
				config.rewardNum2 += adReward._count;
			}else if(config.rewardType3 == (int)adReward._type)
			{
				config.rewardNum3 += adReward._count;
			}else if(config.rewardType4 == (int)adReward._type)
			{
				config.rewardNum4 += adReward._count;
			}
		}
		WZLZDataManager.Instance().ToGetAdReward = null;
		// Rewards are hidden at once and animated after 2 s; the merged config stays in
		// ToGetStageReward with FirstComplete set.
		this.rewardItemDisplay.Init(config, false, true);
		this.rewardItemDisplay.HideRewardItem();
		this.rewardItemDisplay.DelayRewardAnim(2f);
		
		WZLZDataManager.Instance().ToGetStageReward = config;
		WZLZDataManager.Instance().FirstComplete = true;
	}
	
	void initNotFirstWin()
	{
		// A repeat clear leaves no stage reward pending on the data manager.
		WZLZDataManager.Instance().ToGetStageReward = null;
		
	}
	
	private void showDone()
	{
		
		if(_isFirstWin)
		{
			initFirstWinStar();
		}
		else
		{
			initNotFirstWinStar();
		}
	}

	void showSparkEffect()
	{
			
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Spark",0.15f,0.2f);
		this.goSparkEffect.SetActive(true);
	}
	
	void initFirstWinStar()
	{
		showIcon();
	}
	
	void initNotFirstWinStar()
	{
	}
	
	/// <summary>
	/// Only the icon for the current difficulty animates: it is activated at zero scale with its
	/// TweenPosition and TweenScale enabled. On a first Hard clear with Normal already earned, the
	/// star is already visible from init and only the rainbow grows in.
	/// </summary>
	void showIcon()
	{
		TweenPosition twPos1 = goIconStar.GetComponent<TweenPosition>();
		TweenPosition twPos2 = goIconRainbow.GetComponent<TweenPosition>();
		TweenPosition twPos3 = goIconWing.GetComponent<TweenPosition>();
		TweenScale twScale1 = goIconStar.GetComponent<TweenScale>();
		TweenScale twScale2 = goIconRainbow.GetComponent<TweenScale>();
		TweenScale twScale3 = goIconWing.GetComponent<TweenScale>();
		if(_difficulty == WZLZStageDifficulty.Normal)
		{
			this.goIconStar.SetActive(true);
			this.goIconStar.transform.localScale = Vector3.zero;
			twPos1.enabled = true;
			twScale1.enabled = true;
		}
		else if(_difficulty == WZLZStageDifficulty.Hard)
		{
			this.goIconRainbow.SetActive(true);
			this.goIconRainbow.transform.localScale = Vector3.zero;
			twPos2.enabled = true;
			twScale2.enabled = true;
		}
		else if(_difficulty == WZLZStageDifficulty.SuperStar)
		{
			this.goIconWing.SetActive(true);
			this.goIconWing.transform.localScale = Vector3.zero;
			twPos3.enabled =true;
			twScale3.enabled =true;
		}
	}
	
	void playAvatarAnim()
	{
		Vector3 target = new Vector3(-132, 70, 0);
	}
	void playAvatarUp()
	{
		Vector3 target = new Vector3(-132, 290, 0);
	}
	
	/// <summary>
	/// Each button runs its callback only if one was given, then closes.
	/// </summary>
	public void btnLevelClick()
	{
		if(_cbLevel != null)
			_cbLevel();
		
		close();
	}

	public void btnRepeatClick()
	{
		if(_cbRepeat != null)
			_cbRepeat();
		
		close();
	}

	public void btnNextClick()
	{
		if(_cbNext != null)
			_cbNext();
		
		close();
	}
}
