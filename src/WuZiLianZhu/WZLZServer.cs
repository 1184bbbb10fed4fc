/*
 * Connects the game to its REST backend. Each public request method stores the caller's callback
 * in its own field and forwards the request, with the session token, to the shared
 * WZLZRestfulApiManager. A matching private handler then parses the JSON reply into a result
 * object and calls the stored callback. Login has to come first: cdLoginDone is the only place
 * that sets _token, and every later request sends it. A reply whose code is not 1 goes to
 * ErrorHandlerV3, which logs it and may show a dialog or switch the data manager to offline mode.
 * Several success paths then call checkWhetherSyncToServer, which uploads locally held data while
 * offline and restores online mode once that upload succeeds.
 */
using System.Collections.Generic;
using KGFUtils;
using System;
using static NorvaLin.TTPTools;
using NorvaLin;
using UnityEngine;
using System.Collections;

namespace WuZiLianZhu
{
    /// <summary>
    /// Keeps one pending callback per endpoint, not a queue. If a method is called again before its
    /// reply arrives, the stored delegate is replaced, and both replies go to the latest caller.
    /// Handlers are bound as instance methods, so the instance that sent a request is the one that
    /// reads the stored callback when the reply comes back.
    /// </summary>
    public class WZLZServer
    {
        /// <summary>
        /// Session token from the login reply. It is null until cdLoginDone parses a successful
        /// reply. Every later request sends it, except SyncToServer, which sends only its JSON
        /// payload.
        /// </summary>
        private string _token;
        private WZLZRestfulApiManager _restfulApiMng;
        /// <summary>
        /// Social platform wrapper chosen in SNSInit. While it is null, the SNS* methods return
        /// without calling their callbacks.
        /// </summary>
        private ISocailNetwork _SNSPlatorm;

        /// <summary>
        /// Each _cb field below holds the delegate from the last call to its request method. The
        /// matching private handler reads it when the reply arrives and skips the call when it is
        /// null.
        /// </summary>
        private RestfulDelegate<LoginToWZLZServerResult> _cbLoginDone;
        private RestfulDelegate<IRestfulResult> _cbSetAccountInfo;
        private RestfulDelegate<IRestfulResult> _cbSyncToServer;
        private RestfulDelegate<BindingSNSResult> _cbBindingSNSDone;
        private RestfulDelegate<BasicGameData> _cbSetCoverDataDone;
        private RestfulDelegate<RestfulResult> _cbSetSkinDone;
        private RestfulDelegate<IRestfulResult> _cbSetGuildData;
        private RestfulDelegate<IRestfulResult> _cbSetAchievementDone;
        private RestfulDelegate<MailResult> _cbGetMailListDone;
        private RestfulDelegate<IRestfulResult> _cbUpdateMailStatusDone;
        private RestfulDelegate<IRestfulResult> _cbSetGoldDone;
        private RestfulDelegate<IRestfulResult> _cbSetGem;
        private RestfulDelegate<IRestfulResult> _cbSetStaminaMax;
        private RestfulDelegate<IRestfulResult> _cbSetLastStageId;
        private RestfulDelegate<IRestfulResult> _cbSetLastCollectTime;
        private RestfulDelegate<IRestfulResult> _cbGetLastCollectTime;
        private RestfulDelegate<IRestfulResult> _cbSetGameItem;
        private RestfulDelegate<IRestfulResult> _cbSetResearchLabItem;
        private RestfulDelegate<IRestfulResult> _cbResetGameData;
        private RestfulDelegate<IRestfulResult> _cbSetStamina;
        private RestfulDelegate<IRestfulResult> _cbBuyStamina;
        private RestfulDelegate<IRestfulResult> _cbCosumeStamina;
        private RestfulDelegate<IRestfulResult> _cbSetStaminaFull;
        private RestfulDelegate<IRestfulResult> _cbCompleteNewStage;
        private RestfulDelegate<IRestfulResult> _cbSetStagerRecord;
        private RestfulDelegate<IRestfulStageResult> _cbGetStageInfo;
        private RestfulDelegate<GetFriendResult> _cbGetFriendListDone;
        private RestfulDelegate<IRestfulResult> _cbAddNewFriendRequest;
        private RestfulDelegate<IRestfulResult> _cbSendMultiRequests;
        private RestfulDelegate<GetFriendRequestResult> _cbGetFriendRequestList;
        private RestfulDelegate<IRestfulResult> _cbApproveFriendRequest;
        private RestfulDelegate<IRestfulResult> _cbDeclineFriendRequest;
        private RestfulDelegate<IRestfulResult> _cbRemoveFriend;
        private RestfulDelegate<FriendsMailListResult> _cbGetFriendMailList;
        private RestfulDelegate<IRestfulResult> _cbSendStamina;
        private RestfulDelegate<SearchAccountResult> _cbSearchAccountByID;
        private RestfulDelegate<IRestfulResult> _cbRecieveFriendStamina;
        private RestfulDelegate<IRestfulResult> _cbRecieveAllStamina;
        private RestfulDelegate<IRestfulResult> _cbApproveAllRequest;
        private RestfulDelegate<GetFriendResult> _cbGetRandomFriends;

        /// <summary>
        /// Sign-in and gift-code callbacks. Their handlers check the reply code themselves instead
        /// of going through commonResultHandler.
        /// </summary>
        private RestfulDelegate<RestfulResult> _cbSignDaysDone;
        private RestfulDelegate<RestfulResult> _cbResignInfoDone;
        private RestfulDelegate<SignResult> _cbGetSignInfoDone;
        private RestfulDelegate<GiftCodeResult> _cbGiftCodeDone;

        /// <summary>
        /// Rank callbacks. The two board handlers run the offline sync check; the endless-mode
        /// handlers do not.
        /// </summary>
        private RestfulDelegate<IRestfulRankResult> _cbGetRank;
        private RestfulDelegate<IRestfulRankResult> _cbGetFriendRank;
        private RestfulDelegate<EndlessRankResult> _cbGetEndlessStageRank;
        private RestfulDelegate<SetEndlessScoreResult> _cbSetEndlessScoreDone;

        //存取下一次重試方法跟參數
        private string _retryUrl;
        private string _retryData;
        private commonCallbackString _retryCb;
        private HTTPType _httpType;

        /// <summary>
        /// Created lazily by SharedServer. The constructor is also public, so other instances can
        /// exist, but checkWhetherSyncToServer always sends its upload through this shared one.
        /// </summary>
        public static WZLZServer mInst = null;


        public WZLZServer()
        {
            // Every instance binds to the same manager singleton, so requests from any instance
            // share one transport.
            _restfulApiMng = WZLZRestfulApiManager.sharedRestfulApiManager();
        }

        public string GetToken()
        {
            return this._token;
        }

        /// <summary>
        /// Creates the instance on first use and returns that same object afterwards. There is no
        /// locking around the null check.
        /// </summary>
        public static WZLZServer SharedServer()
        {
            if (mInst == null)
            {
                mInst = new WZLZServer();
            }
            return mInst;
        }

        /// <summary>
        /// Only the SinaWeibo branch assigns _SNSPlatorm and starts its Init with cb. For any other
        /// platform the field keeps its previous value and cb is not invoked here.
        /// </summary>
        public void SNSInit(SNSPlatform platform, SNSInitDone cb)
        {
            if (platform == SNSPlatform.Facebook)
            {
            }
            else if (platform == SNSPlatform.SinaWeibo)
            {
                _SNSPlatorm = WeiboWrapper.Instance();
                _SNSPlatorm.Init(cb);
            }
        }

        /// <summary>
        /// Login, account info and the friend list all need SNSInit to have assigned a platform
        /// first. Otherwise the call is dropped and the callback never runs.
        /// </summary>
        public void SNSLogin(SNSDelegate<ISNSResult> cb)
        {
            if (_SNSPlatorm != null)
            {
                _SNSPlatorm.Login(cb);
            }
        }

        public void SNSGetAccountInfo(SNSDelegate<ISNSAccountInfo> cb)
        {
            if (_SNSPlatorm != null)
            {
                _SNSPlatorm.AccountInfo(cb);
            }
        }

        public void SNSGetFriends(SNSDelegate<ISNSFriends> cb)
        {
            if (_SNSPlatorm != null)
            {
                _SNSPlatorm.FriendList(cb);
            }
        }

        #region Account

