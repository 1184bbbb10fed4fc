/*
 * Holds the player's account data, options and profile, and decides at start-up where they live.
 * Init reads the last storage type from PlayerPrefs and then loads from the server, loads locally
 * and tries to sync up, or loads locally only. After loading, mutators follow one pattern: they
 * change the in-memory GameData or PlayerInfoData first, and only while the storage type is Server
 * they push the new state to WZLZServer with the caller's callback; otherwise the callback is
 * invoked at once with null. While a guide is running, stamina reads and writes go to the guide's
 * temporary data instead. Most accessors dereference _accountData, so Init or GetAccountData must
 * have run first.
 */
using UnityEngine;
using static NorvaLin.TTPTools;
using System.Collections;
using System.Collections.Generic;
using System;
using WuZiLianZhu;

using NorvaLin;
using NorvaLin.CalreRex;
      
public class WZLZDataManagerOld
{
    public delegate void WeiboBingdingDataChooseDelegate(BindingSNSResult result);

    /// <summary>
    /// Backing field for Instance(); it is created on the first call.
    /// </summary>
    public static WZLZDataManagerOld mInst = null;

    /// <summary>
    /// In-memory account state. It stays null until InitFromLocal, initData or GetAccountData fills
    /// it.
    /// </summary>
    GameData _accountData = null;
    OptionData _optionData = null;
    PlayerInfoData _playerInfoData = null;
    
    //相关参数
    public bool IsInitial = false;

    //DataType
    private SNSPlatform _SNSplatform;
    /// <summary>
    /// Decides whether mutators also push to the server. Whenever this class changes it, the new
    /// value is written to PlayerPrefs under KeyLastDataType.
    /// </summary>
    private DataStorageType _dataStorageType;
    /// <summary>
    /// Kept so that asynchronous completions, such as the sync reply or a server login, can report
    /// back after Init has returned.
    /// </summary>
    private Action _cbInitDone;

    //Weibo Data
    private string _weiboName = null;
    private string _weiboId = null;
    private string _weiboAvatar = null;
    private commonCallback _cbBindingWeiboSuccess = null;
    private WeiboBingdingDataChooseDelegate _cbBindingWeiboDataChoose = null;
    /// <summary>
    /// Set during a local load when no saved player info exists, or from IsNewUser after a server
    /// login.
    /// </summary>
    private bool _isFirstTimeLogin = false;

    public Action OnExpChange;
    public Action OnLevelChange;

    private Action OnGoldChange;
    private RestfulDelegate<IRestfulResult> cbSetGold = null;
    
    public WZLZDataManagerOld()
    {
        IsInitial = false;
    }

    public static WZLZDataManagerOld Instance()
    {
        if (mInst == null)
        {
            mInst = new WZLZDataManagerOld();
        }
        return mInst;
    }

    public GameData AccountData
    {
        get
        {
            return _accountData;
        }
    }
    
    public OptionData OptionData
    {
        get {
            return _optionData;
        }
    }

    public PlayerInfoData PlayerInfoData
    {
        get
        {
            return _playerInfoData;
        }
    }

    #region Init
    /// <summary>
    /// For an unknown stored value Init only logs an error, so the done callback never fires. In
    /// Local mode the callback runs once from InitFromLocal and again from cbSyncToServer when the
    /// sync reply arrives.
    /// </summary>
    public void Init(SNSPlatform platform, Action cb)
    {
        _SNSplatform = platform;
        _cbInitDone = cb;

        int storageType = PlayerPrefs.GetInt(WZLZDefine.KeyLastDataType, WZLZDefine.DefaultLastDataType);
        _dataStorageType = (DataStorageType)storageType;

        if (_dataStorageType == DataStorageType.Server)
        {
            InitFromServer();
        }
        else if (_dataStorageType == DataStorageType.Local)
        {
            InitFromLocal();
            // The sync must follow the local load because it reads _playerInfoData and
            // _accountData.
            synchronizeDataToServer();
        }
        else if (_dataStorageType == DataStorageType.ForceLocal)
        {
            // ForceLocal loads with no server contact and keeps the storage type unchanged.
            InitFromLocal();
        }
        else
        {
            Debug.LogError("Unknown Data Storage Type: " + storageType);
        }
    }

