/*
 * Gives TTPWechat a wrapper to use in the editor; each override has an empty body, so these calls
 * have no effect there.
 */
using UnityEngine;
using WuZiLianZhu;

public class TTPWechatEditor: TTPWechatGameObject
{
    #region ISocailNetwork
    public override void Init(SNSInitDone cb)
    {

    }
    public override void Login(SNSDelegate<ISNSResult> cb)
    {

    }
    public override void AccountInfo(SNSDelegate<ISNSAccountInfo> cb)
    {

    }
    public override void FriendList(SNSDelegate<ISNSFriends> cb)
    {

    }
    #endregion
}
