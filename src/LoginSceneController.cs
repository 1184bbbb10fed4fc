/*
 * Runs the login scene. On entry it loads base config, game data and board skins, starts the logo
 * animation after a short delay and starts analytics. Once the Weibo-install check calls back, it
 * picks one of three layouts from the saved account: a new player, a linked social or channel
 * user, or a local user who is offered account binding. The login buttons share one _loginClick
 * latch, and most of them defer their work until the loading overlay's show animation finishes.
 * That deferred step initialises config and game data, then builds a login or binding service with
 * this controller, which calls back into the public methods here to show dialogs, report errors or
 * push the player map scene. Timed steps are scheduled with Invoke by method name, so the compiler
 * does not catch a renamed target.
 */
using UnityEngine;
using static NorvaLin.TTPTools;
using System;
using System.Text;
using NorvaLin;
using WuZiLianZhu;

/// <summary>
/// Each login and binding service receives this controller in its constructor.
/// ShowCreateUserDialog, EnterGame, LoginLogicError and ShowDataChooseDialog are the public entry
/// points those services can call back into.
/// </summary>
public class LoginSceneController : ttpSceneControllerBase
{
    /// <summary>
    /// goNodeFirstInstall is shown only when the account has no user info, and
    /// goNodeFirstInstallAnim is the object that bounces into place one second later.
    /// </summary>
    public GameObject goNodeFirstInstall;
    public GameObject goNodeFirstInstallAnim;
    /// <summary>
    /// goNodeSnsUser is revealed 1.6 s after entry for social or channel users, while goNodeBinding
    /// is shown at once for saved users who are neither.
    /// </summary>
    public GameObject goNodeSnsUser;
    public GameObject goNodeBinding;

    /// <summary>
    /// Card showing the saved player with star, rainbow and wing counts; the slide-in tweens move
    /// it by local position, starting from x = 880.
    /// </summary>
    public LoginPlayerInfo loginPlayerInfo;
    /// <summary>
    /// Both dialog prefabs are instantiated as children of this object each time they are shown.
    /// </summary>
    public GameObject goDlgChangePlayerInfo;
    public GameObject prefabDlgDataChoose;

    public GameObject nodeLogo;
    /// <summary>
    /// Built lazily on the first playLogo(true). It stays null if the DragonBones factory has no
    /// "logo" armature, and the next playLogo(true) then tries to build it again.
    /// </summary>
    private DragonBones.UnityArmatureComponent _armatureLogo = null;

    /// <summary>
    /// When WeChat is not installed, the WeChat buttons are hidden and the Weibo buttons are moved
    /// to x = 0.
    /// </summary>
    public GameObject goBtnWechatLogin;
    public GameObject goBtnWeiboLogin;

    public GameObject goBtnWechatBinding;
    public GameObject goBtnWeiboBinding;

    /// <summary>
    /// Latch shared by the five login button handlers. It is set on the first click and cleared by
    /// resetLoginClick one second later whatever the login outcome, so clicks inside that second
    /// are ignored.
    /// </summary>
    private bool _loginClick = false;

    #region Debug
    public GameObject goNodeDebug;

    public GameObject goKGFDebug;

    /// <summary>
    /// Taps counted on the hidden debug button; reset to zero on every scene entry through
    /// initDebug.
    /// </summary>
    private int _fakeButtonForDebugClickCcount;
    #endregion


    #region ttpSceneControllerBase
    /// <summary>
    /// The base class runs first, then this scene's own setup.
    /// </summary>
    public override void onEnter(int para)
    {
        base.onEnter(para);

        init();
    }

    /// <summary>
    /// Stops the logo armature if one was built; nothing else is torn down here.
    /// </summary>
    public override void onExit()
    {
        base.onExit();

        playLogo(false);
    }
    #endregion

    private string lastResponse = string.Empty;
    private string lastResponseTexture = string.Empty;
    private string status = string.Empty;

