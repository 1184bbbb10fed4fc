/*
 * First-time Weibo login as a chain of callbacks. Init calls weiboAuth, and cbWeiboAuthDone saves
 * the token and its expiry. cbWeiboUserInfoDone stores the account's id, name and avatar URL, and
 * cbFriendListDone stores the friend ids. weiboLoginDone then sends the profile and friends to the
 * game server. Unlike the WeChat flow it adds the friend-list step. A failure at any step before
 * the server call goes to weiboLoginError, which shows a dialog instead of entering the game.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class WeiboFirstTimeLogin : LoginBase
{
    public WeiboFirstTimeLogin( LoginSceneController controller )
        : base(controller)
    {

    }

    public override void Login()
    {
        WeiboWrapper.Instance().Init(weiboAuth);
    }    

    protected void weiboAuth()
    {
        WeiboWrapper.Instance().Login(cbWeiboAuthDone);
    }

    virtual protected void cbWeiboAuthDone(ISNSResult result)
    {
        // The wrapper's result must be a WeiboResultBase for this cast to succeed.
        WeiboResultBase weiboResult = (WeiboResultBase)result;
        if (weiboResult.IsSuccess)
        {
            Debug.Log("cbWeiboAuthDone SetSocialToken//SetSocialTokenTime:" + weiboResult.ExpireTime);
            WZLZDataManager.Instance().AccountData.SetSocialToken(weiboResult.Token);
            WZLZDataManager.Instance().AccountData.SetSocialTokenTime(weiboResult.ExpireTime);

            getWeiboUserInfo();
        }
        else
        {
            weiboLoginError(WZLZRestfulApiErrorType.HTTPError, -1);
        }
    }

    protected void getWeiboUserInfo()
    {
        WeiboWrapper.Instance().AccountInfo(cbWeiboUserInfoDone);
    }

    virtual protected void cbWeiboUserInfoDone(ISNSAccountInfo result)
    {
        if (result.IsSuccess)
        {
            WZLZDataManager.Instance().SocialData.SetId(result.Id);
            WZLZDataManager.Instance().SocialData.SetName(result.Name);
            WZLZDataManager.Instance().SocialData.SetAvatarUrl(result.AvatarUrl);

            // Friend ids are requested only after the profile is stored, so weiboLoginDone runs
            // only once both steps succeed.
            WeiboWrapper.Instance().FriendList(cbFriendListDone);
        }
        else
        {
            weiboLoginError(WZLZRestfulApiErrorType.HTTPError, -1);
        }
    }
    
    virtual protected void cbFriendListDone(ISNSFriends result)
    {
        if( result.IsSuccess)
        {
            WZLZDataManager.Instance().SocialData.SetSNSFriends(result.lstFriendsId);

            weiboLoginDone();
        }
        else
        {
            weiboLoginError( WZLZRestfulApiErrorType.HTTPError, -1, "Weibo Getfriends Error: " + result.strErr  );
        }
    }

    /// <summary>
    /// Reached after profile and friends are stored; WeiboBinding overrides it to bind instead of
    /// logging in.
    /// </summary>
    virtual protected void weiboLoginDone()
    {
        loginToWzlzServer();
    }

    /// <summary>
    /// Reuses the saved profile if there is one, otherwise starts a new one, and overwrites its
    /// identity with the Weibo account; the stored friend ids are sent with the login.
    /// </summary>
    void loginToWzlzServer()
    {
        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (localData == null)
        {
            localData = new UserInfo();
        }
        localData.Platform = SNSPlatform.SinaWeibo;
        localData.BindingId = WZLZDataManager.Instance().SocialData.GetId();
        localData.Name = WZLZDataManager.Instance().SocialData.GetName();
        localData.AvatarType = AvatarType.HTTP;
        localData.AvatarData = WZLZDataManager.Instance().SocialData.GetAvatarUrl();

        WZLZDataManager.Instance().AccountData.SetUserInfo(localData);

        List<string> lstFriends = WZLZDataManager.Instance().SocialData.GetSNSFriends();
        login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, lstFriends);
    }

    /// <summary>
    /// The server result is taken as is: friends and all progress are overwritten from it before
    /// entering online.
    /// </summary>
    override protected void cbLoginDone(LoginToWZLZServerResult result)
    {
        if (result.IsSuccess)
        {
            WZLZDataManager.Instance().SocialData.SetWzlzFriends(result.LstFriends);
            WZLZDataManager.Instance().SetDataByLoginResult(result);
            enterGameOnline();
        }
        else
        {
            enterGameOffline();
        }
    }

    /// <summary>
    /// Clears the saved token and its expiry, hides both overlays, and shows a dialog with the
    /// code; the game is not entered.
    /// </summary>
    protected void weiboLoginError(
        WZLZRestfulApiErrorType errorType,
        int code,
        string url = "",
        string data = "",
        TTPTools.commonCallbackString cb = null,
        HTTPType httpType = HTTPType.Get)
    {
        Debug.LogError("Weibo Login Error: " + code);
        WZLZDataManager.Instance().AccountData.SetSocialToken(string.Empty);
        WZLZDataManager.Instance().AccountData.SetSocialTokenTime(0);

        UIWaitingMask.Intance().Hide();
        UILoading.sharedIntance().Hide();

        string title = LocalTextManager.SharedTextManager().GetText(604);

        string message = "Weibo Login Error: " + code;
        NetWorkErrorHandler.SharedInstance().ShowDialog(title, message, null);
    }
}
