/*
 * Shows a stage's pre-start dialog with a difficulty picker: the stage number, earned badges,
 * clear goals, a 9x9 board preview, the reward and the stamina cost. Show fills the stage and
 * record fields, works out which of the Hard and SuperStar modes are unlocked, and selects a
 * starting mode. Each difficulty click swaps in that mode's stage config and rebuilds goals, board
 * and reward. Starting spends stamina through the caller's callback, then plays the hide and
 * loading animations on timers before storing the choice in WZLZDataManager and pushing the game
 * scene.
 */
using UnityEngine;

using NorvaLin;
using WuZiLianZhu;

public class DialogStageStart: TTPDialogBase {
	public UILabel lblStage = null;        // 关卡ID
	public UISprite sprtStar = null;
	public UISprite sprtRainbow = null;
	public UISprite sprtWing = null;
	public UISprite spriteBtnNormal;
	public GameObject goBtnNoraml;     // 普通button
	public UISprite spriteStarIcon;      // 普通模式前图标
	public GameObject goBtnHard;      // 困难button
	public UISprite spriteBtnHard;
	public UISprite spriteRainbowIcon;      // 困难模式前图标
	public GameObject goRainbowLock;       // 彩虹模式锁
	public GameObject goBtnSuperStar;      // 超级button
	public UISprite spriteBtnSuperStar;
	public UISprite spriteWingIcon;      // 超级模式前图标
	public GameObject goWingLock;          // 翅膀模式锁
	public GameObject goNodeTips;
	public UISprite spriteTips;
	public UILabel lblTips;

	public UITweener tweenNormal;
	public UITweener tweenHard;
	public UITweener tweenSuperHard;

	public UIGrid nodeGridGoal;        // 目标
	public GameObject goalItemTemp;    // 临时目标对象
	public GameObject nodePreview;     // 预览
	public GameObject nodeBoard;       // 棋桌

	public UILabel lblComsumeStamina;  // 消耗体力

	public RewardItemDisplay rewardItemDisplay;   // 完成后的奖励

	public GameObject goGetRewardOver; // 奖励已领取

	public GameObject goBtnAd;//广告显示
	public UILabel lblAdRewardNumber;
	public UISprite spriteAdRewardIcon;
	//特殊难度位置
		
	Vector3 posCheckNomal = new Vector3 (-119f, -208f, 0f);
	Vector3 posCheckHard = new Vector3 (5.8f, -208f, 0f);
	Vector3 posCheckSuperStar = new Vector3 (130.8f, -206f, 0f);


	/// <summary>
	/// Holds a WZLZStageDifficulty as an int; it is compared in the click guards, passed to
	/// updateBoard and updateReward, and cast back when the game scene is entered.
	/// </summary>
	private int _currentSelectedMode = (int)WZLZStageDifficulty.Normal;

	/// <summary>
	/// Replaced by the click handlers with the config for the newly chosen difficulty, so its id
	/// stays the same while goals change.
	/// </summary>
	private WuZiLianZhu.StageConfig _stageCfg = null;
	private WZLZStageRecord _stageRecord = null;

	/// <summary>
	/// Set only through openHardMode/openSuperStarMode; they gate the Hard and SuperStar clicks and
	/// decide whether pressing those buttons shows a lock tip.
	/// </summary>
	private bool _isOpenHardMode = false;
	private bool _isOpenSuperStarMode = false;

	/// <summary>
	/// Receives the stamina change when the player starts: the negated cost from btnOkClick, or 0
	/// from enterGameByAd.
	/// </summary>
	protected TTPTools.commonCallbackInt _cbOk;

	/// <summary>
	/// Only the two lockable buttons get press handlers, because their tips explain the lock;
	/// Normal has no lock and gets only a click handler.
	/// </summary>
	protected override void Awake() {
		base.Awake ();
		UIEventListener.Get (goBtnNoraml).onClick = OnBtnNormalClick;
		UIEventListener.Get (goBtnHard).onClick = OnBtnHardClick;
		UIEventListener.Get (goBtnSuperStar).onClick = OnBtnSuperStarClick;
		UIEventListener.Get (goBtnHard).onPress = OnBtnHardPress;
		UIEventListener.Get (goBtnSuperStar).onPress = OnBtnSuperStarPress;
	}

