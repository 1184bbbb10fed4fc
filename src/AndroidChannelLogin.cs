/*
 * Logs in through the Android channel plugin and then to the game server, with a new-user path
 * where a name and avatar are chosen before entering the game. The plugin callback passes an
 * account to the base login call, and cbLoginDone sends new users to the create-user dialog. That
 * dialog's answer reaches SetUserInfo, which sends the account info and finishes in
 * cbSetUserInfoDone. roleId and roleName are filled along the way so the Bilibili channel can be
 * told about the role, and a failed server login enters offline play.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Xml;            // 用于解析XML类。
using System.Diagnostics;

using quicksdk;   
using WuZiLianZhu;

public class AndroidChannelLogin : LoginBase {
    private AndroidChannelType type;
    
    private LoginBase bilibiliLogin;

    private string roleId = string.Empty;
    private string roleName = string.Empty;

    public AndroidChannelLogin(LoginSceneController ctr)
        : base(ctr) {
        // The channel is read once here; every later Bilibili check uses this cached value.
        type = AndroidChannel.GetCurrentChannel();
    }

    public override void Login() {
        AndroidChannelPluginManager.Instance().Login(
            new ACPCallbackUserinfo(cbPluginLoginSuccess),
            new ACPCallbackString(cbPluginLoginFail));
    }

    public void cbPluginLoginSuccess(UserInfo user) {
        UserInfo userDefault;
        // A previously saved account wins over the plugin user, so the plugin's id and name are
        // used only when nothing was saved yet.
        bool bExist = WZLZDataManager.Instance().AccountData.HasUserInfo();
        if (bExist) {
            userDefault = WZLZDataManager.Instance().AccountData.GetUserInfo();
        } else {
            userDefault = new UserInfo();
            userDefault.Platform = SNSPlatform.AndroidChannel;
            userDefault.BindingId = user.BindingId;
            userDefault.Name = user.Name;
            userDefault.AvatarType = AvatarType.Local;
            userDefault.AvatarData = WZLZDefine.LocalAvatarDog;
            WZLZDataManager.Instance().AccountData.SetUserInfo(userDefault);
        }
        login(userDefault.Platform, userDefault.BindingId,
            userDefault.Name, (int)userDefault.AvatarType,
            userDefault.AvatarData, null, null, null);
    }

    public void cbPluginLoginFail(string msg) {
        UnityEngine.Debug.Log("cbPluginLoginFail: " + msg);
        _controller.LoginLogicError("Login Error", msg);
    }

    protected override void cbLoginDone(LoginToWZLZServerResult result) {
        UnityEngine.Debug.Log("cbLoginDone: " + type);
        if (result.IsSuccess) {
            string uid = result.UserId;
            
            // Saved for cbSetUserInfoDone, which reports the role to the Bilibili plugin after the
            // new user has picked a name.
            roleId = result.UserId;
            if (result.IsNewUser) {
                _controller.ShowCreateUserDialog(uid, new SetUserInfoHandler(SetUserInfo));
            } else {
                if (type == AndroidChannelType.Bilibili) {
                    AndroidChannelPluginManager.Instance().NotifyZone(result.UserId, result.UserName);
                }

                WZLZDataManager.Instance().SetDataByLoginResult(result);
                enterGameOnline();
            }                
        } else {
            enterGameOffline();
        }
    }

    public void SetUserInfo(string name, string avatarData) {
        UserInfo userInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (userInfo != null) {
            // The id is cleared on the stored copy while the new name and avatar are written over
            // it; without stored info only the server request is sent.
            userInfo.Id = string.Empty;
            userInfo.Name = name;
            userInfo.AvatarData = avatarData;
            WZLZDataManager.Instance().AccountData.SetUserInfo(userInfo);
        }

        WZLZServer.SharedServer().SetAccountInfo(name, avatarData, 0,
            new RestfulDelegate<IRestfulResult>(cbSetUserInfoDone),
            new RestfulApiErrorHandler(cbNetworkErrorHandler));
        roleName = name;            
    }

    void cbSetUserInfoDone(IRestfulResult result) {
        
        // These plugin calls run before the result is checked, so the role is reported even when
        // the server rejected the account info.
        if (type == AndroidChannelType.Bilibili) {
            AndroidChannelPluginManager.Instance().CreateRole(roleId, roleName);
            AndroidChannelPluginManager.Instance().NotifyZone(roleId, roleName);
        }

        if (result.IsSuccess) {
            enterGameOnline();
        } else {
            enterGameOffline();
        }
    }
}
