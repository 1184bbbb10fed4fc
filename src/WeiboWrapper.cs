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
    public static WeiboWrapper mInst = null;

    public delegate void WeiBoInstalledDelegate(bool isInstalled);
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
    }

    private void setAndroidWeiboKey()
    {
        
    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> _cbLoginDone;
    public void Login(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> cb)
    {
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

    long getEditorExpriteTime()
    {
        // A fixed value in DateTime ticks, in the same unit as the WeChat editor expiry.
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

        // Calls delayGetUserInfo by name after 0.3 s, which is empty, so the stored callback is
        // never invoked from here.
        Invoke("delayGetUserInfo",0.3f);
    }

    void delayGetUserInfo()
    {
    }

    void getUserInfoInEditor()
    {
    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSFriends> _cbFriendList;
    public void FriendList(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSFriends> cb)
    {
        _cbFriendList = cb;

        // Empty in this code, so the friend callback fires only when a FriendsListenerCB or
        // UnityMessage_FriendListDone message arrives.
        GetFriendsWeiboForAndroid();
    }

    public class WeiboFriendsResult : WeiboResultBase, WuZiLianZhu.ISNSFriends
    {
        public List<string> lstFriendsId { get; set; }
        public uint totalFriendsCount { get; set; }
    }

    void GetFiendIDsInEditor()
    {
       
    }

    /// <summary>
    /// The expected JSON has either err, or ids with total_number. Any parse or cast error is
    /// caught and logged, and then the callback is not called at all.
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
                // A missing ids key makes the cast yield null, and the foreach then throws, which
                // lands in the catch.
                ArrayList alGames = (ArrayList)hashtable["ids"];

                List<string> lstFriends = new List<string>();
                foreach (object o in alGames)
                {
                    // MiniJSON returns numbers as double, so converting through double prints
                    // whole ids without a decimal point. Very large ids may print in exponent
                    // form.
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
        catch (Exception)
        {
            TTPLogger.LogError("Parse Data Error In UnityMessage_FriendListDone() + " + json);
        }
    }

    #region WeiboInstalledCheck
    public void CheckInstalledWeiBo(WeiBoInstalledDelegate cb)
    {
        onCheckInstalledWeibo = cb;
        TTPLogger.Log("CheckInstalledWeiBo");
        // Installation is not checked; this always reports installed at once and synchronously.
        OnInstalledWeiBoCB("1");
    }

    public void OnInstalledWeiBoCB(string isInstalled)
    {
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
	     TTPLogger.Log("好友信息回调：" + json);

        Hashtable hashtable = MiniJsonExtensions.hashtableFromJson(json);
        // The hashtable parsed just above is not used; the JSON is parsed again by
        // UnityMessage_FriendListDone.
        UnityMessage_FriendListDone(json);
    }

    void getFiendIDsInNull()
    {
        // A fixed empty friend list, so the callback gets success with no ids and a total of 0.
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
            TTPLogger.Log(e.ToString());
            TTPLogger.LogError("Parse Data Error In UnityMessage_FriendListDone() + " + json);
        }
    }
}
