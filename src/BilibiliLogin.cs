/*
 * Logs in through the Bilibili channel plugin and then to the game server, registering the account
 * with no SNS platform and a generated name. New users pick a name and avatar in the create-user
 * dialog, which reaches SetRoleData. After the server answers, the role is created and announced
 * to the plugin. Existing users are announced to the plugin and enter online play, and a failed
 * server login enters offline play.
 */
using UnityEngine;
using WuZiLianZhu;
using quicksdk;

public class BilibiliLogin : LoginBase {
    private string roleId = string.Empty;
    private string roleName = string.Empty;

    public BilibiliLogin(LoginSceneController ctr)
        : base(ctr) {
    }

    public override void Login() {
        AndroidChannelPluginManager.Instance().Login(
            new ACPCallbackUserinfo(cbSuccess),
            new ACPCallbackString(cbFail));
    }

    private void cbSuccess(UserInfo user) {
        UnityEngine.Debug.Log("Bilibili Login Done ");
        // Any saved account is replaced each time, and the name is built from the binding id, so
        // an id of 123 becomes id_123.
        UserInfo userDefault = new UserInfo();
        userDefault.Platform = SNSPlatform.NoPlatform;
        userDefault.BindingId = user.BindingId;
        userDefault.Name = "id_" + user.BindingId;
        userDefault.AvatarType = AvatarType.Local;
        userDefault.AvatarData = WZLZDefine.LocalAvatarDog;
        WZLZDataManager.Instance().AccountData.SetUserInfo(userDefault);

        login(userDefault.Platform, userDefault.BindingId,
            userDefault.Name, (int)userDefault.AvatarType,
            userDefault.AvatarData, null, null, null);
    }

    private void cbFail(string msg) {
        UnityEngine.Debug.Log("cbPluginLoginFail: " + msg);

        // Plugin failure closes the waiting and loading overlays before the error dialog, and no
        // server login is attempted.
        UIWaitingMask.Intance().Hide();
        UILoading.sharedIntance().Hide();
        string title = "bilibili登入失败";
        string strErr = msg;
        NetWorkErrorHandler.SharedInstance().ShowDialog(title, strErr, null, false);
    }

    protected override void cbLoginDone(LoginToWZLZServerResult result) {
        if (result.IsSuccess) {
            string uid = result.UserId;
            // Kept for cbSetUserInfoDone, which needs the id after the create-user dialog answers.
            roleId = result.UserId;
            if (result.IsNewUser) {
                _controller.ShowCreateUserDialog(uid, new SetUserInfoHandler(SetRoleData));
            } else {
                AndroidChannelPluginManager.Instance().NotifyZone(result.UserId, result.UserName);
                WZLZDataManager.Instance().SetDataByLoginResult(result);
                enterGameOnline();
            }
        } else {
            enterGameOffline();
        }
    }

    public void SetRoleData(string name, string avatarData) {
        UserInfo userInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (userInfo != null) {
            userInfo.Name = name;
            userInfo.AvatarData = avatarData;
            WZLZDataManager.Instance().AccountData.SetUserInfo(userInfo);
        }
        // Set before the request so cbSetUserInfoDone reports the chosen name to the plugin.
        roleName = name; 

        WZLZServer.SharedServer().SetAccountInfo(name, avatarData, 0,
            new RestfulDelegate<IRestfulResult>(cbSetUserInfoDone),
            new RestfulApiErrorHandler(cbNetworkErrorHandler));            
    }

    private void cbSetUserInfoDone(IRestfulResult result) {
        // The role is created and announced whether or not the server accepted the account info.
        AndroidChannelPluginManager.Instance().CreateRole(roleId, roleName);
        AndroidChannelPluginManager.Instance().NotifyZone(roleId, roleName);

        if (result.IsSuccess) {
            enterGameOnline();
        } else {
            enterGameOffline();
        }
    }
}
