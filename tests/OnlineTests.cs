/*
 * Drives the game's online features end to end. Most tests start a guest on the map, work the
 * dialogs by taps or by calling their handlers, run the engine long enough for replies to arrive,
 * and then check both the game's local data and what the server returns over its HTTP API. Api is
 * the only route from the test side to the server. Player, Account, SaveOnServer and
 * BefriendOnServer build on it to make other accounts, read this device's account, and set up
 * saves and friendships. Token reads the session WZLZServer holds, so test-side calls can act as
 * this player. Server setup the game must see is done before GuestToMap, or before the map is
 * entered again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The online jobs through WZLZServer and the screens that call it, against the server stand-in: login and
// binding, friends, mail, ranks, check-in, redeem codes, the announcement and the uploads after play.
// Other players are made through the stand-in's own HTTP API, as another device's client would.
public class OnlineTests : GameScreenTestBase
{
	/// <summary>
	/// Paths of the friend and mail dialogs once opened under the map scene. The "(Clone)" suffix
	/// is the name Unity gives an instantiated prefab.
	/// </summary>
	const string FriendDialog = Map + "/prefabDialogFriend(Clone)";
	const string MailDialog = Map + "/prefabDialogMail(Clone)";

	/// <summary>
	/// One client is shared by every test. Api blocks on each call's Result, so calls run one after
	/// another.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	// One call of the stand-in's API: a POST of the body, or a GET of the path with its query; the reply's root.
	static JsonElement Api(string path, object body = null)
	{
		// Every path goes under the ApiV3 root of ApiDefine.url, the game's own server base.
		string url = ApiDefine.url + "/ApiV3/" + path;
		// With a body the call is a POST of that body as JSON (content type text/json). Without
		// one it is a GET, so the token and other parameters must already be in the path's query.
		HttpResponseMessage reply = body == null ? http.GetAsync(url).Result
			: http.PostAsync(url, new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "text/json")).Result;
		// The reply is parsed whatever its HTTP status. A body that is not JSON throws here.
		using (JsonDocument doc = JsonDocument.Parse(reply.Content.ReadAsStringAsync().Result))
		{
			// Clone copies the root out of the document, so it stays usable after the using block
			// disposes the document.
			return doc.RootElement.Clone();
		}
	}

	// Another player: a login of another binding (a guest of another device unless given), with its token and id.
	static (string token, int id) Player(string name, int bindingType = 0, string bindingId = null)
	{
		// Each name gets its own binding and device ids (name + "-device") unless a binding id is
		// given. Passing this device's identifier makes the account that the game's own login will
		// then reach, as ReturningDeviceTakesTheServerSave relies on.
		JsonElement data = Api("account/login", new
		{
			bindingName = name, bindingType = bindingType, bindingId = bindingId ?? name + "-device", deviceId = name + "-device",
			deviceName = name, avatarType = 0, avatar = "LocalAvatarBoy", lstFriends = "",
		}).GetProperty("data");
		// The token lets later calls act as that player. The id is what searches and friend
		// lookups match against.
		return (data.GetProperty("token").GetString(), data.GetProperty("id").GetInt32());
	}

	// This device's account as the server holds it now (a login of the binding the game used).
	static JsonElement Account(int bindingType = 0)
	{
		// Logs in again with this device's identifier and the given binding type. The tests
		// compare the id returned here with the id the game stored, so this must return the game's
		// existing account.
		return Api("account/login", new
		{
			bindingName = "", bindingType = bindingType, bindingId = SystemInfo.deviceUniqueIdentifier, deviceId = SystemInfo.deviceUniqueIdentifier,
			deviceName = "", avatarType = 0, avatar = "", lstFriends = "",
		}).GetProperty("data");
	}

	// A save on the server for the player with this token, as a sync from another device would leave it.
	static void SaveOnServer(string token, string name, int gold, int lastStageId)
	{
		// The save travels as a JSON string inside the request's json field. Gem, stamina and the
		// empty item list are fixed; only the name, gold and last stage vary.
		string save = JsonSerializer.Serialize(new
		{
			token = token, username = name, avatar = "LocalAvatarBoy", avatarType = 0, gold = gold, gem = 7, stamina = 20, staminaMax = 30,
			lastStageId = lastStageId, gameItem = "{\"GameItem\":[]}",
		});
		// A code of 1 is success. A failed sync stops the test before the game would read a save
		// that is not there.
		Assert.Equal(1, Api("account/syncToServer", new { json = save }).GetProperty("code").GetInt32());
	}

	/// <summary>
	/// Read at each use, so it always gives the session the game holds at that moment.
	/// </summary>
	static string Token
	{
		get { return WZLZServer.SharedServer().GetToken(); }
	}

	/// <summary>
	/// Looked up at each use rather than kept, so it is the controller of whichever login scene is
	/// loaded now.
	/// </summary>
	static LoginSceneController Login
	{
		get { return GameObject.Find("LoginScene").GetComponent<LoginSceneController>(); }
	}

	static void RunToMap()
	{
		// Waits up to ten seconds for the map to become the current scene, then runs two more
		// seconds before checking.
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Engine.Run(2f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
	}

	// A new guest on the map, asked to be friends by Alice (another player); Alice returned.
	(string token, int id) AliceAsksToBeFriends()
	{
		GuestToMap();
		(string token, int id) alice = Player("Alice");
		// requestId 1 aims the request at this device's guest. The guest has id 1 when it is the
		// first account made, as here, where Alice is made after GuestToMap.
		Api("friends/sendFriendRequest", new { token = alice.token, requestId = 1, reason = "" });
		return alice;
	}

	static void TapAndWait(string path, float seconds = 1f)
	{
		Tap(path);
		// One second of engine time lets a dialog open or a reply arrive. Steps that wait on a
		// longer server exchange pass 2.
		Engine.Run(seconds);
	}

	// The label texts under an object, in tree order.
	static List<string> Labels(string path)
	{
		// The parameterless GetComponentsInChildren skips inactive objects, so only labels
		// actually shown are returned.
		return GameObject.Find(path).GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
	}

	static string AlertText()
	{
		// When several alerts are open, the last one in tree order is read.
		return GameObject.Find(Map).GetComponentsInChildren<DialogAlert>().Last().lblBody.text;
	}

	// The player and the other player made friends: its request approved with the game's own token.
	static void BefriendOnServer((string token, int id) other)
	{
		Api("friends/sendFriendRequest", new { token = other.token, requestId = 1, reason = "" });
		// The request arrives as a mail in the game player's friend mail list. Its mail id, found
		// by the sender's playerId, is what approval takes.
		int mail = Api("Friends/getFriendsMailList?token=" + Token).GetProperty("data").GetProperty("mails")
			.EnumerateArray().First(m => m.GetProperty("playerId").GetInt32() == other.id).GetProperty("id").GetInt32();
		// Approving with the game's own token makes the friendship exist on the server without
		// going through the game's dialogs.
		Assert.Equal(1, Api("friends/approveFriendRequest", new { token = Token, id = mail }).GetProperty("code").GetInt32());
	}

	#region login and binding

	[Fact]
	public void NewGuestNamesTheAccountOnTheServer()
	{
		GuestToMap();
		string other = Player("Other").token;
		Assert.Equal(NetworkMode.Online, Data.OptionData.GetNetworkMode());
		// The other player only supplies a valid token for the search. Account 1 is the guest, and
		// its name on the server must match the name the game shows.
		Assert.Equal(Data.AccountData.GetUserInfo().Name, Api("account/searchAccountById?id=1&token=" + other).GetProperty("data").GetProperty("username").GetString());
	}

	[Fact]
	public void ReturningDeviceTakesTheServerSave()
	{
		// The save is left on an account bound to this device before the game starts. The guest
		// login therefore picks it up: gold 4321 and last stage 3 come back instead of a new
		// account's amounts.
		SaveOnServer(Player("Saved", 0, SystemInfo.deviceUniqueIdentifier).token, "Saved", 4321, 3);
		GuestToMap();
		Assert.Null(GameObject.Find("goDlgChangePlayerInfo(Clone)"));
		Assert.Equal(4321u, Data.GetGold());
		Assert.Equal(3, Data.GetLastStageId());
		Assert.Equal("Saved", Data.AccountData.GetUserInfo().Name);
	}

	[Theory]
	[InlineData("OnBtnWeiboLoginClick", SNSPlatform.SinaWeibo)]
	[InlineData("OnBtnWechatLogin", SNSPlatform.Wechat)]
	public void SnsFirstLoginSignsInWithTheDevicesAccount(string button, SNSPlatform platform)
	{
		BootToLogin();
		// The login handler named in the test data is called by reflection, without tapping its
		// button.
		typeof(LoginSceneController).GetMethod(button).Invoke(Login, null);
		RunToMap();
		UserInfo me = Data.AccountData.GetUserInfo();
		Assert.Equal(platform, me.Platform);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, me.BindingId);
		Assert.Equal(NetworkMode.Online, Data.OptionData.GetNetworkMode());
		// The server account for this device's binding on that platform must have the id the game
		// stored.
		Assert.Equal(me.Id, Account((int)platform).GetProperty("id").GetInt32().ToString());
	}

	[Fact]
	public void AndroidChannelLoginAsksForANameForANewAccount()
	{
		BootToLogin();
		Login.OnBtnAndroidLoginClick(null);
		Engine.Run(3f);
		// A new channel account asks for a name first. Confirming keeps whatever the dialog
		// proposes, and that name must then be the server's username.
		GameObject.Find("goDlgChangePlayerInfo(Clone)").GetComponent<DialogChangePlayerInfo>().OnConfirmClick();
		RunToMap();
		UserInfo me = Data.AccountData.GetUserInfo();
		Assert.Equal(SNSPlatform.AndroidChannel, me.Platform);
		Assert.Equal(me.Name, Account((int)SNSPlatform.AndroidChannel).GetProperty("username").GetString());

		// Back on the login screen, a tap on the screen signs the channel's player in again.
		Restart();
		BootToLogin();
		Login.OnBtnTouchScreenClick(null);
		RunToMap();
	}

	[Fact]
	public void BindingWeiboKeepsTheGuestsAccount()
	{
		GuestToMap();
		Restart();
		BootToLogin();
		Login.OnBtnBindingWeibo();
		RunToMap();
		Assert.Equal(SNSPlatform.SinaWeibo, Data.AccountData.GetUserInfo().Platform);
		// After binding, the account keeps id 1, the guest's own, so the binding made no second
		// account.
		Assert.Equal("1", Account((int)SNSPlatform.SinaWeibo).GetProperty("id").GetInt32().ToString());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BindingAWeiboThatHasItsOwnSaveAsksWhichToKeep(bool keepLocal)
	{
		(string token, int id) owner = Player("WeiboOwner", (int)SNSPlatform.SinaWeibo, SystemInfo.deviceUniqueIdentifier);
		// The owner account is made before the guest, so the guest gets another id (2, as the
		// keepLocal case checks). The owner's save holds last stage 5.
		SaveOnServer(owner.token, "WeiboOwner", 50, 5);
		GuestToMap();
		Restart();
		BootToLogin();
		Login.OnBtnBindingWeibo();
		Engine.Run(2f);

		DialogBindingDataChoose dialog = GameObject.Find("prefabDlgDataChoose(Clone)").GetComponent<DialogBindingDataChoose>();
		Assert.Equal("4", dialog.lblServerStarCount.text);
		if (!keepLocal)
		{
			// This toggle picks the server's save. Without the tap, the dialog's default keeps the
			// local save.
			Tap(dialog.transform.Find("ToggleServer").gameObject);
		}
		Tap(dialog.btnOk.gameObject);
		RunToMap();

		// Keeping local leaves the guest's stage 1 and moves the binding to the guest's id 2.
		// Keeping the server's save gives stage 5 and the owner's id.
		Assert.Equal(keepLocal ? 1 : 5, Data.GetLastStageId());
		Assert.Equal(keepLocal ? "2" : owner.id.ToString(), Account((int)SNSPlatform.SinaWeibo).GetProperty("id").GetInt32().ToString());
	}

	#endregion

	#region friends

	[Fact]
	public void FriendRequestApprovedThenStaminaSentThenFriendRemoved()
	{
		(string token, int id) alice = AliceAsksToBeFriends();

		// No friends yet: the dialog opens on adding friends, with the recommendations.
		TapAndWait(Hud + "/btnFriends", 2f);
		Assert.Contains("Alice", Labels(Map + "/prefabDialogRecommendFriend(Clone)/uiGrid"));
		TapAndWait(Map + "/prefabDialogRecommendFriend(Clone)/btnClose");

		// Once the recommendation dialog is closed, the friend dialog behind it is used; its mail
		// tab holds Alice's request.
		TapAndWait(FriendDialog + "/btnFriendMail");
		Assert.Contains("Alice", Labels(FriendDialog + "/uiGridFriendMail"));
		TapAndWait(FriendDialog + "/uiGridFriendMail/prefabMailItem(Clone)/btnAgree");
		TapAndWait(FriendDialog + "/btnAllFriendTag");
		string row = FriendDialog + "/uiGridFriends/prefabFriendItem(Clone)";
		Assert.Equal("Alice", Label(row + "/lblName"));

		TapAndWait(row + "/btnSend");
		// Sending stamina removes the row's send button. Alice's server mail then holds type 1
		// from player 1, while a friend request shows as type 2 in
		// SearchByIdFindsThePlayerAndSendsTheRequest.
		Assert.False(GameObject.Find(row + "/btnSend") != null);
		JsonElement gift = Api("Friends/getFriendsMailList?token=" + alice.token).GetProperty("data").GetProperty("mails")[0];
		Assert.Equal(1, gift.GetProperty("type").GetInt32());
		Assert.Equal(1, gift.GetProperty("playerId").GetInt32());

		Engine.Run(0.5f);
		TapAndWait(row + "/btnInfo");
		TapAndWait(FriendDialog + "/btnDeleteFriend");
		TapAndWait(FriendDialog + "/btnAgreeDelete");
		Assert.Null(GameObject.Find(row));
		// Removal is checked from Alice's side: her friend list on the server is empty.
		Assert.Equal(0, Api("friends/getFriendList?token=" + alice.token).GetProperty("data").GetProperty("friends").GetArrayLength());
	}

	[Fact]
	public void DeclinedRequestMakesNoFriend()
	{
		AliceAsksToBeFriends();
		TapAndWait(Hud + "/btnFriends", 2f);
		TapAndWait(FriendDialog + "/btnFriendMail");
		TapAndWait(FriendDialog + "/uiGridFriendMail/prefabMailItem(Clone)/btnRefuse");
		Assert.Null(GameObject.Find(FriendDialog + "/uiGridFriendMail/prefabMailItem(Clone)"));
		Assert.Equal(0, Api("friends/getFriendList?token=" + Token).GetProperty("data").GetProperty("friends").GetArrayLength());
	}

	[Fact]
	public void SearchByIdFindsThePlayerAndSendsTheRequest()
	{
		GuestToMap();
		ReturnToMap();
		RunToMap();
		(string token, int id) bob = Player("Bob");
		TapAndWait(Hud + "/btnFriends", 2f);
		GameObject.Find(FriendDialog).GetComponent<DialogFriend>().OnAddFriendClick(null);
		Engine.Run(1f);
		DialogAddFriend add = GameObject.Find(Map + "/prefabDialogAddFriend(Clone)").GetComponent<DialogAddFriend>();

		// 99 serves as an id that no account in this test has, so the not-found mark must show.
		add.input.value = "99";
		add.OnSearchClick(null);
		Engine.Run(0.5f);
		Assert.True(add.goNoFind.activeSelf);

		add.input.value = bob.id.ToString();
		add.OnSearchClick(null);
		Engine.Run(0.5f);
		Assert.Equal("Bob", add.lblName.text);
		add.OnAddClick(null);
		Engine.Run(0.5f);
		JsonElement request = Api("Friends/getFriendsMailList?token=" + bob.token).GetProperty("data").GetProperty("mails")[0];
		// Bob's mail holds a type 2 entry from player 1, this device's guest.
		Assert.Equal(2, request.GetProperty("type").GetInt32());
		Assert.Equal(1, request.GetProperty("playerId").GetInt32());
	}

	[Fact]
	public void RecommendedPlayersAreAllAskedAtOnce()
	{
		GuestToMap();
		(string token, int id) alice = Player("Alice");
		(string token, int id) bob = Player("Bob");
		TapAndWait(Hud + "/btnFriends", 2f);
		TapAndWait(Map + "/prefabDialogRecommendFriend(Clone)/btnAddAllFriends");
		foreach (string token in new[] { alice.token, bob.token })
		{
			// Add-all sends one request per recommended player, so the first request of both Alice
			// and Bob comes from player 1.
			Assert.Equal(1, Api("friends/getFriendRequestList?token=" + token).GetProperty("data").GetProperty("requests")[0].GetProperty("playerId").GetInt32());
		}
	}

	[Fact]
	public void FriendsStandOnTheMapAtTheirLastStage()
	{
		GuestToMap();
		(string token, int id) alice = Player("Alice");
		// Alice's stage-3 save and the friendship are set on the server before the map is left and
		// entered again, so the friends' avatars are loaded anew.
		SaveOnServer(alice.token, "Alice", 0, 3);
		BefriendOnServer(alice);
		ReturnToMap();
		RunToMap();
		Assert.Contains("Alice", Labels(Map + "/NodeFriendsAvater"));
	}

	#endregion

	#region mail

	[Fact]
	public void SystemMailRewardIsClaimedIntoTheBag()
	{
		GuestToMap();
		Assert.True(GameObject.Find(Hud + "/goMailSign") != null);
		// The reward as the server sent it: "type_count;..." (1 gold, 2 gems, 3 stamina).
		Dictionary<string, uint> reward = new Dictionary<string, uint> { { "1", 0 }, { "2", 0 }, { "3", 0 } };
		// Each item reads "type_count", and counts of the same type are added up. Every type must
		// be 1, 2 or 3, the only keys in the dictionary.
		foreach (string item in Api("Mail/getMailList?token=" + Token).GetProperty("data")[0].GetProperty("mailContent").GetString().Split(';'))
		{
			reward[item.Split('_')[0]] += uint.Parse(item.Split('_')[1]);
		}
		TapAndWait(Hud + "/btnMail");
		TapAndWait(MailDialog + "/nodeSystemMails/prefabMailItem(Clone)/btnReward");
		// 1000 gold, 100 gems and 30 stamina are the amounts a new guest starts with in these
		// tests.
		Assert.Equal(1000u + reward["1"], Data.GetGold());
		Assert.Equal(100u + reward["2"], Data.GetGem());
		Assert.Equal(30u + reward["3"], Data.GetStamina());
		Assert.Null(GameObject.Find(MailDialog + "/nodeSystemMails/prefabMailItem(Clone)"));
		Assert.Null(GameObject.Find(Hud + "/goMailSign"));
		// Status 1 on the server marks the mail as claimed.
		Assert.Equal(1, Api("Mail/getMailList?token=" + Token).GetProperty("data")[0].GetProperty("status").GetInt32());
	}

	[Fact]
	public void FriendStaminaIsReceivedOneByOneAndAllAtOnce()
	{
		GuestToMap();
		foreach (string name in new[] { "Alice", "Bob", "Carol" })
		{
			(string token, int id) friend = Player(name);
			BefriendOnServer(friend);
			// friendid 1 is this device's guest, and each of the three friends sends 2 stamina.
			// One claim gives 30 + 2 = 32, and Get All takes the other two for 36.
			Api("friends/sendStamina", new { token = friend.token, friendid = 1, stamina = 2 });
		}
		TapAndWait(Hud + "/btnMail");
		TapAndWait(MailDialog + "/btnFriends");
		TapAndWait(MailDialog + "/nodeFriendMails/prefabMailItem(Clone)/btnStamina");
		Assert.Equal(32u, Data.GetStamina());
		TapAndWait(MailDialog + "/btnGetAll");
		Assert.Equal(36u, Data.GetStamina());
		Assert.Equal(0, Api("Friends/getFriendsMailList?token=" + Token).GetProperty("data").GetProperty("mails").GetArrayLength());
	}

	[Fact]
	public void FriendRequestsAreApprovedAllAtOnceFromTheMail()
	{
		GuestToMap();
		foreach (string name in new[] { "Alice", "Bob" })
		{
			// Player is called inside the loop, so each request comes from a new account.
			Api("friends/sendFriendRequest", new { token = Player(name).token, requestId = 1, reason = "" });
		}
		TapAndWait(Hud + "/btnMail");
		TapAndWait(MailDialog + "/btnFriends");
		TapAndWait(MailDialog + "/btnArgeeAll");
		Assert.Equal(2, Api("friends/getFriendList?token=" + Token).GetProperty("data").GetProperty("friends").GetArrayLength());
		Assert.Null(GameObject.Find(MailDialog + "/nodeFriendMails/prefabMailItem(Clone)"));
	}

	#endregion

	#region ranks, check-in, redeem codes, announcement

	[Fact]
	public void RankListShowsTheCountryThenTheFriends()
	{
		GuestToMap();
		(string token, int id) alice = Player("Alice");
		SaveOnServer(alice.token, "Alice", 0, 4);
		Player("Bob");
		BefriendOnServer(alice);
		TapAndWait(Hud + "/btnRankList", 2f);
		string dialog = Map + "/prefabDialogRankList(Clone)";
		List<string> country = Labels(dialog + "/uiCountryGrid");
		Assert.True(country.IndexOf("Alice") < country.IndexOf("Bob"));
		// The label of this player's country rank must end in the digit 2.
		Assert.EndsWith("2", Label(dialog + "/lblMyRankInCountry"));
		TapAndWait(dialog + "/btnFriendsRank");
		List<string> friends = Labels(dialog + "/uiFriendGrid");
		Assert.Contains("Alice", friends);
		// Bob exists on the server but is no friend, so only the country list may show him.
		Assert.DoesNotContain("Bob", friends);
	}

	[Fact]
	public void EndlessStageStartRanksTheBestScores()
	{
		GuestToMap();
		// Scores go in as 300, then 500, so the expected order shows the list is sorted by score,
		// not by the order of insertion.
		Api("stage/setEndlessStageRecord", new { token = Player("Bob").token, stageId = 1, score = 300 });
		Api("stage/setEndlessStageRecord", new { token = Player("Alice").token, stageId = 1, score = 500 });
		Data.SetLastStageId(6);
		MapScreen.OnBtnEndlessModeClick();
		Engine.Run(1f);
		GameObject.Find(Map + "/prefabDialogEndlessMode(Clone)").GetComponentsInChildren<ItemInDialogEndlessMode>()[0].OnBtnEnterClick();
		Engine.Run(1f);
		DialogEndlessStageStart start = GameObject.Find("prefabDialogEndlessStageStart(Clone)").GetComponent<DialogEndlessStageStart>();
		start.OnRankTagClick(null);
		Engine.Run(1f);
		// Each score label is split on the full-width colon and only its last part kept, so each
		// row reads as a name and a bare score.
		List<string> rows = start.gridRank.GetComponentsInChildren<NewEndlessRank>().Select(r => r.lblName.text + " " + r.lblScore.text.Split('：').Last()).ToList();
		Assert.Equal(new[] { "Alice 500", "Bob 300" }, rows);
	}

	[Fact]
	public void SignButtonOpensTheCheckInAndTodaysSignGivesTheDayReward()
	{
		GuestToMap();
		Assert.True(GameObject.Find(Hud + "/goCheckInSign") != null);
		TapAndWait(Hud + "/btnSign");
		TapAndWait(Map + "/prefabDialogCheckIn(Clone)/btnGetReward");
		// Today's reward adds 100 to the starting 1000 gold, and the server then marks today as
		// signed.
		Assert.Equal(1100u, Data.GetGold());
		Assert.Null(GameObject.Find(Hud + "/goCheckInSign"));
		Assert.Equal(1, Api("SignDays/getSignInfo?token=" + Token).GetProperty("data").GetProperty("today_sign").GetInt32());
	}

	[Fact]
	public void MakingUpAMissedDayCostsGemsAndGivesThatDaysReward()
	{
		if (System.DateTime.Today.Day == 1)
		{
			return; // no day of this month has been missed yet
		}
		GuestToMap();
		TapAndWait(Hud + "/btnSign");
		TapAndWait(Map + "/prefabDialogCheckIn(Clone)/btnReplenishment");
		// Filling a missed day takes ReplenishmentPrice from the starting 100 gems and gives the
		// same 100 gold. The server counts one signed day while today stays unsigned.
		Assert.Equal((uint)(100 - WZLZDefine.ReplenishmentPrice), Data.GetGem());
		Assert.Equal(1100u, Data.GetGold());
		JsonElement info = Api("SignDays/getSignInfo?token=" + Token).GetProperty("data");
		Assert.Equal(1, info.GetProperty("sign_num").GetInt32());
		Assert.Equal(0, info.GetProperty("today_sign").GetInt32());
	}

	[Fact]
	public void AnnouncementShowsOnTheMapAndItsOkOpensTheCheckIn()
	{
		SaveOnServer(Player("Saved", 0, SystemInfo.deviceUniqueIdentifier).token, "Saved", 1000, 3);
		GuestToMap();
		// The notice is found anywhere under the map. Its title and body must be the ones the
		// server returns for the announcement.
		DialogNotice notice = GameObject.Find(Map).GetComponentInChildren<DialogNotice>();
		JsonElement sent = Api("Announcement/getAnnouncement?token=" + Token).GetProperty("data");
		Assert.Equal(sent.GetProperty("title").GetString(), notice.lblTitle.text);
		Assert.Equal(sent.GetProperty("content").GetString(), notice.lblBody.text);
		notice.btnOkClick(null);
		Engine.Run(1f);
		Assert.NotNull(GameObject.Find(Map + "/prefabDialogCheckIn(Clone)"));
	}

	[Theory]
	[InlineData("GOLD1000", false, 2000, 0)]
	[InlineData("NOSUCHCODE", false, 1000, 733)]
	[InlineData("GOLD1000", true, 2000, 731)]
	[InlineData("OLDGIFT", false, 1000, 732)]
	[InlineData("", false, 1000, 727)]
	public void RedeemCodeGivesItsRewardOrSaysWhyNot(string code, bool twice, uint gold, int message)
	{
		GuestToMap();
		TapAndWait(Hud + "/btnRedeemCode");
		DialogRedeemCode dialog = GameObject.Find(Map + "/prefabDialogRedeemCode(Clone)").GetComponent<DialogRedeemCode>();
		// With twice set, the same code is sent a second time. Gold of 2000 = 1000 + 1000 shows
		// the reward came only once, and the alert is the one for the second try.
		for (int i = twice ? 2 : 1; i > 0; i--)
		{
			dialog.lblInput.text = code;
			dialog.OnConfirmClick(null);
			Engine.Run(1f);
		}
		Assert.Equal(gold, Data.GetGold());
		// A message of 0 means no alert is checked, as for a first redemption that succeeds.
		if (message != 0)
		{
			// The expected text is looked up by id in the game's text table, so the test follows
			// whatever wording the table holds.
			Assert.Equal(LocalTextManager.SharedTextManager().GetText(message), AlertText());
		}
	}

	#endregion

	[Fact]
	public void WinningAStageUploadsItsRecord()
	{
		GuestToMap();
		WinStage(1, 8, 0);
		JsonElement record = Api("stage/getStageData?stageid=1&token=" + Token).GetProperty("data");
		// After the win, the server record for stage 1 must hold stars and a best score above 0.
		Assert.True(record.GetProperty("star").GetInt32() > 0);
		Assert.True(record.GetProperty("bestscore").GetInt32() > 0);
	}

	[Fact]
	public void StageWonOnlineIsOpenOnAFreshDevice()
	{
		GuestToMap();
		WinStage(1, 8, 0);
		Restart();
		// Clearing PlayerPrefs after the restart drops the local data. Last stage 2 and one star
		// can then only come from the server when the guest logs in again.
		PlayerPrefs.DeleteAll();
		GuestToMap();
		Assert.Equal(2, Data.GetLastStageId());
		Assert.Equal(1, Data.AccountData.GetUserInfo().StarCount);
	}
}