    /// <summary>
    /// Debug state is reset before anything else, so a scene re-entry always starts with the debug
    /// panel hidden. initUIView runs as the callback of the Weibo-install check rather than inline.
    /// </summary>
    private void init()
    {
        initDebug();

        //用户数据
        WZLZConfigManager.sharedConfigManager().InitBaseConfig();

        // The logo starts 0.2 s after entry rather than at once.
        Invoke("appearAnim", 0.2f);

        //主题皮肤
        WZLZDataManager.Instance().Init();
        BoardSkinManager.Instance().Init();

        WeiboWrapper.Instance().CheckInstalledWeiBo(initUIView);

        // Falls back to a scene-wide search by object name when the inspector field is empty, then
        // hides the panel until the debug tap sequence reveals it again.
        if (goKGFDebug == null)
        {
            goKGFDebug = GameObject.Find("NodeKGFDebug");
        }

        if (goKGFDebug != null) {
            goKGFDebug.SetActive(false);
        }

        //读启动参数
        readLauchOption();

        //友盟
        initUmeng();
    }

    private void appearAnim()
    {
        playLogo(true);
    }

    private void readLauchOption()
    {
        // PlayerPrefs.GetString returns an empty string when the key is missing, so the comparison
        // below is false then.
        string option = PlayerPrefs.GetString("WzlzLaunchOption");
        Debug.Log("readLauchOption(): WzlzLaunchOption: " + option);
        if (option == "automation")
        {
        }
    }

    private void initUmeng()
    {
        // The channel enum's name is used as the analytics channel id, so renaming an enum value
        // changes the reported channel.
        AndroidChannelType channel = AndroidChannel.GetCurrentChannel();
        Umeng.Analytics.StartWithAppKeyAndChannelId("UMENG_APP_KEY_PLACEHOLDER", channel.ToString());
        Umeng.Analytics.SetLogEnabled(true);

        string deviceInfo = Umeng.Analytics.GetDeviceInfo();
        Debug.Log("Umeng Game Analysize Device Info: " + deviceInfo + " channel: " + channel.ToString());

        // The init-done event is sent once per scene entry, after the session has been started
        // above.
        Umeng.Analytics.Event(WZLZDefine.GA_EVENT_INITDONE);
    }

    /// <summary>
    /// Chooses the layout from the saved account, in this order. With no user info, the
    /// first-install panel is shown. A social or channel user gets the user panel after 1.6 s and
    /// the card sliding in at y = -425 after 1 s. Anyone else gets the binding panel at once and
    /// the card sliding in at y = -160.
    /// </summary>
    private void initUIView(bool isWeiboInstalled)
    {
        initSNSButton();

        AccountData accountData = WZLZDataManager.Instance().AccountData;
        if (accountData.HasUserInfo() == false)
        {
            //显示新玩家界面
            Debug.Log("userInfo == null First Install");

            goNodeFirstInstall.SetActive(true);
            Invoke("playNodeFirstInstallAnim", 1.0f);

            //隐藏旧版玩家信息
            goNodeBinding.SetActive(false);
            goNodeSnsUser.SetActive(false);

            loginPlayerInfo.SetIsShow(false);
        }
        else if (accountData.IsSnsUser() || accountData.IsAndroidChannelUser())
        {
            goNodeFirstInstall.SetActive(false);
            goNodeBinding.SetActive(false);
            goNodeSnsUser.SetActive(false);
            Invoke("showGoNodeUserInfo", 1.6f);


            Invoke("playPlayerInfoAnim1", 1.0f);
            // Placed at the tween's start point before being shown, so it is already there while
            // visible during the one-second wait.
            loginPlayerInfo.gameObject.transform.localPosition = new Vector3(880, -425, 0);
            loginPlayerInfo.SetIsShow(true);
            loginPlayerInfo.SetPlayer(accountData.GetUserInfo(), true);
            loginPlayerInfo.SetStageInfo(accountData.Star, accountData.Rainbow, accountData.Wing);
        }
        else
        {
            goNodeFirstInstall.SetActive(false);
            goNodeBinding.SetActive(true);
            goNodeSnsUser.SetActive(false);

            Invoke("playPlayerInfoAnim2", 1.0f);
            loginPlayerInfo.SetPlayer(accountData.GetUserInfo(), false);
            loginPlayerInfo.SetStageInfo(accountData.Star, accountData.Rainbow, accountData.Wing);
            loginPlayerInfo.SetIsShow(true);
        }
    }