        /// <summary>
        /// Starts a session. It fires an analytics event, keeps cb for cdLoginDone, and sends the
        /// platform enum as its integer value. Friend ids are wrapped in a JSON object with one
        /// friendIds array, so ids a and b become an object whose friendIds holds [a, b]. A null
        /// list sends an empty string instead.
        /// </summary>
        public void LoginToWZLZServer(SNSPlatform sns, string bindingId, string bindingName, int avatarType, string avatarURL, List<string> lstFriendIds, string deviceId, string deviceName, RestfulDelegate<LoginToWZLZServerResult> cb, RestfulApiErrorHandler thisErrorHandler = null)
        {
            Umeng.Analytics.Event(WZLZDefine.GA_EVENT_LOGINTOSERVER);
            _cbLoginDone = cb;
            int snsValue = (int)sns;

            string listFriendidJsonStr = string.Empty;
            if (null != lstFriendIds)
            {
                listFriendidJsonStr = MiniJSON.jsonEncode(new Hashtable() { { "friendIds", lstFriendIds.ToArray() } });
            }

            // A handler supplied by the caller replaces ErrorHandlerV3 only for what the manager
            // reports. Failure codes inside the reply are still sent to ErrorHandlerV3 by
            // cdLoginDone.
            if (null == thisErrorHandler)
            {
                thisErrorHandler = ErrorHandlerV3;
            }
            _restfulApiMng.Login(bindingName, snsValue, bindingId, avatarType, avatarURL, listFriendidJsonStr, deviceId, deviceName,
                new commonCallbackString(cdLoginDone), thisErrorHandler);
        }

        /// <summary>
        /// Parses the login reply. A code other than 1 is reported as InternalError with the login
        /// URL, and the stored callback is not invoked.
        /// </summary>
        void cdLoginDone(string result)
        {
            try
            {
                LoginToWZLZServerResult ret = new LoginToWZLZServerResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                // Success means exactly code 1. The value is converted with Convert.ToInt32, so a
                // numeric or numeric-string code both work.
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.LoginUrl, result, new commonCallbackString(cdLoginDone));
                    return;
                }

                Hashtable data = (Hashtable)response["data"];
                // The token is stored before the remaining fields are parsed. A later parse
                // failure therefore leaves the session token set even though the callback never
                // runs.
                _token = Convert.ToString(data["token"]);
                int isNewUser = Convert.ToInt32(data["isNewUser"]);
                ret.IsNewUser = (isNewUser == 1);

                // Missing scalar keys do not throw. Hashtable returns null for them, and Convert
                // turns null into 0 or an empty string, so absent fields show up as defaults
                // rather than errors.
                ret.UserId = Convert.ToString(data["id"]);
                ret.UserName = Convert.ToString(data["username"]);
                ret.AvatarData = Convert.ToString(data["avatar"]);
                ret.AvatarType = Convert.ToInt32(data["avatarType"]);
                ret.CrtSkin = Convert.ToInt32(data["crtSkin"]);
                ret.HasSkin = Convert.ToString(data["hasSkin"]);
                // serverTime arrives as Unix seconds and is stored as DateTime ticks through
                // UnixTimeToMonoTime.
                long serverTime = Convert.ToInt64(data["serverTime"]);
                ret.ServerTime = UnixTimeToMonoTime(serverTime);
                ret.StartRecoverTime = Convert.ToString(data["startRecoverTime"]);
                ret.InGuild = Convert.ToString(data["inGuild"]);
                ret.GuildId = Convert.ToInt32(data["guildId"]);
                // Gold, gem, stamina and the stamina cap are parsed as unsigned values. A negative
                // number in the reply throws OverflowException, and the whole login is reported as
                // a parse error.
                ret.Gold = Convert.ToUInt32(data["gold"]);
                ret.Gem = Convert.ToUInt32(data["gem"]);
                ret.Stamina = Convert.ToUInt32(data["stamina"]);
                ret.StaminaMax = Convert.ToUInt32(data["staminaMax"]);
                ret.LastStageId = Convert.ToUInt32(data["lastStageId"]);
                ret.Star = Convert.ToInt32(data["star"]);
                ret.Rainbow = Convert.ToInt32(data["rainbow"]);
                ret.Wing = Convert.ToInt32(data["wing"]);
                ret.GameItem = Convert.ToString(data["gameItem"]);
                ret.GameTool = Convert.ToString(data["gameTool"]);
                // stageRecord is already decoded into JSON objects here, so it is encoded back
                // into a string for the result rather than read field by field.
                ret.StageRecord = MiniJSON.jsonEncode(data["stageRecord"]);
                ret.ResearchLabItem = Convert.ToString(data["researchLabItem"]);
                ret.Achievements = Convert.ToString(data["achievement"]);
                ret.DeviceId = Convert.ToString(data["deviceId"]);
                ret.DeciceName = Convert.ToString(data["deviceName"]);
                // lastLoginTime is optional. When it is absent, the result keeps its default
                // value.
                if (data.ContainsKey("lastLoginTime"))
                {
                    ret.LastLoginTime = Convert.ToInt64(data["lastLoginTime"]);
                }

                // friends is required. If the key is missing, the cast yields null and the foreach
                // throws; any element that is not a table fails the cast. Both cases end in the
                // catch as a DataParseError.
                ArrayList lstFriendData = (ArrayList)data["friends"];
                List<UserInfo> lstFriend = new List<UserInfo>();
                foreach (Hashtable item in lstFriendData)
                {
                    UserInfo info = new UserInfo();
                    info.Id = Convert.ToString(item["id"]);
                    info.Name = Convert.ToString(item["name"]);
                    info.AvatarData = Convert.ToString(item["avatar"]);
                    info.AvatarType = (AvatarType)Convert.ToInt32(item["avatarType"]);
                    info.CrtSkin = Convert.ToInt32(item["crtSkin"]);
                    info.StarCount = Convert.ToInt32(item["star"]);
                    info.RainbowCount = Convert.ToInt32(item["rainbow"]);
                    info.WingCount = Convert.ToInt32(item["wing"]);
                    info.LastStageId = Convert.ToInt32(item["lastStageId"]);
                    lstFriend.Add(info);
                }
                ret.LstFriends = lstFriend;