    public void InitOptionData()
    {
        // Options are loaded apart from Init, and only from PlayerPrefs.
        _optionData = new OptionData().InitFromPlayerPrefs();
    }
    #endregion

    #region Init from local
    public void InitFromLocal()
    {
        // First login is judged before anything loads: a missing or empty saved player info string
        // means the player has never saved.
        String strPlayerInfo = PlayerPrefs.GetString(WZLZDefine.KeyPlayerInfoData, string.Empty);
        if (String.IsNullOrEmpty(strPlayerInfo))
        {
            _isFirstTimeLogin = true;
        }

        _accountData = new GameData().InitFromPlayerPrefs();
        _playerInfoData = new PlayerInfoData().InitFromPlayerPrefs();
        
        // IsInitial is set before the callback runs, so the callback can rely on the loaded data.
        IsInitial = true;

        if (_cbInitDone != null)
        {
            _cbInitDone();
        }
    }

    /// <summary>
    /// Uploads a snapshot of the local account as one JSON object. The allGameData field is sent
    /// empty, and mapSize comes from PlayerMapDefine.MAP_SIZE rather than from account data.
    /// </summary>
    private void synchronizeDataToServer()
    {
        Hashtable dataTable = new Hashtable();

        dataTable.Add("id", _playerInfoData.GetMainPlayerInfo().Id);
        dataTable.Add("username", _playerInfoData.GetMainPlayerInfo().Name);
        dataTable.Add("avatar", _playerInfoData.GetMainPlayerInfo().AvatarData);
        dataTable.Add("avatarType", Convert.ToInt32(_playerInfoData.GetMainPlayerInfo().AvatarType));
        dataTable.Add("guildId", _accountData.GetCurrentGuideID());
        dataTable.Add("inGuild", _accountData.GetDoneGuideStr());
        dataTable.Add("allGameData", string.Empty);
        dataTable.Add("gold", _accountData.GetGold());
        dataTable.Add("gem", _accountData.GetGem());
        dataTable.Add("mapSize", PlayerMapDefine.MAP_SIZE);
        dataTable.Add("stageId", _accountData.GetLastStageId());
        dataTable.Add("stamina", _accountData.GetStamina());
        dataTable.Add("staminaMax", _accountData.GetMaxStamina());
        dataTable.Add("gameItem", _accountData.GameItemToJsonString());
        dataTable.Add("researchLabItem", _accountData.ResearchItemToJsonString());
        dataTable.Add("stageRecord", _accountData.StageDataToJson());

        string strJson = dataTable.toJson();
        WZLZServer.SharedServer().SyncToServer(strJson, cbSyncToServer);
    }

    /// <summary>
    /// On success the server becomes the store from now on, so later mutators push their changes;
    /// on failure the storage type stays Local. Either way the choice is written to PlayerPrefs, so
    /// a failed sync is tried again on the next launch, and then the init callback runs.
    /// </summary>
    private void cbSyncToServer(IRestfulResult data)
    {
        if (data.IsSuccess)
        {
            _dataStorageType = DataStorageType.Server;
            PlayerPrefs.SetInt(WZLZDefine.KeyLastDataType, (int)_dataStorageType);
        }
        else
        {
            _dataStorageType = DataStorageType.Local;
            PlayerPrefs.SetInt(WZLZDefine.KeyLastDataType, (int)_dataStorageType);
        }

        if (_cbInitDone != null)
        {
            _cbInitDone();
        }
    }
    #endregion

    #region Init From Sever
    public void InitFromServer()
    {
    }

