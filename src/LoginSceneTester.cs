/*
 * A debug panel for the login scene whose public handlers are bound to NGUI buttons, toggles and
 * popups. Opening the debug menu loads config and game data if the data manager is not yet
 * initialised, then shows the menu and sets the storage-type toggles from PlayerPrefs. The toggle
 * handlers write the chosen DataStorageType back under the same PlayerPrefs key, so the choice
 * persists between runs. The remaining handlers send server, SNS and Weibo requests, load stages,
 * and spawn effects and dialogs; the request callbacks only log what comes back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;

public class LoginSceneTester : MonoBehaviour {
	public int TestStageID = -1;
	List<string> _myFriends = new List<string>();
	
	/// <summary>
	/// Its text must be a plain integer, because OnBtnLoadTestStageClick passes it straight to
	/// int.Parse.
	/// </summary>
	public UILabel lblTestStageId;
	public GameObject goDebugMenu;
	public UIToggle ToggleLocal;
	public UIToggle ToggleServer;
	public UIToggle ToggleForceLocal;
	
	public GameObject goWeiboDebugMenu;
	
	/// <summary>
	/// Parent node for the number effect spawned by testAtlasNumber.
	/// </summary>
	public GameObject goEffectNode;
	public GameObject goPlayerAvatar1;
	public GameObject goPlayerAvatar2;
	
	/// <summary>
	/// Its text is matched case-sensitively against the exact strings in OnStageDifficutChage.
	/// </summary>
	public UILabel lblDifficut;
	public UIPopupList SkinPopList;
	public UILabel lblSkin;
	
	ISNSAccountInfo _myInfo;
	private Hashtable syncToServerData = new Hashtable();
	private string syncToServerStr;
	
	void Start()
	{
		// Both menus start hidden. They reappear only through OnBtnDebugMenuClick, the
		// parameterless cbLoginDone or OnBtnWeiboClick.
		goDebugMenu.SetActive(false);
		goWeiboDebugMenu.SetActive(false);
	}
	
	public   void OnBtnCloseMenuClick()
	{
		goDebugMenu.SetActive(false);
		goWeiboDebugMenu.SetActive(false);
	}

	public void OnBtnDebugMenuClick()
	{
		// Config is initialised before game data, in that order. Both steps are skipped once
		// IsInitial reports true.
		if(WZLZDataManager.Instance().IsInitial == false)
		{
			WZLZConfigManager.sharedConfigManager().Init();
			WZLZDataManager.Instance().InitGamedata();
		}
		
		
		goDebugMenu.SetActive(true);
		initDataStorageTypeToggleState();
	}
	
	/// <summary>
	/// Reopens the debug menu and resyncs the toggles like OnBtnDebugMenuClick, but without the
	/// data initialisation step.
	/// </summary>
	private void cbLoginDone()
	{
		goDebugMenu.SetActive(true);
		initDataStorageTypeToggleState();
	}
	
	public void OnBtnFBInit()
	{
	}
	
	private void cbFBInitDone(){
		Debug.Log("cbFBInitDone");
	}
	
	public void OnBtnFBLogin()
	{
		WZLZServer.SharedServer().SNSLogin(cbLoginDone);
	}
	
	private void cbLoginDone(ISNSResult result)
	{
		Debug.Log("cbLoginDone: " + result.IsSuccess);
	}

	public void OnBtnFBAccount()
	{
		Debug.Log("OnBtnFBAccount Click");
		WZLZServer.SharedServer().SNSGetAccountInfo(cbAccountDone);
	}
	
	private void cbAccountDone(ISNSAccountInfo accountInfo)
	{
	}
	
	private void cbAccountDone(string accountInfo)
	{
		Debug.Log("accountData:"+accountInfo);
	}
	
	public void OnBtnFBFriends()
	{
		WZLZServer.SharedServer().SNSGetFriends(cbFriendsDone);
	}

	/// <summary>
	/// The total friends count is logged only when the request succeeded.
	/// </summary>
	private void cbFriendsDone(ISNSFriends result)
	{
		Debug.Log("cbAccountDone: " + result.IsSuccess);
		if(result.IsSuccess)
		{
			Debug.Log("totalFriendsCount: " + result.totalFriendsCount);
		}
	}

	private void cbFriendsInfoDone(string data)
	{
		Debug.Log("cbFriendsInfoDone: " + data);
	}
	
	public void testUrl()
	{
		List<string> _myFriends = new List<string>();
	}
	
	private void cbUserDone(LoginToWZLZServerResult res)
	{
		Debug.Log("playerid: " + res.UserId);
		Debug.Log("gold:" + res.Gold);
		Debug.Log("gem:" + res.Gem);
		Debug.Log("LastStageId:" + res.LastStageId);
		Debug.Log("stamina:" + res.Stamina);
		Debug.Log("staminaMax: " + res.StaminaMax);
		Debug.Log("gameItem:" + res.GameItem);
		Debug.Log("gameTool:" + res.GameTool);
		// Logs the avatar data and last stage id of each friend in the login result.
		foreach(UserInfo users in res.LstFriends)
		{
			Debug.Log("picture: " + users.AvatarData);
			Debug.Log("stageid: " + users.LastStageId);
		}
	}

	//测试请求
	public void testSetGold()
	{
		// Each test request sends fixed values. The gold, gem, stamina, stage-completion and
		// stage-record requests all report through cbSetGoldDone, which only logs success and
		// error.
		WZLZServer.SharedServer().SetGold(1000, cbSetGoldDone);
	}
	public void testSetGem()
	{
		WZLZServer.SharedServer().SetGem(2000, cbSetGoldDone);
	}
	public void testSetStamina(){
		WZLZServer.SharedServer().SetStamina(3000, cbSetGoldDone);
	}
	public void testGameItem(){
		WZLZServer.SharedServer().SetGameItem("GameItem:{1,2,3,4}", cbTestUrlDone);
	}
	public void testCompleteNewStage(){
		// Stage 1 is sent with 1000 points, 3 stars, and both the hard and superStar flags set.
		// testSetSageRecord sends the same stage with 2000 points.
		WZLZStageRecord record = new WZLZStageRecord();
		record.id = 1;
		record.bestScore = 1000;
		record.star = 3;
		record.hard = true;
		record.superStar = true;
		
		WZLZServer.SharedServer().CompleteNewStage(record,cbSetGoldDone);
	}
	public void testSetSageRecord(){
		WZLZStageRecord record = new WZLZStageRecord();
		record.id = 1;
		record.bestScore = 2000;
		record.star = 3;
		record.hard = true;
		record.superStar = true;
		
		WZLZServer.SharedServer().SetStageData(record,cbSetGoldDone);
	}
	public void testAddNewRequest(){
	}
	
	public void testApproveFriendRequest(){
		WZLZServer.SharedServer().ApproveFriendRequest(8,cbTestUrlDone);
	}
	
	public void testGetFriendsList(){
	}

	public void testGetFriendRequestList(){
	}

	public void testSearchUsername(){
	}

	public void testStageInfo()
	{
		WZLZServer.SharedServer().GetStageInfo(1,cbStageInfoDone);
	}
	
	void cbStageInfoDone(IRestfulStageResult res)
	{
		Debug.Log("code : " + res.IsSuccess);
		Debug.Log("err : " + res.strErr);
		Debug.Log("playerId : " + res.PlayerId);
		Debug.Log("bestScore : " + res.BestScore);
	}
	
	void cbStageRankDone(IRestfulStageRank res)
	{
		Debug.Log("code : " + res.IsSuccess);
		Debug.Log("err : " + res.strErr);
		// The rank list is encoded back to JSON so it can be read as a single log line.
		Debug.Log("data :" + MiniJSON.jsonEncode(res.RankList));
	}
	
	void cbGetFriendListDone(IRestfulFriendResult res)
	{
		Debug.Log("code : " + res.IsSuccess);
		Debug.Log("err : " + res.strErr);
	}
	
	void cbTestUrlDone(IRestfulResult res)
	{
		Debug.Log("code : " + res.IsSuccess);
		Debug.Log("err : " + res.strErr);
	}
	
	void cbSetGoldDone(IRestfulResult res)
	{
		Debug.Log("code : " + res.IsSuccess);
		Debug.Log("err : " + res.strErr);
	}

	public void OnTestClick()
	{
		testDialogMessage();
	}
	
	void testDialogMessage(){
		GameObject dlgPrefab = WZLZSpriteFactory.sharedPrefabManager().prefabDialgMessage;
		// NGUITools.AddChild parents the dialog under this object. Its local position is then set
		// to z = -1000.
		GameObject go = NGUITools.AddChild(gameObject, dlgPrefab);
		go.transform.localPosition = new Vector3(0,0,-1000.0f);
		DialogMessage dlg = go.GetComponent<DialogMessage>();
		dlg.Show("Test",  "用户名中有非非法字符", cbDialogClick, null, true);
	}
	
	void cbDialogClick()
	{
		Debug.Log("cbDialogClick");
	}

	void testCloud()
	{
		UILoading.sharedIntance().PlayShowAnim(null,false);
		// Invoke looks the method up by its name string, so renaming testHideCloud breaks the call
		// silently. The hide animation starts one second after the show animation.
		Invoke("testHideCloud",1.0f);
	}
	
	void testHideCloud ()
	{
		UILoading.sharedIntance().PlayHideAnim(null);
	}
	
	void testDlgChangePlayerInfo()
	{
	}
	
	void testAtlasNumber()
	{
		GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabAtlasNumber;
		GameObject go = NGUITools.AddChild(goEffectNode, prefab);
		WZLZAtlasNumber an = go.GetComponent<WZLZAtlasNumber>();
		// A ten-digit value exercises the widest number the test shows.
		an.SetNumber(1234567890,true);
		an.BubbleAndDestory(25.0f,0.5f,0.0f,false);
	}

	void initDataStorageTypeToggleState()
	{
		// PlayerPrefs.GetInt returns 0 when the key was never written. A value that matches none
		// of the three storage types leaves every toggle unchanged.
		int lastDataStorage =  PlayerPrefs.GetInt(WZLZDefine.KeyLastDataType);
		DataStorageType type = (DataStorageType)lastDataStorage;
		if(type == DataStorageType.Local)
		{
			ToggleLocal.value = true;
		}
		else if(type == DataStorageType.Server)
		{
			ToggleServer.value = true;
		}
		else if(type == DataStorageType.ForceLocal)
		{
			ToggleForceLocal.value = true;
		}
	}

	public void OnToggleLocal()
	{
		// UIToggle.current is the toggle raising this event. The type is saved only when that
		// toggle turns on, so switching within a group saves the newly checked choice and ignores
		// the one being unchecked.
		Debug.Log("OnToggleLocal: " + UIToggle.current.value);
		if(UIToggle.current.value)
		{
			setDataStorageType(DataStorageType.Local);
		}
	}
	
	public void OnToggleServer()
	{
		Debug.Log("OnToggleServer: " + UIToggle.current.value);
		if(UIToggle.current.value)
		{
			setDataStorageType(DataStorageType.Server);
		}
	}
	
	public void OnToggleForceLocal()
	{
		Debug.Log("OnToggleForceLocal: " + UIToggle.current.value);
		if(UIToggle.current.value)
		{
			setDataStorageType(DataStorageType.ForceLocal);
		}
	}
	
	public void OnToggleTestServerUrl()
	{
		// Switches the shared ApiDefine.url, which affects every later request.
		ApiDefine.SetTestUrl();
		Debug.Log("OnToggleTestServerUrl: " + ApiDefine.url);
	}
	
	public void OnToggleOfficialServerUrl()
	{
		ApiDefine.SetOfficialUrl();
		Debug.Log("OnToggleTestServerUrl: " + ApiDefine.url);
	}
	
	void setDataStorageType(DataStorageType type)
	{
		// Only this key is written here; initDataStorageTypeToggleState reads it back the next
		// time the menu opens.
		PlayerPrefs.SetInt(WZLZDefine.KeyLastDataType, (int)type);
	}
	
	public void StartEndlessMode()
	{
		WZLZSceneManager.SharedSceneManager().PushGameScene(0);
	}
	
	public void OnBtnWeiboClick()
	{
		goWeiboDebugMenu.SetActive(true);
	}
	
	public void OnBtnWBInitClick()
	{
		// The Weibo calls pass null callbacks, so no result is reported back to this panel.
		WeiboWrapper.Instance().Init(null);
	}
	
	public void OnBtnWBAuthClick()
	{
		WeiboWrapper.Instance().Login(null);
	}

	public void OnBtnWBGetUserInfo()
	{
		WeiboWrapper.Instance().AccountInfo(null);
	}
	
	public void OnBtnWBGetFriends()
	{
		WeiboWrapper.Instance().FriendList(null);
	}
	
	public void OnBntTestWebAvatar()
	{
		string picUrl = "http://avatar.example/crop.0.0.180.180.180/sample_avatar.jpg";
	}
	
	public void OnBtnWeiboLogin()
	{
		UIWaitingMask.Intance().Show(String.Empty);
	}
	
	private void cbWeiboLoginDone()
	{
	}

	public void OnBtnLoadTestStageClick()
	{
		Debug.Log("OnBtnLoadTestStageClick:" + lblTestStageId.text);
		// int.Parse throws on empty or non-numeric text, and in that case the scene is never
		// pushed.
		int stageId = int.Parse(lblTestStageId.text);
		WZLZSceneManager.SharedSceneManager().PushGameScene(stageId);
	}
	
	public void OnBtnTestEffectClick()
	{
		Debug.Log("OnBtnTestEffectClick()");
		GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBoomEffect;
		// The effect is spawned under this object and is not kept or removed here.
		GameObject go = NGUITools.AddChild(gameObject, prefab);
	}
	
	public   void OnStageDifficutChage()
	{
		string difficult = lblDifficut.text;
        // An unrecognised string only logs a warning and leaves the previously selected difficulty
        // in place.
        if(difficult == "Normal")
		{
			WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.Normal;
		}
		else if(difficult == "Hard")
		{
			WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.Hard;
		}
		else if(difficult == "SuperStar")
		{
			WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.SuperStar;
		}
		else if(difficult == "TestCase")
		{
			WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.TestCase;
		}
		else if(difficult == "Branch")
		{
			WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.Branch;
		}
		else
		{
			Debug.LogWarning("Error Difficulty String: " + difficult);
		}
	}
	
	public void TestWeb()
	{
	}
	
	public void LoginWithQQ()
	{
	}
	
	public void TestJson()
	{
		Debug.Log("TestJson");
		// The sample holds a users array with two objects. Each object is read as a Hashtable, and
		// the loop logs "1 playerone" and then "2 playertwo". Convert.ToInt32 accepts whichever
		// boxed numeric type the parser returns for id.
		string json = "{\"total_number\":244, \"users\":[{\"id\":1, \"name\":\"playerone\"}, {\"id\":2, \"name\":\"playertwo\"}]}";
		Hashtable parseObj = json.hashtableFromJson();
		ArrayList lstUsers = (ArrayList)parseObj["users"];
		foreach(object user in lstUsers)
		{
			Hashtable userInfoObj = (Hashtable)user;
			Debug.Log(Convert.ToInt32(userInfoObj["id"]) + " " + Convert.ToString(userInfoObj["name"]));
		}
		
	}
	
	public void TestRescouceAnim()
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateResourceIcon(gameObject);
		ResourceMoveAnim rma = go.GetComponent<ResourceMoveAnim>();
		rma.Play(UserInfoItem.Gem, 10, 1.0f, 0.0F, 40.0f, null);
	}

	public void InitSkinPopList()
	{
		// The list is cleared first so that repeated calls do not add duplicate entries. Names are
		// added in the order GetAllSkinCfg returns them.
		SkinPopList.Clear();
		List<BoardSkinConfig> skinCfgs = BoardSkinManager.Instance().GetAllSkinCfg();

        foreach (BoardSkinConfig cfg in skinCfgs)
        {
            SkinPopList.AddItem(cfg.Name);
        }
	}
	
	public void OnSkinValueChange()
	{
		Debug.Log("OnSkinValueChange");
	   // The skin is selected by the label's text, so the popup entries must equal
	   // BoardSkinConfig.Name. The returned index is logged next to the name.
	   int index =  BoardSkinManager.Instance().SetCurrentIndexByName(lblSkin.text);
		Debug.Log(lblSkin.text +" - " + index);
	}
}
