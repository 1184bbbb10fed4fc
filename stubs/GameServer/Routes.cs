// Stand-in for the game's server: the state it keeps in memory and the routing table (one entry per path
// that ApiDefine names and the game calls, keyed by the part after /api/ or /apiV3/, case ignored).
// Replies carry the fields WZLZServer's parsers read. Reward strings are "type_count;type_count" with the
// game's item type numbers (1 gold, 2 gem, 3 stamina). Rewards are not added here: the game adds them
// itself and then sends the new totals (setPlayerGold, setStamina, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Obj = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	public static partial class Server
	{
		class StageRec
		{
			public int Id;
			public int Star;
			public int BestScore;
			public bool Hard;
			public bool SuperStar;
		}

		class Mail
		{
			public int Id;
			public int MailType;
			public int Sender;
			public string Title;
			public string Body;
			public string Content;
			public long CreateTime;
			public int Status;
		}

		// A friend request (Type 2) or a stamina gift (Type 1): both are listed as the receiver's friend mails.
		class FriendMail
		{
			public int Id;
			public int Type;
			public int From;
			public int To;
			public int Stamina;
		}

		class Account
		{
			public int Id;
			public string Username = string.Empty;
			public string Avatar = string.Empty;
			public int AvatarType;
			public int CrtSkin;
			public string HasSkin = string.Empty;
			public DateTime Created;
			public string DeviceId = string.Empty;
			public string DeviceName = string.Empty;
			public DateTime LastLogin;
			public int Gold = NewGold;
			public int Gem = NewGem;
			public int Stamina = NewStamina;
			public int StaminaMax = NewStamina;
			public string StartRecoverTime = string.Empty;
			public int GuildId;
			public string InGuild = string.Empty;
			public int LastStageId = 1;
			public string GameItem = NewGameItem;
			public string GameTool = string.Empty;
			public string LabItem = string.Empty;
			public string Achievement = string.Empty;
			public List<StageRec> Stages = new List<StageRec>();
			public Dictionary<int, int> Endless = new Dictionary<int, int>();
			public int EndlessLength; // length of the endless list last synced; 0: never sent
			public HashSet<int> Friends = new HashSet<int>();
			public Dictionary<int, DateTime> StaminaSentOn = new Dictionary<int, DateTime>();
			public HashSet<DateTime> SignedDays = new HashSet<DateTime>();
			public HashSet<string> UsedGiftCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			public List<Mail> Mails = new List<Mail>();
			public List<string> StageLogs = new List<string>();
			public List<string> Charges = new List<string>();

			// As the game counts them: stars from progress, rainbows from hard clears, wings from super stars.
			public int Star { get { return Math.Max(0, LastStageId - 1); } }
			public int Rainbow { get { return Stages.Count(s => s.Hard); } }
			public int Wing { get { return Stages.Count(s => s.SuperStar); } }
		}

		class GiftCode
		{
			public int Number;
			public string Name;
			public string Reward;
			public DateTime Expires;
		}

		// What the server stand-in gives a new account: the game's own new player (WZLZDefine's default
		// gold, gems, stamina and empty bag), so an account first made by an SNS login starts as a guest does.
		const int NewGold = 1000;
		const int NewGem = 100;
		const int NewStamina = 30;
		const string NewGameItem = "{\"GameItem\":[]}";
		const string WelcomeTitle = "Welcome";
		const string WelcomeBody = "A gift to start with.";
		const string WelcomeReward = "1_500;2_10;3_5";
		const string AnnouncementTitle = "Notice";
		const string AnnouncementContent = "Welcome! Sign in every day for rewards.";

		// The gift codes this server knows; each can be used once per account.
		static readonly Dictionary<string, GiftCode> _giftCodes = new Dictionary<string, GiftCode>(StringComparer.OrdinalIgnoreCase)
		{
			{ "GOLD1000", new GiftCode { Number = 1, Name = "Gold pack", Reward = "1_1000", Expires = DateTime.MaxValue } },
			{ "GEM20", new GiftCode { Number = 2, Name = "Gem pack", Reward = "2_20;3_5", Expires = DateTime.MaxValue } },
			{ "OLDGIFT", new GiftCode { Number = 3, Name = "Old pack", Reward = "1_100", Expires = new DateTime(2000, 1, 1) } },
		};

		// As the game's messages for them read (texts 731, 732, 733).
		const int GiftCodeUsed = 200;
		const int GiftCodeExpired = 201;
		const int GiftCodeUnknown = 202;

		static Dictionary<int, Account> _accounts = new Dictionary<int, Account>();
		static Dictionary<string, int> _bindings = new Dictionary<string, int>(); // "bindingType:bindingId" -> account
		static Dictionary<string, int> _tokens = new Dictionary<string, int>();
		static List<FriendMail> _friendMails = new List<FriendMail>();
		static int _nextAccountId = 1;
		static int _nextMailId = 1;
		static int _nextFriendMailId = 1;

		static void resetState()
		{
			_accounts = new Dictionary<int, Account>();
			_bindings = new Dictionary<string, int>();
			_tokens = new Dictionary<string, int>();
			_friendMails = new List<FriendMail>();
			_nextAccountId = 1;
			_nextMailId = 1;
			_nextFriendMailId = 1;
		}

		static readonly Dictionary<string, Func<Req, Obj>> _routes = new Dictionary<string, Func<Req, Obj>>(StringComparer.OrdinalIgnoreCase)
		{
			// account
			{ "account/login", login },
			{ "account/setAccountInfo", Auth((r, a) => { a.Username = r.Str("username"); a.Avatar = r.Str("avatar"); a.AvatarType = r.Int("avatarType"); return Ok(); }) },
			{ "account/syncToServer", syncToServer },
			{ "account/bindingSNS", Auth(bindingSNS) },
			{ "account/setCoverData", Auth(setCoverData) },
			{ "account/searchAccountById", Auth((r, a) => { Account f = find(r.Int("id")); return Ok(f == null ? new Obj() : userShort(f, "id", "username")); }) },

			// game data
			{ "GameLogic/setSkin", Auth((r, a) => { a.CrtSkin = r.Int("crtSkin"); if (r.Str("hasSkin") != string.Empty) a.HasSkin = r.Str("hasSkin"); return Ok(); }) },
			{ "GameLogic/setStamina", Auth((r, a) => { a.Stamina = r.Int("stamina"); return Ok(); }) },
			{ "GameLogic/buyStamina", Auth(buyStamina) },
			{ "GameLogic/cosumeStamina", Auth((r, a) => { a.Stamina = Math.Max(0, a.Stamina - r.Int("stamina")); return Ok(); }) },
			{ "GameLogic/setStaminaFull", Auth((r, a) => { a.Stamina = Math.Max(a.Stamina, a.StaminaMax); return Ok(); }) },
			{ "GameLogic/setPlayerGold", Auth(setGold) },
			{ "GameLogic/setPlayerGem", Auth(setGem) },
			{ "gameLogic/setPlayerGameItem", Auth(setGameItem) },
			{ "gameLogic/setPlayerLastCollectTime", Auth(setLastCollectTime) },
			{ "gameLogic/getPlayerLastCollectTime", Auth(getLastCollectTime) },
			{ "gameLogic/setPlayerLastStageId", Auth(setLastStageId) },
			{ "gameLogic/setLabItem", Auth(setLabItem) },
			{ "GameLogic/resetGameData", Auth(resetGameData) },
			{ "GameLogic/setAchievement", Auth((r, a) => { a.Achievement = r.Str("achievement"); a.Gold = r.Int("gold"); a.Gem = r.Int("gem"); return Ok(); }) },
			{ "GameLogic/GiftCode", Auth(giftCode) },
			{ "guild/setGuildData", Auth((r, a) => { a.GuildId = r.Int("guildId"); a.InGuild = r.Str("inGuild"); return Ok(); }) },
			{ "guild/getGuildData", Auth((r, a) => Ok(new Obj { { "guildId", a.GuildId }, { "inGuild", a.InGuild } })) },
			{ "Charge/addCharge", Auth((r, a) => { a.Charges.Add(r.Int("productId") + "x" + r.Int("number")); return Ok(); }) },
			{ "Announcement/getAnnouncement", r => Ok(new Obj { { "title", AnnouncementTitle }, { "content", AnnouncementContent } }) },

			// stages and ranks
			// The game opens the next stage itself and sends only this: a win of the account's last stage opens
			// the next here too (branch stages, also sent here, have ids past the map's).
			{ "stage/addNewStageData", Auth((r, a) => { if (r.Int("stageid") == a.LastStageId) a.LastStageId++; return setStageData(r, a); }) },
			{ "stage/updateStageData", Auth(setStageData) },
			{ "stageLog/addNewStageLog", Auth((r, a) => { a.StageLogs.Add(r.Int("stageid") + ":" + r.Int("status")); return Ok(); }) },
			{ "stage/getStageData", Auth(getStageData) },
			{ "stage/getLocalStageData", Auth((r, a) => Ok(stageRecordObj(a))) },
			{ "stage/getRank", Auth(getRank) },
			{ "stage/getStageRank", Auth((r, a) => stageRank(r, a, false)) },
			{ "stage/getStageRankWithFriends", Auth((r, a) => stageRank(r, a, true)) },
			{ "stage/getEndlessStageRank", Auth(getEndlessRank) },
			{ "stage/setEndlessStageRecord", Auth(setEndlessRecord) },

			// mails and sign-in
			{ "Mail/getMailList", Auth((r, a) => Ok(a.Mails.Select(m => (object)mailObj(m)).ToList())) },
			{ "Mail/updateMailStatus", Auth(updateMailStatus) },
			{ "SignDays/getSignInfo", Auth((r, a) => Ok(signInfo(a))) },
			{ "SignDays/signDays", Auth(signToday) },
			{ "SignDays/resignInfo", Auth(resign) },

			// friends
			{ "friends/getFriendList", Auth(getFriendList) },
			{ "friends/getFriendRequestList", Auth((r, a) => Ok(new Obj { { "requests", requestsTo(a).Select(m => (object)userShort(find(m.From), "playerId", "name")).ToList() } })) },
			{ "friends/getMyFriendRequestList", Auth((r, a) => Ok(new Obj { { "requests", _friendMails.Where(m => m.Type == 2 && m.From == a.Id).Select(m => (object)userShort(find(m.To), "playerId", "name")).ToList() } })) },
			{ "friends/sendFriendRequest", Auth((r, a) => sendRequest(a, r.Int("requestId"))) },
			{ "friends/sendMultiRequests", Auth(sendMultiRequests) },
			{ "friends/approveFriendRequest", Auth((r, a) => approve(a, r.Int("id"))) },
			{ "friends/approveAllRequest", Auth((r, a) => each(r.IdList("listId"), id => approve(a, id))) },
			{ "friends/declineFriendRequest", Auth((r, a) => decline(a, r.Int("id"))) },
			{ "friends/removeFriend", Auth(removeFriend) },
			{ "friends/sendStamina", Auth(sendStamina) },
			{ "friends/getFriendsMailList", Auth(getFriendMails) },
			{ "friends/receiveFriendStamina", Auth((r, a) => receiveStamina(a, r.Int("id"))) },
			{ "friends/receiveAllStamina", Auth((r, a) => each(r.IdList("listId"), id => receiveStamina(a, id))) },
			{ "friends/getRecommendFriends", Auth(getRecommendFriends) },
		};

		#region helpers

		/// <summary>
		/// Resolves the token (body or query) to its account; an unknown token gets code 0.
		/// </summary>
		static Func<Req, Obj> Auth(Func<Req, Account, Obj> handler)
		{
			return r =>
			{
				int id;
				Account a;
				if (!_tokens.TryGetValue(r.Str("token"), out id) || !_accounts.TryGetValue(id, out a))
				{
					return Fail(0, "invalid token");
				}
				return handler(r, a);
			};
		}

		static Account find(int id)
		{
			Account a;
			return _accounts.TryGetValue(id, out a) ? a : null;
		}

		static Obj each(List<int> ids, Func<int, Obj> action)
		{
			Obj failed = null;
			foreach (int id in ids)
			{
				Obj reply = action(id);
				if (Convert.ToInt32(reply["code"]) != 1 && failed == null)
				{
					failed = reply;
				}
			}
			return failed ?? Ok();
		}

		static long unixNow()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static long toUnix(DateTime local)
		{
			return new DateTimeOffset(local).ToUnixTimeSeconds();
		}

		static string newToken()
		{
			return Guid.NewGuid().ToString("N");
		}

		// The short user shape of the request lists and the search result.
		static Obj userShort(Account a, string idKey, string nameKey)
		{
			return new Obj
			{
				{ idKey, a.Id }, { nameKey, a.Username }, { "avatar", a.Avatar }, { "avatarType", a.AvatarType }, { "crtSkin", a.CrtSkin },
			};
		}

		// The user shape of the friend, rank and recommendation lists.
		static Obj userFull(Account a, string idKey, string nameKey)
		{
			Obj o = userShort(a, idKey, nameKey);
			o["star"] = a.Star;
			o["rainbow"] = a.Rainbow;
			o["wing"] = a.Wing;
			o["lastStageId"] = a.LastStageId;
			return o;
		}

		static Obj stageRecordObj(Account a)
		{
			List<object> records = a.Stages.Select(s => (object)new Obj
			{
				{ "id", s.Id }, { "star", s.Star }, { "bestScore", s.BestScore }, { "hard", s.Hard }, { "superStar", s.SuperStar },
			}).ToList();
			return new Obj { { "lastStageId", a.LastStageId }, { "stageRecord", records } };
		}

		// Star, then rainbow, then wing, most first (the order of the game's own friend ranking).
		static List<Account> ranked(IEnumerable<Account> accounts)
		{
			return accounts.OrderByDescending(x => x.Star).ThenByDescending(x => x.Rainbow).ThenByDescending(x => x.Wing).ThenBy(x => x.Id).ToList();
		}

		#endregion

		#region account

		static Obj login(Req r)
		{
			string key = r.Int("bindingType") + ":" + r.Str("bindingId");
			int id;
			bool isNew = !_bindings.TryGetValue(key, out id) || find(id) == null;
			DateTime now = DateTime.Now;
			Account a;
			if (isNew)
			{
				a = new Account();
				a.Id = _nextAccountId++;
				a.Username = r.Str("bindingName");
				a.Avatar = r.Str("avatar");
				a.AvatarType = r.Int("avatarType");
				a.Created = now;
				a.DeviceId = r.Str("deviceId");
				a.DeviceName = r.Str("deviceName");
				a.LastLogin = now;
				a.Mails.Add(new Mail { Id = _nextMailId++, MailType = 1, Sender = 0, Title = WelcomeTitle, Body = WelcomeBody, Content = WelcomeReward, CreateTime = unixNow() });
				_accounts[a.Id] = a;
				_bindings[key] = a.Id;
			}
			else
			{
				a = _accounts[id];
			}

			string token = newToken();
			_tokens[token] = a.Id;

			// Friends of the game, and the SNS friends (the friendIds sent) who have an account on the same platform.
			HashSet<int> friendIds = new HashSet<int>(a.Friends);
			foreach (string snsId in snsIds(r.Str("lstFriends")))
			{
				int fid;
				if (_bindings.TryGetValue(r.Int("bindingType") + ":" + snsId, out fid) && fid != a.Id)
				{
					friendIds.Add(fid);
				}
			}
			List<object> friends = friendIds.Select(find).Where(f => f != null).Select(f => (object)userFull(f, "id", "name")).ToList();

			Obj data = new Obj
			{
				{ "token", token },
				{ "isNewUser", isNew ? 1 : 0 },
				{ "id", a.Id },
				{ "username", a.Username },
				{ "avatar", a.Avatar },
				{ "avatarType", a.AvatarType },
				{ "crtSkin", a.CrtSkin },
				{ "hasSkin", a.HasSkin },
				{ "serverTime", unixNow() },
				{ "startRecoverTime", a.StartRecoverTime },
				{ "inGuild", a.InGuild },
				{ "guildId", a.GuildId },
				{ "gold", a.Gold },
				{ "gem", a.Gem },
				{ "stamina", a.Stamina },
				{ "staminaMax", a.StaminaMax },
				{ "lastStageId", a.LastStageId },
				{ "star", a.Star },
				{ "rainbow", a.Rainbow },
				{ "wing", a.Wing },
				{ "gameItem", a.GameItem },
				{ "gameTool", a.GameTool },
				{ "researchLabItem", a.LabItem },
				{ "achievement", a.Achievement },
				{ "stageRecord", stageRecordObj(a) },
				// the device and time of the session before this one, so the game can tell whose save it is
				{ "deviceId", a.DeviceId },
				{ "deviceName", a.DeviceName },
				{ "lastLoginTime", a.LastLogin.Ticks },
				{ "friends", friends },
			};
			if (a.EndlessLength > 0)
			{
				// best score of endless stage n at index n-1; never shorter than the list the game sent
				int length = Math.Max(a.EndlessLength, a.Endless.Count == 0 ? 0 : a.Endless.Keys.Max());
				List<object> scores = new List<object>();
				for (int stage = 1; stage <= length; stage++)
				{
					int score;
					scores.Add(a.Endless.TryGetValue(stage, out score) ? score : 0);
				}
				data["endlessRecord"] = scores;
			}

			a.DeviceId = r.Str("deviceId");
			a.DeviceName = r.Str("deviceName");
			a.LastLogin = now;
			return Ok(data);
		}

		// The SNS ids in lstFriends ({"friendIds":[...]}, strings or numbers).
		static IEnumerable<string> snsIds(string lstFriends)
		{
			List<string> ids = new List<string>();
			if (lstFriends == string.Empty)
			{
				return ids;
			}
			try
			{
				JsonNode root = JsonNode.Parse(lstFriends);
				JsonArray array = root == null ? null : root["friendIds"] as JsonArray;
				if (array != null)
				{
					foreach (JsonNode item in array)
					{
						if (item != null)
						{
							ids.Add(item.GetValueKind() == JsonValueKind.String ? item.GetValue<string>() : item.ToJsonString());
						}
					}
				}
			}
			catch (JsonException)
			{
			}
			return ids;
		}

		/// <summary>
		/// The whole save as one JSON string (GetSyncToServerData); its own "token" (or "id") says whose.
		/// </summary>
		static Obj syncToServer(Req outer)
		{
			Req r = Req.FromJson(outer.Str("json"));
			int id;
			if (!_tokens.TryGetValue(r.Str("token"), out id))
			{
				id = r.Int("id");
			}
			Account a = find(id);
			if (a == null)
			{
				return Fail(0, "invalid token");
			}

			a.Username = r.Str("username");
			a.Avatar = r.Str("avatar");
			a.AvatarType = r.Int("avatarType");
			a.GuildId = r.Int("guildId");
			a.InGuild = r.Str("inGuild");
			a.Gold = r.Int("gold");
			a.Gem = r.Int("gem");
			a.StartRecoverTime = r.Str("lastCollectTime");
			a.LastStageId = r.Int("lastStageId");
			a.Stamina = r.Int("stamina");
			a.StaminaMax = r.Int("staminaMax");
			a.GameItem = r.Str("gameItem");
			a.LabItem = r.Str("labItem");
			a.Achievement = r.Str("achievement");
			a.HasSkin = r.Str("hasSkin");
			a.CrtSkin = r.Int("crtSkin");
			a.Stages = parseStages(r.Str("stageRecord"));

			List<long> endless = r.Longs("endlessRecord");
			a.Endless = new Dictionary<int, int>();
			for (int i = 0; i < endless.Count; i++)
			{
				if (endless[i] > 0)
				{
					a.Endless[i + 1] = (int)endless[i];
				}
			}
			a.EndlessLength = endless.Count;
			return Ok();
		}

		// {"lastStageId":n,"stageRecord":[{"id","star","bestScore","hard","superStar"}]}
		static List<StageRec> parseStages(string json)
		{
			List<StageRec> list = new List<StageRec>();
			if (string.IsNullOrEmpty(json))
			{
				return list;
			}
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement records;
				if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("stageRecord", out records) || records.ValueKind != JsonValueKind.Array)
				{
					return list;
				}
				foreach (JsonElement item in records.EnumerateArray())
				{
					Req rec = Req.FromJson(item.GetRawText());
					list.Add(new StageRec { Id = rec.Int("id"), Star = rec.Int("star"), BestScore = rec.Int("bestScore"), Hard = rec.Bool("hard"), SuperStar = rec.Bool("superStar") });
				}
			}
			return list;
		}

		/// <summary>
		/// Code 1: the SNS id is now bound to this account. Code 2: it already belongs to another account,
		/// whose progress is sent so the player can choose (setCoverData follows).
		/// </summary>
		static Obj bindingSNS(Req r, Account a)
		{
			string key = r.Int("bindingType") + ":" + r.Str("bindingId");
			int owner;
			if (_bindings.TryGetValue(key, out owner) && owner != a.Id && find(owner) != null)
			{
				Account other = find(owner);
				return Reply(2, "bound to another account", new Obj
				{
					{ "time", toUnix(other.LastLogin) }, { "star", other.Star }, { "rainbow", other.Rainbow }, { "wing", other.Wing }, { "lastStageId", other.LastStageId },
				});
			}
			_bindings[key] = a.Id;
			a.Username = r.Str("bindingName");
			a.Avatar = r.Str("avatar");
			a.AvatarType = r.Int("avatarType");
			return Ok();
		}

		/// <summary>
		/// After code 2 of bindingSNS. coverData 1 (keep local): the SNS id moves to this account, whose
		/// save the game then uploads. 2 (keep server): the SNS id stays with its account, which the game
		/// then logs in to.
		/// </summary>
		static Obj setCoverData(Req r, Account a)
		{
			string key = r.Int("bindingType") + ":" + r.Str("bindingId");
			if (r.Int("coverData") == 1)
			{
				_bindings[key] = a.Id;
				a.Username = r.Str("bindingName");
			}
			return Ok();
		}

		#endregion

		#region game data

		static Obj setGold(Req r, Account a)
		{
			a.Gold = r.Int("gold");
			return Ok();
		}

		static Obj setGem(Req r, Account a)
		{
			a.Gem = r.Int("gem");
			return Ok();
		}

		static Obj setGameItem(Req r, Account a)
		{
			a.GameItem = r.Str("gameItem");
			return Ok();
		}

		static Obj setLastCollectTime(Req r, Account a)
		{
			a.StartRecoverTime = r.Str("lastCollectTime");
			return Ok();
		}

		static Obj getLastCollectTime(Req r, Account a)
		{
			return Ok(new Obj { { "lastCollectTime", a.StartRecoverTime } });
		}

		static Obj setLastStageId(Req r, Account a)
		{
			a.LastStageId = r.Int("lastStageId");
			return Ok();
		}

		static Obj setLabItem(Req r, Account a)
		{
			a.LabItem = r.Str("researchLabItem");
			return Ok();
		}

		/// <summary>
		/// As the game does locally: stamina added, gems paid, one of the item used (gameItem is
		/// {"GameItem":[{"type","count"}]}; an entry at 0 goes).
		/// </summary>
		static Obj buyStamina(Req r, Account a)
		{
			a.Stamina += r.Int("stamina");
			a.Gem = Math.Max(0, a.Gem - r.Int("gem"));
			int itemId = r.Int("itemId");
			if (a.GameItem != string.Empty)
			{
				JsonNode root = JsonNode.Parse(a.GameItem);
				JsonArray items = root == null ? null : root["GameItem"] as JsonArray;
				if (items != null)
				{
					foreach (JsonNode item in items)
					{
						if (item != null && (int)item["type"].GetValue<double>() == itemId)
						{
							int count = (int)item["count"].GetValue<double>() - 1;
							if (count <= 0)
							{
								items.Remove(item);
							}
							else
							{
								item["count"] = count;
							}
							a.GameItem = root.ToJsonString();
							break;
						}
					}
				}
			}
			return Ok();
		}

		/// <summary>
		/// The account starts over as a new one (the game clears its own save at the same time).
		/// </summary>
		static Obj resetGameData(Req r, Account a)
		{
			a.Gold = NewGold;
			a.Gem = NewGem;
			a.Stamina = NewStamina;
			a.StaminaMax = NewStamina;
			a.StartRecoverTime = string.Empty;
			a.GuildId = 0;
			a.InGuild = string.Empty;
			a.LastStageId = 1;
			a.GameItem = NewGameItem;
			a.GameTool = string.Empty;
			a.LabItem = string.Empty;
			a.Achievement = string.Empty;
			a.CrtSkin = 0;
			a.HasSkin = string.Empty;
			a.Stages = new List<StageRec>();
			a.Endless = new Dictionary<int, int>();
			a.EndlessLength = 0;
			return Ok();
		}

		static Obj giftCode(Req r, Account a)
		{
			string code = r.Str("code").Trim();
			GiftCode gift;
			if (!_giftCodes.TryGetValue(code, out gift))
			{
				return Fail(GiftCodeUnknown, "gift code does not exist");
			}
			if (a.UsedGiftCodes.Contains(code))
			{
				return Fail(GiftCodeUsed, "gift code already used");
			}
			if (DateTime.Now > gift.Expires)
			{
				return Fail(GiftCodeExpired, "gift code expired");
			}
			a.UsedGiftCodes.Add(code);
			return Ok(new Obj { { "number", gift.Number }, { "name", gift.Name }, { "reward", gift.Reward } });
		}

		#endregion

		#region stages and ranks

		/// <summary>
		/// Merged as the game merges its records: best score only rises, a positive star replaces,
		/// hard and superStar only turn on.
		/// </summary>
		static Obj setStageData(Req r, Account a)
		{
			int id = r.Int("stageid");
			StageRec rec = a.Stages.FirstOrDefault(s => s.Id == id);
			if (rec == null)
			{
				a.Stages.Add(new StageRec { Id = id, Star = r.Int("star"), BestScore = r.Int("bestScore"), Hard = r.Bool("hard"), SuperStar = r.Bool("superStar") });
				return Ok();
			}
			rec.BestScore = Math.Max(rec.BestScore, r.Int("bestScore"));
			if (r.Int("star") > 0)
			{
				rec.Star = r.Int("star");
			}
			rec.Hard |= r.Bool("hard");
			rec.SuperStar |= r.Bool("superStar");
			return Ok();
		}

		static Obj getStageData(Req r, Account a)
		{
			int id = r.Int("stageid");
			StageRec rec = a.Stages.FirstOrDefault(s => s.Id == id) ?? new StageRec { Id = id };
			return Ok(new Obj
			{
				{ "id", rec.Id }, { "playerid", a.Id }, { "star", rec.Star }, { "bestscore", rec.BestScore },
				{ "hard", rec.Hard ? "1" : "0" }, { "superstar", rec.SuperStar ? "1" : "0" },
			});
		}

		/// <summary>
		/// Country rank by star (then rainbow, wing): entries start..end (0-based, inclusive), ownRank 1-based.
		/// </summary>
		static Obj getRank(Req r, Account a)
		{
			List<Account> all = ranked(_accounts.Values);
			int start = Math.Max(0, r.Int("start"));
			int end = r.Has("end") ? r.Int("end") : all.Count - 1;
			List<object> rank = all.Skip(start).Take(Math.Max(0, end - start + 1)).Select(x => (object)userFull(x, "id", "username")).ToList();
			return Ok(new Obj { { "ownRank", all.IndexOf(a) + 1 }, { "rank", rank } });
		}

		// Best scores on one stage, among everyone or among the player and their friends.
		static Obj stageRank(Req r, Account a, bool friendsOnly)
		{
			int id = r.Int("stageid");
			List<Tuple<Account, StageRec>> list = _accounts.Values
				.Where(x => !friendsOnly || x == a || a.Friends.Contains(x.Id))
				.Select(x => Tuple.Create(x, x.Stages.FirstOrDefault(s => s.Id == id)))
				.Where(t => t.Item2 != null)
				.OrderByDescending(t => t.Item2.BestScore).ThenBy(t => t.Item1.Id).ToList();
			List<object> rank = list.Select(t =>
			{
				Obj o = userFull(t.Item1, "id", "username");
				o["bestScore"] = t.Item2.BestScore;
				o["stageStar"] = t.Item2.Star;
				return (object)o;
			}).ToList();
			return Ok(new Obj { { "ownRank", list.FindIndex(t => t.Item1 == a) + 1 }, { "rank", rank } });
		}

		static List<Account> endlessRanked(int stageId)
		{
			return _accounts.Values.Where(x => x.Endless.ContainsKey(stageId)).OrderByDescending(x => x.Endless[stageId]).ThenBy(x => x.Id).ToList();
		}

		static Obj getEndlessRank(Req r, Account a)
		{
			int stageId = r.Int("stageId");
			List<object> rankList = endlessRanked(stageId).Select(x =>
			{
				Obj o = userShort(x, "playerId", "username");
				o["score"] = x.Endless[stageId];
				return (object)o;
			}).ToList();
			return Ok(new Obj { { "rankList", rankList } });
		}

		static Obj setEndlessRecord(Req r, Account a)
		{
			int stageId = r.Int("stageId");
			int score = r.Int("score");
			int best;
			if (!a.Endless.TryGetValue(stageId, out best) || score > best)
			{
				a.Endless[stageId] = score;
			}
			return Ok(new Obj { { "ownRank", endlessRanked(stageId).IndexOf(a) + 1 } });
		}

		#endregion

		#region mails and sign-in

		static Obj mailObj(Mail m)
		{
			return new Obj
			{
				{ "id", m.Id }, { "mailType", m.MailType }, { "sender", m.Sender }, { "title", m.Title }, { "body", m.Body },
				{ "mailContent", m.Content }, { "createTime", m.CreateTime }, { "status", m.Status },
			};
		}

		static Obj updateMailStatus(Req r, Account a)
		{
			int id = r.Int("id");
			Mail mail = a.Mails.FirstOrDefault(m => m.Id == id);
			if (mail == null)
			{
				return Fail(0, "no such mail");
			}
			mail.Status = r.Int("status");
			return Ok();
		}

		/// <summary>
		/// first_month_sign: day of the account's life (1 on the day it was made; above 30 the game leaves
		/// its first-month rewards). today_sign: 1 if today is signed. total_num: days of this month so far.
		/// sign_num: days signed this month.
		/// </summary>
		static Obj signInfo(Account a)
		{
			DateTime today = DateTime.Today;
			return new Obj
			{
				{ "first_month_sign", (today - a.Created.Date).Days + 1 },
				{ "today_sign", a.SignedDays.Contains(today) ? 1 : 0 },
				{ "total_num", today.Day },
				{ "sign_num", a.SignedDays.Count(d => d.Year == today.Year && d.Month == today.Month) },
			};
		}

		static Obj signToday(Req r, Account a)
		{
			if (!a.SignedDays.Add(DateTime.Today))
			{
				return Fail(0, "already signed today");
			}
			return Ok();
		}

		// Makes up the earliest day of this month, before today, that was not signed.
		static Obj resign(Req r, Account a)
		{
			DateTime today = DateTime.Today;
			for (DateTime day = new DateTime(today.Year, today.Month, 1); day < today; day = day.AddDays(1))
			{
				if (a.SignedDays.Add(day))
				{
					return Ok();
				}
			}
			return Fail(0, "no missed day to make up");
		}

		#endregion

		#region friends

		static IEnumerable<FriendMail> requestsTo(Account a)
		{
			return _friendMails.Where(m => m.Type == 2 && m.To == a.Id && find(m.From) != null);
		}

		static Obj getFriendList(Req r, Account a)
		{
			DateTime today = DateTime.Today;
			List<object> friends = a.Friends.Select(find).Where(f => f != null).Select(f =>
			{
				Obj o = userFull(f, "id", "username");
				DateTime sent;
				o["isSendStamina"] = a.StaminaSentOn.TryGetValue(f.Id, out sent) && sent == today ? 1 : 0;
				return (object)o;
			}).ToList();
			return Ok(new Obj { { "friends", friends } });
		}

		static Obj sendRequest(Account a, int targetId)
		{
			Account target = find(targetId);
			if (target == null || target == a)
			{
				return Fail(0, "no such player");
			}
			if (!a.Friends.Contains(targetId) && !_friendMails.Any(m => m.Type == 2 && m.From == a.Id && m.To == targetId))
			{
				_friendMails.Add(new FriendMail { Id = _nextFriendMailId++, Type = 2, From = a.Id, To = targetId });
			}
			return Ok();
		}

		static Obj sendMultiRequests(Req r, Account a)
		{
			foreach (int id in r.IdList("listPlayerid"))
			{
				if (id != a.Id)
				{
					sendRequest(a, id);
				}
			}
			return Ok();
		}

		// id: the request's id (as listed in the friend mails).
		static Obj approve(Account a, int id)
		{
			FriendMail req = _friendMails.FirstOrDefault(m => m.Type == 2 && m.Id == id && m.To == a.Id);
			if (req == null)
			{
				return Fail(0, "no such request");
			}
			Account from = find(req.From);
			_friendMails.RemoveAll(m => m.Type == 2 && ((m.From == req.From && m.To == a.Id) || (m.From == a.Id && m.To == req.From)));
			if (from != null)
			{
				a.Friends.Add(from.Id);
				from.Friends.Add(a.Id);
			}
			return Ok();
		}

		static Obj decline(Account a, int id)
		{
			if (_friendMails.RemoveAll(m => m.Type == 2 && m.Id == id && m.To == a.Id) == 0)
			{
				return Fail(0, "no such request");
			}
			return Ok();
		}

		static Obj removeFriend(Req r, Account a)
		{
			int id = r.Int("friendid");
			a.Friends.Remove(id);
			Account other = find(id);
			if (other != null)
			{
				other.Friends.Remove(a.Id);
			}
			return Ok();
		}

		/// <summary>
		/// One gift a day to each friend: it becomes a friend mail of the receiver, and the sender's friend
		/// list marks it (isSendStamina).
		/// </summary>
		static Obj sendStamina(Req r, Account a)
		{
			int id = r.Int("friendid");
			DateTime sent;
			if (!a.Friends.Contains(id) || find(id) == null)
			{
				return Fail(0, "not a friend");
			}
			if (a.StaminaSentOn.TryGetValue(id, out sent) && sent == DateTime.Today)
			{
				return Fail(0, "already sent today");
			}
			a.StaminaSentOn[id] = DateTime.Today;
			_friendMails.Add(new FriendMail { Id = _nextFriendMailId++, Type = 1, From = a.Id, To = id, Stamina = r.Int("stamina") });
			return Ok();
		}

		static Obj getFriendMails(Req r, Account a)
		{
			List<object> mails = _friendMails.Where(m => m.To == a.Id && find(m.From) != null).Select(m =>
			{
				Account from = find(m.From);
				return (object)new Obj
				{
					{ "id", m.Id }, { "type", m.Type }, { "playerId", from.Id }, { "username", from.Username }, { "avatar", from.Avatar },
					{ "avatarType", from.AvatarType }, { "crtSkin", from.CrtSkin }, { "stamina", m.Stamina },
				};
			}).ToList();
			return Ok(new Obj { { "mails", mails } });
		}

		static Obj receiveStamina(Account a, int id)
		{
			if (_friendMails.RemoveAll(m => m.Type == 1 && m.Id == id && m.To == a.Id) == 0)
			{
				return Fail(0, "no such gift");
			}
			return Ok();
		}

		// Other players who are not friends yet, in random order, at most 20.
		static Obj getRecommendFriends(Req r, Account a)
		{
			Random random = new Random();
			List<object> list = _accounts.Values.Where(x => x != a && !a.Friends.Contains(x.Id))
				.OrderBy(x => random.Next()).Take(20).Select(x => (object)userFull(x, "playerId", "username")).ToList();
			return Ok(new Obj { { "friends", list } });
		}

		#endregion
	}
}
