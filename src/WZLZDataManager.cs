/*
 * Holds the player's option, account, social and game data behind a lazily created singleton and
 * routes gameplay changes (currency, stamina, stages, items, guides, research, skins) through
 * those local objects. Most changes also push the same value to WZLZServer right after, usually
 * with no callback. Init must run before anything touching account or social data, and
 * InitGamedata before anything touching game data, because those fields stay null until then.
 * SetDataByLoginResult fills local state from the server's login reply, while GetSyncToServerData
 * packs local state into one JSON string for the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KGFUtils;
using UnityEngine;
using WuZiLianZhu;

public class WZLZDataManager
{
	private OptionData _optionData;
	
	private AccountData _accountData;
	public AccountData AccountData
	{
		get { return _accountData; }
	}
    
    private SocialData _socialData;
	public SocialData SocialData
	{
		get { return _socialData; }
	}
	
	private GameData _gameData;
	public GameData GameData
	{
		get { return _gameData; }
	}
	
	/// <summary>
	/// Set false by the constructor and true only once InitGamedata has loaded game data, so it
	/// tells callers whether _gameData is usable.
	/// </summary>
	public bool IsInitial;	
	
	/// <summary>
	/// Session-only selection and reward state read and written by other code; nothing in this
	/// class saves these fields.
	/// </summary>
	public int SelectedStage = 1;
	public WZLZStageDifficulty SelectedStageDifficult = WZLZStageDifficulty.Normal;
	public StageRewardConfig ToGetStageReward;
	public WZLZRewardItemData ToGetAdReward;
    public bool FirstComplete;

    public bool BestScoreInEndless;

	public WZLZDataManager()
	{
		IsInitial = false;
	}
	
	public OptionData OptionData
	{
		get { return _optionData; }
	}
	
	public static WZLZDataManager mInst = null;
	
	/// <summary>
	/// Creates the instance lazily but does not load any data, so callers still need Init and
	/// InitGamedata before using the data accessors.
	/// </summary>
	public static WZLZDataManager Instance()
	{
		if(null == mInst){
			mInst=new WZLZDataManager();
		}

		return mInst;
	}
	
	/// <summary>
	/// Returns this so it can be chained after Instance(); game data is loaded separately by
	/// InitGamedata.
	/// </summary>
	public WZLZDataManager Init()
	{
		_optionData = new OptionData().InitFromPlayerPrefs();
		_accountData = new AccountData().InitFromPlayerPrefs();
        _socialData = new SocialData().InitFromPlayerPrefs();
		return this;
	}

	public void InitGamedata()
	{
		_gameData = new GameData().InitFromPlayerPrefs();
		IsInitial = true;
	}
	
	public void SetDataByLoginResult(LoginToWZLZServerResult data)
	{
		// Reuses the stored UserInfo when there is one, so fields the login reply does not carry
		// keep their old values; otherwise a fresh one is filled.
		var userInfo = _accountData.GetUserInfo();
		if( userInfo == null)
			userInfo = new UserInfo();
		userInfo.Id = data.UserId;
		userInfo.Name = data.UserName;
		userInfo.AvatarType = (AvatarType)data.AvatarType;
		userInfo.AvatarData = data.AvatarData;
		userInfo.LastStageId = (int)data.LastStageId;
		userInfo.StarCount = data.Star;
		userInfo.RainbowCount = data.Rainbow;
		userInfo.WingCount = data.Wing;
		userInfo.CrtSkin = data.CrtSkin;
		_accountData.SetUserInfo(userInfo);
		// Requires InitGamedata to have run first, since _gameData is null until then.
		_gameData.SetData(data.Gold, 
		                  data.Gem, 
		                  data.Stamina, 
		                  data.StaminaMax, 
		                  data.StartRecoverTime,
		                  data.GameItem,
		                  data.GameTool,
		                  (int)data.LastStageId,
		                  data.StageRecord,
		                  data.ResearchLabItem,
		                  data.Achievements,
		                  data.GuildId,
		                  data.InGuild,
                          data.LstEndelessBestScore
        );
	}
	
	/// <summary>
	/// Reads UserInfo fresh for each key, so it needs a stored user (normally set by
	/// SetDataByLoginResult). The "guildId" and "inGuild" keys carry the guide id and
	/// completed-guide string, "hasSkin" is always an empty string, and the endless record becomes
	/// an array before MiniJson serialises the map.
	/// </summary>
	public string GetSyncToServerData()
	{
		var map = new Hashtable();
		map.Add("id", _accountData.GetUserInfo().Id);
		map.Add("username", _accountData.GetUserInfo().Name);
		map.Add("avatar", _accountData.GetUserInfo().AvatarData);
		map.Add("avatarType", Convert.ToInt32(_accountData.GetUserInfo().AvatarType));
		map.Add("guildId", _gameData.GetCurrentGuideID());
		map.Add("inGuild", _gameData.GetDoneGuideStr());
		map.Add("gold", _gameData.GetGold());
		map.Add("gem", _gameData.GetGem());
		
		map.Add("lastCollectTime", _gameData.GetLastStaminaTime());
		map.Add("lastStageId", _gameData.GetLastStageId());
		map.Add("stamina", _gameData.GetStamina());
		map.Add("staminaMax", _gameData.GetMaxStamina());
		
		map.Add("gameItem", _gameData.GameItemToJsonString());
		map.Add("labItem", _gameData.ResearchItemToJsonString());
		map.Add("achievement", _gameData.AchievementItemToJsonString());
		map.Add("stageRecord", _gameData.StageDataToJson());
		map.Add("token", WZLZServer.SharedServer().GetToken());
		map.Add("hasSkin", String.Empty);
		map.Add("crtSkin", WZLZDataManager.Instance().AccountData.GetCrtSkin());
        map.Add("endlessRecord", WZLZDataManager.Instance().GameData.GetEndlessRecord().ToArray());
		string json = MiniJsonExtensions.toJson(map);
		return json;
	}
	
	//goods
	public void AddGold(uint num)
	{
		var value = GetGold() + num;
		setGold(value);
	}
	
	public void ConsumeGold(uint num)
	{
		// When num exceeds the balance nothing is deducted and no event or server update happens.
		var value = GetGold();
		AchievementManager.Instance().AddGoldProgress((int)num);
		if( value >= num){
            value -= num;
			setGold(value);
        }
	}
	
	/// <summary>
	/// Stores locally first, then raises the change event so listeners read the new value, then
	/// pushes it to the server.
	/// </summary>
	private void setGold(uint num)
	{
		_gameData.SetGold(num);
		AppEvents.Instance().OnGoldChange();
		WZLZServer.SharedServer().SetGold(num,null);
	}
	
	public uint GetGold()
	{
		return _gameData.GetGold();
	}
	
	//gem
	public void AddGem(uint num)
	{
		var value = GetGem() + num;
		setGem(value);
	}
	
	/// <summary>
	/// Gem-spend achievement progress is added only when the deduction succeeds.
	/// </summary>
	public void ConsumeGem(uint num)
	{
		var value = GetGem();
		if( value >= num){
            value -= num;
			setGem(value);
            AchievementManager.Instance().AddCostGemProgress((int)num);
		}
    }
	
	private void setGem(uint num)
	{
		_gameData.SetGem(num);
		AppEvents.Instance().OnGemChange();
		WZLZServer.SharedServer().SetGem(num,null);
	}
	
	public uint GetGem()
	{
		return _gameData.GetGem();
	}
	
	/// <summary>
	/// No cap is applied here, so stamina can rise above GetMaxStamina; only UpdateStamina limits
	/// its own additions.
	/// </summary>
	public void AddStamina(uint num)
	{
		var maxStamina = GetMaxStamina();
		var value = GetStamina();
        value+= num;
		setStamina(value);
	}
	
	public void ConsumeStamina(uint num)
	{
		var value = GetStamina();
		if( value >= num)
		{
            value-=num;
			setStamina(value);
			AchievementManager.Instance().AddCostStaminaProgress((int)num);
		}
	}
	
	private void setStamina(uint num)
	{
		// The check runs before the new value is stored, so it tests the old amount and restarts
		// the recovery clock at the current local time whenever the pool was full, including when
		// adding to a full pool.
		if( IsStaminaComplete())
		{//從滿轉成未滿時 需要重新設一次復原時間
			SetLastStaminaTime(System.DateTime.Now.Ticks);
		}
		_gameData.SetStamina(num);
        WZLZServer.SharedServer().SetStamina(num,null);
	}

	public uint GetStamina()
	{
		return _gameData.GetStamina();
	}
	
	public uint GetMaxStamina()
	{
		return _gameData.GetMaxStamina();
	}
	
	/// <summary>
	/// Credits stamina for whole recovery intervals passed since the stored tick time, then moves
	/// that time forward by exactly the intervals credited so partial progress is kept. Example:
	/// 2.5 intervals elapsed gives addCount 2 and the clock advances 2 intervals; with max 10 and
	/// current 9 the clamp cuts addCount to 1. A stored time of 0 or less means no clock is running
	/// and nothing is added.
	/// </summary>
	public void UpdateStamina()
	{
		var maxStamina = GetMaxStamina();
		var curStamina = GetStamina();
		if( curStamina < maxStamina)
		{
			var lastTickTime = GetLastStaminaTime();
			if( lastTickTime <= 0)
				return;
			var lastTickDt = new DateTime(lastTickTime);
			var dt = System.DateTime.Now - lastTickDt;
			var addCount = Mathf.FloorToInt((float)dt.TotalSeconds / WZLZDefine.StaminaRecoverSpeed);
			addCount = (int)Mathf.Clamp((float)addCount, 0f, (float)(maxStamina - curStamina));
			if( addCount >= 1)
			{
				AddStamina((uint)addCount);
				var addedTime = addCount * WZLZDefine.StaminaRecoverSpeed;
				var newDt = new DateTime(lastTickDt.AddSeconds(addedTime).Ticks); 
				SetLastStaminaTime(newDt.Ticks);
			}
		}
	}
	
	public bool IsStaminaComplete()
	{
		var maxStamina = GetMaxStamina();
		var curStamina = GetStamina();
		return curStamina >= maxStamina;
	}
	
	/// <summary>
	/// Seconds left until the next point, counted from the stored tick time and floored at 0; it
	/// returns 0 when no tick time is stored and does not check whether stamina is already full.
	/// </summary>
	public float GetStaminaRemainTime()
	{
		float remainTime = 0;
		var lastTickTime = GetLastStaminaTime();
		if( lastTickTime > 0)
		{
			var lastTickDt = new DateTime(lastTickTime);
			var dt = System.DateTime.Now - lastTickDt;
			remainTime = WZLZDefine.StaminaRecoverSpeed - (float)dt.TotalSeconds;
			if( remainTime < 0)
				remainTime = 0;
		}
		return remainTime;
	}
	
	public long GetLastStaminaTime()
	{
		return _gameData.GetLastStaminaTime();
	}	
	
	public void SetLastStaminaTime(long time)
	{
		_gameData.SetLastStaminaTime(time);
		WZLZServer.SharedServer().SetLastCollectTime(time,null);
	}
	
	/// <summary>
	/// Writes stamina and gem straight into _gameData instead of going through setStamina/setGem,
	/// so no gem-change event or recovery-clock reset happens locally. One item of itemId is
	/// consumed, and the server gets a single BuyStamina call covering all three changes.
	/// </summary>
	public void BuyStamina(uint stamina, uint gem, int itemId)
	{
		var curStamina = GetStamina();
		curStamina += stamina;
		_gameData.SetStamina(curStamina);
		
		var curGem = GetGem();
		curGem -= gem;
		_gameData.SetGem(curGem);
		
		_gameData.MinusGameItem((WZLZGameItemType)itemId, 1);
		
		WZLZServer.SharedServer().BuyStamina((int)stamina, (int)gem, itemId, null);
	}
	
	//stage
	public void CompleteNewStage(WZLZStageRecord rec)
	{
		_gameData.SetLastStageIdPlusOne();
		_gameData.SetStageRecord(rec);
		_accountData.SetStarCount(_gameData.GetStarCount());
		WZLZServer.SharedServer().CompleteNewStage(rec, null);
	}
	
	/// <summary>
	/// Recomputes star, rainbow and wing totals from game data after storing the record and copies
	/// all three into account data.
	/// </summary>
	public void SetStageRecord(WZLZStageRecord rec)
	{
		_gameData.SetStageRecord(rec);
		var star = _gameData.GetStarCount();
		var rainbow = _gameData.GetRainbowCount();
		var wing = _gameData.GetWingCount();
		_accountData.UpdateStageData(star, rainbow, wing);
		WZLZServer.SharedServer().SetStageData(rec, null);
	}
	
	/// <summary>
	/// Stores the record without advancing the last stage id or touching account totals, yet
	/// reports it through the same server call as CompleteNewStage.
	/// </summary>
	public void CompleteBranchStage(WZLZStageRecord rec)
	{
		_gameData.SetStageRecord(rec);
		WZLZServer.SharedServer().CompleteNewStage(rec, null);
	}
	
	public WZLZStageRecord GetStageRecord(int stageId)
	{
		return _gameData.GetStageRecord(stageId);
	}
	
	public void SetLastStageId(int id)
	{
		_gameData.SetLastStageId(id);
		WZLZServer.SharedServer().SetLastStageId((uint)id, null);
	}

	public int GetLastStageId()
	{
		// Keeps the stored id within 0..WZLZDefine.MaxStage.
		var value = Mathf.Clamp(_gameData.GetLastStageId(),0, WZLZDefine.MaxStage);
		return value;
	}	
	
	public void SetStageLog(WZLZStageLog log)
	{
		TTPLogger.Log("<SetStageLog>StageID:" + log.stageid+"   Difficulty:"+log.difficulty+"   stepCount"+log.stepNumber+"   Begin:"+log.beginTime+"   End:"+log.endTime +"   EmptyTiles:"+log.leftNumber+"   Status:"+log.status);
		WZLZServer.SharedServer().SetStageLog(log,null);
	}
	
	public int GetStarCount(){return _gameData.GetStarCount();}
	
	public int GetRainbowCount(){return _gameData.GetRainbowCount();}
	
	public int GetWingCount(){return _gameData.GetWingCount();}
	
	/// <summary>
	/// Only a strictly higher score is stored and sent; an equal or lower one is ignored and cb is
	/// never invoked.
	/// </summary>
	public void SetEndlessScore(int stage, int score, RestfulDelegate<SetEndlessScoreResult> cb = null)
    {
        var oldScore = GetEndlessScore(stage);
        if (score > oldScore)
        {
            _gameData.SetEndlessBestScore(stage, score);
            WZLZServer.SharedServer().SetEndlessScore(stage, score, cb, null);
        }
    }
	
	public int GetEndlessScore(int stage)
	{
		return _gameData.GetEndlessBestScore(stage);
	}

    public List<int> GetEndlessRecord()
    {
        return _gameData.GetEndlessRecord();
    }
	
	/// <summary>
	/// The record is a semicolon-separated list of level numbers, e.g. empty + 3 gives "3", then +
	/// 5 gives "3;5". Existing entries are not checked, so completing a level again appends it
	/// again.
	/// </summary>
	public void CompleteBranchLevel(int chapter, int level)
	{
		var record = _gameData.GetBranchRecrod(chapter);
		if( record == String.Empty){
			record += level.ToString();
		}else {
			record = record + ";"+level.ToString();
		}
		_gameData.SetBranchRecord(chapter, record);
		SaveBranchData();
	}
	
	public Boolean GetBranchLevelIsComplete(int chapter, int level)
	{
		var lst = new List<int>();
		var record = _gameData.GetBranchRecrod(chapter);
		if( record == String.Empty){
			return false;
		}
		// int.Parse throws on any entry that is not a number.
		var strs = record.Split(';');
		foreach(var s in strs){
			if(level == int.Parse(s)){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Counts every non-negative entry, so a level appended twice by CompleteBranchLevel counts
	/// twice.
	/// </summary>
	public int GetBranchCompleteCount(int chapter)
	{
		var num = 0;
		var record = _gameData.GetBranchRecrod(chapter);
		if( record == String.Empty){
			return 0;
		}
		var strs = record.Split(';');
		foreach(var s in strs){
			if(int.Parse(s) >= 0){
				num++;
			}
		}
		return num;
	}
	
	public void SaveBranchData()
	{
		_gameData.SaveBranchItemData();
	}

	public void AddGameItem(WZLZGameItemType item, int count = 1)
	{
		// The whole item list is serialised and sent, not just the change.
		_gameData.AddGameItem(item,count);
		var itemData = _gameData.GameItemToJsonString();
		WZLZServer.SharedServer().SetGameItem(itemData,null);
	}
	
	public void MinusGameItem(WZLZGameItemType item, int count = 1, RestfulDelegate<IRestfulResult> cb=null)
	{
		_gameData.MinusGameItem(item, count);
		var itemData = _gameData.GameItemToJsonString();
		WZLZServer.SharedServer().SetGameItem(itemData,null);		
	}
	
	public List<WZLZItemData> GetGameItemList()
	{
		return _gameData.GetGameItemList();
	}
	
	/// <summary>
	/// Gold and Gem come from the currency balances; other types use the first matching list entry,
	/// or 0 when none exists.
	/// </summary>
	public uint GetItemCount(WZLZGameItemType typeID)
	{
		uint count = 0;
		if( typeID == WZLZGameItemType.Gold){
			count = GetGold();
		}else if (typeID == WZLZGameItemType.Gem){
			count = GetGem();
		} else {
			var lstItems = GetGameItemList();
			foreach(var item in lstItems)
			{
				if(item._type == typeID)
				{
					count = (uint)item._count;
					break;
				}
			}
		}
		return count;
	}
	
	public void AddTool(GameToolBase.ToolType toolType, int count)
	{
		// Tool types map onto item types by a fixed offset (tool type 0 becomes item 201);
		// AddTool, MinusTool and GetToolNum must keep the same offset.
		var type = (WZLZGameItemType) (201 + (int)toolType);
		AddGameItem(type, count);
	}
	
	public void MinusTool(GameToolBase.ToolType toolType, int count)
	{		
		var type = (WZLZGameItemType) (201 + (int)toolType);
		MinusGameItem(type, count);
		// Big hammer use is left out of the tool-spend achievement.
		if (toolType != GameToolBase.ToolType.Skill_BigHammer)
		{
			AchievementManager.Instance().AddCostToolsProgress(count);
		}
	}
	
	public int GetToolNum(GameToolBase.ToolType toolType)
	{
		var type = (WZLZGameItemType) (201 + (int)toolType);
		return (int)GetItemCount(type);
	}
	//皮肤相关
	public void SetCrtSkin(int skinId)
	{
		// Updates account data, the board skin manager's current index and the server in that
		// order.
		_accountData.SetSkin(skinId);
		BoardSkinManager.Instance().SetCurrentIndex(skinId);
		WZLZServer.SharedServer().SetSkin(skinId, null, null);
	}
	
	public int GetCrtSkin()
	{
		return _accountData.GetCrtSkin();
	}
	
	//guide
	public void SetCurrentGuideId(int guideId)
	{
		_gameData.SetCurrentGuideId(guideId);
		// Sends the new current guide id together with the full completed-guide string.
		WZLZServer.SharedServer().SetGuildData(_gameData.GetCurrentGuideID(), _gameData.GetDoneGuideStr(),string.Empty, null);
	}
	
	/// <summary>
	/// Parses the completed-guide string, e.g. "1;4" gives [1, 4]; null or empty gives an empty
	/// list, and a non-numeric entry makes int.Parse throw.
	/// </summary>
	public List<int> GetCompleteGuideList()
	{
		var lst = new List<int>();
		var idsStr = _gameData.GetDoneGuideStr();
		if( string.IsNullOrEmpty(idsStr))
			return lst;
		var ids = idsStr.Split(';');
		foreach(var idStr in ids)
		{
			lst.Add(int.Parse(idStr));
		}
		return lst;
	}
	
	public void CompleteGuide(int guideID)
	{
		_gameData.CompleteGuide(guideID);
		// Sends 0 as the current guide id, since completing a guide leaves none in progress.
		WZLZServer.SharedServer().SetGuildData(0, _gameData.GetDoneGuideStr(), string.Empty, null);
	}
	
	/// <summary>
	/// Local only; this value is never sent to the server here.
	/// </summary>
	public void SetGuildLocalData(int id, int value)
	{
		_gameData.SetGuildLocalData(id, value);
	}
	
	public int GetGuildLocalData(int id)
	{
		return _gameData.GetGuildLocalData(id);
	}
	
	
	
	
	//--------------achievements----------
	public void AddAchievementProgress(int type, int count)
	{		
        _gameData.AddAchievementProgress(type, count);
	}

	public void SetAchievementProgress(int type, int count)
	{		
        _gameData.SetAchievementProgress(type, count);
    }
    
    public void SetAchievementLevel(int type, int level)
    {
        _gameData.SetAchievementLevel(type, level);
    }
	
	public List<AchievementItemStruct> GetAchievementItemList()
	{
		return _gameData.GetAchievementItemList();
	}
	//--------------achievements----------
	
	//--------------SettingDebug----------
	public void SaveAchievementsData()
	{
        // Saves achievements locally, then sends them with the current gold and gem balances in
        // one server call.
        _gameData.SaveAchievementsData();
        uint gold = GetGold();
        uint gem = GetGem();
        string data = _gameData.AchievementItemToJsonString();
        WZLZServer.SharedServer().SetAchievement(data, (int)gold, (int)gem, null);
	}
	//--------------SettingDebug----------
	
	//-----Research------------------------------
	public void AddResearchItem(ResearchLabItemStruct item)
	{
		// Like game items, the full research list is re-serialised and sent after each add or
		// remove.
		_gameData.AddResearchItem(item);
		var data = _gameData.ResearchItemToJsonString();
        WZLZServer.SharedServer().SetResearchLabItem(data, null);
	}
	
	public void RemoveResearchItem(int toolID)
	{
		_gameData.RemoveResearchItem(toolID);
		var data = _gameData.ResearchItemToJsonString();
		WZLZServer.SharedServer().SetResearchLabItem(data, null);
	}
	
	public List<ResearchLabItemStruct> GetResearchItemList()
	{
		return _gameData.GetResearchItemList();
	}
	//-----Research------------------------------
	
	//----------------Charge----------------------------------
	public void AddCharge(int productId, RestfulDelegate<IRestfulResult> cb=null)
	{
		// Only asks the server to record the purchase; no local balance changes here.
		WZLZServer.SharedServer().AddCharge(productId, cb);
	}
	//----------------Charge----------------------------------
	public void ResetData()
	{
		// Clears local game and account data and asks the server to reset too; RestLocalData below
		// does the same without the server call.
		_gameData.Reset();
		_accountData.Reset();
		WZLZServer.SharedServer().ResetGameData(null);
	}
	
	public void RestLocalData()
	{
		_gameData.Reset();
		_accountData.Reset();
	}
	
	//----------------Reward
	public List<WZLZRewardItemData> GetMailRewardInStr(string mailContent)
	{
		var lst = new List<WZLZRewardItemData>();
		
		var strs = mailContent.Split(';');
		foreach(var str in strs)
		{
			var id = str.LastIndexOf('_');
			var strType = str.Substring(0, id);
			var strNum = str.Substring(id+1);
			var item = new WZLZRewardItemData();
			item._type = (WZLZGameItemType)int.Parse(strType);
			item._count = int.Parse(strNum);
			lst.Add(item);
		}
		return lst;
	}
    
}