    private void initSNSButton()
    {
        // Only the missing-WeChat case changes anything; with WeChat installed the buttons keep
        // their inspector layout.
        bool wechatInstalled = WechatWrapper.Instance().IsWechatInstalled();

        if (wechatInstalled == false)
        {
            goBtnWechatLogin.SetActive(false);
            goBtnWechatBinding.SetActive(false);

            {
                Vector3 pos = goBtnWeiboLogin.transform.localPosition;
                goBtnWeiboLogin.transform.localPosition = new Vector3(0, pos.y, pos.z);
            }

            {
                Vector3 pos = goBtnWeiboBinding.transform.localPosition;
                goBtnWeiboBinding.transform.localPosition = new Vector3(0, pos.y, pos.z);
            }
        }
    }

    private void playNodeFirstInstallAnim()
    {
        // The animated node is optional; without it the first-install panel simply appears
        // unanimated.
        if (goNodeFirstInstallAnim == null)
        {
            return;
        }

        // Starts 480 units below the local origin and bounces up to it over 0.8 s.
        goNodeFirstInstallAnim.transform.localPosition = new Vector3(0, -480, 0);
        Vector3 to = Vector3.zero;
        iTween.MoveTo(goNodeFirstInstallAnim, iTween.Hash("position", to,
                                                  "islocal", true,
                                                  "time", 0.8f,
                                                  "easetype", iTween.EaseType.easeOutBounce));

    }

    private void showGoNodeUserInfo()
    {
        goNodeSnsUser.SetActive(true);
    }

    private void playPlayerInfoAnim1()
    {
        // Slides from x = 880 to 0 at y = -425, matching the position preset in initUIView.
        Vector3 startPos = new Vector3(880, -425, 0);
        Vector3 endPos = new Vector3(0, -425, 0);
        doPlayPlayerInfoAnim(startPos, endPos);
    }

    /// <summary>
    /// Snaps to startPos before tweening, so the card always slides the full distance from the
    /// start point rather than from wherever it currently is.
    /// </summary>
    private void doPlayPlayerInfoAnim(Vector3 startPos, Vector3 endPos)
    {
        if (loginPlayerInfo == null)
        {
            return;
        }

        GameObject go = loginPlayerInfo.gameObject;
        go.transform.localPosition = startPos;
        iTween.MoveTo(go, iTween.Hash("position", endPos,
                                      "islocal", true,
                                      "time", 0.8f,
                                      "easetype", iTween.EaseType.easeOutBounce));
    }

    private void playPlayerInfoAnim2()
    {
        // Same slide at y = -160, used by the binding layout.
        Vector3 startPos = new Vector3(880, -160, 0);
        Vector3 endPos = new Vector3(0, -160, 0);
        doPlayPlayerInfoAnim(startPos, endPos);
    }

    /// <summary>
    /// Target of the one-second Invoke in each login handler; this is the only place the latch is
    /// cleared.
    /// </summary>
    private void resetLoginClick()
    {
        _loginClick = false;
    }

    public void ShowCreateUserDialog(string userId, SetUserInfoHandler cb)
    {
        // The waiting mask is hidden first so it does not sit over the dialog, which gets cb and
        // userId.
        UIWaitingMask.Intance().Hide();

        GameObject go = NGUITools.AddChild(gameObject, goDlgChangePlayerInfo);
        go.transform.localPosition = new Vector3(0, 0, -1000);
        DialogChangePlayerInfo dialog = go.GetComponent<DialogChangePlayerInfo>();
        dialog.Show(cb, userId);
    }

    public void EnterGame()
    {
        // The event is logged before the scene push.
        Umeng.Analytics.Event(WZLZDefine.GA_EVENT_ENTERGAME);

        //正式进入游戏
        WZLZSceneManager.SharedSceneManager().PushPlayerMapScene();
    }

