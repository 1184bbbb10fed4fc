/*
 * Routes social-network calls to a platform-specific component on one shared GameObject.
 * sharedIntance lazily creates the single TTPWechat. Init then picks the editor component on
 * Windows or macOS editors, or the iOS component on iPhone, creating the GameObject and adding the
 * component on first use. Login, AccountInfo and FriendList forward to that component, so Init
 * must run first; on other platforms, or before Init, they do nothing.
 */
using UnityEngine;
using WuZiLianZhu;


public class TTPWechat: ISocailNetwork
{

    #region 单例

    private static TTPWechat _intance = null;
    private TTPWechatGameObject _wechatWrapper = null;
    public const string GameObjectName = "TTPUnityWechatPlugin";

    public TTPWechat()
    {

    }

    public static TTPWechat sharedIntance()
    {
        if (_intance == null)
        {
            _intance = new TTPWechat();
            _intance.init();
        }
        return _intance;
    }

    void init()
    {

    }

    #endregion

    #region 和平台相关
    private static GameObject wechatGameObject;
    private static GameObject WechatGameObject
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a destroyed
            // holder is recreated on next access.
            if (wechatGameObject == null)
            {
                wechatGameObject = new GameObject(GameObjectName);
            }
            return wechatGameObject;
        }
    }

    public static T GetComponent<T>() where T : MonoBehaviour
    {
        GameObject go = WechatGameObject;
        T component = go.GetComponent<T>();
        // Adds the component only when missing, so repeated Init calls reuse the same instance.
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
    #endregion

    #region ISocailNetwork
    public void Init(SNSInitDone cb)
    {
        if(Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            _wechatWrapper = GetComponent<TTPWechatEditor>();
            _wechatWrapper.Init(cb);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("InitWechat - IPhonePlayer");
			_wechatWrapper = GetComponent<TTPWechatIOS>();
            _wechatWrapper.Init(cb);
        }
    }
    public void Login(SNSDelegate<ISNSResult> cb)
    {
        if (_wechatWrapper != null)
        {
            _wechatWrapper.Login(cb);
        }
    }
    public void AccountInfo(SNSDelegate<ISNSAccountInfo> cb)
    {
        if (_wechatWrapper != null)
        {
            _wechatWrapper.AccountInfo(cb);
        }
    }
    public void FriendList(SNSDelegate<ISNSFriends> cb)
    {
        if (_wechatWrapper != null)
        {
            _wechatWrapper.FriendList(cb);
        }
    }
    #endregion

}
