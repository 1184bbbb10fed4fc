/*
 * Connects the shared wrapper to a native iOS plugin: Init passes the configured app ID to the
 * native init, and Login calls the native login. AuthDone stores the received code in the settings
 * and sends a GET to the OAuth2 token endpoint; getTokenDone reads fields from the reply.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using NorvaLin;
using WuZiLianZhu;

public class TTPWechatIOS :TTPWechatGameObject
{
    #region DLLImport
    /// <summary>
    /// __Internal binds to functions linked statically into the iOS player, so these calls only
    /// resolve on that platform.
    /// </summary>
    [DllImport("__Internal")]
    private static extern bool TTPWechatIOSInit(string appId);
    [DllImport("__Internal")]
    private static extern bool Login();
    #endregion

    #region ISocailNetwork

    private const string GetTokenAPIURL = "https://api.weixin.qq.com/sns/oauth2/access_token";

    public override void Init(SNSInitDone cb)
    {
        TTPWechatIOSInit(TTPWechatSettings.AppID);
    }

    public override void Login(SNSDelegate<ISNSResult> cb)
    {
        Login();
    }

    public override void AccountInfo(SNSDelegate<ISNSAccountInfo> cb)
    {
    }

    public override void FriendList(SNSDelegate<ISNSFriends> cb)
    {
    }

    #endregion

    #region CallBack

    public void AuthDone(string jsonCode)
    {
        Debug.Log("AuthDone");
        TTPWechatSettings.AccessCode = jsonCode;
        getToken(jsonCode);
    }

    private void getToken(string code)
    {
        string appid = TTPWechatSettings.AppID;
        string secret = TTPWechatSettings.AppSecret;
        // Parameters are appended in the order appid, secret, code, then
        // grant_type=authorization_code, with values inserted as given.
        string url = GetTokenAPIURL + "?appid=" + appid + "&secret=" + secret + "&code=" + code + "&grant_type=authorization_code";
        WZLZRestfulApiManager.sharedRestfulApiManager().CallGetApi(url, getTokenDone, null);
    }

    private void getTokenDone(string jsonStr)
    {
        // Any exception from parsing, the casts or Convert is logged and not rethrown. A missing
        // expires_in gives 0, since Convert.ToInt32(null) returns 0.
        try
        {
            Hashtable data = MiniJsonExtensions.hashtableFromJson(jsonStr);
            string access_token = (string)data["access_token"];
            int expires_in = Convert.ToInt32(data["expires_in"]);
            string refresh_token = (string)data["refresh_token"];
            string scope = (string)data["scope"];
            string unionid = (string)data["unionid"];
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }
    #endregion
}
