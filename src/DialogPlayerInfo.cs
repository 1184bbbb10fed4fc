/*
 * Shows a profile card either for the signed-in user, from account data and stored counters, or
 * for a friend, from the passed UserInfo. Both paths show the dialog first and fill in the labels
 * and avatar after 0.1 s. On Android or the macOS editor, the quit button appears when the channel
 * SDK reports a login. Quitting asks for confirmation, logs out through the SDK, then resets local
 * data, returns to the login scene and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class DialogPlayerInfo : TTPDialogBase
{
    public GameObject goHeadIcon;
    public UISprite spFrame;

    public UILabel lblUserName;
    public UILabel lblUserID;

    public UILabel lblStarNum;
    public UILabel lblRainbowNum;
    public UILabel lblWingNum;

    public GameObject goBtnQuit;

    public void Show(TTPTools.commonCallback cbClose = null)
    {
        // On every other platform the quit button stays hidden.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (AndroidChannelPluginManager.Instance().IsLogin())
            {
                goBtnQuit.SetActive(true);
            }
            else
            {
                goBtnQuit.SetActive(false);
            }
        }
        else
        {
            goBtnQuit.SetActive(false);
        }

        doShowDialog();
        hs = cbClose;

        // Labels and avatar are filled after 0.1 s, once the dialog is already showing.
        this.Invoke("showUIInfo", 0.1f);
    }

    private void showUIInfo()
    {
        lblTitle.text = LocalTextManager.SharedTextManager().GetText(741);
        UserInfo user = WZLZDataManager.Instance().AccountData.GetUserInfo();
        lblUserID.text = LocalTextManager.SharedTextManager().GetText(742, user.Id);
        spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(user.CrtSkin);
        createAvatar(user);

        lblUserName.text = user.Name;
        lblStarNum.text = WZLZDataManager.Instance().GetStarCount().ToString();
        lblRainbowNum.text = WZLZDataManager.Instance().GetRainbowCount().ToString();
        lblWingNum.text = WZLZDataManager.Instance().GetWingCount().ToString();
    }

    public void ShowFriend(UserInfo friendInfo, TTPTools.commonCallback cbClose = null)
    {
        doShowDialog();
        hs = cbClose;

        spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(friendInfo.CrtSkin);

        // The frame sprite is set at once; everything else waits for the coroutine's delay.
        StartCoroutine(ShowFriendInfoDelayed(friendInfo));
    }

    private IEnumerator ShowFriendInfoDelayed(UserInfo friendInfo)
    {
        yield return new WaitForSeconds(0.1f);

        lblTitle.text = "好友信息";
        lblUserID.text = "用户ID：" + friendInfo.Id;
        createAvatar(friendInfo);

        lblUserName.text = friendInfo.Name;
        lblStarNum.text = friendInfo.StarCount.ToString();
        lblRainbowNum.text = friendInfo.RainbowCount.ToString();
        lblWingNum.text = friendInfo.WingCount.ToString();
    }

    private void createAvatar(UserInfo user)
    {
        // Old avatar children are destroyed first so repeated calls do not stack avatars.
        NGUITools.DestroyChildren(goHeadIcon.transform);

        GameObject goAvatar = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(goHeadIcon);
        PlayerAvatar avatar = goAvatar.GetComponent<PlayerAvatar>();

        avatar.SetAvatar(user, true, 210, 1);
    }

    #region Button Function
    public void OnBtnQuitClick()
    {
        GameObject goParent = this.gameObject.transform.parent.gameObject;
        GameObject goConfirm = NGUITools.AddChild(goParent, WZLZSpriteFactory.sharedPrefabManager().prefabDialogConfirm);
        goConfirm.transform.localPosition = new Vector3(0, 0, -900);
        DialogConfirm comp = goConfirm.GetComponent<DialogConfirm>();

        string title = "退出登入会删除所有缓存数据，是否确认退出当前账号？";
        string btnTxt = "确认";
        comp.Show(title, btnTxt, doLogout);
    }

    public void doLogout()
    {
        Debug.Log("doLogout");

        // The waiting mask stays up until the SDK calls sdkLogoutDone, which hides it.
        UIWaitingMask.Intance().Show(string.Empty);
        AndroidChannelPluginManager.Instance().Logout(new ACPCallbackString(sdkLogoutDone));
    }

    public void sdkLogoutDone(string msg)
    {
        Debug.Log("sdkLogoutDone");

        UIWaitingMask.Intance().Hide();
        // 清除 Cache
        WZLZDataManager.Instance().RestLocalData();
        // The scene switch comes only after local data has been reset.
        WZLZSceneManager.SharedSceneManager().PopToLoginScene();

        close();
    }

    #endregion


}