    public void LoginLogicError(string tittle, string body)
    {
        // Both the mask and the loading overlay are dismissed before the error dialog is shown.
        UIWaitingMask.Intance().Hide();
        UILoading.sharedIntance().PlayHideAnim(null);
        NetWorkErrorHandler.SharedInstance().ShowDialog(tittle, body, null, false);
    }

    //安卓渠道账号登录
    public void OnBtnAndroidLoginClick(GameObject go)
    {
        if (_loginClick == true)
        {
            return;
        }

        _loginClick = true;
        Invoke("resetLoginClick", 1.0f);

        UIWaitingMask.Intance().Show(string.Empty);
        // Login starts only from the overlay's completion callback, not in this click.
        UILoading.sharedIntance().PlayShowAnim(new commonCallback(androidChannelLogin), true);
    }

    private void androidChannelLogin()
    {
        // Config and game data are initialised before the service is built; unlike the Weibo and
        // WeChat paths, share content is not initialised here.
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        AndroidChannelLogin loginService = new AndroidChannelLogin(this);
        loginService.Login();
    }

    //游客登陆：点击“登陆”的时候
    public void OnBtnLoginClick(GameObject go)
    {
        if (_loginClick == true)
        {
            return;
        }

        _loginClick = true;
        Invoke("resetLoginClick", 1.0f);

        UIWaitingMask.Intance().Show(string.Empty);

        // No overlay yet. The channel plugin reports to cbLoginDone, which shows the overlay and
        // then runs touristLogin, or to cbLoginFail, which only hides the mask.
        AndroidChannelPluginManager.Instance().Login(cbLoginDone, cbLoginFail);
    }

    private void bilibiliLogin()
    {
        // Same preparation as touristLogin, then hands off to a dedicated service class.
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        BilibiliLogin loginService = new BilibiliLogin(this);
        loginService.Login();
    }

    private void bilibiliLoginDone(UserInfo user)
    {
        Debug.Log("bilibili 登入成功：" + user.BindingId);
        // Both channel success handlers continue exactly like cbLoginDone: overlay, then
        // touristLogin.
        UILoading.sharedIntance().PlayShowAnim(new commonCallback(touristLogin), true);
    }

    private void huaweiLoginDone(UserInfo user)
    {
        Debug.Log("华为登入成功：" + user.BindingId);
        UILoading.sharedIntance().PlayShowAnim(new commonCallback(touristLogin), true);
    }

    private void channelLoginFail(string msg)
    {
        UIWaitingMask.Intance().Hide();
        Debug.Log("登入失败");
    }

    public void cbLoginDone(UserInfo user)
    {
        // The user argument is not read; touristLogin reloads the account from the data manager
        // instead.
        UILoading.sharedIntance().PlayShowAnim(new commonCallback(touristLogin), true);
    }

    public void cbLoginFail(string msg)
    {
        Debug.Log("cbLoginFail(): " + msg);
        UIWaitingMask.Intance().Hide();
    }

    private void touristLogin()
    {
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();
        // InitGamedata runs before this check, so HasUserInfo reflects saved data. A returning
        // player gets TouristLogin, and anyone else gets TouristFirstTimeLogin.
        bool isExist = WZLZDataManager.Instance().AccountData.HasUserInfo();

        LoginBase loginService;

        if (isExist == true)
        {
            loginService = new TouristLogin(this);
        }
        else
        {
            loginService = new TouristFirstTimeLogin(this);
        }
        loginService.Login();
    }

    //这个是主界面上的微博按钮，因为主界面不存在用户数据，这时候先弹出“微博登录”
    //然后检查本地登录信息，如果正确，弹出登录信息，如果错误，弹出“创建用户信息”
    public void OnBtnWeiboLoginClick()
    {
        if (_loginClick == true)
        {
            return;
        }

        _loginClick = true;
        Invoke("resetLoginClick", 1.0f);

        UILoading.sharedIntance().PlayShowAnim(new commonCallback(weiboLogin), true);
    }

