// The Weibo sign-in service is not rebuilt: this wrapper answers through its editor path alone, the
// editor's answer being this device's account (its id and name, no picture, no Weibo friends), as the
// channel plug-in's stand-in answers.
using UnityEngine;
using System.Collections;
using NorvaLin;
using TTPPlatform.Android;
using Miniclip;
using System.Collections.Generic;
using System;
using WuZiLianZhu;

public class WeiboWrapper : MonoBehaviour, ISocailNetwork
{
    /// <summary>
    /// Set in Awake; Instance() returns null until this component has woken.
    /// </summary>
    public static WeiboWrapper mInst = null;

    public delegate void WeiBoInstalledDelegate(bool isInstalled);
    /// <summary>
    /// Holds the callback from the latest CheckInstalledWeiBo; OnInstalledWeiBoCB reads it.
    /// </summary>
    public WeiBoInstalledDelegate onCheckInstalledWeibo;

    [HideInInspector]
    public string UserID = string.Empty;
    [HideInInspector]
    public string Token = string.Empty;

    public string AndroidSinaWeiboKey = "YOUR_WEIBO_APP_KEY";
    public string AndroidSinaWeiboSecret = "YOUR_WEIBO_APP_SECRET";
    public string AndroidSinaWeiboUrl = "http://www.game-studio.example";

    public static WeiboWrapper Instance()
    {
        return mInst;
    }

    void Awake()
    {
        mInst = this;
    }

    public void Init(WuZiLianZhu.SNSInitDone cb)
    {
        // The editor has no SDK to set up.
        if (cb != null)
        {
            // Calls the callback synchronously inside Init whenever one is given.
            cb();
        }
    }

