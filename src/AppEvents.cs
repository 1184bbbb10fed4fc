/*
 * Acts as a scene-wide hub: Awake stores the instance for Instance(), and each frame Update runs
 * three callback slots in order: first the time callback with the frame's delta, then the plain
 * update callback, then the countdown callback. Each slot holds one delegate set by its setter, so
 * a new call replaces the old one rather than adding to it. Gold and gem notices are multicast
 * instead: listeners add and remove themselves, and OnGoldChange or OnGemChange fires them all. On
 * Android, the Escape key either hands exit to the channel plug-in or opens a quit confirmation
 * under dialogParent.
 */
using UnityEngine;
using NorvaLin;

public class AppEvents : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so Instance() returns null before this component has woken, and if several
    /// instances exist, the last one to wake is kept.
    /// </summary>
    public static AppEvents mInst = null;

    public GameObject dialogParent;

    public bool           isClicking = false;
    public delegate void  cbTimeUpdate(float time);
    public delegate void  cbUpdate();

    /// <summary>
    /// Assigned, not combined, by SetTimeUpdateCallBack; a null value turns the per-frame time call
    /// off.
    /// </summary>
    cbTimeUpdate          callbackTimeUpdate;
    cbUpdate              callbackUpdate;
    cbUpdate              countDownUpdate;

    #region 游戏通知事件
    private System.Action _onGoldChange;
    public System.Action _onGemChange;
    #endregion

    // Use this for initialization
    void Awake()
    {
        mInst = this;
    }

    public static AppEvents Instance()
    {
        return mInst;
    }

    void Start()
    {
        if (dialogParent == null)
        {
            // Looked up by scene path only when nothing was assigned in the inspector; if the path
            // finds no object, the field stays null and showQuitDialog returns without showing
            // anything.
            dialogParent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/NodeCommonUI");
        }
    }

    // Update is called once per frame
    void Update()
    {
        float delta = Time.deltaTime;
        timeUpdate(delta);

        if (callbackUpdate != null)
        {
            callbackUpdate(); 
        }

        if (countDownUpdate != null)
        {
            countDownUpdate();
        }

        // 安卓退出
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {

            TTPLogger.Log("Android Escape Click");
            AndroidChannelType currentChannel = AndroidChannel.GetCurrentChannel();
            // For these channels the channel plug-in's own exit is used, and the game's quit
            // dialog is never shown.
            if (currentChannel == AndroidChannelType.Vivo || currentChannel == AndroidChannelType.UC || currentChannel == AndroidChannelType.UCWDJ
                || currentChannel == AndroidChannelType.Oppo)
            {
                AndroidChannelPluginManager.Instance().Exit();
            }
            else
            {
                showQuitDialog(); 
            } 
        }
    }

    void showQuitDialog()
    {
        if (dialogParent == null)
        {
            return;
        }

        GameObject dialog = NGUITools.AddChild(dialogParent, WZLZSpriteFactory.sharedPrefabManager().prefabDialogConfirm);
        dialog.transform.localPosition = new Vector3(0, 0, -900);

        DialogConfirm confirm = dialog.GetComponent<DialogConfirm>();
        string strConfirm = null;
        // When the localized text for an id comes back null, the lookups fall back to built-in
        // Chinese strings.
        strConfirm = LocalTextManager.SharedTextManager().GetText(691);
        if (strConfirm == null)
            strConfirm = "是否退出游戏？";

        string strYes = null;
        strYes = LocalTextManager.SharedTextManager().GetText(725);
        if (strYes == null)
            strYes = "退出";
        // quitGame is handed to the dialog as its callback rather than being called here.
        confirm.Show(strConfirm, strYes,quitGame);
    }

    void quitGame()
    {
        Application.Quit();
    }

    public void SetTimeUpdateCallBack(cbTimeUpdate cb)
    {
        callbackTimeUpdate = cb;
    }

    public void SetUpdateCallBack(cbUpdate cb)
    {
        callbackUpdate = cb;
    }

    public void SetCountDownUpdateCB(cbUpdate cb)
    {
        countDownUpdate = cb;
    }

    void timeUpdate(float deltatime)
    {
        if (callbackTimeUpdate != null)
        {
            callbackTimeUpdate(deltatime);
        }
    }

    #region 游戏通知事件
    public void AddGoldChangeDelegate(System.Action func)
    {
        _onGoldChange += func;
    }

    public void RemoveGoldChangeDelegate(System.Action func)
    {
        _onGoldChange -= func;
    }

    public void OnGoldChange()
    {
        if (_onGoldChange != null)
            _onGoldChange();
    }

    public void AddGemChangeDelegate(System.Action func)
    {
        _onGemChange += func;
    }

    public void RemoveGemChangeDelegate(System.Action func)
    {
        _onGemChange -= func;
    }

    public void OnGemChange()
    {
        if (_onGemChange != null)
            _onGemChange();
    }
    #endregion
}
