/*
 * Logs in through the Android channel plugin, then routes its success callback into the shared
 * login flow and its failure callback to the controller's error display.
 */
using UnityEngine;
using System.Xml;				// 用于解析XML类。
using WuZiLianZhu;
using quicksdk;


public class AndroidChannelLoginBackup : LoginBase {

    public AndroidChannelLoginBackup(LoginSceneController controller)
        : base(controller) {  
    }

    public override void Login() {
        AndroidChannelPluginManager.Instance().Login(
            new ACPCallbackUserinfo(cbPluginLoginSuccess),
            new ACPCallbackString(cbPluginLoginFail));
    }

    public void cbPluginLoginSuccess(UserInfo user) {
        UserInfo userDefault = WZLZDataManager.Instance().AccountData.GetUserInfo();
        // With no stored account, the plugin's user object itself is reused and marked as the
        // Android channel platform.
        if (userDefault == null) {
            userDefault = user;
            userDefault.Platform = SNSPlatform.AndroidChannel;
        }
        // The name always comes from the plugin user, while platform, binding id and avatar come
        // from the stored account when one exists.
        login(userDefault.Platform, userDefault.BindingId,
            user.Name, (int)userDefault.AvatarType,
            userDefault.AvatarData, null, null, null);
    }

    public void cbPluginLoginFail(string msg) {
        _controller.LoginLogicError("Login Error", msg);
    }
}
