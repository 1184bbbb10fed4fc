/*
 * Shows a stage's clear goals in an intro popup, then moves them into the top mission slots and
 * tracks how many are left with a progress bar. Init builds one item per goal, up to four, and
 * keys each item by goal type in _dicDisplayGoal. ShowStageGoal schedules OnClickAny for two
 * seconds later. OnClickAny reparents each item into a mission background slot and fires the
 * start-game callback after 0.8 s. During play, UpdateGoal refreshes the counts and animates the
 * bar against the total captured at Init. HasGoal, GetGoal and PlayClearGoalAnimate map a cleared
 * tile or clear result to a goal type, and a Chest goal, when present, takes precedence over every
 * other type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using NorvaLin;
using WuZiLianZhu;

public class UIStageGoalPanel : MonoBehaviour
{
	/// <summary>
	/// Instantiated once per goal; it must carry a StageClearGoalItem, which Init and UpdateGoal
	/// fetch without a null check.
	/// </summary>
	public GameObject prefabStageClearGoalItem;
	public GameObject goNodeGoal;
	public GameObject goTouchAny;
	public UILabel lblStageTitle;
	public UILabel lblGoal;
	public GameObject goStartDialogBg;

	public UIGrid gridMissionBG;
	public List<GameObject> goMissionBgList;

	/// <summary>
	/// Intro anchor for each goal; setGoalsStartPos writes indexes 0 to 3 whenever there are three
	/// or more goals, so four entries are needed.
	/// </summary>
	public List<Transform> golstStartPosList;
	/// <summary>
	/// Pixel width of a full bar; SetProgressPercent multiplies by it, and setProgressPercentAnim
	/// divides the sprite width by it to recover the current fraction.
	/// </summary>
	private float ProgressMaxLength=570;
	
	public UILabel labelScore;
	public UIPopup nodeStarAnim;
	
	public GameObject questMask;

	public UISprite spProgressBar;
	
	public GameObject prefabLastGoalsHint;
	
	/// <summary>
	/// Receives the goals whose done icon is still hidden, plus the delay to wait before playing
	/// effects on them.
	/// </summary>
	public delegate void ResidualDelegate(List<WZLZStageClearGoal> lstResidualGoal, float delayPlay);
	
	private WZLZStageMode _stageMode;
	private int _stageId;
	
	/// <summary>
	/// Keyed by goal type, so Dictionary.Add in Init throws on two goals of the same type.
	/// </summary>
	private Dictionary<int, GameObject> _dicDisplayGoal= new Dictionary<int, GameObject>();
	
	/// <summary>
	/// Sum of goal values at Init; it is the denominator for the progress fraction in UpdateGoal.
	/// </summary>
	private int _goalTotal;
	
	/// <summary>
	/// Scales for the final slot: small for three or more goals, medium for two, big for one.
	/// </summary>
	private Vector3 _smallGoalsSize = new Vector3(0.5f, 0.5f, 1);
	private int _sSizeInterval = 200;
	private Vector3 _mediumGoalsSize = new Vector3(0.77f, 0.77f, 1);
	private int _mSizeInterval = 260;
	private Vector3 _bigGoalsSize = new Vector3(0.88f, 0.88f, 1);
	/// <summary>
	/// Half spacing between goal anchors in the intro layout, used by setGoalsStartPos.
	/// </summary>
	int _intervalGoalsX = 140;
	int _intervalGoalsY = 60;
	
	/// <summary>
	/// Set by Init and called by callbackStartGame once the goals have moved into their slots.
	/// </summary>
	private System.Action _cbStarGame;
	
	public GameObject goNodeProgress;
	public GameObject goNodeMission;
	public GameObject goNodeAnimGoals;
	
	public void Init(StageConfig cfg, List<WZLZStageClearGoal> lstGoal,System.Action cbStartGame)
	{
		gameObject.SetActive(true);
		// Undoes playGoalsCompleteAnim, which spins this node and then shrinks it to zero scale.
		goNodeAnimGoals.transform.localEulerAngles = Vector3.zero;
		goNodeAnimGoals.transform.localScale = Vector3.one;
		
		// Removes the previous stage's items from the slots and empties the bar before new items
		// are built.
		ClearGoal();
		setMissionBG(lstGoal.Count);
		
		_stageMode = cfg.stageMode;
		_stageId = cfg.id;
		
		// A fresh dictionary, so types from an earlier stage cannot collide in Add.
		_dicDisplayGoal = new Dictionary<int, GameObject>();
		_cbStarGame = cbStartGame;
		if(_stageMode == WZLZStageMode.Clear || _stageMode == WZLZStageMode.TimeLimit)
		{
			for(int i=0; i<lstGoal.Count; i++) {
				// Caps the intro at four items; any goals past the fourth are logged and not
				// shown.
				if(i > 3){
					UnityEngine.Debug.LogError("Error, Stage Goal Should Not lagger than 4");
					break;
				}
				GameObject clearGoalObj = NGUITools.AddChild(golstStartPosList[i].gameObject, prefabStageClearGoalItem);
	
				// The pitch rises with each goal: 0.6, 0.75, 0.9, 1.05.
				float pitch = 0.6f + 0.15f * i;
				SoundEffectManager.sharedSoundManager().PlaySoundEffect("BubbleLight", 0.7f, pitch);
				clearGoalObj.transform.localScale = new Vector3(1,1,1);
				clearGoalObj.transform.localPosition = Vector3.zero;
				WZLZStageClearGoal goal = lstGoal[i];
				StageClearGoalItem clearGoalItem = clearGoalObj.GetComponent<StageClearGoalItem>();
				clearGoalItem.init(goal);
				
				_dicDisplayGoal.Add(goal.type, clearGoalObj);
	
			}
			// The popup duration grows with the number of goals, for example 0.8 + 0.15 × 3 = 1.25
			// s for three goals.
			nodeStarAnim.GetComponent<UIPopup>().Open(0.8f + 0.15f * _dicDisplayGoal.Count,true);
			
			SoundEffectManager.sharedSoundManager().PlaySoundEffect("Plop", 0.9f, 0.1f);
			setGoalsStartPos(lstGoal.Count);
			// Called after the dictionary is filled, because getGoalTotal returns 0 while the
			// dictionary is empty.
			_goalTotal = getGoalTotal(lstGoal);		
	
			SetProgressPercent(0);			
		}
		// Runs in every stage mode, so the title and the timed dismissal happen even when no goals
		// were built.
		ShowStageGoal(null);
	}
	
	/// <summary>
	/// One goal (or zero) sits at the centre and two sit at (±140, 0). Three or more use the
	/// corners (±140, ±60), and the fourth anchor is placed even when only three goals exist.
	/// </summary>
	void setGoalsStartPos(int count)
	{
		if(count <= 1) { //过关数为1的情况
			golstStartPosList[0].transform.localPosition = Vector3.zero;
		}
		if(count == 2) { //过关数为2的情况
			golstStartPosList[0].transform.localPosition = new Vector3(-_intervalGoalsX,0,0);	
			golstStartPosList[1].transform.localPosition = new Vector3(_intervalGoalsX,0,0);
		}	
		else if(count >= 3) { //过关数为3的情况
			golstStartPosList[0].transform.localPosition = new Vector3(-_intervalGoalsX,_intervalGoalsY,0);	
			golstStartPosList[1].transform.localPosition = new Vector3(_intervalGoalsX,_intervalGoalsY,0);
			golstStartPosList[2].transform.localPosition = new Vector3(-_intervalGoalsX,-_intervalGoalsY,0);	
			golstStartPosList[3].transform.localPosition = new Vector3(_intervalGoalsX,-_intervalGoalsY,0);
		}
	}
	/// <summary>
	/// goTouchAny marks the intro as open; the Invoke dismisses it after 2 s if the player has not
	/// tapped first.
	/// </summary>
	public void ShowStageGoal(System.Action callback)
	{
		goTouchAny.SetActive(true);
		playStageStartAnim();
		Invoke("OnClickAny", 2f);
	}
	
	
	void playStageStartAnim()
	{
		lblStageTitle.text = LocalTextManager.SharedTextManager().GetText(eTextCommonID.eTCID_LowLevel, _stageId.ToString());
		if(_stageMode == WZLZStageMode.Clear || _stageMode == WZLZStageMode.TimeLimit)
		{
			lblGoal.text = LocalTextManager.SharedTextManager().GetText(eTextCommonID.eTCID_BD_QueRenChuAn4);
		}
	}
	
	public void OnClickAny()
	{
		// Whichever comes first, a tap or the timed Invoke, clears goTouchAny, so the second call
		// returns here and the move runs once.
		if(!goTouchAny.activeSelf)
		{
			return;
		}
		goTouchAny.SetActive(false);
		
		nodeStarAnim.GetComponent<UIPopup>().Close(1f,true);
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Plop", 0.9f, 0.3f);
		//移动目标奖励位置
		int index = 0;
		float time = 0.6f;
		// Dictionary enumeration order pairs the items with slots 0, 1, 2 and so on. The zero
		// target centres each item in its new parent slot.
		foreach (KeyValuePair<int, GameObject> clearGoal in _dicDisplayGoal)
		{
			GameObject go = clearGoal.Value;
			StageClearGoalItem goal = go.GetComponent<StageClearGoalItem>();
			goal.gameObject.transform.parent = goMissionBgList[index].transform;
			Vector3 targetPos = new Vector3(0,0,0);
			index++;
			
			if(_dicDisplayGoal.Count > 2)
				goal.PlayAnimMoveToPanel(targetPos, _smallGoalsSize, time);
			else if(_dicDisplayGoal.Count > 1)
				goal.PlayAnimMoveToPanel(targetPos, _mediumGoalsSize, time);
			else
				goal.PlayAnimMoveToPanel(targetPos, _bigGoalsSize, time);
		}
		// The callback fires at 0.8 s, after the 0.6 s move, and the slot shake plays at 0.7 s.
		StartCoroutine(callbackStartGame(0.8f));
		Invoke("PlayAllGoalShake", 0.7f);
	}
	
	IEnumerator callbackStartGame(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(_cbStarGame != null)
			_cbStarGame();
	}
	
	/// <summary>
	/// Every type in lstGoal must have been registered at Init, or the dictionary indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public void UpdateGoal(List<WZLZStageClearGoal> lstGoal, ResidualDelegate cb = null)
	{
		if(_dicDisplayGoal == null || _dicDisplayGoal.Count == 0)
			return;
		
		foreach (WZLZStageClearGoal goal in lstGoal)
		{
			GameObject clearGoalObj = _dicDisplayGoal[goal.type];
			StageClearGoalItem clearGoalItem = clearGoalObj.GetComponent<StageClearGoalItem>();
			clearGoalItem.updateNum(goal.value);
		}
		
		int goTotal = getGoalTotal(lstGoal);
		
		// Example: with _goalTotal 30 and 12 remaining, (30 − 12) / 30 = 0.6 of the bar.
		float percen = (_goalTotal - goTotal) / (float)_goalTotal;
		setProgressPercentAnim(percen);
		
		// The last-goals hint and the residual effects run only while between 1 and 5 units
		// remain.
		if(goTotal <= 5 && goTotal > 0)
		{
			GameObject hintLastGoal = NGUITools.AddChild(gameObject, prefabLastGoalsHint);
			if(hintLastGoal.GetComponent<DialogLastGoalsHint>())
			{
				DialogLastGoalsHint hint = hintLastGoal.GetComponent<DialogLastGoalsHint>();
				hint.Show(goTotal, 3f);
			}
			
			//播特效
			if(cb != null)
			{
				List<WZLZStageClearGoal> lstResidualGoal = new List<WZLZStageClearGoal>();
				foreach (WZLZStageClearGoal goal in lstGoal)
				{
					GameObject clearGoalObj = _dicDisplayGoal[goal.type];
					StageClearGoalItem clearGoalItem = clearGoalObj.GetComponent<StageClearGoalItem>();
					// A goal still counts as residual while its done icon is hidden.
					if(!clearGoalItem.goDoneIcon.activeSelf) {
						lstResidualGoal.Add(goal);	
					}		
				}
				// The list was just created, so cb receives it even when it is empty.
				if(lstResidualGoal != null)
				{
					float delayPlay = 0.7f;
					cb(lstResidualGoal, delayPlay);
				}
				
			}
		}
	}
	
	int getGoalTotal(List<WZLZStageClearGoal> lstGoal)
	{
		// Returns 0 whenever no goals are displayed, whatever lstGoal holds.
		if(_dicDisplayGoal == null || _dicDisplayGoal.Count == 0)
			return 0;
		
		int total = 0;
		foreach (WZLZStageClearGoal goal in lstGoal)
		{		
			total = total + goal.value;
		}
		return total;
	}
	
	public void ClearGoal()
	{
		// Goal items live under these slots once OnClickAny has moved them, so destroying the slot
		// children removes them.
		for(int i=0; i<goMissionBgList.Count; i++)
		{
            NGUITools.DestroyChildren(goMissionBgList[i].transform);
		}
        SetProgressPercent(0);
	}
	
	public void HideMissionBG()
	{
        foreach(GameObject go in goMissionBgList)
		{
			go.SetActive(false);
		}
	}
	
	public void PlayClearGoalAnimate(SpriteTile st, GameObject parent)
	{
		int missionType = 0;
		GameObject goIcon = null;
		// Exact type comparison, so subclasses of these sprites do not match and leave missionType
		// at 0.
		if(st.GetType() == typeof(SpriteBall))
		{
			SpriteBall bi = (SpriteBall)st;
			missionType = GetBallToModeType(bi.GetBall());
		}
		else if(st.GetType() == typeof(SpriteWall))
		{
			missionType = (int)eClearGoalItemType.Wall;
		}
		else if(st.GetType() == typeof(SpriteJellyTile))
		{
			missionType = (int)eClearGoalItemType.Jelly;
		}
		
		if(missionType != 0)
		{
			
			int missionTypeChest = (int)eClearGoalItemType.Chest;
			// If a Chest goal exists, its icon reacts to every mapped tile instead of the tile's
			// own goal.
			if(!_dicDisplayGoal.TryGetValue(missionTypeChest, out goIcon))
			{
				_dicDisplayGoal.TryGetValue(missionType, out goIcon);
			}
			if(goIcon != null)
			{
				// The Animator is on the icon's parent, which is the mission slot after
				// OnClickAny.
				Animator ani = goIcon.transform.parent.GetComponent<Animator>();
				// While Shake is true, further clears skip both the sound and the flash; the
				// coroutine resets it after 0.5 s.
				if(!ani.GetBool("Shake"))
				{
					SoundEffectManager.sharedSoundManager().PlaySoundEffect("Energy", 0.3f);
					ani.SetBool("Shake",true);
					float shakeDuration = 0.5f;
					StartCoroutine(SetAnimateBoolVar(shakeDuration, ani, "Shake",false));
					
					float Lifetime = 2.0f;
					GameObject prefabEffect = WZLZSpriteFactory.sharedPrefabManager().prefabQuestFlashEffect;

					GameObject go = NGUITools.AddChild(parent, prefabEffect);	
					// The flash is placed at the icon's world position but parented under the
					// caller's node, and it is destroyed after 2 s.
					go.transform.position = goIcon.transform.position;			
					Destroy(go,Lifetime);
				}
				
			}
		}
	}
	
	void PlayAllGoalShake()
	{
		foreach(GameObject go in goMissionBgList)
		{
			if(go.GetComponent<Animator>())
			{
				Animator ani = go.GetComponent<Animator>();
				ani.Play("Shake");
			}
		}
	}
	
	IEnumerator SetAnimateBoolVar(float delay, Animator ani, string name, bool isTrue)
	{
		yield return new WaitForSeconds(delay);
		ani.SetBool(name,isTrue);
	}
	
	/// <summary>
	/// The special flag selects the Colorful variant of each colour; any colour not listed returns
	/// 0, which callers treat as no goal.
	/// </summary>
	public int GetBallToModeType(BallTile ballTile)
	{
		BallColor bc = ballTile.GetColor();
		bool isSpecial = ballTile.GetIsSpecial();
		
        int missionType = 0;
        if (!isSpecial)
        {
            if (bc == BallColor.Red)
                missionType = (int)eClearGoalItemType.BallRed;
            else if (bc == BallColor.Blue)
                missionType = (int)eClearGoalItemType.BallBlue;
            else if (bc == BallColor.Green)
                missionType = (int)eClearGoalItemType.BallGreen;
            else if (bc == BallColor.Yellow)
                missionType = (int)eClearGoalItemType.BallYellow;
            else if (bc == BallColor.CadetBlue)
                missionType = (int)eClearGoalItemType.BallPurple;
            else if (bc == BallColor.Salmon)
                missionType = (int)eClearGoalItemType.BallOrange;
			else if (bc == BallColor.RosyBrown)
                missionType = (int)eClearGoalItemType.BallLightPurple;
        }
        else
        {
            if (bc == BallColor.Red)
                missionType = (int)eClearGoalItemType.BallRedColorful;
            else if (bc == BallColor.Blue)
                missionType = (int)eClearGoalItemType.BallBlueColorful;
            else if (bc == BallColor.Green)
                missionType = (int)eClearGoalItemType.BallGreenColorful;
            else if (bc == BallColor.Yellow)
                missionType = (int)eClearGoalItemType.BallYellowColorful;
            else if (bc == BallColor.CadetBlue)
                missionType = (int)eClearGoalItemType.BallPurpleColorful;
            else if (bc == BallColor.Salmon)
                missionType = (int)eClearGoalItemType.BallOrangeColorful;
            else if (bc == BallColor.RosyBrown)
                missionType = (int)eClearGoalItemType.BallLightPurpleColorful;
        }
        return missionType;
	}
    /// <summary>
    /// True while a matching goal is displayed and not yet done. When a Chest goal exists, only its
    /// state is checked, whatever type is asked for.
    /// </summary>
    public bool HasGoal(int type)
    {
		int missionType = (int)eClearGoalItemType.Chest;
        GameObject goIcon = null;

		if(_dicDisplayGoal.TryGetValue(missionType, out goIcon))
		{
			StageClearGoalItem item = goIcon.GetComponent<StageClearGoalItem>() as StageClearGoalItem;
			return !item.goDoneIcon.activeSelf;
		}
        else if(_dicDisplayGoal.TryGetValue(type, out goIcon))
        {
            StageClearGoalItem item = goIcon.GetComponent<StageClearGoalItem>() as StageClearGoalItem;
            return !item.goDoneIcon.activeSelf;
        }
        return false;
    }
	/// <summary>
	/// Returns the Chest item if there is one, otherwise the item for type; TryGetValue leaves null
	/// when the type is absent.
	/// </summary>
	public GameObject GetGoal(int type)
	{
		int missionType = (int)eClearGoalItemType.Chest;
        GameObject goIcon = null;

		if(_dicDisplayGoal == null)
			return null;
		
		if(_dicDisplayGoal.TryGetValue(missionType, out goIcon))
		{
			return goIcon;
		}
        
        _dicDisplayGoal.TryGetValue(type, out goIcon);
        return goIcon;
		
	}
    /// <summary>
    /// Walls, jelly, balls and dead living tiles are checked in that order, and the first match
    /// returns true; a null result returns false.
    /// </summary>
    public bool HasGoal(ClearResult cr)
    {
        if (cr != null)
        {
            if (cr.lstWallTile.Count > 0)
            {
                if (HasGoal((int)eClearGoalItemType.Wall))
                {
                    return true;
                }
            }
            if (cr.lstJelly.Count > 0)
            {
                if (HasGoal((int)eClearGoalItemType.Jelly))
                {
                    return true;
                }
            }
            if (cr.lstBall.Count > 0)
            {
                foreach (BallTile ballTile in cr.lstBall)
                {
                    int missionType = GetBallToModeType(ballTile);
                    if (HasGoal(missionType))
                    {
                        return true;
                    }
                }
            }
            if (cr.lstDeadLivingTile.Count > 0)
            {
                foreach (LivingTile livingTile in cr.lstDeadLivingTile)
                {
                    if (livingTile.IsCaterpillar())
                    {
                        if (HasGoal((int)eClearGoalItemType.Caterpillar))
                        {
                            return true;
                        }
                    }
                    if (livingTile.IsFlyBug())
                    {
                        if (HasGoal((int)eClearGoalItemType.LittleBug))
                        {
                            return true;
                        }
                    }
                    if (livingTile.IsBigGuy())
                    {
                        if (HasGoal((int)eClearGoalItemType.BigBug))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
	
	/// <summary>
	/// Follows bombClearResult to the end of the chain and tests only that final result.
	/// </summary>
	public bool HasGoalInLastClear(ClearResult cr)
    {
        bool ret = false;
        ClearResult cc = cr;
		while(cc != null)
		{
			if(cc.bombClearResult != null)
				cc = cc.bombClearResult;
			else
			{
				return HasGoal(cc);
			}
		}
		return ret;
    }
	/// <summary>
	/// Tests each result from the first to the last in the chain and stops at the first one with a
	/// goal.
	/// </summary>
	public bool HasGoalInAllClear(ClearResult cr)
    {
		ClearResult cc = cr;
		while(cc != null)
		{
			if(HasGoal(cc))
			{
				return true;
			}
			else if(cc.bombClearResult != null){
				cc = cc.bombClearResult;
			}
			else{
				break;
			}
		}
        return false;
    }
    public void HideTopMission()
    {
        if(goNodeMission != null)
		    goNodeMission.SetActive(false);
        if(goNodeProgress != null)
		    goNodeProgress.SetActive(false);        
    }
    public void ShowTopMission()
    {
        if(goNodeMission != null)        
		    goNodeMission.SetActive(true);
        if(goNodeProgress != null)        
		    goNodeProgress.SetActive(true);
    }


    private void setMissionBG(int count)
	{
		// Always touches four slots, so goMissionBgList needs at least four entries; the first
		// count slots stay visible.
		for(int i=0; i< 4; i++) {
			goMissionBgList[i].SetActive((i < count)); 	
		}
		gridMissionBG.Reposition();
	}
	
	//---------------ProgressBar-----------------
	public void SetProgressPercent(float percent)
	{
		if(percent > 1f)
			percent = 1f;
		
		if(percent <= 0) {
			percent = 0;
			spProgressBar.width = 0;
			spProgressBar.gameObject.SetActive(false);
			return;
		}
		spProgressBar.gameObject.SetActive(true);

		float val = ProgressMaxLength * percent;
		
		spProgressBar.width = (int)val;
	}

	private void setProgressPercentAnim(float percent)
	{
		// Stops any running tween first, so the new tween starts from the width currently shown.
		iTween.Stop(gameObject);
		
		float from = spProgressBar.width/ProgressMaxLength;
		Hashtable ht = iTween.Hash("from", from, "to", percent,
			"time", 0.5f,"onupdate", "SetProgressPercent", "oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, ht);
	}
	
	public void PlayGoalsCompleteAnim (float delay = 0.7f)
	{
		Invoke("playGoalsCompleteAnim", delay);
	}
	
	/// <summary>
	/// Spins goNodeAnimGoals 450° around Y over 0.5 s, then rotationOver shrinks it to zero; Init
	/// restores it.
	/// </summary>
	void playGoalsCompleteAnim()
	{
		float time = 0.5f;
			
		goNodeAnimGoals.transform.localEulerAngles =  new Vector3(0, 0, 0);
		iTween.RotateAdd(goNodeAnimGoals,new Vector3(0f, 450f, 0f), time);
			
		Invoke("rotationOver", time);
	}
	
	void rotationOver()
	{
		goNodeAnimGoals.transform.localScale = new Vector3(0,0,0);
	}
}
