/*
 * First-time WeChat login as a chain of callbacks. Init calls wechatAuth, and cbWechatAuthDone
 * saves the token and its expiry. getWechatUserInfo fetches the account, and cbWechatUserInfoDone
 * stores its id, name and avatar URL in the social data. wechatLoginDone then sends them to the
 * game server with no friend list. wechatLoginDone is the hook subclasses replace. A failure
 * before the server call goes to wechatLoginError, which shows a dialog instead of entering the
 * game.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class WechatFirstTimeLogin : LoginBase
{
    public WechatFirstTimeLogin(LoginSceneController controller)
        : base(controller)
    {

    }

    public override void Login()
    {
        WechatWrapper.Instance().Init(wechatAuth);
    }

    protected void wechatAuth()
    {
        WechatWrapper.Instance().Login(cbWechatAuthDone);
    }

    virtual protected void cbWechatAuthDone(ISNSResult result)
    {
        // The wrapper's result must be a WechatResultBase for this cast to succeed.
        WechatResultBase wechatResult = (WechatResultBase)result;
        if (wechatResult.IsSuccess)
        {
            Debug.Log("cbWechatAuthDone SetSocialToken//SetSocialTokenTime:" + wechatResult.ExpireTime);
            WZLZDataManager.Instance().AccountData.SetSocialToken(wechatResult.Token);
            WZLZDataManager.Instance().AccountData.SetSocialTokenTime(wechatResult.ExpireTime);

            getWechatUserInfo();
        }
        else
        {
            wechatLoginError(WZLZRestfulApiErrorType.HTTPError, -1);
        }
    }

    protected void getWechatUserInfo()
    {
        WechatWrapper.Instance().AccountInfo(cbWechatUserInfoDone);
    }

    virtual protected void cbWechatUserInfoDone(ISNSAccountInfo result)
    {
        Debug.Log("cbWechatUserInfoDone: " + result.Id + " - " + result.Name);
        Debug.Log("cbWechatUserInfoDone: " + result.AvatarUrl);
        if (result.IsSuccess)
        {
            WZLZDataManager.Instance().SocialData.SetId(result.Id);
            WZLZDataManager.Instance().SocialData.SetName(result.Name);
            WZLZDataManager.Instance().SocialData.SetAvatarUrl(result.AvatarUrl);
            wechatLoginDone();
        }
        else
        {
            wechatLoginError(WZLZRestfulApiErrorType.HTTPError, -1);
        }
    }

    /// <summary>
    /// Reached only after the account info is stored; WechatBinding overrides it to bind instead of
    /// logging in.
    /// </summary>
    virtual protected void wechatLoginDone()
    {
        loginByWechatAccount();
    }

    /// <summary>
    /// Reuses the saved profile if there is one, otherwise starts a new one, and overwrites its
    /// identity fields with the WeChat account before saving and logging in.
    /// </summary>
    void loginByWechatAccount()
    {
        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (localData == null)
        {
            localData = new UserInfo();
        }
        localData.Platform = SNSPlatform.Wechat;
        localData.BindingId = WZLZDataManager.Instance().SocialData.GetId();
        localData.Name = WZLZDataManager.Instance().SocialData.GetName();
        localData.AvatarType = AvatarType.HTTP;
        localData.AvatarData = WZLZDataManager.Instance().SocialData.GetAvatarUrl();

        WZLZDataManager.Instance().AccountData.SetUserInfo(localData);

        login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, null);
    }

    /// <summary>
    /// Clears the saved token and its expiry, hides both overlays, and shows a dialog with the
    /// code; the game is not entered.
    /// </summary>
    protected void wechatLoginError(WZLZRestfulApiErrorType errorType,
                                          int code,
                                          string url = "",
                                          string data = "",
                                          TTPTools.commonCallbackString cb = null,
                                          HTTPType httpType = HTTPType.Get)
    {
        Debug.LogError("Wechat Loing Error: " + code);
        WZLZDataManager.Instance().AccountData.SetSocialToken(string.Empty);
        WZLZDataManager.Instance().AccountData.SetSocialTokenTime(0);

        UIWaitingMask.Intance().Hide();
        UILoading.sharedIntance().Hide();

        string title = LocalTextManager.SharedTextManager().GetText(604);

        string message = "Wechat Login Error: " + code;
        NetWorkErrorHandler.SharedInstance().ShowDialog(title, message, null);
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
}