	/// <summary>
	/// The difficulty argument is only checked for Branch; otherwise the starting mode comes from
	/// the stage record in selectLastDifficult.
	/// </summary>
	public void Show(StageConfig cfg, WZLZStageRecord record, TTPTools.commonCallbackInt cbOk, TTPTools.commonCallback cbClose, WZLZStageDifficulty difficulty = WZLZStageDifficulty.Normal) {
		_stageCfg = cfg;
		_stageRecord = record;
		_cbOk = cbOk;
		this.hs = cbClose;

		initStageInfo ();
		updateStageRecordSprite ();
		initDifficult ();
		selectLastDifficult ();

		// Runs after selectLastDifficult because the ad reward is derived from
		// _currentSelectedMode.
		initAdButton ();
		
		doShowDialog ();
		updateStaminaLable ();

		// Branch mode runs after the normal selection and overwrites _currentSelectedMode, so the
		// goal and board built next use that value.
		if (difficulty == WZLZStageDifficulty.Branch) {
			SetBranchMode ();
		}
		updateStageGoal ();
		// The board uses the selected mode, while the goals use _stageCfg as passed in, which Show
		// does not reload for that mode.
		updateBoard ((WZLZStageDifficulty)_currentSelectedMode);

		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Bubble", 0.6f, 0.3f);
		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Bubble", 0.6f, 0.45f);
		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Bubble", 0.6f, 0.6f);
	}
	#region method of super class
	/// <summary>
	/// Runs the close callback before returning the dialog object to the pool, so the callback
	/// still sees a live dialog.
	/// </summary>
	protected override void close()
	{
		if (this.hs != null) {
			this.hs ();
		}
		if (this.gameObject != null) {
			ObjectPoolManager.DestroyPooled (this.gameObject);
		}
	}


	#endregion


	/// <summary>
	/// A null record, meaning the stage has never been played, greys all three badges; otherwise
	/// each badge lights from its own flag (star count above zero, hard, superStar).
	/// </summary>
	private void updateStageRecordSprite() {
		if (_stageRecord != null) {
			if (_stageRecord.star > 0) {
				sprtStar.spriteName = "NewStar";
			} else {
				sprtStar.spriteName = "StarGray";
			}
			if (_stageRecord.hard) {
				sprtRainbow.spriteName = "NewRainbow";
			} else {
				sprtRainbow.spriteName = "RainbowGray";
			}
			if (_stageRecord.superStar) {
				sprtWing.spriteName = "NewWing";
			} else {
				sprtWing.spriteName = "WingGray";
			}
		} else {
			sprtStar.spriteName = "StarGray";
			sprtRainbow.spriteName = "RainbowGray";
			sprtWing.spriteName = "WingGray";
		}
	}

	private void initStageInfo() {
		lblStage.text = LocalTextManager.SharedTextManager().GetText(65, this._stageCfg.id.ToString());
	}