    private void weiboLogin()
    {
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();
        // Same split as touristLogin: a saved user takes WeiboLogin, and anyone else takes
        // WeiboFirstTimeLogin.
        bool isExist = WZLZDataManager.Instance().AccountData.HasUserInfo();

        LoginBase loginService;

        if (isExist == true)
        {
            loginService = new WeiboLogin(this);
        }
        else
        {
            loginService = new WeiboFirstTimeLogin(this);
        }
        loginService.Login();
    }

    //微信登入
    public void OnBtnWechatLogin()
    {
        if (_loginClick == true)
        {
            return;
        }

        _loginClick = true;
        Invoke("resetLoginClick", 1.0f);

        UILoading.sharedIntance().PlayShowAnim(new commonCallback(wechatLogin), true);
    }

    private void wechatLogin()
    {
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();
        // Same split for WeChat: WechatLogin when a user is saved, WechatFirstTimeLogin otherwise.
        bool isExist = WZLZDataManager.Instance().AccountData.HasUserInfo();

        LoginBase loginService;

        if (isExist == true)
        {
            loginService = new WechatLogin(this);
        }
        else
        {
            loginService = new WechatFirstTimeLogin(this);
        }
        loginService.Login();
    }

    //自动登入
    public void OnBtnTouchScreenClick(GameObject go)
    {
        if (_loginClick == true)
        {
            return;
        }

        _loginClick = true;
        Invoke("resetLoginClick", 1.0f);

        // The overlay is shown with no callback, so the login below runs straight away in this
        // call. A channel-platform user logs in through the channel; with no saved user no login
        // starts and the overlay is hidden again.
        UILoading.sharedIntance().PlayShowAnim(null, true);

        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        // Routing follows the platform stored with the saved user; any platform other than the
        // three listed only logs the value.
        UserInfo user = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (user != null)
        {
            if (user.Platform == SNSPlatform.SinaWeibo)
            {
                WeiboLogin loginService = new WeiboLogin(this);
                loginService.Login();
            }
            else if (user.Platform == SNSPlatform.Wechat)
            {
                WechatLogin loginService = new WechatLogin(this);
                loginService.Login();
            }
            else if (user.Platform == SNSPlatform.AndroidChannel)
            {
                AndroidChannelLogin loginService = new AndroidChannelLogin(this);
                loginService.Login();
            }
            else
            {
                TTPLogger.Log("Error Platform: " + user.Platform);
            }
        }
        else
        {
            UILoading.sharedIntance().PlayHideAnim(null);
        }
    }

    public void OnBtnBindingWeibo()
    {
        // Unlike the login buttons, the binding handlers are not latched by _loginClick and start
        // at once without the overlay.
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        WeiboBinding loginService = new WeiboBinding(this);
        loginService.Login();
    }

    public void OnBtnBindingWechat()
    {
        ShareContentWrapper.Instance().Init();
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        WechatBinding loginService = new WechatBinding(this);
        loginService.Login();
    }

    public void OnBtnBindingAndroidChannelAccount()
    {
        // Skips share-content init, like the channel login path.
        WZLZConfigManager.sharedConfigManager().Init();
        WZLZDataManager.Instance().InitGamedata();

        AndroidChannelBinding loginService = new AndroidChannelBinding(this);
        loginService.Login();
    }

    public void ShowDataChooseDialog(string tittle, string body, UserInfo localUser, UserInfo weiboUser, commonCallback cbChooseLocal, commonCallback cbChooseServer)
    {
        // Instantiated under this object at z = -2000 and handed both users plus one callback per
        // choice.
        GameObject go = NGUITools.AddChild(gameObject, prefabDlgDataChoose);
        go.transform.localPosition = new Vector3(0, 0, -2000);
        DialogBindingDataChoose dialog = go.GetComponent<DialogBindingDataChoose>();
        dialog.Show(tittle, body, localUser, weiboUser, cbChooseLocal, cbChooseServer);
    }

    #region Debug Func
    private void initDebug() {
        _fakeButtonForDebugClickCcount = 0;

        // The debug panel always starts hidden; only the tap sequence shows it.
        goNodeDebug.SetActive(false);
    }

