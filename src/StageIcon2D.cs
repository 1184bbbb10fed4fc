using UnityEngine;
using System.Collections;
using NorvaLin;
using WuZiLianZhu;

/// <summary>
/// A stage icon on the big map, shaped like WZLZButtonStage: stages below the last stage are
/// cleared and show their stars, the last stage is the current one with the sword, later ones are
/// locked. The same icon also serves as a chapter's branch stage. A tap always reports the stage
/// id; the map decides what a locked stage shows.
/// </summary>
public class StageIcon2D : MonoBehaviour
{
	public GameObject goLock;
	public GameObject goSword;

	public UILabel lblStage;
	public UISprite spriteButton;

	public GameObject goStar1;
	public GameObject goStar2;
	public GameObject goStar3;

	public GameObject goNodeHard;
	public GameObject goNodeSuperStar;

	// The skin that clearing this stage unlocks, shown when it is won.
	public GameObject goSkinReward;
	public UISprite spSkinReward;

	public Animator _animButton;

	public int _stageId;

	bool _isBranch;
	int _chapter;
	// The cleared look is the prefab's own sprite, kept before the first change.
	string _normalSpriteName;
	SceneMapChapter.StageClickDelegate _callback;
	TTPTools.commonCallback _cbChange;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick += btnClick;
	}

	public void SetStageId(int stageId)
	{
		_stageId = stageId;
		lblStage.text = string.Empty + stageId;
	}

	/// <summary>
	/// A normal stage: its look from lastStageId and its record (stars, hard, super star).
	/// </summary>
	public void Init(int lastStageId, WZLZStageRecord rec, SceneMapChapter.StageClickDelegate cb)
	{
		_isBranch = false;
		_callback = cb;
		showStage(lastStageId, rec);
	}

	/// <summary>
	/// The chapter's branch stage: no number, open once the chapter's branch is active.
	/// </summary>
	public void SetNewBranch(int chapter, int branchStageId, SceneMapChapter.StageClickDelegate cb)
	{
		_isBranch = true;
		_chapter = chapter;
		_stageId = branchStageId;
		_callback = cb;
		lblStage.text = string.Empty;
		showBranch();
	}

	/// <summary>
	/// The chapter's branch is open when the stages cleared (last stage id - 1) reach its
	/// branch stage's starNeed, the rule the map uses for entering it.
	/// </summary>
	public bool BranchIsActive(int chapter)
	{
		int branchStageId = WZLZConfigManager.sharedConfigManager().GetBranchStageID(chapter);
		StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(branchStageId, WZLZStageDifficulty.Branch);
		if (config == null)
		{
			return false;
		}
		int clearedCount = WZLZDataManager.Instance().GetLastStageId() - 1;
		return clearedCount >= config.starNeed;
	}

	/// <summary>
	/// Shows stage stageId as the saved progress has it now.
	/// </summary>
	public void ShowStageLock(int stageId)
	{
		_stageId = stageId;
		refresh();
	}

	/// <summary>
	/// When clearing this stage unlocks a skin, its icon rises over the stage and goes.
	/// </summary>
	public void ShowSkinReward(int stageId)
	{
		int itemId = BoardSkinManager.Instance().GetItemID(stageId);
		if (itemId == 0)
		{
			return;
		}
		WZLZGameItem item = WZLZConfigManager.sharedConfigManager().GetGameItemConfig((WZLZGameItemType)itemId);
		if (item != null)
		{
			spSkinReward.spriteName = item._spriteName;
		}
		goSkinReward.SetActive(true);
		goSkinReward.transform.localPosition = Vector3.zero;
		iTween.MoveTo(goSkinReward, iTween.Hash("position", new Vector3(0, 80f, 0), "islocal", true, "time", 1.2f,
			"easetype", iTween.EaseType.easeOutCubic, "oncomplete", "skinRewardDone", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// After delay the icon takes its new look from the saved progress (the win has changed it)
	/// and pops: a stage just opened (isNewStage) grows from small, a stage just won bounces.
	/// cb runs when the pop ends.
	/// </summary>
	public void PlayStageChange(float delay, WZLZStageDifficulty difficulty, TTPTools.commonCallback cb, bool isNewStage)
	{
		_cbChange = cb;
		StartCoroutine(playStageChange(delay, isNewStage));
	}

	/// <summary>
	/// The branch icon takes its new look (just opened, or rewards claimed) and pops; cb then.
	/// </summary>
	public void PlayBranchChange(TTPTools.commonCallback cb)
	{
		_cbChange = cb;
		refresh();
		playChangePop(false);
	}

	IEnumerator playStageChange(float delay, bool isNewStage)
	{
		yield return new WaitForSeconds(delay);
		refresh();
		playChangePop(isNewStage);
	}

	void playChangePop(bool isNewStage)
	{
		float startScale = isNewStage ? 0.3f : 1.3f;
		transform.localScale = new Vector3(startScale, startScale, startScale);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.4f,
			"easetype", iTween.EaseType.easeOutBack, "oncomplete", "stageChangeDone", "oncompletetarget", gameObject));
	}

	void stageChangeDone()
	{
		TTPTools.commonCallback cb = _cbChange;
		_cbChange = null;
		if (cb != null)
		{
			cb();
		}
	}

	void skinRewardDone()
	{
		goSkinReward.SetActive(false);
	}

	void refresh()
	{
		if (_isBranch)
		{
			showBranch();
		}
		else
		{
			showStage(WZLZDataManager.Instance().GetLastStageId(), WZLZDataManager.Instance().GetStageRecord(_stageId));
		}
	}

	void showStage(int lastStageId, WZLZStageRecord rec)
	{
		if (_normalSpriteName == null)
		{
			_normalSpriteName = spriteButton.spriteName;
		}

		if (_stageId < lastStageId)
		{
			goLock.SetActive(false);
			goSword.SetActive(false);
			spriteButton.spriteName = _normalSpriteName;
		}
		else if (_stageId == lastStageId)
		{
			goLock.SetActive(false);
			goSword.SetActive(true);
			spriteButton.spriteName = "LevelPinkButton";
		}
		else
		{
			goLock.SetActive(true);
			goSword.SetActive(false);
			spriteButton.spriteName = "LevelGreyButton";
		}
		showRecord(rec);
	}

	void showBranch()
	{
		if (_normalSpriteName == null)
		{
			_normalSpriteName = spriteButton.spriteName;
		}

		bool isActive = BranchIsActive(_chapter);
		goLock.SetActive(!isActive);
		goSword.SetActive(false);
		spriteButton.spriteName = isActive ? _normalSpriteName : "LevelGreyButton";
		showRecord(WZLZDataManager.Instance().GetStageRecord(_stageId));
	}

	/// <summary>
	/// Stars 1 to 3 from the record (none without one), and the hard and super star marks.
	/// </summary>
	void showRecord(WZLZStageRecord rec)
	{
		int star = rec != null ? rec.star : 0;
		goStar1.SetActive(star >= 1 && star <= 3);
		goStar2.SetActive(star >= 2 && star <= 3);
		goStar3.SetActive(star == 3);
		goNodeHard.SetActive(rec != null && rec.hard);
		goNodeSuperStar.SetActive(rec != null && rec.superStar);
	}

	void btnClick(GameObject go)
	{
		if (_callback != null)
		{
			_callback(_stageId);
		}
	}
}