	// 更新目标
	private void updateStageGoal() {
		// Clears the previous goal items first so that switching difficulty does not add a second
		// set.
		TTPTools.clearNode (this.nodeGridGoal.gameObject);
		// There are four goal slots; a slot whose type is 0 adds no item, so zero to four goals
		// can appear.
		if (this._stageCfg.para1Type != 0) {
			WZLZStageClearGoal goal = new WZLZStageClearGoal (this._stageCfg.para1Type, _stageCfg.para1Value);
			GameObject goGoal = NGUITools.AddChild (this.nodeGridGoal.gameObject, this.goalItemTemp.gameObject);
					StagePreviewItem previewItem = goGoal.GetComponent<StagePreviewItem> ();
			previewItem.InitGoal (goal);
		}

		if (this._stageCfg.para2Type != 0) {
			WZLZStageClearGoal goal = new WZLZStageClearGoal (this._stageCfg.para2Type, _stageCfg.para2Value);
			GameObject goGoal = NGUITools.AddChild (this.nodeGridGoal.gameObject, this.goalItemTemp.gameObject);
			StagePreviewItem previewItem = goGoal.GetComponent<StagePreviewItem> ();
			previewItem.InitGoal (goal);
		}

		if (this._stageCfg.para3Type != 0) {
			WZLZStageClearGoal goal = new WZLZStageClearGoal (this._stageCfg.para3Type, _stageCfg.para3Value);
			GameObject goGoal = NGUITools.AddChild (this.nodeGridGoal.gameObject, this.goalItemTemp.gameObject);
			StagePreviewItem previewItem = goGoal.GetComponent<StagePreviewItem> ();
			previewItem.InitGoal (goal);
		}
		if (this._stageCfg.para4Type != 0) {
			WZLZStageClearGoal goal = new WZLZStageClearGoal (this._stageCfg.para4Type, _stageCfg.para4Value);
			GameObject goGoal = NGUITools.AddChild (this.nodeGridGoal.gameObject, this.goalItemTemp.gameObject);
			StagePreviewItem previewItem = goGoal.GetComponent<StagePreviewItem> ();
			previewItem.InitGoal (goal);
		}

		// Lays the grid out again after its children change.
		this.nodeGridGoal.Reposition ();
	}

	// 更新棋盘
	private void updateBoard(WZLZStageDifficulty difficulty = WZLZStageDifficulty.Normal) {
		// Removes the earlier preview so that calls made on each difficulty switch do not stack
		// boards.
		TTPTools.clearNode (this.nodeBoard);
		// Loads the layout for the given difficulty directly, without reading _stageCfg's own tile
		// lists.
		StageConfig cfg = WZLZConfigManager.sharedConfigManager ().getStageConfigEx (_stageCfg.id,difficulty);
		// 显示棋盘
		for (int x = 0; x < 9; x++) {
			for (int y = 0; y < 9; y++) {
				// For each of the 81 cells the whole board-tile list is scanned, and a cell is
				// hidden if any entry at that position is Invisible.
				bool isInvisible = false;
				// 非可见区域
				foreach (BoardTile tile in cfg.lstBoardTiles) {
					if (x == tile.GetX () && y == tile.GetY ()) {
						// GetType here is BoardTile's own member compared with a BoardTileType
						// value, not the reflection method.
						if (tile.GetType() == BoardTileType.Invisible) {
							isInvisible = true;
						} 
					}
				}
				if (!isInvisible) {
					// Every visible cell gets a plain base tile built from coordinates alone; the
					// configured tiles are layered on top below.
					BoardTile tile = new BoardTile (x, y);
					GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
					StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
					previewTile.InitTileSprite (tile, nodeBoard);
				}

			}
		}

		// 显示墙
		foreach (WallTile tile in cfg.lstWallTiles) {
			// The layers are added as children after the base tiles, in a fixed order: walls,
			// balls, jelly, special, covered, living, floor. Each one uses goalItemTemp as its
			// template and StagePreviewItem picks the sprite.
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}
		// 显示球
		foreach	(BallTile tile in cfg.lstBallTiles) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

		// 显示果冻
		foreach(JellyTile tile in cfg.lstJellyTile) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

		// 显示特殊
		foreach(SpecialTile tile in cfg.lstSpecialTile) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

		// 显示盖子
		foreach(CoveredTile tile in cfg.lstCoveredTile) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

		// 显示还核桃或鸟笼
		foreach(LivingTile tile in cfg.lstLivingTile) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

		// 显示地表
		foreach(FloorTile tile in cfg.lstFloorTile) {
			GameObject goTile = NGUITools.AddChild (this.nodeBoard.gameObject, goalItemTemp.gameObject);
			StagePreviewItem previewTile = goTile.GetComponent<StagePreviewItem> ();
			previewTile.InitTileSprite (tile, nodeBoard);
		}

	}

