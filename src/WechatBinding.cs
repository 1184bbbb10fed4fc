/*
 * Binds a WeChat account to the current player. First comes a device login through
 * bindingLoginToGetToken; on success, the inherited WeChat authorisation and account-info steps
 * run, and their final hook is redirected to bindSNS. A failed token login is reported and the
 * flow stops.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class WechatBinding : WechatFirstTimeLogin
{
    public WechatBinding(LoginSceneController controller)
        : base(controller)
    {

    }

    override public void Login()
    {
        bindingLoginToGetToken(cbGetTokenDone);
    }

    protected void cbGetTokenDone(LoginToWZLZServerResult result)
    {
        if (result.IsSuccess)
        {
            _serverData = result;
            WechatWrapper.Instance().Init(wechatAuth);
        }
        else
        {
            _controller.LoginLogicError("Binding Get Token Error", result.strErr);
        }
    }

    override protected void wechatLoginDone()
    {
        bindSNS(SNSPlatform.Wechat);
    }
}