    private void initFromServerErrorHandler(WZLZRestfulApiErrorType errorType, string error, string url, string data, 
        commonCallbackString cb, HTTPType httpType)
    {
    }


    /// <summary>
    /// Writes Local to PlayerPrefs so the next launch also loads locally, then loads.
    /// </summary>
    private void switchInitFromLocal()
    {
        _dataStorageType = DataStorageType.Local;
        PlayerPrefs.SetInt(WZLZDefine.KeyLastDataType, (int)_dataStorageType);

        InitFromLocal();
    }

    /// <summary>
    /// On success the account is rebuilt from the login reply, marked initialised, and the init
    /// callback runs.
    /// </summary>
    private void cbServerLoginDone(LoginToWZLZServerResult data)
    {
        if (data.IsSuccess)
        {
            initData(data);
            IsInitial = true;
            if (_cbInitDone != null)
            {
                _cbInitDone();
            }
        }
        else
        {
            WZLZRestfulApiErrorType errorType = WZLZRestfulApiErrorType.InternalError;
            string strErr = data.strErr;
        }
    }

    public void Reset(RestfulDelegate<IRestfulResult> cb = null)
    {
    }

    private void cbFriendListDone(ISNSFriends result)
    {
    }

    private void weiboLoginError(string strErr)
    {
        Debug.LogError("Weibo Loing Error: " + strErr);

    }

    /// <summary>
    /// True only when Init or a Weibo binding has set the platform to SinaWeibo.
    /// </summary>
    public bool IsWeiboLogin()
    {
        return _SNSplatform == SNSPlatform.SinaWeibo;
    }

    private void cbFriendListForWeiboBindingDone(ISNSFriends result)
    {
    }

    /// <summary>
    /// The platform is switched before initData so the rebuilt UserInfo records SinaWeibo. The
    /// binding callback runs here, not the init callback.
    /// </summary>
    private void cbServerLoginForWeiboBindingDoneDone(LoginToWZLZServerResult data)
    {
        if (data.IsSuccess)
        {
            _SNSplatform = SNSPlatform.SinaWeibo;
            initData(data);
            IsInitial = true;
            if (_cbBindingWeiboSuccess != null)
            {
                _cbBindingWeiboSuccess();
            }
        }
        else
        {
            WZLZRestfulApiErrorType errorType = WZLZRestfulApiErrorType.InternalError;
            string strErr = data.strErr;
        }
    }

    #endregion

    #region UserInfo
    /// <summary>
    /// 得到微博用户ID
    /// </summary>
    public string GetBindingWeiboId()
    {
        return _weiboId;
    }

    public string GetBindingWeiboName()
    {
        return _weiboName;
    }

    public string GetBindingWeiboAvatarData()
    {
        return _weiboAvatar;
    }
    #endregion

    #region General
    /// <summary>
    /// Rebuilds profile state from a server login reply. The account data becomes a fresh GameData,
    /// and the player info is built from a UserInfo made from the reply plus the reply's friend
    /// list.
    /// </summary>
    private void initData(LoginToWZLZServerResult data)
    {
        _accountData = new GameData();

        UserInfo userInfo = new UserInfo();
        userInfo.Id = data.UserId;
        userInfo.Name = data.UserName;
        userInfo.AvatarType = (AvatarType)data.AvatarType;
        userInfo.AvatarData = data.AvatarData;
        userInfo.LastStageId = (int)data.LastStageId;
        userInfo.Platform = _SNSplatform;


        _playerInfoData = new PlayerInfoData();
        _playerInfoData.Init(userInfo, data.LstFriends);

        _isFirstTimeLogin = data.IsNewUser;
    }
    