	/// <summary>
	/// 初使化特殊难度
	/// </summary>
	private void initDifficult() {
		// Starts with both modes locked, so a null record leaves them locked.
		openHardMode (false);
		openSuperStarMode (false);

		initDifficultBG ();

		if (_stageRecord != null) {

			int totalStarCount = WZLZDataManager.Instance ().GetStarCount ();
			// Once the total star count equals the total number of stages, both modes unlock
			// regardless of this stage's record.
			bool isEnableAll = totalStarCount == WZLZDefine.TotalStageCount;
			bool isPass = isPassChapter (_stageCfg.id, totalStarCount);

			// Otherwise Hard needs at least one star on this stage, and SuperStar needs the hard
			// flag; both also need the stage's chapter to be passed.
			openHardMode (isEnableAll || (_stageRecord.star >= 1 && isPass));
			openSuperStarMode (isEnableAll || (_stageRecord.hard == true && isPass));

		}
		// Clears any lock tip left from a previous use of the pooled dialog.
		this.goNodeTips.SetActive (false);
	}

	/// <summary>
	/// 初始化背景图 DifficultBgGray灰色，DifficultUnSellect白色
	/// </summary>
	private void initDifficultBG() {
		// Uses only the per-stage record and the chapter check, so a button can look grey while
		// initDifficult has unlocked it through the all-stars rule.
		spriteBtnNormal.spriteName = "DifficultUnSellect";

		int totalStarCount = WZLZDataManager.Instance ().GetStarCount ();
		bool isPass = isPassChapter (_stageCfg.id, totalStarCount);
		if (_stageRecord == null) {
			spriteBtnHard.spriteName = "DifficultBgGray";
			spriteBtnSuperStar.spriteName = "DifficultBgGray";
		} else {
			if (_stageRecord.star >= 1 && isPass) {
				spriteBtnHard.spriteName = "DifficultUnSellect";
			} else {
				spriteBtnHard.spriteName = "DifficultBgGray";
			}
			if (_stageRecord.hard == true && isPass) {
				
				spriteBtnSuperStar.spriteName = "DifficultUnSellect";
			} else {
				spriteBtnSuperStar.spriteName = "DifficultBgGray";

			}
		}
	}

	/// <summary>
	/// 置入上次选择难度
	/// </summary>
	private void selectLastDifficult () {

		int totalStarCount = WZLZDataManager.Instance ().GetStarCount ();
		bool isPass = isPassChapter (_stageCfg.id, totalStarCount);

		// A never-played stage always starts on Normal.
		if (_stageRecord == null) {
			_currentSelectedMode = (int)WZLZStageDifficulty.Normal;
			ShowSelect (WZLZStageDifficulty.Normal);

			updateReward (WZLZStageDifficulty.Normal);	

		} else if (_stageRecord.hard) {
			// A record with the hard flag preselects SuperStar; this branch does not check isPass,
			// unlike the Hard branch below.
			_currentSelectedMode = (int)WZLZStageDifficulty.SuperStar;
			ShowSelect (WZLZStageDifficulty.SuperStar);

			updateReward (WZLZStageDifficulty.SuperStar);	
		} else if (_stageRecord.star > 0 && isPass) {
			_currentSelectedMode = (int)WZLZStageDifficulty.Hard;
			ShowSelect (WZLZStageDifficulty.Hard);

			updateReward (WZLZStageDifficulty.Hard);	
		} else {
			_currentSelectedMode = (int)WZLZStageDifficulty.Normal;
			ShowSelect (WZLZStageDifficulty.Normal);
			updateReward (WZLZStageDifficulty.Normal);	
		}
	}

	/// <summary>
	/// 是否开启特殊难度关卡
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void openHardMode(bool flag) {
		// Showing or hiding the lock overlay always matches the flag.
		if (flag) {
			_isOpenHardMode = true;
			goRainbowLock.SetActive (false);
		} else {
			_isOpenHardMode = false;
			goRainbowLock.SetActive (true);
		}
	}