    public void OnFakeButtonForDebugClick() {
        // Debug mode turns on at the eleventh tap (count > 10), and each later tap repeats the
        // activation. It sets the global WZLZDefine.isDebugMode flag, which is not cleared by this
        // class.
        ++_fakeButtonForDebugClickCcount;
        if (_fakeButtonForDebugClickCcount > 10) {
            WZLZDefine.isDebugMode = true;
            goNodeDebug.SetActive(true);

            if (goKGFDebug != null) {
                goKGFDebug.SetActive(true);
            }
        }
    }
    #endregion

    #region SNS Callback
    // Logo
    private void playLogo(bool isOpen) {
        // true builds the logo on first use, where createLogo already starts it, and replays
        // "play" once on later calls. false only stops an armature that exists.
        if (isOpen) {
            if (_armatureLogo == null) {
                _armatureLogo = createLogo();
            }
            else {
                _armatureLogo.animation.Play("play", 1);
            }
        }
        else {
            if (_armatureLogo != null) {
                _armatureLogo.animation.Stop();
            }
        }
    }
    private DragonBones.UnityArmatureComponent createLogo()
    {
        int radio = 108;
        DragonBones.UnityArmatureComponent armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("logo");
        // Returns null without touching nodeLogo, leaving _armatureLogo null for a later retry.
        if (armature == null) {
            Debug.LogWarning("Can NOT Find DragonBone logo ");
            return null;
        }

        GameObject gameObject = armature.gameObject;
        gameObject.transform.parent = nodeLogo.transform;
        gameObject.transform.localPosition = Vector3.zero;
        Vector3 scal = gameObject.transform.localScale;
        // Scales x and y to 108 while keeping the existing z scale, then puts the armature on the
        // GameScene01 sorting layer.
        gameObject.transform.localScale = new Vector3(radio, radio, scal.z);
        armature.sortingLayerName = WZLZDefine.GameScene01Layer;
        armature.animation.Play("play", 1);

        return armature;
    }

    #region BindingWeibo

    // 微博初始化完成
    private void cbWeiboInitForBindingDone()
    {
        Debug.Log("cbWeiboInitForBindingDone()");
        // Chains into Weibo authorisation, whose result is handled by cbWeiboAuthForBindingDone.
        WeiboWrapper.Instance().Login(cbWeiboAuthForBindingDone);
    }

    // 微博授权完成
    private void cbWeiboAuthForBindingDone(ISNSResult result)
    {
        Debug.Log("cbWeiboAuthForBindingDone()");
        // On success the mask and overlay come up, and config init runs once the overlay is shown;
        // on failure only the error text is logged.
        if (result.IsSuccess)
        {
            UIWaitingMask.Intance().Show(string.Empty);
            UILoading.sharedIntance().PlayShowAnim(new commonCallback(initDataNoPlatformForBinding), true);
        }
        else
        {
            Debug.LogError("Weibo Loing Error: " + result.strErr);
        }
    }

    // 获取游戏数据
    private void initDataNoPlatformForBinding()
    {
        Debug.Log("initDataNoPlatformForBinding()");
        WZLZConfigManager.sharedConfigManager().Init();
    }

    // 绑定微博完成
    private void cbLoginForBindingDone()
    {
        Debug.Log("cbLoginForBindingDone()");
    }

    // 绑定微博成功
    private void bindingWeiboSuccess()
    {
        Debug.Log("bindingWeiboSuccess()");
        WZLZSceneManager.SharedSceneManager().PushPlayerMapScene();
    }

