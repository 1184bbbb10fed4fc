/*
 * Logs in through the server first to get a token, then through the Android channel plugin, and
 * binds the plugin account to the server account. Control runs from Login to cbGetTokenDone, then
 * to the plugin login, then to cbPluginLoginSuccess, which sends the binding request. A failed
 * token or plugin step is reported through the controller's LoginLogicError.
 */
using UnityEngine;
using WuZiLianZhu;

public class AndroidChannelBinding : LoginBase {
    public AndroidChannelBinding(LoginSceneController controller)
        : base(controller) {  
    }

    public override void Login() {
        bindingLoginToGetToken(new RestfulDelegate<LoginToWZLZServerResult>(cbGetTokenDone));
    }
    
    protected void cbGetTokenDone(LoginToWZLZServerResult result) {
        if (result.IsSuccess) {
            // Kept so later steps can read the token result; it is stored only on success, before
            // the plugin login is started.
            _serverData = result;
            AndroidChannelPluginManager.Instance().Login(
                new ACPCallbackUserinfo(cbPluginLoginSuccess),
                new ACPCallbackString(cbPluginLoginFail));            
        } else {
            _controller.LoginLogicError("Binding Get Token Error", result.strErr);
        }
    }

    public void cbPluginLoginSuccess(UserInfo user) {
        // The stored account info is overwritten with a default built from the plugin user,
        // whatever was saved before.
        UserInfo userDefault = new UserInfo();
        userDefault.Platform = SNSPlatform.AndroidChannel;
        userDefault.BindingId = user.BindingId;        
        userDefault.Name = user.Name;
        userDefault.AvatarType = AvatarType.Local;
        userDefault.AvatarData = WZLZDefine.LocalAvatarDog;
        WZLZDataManager.Instance().AccountData.SetUserInfo(userDefault);


        // _snsUser holds the same values as a separate object; the request sends its BindingId and
        // Name, with the avatar fixed to WZLZDefine.LocalAvatarDog.
        _snsUser = new UserInfo();
        _snsUser.Platform = SNSPlatform.AndroidChannel;
        _snsUser.BindingId = user.BindingId;
        _snsUser.Name = user.Name;
        _snsUser.AvatarType = AvatarType.Local;
        _snsUser.AvatarData = WZLZDefine.LocalAvatarDog;
        WZLZServer.SharedServer().BindingSNS(SNSPlatform.AndroidChannel, _snsUser.BindingId, _snsUser.Name, 0, WZLZDefine.LocalAvatarDog,
            new RestfulDelegate<BindingSNSResult>(bindingSNSDone),
            new RestfulApiErrorHandler(cbBindingErrorHandler));        

    }

    public void cbPluginLoginFail(string msg) {
        UnityEngine.Debug.Log("cbPluginLoginFail: " + msg);
        _controller.LoginLogicError("Binding Get Token Error", msg);
    }
}