	private void openSuperStarMode(bool flag) {
		if (flag) {

			_isOpenSuperStarMode = true;
			goWingLock.SetActive (false);
		} else {
			_isOpenSuperStarMode = false;
			goWingLock.SetActive (true);
		}
	}

	public void OnBtnNormalClick(GameObject go) {
		// Returns early if Normal is already selected or the stage has no record, which avoids
		// rebuilding the same view.
		if (_currentSelectedMode == (int)WZLZStageDifficulty.Normal
			|| _stageRecord == null) {
			return;
		}
		_currentSelectedMode = (int)WZLZStageDifficulty.Normal;
		ShowSelect (WZLZStageDifficulty.Normal);
		// Reloads the config for Normal so that updateStageGoal shows Normal goals; the other two
		// handlers follow the same steps for their own modes.
		_stageCfg = WZLZConfigManager.sharedConfigManager().getStageConfig(_stageCfg.id, WZLZStageDifficulty.Normal);
		updateStageGoal ();
		updateBoard (WZLZStageDifficulty.Normal);

		updateStaminaLable();
		updateReward(WZLZStageDifficulty.Normal);
	}

	public void OnBtnHardClick(GameObject go) {
		Debug.Log ("OnBtnHardClick()");

		// Locked modes ignore clicks; their press handler shows the tip instead.
		if (_currentSelectedMode == (int)WZLZStageDifficulty.Hard
			|| _stageRecord == null || _isOpenHardMode == false) {
			return;
		}
		_currentSelectedMode = (int)WZLZStageDifficulty.Hard;
		ShowSelect (WZLZStageDifficulty.Hard);
		_stageCfg = WZLZConfigManager.sharedConfigManager ().getStageConfig(_stageCfg.id, WZLZStageDifficulty.Hard);
		updateStageGoal ();
		updateBoard (WZLZStageDifficulty.Hard);
		updateStaminaLable();
		updateReward(WZLZStageDifficulty.Hard);	
			
	}

	public void OnBtnSuperStarClick(GameObject go) {
		if (_currentSelectedMode == (int)WZLZStageDifficulty.SuperStar
			|| _stageRecord == null || _isOpenSuperStarMode == false) {
			return;
		}
		_currentSelectedMode = (int)WZLZStageDifficulty.SuperStar;
		ShowSelect (WZLZStageDifficulty.SuperStar);
		_stageCfg = WZLZConfigManager.sharedConfigManager ().getStageConfig(_stageCfg.id, WZLZStageDifficulty.SuperStar);
		updateStageGoal ();
		updateBoard (WZLZStageDifficulty.SuperStar);
		updateStaminaLable();
		updateReward(WZLZStageDifficulty.SuperStar);	

	}

	public void SetBranchMode() {
		// Sets a raw mode value of 5 and hides the Hard and SuperStar buttons, so no difficulty
		// can be picked afterwards. ShowSelect and updateReward do not match it against Normal,
		// Hard or SuperStar.
		_currentSelectedMode = 5;
		goBtnHard.SetActive (false);
		goBtnSuperStar.SetActive (false);
	}

