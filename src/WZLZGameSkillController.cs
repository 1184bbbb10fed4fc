/*
 * Drives the in-game skill button: it gathers power, one unit per start position passed to
 * ChargePower, animates the charge sprite toward the target fill, and turns ready with a looping
 * effect once power reaches the current requirement. Init wires the button press, and ResetSkill
 * must run at each stage start to reset the hammer, the power and the lock. Pressing a ready
 * button hands the hammer to the scene's operation handler, and the hammer reports success back
 * through useSkillSucess, which clears power and shakes the board. Pressing while not ready opens
 * a fill dialog whose purchase charges the bar fully, and the buy and use dialogs forward to
 * callbacks stored from the caller. On normal difficulty below the unlock stage the skill is
 * locked, and charging, filling and pressing are blocked.
 */
using UnityEngine;
using static NorvaLin.TTPTools;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using NorvaLin.CalreRex;

/// <summary>
/// 游戏场景中技能栏管理器.
/// </summary>
public class WZLZGameSkillController : MonoBehaviour
{
	/// <summary>
	/// 填充技能.
	/// </summary>
	public UISprite spCharge;
	/// <summary>
	/// 技能图形
	/// </summary>
	public UISprite spSkill;
	public GameObject goLock;
	/// <summary>
	/// 技能条碰撞体（按钮）
	/// </summary>
	public GameObject goCollider;							//技能的碰撞体
	/// <summary>
	/// 技能锤子
	/// </summary>
	public SpriteSkillHammer skillTools;
	/// <summary>
	/// 技能按钮的icon.
	/// </summary>
	public GameObject goFillSkillIcon;

	/// <summary>
	/// Spawned once per start position in ChargePower as a flying energy effect.
	/// </summary>
	public GameObject prefabEnergy;


	public GameObject goHightLight;							//技能使用 一键消除提示
	public TweenAlpha tweenHightLight;						//技能使用 一键消除提示
	public GameObject goArrow;								//无限可用提示

	private commonCallback _gameControllerCbBuy;
	private commonCallback _gameControllerCbUse;
	private UnityArmatureComponent _animatorSkill;	//技能 收集满的特效
	private WZLZGameSceneController _sceneController;
	private int _stageID;
	private int _currentPower;
	/// <summary>
	/// Power needed to fill the bar; skillReady multiplies it by _skillGrowMultiple after each fill
	/// and caps it at _maxSkillPowerNeed, and SetSkillChargeNeed overwrites it.
	/// </summary>
	private int _skillPowerNeed = 30; // 数字越小越容易，初始时间的30是一颗whiteBall，是默认充满100
	private const int _maxSkillPowerNeed = 75;
	private float _skillGrowMultiple = 1.5f;
	/// <summary>
	/// While true, ChargePower adds nothing and a press selects the skill instead of opening the
	/// fill dialog.
	/// </summary>
	private bool _skillStatus;	                         //能量是否充满
	/// <summary>
	/// Fill fraction from 0 to 1 that Update moves spCharge.fillAmount toward.
	/// </summary>
	private float _targetFillAmount;
	private float _speed = 2f;
	/// <summary>
	/// Charges left, passed to DialogFillSkill and decremented by each fillSkill.
	/// </summary>
	private int _remainingTime = 999;
	
	public void Init(WZLZGameSceneController sceneController)
	{
		_sceneController = sceneController;
		UIEventListener.Get(goCollider).onPress = this.OnSkillPress;
	}

	public void ResetSkill(int powerNeed, int stageID, int remainingTime = 999)
	{
		_remainingTime = remainingTime;
		_stageID = stageID;
		//reset 锤子 所有变量与角度 
		skillTools.InitItem();
		skillTools.SetSucessCallBack(this.useSkillSucess);

		// The icon is turned on before SetLock, so a locked stage hides it again while an unlocked
		// one keeps it, since SetLock(false) only hides the lock.
		goFillSkillIcon.SetActive(true);

		ClearPower();
		// Set after ClearPower so the new requirement applies to an empty bar.
		SetSkillChargeNeed(powerNeed);
		skillTools.ReSetSkillAnim();

		//是普通关 并且未到技能解锁关卡 不显示
		SetLock(_stageID < WZLZDefine.UnLockSkillStage && WZLZDataManager.Instance().SelectedStageDifficult == WZLZStageDifficulty.Normal);
	}