                // endlessRecord is optional. Entries are converted to int in server order, so
                // index i of the score list matches position i of the server array.
                if (data.ContainsKey("endlessRecord"))
                {
                    List<int> lstSocre = new List<int>();
                    ArrayList endlessRecordData = (ArrayList)data["endlessRecord"];
                    foreach (object item in endlessRecordData)
                    {
                        int score = Convert.ToInt32(item);
                        lstSocre.Add(score);
                    }
                    ret.LstEndelessBestScore = lstSocre;
                }
                // The callback runs only after every field has parsed. A partially filled result
                // is never handed to the caller.
                if (_cbLoginDone != null)
                {
                    _cbLoginDone(ret);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                // DataParseError makes ErrorHandlerV3 show a dialog with the raw reply and switch
                // to offline mode. The exception text itself is only written to the debug log.
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.LoginUrl, result, new commonCallbackString(cdLoginDone));
            }
        }

        /// <summary>
        /// Updates name and avatar. The reply goes through commonResultHandler, which also runs the
        /// offline sync check on success. A null cbErrorHandler falls back to ErrorHandlerV3.
        /// </summary>
        public void SetAccountInfo(string username, string avatar, int avatarType, RestfulDelegate<IRestfulResult> cb, RestfulApiErrorHandler cbErrorHandler = null)
        {
            _cbSetAccountInfo = cb;
            _restfulApiMng.SetAccountInfo(_token, username, avatar, avatarType,
                new commonCallbackString(cbSetAccountInfo), cbErrorHandler ?? ErrorHandlerV3);
        }

        void cbSetAccountInfo(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetAccontInfo, _cbSetAccountInfo);
        }

        /// <summary>
        /// Uploads a JSON snapshot without the session token. checkWhetherSyncToServer calls this
        /// with its own callback, which replaces any callback stored by an earlier SyncToServer
        /// call.
        /// </summary>
        public void SyncToServer(string jsonStr, RestfulDelegate<IRestfulResult> cb, RestfulApiErrorHandler cbErrorHandle = null)
        {
            _cbSyncToServer = cb;
            _restfulApiMng.SyncToServer( jsonStr, new commonCallbackString(cbSyncToServer), cbErrorHandle ?? ErrorHandlerV3);
        }

        /// <summary>
        /// Unlike commonResultHandler, this handler never calls checkWhetherSyncToServer, so a sync
        /// reply cannot start another sync.
        /// </summary>
        void cbSyncToServer(string result)
        {
            try
            {
                RestfulResult ret = new RestfulResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                // A rejected upload goes to ErrorHandlerV3 and skips the callback. This stops
                // cbSyncToServerDone from switching the game back to online after a failed sync.
                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlSyncToServer, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);

                if (_cbSyncToServer != null)
                {
                    _cbSyncToServer(ret);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlSyncToServer, result);
            }
        }

        /// <summary>
        /// Links a social account to the current session. The reply is handled by bindingSNSDone.
        /// </summary>
        public void BindingSNS(SNSPlatform sns, string bindingId, string bindingName, int avatarType, string avatarData, RestfulDelegate<BindingSNSResult> cb, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbBindingSNSDone = cb;

            int snsType = (int)sns;

            if (null == thisErrorHandler)
            {
                thisErrorHandler = ErrorHandlerV3;
            }
            _restfulApiMng.BindingSNS(_token, snsType, bindingId, bindingName, avatarType, avatarData, new commonCallbackString(bindingSNSDone), thisErrorHandler);
        }

        /// <summary>
        /// Unlike most handlers, a code other than 1 is not sent to ErrorHandlerV3. Every parsed
        /// code reaches the callback with Code set, including failures, and the sync check runs
        /// whatever the code was.
        /// </summary>
        void bindingSNSDone(string result)
        {
            try
            {
                BindingSNSResult ret = new BindingSNSResult();

                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                // data may be absent. That only matters for code 2: indexing a null table throws,
                // and the reply is treated as a parse error.
                Hashtable data = (Hashtable)response["data"];
                // The code is parsed as Int16, so a value outside -32768 to 32767 throws and ends
                // in the parse-error path.
                int code = Convert.ToInt16(response["code"]);
                ret.IsSuccess = (code == 1);
                ret.Code = code;
                // Code 2 is the only case that reads data. The reply's time, star, rainbow, wing
                // and last stage are copied into the result. For other codes these fields keep
                // their defaults.
                if (ret.Code == 2)
                {
                    // The time field is Unix seconds, converted to ticks in the same way as the
                    // login server time.
                    long serverTime = Convert.ToInt64(data[@"time"]);
                    ret.Time = UnixTimeToMonoTime(serverTime);
                    ret.Star = Convert.ToInt16(data["star"]);
                    ret.Rainbow = Convert.ToInt16(data["rainbow"]);
                    ret.Wing = Convert.ToInt16(data["wing"]);
                    ret.LastStageId = Convert.ToInt16(data["lastStageId"]);
                }
                checkWhetherSyncToServer();
                if (_cbBindingSNSDone != null)
                {
                    _cbBindingSNSDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlBindingUrl, result);
            }

        }

        /// <summary>
        /// Sends coverData together with the binding details. The reply is handled by
        /// setCoverDataDone.
        /// </summary>
        public void SetCoverData(SNSPlatform sns, string bindingId, string bindingName, int coverData, RestfulDelegate<BasicGameData> cb, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbSetCoverDataDone = cb;

            int snsValue = (int)sns;

            if (null == thisErrorHandler)
            {
                thisErrorHandler = ErrorHandlerV3;
            }

            _restfulApiMng.SetCoverData(_token, bindingId, snsValue, bindingName, coverData, new commonCallbackString(setCoverDataDone), thisErrorHandler);

        }

        /// <summary>
        /// Only IsSuccess is filled in. A failure code is not reported to ErrorHandlerV3, the
        /// callback still receives the result, and no sync check follows.
        /// </summary>
        void setCoverDataDone(string result)
        {
            try
            {
                BasicGameData ret = new BasicGameData();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt16(response["code"]);
                ret.IsSuccess = (code == 1);

                if (_cbSetCoverDataDone != null)
                {
                    _cbSetCoverDataDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, -1, ApiDefine.UrlSetCoverData, result, new commonCallbackString(cdLoginDone), HTTPType.Post);
            }

        }

        /// <summary>
        /// Changes the current skin. Unlike commonResultHandler, setSkinDone does not run the
        /// offline sync check.
        /// </summary>
        public void SetSkin(int skinId, RestfulDelegate<RestfulResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbSetSkinDone = cb;

            _restfulApiMng.SetSkin(_token, skinId, new commonCallbackString(setSkinDone), ErrorHandlerV3);
        }

        /// <summary>
        /// A failure code goes to ErrorHandlerV3 and skips the callback. On success, the err text
        /// is copied into the result before the callback runs.
        /// </summary>
        void setSkinDone(string result)
        {
            try
            {
                RestfulResult ret = new RestfulResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlSetSkin, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);

                if (_cbSetSkinDone != null)
                {
                    _cbSetSkinDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlSetSkin, result);
            }
        }

        /// <summary>
        /// Sends guild membership and the full game data in one request. The reply goes through
        /// commonResultHandler.
        /// </summary>
        public void SetGuildData(int guildId, string inGuild, string allGameData, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetGuildData = cb;

            _restfulApiMng.SetGuildData(_token, guildId, inGuild, allGameData, new commonCallbackString(cbSetGuildData), ErrorHandlerV3);
        }

        void cbSetGuildData(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetGuildData, _cbSetGuildData);
        }

        /// <summary>
        /// Saves achievement state together with gold and gem amounts in a single request.
        /// </summary>
        public void SetAchievement(string achievement, int gold, int gem, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetAchievementDone = cb;

            _restfulApiMng.SetAchievement(_token, achievement, gold, gem, new commonCallbackString(cbSetAchievementDone), ErrorHandlerV3);
        }

        void cbSetAchievementDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetAchievement, _cbSetAchievementDone);
        }


        #endregion

        #region Mail

        /// <summary>
        /// Fetches the player's system mail. Each entry's mailContent is also turned into a reward
        /// list by WZLZDataManager.
        /// </summary>
        public void GetMailList(RestfulDelegate<MailResult> cb = null)
        {
            _cbGetMailListDone = cb;

            _restfulApiMng.GetMailList(_token, new commonCallbackString(cbGetMailListDone), ErrorHandlerV3);

        }

        void cbGetMailListDone(string result)
        {
            try
            {
                MailResult ret = new MailResult();
                // The list is created first, so a successful reply with no mail still gives an
                // empty list rather than null.
                ret.MailList = new List<MailItemStruct>();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetMailList, result);
                    return;
                }


                if (ret.IsSuccess)
                {
                    // data has to be an array. A missing value makes the foreach throw, and a
                    // non-array value fails the cast; either way the reply is reported as a parse
                    // error.
                    ArrayList dataArray = (ArrayList)response["data"];
                    foreach (var data in dataArray)
                    {
                        MailItemStruct newMail = new MailItemStruct();
                        Hashtable mailData = (Hashtable)data;
                        newMail.id = Convert.ToInt32(mailData["id"]);
                        newMail.mailType = Convert.ToInt32(mailData["mailType"]);
                        newMail.sender = Convert.ToInt32(mailData["sender"]);
                        newMail.title = Convert.ToString(mailData["title"]);
                        newMail.body = Convert.ToString(mailData["body"]);
                        newMail.mailContent = Convert.ToString(mailData["mailContent"]);
                        // createTime is read into a 32-bit int, so the value has to fit Int32 or
                        // the whole reply fails as a parse error.
                        newMail.crateTime = Convert.ToInt32(mailData["createTime"]);
                        newMail.status = Convert.ToInt32(mailData["status"]);
                        // The reward list is built from mailContent by the data manager, so
                        // mailContent has to be assigned before this line.
                        newMail.lstReward = WZLZDataManager.Instance().GetMailRewardInStr(newMail.mailContent);
                        ret.MailList.Add(newMail);
                    }
                }

                if (_cbGetMailListDone != null)
                {
                    _cbGetMailListDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetMailList, result);
            }
        }

        /// <summary>
        /// Sends the new status for the mail with the given id. The reply goes through
        /// commonResultHandler.
        /// </summary>
        public void UpdateMailStatus(int id, int status, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbUpdateMailStatusDone = cb;
            _restfulApiMng.UpdateMailStatus(_token, id, status, new commonCallbackString(cbUpdateMailStatusDone), ErrorHandlerV3);
        }

        void cbUpdateMailStatusDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlUpdateMailStatus, _cbUpdateMailStatusDone);
        }
        #endregion

        #region BasicGameData
        public void SetGold(uint gold, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetGoldDone = cb;
            // Convert.ToInt32 on the uint throws OverflowException for values above 2147483647. It
            // throws synchronously, before any request is sent. SetGem, SetLastStageId and
            // SetStamina behave the same way.
            _restfulApiMng.SetPlayerGold(_token, Convert.ToInt32(gold), new commonCallbackString(cbSetGoldDone), ErrorHandlerV3);
        }

        void cbSetGoldDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetGold, _cbSetGoldDone);
        }

        public void SetGem(uint gem, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetGem = cb;
            _restfulApiMng.SetPlayerGem(_token, Convert.ToInt32(gem), new commonCallbackString(cbSetGemDone), ErrorHandlerV3);
        }

        void cbSetGemDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetPlayerGem, _cbSetGem);
        }

        public void SetLastStageId(uint lastStageId, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetLastStageId = cb;

            _restfulApiMng.SetPlayerLastStageId(_token, Convert.ToInt32(lastStageId), new commonCallbackString(cbSetLastStageId), ErrorHandlerV3);
        }

        void cbSetLastStageId(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetPlayerLastStageId, _cbSetLastStageId);
        }

        public void SetLastCollectTime(long lastCollectTime, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetLastCollectTime = cb;
            // lastCollectTime is passed on as a long with no conversion, so no overflow check
            // happens here.
            _restfulApiMng.SetPlayerLastColletTime(_token, lastCollectTime, new commonCallbackString(cbSetLastCollectTime), ErrorHandlerV3);
        }

        void cbSetLastCollectTime(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetPlayerLastCollectTime, _cbSetLastCollectTime);
        }

        public void GetLastCollectTime(RestfulDelegate<IRestfulResult> cb)
        {
            _cbGetLastCollectTime = cb;
            // Passes null as the manager's error handler, where most requests pass ErrorHandlerV3.
            // A failure code in the reply still reaches ErrorHandlerV3 through
            // commonResultHandler.
            _restfulApiMng.GetLastCollectTime(_token, new commonCallbackString(cbGetLastCollectTime), null);
        }

        void cbGetLastCollectTime(string result)
        {
            commonResultHandler(result, ApiDefine.UrlGetLastCollectTime, _cbGetLastCollectTime);
        }

        public void SetGameItem(string strGameItemJson, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetGameItem = cb;
            _restfulApiMng.SetPlayerGameItem(_token, strGameItemJson, new commonCallbackString(cbSetGameItem), ErrorHandlerV3);
        }

        void cbSetGameItem(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetPlayerGameItem, _cbSetGameItem);
        }

        public void SetResearchLabItem(string strResearchItemJson, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetResearchLabItem = cb;
            _restfulApiMng.SetResearchLabItem(_token, strResearchItemJson, new commonCallbackString(cbSetResearchLabItem), ErrorHandlerV3);
        }

        void cbSetResearchLabItem(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetResearchLabItem, _cbSetResearchLabItem);
        }

        public void ResetGameData(RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbResetGameData = cb;
            // Asks the server to reset the game data. Local state is not touched here.
            _restfulApiMng.ResetGameData(_token, new commonCallbackString(cbResetGameData), ErrorHandlerV3);
        }

        void cbResetGameData(string result)
        {
            commonResultHandler(result, ApiDefine.UrlResetNewGameData, _cbResetGameData);
        }

        public void SetStamina(uint stamina, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetStamina = cb;
            _restfulApiMng.SetPlayerStamina(_token, Convert.ToInt32(stamina), new commonCallbackString(cbSetStaminaDone), ErrorHandlerV3);
        }

        void cbSetStaminaDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetPlayerStamina, _cbSetStamina);
        }

        public void BuyStamina(int stamina, int gem, int itemId, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbBuyStamina = cb;
            // Sends the stamina amount, gem cost and item id together in one purchase request.
            _restfulApiMng.BuyStamina(_token, stamina, gem, itemId, new commonCallbackString(buyStaminaDone), ErrorHandlerV3);
        }

        void buyStaminaDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlBuyStamina, _cbBuyStamina);
        }

        public void ConsumeStamina(int stamina, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbCosumeStamina = cb;
            // Reports stamina spent. As with the other setters, the reply is checked by
            // commonResultHandler.
            _restfulApiMng.ConsumeStamina(_token, stamina, new commonCallbackString(consumeStaminaDone), ErrorHandlerV3);
        }

        void consumeStaminaDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlConsumeStamina, _cbCosumeStamina);
        }

        public void SetStaminaFull(RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetStaminaFull = cb;
            // Asks the server to fill stamina. No amount is sent.
            _restfulApiMng.SetStaminaFull(_token, new commonCallbackString(setStaminaFullDone), ErrorHandlerV3);
        }

        void setStaminaFullDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSetStaminaFull, _cbSetStaminaFull);
        }

        #endregion

        #region BasicStageData

        public void CompleteNewStage(WZLZStageRecord rec, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbCompleteNewStage = cb;
            // Reports a newly completed stage using the record's id, star count, best score and
            // its hard and superStar values.
            _restfulApiMng.AddNewStageData(rec.id, _token, rec.star, rec.bestScore, rec.hard, rec.superStar, new commonCallbackString(cbCompleteNewStage), ErrorHandlerV3);
        }

        void cbCompleteNewStage(string result)
        {

            commonResultHandler(result, ApiDefine.UrlAddNewStageData, _cbCompleteNewStage);
        }

        public void SetStageData(WZLZStageRecord rec, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSetStagerRecord = cb;

            // Sends the same record fields as CompleteNewStage, but to the stage-update call. Note
            // that the id comes before the token in this manager call.
            _restfulApiMng.SetStageData(rec.id,_token, rec.star, rec.bestScore, rec.hard, rec.superStar, new commonCallbackString(cbSetStageRecord), ErrorHandlerV3);

        }

        void cbSetStageRecord(string result)
        {
            commonResultHandler(result, ApiDefine.UrlUpdateStageData, _cbSetStagerRecord);
        }

        public void SetStageLog(WZLZStageLog log, RestfulDelegate<IRestfulResult> cb = null)
        {
            // SetStageData and SetStageLog share one callback slot and one handler. Whichever was
            // called last receives the reply to either request.
            _cbSetStagerRecord = cb;

            _restfulApiMng.SetStageLog(_token, log.stageid, log.difficulty, log.stepNumber, log.beginTime, log.endTime, log.leftNumber, log.status, new commonCallbackString(cbSetStageRecord), ErrorHandlerV3);
        }

        public void GetStageInfo(int stageid, RestfulDelegate<IRestfulStageResult> cb)
        {
            _cbGetStageInfo = cb;
            // Fetches one stage's stored record. The reply is parsed by cbGetStageInfo into a
            // PlayerStageResult.
            _restfulApiMng.GetStageData(_token, stageid, new commonCallbackString(cbGetStageInfo), ErrorHandlerV3);
        }

        void cbGetStageInfo(string result)
        {
            try
            {
                PlayerStageResult ret = new PlayerStageResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetStageData, result);
                    return;
                }

                if (ret.IsSuccess)
                {
                    Hashtable stageData = (Hashtable)response["data"];
                    ret.Id = Convert.ToUInt32(stageData["id"]);
                    ret.BestScore = Convert.ToUInt32(stageData["bestscore"]);
                    ret.Star = Convert.ToUInt32(stageData["star"]);
                    ret.PlayerId = Convert.ToUInt32(stageData["playerid"]);
                    // hard and superstar are compared as text with "1". A numeric 1 or the string
                    // "1" gives true; values such as true or 2 give false.
                    ret.Hard = Convert.ToBoolean(Convert.ToString(stageData["hard"]) == "1");
                    ret.SuperHard = Convert.ToBoolean(Convert.ToString(stageData["superstar"]) == "1");
                }
                // The sync check runs after parsing and before the callback, so an upload may
                // already be in flight when the caller sees the stage data.
                checkWhetherSyncToServer();
                if (_cbGetStageInfo != null)
                {
                    _cbGetStageInfo(ret);
                }

            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetStageData, result);
            }
        }

        #endregion

        #region Friend

        public void GetFriendList(RestfulDelegate<GetFriendResult> cb)
        {
            _cbGetFriendListDone = cb;
            // The friend calls in this region pass null as the manager's error handler. Their
            // reply handlers still send failure codes to ErrorHandlerV3.
            _restfulApiMng.GetFriendList(_token, new commonCallbackString(cbGetFriendList), null);
        }

        /// <summary>
        /// Friend entries here use the username key, while login friends use name. isSendStamina is
        /// copied for each friend as an integer.
        /// </summary>
        void cbGetFriendList(string result)
        {
            try
            {
                GetFriendResult ret = new GetFriendResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetFriendList, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);

                // parse data
                Hashtable data = (Hashtable)response["data"];
                ret.LstFriendData = new List<FriendItemStruct>();
                ArrayList dataArray = (ArrayList)data["friends"];
                // The list is built in tempList and assigned only after the loop. If parsing
                // throws partway through, the partly filled result is never delivered.
                List<FriendItemStruct> tempList = new List<FriendItemStruct>();
                foreach (Hashtable friendData in dataArray)
                {
                    FriendItemStruct newFriend = new FriendItemStruct();
                    UserInfo friendInfo = new UserInfo();
                    friendInfo.Id = Convert.ToString(friendData["id"]);
                    friendInfo.Name = Convert.ToString(friendData["username"]);
                    friendInfo.AvatarType = (AvatarType)Convert.ToInt32(friendData["avatarType"]);
                    friendInfo.AvatarData = Convert.ToString(friendData["avatar"]);
                    friendInfo.StarCount = Convert.ToInt32(friendData["star"]);
                    friendInfo.RainbowCount = Convert.ToInt32(friendData["rainbow"]);
                    friendInfo.WingCount = Convert.ToInt32(friendData["wing"]);
                    friendInfo.CrtSkin = Convert.ToInt32(friendData["crtSkin"]);

                    newFriend.userInfo = friendInfo;
                    newFriend.sendStamina = Convert.ToInt32(friendData["isSendStamina"]);
                    tempList.Add(newFriend);
                }
                ret.LstFriendData = tempList;

                checkWhetherSyncToServer();

                if (_cbGetFriendListDone != null)
                {
                    _cbGetFriendListDone(ret);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetFriendList, result);
            }

        }

        public void SendAddFriendRequest(int requestId, string reason, RestfulDelegate<IRestfulResult> cb)
        {
            _cbAddNewFriendRequest = cb;
            // Sends a request to the player with requestId, together with the reason string.
            _restfulApiMng.SendAddFriendRequest(_token, requestId, reason, new commonCallbackString(cbAddNewFriendRequest), null);

        }

        void cbAddNewFriendRequest(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSendFriendRequest, _cbAddNewFriendRequest);
        }

        public void SendMultiRequests(string lstPlayerid, RestfulDelegate<IRestfulResult> cb)
        {
            _cbSendMultiRequests = cb;
            // lstPlayerid arrives as one ready-made string and is forwarded unchanged.
            _restfulApiMng.SendMultiRequests(_token, lstPlayerid, new commonCallbackString(cbSendMultiRequests), null);
        }

        void cbSendMultiRequests(string result)
        {
            commonResultHandler(result, ApiDefine.UrlSendMultiRequests, _cbSendMultiRequests);
        }

        public void GetFriendRequestList(RestfulDelegate<GetFriendRequestResult> cb)
        {
            _cbGetFriendRequestList = cb;
            _restfulApiMng.GetFriendRequestList(_token, new commonCallbackString(cbGetFriendRequestList), null);
        }

        /// <summary>
        /// Reads the requests array. Each entry's playerId becomes UserInfo.Id, and only identity
        /// and skin fields are filled, so star counts keep their defaults.
        /// </summary>
        void cbGetFriendRequestList(string result)
        {
            try
            {
                GetFriendRequestResult ret = new GetFriendRequestResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetFriendList, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);

                // parse data
                Hashtable data = (Hashtable)response["data"];
                ret.LstFriendData = new List<UserInfo>();
                ArrayList dataArray = (ArrayList)data["requests"];
                List<UserInfo> tempList = new List<UserInfo>();
                foreach (Hashtable friendData in dataArray)
                {
                    
                    UserInfo friendInfo = new UserInfo();
                    friendInfo.Id = Convert.ToString(friendData["playerId"]);
                    friendInfo.Name = Convert.ToString(friendData["name"]);
                    friendInfo.AvatarData = Convert.ToString(friendData["avatar"]);
                    friendInfo.AvatarType = (AvatarType)Convert.ToInt32(friendData["avatarType"]);
                    friendInfo.CrtSkin = Convert.ToInt32(friendData["crtSkin"]);

                    tempList.Add(friendInfo);
                }
                ret.LstFriendData = tempList;

                checkWhetherSyncToServer();
                if (_cbGetFriendRequestList != null)
                {
                    _cbGetFriendRequestList(ret);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetFriendList, result);
            }

        }

        public void ApproveFriendRequest(int id, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbApproveFriendRequest = cb;
            // Accepts the request with the given id. The reply goes through commonResultHandler,
            // which runs the sync check on success.
            _restfulApiMng.ApproveFriendRequest(_token, id, new commonCallbackString(cbApproveFriendRequest), null);
        }

        void cbApproveFriendRequest(string result)
        {
            commonResultHandler(result, ApiDefine.UrlApproveFriendRequest, _cbApproveFriendRequest);
        }

        public void DeclineFriendRequest(int id, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbDeclineFriendRequest = cb;
            _restfulApiMng.DeclineFriendRequest(_token, id, new commonCallbackString(cbDeclineFriendRequest), null);
        }

        void cbDeclineFriendRequest(string result)
        {
            commonResultHandler(result, ApiDefine.UrlDeclineAddFriendRequest, _cbDeclineFriendRequest);
        }

        public void RemoveFriend(int id, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbRemoveFriend = cb;
            _restfulApiMng.RemoveFriend(_token, id, new commonCallbackString(cbRemoveFriendDone), null);
        }

        void cbRemoveFriendDone(string result)
        {
            commonResultHandler(result, ApiDefine.UrlRemoveFriend, _cbRemoveFriend);
        }

        public void GetFriendMailList(RestfulDelegate<FriendsMailListResult> cb = null)
        {
            _cbGetFriendMailList = cb;
            _restfulApiMng.GetFriendsMailList(_token, new commonCallbackString(cbGetFriendMailList), null);
        }

        /// <summary>
        /// Friend mails carry the sender's id, name, avatar and skin, plus a stamina amount. The
        /// type is copied as a raw integer. No sync check follows this reply.
        /// </summary>
        void cbGetFriendMailList(string result)
        {
            try
            {
                FriendsMailListResult ret = new FriendsMailListResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetFriendMailList, result);
                    return;
                }

                ret.lstFriendMail = new List<FriendMail>();
                Hashtable data = (Hashtable)response["data"];
                ArrayList dataArray = (ArrayList)data["mails"];
                foreach (Hashtable mailData in dataArray)
                {
                    FriendMail newMail = new FriendMail();
                    newMail.Id = Convert.ToInt32(mailData["id"]);
                    newMail.Type = Convert.ToInt32(mailData["type"]);
                    newMail.PlayerId = Convert.ToInt32(mailData["playerId"]);
                    newMail.Username = Convert.ToString(mailData["username"]);
                    newMail.Avatar = Convert.ToString(mailData["avatar"]);
                    newMail.AvatarType = Convert.ToInt32(mailData["avatarType"]);
                    newMail.CrtSkin = Convert.ToInt32(mailData["crtSkin"]);
                    newMail.Stamina = Convert.ToInt32(mailData["stamina"]);
                    ret.lstFriendMail.Add(newMail);
                }

                if (_cbGetFriendMailList != null)
                {
                    _cbGetFriendMailList(ret);
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetFriendMailList, result);
            }
        }

        public void SendStamina(int friendId, int stamina, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbSendStamina = cb;
            // Gives the stated amount of stamina to friendId.
            _restfulApiMng.SendStamina(_token, friendId, stamina, new commonCallbackString(cbSendStaminaDone), null);
        }

        void cbSendStaminaDone(string result)
        {

            commonResultHandler(result, ApiDefine.UrlSendFriendStamina, _cbSendStamina);
        }

        public void SearchAccountByID(int id, RestfulDelegate<SearchAccountResult> cb)
        {
            _cbSearchAccountByID = cb;
            // The manager takes the id before the token here, unlike most calls. This request
            // passes ErrorHandlerV3, unlike the other friend calls.
            _restfulApiMng.SearchAccountById(id, _token, new commonCallbackString(cbSearchAccountById), ErrorHandlerV3);
        }

        void cbSearchAccountById(string result)
        {
            try
            {
                SearchAccountResult ret = new SearchAccountResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlSearchAccountById, result);
                    return;

                }

                // When data is null, the callback is not invoked at all. A caller waiting on this
                // reply gets nothing back in that case.
                Hashtable data = (Hashtable)response["data"];

                //不夠格搜尋到玩家
                if (null != data)
                {
                    // A data object without an id produces a result whose User is null while
                    // IsSuccess is true. This lets the caller tell an empty search apart from a
                    // failed request.
                    if (data.ContainsKey("id"))
                    {
                        ret.User = new UserInfo();
                        ret.User.Id = Convert.ToString(data["id"]);
                        ret.User.Name = Convert.ToString(data["username"]);
                        ret.User.AvatarData = Convert.ToString(data["avatar"]);
                        ret.User.AvatarType = (AvatarType)Convert.ToInt32(data["avatarType"]);
                        ret.User.CrtSkin = Convert.ToInt32(data["crtSkin"]);
                    }
                    else
                    {
                        ret.User = null;
                    }

                    if (_cbSearchAccountByID != null)
                    {
                        _cbSearchAccountByID(ret);
                    }
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlSearchAccountById, result);
            }
        }

        public void RecieveFriendStamina(int id, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbRecieveFriendStamina = cb;
            // Claims the stamina gift identified by id.
            _restfulApiMng.RecieveFriendStamina(_token, id, new commonCallbackString(cbRecieveFriendStamina), null);
        }

        void cbRecieveFriendStamina(string result)
        {

            commonResultHandler(result, ApiDefine.UrlRecieveFriendStamina, _cbRecieveFriendStamina);
        }

        public void RecieveAllStamina(string listId, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbRecieveAllStamina = cb;
            // listId is a ready-made list of ids, sent as a single string.
            _restfulApiMng.RecieveAllStamina(_token, listId, new commonCallbackString(cbRecieveAllStamina), null);
        }

        void cbRecieveAllStamina(string result)
        {
            commonResultHandler(result, ApiDefine.UrlReceiveAllStamina, _cbRecieveAllStamina);
        }
        public void ApproveAllRequest(string listId, RestfulDelegate<IRestfulResult> cb = null)
        {
            _cbApproveAllRequest = cb;
            // Accepts several requests at once. listId is forwarded as one string, as in
            // RecieveAllStamina.
            _restfulApiMng.ApproveAllRequest(_token, listId, new commonCallbackString(cbApproveAllRequest), null);
        }

        void cbApproveAllRequest(string result)
        {
            commonResultHandler(result, ApiDefine.UrlApproveAllRequest, _cbApproveAllRequest);
        }

        public void GetRandomFriends(RestfulDelegate<GetFriendResult> cb = null)
        {
            _cbGetRandomFriends = cb;
            _restfulApiMng.GetRandomFriends(_token, new commonCallbackString(cbGetRandomFriends), null);
        }

        /// <summary>
        /// Random players use the playerId key for their id and have no isSendStamina field, so
        /// sendStamina keeps its default.
        /// </summary>
        void cbGetRandomFriends(string result)
        {
            try
            {
                GetFriendResult ret = new GetFriendResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetRandomFriends, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);


                // parse data
                Hashtable data = (Hashtable)response["data"];
                ret.LstFriendData = new List<FriendItemStruct>();
                ArrayList dataArray = (ArrayList)data["friends"];
                List<FriendItemStruct> tempList = new List<FriendItemStruct>();
                foreach (Hashtable friendData in dataArray)
                {
                    FriendItemStruct newFriend = new FriendItemStruct();
                    UserInfo friendInfo = new UserInfo();
                    friendInfo.Id = Convert.ToString(friendData["playerId"]);
                    friendInfo.Name = Convert.ToString(friendData["username"]);
                    friendInfo.AvatarType = (AvatarType)Convert.ToInt32(friendData["avatarType"]);
                    friendInfo.AvatarData = Convert.ToString(friendData["avatar"]);
                    friendInfo.StarCount = Convert.ToInt32(friendData["star"]);
                    friendInfo.RainbowCount = Convert.ToInt32(friendData["rainbow"]);
                    friendInfo.WingCount = Convert.ToInt32(friendData["wing"]);
                    friendInfo.CrtSkin = Convert.ToInt32(friendData["crtSkin"]);

                    newFriend.userInfo = friendInfo;
                    tempList.Add(newFriend);
                }
                ret.LstFriendData = tempList;

                checkWhetherSyncToServer();
                if (_cbGetRandomFriends != null)
                {
                    _cbGetRandomFriends(ret);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetRandomFriends, result);
            }

        }


        #endregion

        #region WZLZ goodies

        /// <summary>
        /// 取得簽到資訊
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="thisErrorHandler"></param>
        public void GetSignInfo(RestfulDelegate<SignResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            // Stores the callback for getSignInfoDone. The reply fills four sign-in counters.
            _cbGetSignInfoDone = cb;

            _restfulApiMng.GetSignInfo(_token, new commonCallbackString(getSignInfoDone), ErrorHandlerV3);
        }

        void getSignInfoDone(string result)
        {
            try
            {
                SignResult ret = new SignResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                // data is read before the code check. On failure the handler returns without using
                // it, so a missing data object only matters for code 1.
                Hashtable data = (Hashtable)response["data"];
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetSignInfo, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);
                // The four counters are parsed as Int16, so any value above 32767 makes the whole
                // reply a parse error.
                ret.firstMonthSign = Convert.ToInt16(data["first_month_sign"]);
                ret.todaySign = Convert.ToInt16(data["today_sign"]);
                ret.totalNum = Convert.ToInt16(data["total_num"]);
                ret.signNum = Convert.ToInt16(data["sign_num"]);

                if (_cbGetSignInfoDone != null)
                {
                    _cbGetSignInfoDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetSignInfo, result);
            }
        }

        public void SignDays(RestfulDelegate<RestfulResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbSignDaysDone = cb;

            // Posts the sign request. The reply carries only a success flag and a message.
            _restfulApiMng.SignDays(_token, new commonCallbackString(setSignDaysDone), ErrorHandlerV3);
        }

        void setSignDaysDone(string result)
        {
            try
            {
                RestfulResult ret = new RestfulResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlSignDays, result);
                    return;
                }

                // This endpoint's message is read from the error key, whereas most handlers read
                // err.
                ret.strErr = Convert.ToString(response["error"]);

                if (_cbSignDaysDone != null)
                {
                    _cbSignDaysDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlSignDays, result);
            }
        }

        public void ResignInfo(RestfulDelegate<RestfulResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbResignInfoDone = cb;

            // Requests the resign information. The reply carries only a success flag and the err
            // text.
            _restfulApiMng.ResignInfo(_token, new commonCallbackString(setResignInfoDone), ErrorHandlerV3);
        }

        void setResignInfoDone(string result)
        {
            try
            {
                RestfulResult ret = new RestfulResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlResignInfo, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);

                if (_cbResignInfoDone != null)
                {
                    _cbResignInfoDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlResignInfo, result);
            }

        }

		public void GiftCode(string giftCode, RestfulDelegate<GiftCodeResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbGiftCodeDone = cb;
            // Redeems giftCode. The reply code is interpreted by redeemCodeDone.
            _restfulApiMng.GiftCode(_token, giftCode,new commonCallbackString(redeemCodeDone), ErrorHandlerV3);
        }

        /// <summary>
        /// Codes 200, 201 and 202 are handled the same way: failure, ReturnCode and the error text
        /// are set, and the callback still runs. Code 1 fills in the gift number, name and reward
        /// string and leaves ReturnCode unset. Any other code is logged through ErrorHandlerV3, and
        /// the callback still receives a result with none of these fields filled.
        /// </summary>
        void redeemCodeDone(string result)
        {
            try
            {
                GiftCodeResult ret = new GiftCodeResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int Code = Convert.ToInt32(response["code"]);
                if (Code == 200)
                {
					ret.IsSuccess = false;
					ret.ReturnCode = Code;
					ret.strErr = Convert.ToString(response["error"]);

				}
				else if (Code == 201)
				{
					ret.IsSuccess = false;
					ret.ReturnCode = Code;
					ret.strErr = Convert.ToString(response["error"]);

				}
				else if (Code == 202)
				{
					ret.IsSuccess = false;
					ret.ReturnCode = Code;
					ret.strErr = Convert.ToString(response["error"]);

				}
				else if (Code == 1)
				{
					ret.IsSuccess = true;
					ret.strErr = Convert.ToString(response["error"]);

					// Only the success case reads data. A missing data object throws here and
					// takes the parse-error path, so the callback is not called.
					Hashtable data = (Hashtable)response["data"];
					ret.GiftNumber = Convert.ToInt32(data["number"]);
					ret.strName = Convert.ToString(data["name"]);
					ret.StrReward = Convert.ToString(data["reward"]);
				}
				else 
				{
					ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, Code, ApiDefine.UrlGiftCode, result);
				}

                if (_cbGiftCodeDone != null)
                {
                    _cbGiftCodeDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGiftCode, result);
                return;
            }
        }
        #endregion

        #region Rank

        /// <summary>
        /// 取得排行榜
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="cb"></param>
        public void GetRank(int start, int end, RestfulDelegate<IRestfulRankResult> cb)
        {
            _cbGetRank = cb;

            // start and end are forwarded unchanged to choose the slice of the board.
            _restfulApiMng.GetRank(_token, start, end, new commonCallbackString(getRankDone), ErrorHandlerV3);
        }

        void getRankDone(string result)
        {
            try
            {
                RankResult ret = new RankResult();
                ret.RankList = new List<UserInfo>();

                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetRank, result);
                    return;
                }

                Hashtable data = (Hashtable)response["data"];

                // ownRank is the caller's own position and comes back alongside the list of
                // entries.
                ret.OwnRank = Convert.ToInt32(data["ownRank"]);
                ArrayList rankData = (ArrayList)data["rank"];
                foreach (Hashtable userData in rankData)
                {
                    UserInfo info = new UserInfo();
                    info.Id = Convert.ToString(userData["id"]);
                    info.Name = Convert.ToString(userData["username"]);
                    info.AvatarType = (AvatarType)Convert.ToInt32(userData["avatarType"]);
                    info.AvatarData = Convert.ToString(userData["avatar"]);
                    info.StarCount = Convert.ToInt32(userData["star"]);
                    info.RainbowCount = Convert.ToInt32(userData["rainbow"]);
                    info.WingCount = Convert.ToInt32(userData["wing"]);
                    // A missing crtSkin gives null, which Convert turns into 0 without throwing.
                    // The catch handles values that cannot be converted, so one malformed entry
                    // does not fail the whole board.
                    try
                    {
                        info.CrtSkin = Convert.ToInt32(userData["crtSkin"]);
                    }
                    catch (Exception)
                    {
                        info.CrtSkin = 0;//可能無資料
                    }

                    ret.RankList.Add(info);
                }

                // Runs the offline sync check before handing the board to the caller, as the
                // friend list handlers do.
                checkWhetherSyncToServer();
                if (_cbGetRank != null)
                {
                    _cbGetRank(ret);
                }

            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetRank, result);
            }
        }

        /// <summary>
        /// 取得好友排名
        /// </summary>
        /// <param name="cb"></param>
        public void GetFriendRank(RestfulDelegate<IRestfulRankResult> cb)
        {
            _cbGetFriendRank = cb;

            _restfulApiMng.GetFriendRank(_token, new commonCallbackString(getFriendRankDone), ErrorHandlerV3);
        }

        void getFriendRankDone(string result)
        {
            try
            {
                RankResult ret = new RankResult();
                ret.RankList = new List<UserInfo>();

                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetFriendList, result);
                    return;
                }

                Hashtable data = (Hashtable)response["data"];

                // Friend rank entries come from the friends array and also carry lastStageId,
                // which the global board does not read.
                ArrayList rankData = (ArrayList)data["friends"];
                foreach (Hashtable userData in rankData)
                {
                    UserInfo info = new UserInfo();
                    info.Id = Convert.ToString(userData["id"]);
                    info.Name = Convert.ToString(userData["username"]);
                    info.AvatarData = Convert.ToString(userData["avatar"]);
                    info.AvatarType = (AvatarType)Convert.ToInt32(userData["avatarType"]);
                    info.CrtSkin = Convert.ToInt32(userData["crtSkin"]);
                    info.StarCount = Convert.ToInt32(userData["star"]);
                    info.RainbowCount = Convert.ToInt32(userData["rainbow"]);
                    info.WingCount = Convert.ToInt32(userData["wing"]);
                    info.LastStageId = Convert.ToInt32(userData["lastStageId"]);
                    ret.RankList.Add(info);
                }
                checkWhetherSyncToServer();
                if (_cbGetFriendRank != null)
                {
                    _cbGetFriendRank(ret);
                }

            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetFriendList, result);
            }

        }

        /// <summary>
        /// 獲取無盡模式關卡排名
        /// </summary>
        /// <param name="StageId"></param>
        /// <param name="cb"></param>
        public void GetEndlessStageRank(int StageId, RestfulDelegate<EndlessRankResult> cb)
        {
            _cbGetEndlessStageRank = cb;

            // Fetches the endless-mode board for StageId. The reply pairs each player with a
            // score.
            _restfulApiMng.GetEndlessStageRank(_token, StageId, new commonCallbackString(cbGetEndlessStageRank), ErrorHandlerV3);
        }

        /// <summary>
        /// Entries use playerId for the id and carry an integer score. The per-entry skin fallback
        /// works as in getRankDone. No sync check follows this reply.
        /// </summary>
        void cbGetEndlessStageRank(string result)
        {
            try
            {
                EndlessRankResult ret = new EndlessRankResult();
                ret.LstRankData = new List<EndlessRankStruct>();

                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlGetEndlessRank, result);
                    return;
                }

                Hashtable data = (Hashtable)response["data"];
                ArrayList rankData = (ArrayList)data["rankList"];
                foreach (Hashtable userData in rankData)
                {
                    UserInfo info = new UserInfo();
                    info.Id = Convert.ToString(userData["playerId"]);
                    Debug.Log("ID: " + info.Id);
                    info.Name = Convert.ToString(userData["username"]);
                    info.AvatarType = (AvatarType)Convert.ToInt32(userData["avatarType"]);
                    info.AvatarData = Convert.ToString(userData["avatar"]);
                    try
                    {
                        info.CrtSkin = Convert.ToInt32(userData["crtSkin"]);
                    }
                    catch (Exception)
                    {
                        info.CrtSkin = 0;//可能無資料
                    }
                    EndlessRankStruct rank = new EndlessRankStruct();
                    rank.userInfo = info;
                    rank.score = Convert.ToInt32(userData["score"]);

                    ret.LstRankData.Add(rank);
                }

                if (_cbGetEndlessStageRank != null)
                {
                    _cbGetEndlessStageRank(ret);
                }

            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlGetEndlessRank, result);
            }
        }

        /// <summary>
        /// 建立無盡模式分數記錄
        /// </summary>
        /// <param name="stageId"></param>
        /// <param name="score"></param>
        /// <param name="cb"></param>
        /// <param name="thisErrorHandler"></param>
        public void SetEndlessScore(int stageId, int score, RestfulDelegate<SetEndlessScoreResult> cb = null, RestfulApiErrorHandler thisErrorHandler = null)
        {
            _cbSetEndlessScoreDone = cb;

            // Submits score for stageId. The reply gives the player's resulting position in
            // OwnRank.
            _restfulApiMng.SetEndlessStageRecord(_token, stageId, score, new commonCallbackString(setEndlessScoreDone), ErrorHandlerV3);
        }

        void setEndlessScoreDone(string result)
        {
            try
            {
                SetEndlessScoreResult ret = new SetEndlessScoreResult();
                
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);

                ret.IsSuccess = (code == 1);
                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, ApiDefine.UrlSetSkin, result);
                    return;
                }

                // data is required on success. Without it the indexer throws, and the parse-error
                // path runs instead of the callback.
                Hashtable data = (Hashtable)response["data"];
                ret.OwnRank = Convert.ToInt32(data["ownRank"]);

                ret.strErr = Convert.ToString(response["err"]);

                if (_cbSetEndlessScoreDone != null)
                {
                    _cbSetEndlessScoreDone(ret);
                }
            }
            catch (Exception)
            {
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, ApiDefine.UrlSetSkin, result);
            }
        }
        #endregion

        /// <summary>
        /// Shared reply handler for endpoints that return only code and err. Code 1 copies err,
        /// runs the offline sync check, then calls cb. Any other code goes to ErrorHandlerV3 as
        /// InternalError with this url, and cb is not called. Malformed JSON or a null parse goes
        /// to ErrorHandlerV3 as DataParseError with code 0.
        /// </summary>
        void commonResultHandler(string result, string url, RestfulDelegate<IRestfulResult> cb)
        {
            try
            {
                RestfulResult ret = new RestfulResult();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                int code = Convert.ToInt32(response["code"]);
                ret.IsSuccess = (code == 1);

                if (!ret.IsSuccess)
                {
                    ErrorHandlerV3(WZLZRestfulApiErrorType.InternalError, code, url, result);
                    return;
                }

                ret.strErr = Convert.ToString(response["err"]);
                checkWhetherSyncToServer();
                if (cb != null)
                {
                    cb(ret);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace.ToString());
                ErrorHandlerV3(WZLZRestfulApiErrorType.DataParseError, 0, url, result);
            }

        }

        /// <summary>
        /// Runs after successful replies. When the option data says Offline, it gathers pending
        /// data from WZLZDataManager and uploads it through the shared instance; Online does
        /// nothing. For example, a timeout sets Offline, the next successful reply calls this, and
        /// if SyncToServer succeeds cbSyncToServerDone sets Online again. If the upload fails, the
        /// mode stays Offline and the next successful reply tries again.
        /// </summary>
        private void checkWhetherSyncToServer()
        {
            NetworkMode netmode = WZLZDataManager.Instance().OptionData.GetNetworkMode();
			//if offline mode
			if (netmode == NetworkMode.Offline)
			{
				string syncData =  WZLZDataManager.Instance().GetSyncToServerData();
				// Passing null makes SyncToServer fall back to ErrorHandlerV3, so transport errors
				// during the upload are still logged and can set Offline again.
				WZLZServer.SharedServer().SyncToServer( syncData, new RestfulDelegate<IRestfulResult>(cbSyncToServerDone), null);			
			}
        }
        /// <summary>
        /// Reached only when the sync reply's code is 1, because cbSyncToServer returns before the
        /// callback on any other code.
        /// </summary>
        private void cbSyncToServerDone(IRestfulResult result)
        {
            WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Online);

        }
        /// <summary>
        /// Central error sink, also given to the manager for transport failures. It always logs the
        /// type, code, url and raw data. HTTPError and TimeOut switch to Offline without a dialog.
        /// InternalError is passed to InternalErrorHandlerV3 and leaves the mode unchanged.
        /// DataParseError shows a dialog with the api name and raw data, then switches to Offline.
        /// Other error types are only logged.
        /// </summary>
        public static void ErrorHandlerV3(WZLZRestfulApiErrorType errorType, int code, string url, string data, commonCallbackString cb = null, HTTPType httpType = HTTPType.Get)
        {
            TTPLogger.Log("------------WZLZServer Error------------" + "\n" + "[ErrorType]: " + errorType + "\n"+ "[ReturnCode]: " + code + "\n"+ "[URL]: " + url + "\n"+ "[Data]: " +data);
            string strApi = getApiNameFromUrl(url);
            // The dialog title is looked up by id in the localized text table.
            // InternalErrorHandlerV3 uses the same id.
            string strTitle = LocalTextManager.SharedTextManager().GetText(604);
            string strMess = string.Empty;

            if (errorType == WZLZRestfulApiErrorType.HTTPError)
            {
                WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Offline);
            }
            else if (errorType == WZLZRestfulApiErrorType.InternalError)
            {
                InternalErrorHandlerV3(code, url, data);
            }

            else if (errorType == WZLZRestfulApiErrorType.TimeOut)
            {
                WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Offline);
            }
            else if (errorType == WZLZRestfulApiErrorType.DataParseError)
            {
                strMess += "\n api: " + strApi;
                strMess += "\n data:" + data;
                NetWorkErrorHandler.SharedInstance().ShowDialog(strTitle, strMess, null, true);
                WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Offline);
            }
        }

        /// <summary>
        /// Turns a server code into a dialog. Codes 0, 2, 3 and 5 show the api name and raw data;
        /// 6, 7 and 8 show nothing; 9 adds the REQUEST_FAILED prefix. Any unlisted code also shows
        /// the number, so code 4 from a url ending in x/y/getRank shows api getRank, code 4 and the
        /// data.
        /// </summary>
        public static void InternalErrorHandlerV3(int code, string url, string data, commonCallbackString cb = null)
        {
            string strTitle = LocalTextManager.SharedTextManager().GetText(604);
            string strMess = string.Empty;
            string strApi = getApiNameFromUrl(url);

            if (code == 0 || code == 2 || code == 3 || code == 5)
            {
                strMess += "\n api: " + strApi;
                strMess += "\n data:" + data;
                NetWorkErrorHandler.SharedInstance().ShowDialog(strTitle, strMess, null, false);
            }

            else if (code == 6 || code == 7 || code == 8)
            {
               
            }
            else if (code == 9)
            {
                strMess = "REQUEST_FAILED";
                strMess += "\n api: " + strApi;
                strMess += "\n data:" + data;
                NetWorkErrorHandler.SharedInstance().ShowDialog(strTitle, strMess, null, false);

            }
            else if (code == 99)
            {
                //版本不合直接切換離線模式
                strMess = LocalTextManager.SharedTextManager().GetText(607);
                strMess += "\n api: " + strApi;
                NetWorkErrorHandler.SharedInstance().ShowDialog(strTitle, strMess, null, true);
            }

            else
            {
                strMess += "\n api: " + strApi;
                strMess += "\n code: " + code;
                strMess += "\n data:" + data;
                NetWorkErrorHandler.SharedInstance().ShowDialog(strTitle, strMess, null, false);
            }
        }

        /// <summary>
        /// Returns the text after the last slash; for example, a/b/getRank gives getRank. Split
        /// always returns at least one element, so the index is valid. A url ending in a slash
        /// gives an empty string, and null or empty input returns empty.
        /// </summary>
        static string getApiNameFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            string[] strTemp = url.Split('/');
            int length = strTemp.Length;
            return strTemp[length - 1];
        }


        void switchToLocalMode()
        {
            WZLZSceneManager.SharedSceneManager().PopToLoginScene();
            UILoading.sharedIntance().PlayHideAnim();
            UIWaitingMask.Intance().Hide();
        }

        void retry()
        {
        }


        #region GetAnnouncement
        /// <summary>
        /// Callback for the announcement request, declared next to the only method that uses it.
        /// </summary>
        private RestfulDelegate<Announcement> _cbGetAnnouncement;

        public void GetAnnouncement(RestfulDelegate<Announcement> cb)
        {
            _cbGetAnnouncement = cb;
            _restfulApiMng.GetAnnouncement(_token, new commonCallbackString(cbGetAnnouncement), null);
        }

        /// <summary>
        /// Unlike the other handlers, failures never reach ErrorHandlerV3. Any exception, including
        /// a missing data object, calls the callback with null, so callers must handle a null
        /// announcement.
        /// </summary>
        void cbGetAnnouncement(string result)
        {

            try
            {
                Announcement ret = new Announcement();
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                // Convert.ToBoolean treats any nonzero numeric code as success, which is broader
                // than the code == 1 tests elsewhere. A code that does not convert throws and
                // falls through to the null callback.
                ret.IsSuccess = System.Convert.ToBoolean(response["code"]);
                ret.strErr = Convert.ToString(response["err"]);
                Hashtable data = (Hashtable)response["data"];
                ret.title = Convert.ToString(data["title"]);
                ret.content = Convert.ToString(data["content"]);

                if (_cbGetAnnouncement != null)
                {
                    _cbGetAnnouncement(ret);
                }
            }
            catch (Exception)
            {
                if (_cbGetAnnouncement != null)
                {
                    _cbGetAnnouncement(null);
                }
            }

        }


        #endregion

		#region AddCharge

		private RestfulDelegate<IRestfulResult> _cbAddCharge;

		public void AddCharge(int productId, RestfulDelegate<IRestfulResult> cb = null)
		{
			_cbAddCharge = cb;
			// Reports a purchase of productId, passing null as the manager's error handler.
			_restfulApiMng.AddCharge(_token, productId, new commonCallbackString(cbAddCharge), null);
		}

		/// <summary>
		/// This handler has no try/catch, so malformed JSON throws out of the callback into the
		/// manager. Success uses the same nonzero-is-true conversion as cbGetAnnouncement, and a
		/// failure is not reported to ErrorHandlerV3.
		/// </summary>
		void cbAddCharge(string result)
		{

			RestfulResult ret = new RestfulResult();
			Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
			ret.IsSuccess = System.Convert.ToBoolean(response["code"]);
			ret.strErr = Convert.ToString(response["err"]);
			if (_cbAddCharge != null)
			{
				_cbAddCharge(ret);
			}
		}

		#endregion

        /// <summary>
        /// Converts Unix seconds to DateTime ticks, which count 100-nanosecond units from year 1.
        /// Time 0 gives 621355968000000000, and each second adds 10000000. The epoch is built
        /// without a DateTimeKind, and Ticks does not depend on the kind.
        /// </summary>
        public long UnixTimeToMonoTime(long time)
        {
            System.DateTime _epochTime = new System.DateTime(1970, 1, 1);
            _epochTime = _epochTime.AddSeconds(time);
            return _epochTime.Ticks;
        }

    }

}