	private void showTips(WZLZStageDifficulty difficulty) {
		
		goNodeTips.SetActive (true);

		if (difficulty == WZLZStageDifficulty.Hard) {
			if (_stageRecord == null) {
				lblTips.text = LocalTextManager.SharedTextManager().GetText(76); //"通关普通难度后开启！"
			} else if (_stageRecord.star < 1) {
				lblTips.text = LocalTextManager.SharedTextManager().GetText(76); //"通关普通难度后开启！"
			} else {
				
				// The tip names the last stage of the current chapter. For example, if
				// ChapterLevelCount were 20, stage 25 gives ceil(25/20)=2 and stageId=40.
				int preChapter = Mathf.CeilToInt ((float)_stageCfg.id / (float)WZLZDefine.ChapterLevelCount);
				int stageId = preChapter * WZLZDefine.ChapterLevelCount;
				// Caps the named stage at the last stage that exists, for a final chapter that is
				// shorter than the others.
				if (stageId > WZLZDefine.TotalStageCount) {
					stageId = WZLZDefine.TotalStageCount;
				}

				lblTips.text = LocalTextManager.SharedTextManager().GetText(77, stageId.ToString());
			}

			// Places the bubble near the Hard button with an unflipped arrow; the SuperStar branch
			// moves it and flips it horizontally.
			goNodeTips.transform.localPosition = new Vector3 (255, 238, 0);
			spriteTips.flip = UIBasicSprite.Flip.Nothing;
		} else if (difficulty == WZLZStageDifficulty.SuperStar) {
			if (_stageRecord == null) {
				
				lblTips.text = LocalTextManager.SharedTextManager().GetText(79); //需使用彩虹球  通关后开启！
			} else if (_stageRecord.hard != true) {
				
				lblTips.text = LocalTextManager.SharedTextManager().GetText(79); //需使用彩虹球  通关后开启！
			} else {
				
				// The chapter-end stage is computed as in the Hard branch, but it is not capped at
				// TotalStageCount here.
				int preChapter = Mathf.CeilToInt ((float)_stageCfg.id / (float)WZLZDefine.ChapterLevelCount);
				int stageId = preChapter * WZLZDefine.ChapterLevelCount;
				lblTips.text = LocalTextManager.SharedTextManager().GetText(77, stageId.ToString()); //通关后开启！
			}

			goNodeTips.transform.localPosition = new Vector3 (50, 200, 0);
			spriteTips.flip = UIBasicSprite.Flip.Horizontally;
		}
	}

	private void hideTips() {
		goNodeTips.SetActive (false);
	}

	private void OnBtnHardPress(GameObject go, bool isPressed) {
		Debug.Log ("OnBtnHardPress(): " + isPressed);
		// An unlocked button shows no tip. For a locked one, pressing shows the tip and releasing
		// hides it.
		if (_isOpenHardMode) {
			return;
		}
		if (isPressed) {
			showTips (WZLZStageDifficulty.Hard);
		} else {
			hideTips ();
		}
	}

	private void OnBtnSuperStarPress(GameObject go, bool isPressed) {
		if (_isOpenSuperStarMode) {
			return;
		}
		if (isPressed) {
			showTips (WZLZStageDifficulty.SuperStar);
		} else {
			hideTips ();
		}
	}

	/// <summary>
	/// 选择难度后更新界面
	/// </summary>
	private void ShowSelect(WZLZStageDifficulty difficulty) {
		// Resets all three buttons' scale, background and tween first, so only the chosen one is
		// enlarged, highlighted and animated.
		goBtnNoraml.transform.localScale = new Vector3 (1f, 1f, 1f);
		goBtnHard.transform.localScale = new Vector3 (1f, 1f, 1f);
		goBtnSuperStar.transform.localScale = new Vector3 (1f, 1f, 1f);

		// Restores the locked or unlocked backgrounds before the selected button's background is
		// overwritten.
		this.initDifficultBG ();

		tweenNormal.enabled = false;
		tweenHard.enabled = false;
		tweenSuperHard.enabled = false;

		// A mode that is none of the three, such as the branch value, leaves every button
		// unhighlighted.
		if (difficulty == WZLZStageDifficulty.Normal) {
			spriteBtnNormal.spriteName = "DifficultSellect";
			goBtnNoraml.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);

			tweenNormal.enabled = true;

		} else if (difficulty == WZLZStageDifficulty.Hard) {
			spriteBtnHard.spriteName = "DifficultSellect";
			goBtnHard.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);