	public void SetLock(bool isLock)
	{
		if (isLock)
		{
			goLock.SetActive(true);
			goFillSkillIcon.SetActive(false);
		}else
		{
			goLock.SetActive(false);
		}
	}

	public void ChargePower(List<Vector3> lstStartPos)
	{
		//是普通关 并且未到技能解锁关卡 不加能量
		if (_stageID < WZLZDefine.UnLockSkillStage && WZLZDataManager.Instance().SelectedStageDifficult == WZLZStageDifficulty.Normal){
			return;
		}

		// Once ready, further charges are ignored until ClearPower runs.
		if (_skillStatus)
			return;

		float fDelay = 0.7f;

		foreach (Vector3 startPos in lstStartPos) {

			createEnergyEffect(startPos);
		}

		// Power arrives as one batch after a fixed 0.7 s, regardless of when each energy effect
		// reaches the bar.
		StartCoroutine(AddPowerDelay(fDelay, lstStartPos.Count));
	}

	private void createEnergyEffect(Vector3 pos)
	{
		GameObject goEnergy = NGUITools.AddChild (_sceneController.goEffectNode, prefabEnergy);
		goEnergy.transform.position = pos;

		// Flies in world space toward the charge sprite; the object is destroyed after 2 s whether
		// or not the move has finished.
		iTween.MoveTo(goEnergy, iTween.Hash("position", spCharge.transform.position, "speed", 1.2f, "islocal", false,"easetype",iTween.EaseType.easeInQuad));
		Destroy(goEnergy, 2f);
	}

	private IEnumerator AddPowerDelay(float delay, int count)
	{
		yield return new WaitForSeconds(delay);

		AddPower(count);
	}

	public void AddPower(int count)
	{
		// Overflow is dropped by the clamp; e.g. with 25 of 30 and count 8, power becomes 30, the
		// target fill 1.0, and the skill turns ready.
		_currentPower = Mathf.Clamp (_currentPower + count, 0, _skillPowerNeed);

		_targetFillAmount = Mathf.Clamp((float)_currentPower / (float)_skillPowerNeed, 0, 1.0f);

		// Runs after the target fill is computed, because skillReady raises _skillPowerNeed, which
		// would otherwise shrink the fraction.
		updateSkillStatus();
	}

	private void Update()
	{
		//是普通关 并且未到技能解锁关卡 不显示
		if (_stageID < WZLZDefine.UnLockSkillStage && WZLZDataManager.Instance().SelectedStageDifficult == WZLZStageDifficulty.Normal){
			return;
		}

		// Fill amounts are compared to four decimal places so the animation stops once both agree
		// instead of chasing float noise; the bar only grows here, and ClearPower lowers it
		// directly.
		if (Mathf.RoundToInt(spCharge.fillAmount * 10000) < Mathf.RoundToInt(_targetFillAmount * 10000))
		{

			uiFillSkill();
		}
	}

	private void uiFillSkill()
	{
		// Rises 0.7 of the bar per second, so an empty bar fills in about 1.4 s, and the clamp
		// keeps it from passing the target.
		float newAmount = spCharge.fillAmount + 0.7f * Time.deltaTime;
		
		spCharge.fillAmount = Mathf.Clamp (newAmount, 0, _targetFillAmount);
	}

	public void ClearPower()
	{
		//关闭光效
		HideSkillReadyEffect();

		_skillStatus = false;
		
		_currentPower = 0;
		_targetFillAmount = 0.0f;
		// Set directly so the bar empties at once, since Update only animates upward.
		spCharge.fillAmount = _targetFillAmount;
		
		
		// Half alpha marks the skill as not ready; skillReady restores full alpha.
		spSkill.color = new Color(1f, 1f, 1f , 0.5f);
		//开启技能icon 关闭graphics
		goFillSkillIcon.SetActive(true);
		goArrow.SetActive(false);
	}

	private void updateSkillStatus()
	{
		// The _skillStatus check makes the ready transition fire once per fill.
		if (_currentPower >= _skillPowerNeed && _skillStatus == false) {

			_skillStatus = true;
			
			skillReady();
		}
	}

