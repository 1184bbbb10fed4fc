/*
 * Draws an immediate-mode test panel of five buttons. Each button fetches the current Android
 * activity through UnityPlayer and calls a named Java method on it: init with the key fields,
 * authorize, fetch user info, fetch friends, or remove authorization. The four public CB methods
 * take a string, store it in _message and log it. The label under the buttons shows that text on
 * the next OnGUI pass, so the panel always displays the latest reply.
 */
using UnityEngine;

public class DemoWeiboU3d : MonoBehaviour {


    #region

    public string APP_KEY;
    public string REDIRECT_URL;
    public string App_Secret;
    /// <summary>
    /// Joined into one comma-separated string with no spaces, and passed as the last argument of
    /// InitSinaWeibo.
    /// </summary>
    public string App_Scope = "email,direct_messages_read,direct_messages_write,"
            + "friendships_groups_read,friendships_groups_write,statuses_to_me_read,"
           + "follow_app_official_microblog," + "invitation_write";
    #endregion

    private string _message = "No Message";

    private void OnGUI()
    {
        // Every control shares this size and x, and posY grows by spaceY before each later
        // control. The label, the sixth control, therefore sits at y 200 + 5 × 300 = 1700.
        float width = 600f;
        float height = 200f;

        float posX = 200f;
        float posY = 200f;
        float spaceY = 300f;

        // 初始化新浪和指定APP相关信息  
        if (GUI.Button(new Rect(posX, posY, width, height), "Init"))
        {
            Debug.Log("InitSinaWeibo Click");
            // Each click builds fresh references to UnityPlayer and its currentActivity instead of
            // reusing earlier ones.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("InitSinaWeibo", APP_KEY, REDIRECT_URL, App_Secret,App_Scope);
        }

        // 请求新浪的认证操作  
        posY += spaceY;
        if (GUI.Button(new Rect(posX, posY, width, height), "Authorize"))
        {
            Debug.Log("InitSinaWeibo Click");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("OnAuthIn");
        }

        //请求新浪的用户信息
        posY += spaceY;
        if (GUI.Button(new Rect(posX, posY, width, height), "Get User Info"))
        {
            Debug.Log("Get User Info Click");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("OnRequestUsers");
        }

        //请求新浪的好友列表
        posY += spaceY;
        if (GUI.Button(new Rect(posX, posY, width, height), "Get Friends"))
        {
            Debug.Log("Get Friends Click");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("OnRequestFriends");
        }

        //取消认证
        posY += spaceY;
        if (GUI.Button(new Rect(posX, posY, width, height), "Remove Authorize "))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("OnAuthOut");
        }

        posY += spaceY;
        // Shows whatever string the last callback stored, starting from No Message.
        GUI.Label(new Rect(posX, posY, width, height), _message);
    }

 /// <summary>
 /// Overwrites _message, so only the most recent callback's text is displayed, whichever callback
 /// it came from.
 /// </summary>
 public   void AuthListenerCB(string text)
    {
        _message = text;
        Debug.Log("微博登录回调：" + _message);
    }

 public   void UserListenerCB(string text)
    {
        _message = text;
        Debug.Log("用户信息回调：" + _message);
    }

 public void FriendsListenerCB(string text)
    {
        _message = text;
        Debug.Log("好友信息回调：" + _message);
    }

 public void RequestFailCB(string text)
 {
     _message = text;
     Debug.Log("好友信息回调：" + _message);
 }


}