    private void setAndroidWeiboKey()
    {
        
    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> _cbLoginDone;
    /// <summary>
    /// The callback is stored and then called before Login returns, always with a successful
    /// result.
    /// </summary>
    public void Login(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> cb)
    {
        _cbLoginDone = cb;
        loginInEditor();
    }

    void loginInEditor()
    {
        if (_cbLoginDone != null)
        {
            WeiboResultBase result = new WeiboResultBase();
            result.IsSuccess = true;
            result.Token = "EditorTestTokenForWeibo";
            result.ExpireTime = getEditorExpriteTime();
            _cbLoginDone(result);
        }
    }

    /// <summary>
    /// Returns a fixed tick count, the same on every call, which becomes the login result's
    /// ExpireTime.
    /// </summary>
    long getEditorExpriteTime()
    {
        return 636376792466374590;
    }

    public  class WeiboAccountInfoResult:WeiboResultBase, WuZiLianZhu.ISNSAccountInfo
    {
        public string Id{get;set;}
        public string Name{get;set;}
        public string AvatarUrl { get; set; }

    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSAccountInfo> _cbGetAccountInfoDone;
    public void AccountInfo(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSAccountInfo> cb)
    {
        _cbGetAccountInfoDone = cb;

        // Invoke calls delayGetUserInfo by name 0.3 seconds later. A second request within that
        // time replaces the stored callback, so both scheduled calls answer the newer one.
        Invoke("delayGetUserInfo",0.3f);
    }

    void delayGetUserInfo()
    {
        getUserInfoInEditor();
    }

    void getUserInfoInEditor()
    {
        if (_cbGetAccountInfoDone != null)
        {
            WeiboAccountInfoResult result = new WeiboAccountInfoResult();
            result.IsSuccess = true;
            result.Id = SystemInfo.deviceUniqueIdentifier;
            result.Name = SystemInfo.deviceName;
            result.AvatarUrl = string.Empty;
            _cbGetAccountInfoDone(result);
        }
    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSFriends> _cbFriendList;
    /// <summary>
    /// Stores the callback and answers synchronously through UnityMessage_FriendListDone, so that
    /// method's parsing rules also govern this path.
    /// </summary>
    public void FriendList(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSFriends> cb)
    {
        _cbFriendList = cb;

        GetFiendIDsInEditor();
    }

    /// <summary>
    /// lstFriendsId and totalFriendsCount are set only on success; an error result leaves them null
    /// and 0.
    /// </summary>
    public class WeiboFriendsResult : WeiboResultBase, WuZiLianZhu.ISNSFriends
    {
        public List<string> lstFriendsId { get; set; }
        public uint totalFriendsCount { get; set; }
    }

    // Answered as the SDK's message would be: the device's account has no Weibo friends.
    void GetFiendIDsInEditor()
    {
        UnityMessage_FriendListDone("{\"ids\":[],\"total_number\":0}");
    }

    /// <summary>
    /// Parses a JSON object. An err key marks failure and its text goes to strErr; otherwise each
    /// entry of ids becomes a string and total_number becomes the count. Any exception is logged
    /// and the callback is not called, for example when ids is missing or err is not a string. An
    /// exception thrown by the callback itself is also caught here and logged as a parse error.
    /// </summary>
    public void UnityMessage_FriendListDone(string json)
    {
        try
        {
            WeiboFriendsResult result = new WeiboFriendsResult();

            Hashtable hashtable = MiniJsonExtensions.hashtableFromJson(json);

            if (hashtable["err"] != null)
            {
                result.IsSuccess = false;
                result.strErr = (string)hashtable["err"];
            }
            else
            {
                ArrayList alGames = (ArrayList)hashtable["ids"];

                List<string> lstFriends = new List<string>();
                foreach (object o in alGames)
                {
                    // Each id passes through double, so the JSON number 12345 becomes "12345"; a
                    // string entry is accepted too if it parses as a number.
                    string uid = Convert.ToDouble(o).ToString();
                    lstFriends.Add(uid);
                }

                result.IsSuccess = true;
                result.lstFriendsId = lstFriends;
                // A missing total_number gives 0, while a negative one throws into the catch
                // below.
                result.totalFriendsCount = Convert.ToUInt32(hashtable["total_number"]);
            }

            if (_cbFriendList != null)
            {
                _cbFriendList(result);
            }
        }
        catch (Exception)
        {
            TTPLogger.LogError("Parse Data Error In UnityMessage_FriendListDone() + " + json);
        }
    }

    #region WeiboInstalledCheck
    public void CheckInstalledWeiBo(WeiBoInstalledDelegate cb)
    {
        // Answers at once through OnInstalledWeiBoCB with "1", so the stored callback hears true
        // before this call returns.
        onCheckInstalledWeibo = cb;
        TTPLogger.Log("CheckInstalledWeiBo");
        OnInstalledWeiBoCB("1");
    }

    public void OnInstalledWeiBoCB(string isInstalled)
    {
        // Only the exact string "1" counts as installed; any other text, including null, reports
        // false.
        if (isInstalled == "1")
        {
            if (onCheckInstalledWeibo != null)
                onCheckInstalledWeibo(true);
        }
        else
        {
            if (onCheckInstalledWeibo != null)
                onCheckInstalledWeibo(false);
        }
    }
    #endregion


    public  void  GetFriendsWeiboForAndroid()
    {
    }

    /** 微博回调
	 * */	 
	public void FriendsListenerCB(string json)
    {
	     // Logs the raw JSON, then hands it to UnityMessage_FriendListDone, which parses it and
	     // calls the stored callback.
	     TTPLogger.Log("好友信息回调：" + json);

        Hashtable hashtable = MiniJsonExtensions.hashtableFromJson(json);
        UnityMessage_FriendListDone(json);
    }

    void getFiendIDsInNull()
    {
        // Parsed by the same steps as UnityMessage_FriendListDone. The cursor keys are read by
        // nothing, so the callback gets success, an empty list and a count of 0.
        string json = " {\"next_cursor\":0,\"total_number\":0,\"previous_cursor\":0,\"ids\":[]}";
        try
        {
            WeiboFriendsResult result = new WeiboFriendsResult();

            Hashtable hashtable = MiniJsonExtensions.hashtableFromJson(json);

            if (hashtable["err"] != null)
            {
                result.IsSuccess = false;
                result.strErr = (string)hashtable["err"];
            }
            else
            {
                ArrayList alGames = (ArrayList)hashtable["ids"];

                List<string> lstFriends = new List<string>();
                foreach (object o in alGames)
                {
                    string uid = Convert.ToDouble(o).ToString();
                    lstFriends.Add(uid);
                }

                result.IsSuccess = true;
                result.lstFriendsId = lstFriends;
                result.totalFriendsCount = Convert.ToUInt32(hashtable["total_number"]);
            }

            if (_cbFriendList != null)
            {
                _cbFriendList(result);
            }
        }
        catch (Exception e)
        {
            // This path logs the exception text as well as the error line.
            TTPLogger.Log(e.ToString());
            TTPLogger.LogError("Parse Data Error In UnityMessage_FriendListDone() + " + json);
        }
    }
}