	private void skillReady()
	{
		skillTools.SkillReadyAnim();
		spSkill.color = new Color(1f, 1f, 1f , 1f);
		showSkillReadyEffect();
		//关闭技能icon 关闭graphics
		goFillSkillIcon.SetActive(false);

		// Each fill makes the next one harder: from 30 the need becomes 45, then 68 (67.5
		// rounded), then 102 capped to 75, where it stays until SetSkillChargeNeed replaces it.
		_skillPowerNeed = Mathf.RoundToInt(_skillPowerNeed * _skillGrowMultiple);
		//修改所需剩余充能
		if (_skillPowerNeed > _maxSkillPowerNeed)
		{
			_skillPowerNeed = _maxSkillPowerNeed;
		}
	}
	
	public void OnSkillPress(GameObject go, bool isPressDown)
	{
		// Only press-down acts; the release is ignored.
		if (isPressDown == false)
			return;

		//是普通关 并且未到技能解锁关卡 出现提示 
		if (_stageID < WZLZDefine.UnLockSkillStage && WZLZDataManager.Instance().SelectedStageDifficult == WZLZStageDifficulty.Normal){
			
			// Locked: an alert names the unlock stage and nothing else happens.
			GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(_sceneController.gameObject);
			string title = LocalTextManager.SharedTextManager().GetText (LOCALTEXT.SKILL_ALERT_TITLE);
			//"通过第"+关卡+"关解锁技能<>"
			string subTitle = LocalTextManager.SharedTextManager().GetText (LOCALTEXT.SKILL_ALERT, WZLZDefine.UnLockSkillStage.ToString ());

			goDialog.GetComponent<DialogAlert>().Show(title, subTitle, null, null, false, 1.3f);
			return;
		}

		if (_skillStatus)
		{
			SelectSkill();
		}else{//不是技能满的状态

			GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogFillSkill(_sceneController.gameObject);
			DialogFillSkill comp = goDialog.GetComponent<DialogFillSkill>();
			//buy callback
			comp.Show(fillSkill, null, _remainingTime);
		}

	}

	private void fillSkill()
	{
		//强制fill 到满
		AddPower(999);

		// Jumps the bar to full instead of animating it.
		spCharge.fillAmount = 1;

		_remainingTime--;
	}

	/// <summary>
	/// Registered with the hammer in ResetSkill and called by it after a successful use.
	/// </summary>
	private void useSkillSucess()
	{
		FadeHightLight();

		//清楚数值
		ClearPower ();

		shakeScreen();

		// Achievement: Cost Skill
		AchievementManager.Instance ().AddCostSkillProgress (1);
	}

	public void SelectSkill()
	{
		// Passes the hammer object to the operation handler as the selected tool, then calls
		// ActiveHightLight.
		_sceneController._gameOperation.OnSkillClick(skillTools.gameObject);
		ActiveHightLight ();
	}

	/// <summary>
	/// 设置技能条倍增数值因子
	/// </summary>
	/// <param name="count"></param>
	public void SetSkillChargeNeed(int count)
	{
		_skillPowerNeed = count;
	}

	#region skill_charge_full anim
	private void createSkillReadyEffect()
	{
		int scale = 115;

		//技能ready特效
		_animatorSkill = UnityFactory.factory.BuildArmatureComponent ("SkillReady");
		// When the armature cannot be built, _animatorSkill stays null, so the next ready state
		// tries to build it again.
		if (_animatorSkill == null) {
			Debug.LogWarning ("Can NOT Find DragonBone SkillReady ");
			return;
		}


		GameObject goSkillReadyEffect = _animatorSkill.gameObject;
		goSkillReadyEffect.transform.parent = gameObject.transform;
		goSkillReadyEffect.transform.localPosition = new Vector3 (0, 0, 0);
		goSkillReadyEffect.transform.localEulerAngles = Vector3.zero;

		Vector3 v3 = goSkillReadyEffect.transform.localScale;
		goSkillReadyEffect.transform.localScale = new Vector3 (scale, scale, v3.z);

		_animatorSkill.sortingLayerName = WZLZDefine.EffectLayer;

		_animatorSkill.animation.Play("SkillReady",-1);
		_animatorSkill.gameObject.SetActive (true);
	}

