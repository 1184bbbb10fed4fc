/*
 * Wraps the game server's HTTP endpoints in a single Unity component that callers reach through
 * sharedRestfulApiManager. Each public API method takes a URL constant from ApiDefine and builds
 * its request in one of two ways. GET calls append query parameters to the URL, and POST calls
 * turn a Hashtable into a JSON body through the MiniJSON toJson extension. Every request then goes
 * through CallGetApi, CallPostApi or their V2 variants, which start a coroutine around Unity's WWW
 * class. Results come back on a later frame, either through the success callback or through the
 * RestfulApiErrorHandler, which is given an error type, the code -1, the URL, a payload or error
 * string, the callback and the HTTP verb. The only shared state is the cached instance and the
 * server host string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static MiniJSON;
using KGFUtils.Settings;
using NorvaLin;
using commonCallbackString = NorvaLin.NORDETIATools.commonCallbackString;
using commonCallbackBytes = NorvaLin.NORDETIATools.commonCallbackBytes;

/// <summary>
/// RESTfull client program of game.
/// </summary>
public class WZLZRestfulApiManager : MonoBehaviour
{

    /// <summary>
    /// Cached manager instance, filled lazily by sharedRestfulApiManager. It is public and
    /// writable, so other code can replace or clear it, and the next lookup then resolves the
    /// instance again.
    /// </summary>
    public static WZLZRestfulApiManager mInst = null;

    /// <summary>
    /// Returns the manager, resolving it in up to two steps. It first reuses any
    /// WZLZRestfulApiManager already present in the loaded scenes, and only creates a new
    /// GameObject when none is found.
    /// </summary>
    public static WZLZRestfulApiManager sharedRestfulApiManager()
    {
        // Unity's overloaded == also reports a destroyed object as null, so a cached manager that
        // was destroyed (for example with its scene) is looked up or recreated here instead of
        // being returned.
        if (mInst == null)
        {
            // FindObjectOfType only returns an active loaded object, so a manager placed in the
            // scene by hand takes priority over creating one.
            mInst = FindObjectOfType(typeof(WZLZRestfulApiManager)) as WZLZRestfulApiManager;

            if (mInst == null)
            {
                // The new GameObject is not passed to DontDestroyOnLoad here, so its lifetime
                // follows the scene unless other code changes that.
                GameObject obj = new GameObject("RestfulAPIManager");
                mInst = obj.AddComponent<WZLZRestfulApiManager>();
                
            }
        }
        // The callers of the request methods rely on this being a live component, because every
        // request runs as a coroutine on it.
        return mInst;
    }

    /// <summary>
    /// Server host string, written only through setServerUri.
    /// </summary>
    private string ServerURI = "203.0.113.10";

    public void setServerUri(string strUri)
    {
        // Logs the new value before storing it. No validation is done, so null or empty strings
        // are accepted as they are.
        Debug.Log("RestfulManager set server uri: " + strUri);
        this.ServerURI = strUri;
    }


    /// <summary>
    /// 获取关卡文件
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    public void GetStageJsonContent(string filename, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // 地址
        string url = ApiDefine.StageConfigUrl;
        // The filename is concatenated directly onto the base URL with no separator or escaping. A
        // base ending in "/" with filename "stage_1.json" gives base + "stage_1.json", so the
        // caller must supply any path piece the base does not end with.
        url += filename;

        // api
        CallGetApi(url, cb, cbErrorHandler);
    }

    /// <summary>
    /// 登录接口
    /// </summary>
    /// <param name="bindingName"></param>
    /// <param name="bindingType"></param>
    /// <param name="bindingId"></param>
    /// <param name="avatarType"></param>
    /// <param name="avatar"></param>
    /// <param name="lstFriends"></param>
    /// <param name="deviceId"></param>
    /// <param name="deviceName"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void Login(string bindingName, int bindingType, string bindingId, int avatarType, string avatar, 
                               string lstFriends, string deviceId, string deviceName, 
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Login sends no token field, unlike most POST methods below. The account is identified by
        // the binding fields and the device fields instead.
        string url = ApiDefine.LoginUrl;

        // post数据
        Hashtable data = new Hashtable();
        // Hashtable.Add throws on a repeated key, so each key appears once per request. Values may
        // be null, because Hashtable accepts null values.
        data.Add("bindingName", bindingName);
        // The int parameters are stored as boxed ints rather than strings, so their type in the
        // JSON comes from the value, not from a conversion here.
        data.Add("bindingType", bindingType);
        data.Add("bindingId", bindingId);
        data.Add("deviceId", deviceId);
        data.Add("deviceName", deviceName);
        data.Add("avatarType", avatarType);
        data.Add("avatar", avatar);
        // lstFriends is already a string, so any list of friends must be serialized by the caller
        // before it is passed in.
        data.Add("lstFriends", lstFriends);
        // Turns the table into the request body string that CallPostApi encodes as UTF-8.
        string json = data.toJson();
        
        // api
        CallPostApi(url, json, cb, cbErrorHandle);

    }


    /// <summary>
    /// 绑定信息
    /// </summary>
    /// <param name="token"></param>
    /// <param name="bindingType"></param>
    /// <param name="bindingId"></param>
    /// <param name="bindingName"></param>
    /// <param name="avatarType"></param>
    /// <param name="avatar"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void BindingSNS(string token, int bindingType, string bindingId, string bindingName,
                           int avatarType, string avatar,
                           commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Binding uses Add for the token, so a null token stays null in the table, whereas most
        // later methods swap null for an empty string.
        string url = ApiDefine.UrlBindingUrl;

        //POST数据
        Hashtable data = new Hashtable();
        data.Add("token", token);
        data.Add("bindingId", bindingId);
        data.Add("bindingName", bindingName);
        data.Add("bindingType", bindingType);
        data.Add("avatar", avatar);
        data.Add("avatarType", avatarType);

        string json = data.toJson();

        // api
        CallPostApi(url, json, cb, cbErrorHandle);
    }


    /// <summary>
    /// 设置封面
    /// </summary>
    /// <param name="token"></param>
    /// <param name="bindingId"></param>
    /// <param name="bindingType"></param>
    /// <param name="bindingName"></param>
    /// <param name="coverData"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetCoverData(string token, string bindingId, int bindingType, string bindingName, int coverData,
                                commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Same binding fields as BindingSNS plus a numeric coverData, all posted in one JSON body.
        string url = ApiDefine.UrlSetCoverData;

        //POST数据
        Hashtable data = new Hashtable();
        data.Add("token", token);
        data.Add("bindingId", bindingId);
        data.Add("bindingType", bindingType);
        data.Add("bindingName", bindingName);
        data.Add("coverData", coverData);

        string json = data.toJson();

        // api
        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 装备皮肤
    /// </summary>
    /// <param name="token"></param>
    /// <param name="skinId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetSkin(string token, int skinId, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetSkin;

        //POST数据
        Hashtable data = new Hashtable();
        data.Add("token", token);
        // The chosen skin id travels under the key crtSkin, not skinId.
        data.Add("crtSkin", skinId);
        // hasSkin is always sent as an empty string; only crtSkin carries the caller's value.
        data.Add("hasSkin", string.Empty);

        string json = data.toJson();

        // api
        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 设置账号信息
    /// </summary>
    /// <param name="token"></param>
    /// <param name="username"></param>
    /// <param name="avatar"></param>
    /// <param name="avatarType"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetAccountInfo(string token, string username, string avatar, int avatarType,
                                commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Posts token, username, avatar and avatarType together, so all four fields are sent even
        // when only one of them changes.
        string url = ApiDefine.UrlSetAccontInfo;

        Hashtable data = new Hashtable();
        data.Add("token", token);
        data.Add("username", username);
        data.Add("avatar", avatar);
        data.Add("avatarType", avatarType);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 同步数据
    /// </summary>
    /// <param name="jsonStr"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SyncToServer(string jsonStr, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSyncToServer;

        Hashtable data = new Hashtable();
        // The caller's JSON is nested as a string value under a single key. Passing {"a":1} yields
        // a body shaped like {"json":"{\"a\":1}"}, with the inner quotes escaped by the
        // serializer.
        data.Add("json", jsonStr);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }


    /// <summary>
    /// 获取公会数据
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetGuildData(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetGuildData;
        // GET methods put the token in the query string by plain concatenation. Token "abc" gives
        // url + "?token=abc", and a null token yields "?token=", because C# concatenation treats
        // null as empty. The base URL must not already contain a '?'.
        string data = "?token=" + token;

        CallGetApi(url+data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 设置工会数据
    /// </summary>
    /// <param name="token"></param>
    /// <param name="guildId"></param>
    /// <param name="inGuild"></param>
    /// <param name="allGameData"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetGuildData(string token, int guildId, string inGuild, string allGameData, commonCallbackString cb, 
        RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetGuildData;
        Hashtable data = new Hashtable();
        // The indexer with a null fallback makes the token key always present with a string value:
        // null becomes "" rather than a null entry.
        data["token"] = (token == null) ? string.Empty : token;
        // inGuild and allGameData are pre-serialized strings passed through unchanged, while
        // guildId stays numeric.
        data.Add("inGuild", inGuild);
        data.Add("guildId", guildId);
        data.Add("allGameData", allGameData);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    #region Mail
    /// <summary>
    /// 获取Mail列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetMailList(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetMailList;
        // Same token-only query pattern as GetGuildData. The mail list arrives as the raw response
        // string in cb, for the caller to parse.
        string data = "?token="+token;
        CallGetApi(url+data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 更新邮件状态
    /// </summary>
    /// <param name="token"></param>
    /// <param name="id"></param>
    /// <param name="status"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void UpdateMailStatus(string token, int id, int status, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlUpdateMailStatus;

        Hashtable data = new Hashtable();
        // The mail entry is addressed by id, and status is sent as a bare int whose meaning the
        // server defines.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("id", id);
        data.Add("status", status);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region 采集
    /// <summary>
    /// Fetches the last collect time with a token-only GET. Its counterpart SetPlayerLastColletTime
    /// writes the value back as a string.
    /// </summary>
    public void GetLastCollectTime(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetLastCollectTime;
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }
    #endregion

    /// <summary>
    /// 新游戏玩家设置
    /// </summary>
    /// <param name="playerid"></param>
    /// <param name="gem"></param>
    /// <param name="gold"></param>
    /// <param name="stamina"></param>
    /// <param name="staminaMax"></param>
    /// <param name="consumeStaminaTime"></param>
    /// <param name="lastStageId"></param>
    /// <param name="mapSize"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void AddNewGameData(int playerid, int gem, int gold, int stamina, int staminaMax, int consumeStaminaTime, 
        int lastStageId, string mapSize, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Identifies the player by playerid with no token, and posts to the same
        // UrlResetNewGameData constant that ResetGameData uses. The two calls differ only in body
        // fields.
        string url = ApiDefine.UrlResetNewGameData;

        Hashtable data = new Hashtable();
        data.Add("playerid", playerid);
        data.Add("gem", gem);
        data.Add("gold", gold);
        data.Add("stamina", stamina);
        data.Add("staminaMax", staminaMax);
        data.Add("consumeStaminaTime", consumeStaminaTime);
        data.Add("lastStageId", lastStageId);
        // mapSize is passed as an already formatted string, not as separate dimensions.
        data.Add("mapSize", mapSize);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    #region Stamina
    /// <summary>
    /// 设置游戏玩家体力
    /// </summary>
    /// <param name="token"></param>
    /// <param name="stamina"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerStamina(string token, int stamina, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetPlayerStamina;

        Hashtable data = new Hashtable();
        // Sets the stamina value as given. Nothing here checks it against staminaMax or zero, so
        // negative or large values are sent unchanged.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("stamina", stamina);
        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region 金币
    /// <summary>
    /// 设置游戏玩家钱
    /// </summary>
    /// <param name="token"></param>
    /// <param name="gold"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerGold(string token, int gold, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetGold;

        Hashtable data = new Hashtable();
        // Sends an absolute gold amount in one POST, with the same null-token fallback as the
        // other setters.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("gold", gold);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region BuyFrozenTime
    /// <summary>
    /// 购买体力
    /// </summary>
    /// <param name="token"></param>
    /// <param name="stamina"></param>
    /// <param name="gem"></param>
    /// <param name="itemId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void BuyStamina(string token, int stamina, int gem, int itemId, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlBuyStamina;

        Hashtable data = new Hashtable();
        // Stamina gained, gems spent and the item id go in one request, so the server receives the
        // whole purchase together rather than as separate updates.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("stamina", stamina);
        data.Add("gem", gem);
        data.Add("itemId", itemId);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region ConsumeStamina
    /// <summary>
    /// 消耗体力
    /// </summary>
    /// <param name="token"></param>
    /// <param name="stamina"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void ConsumeStamina(string token, int stamina, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlConsumeStamina;

        Hashtable data = new Hashtable();
        // The stamina amount is posted as given; no local balance is read or changed here.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("stamina", stamina);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region SetStaminaFull
    /// <summary>
    /// 体力回复满
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetStaminaFull(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetStaminaFull;

        Hashtable data = new Hashtable();
        // The body holds only the token, so with token "abc" the request is {"token":"abc"}.
        data["token"] = (token == null) ? string.Empty : token;

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region UGem
    /// <summary>
    /// 设置游戏玩家钻石
    /// </summary>
    /// <param name="token"></param>
    /// <param name="gem"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerGem(string token, int gem, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetPlayerGem;

        Hashtable data = new Hashtable();
        // Posts an absolute gem count, built like SetPlayerGold.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("gem", gem);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region UGameItem
    /// <summary>
    /// 设置游戏玩家道具
    /// </summary>
    /// <param name="token"></param>
    /// <param name="gameItem"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerGameItem(string token, string gameItem, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetPlayerGameItem;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // gameItem is an opaque string forwarded as is; its inner format is up to the caller and
        // server.
        data.Add("gameItem", gameItem);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region ULastCollectTime
    /// <summary>
    /// 设置游戏玩家上次采集时间
    /// </summary>
    /// <param name="token"></param>
    /// <param name="lastCollectTime"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerLastColletTime(string token, long lastCollectTime, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetPlayerLastCollectTime;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The long is sent as its decimal string rather than as a number: 1700000000000 becomes
        // "1700000000000".
        data.Add("lastCollectTime", lastCollectTime.ToString());

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region ULastStageId
    /// <summary>
    /// 设置游戏玩家上次通关关卡
    /// </summary>
    /// <param name="token"></param>
    /// <param name="lastStageId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetPlayerLastStageId(string token, int lastStageId, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetPlayerLastStageId;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // Stores the given stage id with no comparison against any earlier value.
        data.Add("lastStageId", lastStageId);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region USetResearchLabItem
    /// <summary>
    /// 设置游戏玩家实验室
    /// </summary>
    /// <param name="token"></param>
    /// <param name="strResearchLab"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetResearchLabItem(string token, string strResearchLab, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetResearchLabItem;

        Hashtable data = new Hashtable();
        // The key sent is researchLabItem, while the parameter is named strResearchLab.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("researchLabItem", strResearchLab);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    /// <summary>
    /// 重置游戏数据
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void ResetGameData(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Posts only the token, to the same URL constant as AddNewGameData.
        string url = ApiDefine.UrlResetNewGameData;
        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #region Achievement
    /// <summary>
    /// 成就列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="achievement"></param>
    /// <param name="gold"></param>
    /// <param name="gem"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetAchievement(string token, string achievement, int gold, int gem, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetAchievement;

        Hashtable data = new Hashtable();
        // The achievement string and its gold and gem amounts go together in one body.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("achievement", achievement);
        data.Add("gold", gold);
        data.Add("gem", gem);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region Friend
    /// <summary>
    /// 发送加好友请求
    /// </summary>
    /// <param name="token"></param>
    /// <param name="requestId"></param>
    /// <param name="reason"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SendAddFriendRequest(string token, int requestId, string reason,
                                     commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSendFriendRequest;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The target player goes under requestId, and the free-text reason is passed through
        // unchanged, null included.
        data.Add("requestId", requestId);
        data.Add("reason", reason);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 接受好友申请
    /// </summary>
    /// <param name="token"></param>
    /// <param name="id"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void ApproveFriendRequest(string token, int id, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlApproveFriendRequest;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // Approve and decline share the same body shape, {"token":..., "id":...}, and differ only
        // in the URL constant.
        data.Add("id", id);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 拒绝好友申请
    /// </summary>
    /// <param name="token"></param>
    /// <param name="id"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void DeclineFriendRequest(string token, int id, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlDeclineAddFriendRequest;

        Hashtable data = new Hashtable();
        // Same body as ApproveFriendRequest, posted to the decline URL.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("id", id);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetFriendList(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetFriendList;
        // Token-only GET; the friend list arrives as the raw response string.
        string data = "?token="+token;
        CallGetApi(url+data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友申请列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetFriendRequestList(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetFriendRequestList;

        // Lists requests addressed to this player, while GetMyFriendRequestList uses a separate
        // URL constant with the same query shape.
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取自己要求的好友列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetMyFriendRequestList(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetMyFriendRequestList;
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 删除好友
    /// </summary>
    /// <param name="token"></param>
    /// <param name="friendid"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void RemoveFriend(string token, int friendid, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlRemoveFriend;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The friend is addressed under the lowercase key friendid.
        data.Add("friendid", friendid);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友邮件
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetFriendsMailList(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetFriendMailList;
        // Token-only GET, built like GetMailList but against the friend mail URL.
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 发送体力
    /// </summary>
    /// <param name="token"></param>
    /// <param name="friendId"></param>
    /// <param name="stamina"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SendStamina(string token, int friendId, int stamina, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSendFriendStamina;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The parameter friendId is sent under the lowercase key friendid, matching RemoveFriend.
        data.Add("friendid", friendId);
        data.Add("stamina", stamina);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 根据ID搜索玩家
    /// </summary>
    /// <param name="id"></param>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SearchAccountById(int id, string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSearchAccountById;
        // Here the id comes first in the query: id 7 and token "abc" give "?id=7&token=abc". The
        // int is formatted by concatenation.
        string data = "?id=" + id + "&token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
   }

    /// <summary>
    /// 领取好友赠送
    /// </summary>
    /// <param name="token"></param>
    /// <param name="id"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void RecieveFriendStamina(string token, int id, 
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlRecieveFriendStamina;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // Claims one gift, identified by id, in a single POST.
        data.Add("id", id);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
   }

    /// <summary>
    /// 领取所有好友赠送
    /// </summary>
    /// <param name="token"></param>
    /// <param name="listId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void RecieveAllStamina(string token, string listId, 
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlReceiveAllStamina;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // listId is one pre-built string holding several ids. It is forwarded unchanged, so its
        // separator format must match what the server parses.
        data.Add("listId", listId);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 接受所有好友请求
    /// </summary>
    /// <param name="token"></param>
    /// <param name="listId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void ApproveAllRequest(string token, string listId,
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlApproveAllRequest;

        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // Same listId convention as RecieveAllStamina, applied to pending friend requests.
        data.Add("listId", listId);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友推荐列表
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetRandomFriends(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetRandomFriends;
        // Token-only GET; the server decides how many and which players are suggested.
        string data = "?token="+token;
        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 发送添加好友请求
    /// </summary>
    /// <param name="token"></param>
    /// <param name="lid"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SendMultiRequests(string token, string lid, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSendMultiRequests;
        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The lid parameter goes out under the key listPlayerid, as a single string carrying many
        // player ids.
        data.Add("listPlayerid", lid);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
 
    }
    #endregion

    #region Stage
    /// <summary>
    /// 获取某个关卡数据
    /// </summary>
    /// <param name="token"></param>
    /// <param name="stageid"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetStageData(string token, int stageid, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetStageData;
        // Token first, then stage: token "abc" and stage 12 give "?token=abc&stageid=12", with a
        // lowercase stageid key.
        string data = "?token="+token+"&stageid="+stageid;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取全部关卡数据
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetAllStageData(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetAllStageData;
        string data = "?token=" + token;
        // Same token-only query as the other list calls; all stages come back in one response.
        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 添加新通关关卡
    /// </summary>
    /// <param name="stageid"></param>
    /// <param name="token"></param>
    /// <param name="star"></param>
    /// <param name="bestScore"></param>
    /// <param name="hard"></param>
    /// <param name="superStar"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void AddNewStageData(int stageid, string token, int star, int bestScore, bool hard, bool superStar,
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlAddNewStageData;
        Hashtable data = new Hashtable();
        data.Add("stageid", stageid);
        // The token is set through the indexer after stageid was added with Add. Both write
        // distinct keys, so the order of these lines has no effect on the body.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("star", star);
        data.Add("bestScore", bestScore);
        // hard and superStar are stored as bools, so they appear as JSON booleans rather than 0 or
        // 1.
        data.Add("hard", hard);
        data.Add("superStar", superStar);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 修改关卡成绩
    /// </summary>
    /// <param name="stageid"></param>
    /// <param name="token"></param>
    /// <param name="star"></param>
    /// <param name="bestScore"></param>
    /// <param name="hard"></param>
    /// <param name="superStar"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetStageData(int stageid, string token, int star, int bestScore, bool hard, bool superStar,
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Same body as AddNewStageData; only the URL constant differs, and the server decides
        // whether a record is created or updated.
        string url = ApiDefine.UrlUpdateStageData;
        Hashtable data = new Hashtable();
        data.Add("stageid", stageid);
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("star", star);
        data.Add("bestScore", bestScore);
        data.Add("hard", hard);
        data.Add("superStar", superStar);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 保存关卡玩家日志
    /// </summary>
    /// <param name="token"></param>
    /// <param name="stageid"></param>
    /// <param name="type"></param>
    /// <param name="stepNumber"></param>
    /// <param name="beginTime"></param>
    /// <param name="endTime"></param>
    /// <param name="leftNumber"></param>
    /// <param name="status"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SetStageLog(string token, int stageid, int type, int stepNumber, string beginTime, string endTime,
                            int leftNumber, int status,
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSetStageLog;
        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("stageid", stageid);
        data.Add("type", type);
        data.Add("stepNumber", stepNumber);
        // beginTime and endTime are strings, already formatted by the caller; no parsing or
        // time-zone handling happens here.
        data.Add("beginTime", beginTime);
        data.Add("endTime", endTime);
        data.Add("leftNumber", leftNumber);
        // type and status are bare ints whose codes the server interprets.
        data.Add("status", status);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region RankList
    /// <summary>
    /// 获取关卡玩家排名列表
    /// </summary>
    /// <param name="stageid"></param>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetStageRank(int stageid, string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlgetStageRank;
        // Same query shape as GetStageData, against the rank URL.
        string data = "?token="+token+"&stageid="+stageid;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友关卡排名
    /// </summary>
    /// <param name="stageid"></param>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetStageRankWithFriends(int stageid, string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlgetStageRankWithFriends;
        // Identical parameters to GetStageRank; only the endpoint changes, to one restricted to
        // friends.
        string data = "?token=" + token + "&stageid=" + stageid;

        CallGetApi(url + data, cb, cbErrorHandle);
    }
	
	/// <summary>
	/// 设置永恒关卡成绩
	/// </summary>
	/// <param name="token"></param>
	/// <param name="StageId"></param>
	/// <param name="Score"></param>
	/// <param name="cb"></param>
	/// <param name="cbErrorHandle"></param>
	public void SetEndlessStageRecord(string token, int StageId, int Score,
        commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
	{
        string url = ApiDefine.UrlSetEndlessStageRecord;
        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        // The endless-stage calls spell the key stageId with a capital I, unlike stageid in the
        // regular stage calls. Each spelling must match its own endpoint.
        data.Add("stageId", StageId);
        data.Add("score", Score);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
	}

    /// <summary>
    /// 获取排名
    /// </summary>
    /// <param name="token"></param>
    /// <param name="StageId"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetEndlessStageRank(string token, int StageId, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetEndlessRank;

        // Uses stageId in the query as well, consistent with SetEndlessStageRecord.
        string data = "?token="+token+"&stageId="+StageId;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取排行榜
    /// </summary>
    /// <param name="token"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetRank(string token, int start, int end, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetRank;

        // The range bounds are appended as given: token "abc", start 0, end 49 give
        // "?token=abc&start=0&end=49". No check is made that start is not greater than end.
        string data = "?token=" + token + "&start="+start + "&end="+end;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 获取好友排名
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetFriendRank(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        // Builds the same URL as GetFriendList, so both methods issue the identical request.
        string url = ApiDefine.UrlGetFriendList;
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }
    #endregion


    /// <summary>
    /// 检查网路
    /// </summary>
    /// <returns></returns>
    public bool CheckInternetReachability()
    {
        // Only NotReachable counts as offline. Carrier or local-network reachability returns true
        // even if the game server itself cannot be reached.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    #region HTTP Call
    /// <summary>
    /// 调用GET api
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    public void CallGetApi(string url, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // The pre-check fails fast when the device reports no network. In that case no coroutine
        // is started.
        if (!CheckInternetReachability())
        {
            // 没网，回调通知
            if (cbErrorHandler != null)
            {
                // An offline GET reports an empty string in the payload slot, since the data
                // already sits in the URL. The full URL and the success callback are handed to the
                // handler.
                cbErrorHandler(WZLZRestfulApiErrorType.NotReachable, -1, url, string.Empty,  cb, HTTPType.Get);
            }
            // With no error handler, an offline call ends here with neither callback invoked.
            return;
        }

        // StartCoroutine needs this component's GameObject to be active; otherwise the request
        // does not run.
        StartCoroutine(doGet(url, cb, cbErrorHandler));
    }


    /// <summary>
    /// 调用GET api
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    public void CallGetApiV2(string url, commonCallbackBytes cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // Unlike CallGetApi, this skips the reachability check, so an offline device surfaces as
        // an HTTPError from doGetV2 instead of NotReachable.
        StartCoroutine(doGetV2(url, cb, cbErrorHandler));
    }


    /// <summary>
    /// V2 GET接口
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    /// <returns></returns>
    IEnumerator doGetV2(string url, commonCallbackBytes cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // Logs the URL without its query string, so tokens in GET parameters stay out of this log
        // line.
        TTPLogger.Log("doGet: " + stripQuery(url));

        // A WWW built from only a URL performs a GET.
        WWW www = new WWW(url);

        // Yielding the WWW suspends the coroutine until the download finishes; the callbacks then
        // run on Unity's main thread in a later frame.
        yield return www;

        // An error string that is null or empty counts as success.
        if (string.IsNullOrEmpty(www.error))
        {

            TTPLogger.Log("doGet Return: " + www.text);

            // Hands over the raw response bytes, so callers can receive non-text payloads. cb is
            // invoked without a null check, so it must be non-null.
            cb(www.bytes);
        }
        else
        {
            // The error line includes the response text and the stripped URL, so a server error
            // body is visible without exposing the query string.
            Debug.LogError("doGet Error: " + www.error + "||Url:" + stripQuery(url) + "||Text:" + www.text);

            if (cbErrorHandler != null)
            {
                // Passes null in the callback slot rather than the byte callback, and the full
                // URL, query included, in the URL slot.
                cbErrorHandler(WZLZRestfulApiErrorType.HTTPError, -1, url, www.error, null, HTTPType.Get);
            }
        }

    }


    /// <summary>
    /// GET接口
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    /// <returns></returns>
    IEnumerator doGet(string url, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // Same flow as doGetV2, but it delivers the response as text to a string callback.
        TTPLogger.Log("doGet: " + stripQuery(url));
       
        WWW www = new WWW(url);
        
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
           
            TTPLogger.Log("doGet Return: " + www.text);
            string retStr = www.text;
            
            // cb is called directly, so the caller must supply a non-null callback for GET
            // requests.
            cb(retStr);
        }
        else
        {
            Debug.LogError("doGet Error: " + www.error + "||Url:" + stripQuery(url) + "||Text:" + www.text);
            
            if (cbErrorHandler != null)
            {
                // Passes the string callback and the full URL, so the handler receives everything
                // needed to identify the failed request.
                cbErrorHandler(WZLZRestfulApiErrorType.HTTPError, -1, url, www.error, cb, HTTPType.Get);
            }
        }

    }

    /// <summary>
    /// 调用POST api
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    public void CallPostApi(string url, string data, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // The same fail-fast check as CallGetApi, applied before any body is encoded.
        if (!CheckInternetReachability())
        {
            // 没网，回调通知
            if (cbErrorHandler != null)
            {
                // An offline POST puts the JSON body in the slot where CallGetApi passes an empty
                // string, so the handler still has the payload.
                cbErrorHandler(WZLZRestfulApiErrorType.NotReachable, -1, url, data, cb, HTTPType.Post);

            }
            return;
        }

        // Hands the JSON string to doPost, which encodes it as UTF-8 and sends it.
        StartCoroutine(doPost(url, data, cb, cbErrorHandler));
    }

    /// <summary>
    /// v2调用POST api
    /// </summary>
    /// <param name="url"></param>
    /// <param name="bytes"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandler"></param>
    public void CallPostApiV2(string url, byte[] bytes, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // Sends a caller-encoded byte body with no reachability check, so offline failures arrive
        // as HTTPError.
        StartCoroutine(doPostV2(url, bytes, cb, cbErrorHandler));
    }

    IEnumerator doPostV2(string url, byte[] data, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        // Concatenating a byte[] prints its type name, not its contents, so this log line never
        // shows the body. The unstripped URL is logged twice.
        TTPLogger.Log("doPost: " + url + " \npost data: " + data + "\nurl: " + url);

        byte[] byteData = data;

        Dictionary<string, string> dicPostHeader = new Dictionary<string, string>();
        // Both POST paths label the body text/json.
        dicPostHeader["Content-Type"] = "text/json";

        // Supplying a body makes WWW issue a POST, with the given headers attached.
        WWW www = new WWW(url, byteData, dicPostHeader);
        
        yield return www;

        // Success here requires error to be exactly null.
        if (www.error == null)
        {
          
            TTPLogger.Log("doPost Return: " + www.text);

            string retStr = www.text;

            // A null cb is allowed on POST: the response is then logged and dropped.
            if (cb != null)
            {
                cb(retStr);

            }
        }
        else
        {
           
            // Failure is logged at info level with only the error text, with no URL or response
            // body.
            Debug.Log("doPost Error: " + www.error);
            if (cbErrorHandler != null)
            {
                // The handler receives the error text where the offline path passes the JSON body.
                cbErrorHandler(WZLZRestfulApiErrorType.HTTPError, -1, url, www.error, cb, HTTPType.Post);
            }
        }
    }

    /// <summary>
    /// The POST worker used by CallPostApi: it encodes the JSON string, sends it and routes the
    /// outcome to cb or to the error handler.
    /// </summary>
    IEnumerator doPost(string url, string data, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandler = null)
    {
        TTPLogger.Log("doPost: " + url);

        // A default UTF8Encoding writes no byte-order mark, and multi-byte characters such as "é"
        // become two bytes each in the body.
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteData = encoding.GetBytes(data);

        Dictionary<string, string> dicPostHeader = new Dictionary<string, string>();
        // Same header as doPostV2, so both POST variants present their body identically to the
        // server.
        dicPostHeader["Content-Type"] = "text/json";

        // The body bytes plus headers make this a POST, as in doPostV2.
        WWW www = new WWW(url, byteData, dicPostHeader);
        
        yield return www;

        if (www.error == null)
        {
         
            // Logs the response text before handing it on.
            TTPLogger.Log("doPost Return: " + www.text);


            string retStr = www.text;
           
            // As in doPostV2, a missing callback silently ends the request after logging.
            if (cb != null)
            {
                cb(retStr);

            }
        }
        else
        {
            
            Debug.Log("doPost Error: " + www.error);
            if (cbErrorHandler != null)
            {
                // Same error arguments as doPostV2: HTTPError, -1, the URL, the error text and the
                // callback.
                cbErrorHandler(WZLZRestfulApiErrorType.HTTPError, -1, url, www.error, cb, HTTPType.Post);
            }
        }
    }

    /// <summary>
    /// 去掉地址中的参数，避免token写入日志
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private static string stripQuery(string url)
    {
        // Null and empty input is returned unchanged, so logging a missing URL never throws here.
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        // Cuts at the first '?': "/api/mail?token=abc" becomes "/api/mail", and a URL without '?'
        // is returned whole.
        int index = url.IndexOf('?');
        return (index < 0) ? url : url.Substring(0, index);
    }
    #endregion
    #region 消息中心
    /// <summary>
    /// 获取
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetAnnouncement(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetAnnouncement;

        // Token-only GET for announcements; the raw response text goes to cb.
        string data = "?token=" + token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }


    #endregion
    #region 商店
    /// <summary>
    /// 加入购买记录
    /// </summary>
    public void AddCharge(string token, int productId, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlAddCharge;
        Hashtable data = new Hashtable();
        // Records a purchase by product id with the usual null-token fallback.
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("productId", productId);
        // The quantity is always 1; callers cannot send another count.
        data.Add("number", 1);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion

    #region 兑换码
    /// <summary>
    /// Posts a redemption code under the key code with the caller's token. Whether the code is
    /// valid is decided server-side, and the outcome comes back in cb.
    /// </summary>
    public void GiftCode(string token, string giftCode, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGiftCode;
        Hashtable data = new Hashtable();
        data["token"] = (token == null) ? string.Empty : token;
        data.Add("code", giftCode);

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    #endregion
    #region privates
    /// <summary>
    /// 错误处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private Hashtable parseReturnData(string data)
    {
       
        // Parses the response text into a Hashtable with MiniJSON's hashtableFromJson extension.
        Hashtable hashtableFromJson = data.hashtableFromJson();
        
        // The cast requires error to be a string or absent. A missing key reads as null, while a
        // non-string value would throw InvalidCastException.
        string val = (string)hashtableFromJson["error"];
        // A null or empty error marks success: {"error":""} and a body without error both return
        // the parsed table.
        if (val == string.Empty || val == null)
        {
           
            return hashtableFromJson;
        }

        // On {"error":"x"} the whole raw response goes to errorHandler, and the caller gets null
        // instead of a table.
        this.errorHandler(data);

        return null;
    }

    /// <summary>
    /// Only writes the message to the Unity console; it neither throws nor notifies any callback.
    /// </summary>
    private void errorHandler(string err)
    {
        Debug.Log(err);
    }
    #endregion


    #region SignIn
    /// <summary>
    /// 签到信息
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void GetSignInfo(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlGetSignInfo;
        // Same token-only query pattern as the other GET lookups.
        string data = "?token="+token;

        CallGetApi(url + data, cb, cbErrorHandle);
    }

    /// <summary>
    /// 签到领奖
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void SignDays(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlSignDays;

        Hashtable data = new Hashtable();
        // The reward claim carries only the token, so the server decides which day is signed.
        data["token"] = (token == null) ? string.Empty : token;

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }

    /// <summary>
    /// 补签信息
    /// </summary>
    /// <param name="token"></param>
    /// <param name="cb"></param>
    /// <param name="cbErrorHandle"></param>
    public void ResignInfo(string token, commonCallbackString cb, RestfulApiErrorHandler cbErrorHandle = null)
    {
        string url = ApiDefine.UrlResignInfo;

        Hashtable data = new Hashtable();
        // Retrieves make-up sign-in info through a POST with a token-only body rather than a GET
        // query.
        data["token"] = (token == null) ? string.Empty : token;

        string json = data.toJson();

        CallPostApi(url, json, cb, cbErrorHandle);
    }
    #endregion
}
