/*
 * Base for every login flow on the login scene. Subclasses override Login to gather an identity
 * and then call login. login sends that identity, with the device id and name, to the game server
 * and routes the reply to cbLoginDone (a virtual, so subclass overrides win) or to
 * cbNetworkErrorHandler. Success handlers then either push local progress with syncToServer,
 * replace it from the server result, or let the player pick in the controller's data-choose
 * dialog. Each path ends in enterGameOnline or enterGameOffline, which store the network mode and
 * call the controller's EnterGame. Binding flows run bindSNS, bindingSNSDone and the cover-data
 * callbacks, which share _snsUser and _localUser between steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class LoginBase
{
    /// <summary>
    /// Social binding id from the saved profile. The Wechat and Weibo re-login classes set it
    /// before fetching account info, so snsLoingDone can tell whether another social account has
    /// signed in.
    /// </summary>
    protected string _oldSocialId = string.Empty;

    protected LoginSceneController _controller;

    /// <summary>
    /// Login result kept while the data-choose dialog opened by snsLoingDone is showing, so
    /// UseServerData can apply it after the player chooses.
    /// </summary>
    protected LoginToWZLZServerResult _loginResult;
    /// <summary>
    /// Local profile captured by bindingLoginToGetToken and shown as the local side of the binding
    /// data-choose dialog.
    /// </summary>
    protected UserInfo _localUser;
    /// <summary>
    /// Social profile built by bindSNS. bindingSNSDataChoose fills in the server's counts, and
    /// bindingSNSDone, chooseLocalData or chooseServerData copy it into the saved profile, so
    /// bindSNS must run before any of them.
    /// </summary>
    protected UserInfo _snsUser;

    protected LoginToWZLZServerResult _serverData;

    protected delegate void cbBindingSNSDone(BindingSNSResult result);

    public LoginBase(LoginSceneController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Empty here; each flow overrides it as its entry point.
    /// </summary>
    virtual public void Login()
    {
    }

    protected void login(SNSPlatform platform,
                         string bindingId,
                         string bindingName,
                         int avatarType,
                         string avatarData,
                         List<string> lstFriendIds,
                         RestfulDelegate<LoginToWZLZServerResult> thisLoginDone = null,
                         RestfulApiErrorHandler thisErrorHandler = null)
    {
        // Null callbacks fall back to the defaults. Because cbLoginDone is virtual, the fallback
        // resolves to the subclass override; for example, a WeiboBinding login finishes in
        // WeiboFirstTimeLogin.cbLoginDone.
        if (thisLoginDone == null)
        {
            thisLoginDone = cbLoginDone;
        }
        if (thisErrorHandler == null)
        {
            thisErrorHandler = cbNetworkErrorHandler;
        }

        // Every request carries this device's id, which snsLoingDone later compares with the
        // device id the server returns.
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string deviceName = SystemInfo.deviceName;

        WZLZServer.SharedServer().LoginToWZLZServer(platform,
                                                    bindingId,
                                                    bindingName,
                                                    avatarType,
                                                    avatarData,
                                                    lstFriendIds,
                                                    deviceId,
                                                    deviceName,
                                                    thisLoginDone,
                                                    thisErrorHandler);
        // Stored as DateTime.Now ticks as soon as the request is issued, whatever the outcome.
        WZLZDataManager.Instance().AccountData.SetLastLoginTime( System.DateTime.Now.Ticks );
    }
    /// <summary>
    /// Default success path: store the server's user id and friend list, then let
    /// checkWhetherSyncToServer decide how to enter. A failed result still lets the player in, but
    /// offline.
    /// </summary>
    virtual protected void cbLoginDone(LoginToWZLZServerResult result)
    {
        if (result.IsSuccess)
        {
            WZLZDataManager.Instance().AccountData.SetUserId(result.UserId);
            WZLZDataManager.Instance().SocialData.SetWzlzFriends(result.LstFriends);
            checkWhetherSyncToServer();
        }
        else
        {
            enterGameOffline();
        }
    }

    /// <summary>
    /// Shared error callback for login and sync requests; any transport error sends the player into
    /// offline play.
    /// </summary>
    protected void cbNetworkErrorHandler(WZLZRestfulApiErrorType errorType,
                                          int errorcode,
                                          string url = "",
                                          string data = "",
                                          TTPTools.commonCallbackString cb = null,
                                          HTTPType httpType = HTTPType.Get)
    {
        enterGameOffline();

        string title = LocalTextManager.SharedTextManager().GetText(604);

        string message = "\n code: " + errorcode;
        message += "\n data: " + data;

    }

    /// <summary>
    /// The mode is saved before EnterGame so the next login's checkWhetherSyncToServer and
    /// snsLoingDone know how the last session ran.
    /// </summary>
    protected void enterGameOffline()
    {
        WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Offline);
        _controller.EnterGame();
    }
    protected void enterGameOnline()
    {
        WZLZDataManager.Instance().OptionData.SetNetworkMode(NetworkMode.Online);
        _controller.EnterGame();
    }

    /// <summary>
    /// Offline here means the previous session was played offline, so its local progress is
    /// uploaded first; syncToServer then enters online on success or offline on failure. Otherwise
    /// the game opens online at once.
    /// </summary>
    protected void checkWhetherSyncToServer()
    {
        NetworkMode mode = WZLZDataManager.Instance().OptionData.GetNetworkMode();
        if ( mode==NetworkMode.Offline )
        {
            syncToServer();
        }
        else
        {
            enterGameOnline();
        }
    }

    /// <summary>
    /// Collects local progress through the data manager as one string and posts it; errors go to
    /// cbNetworkErrorHandler and end offline.
    /// </summary>
    protected void syncToServer()
    {
        string data = WZLZDataManager.Instance().GetSyncToServerData();
        WZLZServer.SharedServer().SyncToServer( data, cbSyncToServerDone, cbNetworkErrorHandler );
    }

    void cbSyncToServerDone(IRestfulResult result)
    {
        if (result.IsSuccess)
        {
            enterGameOnline();
        }
        else
        {
            enterGameOffline();
        }
    }

    /// <summary>
    /// Success handler for returning social logins. If the last mode was Offline, server data
    /// overwrites local when the server saw another device, or this device with another social
    /// account, and the game then enters online. If the last mode was Online and a device id is
    /// missing, the game enters as is. On the same device, another account overwrites local data,
    /// while the same account uploads it. On another device, another account overwrites local data,
    /// while the same account opens the choose dialog.
    /// </summary>
    protected void snsLoingDone(LoginToWZLZServerResult result, SNSPlatform platform)
    {
        if (result.IsSuccess)
        {
            WZLZDataManager.Instance().AccountData.SetUserId( result.UserId );
            WZLZDataManager.Instance().SocialData.SetWzlzFriends(result.LstFriends);

            // Read before any enterGame call changes it, so it still reflects the previous
            // session.
            NetworkMode lastMode = WZLZDataManager.Instance().OptionData.GetNetworkMode();
            // Just set from the fetched account info, while _oldSocialId came from the saved
            // profile, so a mismatch means a different social account.
            string currentSocialId = WZLZDataManager.Instance().SocialData.GetId();

            if( lastMode==NetworkMode.Offline )
            {
                if ( result.DeviceId== SystemInfo.deviceUniqueIdentifier )
                {
                     if( currentSocialId != _oldSocialId ) // 是本设备，不同 Social 账号
                    {
                        // 同步 Server 数据到 local , 原来离线的数据覆盖掉
                        WZLZDataManager.Instance().SetDataByLoginResult( result );
                    }
                }
                else // 不同的设备
                {
                    WZLZDataManager.Instance().SetDataByLoginResult( result );
                }
                enterGameOnline();
            }
            else // online
            {
                string deviceId = SystemInfo.deviceUniqueIdentifier;

                // Without both ids no device comparison is possible, so the game enters online
                // without touching local data.
                if (string.IsNullOrEmpty(result.DeviceId) || string.IsNullOrEmpty(deviceId)) // 取不到 设备id
                {
                    enterGameOnline();
                }
                else if (result.DeviceId == deviceId) // 是本设备
                {
                    if( currentSocialId != _oldSocialId )
                    {
                        WZLZDataManager.Instance().SetDataByLoginResult( result );
                        enterGameOnline();
                    }
                    else
                    {
                        // 离线的数据同步到服务器
                        syncToServer();
                    }
                }
                else // 不同的设备
                {
                    if (currentSocialId != _oldSocialId)
                    {
                        WZLZDataManager.Instance().SetDataByLoginResult(result);
                        enterGameOnline();
                    }
                    else
                    {
                        // Kept for UseServerData, which runs only after the dialog closes.
                        _loginResult = result;
                        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
                        // Profile built from the server result to show beside the local one; its
                        // avatar is always treated as an HTTP URL.
                        UserInfo serverData = new UserInfo();
                        serverData.Platform = platform;
                        serverData.AvatarType = AvatarType.HTTP;
                        serverData.AvatarData = result.AvatarData;
                        serverData.Name = result.UserName;
                        serverData.StarCount = result.Star;
                        serverData.RainbowCount = result.Rainbow;
                        serverData.WingCount = result.Wing;
                        serverData.LastLoginTime = result.LastLoginTime;

                        string title = "数据同步选择";
                        string message = "发现在 [" + result.DeciceName + "] 设备上有之前的游戏数据，选择哪个数据继续游戏？";
                        _controller.ShowDataChooseDialog(title, message, localData, serverData, UseLocalData, UseServerData);
                    }
                }
            }            
        }
        else
        {
            enterGameOffline();
        }
    } 
    
    /// <summary>
    /// Dialog choice: local progress wins and is uploaded, and game entry then depends on the sync
    /// result.
    /// </summary>
    public void UseLocalData()
    {
        syncToServer();
    }

    /// <summary>
    /// Dialog choice: server progress overwrites local. With no saved result the overwrite is
    /// skipped, but the game still enters online.
    /// </summary>
    public void UseServerData()
    {
        if (_loginResult != null)
        {
            WZLZDataManager.Instance().SetDataByLoginResult( _loginResult );
        }
        enterGameOnline();
    }

    /// <summary>
    /// First binding step: logs in with the saved name and avatar under NoPlatform, using the
    /// device id as binding id and no friends, and cb receives the result instead of cbLoginDone.
    /// With no saved profile it logs an error and returns, so cb never runs.
    /// </summary>
    protected void bindingLoginToGetToken(RestfulDelegate<LoginToWZLZServerResult> cb)
    {
        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (localData == null)
        {
            TTPLogger.LogError("userinfo == null");
            return;
        }        

        _localUser = localData;
        SNSPlatform platform = SNSPlatform.NoPlatform;
        string name = localData.Name;
        string id = SystemInfo.deviceUniqueIdentifier;
        int avatarType = (int)localData.AvatarType;
        string avatarData = localData.AvatarData;

        login(platform, id, name, avatarType, avatarData, null, cb);
    }

    /// <summary>
    /// Builds _snsUser from the social data fetched earlier, then asks the server to bind it; the
    /// reply goes to bindingSNSDone or cbBindingErrorHandler.
    /// </summary>
    protected void bindSNS(SNSPlatform platform, List<string> lstFriendsId = null)
    {
        _snsUser = new UserInfo();
        _snsUser.Platform = platform;
        _snsUser.BindingId = WZLZDataManager.Instance().SocialData.GetId();
        _snsUser.Name = WZLZDataManager.Instance().SocialData.GetName();
        _snsUser.AvatarType = AvatarType.HTTP;
        _snsUser.AvatarData = WZLZDataManager.Instance().SocialData.GetAvatarUrl();

        WZLZServer.SharedServer().BindingSNS(platform, _snsUser.BindingId, _snsUser.Name, 1, _snsUser.AvatarData, bindingSNSDone, cbBindingErrorHandler);
    }    

    /// <summary>
    /// Code 1: the social identity is copied onto the saved profile and a normal login runs with
    /// the social friends, ending in cbLoginDone. Code 2: the player must choose between two sets
    /// of progress. Any other code is reported through the controller and the game is not entered.
    /// </summary>
    protected void bindingSNSDone(BindingSNSResult result)
    {
        if (result.Code == 1) // 绑定成功
        {
            UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();

            localData.Platform = _snsUser.Platform;
            localData.BindingId = _snsUser.BindingId;
            localData.Name = _snsUser.Name;
            localData.AvatarType = _snsUser.AvatarType;
            localData.AvatarData = _snsUser.AvatarData;

            WZLZDataManager.Instance().AccountData.SetUserInfo(localData);

            login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, WZLZDataManager.Instance().SocialData.GetSNSFriends());
        }
        else if (result.Code == 2) // 另一个登录中有记录
        {
            // 不用现在的userId 进行登录
            bindingSNSDataChoose(result);
        }
        else
        {
            _controller.LoginLogicError("Binding SNS Error", result.strErr);
        }
    }

    private void bindingSNSDataChoose(BindingSNSResult result)
    {
        Debug.Log("bindingWeiboDataChoose()");
        string title = "数据同步选择";
        string message = "绑定的账号之前有游戏数据，选择哪一个游戏数据继续进行游戏？";

        // The server's counts and time fill the social side so the dialog can compare them with
        // _localUser.
        _snsUser.StarCount = result.Star;
        _snsUser.RainbowCount = result.Rainbow;
        _snsUser.WingCount = result.Wing;
        _snsUser.LastLoginTime = result.Time;

        _controller.ShowDataChooseDialog(title, message, _localUser, _snsUser, chooseLocalData, chooseServerData);
    }

    /// <summary>
    /// Clears the saved social token and its time and hides both overlays; the player stays on the
    /// login scene.
    /// </summary>
    protected void cbBindingErrorHandler(WZLZRestfulApiErrorType errorType,
                                              int errorcode,
                                              string url = "",
                                              string data = "",
                                              TTPTools.commonCallbackString cb = null,
                                              HTTPType httpType = HTTPType.Get)
    {
        Debug.LogError("binding Error: " + errorcode);
        WZLZDataManager.Instance().AccountData.SetSocialToken(string.Empty);
        WZLZDataManager.Instance().AccountData.SetSocialTokenTime(0);

        UIWaitingMask.Intance().Hide();
        UILoading.sharedIntance().Hide();
    }

    /// <summary>
    /// Keeps local progress under the social identity, saves it, and sends choice value 1;
    /// SetCoverDataLocalDone continues.
    /// </summary>
    protected void chooseLocalData()
    {
        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
        localData.BindingId = _snsUser.BindingId;
        localData.Platform = _snsUser.Platform;
        localData.Name = _snsUser.Name;
        localData.AvatarType = _snsUser.AvatarType;
        localData.AvatarData = _snsUser.AvatarData;
        WZLZDataManager.Instance().AccountData.SetUserInfo(localData);

        WZLZServer.SharedServer().SetCoverData(_snsUser.Platform, localData.BindingId, localData.Name, 1, SetCoverDataLocalDone, null);
    }

    /// <summary>
    /// Replaces the saved profile with the social one, then sends choice value 2;
    /// SetCoverDataServerDone continues with a fresh login.
    /// </summary>
    protected void chooseServerData()
    {
        WZLZDataManager.Instance().AccountData.SetUserInfo(_snsUser);

        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();

        WZLZServer.SharedServer().SetCoverData(_snsUser.Platform, localData.BindingId, localData.Name, 2, SetCoverDataServerDone, null);
    }

    /// <summary>
    /// After the server side is chosen, logs in again with the saved social identity and friends,
    /// ending in cbLoginDone.
    /// </summary>
    protected void SetCoverDataServerDone(BasicGameData result)
    {
        if (result.IsSuccess)
        {
            UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
            List<string> lstFriends = WZLZDataManager.Instance().SocialData.GetSNSFriends();
            login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, lstFriends);
        }
        else
        {
            _controller.LoginLogicError("Binding Error", "Set Cover Server Data Error");
        }
    }

    /// <summary>
    /// Local side kept: reuses checkWhetherSyncToServer, which uploads local progress only if the
    /// last session was offline.
    /// </summary>
    protected void SetCoverDataLocalDone(BasicGameData result)
    {
        if (result.IsSuccess)
        {
            checkWhetherSyncToServer();
        }
        else
        {
            _controller.LoginLogicError("Binding Error", "Set Cover Local Data Error");
        }
    }

    /// <summary>
    /// Reads time as DateTime ticks and returns false only while that moment is still in the
    /// future. A past moment, or text long.Parse rejects, counts as expired and the exception is
    /// logged; for example, "0" is year 1, so it is expired.
    /// </summary>
    protected bool isExpire(string time)
    {
        try
        {
            long ticks = long.Parse(time);
            DateTime dt = new DateTime(ticks);
            if (DateTime.Now < dt)
            {
                return false;
            }
        }
        catch (Exception e)
        {
            TTPLogger.Log(e.ToString());
        }
        return true;
    }
}
