/*
 * Tests the path from the login screen to the map by calling the login controller's handlers
 * directly, then inspects the dialogs cloned under the login or map screen. Find and Count look
 * only at direct children of an object. Find also skips inactive ones, which lets the name test
 * tell a hidden dialog from a shown one. Several tests call Restart to act as a later launch on
 * the same device, then check what the persistent folder and the server kept.
 */
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// From the start to the map: the login screen, the guest login, the create-user dialog, the player
// info with the logout, and the debug panel.
public class LoginTests : GameTestBase
{
	/// <summary>
	/// Looked up on every call rather than cached, so it follows the scene manager of the current
	/// run after a Restart.
	/// </summary>
	static LoginSceneController Login()
	{
		return WZLZSceneManager.SharedSceneManager().goLoginScene.GetComponent<LoginSceneController>();
	}

	/// <summary>
	/// Returns the first active direct child with that name, or null when none is shown; deeper
	/// descendants are not searched.
	/// </summary>
	static GameObject Find(GameObject under, string name)
	{
		foreach (Transform t in under.transform)
		{
			if (t.name == name && t.gameObject.activeSelf)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts direct children of that name whether active or not, so a hidden duplicate still
	/// counts.
	/// </summary>
	static int Count(GameObject under, string name)
	{
		int n = 0;
		foreach (Transform t in under.transform)
		{
			n += t.name == name ? 1 : 0;
		}
		return n;
	}

	// The guest button tapped on the login screen shown, run until the map is the current scene.
	static void TapGuestToMap()
	{
		// No create-user dialog is confirmed here, so this reaches the map only for a guest whose
		// account the save or server already holds.
		Login().OnBtnLoginClick(null);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Engine.Run(1f);
	}

	[Fact]
	public void StartLoadsTheDataAndShowsTheFirstInstallPanelThenTheReturningPlayersInfo()
	{
		BootToLogin();
		Assert.True(Login().goNodeFirstInstall.activeSelf);
		Assert.False(Login().loginPlayerInfo.gameObject.activeSelf);
		// Text 65 fills its argument into the stage caption; the Chinese form shows the language a
		// first run starts with.
		Assert.Equal("第7关", LocalTextManager.SharedTextManager().GetText(65, "7"));
		Assert.Equal(3, BoardSkinManager.Instance().GetAllSkinCfg().Count);
		Assert.True(Data.OptionData.GetMusicSwitch());

		// A first offline login saves an account. On the next run's login screen the first-install
		// panel is gone and the binding node shows the device name as the player.
		Restart();
		GuestToMap(false);
		Restart();
		BootToLogin();
		Assert.False(Login().goNodeFirstInstall.activeSelf);
		Assert.True(Login().goNodeBinding.activeSelf);
		Assert.Equal(SystemInfo.deviceName, Login().loginPlayerInfo.lblName.text);
	}

	[Fact]
	public void FirstGuestLoginWithoutTheServerPlaysOfflineOnTheMap()
	{
		GuestToMap(false);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
		Assert.False(Login().gameObject.activeSelf);
		Assert.Equal(NetworkMode.Offline, Data.OptionData.GetNetworkMode());
		Assert.Equal(SystemInfo.deviceName, Data.AccountData.GetUserInfo().Name);
		// A new offline account starts with 1000 gold, 100 gems and full stamina of 30.
		Assert.Equal("1000", Label(Hud + "/lblMoney"));
		Assert.Equal("100", Label(Hud + "/lblGem"));
		Assert.Equal("30/30", Label(Hud + "/lblStep"));
		Assert.NotNull(GameObject.Find(Chapter1 + "ItemLevel1/goSword"));
	}

	[Fact]
	public void ReturningGuestUploadsTheOfflineSaveAndPlaysOnline()
	{
		// The 234 gold added offline is saved only locally; the next login, with the server
		// reachable, uploads it.
		GuestToMap(false);
		Data.AddGold(234);
		Restart();
		BootToLogin();
		TapGuestToMap();
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
		Assert.Equal(NetworkMode.Online, Data.OptionData.GetNetworkMode());
		// The id is 1 because each test resets the server, so this is the first account it
		// creates.
		Assert.Equal("1", Data.AccountData.GetUserInfo().Id);

		// The next start logs in from the server's copy of the save.
		Restart();
		BootToLogin();
		TapGuestToMap();
		// This run reads the save back from the server: 1000 starting gold + 234 added offline =
		// 1234.
		Assert.Equal("1234", Label(Hud + "/lblMoney"));
	}

	[Fact]
	public void ASecondTapWhileLoggingInIsIgnored()
	{
		BootToLogin();
		// The second call comes before any frame runs; after three seconds exactly one create-user
		// dialog may exist among the login screen's children.
		Login().OnBtnLoginClick(null);
		Login().OnBtnLoginClick(null);
		Engine.Run(3f);
		Assert.Equal(1, Count(Login().gameObject, "goDlgChangePlayerInfo(Clone)"));
	}

	[Fact]
	public void CreateUserDialogRefusesBadNamesAndKeepsAGoodOne()
	{
		BootToLogin();
		Login().OnBtnLoginClick(null);
		Engine.Run(3f);
		GameObject go = Find(Login().gameObject, "goDlgChangePlayerInfo(Clone)");
		DialogChangePlayerInfo dialog = go.GetComponent<DialogChangePlayerInfo>();
		// A new guest's suggested name is Player1.
		Assert.Equal("Player1", dialog.lblInput.text);

		// Each row holds an input, the expected message title, and a piece the message body must
		// contain: a three-letter name, a name with a dot, and a name holding a blocked word.
		foreach (string[] bad in new string[][] { new[] { "abc", "名字错误", "4-16" }, new[] { "a.bcde", "名字错误", "4-16" }, new[] { "mybadword", "敏感字符", "\"badword\"" } })
		{
			dialog.lblInput.text = bad[0];
			dialog.OnConfirmClick();
			// A refused name hides the dialog while the message is shown.
			Assert.False(go.activeSelf);
			DialogMessage message = Find(Login().gameObject, "prefabDialgMessage(Clone)").GetComponent<DialogMessage>();
			Assert.Equal(bad[1], message.lblTitle.text);
			Assert.Contains(bad[2], message.lblBody.text);
			// Either button closes the message and brings the dialog back.
			(bad[0] == "abc" ? message.btnOk : message.btnClose).gameObject.SendMessage("OnClick");
			Engine.Run(0.5f);
			Assert.True(go.activeSelf);
			Assert.Null(Find(Login().gameObject, "prefabDialgMessage(Clone)"));
		}

		// A ten-character name with a space passes the checks and becomes the account name once
		// the login is online.
		dialog.lblInput.text = "Hello Five";
		dialog.OnConfirmClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Assert.Equal("Hello Five", Data.AccountData.GetUserInfo().Name);
		Assert.Equal(NetworkMode.Online, Data.OptionData.GetNetworkMode());
	}

	[Fact]
	public void PlayerInfoShowsThePlayerAndLogoutResetsTheDataBackToLogin()
	{
		// A new guest has its id from the first session on.
		GuestToMap();
		PlayerMapSceneControllerNew map = WZLZSceneManager.SharedSceneManager().goPlayerMapScene.GetComponent<PlayerMapSceneControllerNew>();
		map.OnBtnUserInfoClick();
		Engine.Run(0.5f);
		DialogPlayerInfo info = Find(map.gameObject, "prefabDialogPlayerInfo(Clone)").GetComponent<DialogPlayerInfo>();
		Assert.Equal("Player1", info.lblUserName.text);
		// Text 742 is the id caption with the argument filled in; the new guest's id is 1.
		Assert.Equal(LocalTextManager.SharedTextManager().GetText(742, "1"), info.lblUserID.text);
		Assert.Equal("0", info.lblStarNum.text);
		// The logout button shows while the channel sign-in holds.
		Assert.True(info.goBtnQuit.activeSelf);

		// Logout goes through a confirm dialog. Its OK returns to the login scene and ends the
		// channel sign-in.
		info.OnBtnQuitClick();
		Engine.Run(0.5f);
		DialogConfirm confirm = Find(map.gameObject, "prefabDialogConfirm(Clone)").GetComponent<DialogConfirm>();
		confirm.btnOk.gameObject.SendMessage("OnClick");
		Engine.Run(1f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goLoginScene, CurrentScene());
		Assert.False(AndroidChannelPluginManager.Instance().IsLogin());
		// The next run shows the first-install panel again, so the logout also cleared the saved
		// account, not only the sign-in.
		Restart();
		BootToLogin();
		Assert.True(Login().goNodeFirstInstall.activeSelf);
	}

	[Fact]
	public void EleventhTapOpensTheDebugPanelWhoseTogglesKeepTheStorageChoice()
	{
		BootToLogin();
		// Ten calls leave the debug node hidden; the eleventh turns on debug mode and shows it.
		for (int i = 0; i < 10; i++)
		{
			Login().OnFakeButtonForDebugClick();
		}
		Assert.False(Login().goNodeDebug.activeSelf);
		Login().OnFakeButtonForDebugClick();
		Assert.True(WZLZDefine.isDebugMode);
		Assert.True(Login().goNodeDebug.activeSelf);
		Engine.RunFrame();

		LoginSceneTester tester = Login().goNodeDebug.GetComponent<LoginSceneTester>();
		tester.OnBtnDebugMenuClick();
		Assert.True(tester.goDebugMenu.activeSelf);
		// Server is checked when the menu opens. ForceLocal's click writes its storage type to
		// PlayerPrefs at once.
		Assert.True(tester.ToggleServer.value);
		tester.ToggleForceLocal.gameObject.SendMessage("OnClick");
		Assert.Equal((int)DataStorageType.ForceLocal, PlayerPrefs.GetInt(WZLZDefine.KeyLastDataType));
		// The three are one group: a tap on Server, turned off by the others, checks it again and saves it.
		Tap(tester.ToggleLocal.gameObject);
		Tap(tester.ToggleServer.gameObject);
		Assert.Equal((int)DataStorageType.Server, PlayerPrefs.GetInt(WZLZDefine.KeyLastDataType));
		Assert.False(tester.ToggleLocal.value);
		tester.OnBtnCloseMenuClick();
		Assert.False(tester.goDebugMenu.activeSelf);

		// The map shows its debug controls.
		Login().OnBtnLoginClick(null);
		Engine.Run(3f);
		Find(Login().gameObject, "goDlgChangePlayerInfo(Clone)").GetComponent<DialogChangePlayerInfo>().OnConfirmClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Assert.True(WZLZSceneManager.SharedSceneManager().goPlayerMapScene.GetComponent<PlayerMapSceneControllerNew>().goDebug.activeSelf);
		// Choosing the speed list's x2 entry sets Time.timeScale to 2.
		MapScreen.popupListSpeed.value = "x2";
		Assert.Equal(2f, Time.timeScale);

		// Its debug menu's log toggle hides and shows the log overlay.
		MapScreen.OnBtnDebugClick();
		// The log overlay belongs to the login controller even while the map is shown. After two
		// taps it is hidden; a third tap shows it.
		Tap(Map + "/goNodeDebugMenu/ToggleShowLog");
		Tap(Map + "/goNodeDebugMenu/ToggleShowLog");
		Assert.False(Login().goKGFDebug.activeSelf);
		Tap(Map + "/goNodeDebugMenu/ToggleShowLog");
		Assert.True(Login().goKGFDebug.activeSelf);
	}

	[Fact]
	public void DebugPanelLoadsTheTypedStageAtTheChosenDifficulty()
	{
		BootToLogin();
		// The tester is taken from the debug node without the eleven taps. With Hard chosen, stage
		// 3 loads from the file named h3.
		LoginSceneTester tester = Login().goNodeDebug.GetComponent<LoginSceneTester>();
		tester.OnBtnDebugMenuClick();
		tester.lblTestStageId.text = "3";
		tester.lblDifficut.text = "Hard";
		tester.OnStageDifficutChage();
		tester.OnBtnLoadTestStageClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 5f);
		Assert.Equal(3, Game.GetStageConfig().id);
		Assert.Equal("h3", Game.GetStageConfig().dataFileName);
	}
}