			tweenHard.enabled = true;
		} else if (difficulty == WZLZStageDifficulty.SuperStar) {
			spriteBtnSuperStar.spriteName = "DifficultSellect";
			goBtnSuperStar.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		
			tweenSuperHard.enabled = true;
		}

	}

	private bool isPassChapter(int selectStageID, int totalStar) {
						            // A stage's chapter counts as passed when the completed
						            // chapters, taken from total stars, reach it. For example,
						            // with ChapterLevelCount 20 and stage 25 (chapter 2), 39 stars
						            // gives floor 1, which is false, and 40 stars gives 2, which
						            // is true.
						            int preChapter = Mathf.CeilToInt ((float)selectStageID / (float)WZLZDefine.ChapterLevelCount);
						            int passChapter = Mathf.FloorToInt ((float)totalStar / (float)WZLZDefine.ChapterLevelCount);
			
						            if (passChapter >= preChapter) {
								            return true;
						            } else {
								            return false;
						            }
	}

	/// <summary>
	/// 按开始
	/// </summary>
	/// <param name="go"></param>
	public override void btnOkClick(GameObject go) {

		// If stamina is short, the buy-stamina dialog opens and nothing is spent or started.
		uint stamina = getCosumeStamina ();
		if (!checkStamina (stamina)) {
			return;
		}

		// Passes the cost as a negative amount, so 5 stamina becomes -5.
		_cbOk (-(int)stamina);

		// Blocks input, then hides the dialog at 0.2 s and starts the loading animation at 0.3 s.
		// Invoke looks methods up by name, so renaming them breaks this sequence silently.
		WZLZScreenBlock.sharedBlockManager ().SetScreenBlock (true);
		this.Invoke ("playHideDialog", 0.2f);
		this.Invoke ("delayOkClick", 0.3f);

	}

	private bool checkStamina(uint toConsumeStamina) {
		if (WZLZDataManager.Instance ().GetStamina () < toConsumeStamina) {
			// The buy dialog is parented to this dialog's parent, not to this dialog.
			GameObject go = WZLZSpriteFactory.sharedPrefabManager ().CreateDialogBuyStamina (transform.parent.gameObject);
			go.GetComponent<DialogBuyStamina> ().Show (null,null);
			return false;
		}
		return true;
	}

	private void playHideDialog() {
		// Runs the base OK handling, which this class's override skips in btnOkClick.
		base.btnOkClick (this.btnOk.gameObject);
	}

	private void delayOkClick() {
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Unreachable", 0.1f, 0.2f);

		UILoading.sharedIntance ().PlayShowAnim (loadingDoneOkClick, false);
	}

	private void loadingDoneOkClick() {
		// The stage and difficulty are written to the data manager before the scene is pushed, so
		// the game scene can read them.
		WZLZDataManager.Instance ().FirstComplete = false;
		WZLZDataManager.Instance ().SelectedStage = this._stageCfg.id;
		WZLZDataManager.Instance ().SelectedStageDifficult = (WZLZStageDifficulty)_currentSelectedMode;
		WZLZSceneManager.SharedSceneManager ().PushGameScene (_stageCfg.id);
	}

	/// <summary>
	/// 获取开始挑战的消耗
	/// </summary>
	/// <returns>The cosume stamina.</returns>
	private uint getCosumeStamina() {
		// The cost is a fixed 5 for every stage and difficulty.
		uint stamina = 5;
		return stamina;
	}

	/// <summary>
	/// 更新当前体力
	/// </summary>
	private void updateStaminaLable() {

		uint stamina = getCosumeStamina ();

		// Shown with a leading minus, as in "-5".
		lblComsumeStamina.text = "-" + stamina;
	} 

	/// <summary>
	/// 更新通关时显示的奖励
	/// </summary>
	/// <param name="difficulty">Difficulty.</param>
	private void updateReward(WZLZStageDifficulty difficulty) {
		// Clears the reward display and hides the "reward claimed" marker, so a difficulty switch
		// starts from an empty state.
		rewardItemDisplay.Clear();

		goGetRewardOver.SetActive (false);

		if (_stageRecord != null) {
			// When this difficulty was already completed, only the claimed marker is shown and no
			// reward config is loaded.
			if (difficulty == WZLZStageDifficulty.Normal && _stageRecord.star > 0) {
				goGetRewardOver.SetActive (true);
				return;
			}
			if (difficulty == WZLZStageDifficulty.Hard && _stageRecord.hard == true) {
				goGetRewardOver.SetActive (true);
				return;
			}
			if (difficulty == WZLZStageDifficulty.SuperStar && _stageRecord.superStar == true) {
				goGetRewardOver.SetActive (true);
				return;
			}
		}

		// Reached for never-played stages, for unclaimed difficulties and for the branch value.
		WuZiLianZhu.StageRewardConfig rewardCfg = WZLZConfigManager.sharedConfigManager ().GetStageRewardConfig (_stageCfg.id, difficulty);
		this.rewardItemDisplay.Init (rewardCfg, false, false);

	}


	/// <summary>
	/// ad
	/// </summary>
	public void OnBtnAdClick () 
	{
	}

	/// <summary>
	/// 通过广告进入关卡
	/// </summary>
	private void enterGameByAd() {
		// Starts the stage with a stamina change of 0, stores the ad reward, and then follows the
		// same timed hide and loading sequence as btnOkClick.
		_cbOk (0);
		WZLZDataManager.Instance ().ToGetAdReward = getAdReward ();
		
		WZLZScreenBlock.sharedBlockManager ().SetScreenBlock (true);
		this.Invoke ("playHideDialog", 0.2f);
		this.Invoke ("delayOkClick", 0.3f);
	}

	/// <summary>
	/// 初始化广告按钮
	/// </summary>
	private void initAdButton() {
		// The flag is a local set to false, so each Show hides the ad button.
		bool isOpenAd = false;
		if (isOpenAd) {
			showAdButton ();
		} else {
			hideAdButton ();
		}
	}

	/// <summary>
	/// 显示广告按钮
	/// </summary>
	private void showAdButton() {
		if (goBtnAd != null) {
			goBtnAd.SetActive (true);
		}
		WZLZRewardItemData reward = getAdReward ();
		updateAdRewardInfo (reward);
	}

	/// <summary>
	/// 隐藏广告按钮
	/// </summary>
	private void hideAdButton() {
		if (goBtnAd != null) {
			goBtnAd.SetActive (false);
		}
	}

	private void updateAdRewardInfo(WZLZRewardItemData reward) {
		
		// Shows the count with a plus sign, as in "+50", and looks up the item's icon by type.
		lblAdRewardNumber.text = "+" + reward._count;
		WZLZGameItem gameItem = WZLZConfigManager.sharedConfigManager ().GetGameItemConfig (reward._type);
		spriteAdRewardIcon.spriteName = gameItem._spriteName;
	}

	private WZLZRewardItemData getAdReward() {
		WZLZStageDifficulty difficulty = (WZLZStageDifficulty)_currentSelectedMode;
		int stageID = this._stageCfg.id;
		WuZiLianZhu.StageRewardConfig rewardCfg = WZLZConfigManager.sharedConfigManager ().GetStageRewardConfig (_stageCfg.id, difficulty);
		int rewardTypeCount = this.rewardItemDisplay.GetRewardCount (rewardCfg);
		// Picks a reward slot from stage id plus mode, modulo the number of reward types. For
		// example, a sum of 14 with 4 types gives 2, which is rewardType3 × 1. A count of 0 throws
		// DivideByZeroException.
		int remainder = (stageID + _currentSelectedMode) % rewardTypeCount;
		WZLZRewardItemData reward = new WZLZRewardItemData ();

		// Slot 0 is always 50 gold and slots 1–3 give one of the configured item; any larger
		// remainder returns the reward with its default fields.
		if (remainder == 0) {
			reward._type = WZLZGameItemType.Gold;
			reward._count = 50;
		}
		if (remainder == 1) {
			reward._type = (WZLZGameItemType)rewardCfg.rewardType2;
			reward._count = 1;
		}
		if (remainder == 2) {
			reward._type = (WZLZGameItemType)rewardCfg.rewardType3;
			reward._count = 1;
		}
		if (remainder == 3) {
			reward._type = (WZLZGameItemType)rewardCfg.rewardType4;
			reward._count = 1;
		}
		return reward;
	}
}