    // 绑定微博数据服务器选择
    private void bindingWeiboDataChoose(BindingSNSResult result)
    {
        Debug.Log("bindingWeiboDataChoose()");

        UserInfo local = WZLZDataManager.Instance().AccountData.GetUserInfo();
        local.StarCount = local.StarCount;
        local.RainbowCount = local.RainbowCount;
        local.WingCount = local.WingCount;

        // Builds the server-side user from the counts in result, with an empty name and avatar
        // data, to set beside the saved local user in the data-choice dialog.
        UserInfo weibo = new UserInfo();
        weibo.Platform = SNSPlatform.SinaWeibo;
        weibo.AvatarType = AvatarType.HTTP;
        weibo.AvatarData = string.Empty;
        weibo.Name = string.Empty;
        weibo.StarCount = result.Star;
        weibo.RainbowCount = result.Rainbow;
        weibo.WingCount = result.Wing;

        GameObject go = NGUITools.AddChild(gameObject, prefabDlgDataChoose);
        go.transform.localPosition = new Vector3(0, 0, -2000);
        DialogBindingDataChoose dialog = go.GetComponent<DialogBindingDataChoose>();
        dialog.Show(local, weibo, bindingWeiboDataChooseLocal, bindingWeiboDataChooseWeibo);
    }

    //绑定微博-选择本地数据
    private void bindingWeiboDataChooseLocal()
    {
        Debug.Log("bindingWeiboDataChooseLocal");
        string weiboUid = string.Empty;
        string ext = string.Empty;      //bingding weibo must not null
        // Differs from bindingWeiboDataChooseWeibo only in passing 1 instead of 2 and in its
        // completion handler.
        WZLZServer.SharedServer().SetCoverData(SNSPlatform.SinaWeibo, weiboUid, ext, 1, SetCoverDataLocalDone);
    }

    //绑定微博-选择云端数据
    private void bindingWeiboDataChooseWeibo()
    {
        Debug.Log("bindingWeiboDataChooseWeibo");
        string weiboUid = string.Empty;
        string ext = string.Empty;      //bingding weibo must not null
        WZLZServer.SharedServer().SetCoverData(SNSPlatform.SinaWeibo, weiboUid, ext, 2, SetCoverDataWeiboDone);
    }

    //绑定微博-选择数据：本地数据
    private void SetCoverDataLocalDone(BasicGameData result)
    {
        Debug.Log("SetCoverDataDone () " + result.IsSuccess);
        if (result.IsSuccess == true)
        {
        }
        else
        {
            // A failure is reported only through the log, with the server's strErr text.
            Debug.LogError("SetCoverData Local Error:" + result.strErr);
        }
    }

    //绑定微博-选择数据：微博数据
    private void SetCoverDataWeiboDone(BasicGameData result)
    {
        Debug.Log("SetCoverDataDone () " + result.IsSuccess);
        if (result.IsSuccess == true)
        {
        }
        else
        {
            // Same handling as SetCoverDataLocalDone, with a different log label.
            Debug.LogError("SetCoverData Weibo Error:" + result.strErr);
        }
    }
    #endregion
    // 获取游戏数据
    private void initDataNoPlatform()
    {
        WZLZConfigManager.sharedConfigManager().Init();
    }

    // 游客登陆完成
    private void cbLoginDone()
    {
        // Parameterless overload, separate from the public cbLoginDone(UserInfo) passed to the
        // channel plugin; it only hides the waiting mask.
        UIWaitingMask.Intance().Hide();
    }

    // 设置玩家信息完成
    private void cbSetPlayerInfoDone()
    {
        // Leaves the login scene by pushing the player map scene, without the analytics event that
        // EnterGame sends.
        WZLZSceneManager.SharedSceneManager().PushPlayerMapScene();
    }

    // 微博初始化完成
    private void cbWeiboInitDone()
    {
        // Starts Weibo authorisation and routes its result to cbWeiboAuthDone.
        WeiboWrapper.Instance().Login(cbWeiboAuthDone);
    }

    // 微博授权完成
    private void cbWeiboAuthDone(ISNSResult result)
    {
        // Same branching as cbWeiboAuthForBindingDone, except the success path continues into
        // initDataWeibo.
        if (result.IsSuccess)
        {
            UIWaitingMask.Intance().Show(string.Empty);
            UILoading.sharedIntance().PlayShowAnim(new commonCallback(initDataWeibo), true);
        }
        else
        {
            Debug.LogError("Weibo Loing Error: " + result.strErr);
        }
    }

    // 获取游戏数据
    private void initDataWeibo()
    {
        WZLZConfigManager.sharedConfigManager().Init();
    }
    #endregion
}