    /// <summary>
    /// Updates the local stack first. In Server mode the whole item list is re-serialised and sent,
    /// not just the change. In the other modes cb receives null, so callbacks must accept a null
    /// result.
    /// </summary>
    public void AddGameItem(WZLZGameItemType item, int count = 1, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.AddGameItem(item, count);


        if (_dataStorageType == DataStorageType.Server)
        {
            string jsonData = _accountData.GameItemToJsonString();
            WZLZServer.SharedServer().SetGameItem(jsonData, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }

    }

    /// <summary>
    /// A count of zero or less returns at once, without calling cb.
    /// </summary>
    public void MinusGameItem(WZLZGameItemType item, int count = 1, RestfulDelegate<IRestfulResult> cb = null)
    {
        if (count <= 0)
        {
            return;
        }

        _accountData.MinusGameItem(item, count);


        if (_dataStorageType == DataStorageType.Server)
        {
            string jsonData = _accountData.GameItemToJsonString();
            WZLZServer.SharedServer().SetGameItem(jsonData, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }

    }

    public List<WZLZItemData> GetGameItemList()
    {
        return _accountData.GetGameItemList();
    }

    public bool CanAddNewItem()
    {
        return true;
    }

    /// <summary>
    /// Gold and Gem are not looked up here and report 0. Other types return the count of the first
    /// matching entry, or 0 when there is none.
    /// </summary>
    public uint GetItemCount(WZLZGameItemType typeID)
    {
        uint num = 0;
        if (typeID == WZLZGameItemType.Gold)
        {
        }
        else if (typeID == WZLZGameItemType.Gem)
        {
        }
        else
        {
            List<WZLZItemData> lst = GetGameItemList();
            foreach (WZLZItemData item in lst)
            {
                if (item._type == typeID)
                {
                    num = (uint)item._count;
                    break;
                }
            }
        }
        return num;
    }

    public void DiscardItem(WZLZGameItemType itemID, int count)
    {
        uint num = GetItemCount(itemID);
        if (count > num)
        {
            count = (int)num;
        }

    }

    /// <summary>
    /// Tool types map onto consecutive item types starting at Bomb1, so a tool type with value 2
    /// reads the count of Bomb1 + 2.
    /// </summary>
    public int GetToolNum(GameToolBase.ToolType toolType)
    {
        WZLZGameItemType id = WZLZGameItemType.Bomb1 + (int)toolType;

        return (int)GetItemCount(id);
    }
    #endregion

    #region 无尽模式数据
    public void AddEndlessRecord(int score)
    {
    }
    public List<int> GetEndlessRecord()
    {
        return _accountData.GetEndlessRecord();
    }
    #endregion


    #region 研究室物品
    /// <summary>
    /// 添加一个工具条目
    /// </summary>
    public void AddResearchItem(ResearchLabItemStruct item, RestfulDelegate<IRestfulResult> cb = null)
    {
        // Follows the same local-then-server pattern as items, but the research lab list is sent
        // as its own JSON payload.
        _accountData.AddResearchItem(item);

        if (_dataStorageType == DataStorageType.Server)
        {
            string researchLabData = _accountData.ResearchItemToJsonString();
            WZLZServer.SharedServer().SetResearchLabItem(researchLabData, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }

    }

    /// <summary>
    /// Removes the entry by tool id, then in Server mode sends the whole research list.
    /// </summary>
    public void RemoveResearchItem(int toolID, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.RemoveResearchItem(toolID);

        if (_dataStorageType == DataStorageType.Server)
        {
            string researchLabData = _accountData.ResearchItemToJsonString();
            WZLZServer.SharedServer().SetResearchLabItem(researchLabData, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    /// <summary>
    /// 得到工具条目的集合
    /// </summary>
    public List<ResearchLabItemStruct> GetResearchItemList()
    {
        return _accountData.GetResearchItemList();
    }
    #endregion

    #region 成就
    /// <summary>
    /// Achievement changes only touch account data; nothing is pushed to the server here, and
    /// SaveAchievementsData is a separate call.
    /// </summary>
    public void AddAchievementProgress(int type, int count)
    {
        _accountData.AddAchievementProgress(type, count);
    }
    public void SetAchievementProgress(int type, int count)
    {
        _accountData.SetAchievementProgress(type, count);
    }
    public void SetAchievementLevel(int type, int level)
    {
        _accountData.SetAchievementLevel(type, level);
    }
    public List<AchievementItemStruct> GetAchievementItemList()
    {
        return _accountData.GetAchievementItemList();
    }
    public void SaveAchievementsData()
    {
        _accountData.SaveAchievementsData();
    }
    #endregion

    /// <summary>
    /// Because the value is written to PlayerPrefs, the next Init also starts in this mode.
    /// </summary>
    public void SetStorageType(DataStorageType type)
    {
        _dataStorageType = type;

        PlayerPrefs.SetInt(WZLZDefine.KeyLastDataType, (int)_dataStorageType);
    }

    #region 公告
    /// <summary>
    /// Unlike the mutators, announcements are also fetched in ForceServer mode; in any other mode
    /// cb gets null.
    /// </summary>
    public void GetAnnouncement(RestfulDelegate<Announcement> cb = null)
    {
        if (_dataStorageType == DataStorageType.Server || _dataStorageType == DataStorageType.ForceServer)
        {
            WZLZServer.SharedServer().GetAnnouncement(cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
        return;
    }
    #endregion 公告

    #region 充值
    /// <summary>
    /// A charge is reported to the server only in Server mode; otherwise cb gets null and nothing
    /// is recorded locally.
    /// </summary>
    public void AddCharge(int productId, RestfulDelegate<IRestfulResult> cb = null)
    {
        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().AddCharge(productId, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }


        return;
    }
    #endregion

    #region Player
    public bool IsFirstTimeLogin()
    {
        return _isFirstTimeLogin;
    }

    /// <summary>
    /// The local player info changes first; in Server mode the name, avatar data and avatar type
    /// are also sent to the server.
    /// </summary>
    public void SetPlayerInfo(string name, AvatarType type, string avatarData, RestfulDelegate<IRestfulResult> cb = null)
    {
        _playerInfoData.SetPlayerName(name);
        _playerInfoData.SetPlayerAvatar(type, avatarData);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().SetAccountInfo(name, avatarData, (int)type, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }

    }

    /// <summary>
    /// 判断是否已经绑定过微博
    /// </summary>
    public bool HasAlreadyWeiboLogin()
    {
        // Whether Weibo is bound depends only on a non-empty Weibo ID saved in PlayerPrefs, not on
        // the in-memory Weibo fields.
        string strUId = PlayerPrefs.GetString(WZLZDefine.KeyWeiboID, string.Empty);
        if (strUId == string.Empty)
        {
            return false;
        }

        return true;
    }

    

    /// <summary>
    /// Works before initialisation. If no player info is loaded it parses the saved JSON and reads
    /// its "player" object; a missing string or a parse failure returns null, and a failure logs
    /// both the error and the raw string.
    /// </summary>
    public UserInfo GetUserInfo()
    {
        if (_playerInfoData == null)
        {
            string strPlayerInfo = PlayerPrefs.GetString(WZLZDefine.KeyPlayerInfoData, string.Empty);
            if (strPlayerInfo == string.Empty)
            {
                return null;
            }

            try
            {
                Debug.Log("GameDataManager.GetUserInfo(): " + strPlayerInfo);
                Hashtable dataHashtable = MiniJsonExtensions.hashtableFromJson(strPlayerInfo);
                UserInfo info = PlayerInfoData.HashtableToUserInfo((Hashtable)dataHashtable["player"]);
                return info;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                Debug.Log(strPlayerInfo);
            }
        }
        else
        {
            return _playerInfoData.GetMainPlayerInfo();
        }
        
        return null;
    }

    /// <summary>
    /// Writes only to PlayerPrefs; the in-memory Weibo fields that the GetBindingWeibo accessors
    /// return are not updated.
    /// </summary>
    public void SaveWeiboInfo(string id, string name, string avatar)
    {
        PlayerPrefs.SetString(WZLZDefine.KeyWeiboID, id);
        PlayerPrefs.SetString(WZLZDefine.KeyWeiboName, name);
        PlayerPrefs.SetString(WZLZDefine.KeyWeiboAvatar, avatar);
    }

    /// <summary>
    /// Adds a multicast subscriber; remove it with the matching method and the same delegate
    /// instance.
    /// </summary>
    public void AddExpChangeDelegate(Action func)
    {
        OnExpChange += func;
    }

    public void RemoveExpChangeDelegate(Action func)
    {
        OnExpChange -= func;
    }

    public void AddLevelChangeDelegate(Action func)
    {
        OnLevelChange += func;
    }

    public void RemoveLevelChangeDelegate(Action func)
    {
        OnLevelChange -= func;
    }
    #endregion

    /// <summary>
    /// Advances only the local account; nothing is pushed to the server.
    /// </summary>
    public void SetLastStageIdPlusOne()
    {
        _accountData.SetLastStageIdPlusOne();
    }

    #region Account Data

    /// <summary>
    /// Loads from PlayerPrefs on first use, so callers can get account data before Init has run.
    /// </summary>
    public GameData GetAccountData()
    {
        if (_accountData == null)
        {
            _accountData = new GameData().InitFromPlayerPrefs();
        }

        return _accountData;
    }
    #endregion

    #region ConsumeStamina & SetStamina & AddStamina
    /// <summary>
    /// Deducts only when enough stamina is held. With 5 held, consuming 3 sets 2 and adds 3 to the
    /// stamina-cost achievement; consuming 6 only logs, and cb is never called.
    /// </summary>
    public void ConsumeStamina(uint num, RestfulDelegate<IRestfulResult> cb = null)
    {
        uint currentNum = GetStamina();
        if (currentNum >= num)
        {
            currentNum -= num;
            SetStamina(currentNum, cb);
            AchievementManager.Instance().AddCostStaminaProgress((int)num);
        }
        else
        {
            Debug.Log("Cant consume Stamina, current: " + currentNum + ", consume: " + num);
        }
    }

    /// <summary>
    /// Unless throughLimit is set, the sum is capped at the maximum. With a maximum of 30 and 28
    /// held, adding 5 gives 33, which is capped to 30. With throughLimit the total may exceed the
    /// maximum.
    /// </summary>
    public void AddStamina(uint num, RestfulDelegate<IRestfulResult> cb = null, bool throughLimit = false)
    {
        uint maxNum = GetMaxStamina();
        uint currentNum = GetStamina();
        currentNum += num;
        if (!throughLimit)
        {
            currentNum = currentNum > maxNum ? maxNum : currentNum;
        }
        SetStamina(currentNum, cb);
    }

    /// <summary>
    /// Holds the callback from the most recent SetStamina call.
    /// </summary>
    RestfulDelegate<IRestfulResult> cbSetStamina = null;
    public void SetStamina(uint num, RestfulDelegate<IRestfulResult> cb = null)
    {
        cbSetStamina = cb;

        // When WZLZDataManager reports stamina as complete, the current tick count goes to
        // SetLastStaminaTime before the new value is applied.
        if (WZLZDataManager.Instance().IsStaminaComplete())
        {
            Instance().SetLastStaminaTime(System.DateTime.Now.Ticks);
        }
        GuideManager sharedGuidemanager = GuideManager.SharedGuideManager();

        // While a guide is running, is not closed and has temporary data, stamina lives in the
        // guide's data. The value is written there, cb gets null, and neither the account nor the
        // server changes.
        if (sharedGuidemanager.HasGuideRunning() && !sharedGuidemanager._playMapController._isCloseguide && sharedGuidemanager._temporaryrData != null)
        {
            sharedGuidemanager._temporaryrData.stamina = (int)num;
            if (cbSetStamina != null)
            {
                cbSetStamina(null);
            }
            return;
        }

        // On the normal path the account changes first, then the server in Server mode; the server
        // call receives cb directly.
        _accountData.SetStamina(num);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().SetStamina(num, cb);
        }
        else
        {
            if (cbSetStamina != null)
            {
                cbSetStamina(null);
            }
        }
    }

    public uint GetMaxStamina()
    {
        return _accountData.GetMaxStamina();
    }

    public uint GetStamina()
    {
        uint num = 0;
        GuideManager sharedGuidemanager = GuideManager.SharedGuideManager();

        // Uses the same guide condition as SetStamina, so reads come from the same store the
        // writes went to.
        if (sharedGuidemanager.HasGuideRunning() && !sharedGuidemanager._playMapController._isCloseguide && sharedGuidemanager._temporaryrData != null)
        {
            return (uint)sharedGuidemanager._temporaryrData.stamina;
        }
        num = _accountData.GetStamina();
        return num;
    }

    public void SetLastStaminaTime(long time, RestfulDelegate<IRestfulResult> cb = null)
    {
    }
    #endregion

    #region Stage
    
    /// <summary>
    /// Advances the last stage id before storing the record; in Server mode the server's
    /// CompleteNewStage receives only the record.
    /// </summary>
    public void CompleteNewStage(WZLZStageRecord rec, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.SetLastStageIdPlusOne();
        _accountData.SetStageRecord(rec);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().CompleteNewStage(rec, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    /// <summary>
    /// Stores the record without advancing the last stage id, but reports through the same server
    /// CompleteNewStage call.
    /// </summary>
    public void CompleteBranchStage(WZLZStageRecord rec, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.SetStageRecord(rec);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().CompleteNewStage(rec, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    /// <summary>
    /// Stores a record without advancing progress; the server call here is SetStageData.
    /// </summary>
    public void SetStageRecord(WZLZStageRecord rec, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.SetStageRecord(rec);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().SetStageData(rec, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    public int GetLastStageId()
    {
        return _accountData.GetLastStageId();
    }

    public WZLZStageRecord GetStageRecord(int stageId)
    {
        return _accountData.GetStageRecord(stageId);
    }

    /// <summary>
    /// The id is cast to uint for the server call.
    /// </summary>
    public void SetLastStageId(int id, RestfulDelegate<IRestfulResult> cb = null)
    {
        _accountData.SetLastStageId(id);

        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().SetLastStageId((uint)id, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    /// <summary>
    /// 已获得的星星数
    /// </summary>
    public int GetStarCount()
    {
        return _accountData.GetStarCount();
    }

    /// <summary>
    /// 得到已经获得的七彩球
    /// </summary>
    public int GetRainbowCount()
    {
        return _accountData.GetRainbowCount();
    }

    /// <summary>
    /// 得到已经获得的飞翼数量
    /// </summary>
    public int GetWingCount()
    {
        return _accountData.GetWingCount();
    }

    #endregion

    #region Stage Log

    /// <summary>
    /// Logs the stage log's fields, then sends the log only in Server mode; nothing is kept
    /// locally.
    /// </summary>
    public void SetStageLog(WZLZStageLog log, RestfulDelegate<IRestfulResult> cb = null)
    {
        Debug.Log("<SetStageLog>" + "StageID:" + log.stageid + "   Difficulty:" + log.difficulty + "   stepCount" +
                            log.stepNumber + "   Begin:" + log.beginTime + "   End:" + log.endTime + "   EmptyTiles:" + log.leftNumber + "   Status:" + log.status);
        if (_dataStorageType == DataStorageType.Server)
        {
            WZLZServer.SharedServer().SetStageLog(log, cb);
        }
        else
        {
            if (cb != null)
            {
                cb(null);
            }
        }
    }


    #endregion


}