	private void showSkillReadyEffect()
	{
		// Built lazily on the first ready state and reused afterwards; creation already starts
		// playback, hence the return.
		if (_animatorSkill == null) {
			createSkillReadyEffect ();

			return;
		}

		_animatorSkill.animation.Play(null, -1);
		_animatorSkill.gameObject.SetActive (true);
	}

	public void HideSkillReadyEffect()
	{
		// Does nothing when the effect was never built.
		if (_animatorSkill != null) {

			_animatorSkill.animation.Stop (null);
			_animatorSkill.gameObject.SetActive (false);
		}
	}
	#endregion

	// active hightlight cover
	public void ActiveHightLight()
	{
		// Stops and rewinds the fade tween and hides the overlay; DragHightLight shows and moves
		// it.
		tweenHightLight.enabled = false;
		tweenHightLight.ResetToBeginning();
		goHightLight.SetActive(false);
	}

	public void FadeHightLight()
	{
		tweenHightLight.enabled = true;
		tweenHightLight.PlayForward();
		// Scheduled by method name, so renaming hideHightLight would silently stop the hide.
		Invoke("hideHightLight", 0.6f);
	}

	private void hideHightLight()
	{
		goHightLight.SetActive(false);
	}

	//拖拽 高光层
	public void DragHightLight(Vector3 targetPos, bool isHide)
	{
		if (isHide)
		{
			goHightLight.SetActive(false);
		}else{
			goHightLight.SetActive(true);
			goHightLight.transform.position = targetPos;
		}
	}
	
	private void shakeScreen()
	{
		// Shakes the parent of the tile node, moving the whole board, after a 0.35 s delay.
		GameObject goBoard = _sceneController.goNodeSpaceTile.transform.parent.gameObject;
		iTween.ShakePosition(goBoard, iTween.Hash("y", 18, "islocal", true, "delay", 0.35f, "time", 0.26f,"easetype", iTween.EaseType.easeOutQuad));
	}

	public bool SkillIsFill()
	{
		return _skillStatus;
	}

	/// <summary>
	/// 显示购买技能的界面
	/// </summary>
	/// <param name="gameControllerCbBuy">Game controller cb.</param>
	/// <param name="cbClose">Close cb.</param>
	public void ShowBuySkill(commonCallback gameControllerCbBuy, commonCallback cbClose)
	{
		// Stored so buySkillInLose, called later by the dialog, can forward to it.
		_gameControllerCbBuy = gameControllerCbBuy;

		GameObject go = NGUITools.AddChild (gameObject.transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogBuySkilll);
		go.transform.localPosition = new Vector3 (0, 0, -400);

		DialogUseSkill comp = go.GetComponent<DialogUseSkill> ();
		comp.ShowBuyPanel(buySkillInLose, cbClose);
	}

	/// <summary>
	/// 显示是否使用技能的界面
	/// </summary>
	/// <param name="gameControllerCbUse">Game controller cb.</param>
	/// <param name="cbClose">Close cb.</param>
	public void ShowUseSkill(commonCallback gameControllerCbUse, commonCallback cbClose)
	{
		// Same pattern as ShowBuySkill, with the same prefab showing its use panel.
		_gameControllerCbUse = gameControllerCbUse;

		GameObject go = NGUITools.AddChild (gameObject.transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogBuySkilll);
		go.transform.localPosition = new Vector3 (0, 0, -400);

		DialogUseSkill comp = go.GetComponent<DialogUseSkill> ();
		comp.ShowUsePanel(useSkillInLose, cbClose);

	}

	private void buySkillInLose()
	{
		//购买技能 fillSkill
		fillSkill();

		goArrow.SetActive(true);

		// A null stored callback is skipped.
		if (_gameControllerCbBuy != null) {
			_gameControllerCbBuy ();
		}

	} 

	private void useSkillInLose()
	{
		// Shows the arrow and notifies; power is left unchanged.
		goArrow.SetActive(true);

		if (_gameControllerCbUse != null) {
			_gameControllerCbUse ();
		}
	}
}
