using UnityEngine;
using WuZiLianZhu;

/// <summary>
/// The WeChat plug-in object of one platform (editor, iPhone), carrying the ISocailNetwork calls
/// that TTPWechat hands on to it.
/// </summary>
public abstract class TTPWechatGameObject : MonoBehaviour
{
	public abstract void Init(SNSInitDone cb);
	public abstract void Login(SNSDelegate<ISNSResult> cb);
	public abstract void AccountInfo(SNSDelegate<ISNSAccountInfo> cb);
	public abstract void FriendList(SNSDelegate<ISNSFriends> cb);
}
