/*
 * Binds a Weibo account to the current player. First comes a device login through
 * bindingLoginToGetToken; on success, the inherited Weibo authorisation, account-info and
 * friend-list steps run, and their final hook is redirected to bindSNS. A failed token login is
 * reported and the flow stops.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class WeiboBinding : WeiboFirstTimeLogin
{
    public WeiboBinding(LoginSceneController controller)
        : base(controller)
    {

    }

    override public void Login()
    {
        bindingLoginToGetToken(cbGetTokenDone);
    }

    protected void cbGetTokenDone( LoginToWZLZServerResult result )
    {
        if (result.IsSuccess)
        {
            _serverData = result;
            WeiboWrapper.Instance().Init(weiboAuth);
        }
        else
        {
            _controller.LoginLogicError("Binding Get Token Error", result.strErr);
        }
    }

    override protected void weiboLoginDone()
    {
        bindSNS(SNSPlatform.SinaWeibo);
    }
}
