/*
 * Keeps a resource HUD in step with the shared WZLZDataManager. Every frame it refreshes the gold,
 * gem and stamina labels, the stamina bar and a recovery countdown. It also shakes resource nodes
 * on request and tweens a stage-progress node and a collapsible button panel in and out. Init
 * registers sign callbacks, sets the first-gift-box button and starts three server requests whose
 * replies light red-dot signs. A summary stretch sign appears while the panel is collapsed and the
 * achievement, mail or friend sign is on; each sign setter except the laboratory one recomputes
 * it.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class UIHudInfo : MonoBehaviour {

	public UILabel lblMoney;
	public UILabel lblGem;
	public UILabel lblStep;
	public UILabel lblRecoverRemain;
	public TTPUIBar barStep;

	public Animator animNodeGold;
	public Animator animNodeGem;
	public Animator animNodeStamina;
	public Animator animNodeStar;
	public Animator animNodeRainbow;
	public Animator animNodeWing;

	public UILabel lblStarNum;
	public UILabel lblRainbowNum;
	public UILabel lblWingNum;

	public GameObject btnBag;

	public GameObject btnEntrance;
	public GameObject btnResearchItem;

	public GameObject nodeStageProgress;
	public GameObject btnProgressStretch;
	public TweenPosition animLeftStretch;
	public TweenPosition animUpStretch;
	public UISprite spStretch;
	
	public  GameObject nodeButtonPanelLeft;
	public  GameObject nodeButtonPanelUp;
	public GameObject btnButtonPanel;
	public UISprite spBtnButtonPanel;

	//down
	public GameObject btnSetting;
	public GameObject btnAchievement;
	public GameObject btnShop;
	public GameObject btnSign;
	public GameObject btnRedeemCode;
	public GameObject btnChargeableGem;
	public GameObject btnBuyStamina;

	//up
	public GameObject btnRankList;
	public GameObject btnMail;
	public GameObject btnFirstGiftBox;
	public GameObject btnFriends;
	public GameObject btnEndless;

	// sign
	public GameObject goAchievementSign;
	public GameObject goLaboratoriesSign;
	public GameObject goMailSign;
	public GameObject goFriendSign;
	public GameObject goStretchSign;
	public GameObject goCheckInSign;

	/// <summary>
	/// Called after each check-in info reply, whether it succeeded or failed; Init only overwrites
	/// it when given a non-null callback, so a later Init(null) keeps the earlier one.
	/// </summary>
	public TTPTools.commonCallback _checkInOverCb;

	/// <summary>
	/// Local positions for the stage progress node: it slides horizontally between x -94 (hidden)
	/// and x 101 (shown) at a fixed y.
	/// </summary>
	Vector3 _progressHidePos = new Vector3(-94f,-262f,0f);
	Vector3 _progressShowPos = new Vector3(101f,-262f,0f);
	/// <summary>
	/// Set at the start of each tween rather than on completion, so it reports the target state
	/// while the panel is still moving.
	/// </summary>
	bool _progressStretch = false;

	bool _buttonPanelStretch = false;

	// Use this for initialization
	public void Init (TTPTools.commonCallback checkInOverCb = null) {

		
		if (null != checkInOverCb) {
			_checkInOverCb = checkInOverCb;
		}

		
		// When data is not yet initial nothing below runs, so no sign listeners are registered, no
		// server requests are sent and the check-in callback is not invoked from this call.
		if (WZLZDataManager.Instance ().IsInitial) {
			
			UpdateHUDInfo ();

			addSignListener ();
		
			updateStretchSign ();

			// first gift box
			bool bHideForbidBtn = GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.BuyFirstGiftBoxRecord);
			// The gift box button is hidden once the guide record for buying it is marked
			// complete.
			btnFirstGiftBox.SetActive(!bHideForbidBtn);
			
			
			// achievement sign
			AchievementManager.Instance().CheckSignChange();
			
			
			//system mail sign
			CheckSystemMailSign();
			
			// friend mail sign
			CheckFriendMailSign();

			// check-in sign (its answer then runs the announcement callback)
			CheckCheckInSign();
		}
	}

	void Update(){
		// Skips the frame when no data manager instance exists.
		if (WZLZDataManager.Instance () == null) {
			return;
		}

		if (WZLZDataManager.Instance ().IsStaminaComplete())
		{
			// A full stamina bar shows no countdown at all.
			lblRecoverRemain.text = "";
		}
		else
		{
			// Time is in seconds and both parts are truncated: 125.7 gives min 2 and ss (int)5.7 =
			// 5, shown as "[02:05]"; D2 pads to two digits but longer minutes print in full.
			float time = WZLZDataManager.Instance().GetStaminaRemainTime();
			int min = (int)(time/60);
			int ss = (int)(time-min*60);
			lblRecoverRemain.text = "[" + string.Format("{0:D2}",min) + ":" + string.Format("{0:D2}",ss) + "]";
		}

		// Refreshing every frame means other code never has to push currency or stamina changes
		// here.
		if (WZLZDataManager.Instance().IsInitial) {
			UpdateHUDInfo();
		}
	}

	public void UpdateHUDInfo() {
		WZLZDataManager dataMng = WZLZDataManager.Instance ();
		lblMoney.text = "" + dataMng.GetGold ();
		lblGem.text = "" + dataMng.GetGem ();
		lblStep.text = dataMng.GetStamina () + "/" + dataMng.GetMaxStamina ();
		
		// Float division, so 30 of 60 gives 0.5; a zero maximum yields Infinity or NaN rather than
		// an exception.
		float per = (float)dataMng.GetStamina () / (float)dataMng.GetMaxStamina ();
		barStep.setPercent (per);
	}
	
	
	// Animation
	public void PlayGoldPanelAnim() {
		// Each of these Animators needs a state named Shake.
		animNodeGold.Play ("Shake");
	}

	public void PlayGemPanelAnim() {
		animNodeGem.Play ("Shake");
	}

	public void PlayStaminaPanelAnim() {
		animNodeStamina.Play("Shake");
	}

	public void PlayStarPanelAnim() {
		animNodeStar.Play ("Shake");
	}

	public void PlayRainbowPanelAnim() {
		animNodeRainbow.Play ("Shake");
	}

	public void PlayWingPanelAnim() {
		animNodeWing.Play ("Shake");
	}

	public void PlayBagBtnAnim(){
		btnBag.GetComponent<Animator> ().Play ("Shake");
	}

	public void PlayLevelPanelAnim() {
	}
	
	public void SetStarNum(int num) {
		lblStarNum.text = num.ToString ();
	}

	public void SetRainbowNum(int num) {
		lblRainbowNum.text = num.ToString ();
	}

	public void SetWingNum(int num) {
		lblWingNum.text = num.ToString ();
	}


	// Stage progress
	public void UpdateStageProgressInfo() {
		int star = WZLZDataManager.Instance().GetStarCount();
		int rainbow = WZLZDataManager.Instance().GetRainbowCount();
		int wing = WZLZDataManager.Instance().GetWingCount();
		
		SetStarNum(star);
		SetRainbowNum(rainbow);
		SetWingNum(wing);
	}

	public void ProgressPanelShow() {
		_progressStretch = true;
		iTween.MoveTo(nodeStageProgress, iTween.Hash(
			"position", _progressShowPos,
			"islocal", true,
			"time", 0.25f,
			"easetype",iTween.EaseType.easeOutQuad));
		
		// The stretch button is rotated 0 degrees when the panel is shown and 180 when hidden,
		// flipping it with the panel state.
		btnProgressStretch.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


	}
	
	public void ProgressPanelHide() {
		_progressStretch = false;

		iTween.MoveTo(nodeStageProgress, iTween.Hash(
			"position", _progressHidePos,
			"islocal", true,
			"time", 0.25f,
			"easetype",iTween.EaseType.easeOutQuad));
		
		btnProgressStretch.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
	}

	public bool GetProgressStretch() {
		return _progressStretch;
	}
	
	/// <summary>
	/// Opening hides the endless button; CancelInvoke drops the delayed hide calls queued by
	/// ButtonPanelHide so they cannot deactivate the panel while it opens.
	/// </summary>
	public void ButtonPanelShow()
	{
		_buttonPanelStretch = true;
		
		btnEndless.SetActive(false);

		showStretchBtnPanel();
		CancelInvoke();
		nodeButtonPanelLeft.SetActive(true);
		nodeButtonPanelUp.SetActive(true);

		// Each TweenPosition is rewound and replayed forward so a repeated open always starts from
		// its from position.
		animLeftStretch.enabled = true;
		animLeftStretch.ResetToBeginning();
		animLeftStretch.PlayForward();
		
		animUpStretch.enabled = true;
		animUpStretch.ResetToBeginning();
		animUpStretch.PlayForward();
		
		// The panel button sprite turns to 45 degrees while open and back to 0 when closed.
		iTween.RotateTo(spBtnButtonPanel.gameObject, iTween.Hash(
			"rotation", new Vector3(0, 0, 45),
			"islocal",true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutQuad));
	}
	
	public void ButtonPanelHide()
	{

		_buttonPanelStretch = false;
		btnEndless.SetActive(true);
		btnEndless.GetComponent<Animator>().Play("Open");

		CancelInvoke();
		// Deactivation is delayed to let the 0.2 s slide finish: the background goes at 0.17 s
		// (recomputing the stretch sign, now that the flag is false) and both panels at 0.2 s.
		Invoke("hideStretchBg",0.17f);

		Invoke("hideStretchBtnPanel",0.2f);
		// Closing moves the panels back to the TweenPosition from values with iTween instead of
		// reversing the TweenPositions.
		iTween.MoveTo(nodeButtonPanelLeft, iTween.Hash(
			"position", animLeftStretch.from,
			"islocal",true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutQuad));
		
		iTween.MoveTo(nodeButtonPanelUp, iTween.Hash(
			"position", animUpStretch.from,
			"islocal",true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutQuad));
		
		iTween.RotateTo(spBtnButtonPanel.gameObject, iTween.Hash(
			"rotation", new Vector3(0, 0, 0),
			"islocal",true,
			"time", 0.15f,
			"easetype", iTween.EaseType.easeOutQuad));
		
	}

	void showStretchBtnPanel()
	{
		spStretch.gameObject.SetActive(true);
		nodeButtonPanelUp.gameObject.SetActive(true);
		nodeButtonPanelLeft.gameObject.SetActive(true);
		updateStretchSign();
	}

	void hideStretchBtnPanel()
	{
		spStretch.gameObject.SetActive(false);
		nodeButtonPanelUp.gameObject.SetActive(false);
		nodeButtonPanelLeft.gameObject.SetActive(false);
	}

	void hideStretchBg()
	{
		spStretch.gameObject.SetActive(false);
		updateStretchSign();
	}

	public bool getButtonPanelStretch()
	{
		return _buttonPanelStretch;
	}
	
	/// <summary>
	/// Reaches the same end state as ButtonPanelHide instantly, with no tweens or delayed calls, by
	/// snapping positions and rotation.
	/// </summary>
	public void QuickHideButtonPanel()
	{
		_buttonPanelStretch = false;
		btnEndless.SetActive(true);
		btnEndless.GetComponent<Animator>().Play("Open");

		spStretch.gameObject.SetActive(false);
		nodeButtonPanelUp.gameObject.SetActive(false);
		nodeButtonPanelLeft.gameObject.SetActive(false);
		updateStretchSign();

		nodeButtonPanelLeft.transform.localPosition = animLeftStretch.from;
		nodeButtonPanelUp.transform.localPosition = animUpStretch.from;
		
		spBtnButtonPanel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
	}

	/// <summary>
	/// Example: collapsed panel with only the mail sign on shows the stretch sign; an open panel
	/// always hides it. Check-in and laboratory signs are not counted.
	/// </summary>
	void updateStretchSign()
	{
		if (_buttonPanelStretch)
		{
			goStretchSign.SetActive(false);
		}
		else
		{
			goStretchSign.SetActive(goAchievementSign.activeSelf || goMailSign.activeSelf||goFriendSign.activeSelf);
		}
	}

	void addSignListener()
	{
		// These managers call back with a bool to toggle the achievement and laboratory signs;
		// Init then asks the achievement manager to report its current sign state.
		AchievementManager.Instance().SetSignChangeCb(showAchievementSign);
		ResearchLabManager.SharedResearchLabItemManager().SetSignChangeCb(showLaboratoriesSign);
	}

	void showAchievementSign(bool isShow)
	{
		goAchievementSign.SetActive(isShow);
		updateStretchSign();
	}

	public void ShowMailSign(bool isShow)
	{
		goMailSign.SetActive(isShow);
		updateStretchSign();
	}

	public void ShowFriendSign(bool isShow)
	{
		goFriendSign.SetActive(isShow);
		updateStretchSign();
	}

	public void ShowCheckInSign(bool isShow)
	{
		goCheckInSign.SetActive(isShow);
		updateStretchSign();
	}

	void showLaboratoriesSign(bool isShow)
	{
		// Unlike the other sign setters this does not recompute the stretch sign.
		goLaboratoriesSign.SetActive(isShow);
	}

	public void CheckSystemMailSign()
	{
		// Each check clears its sign first, so it stays off unless the reply turns it back on.
		ShowMailSign(false);
		WZLZServer.SharedServer().GetMailList(getMailListDoneInSign);
	}
	
	public void CheckFriendMailSign()
	{
		ShowFriendSign (false);
		WZLZServer.SharedServer ().GetFriendMailList (getGetFriendsMailDoneInSign);
	}
	
	public void CheckCheckInSign()
	{
		ShowCheckInSign(false);
		// Its reply handler also runs the stored check-in callback.
		WZLZServer.SharedServer ().GetSignInfo (GetSignInfoDone, null);
	}
	
	void getMailListDoneInSign(MailResult mailResult)
	{
		foreach (MailItemStruct msg in mailResult.MailList) 
		{
			// Status 0 is the value that lights the mail sign; the first such mail sets it and the
			// loop stops.
			if (msg.status == 0) 
			{
				ShowMailSign(true);
				return;
			}
		}
	}
	
	void getGetFriendsMailDoneInSign(FriendsMailListResult mailResult)
	{
		// A failed reply leaves the friend sign off, as CheckFriendMailSign already cleared it.
		if (mailResult.IsSuccess == false) 
		{
			return;
		}
		
		if (mailResult.lstFriendMail.Count > 0)
		{
			ShowFriendSign(true);
			return;
		}
	}
	
	void GetSignInfoDone(SignResult result)
	{
		if (result.IsSuccess) {

			// A todaySign of 1 counts as already checked in and hides the sign; any other value
			// shows it, and a failed reply hides it.
			bool hasCheckIn = (result.todaySign == 1);
			ShowCheckInSign(!hasCheckIn);
		}else{
			ShowCheckInSign(false);
		}
		
		if (_checkInOverCb != null) {
			_checkInOverCb();
		}
	}
}
