/*
 * Fills and opens a dialog listing what opens up for a chapter: a chapter title, a hard-mode level
 * range and a board skin item. Show sets the close and OK callbacks and all the labels. The OK
 * button runs its callback once any close animation has finished, then destroys the dialog.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;
public class DialogHardUnlock : TTPDialogBase
{
    public UILabel lblOpenChapter;
    public UILabel lblOpenHard;
    public UILabel lblOpenSkin;
    public UISprite spSkin;

    public void Show(int chapter,
        TTPTools.commonCallback callbackOk,
        TTPTools.commonCallback cbClose = null)
    {
        hs = cbClose;
        hr = callbackOk;

        // The title uses chapter + 1, while the hard range covers the chapter's own levels. With a
        // ChapterLevelCount of 20, chapter 3 gives title 4 and levels 41 to 60.
        int chapterTitle = chapter + 1;
        lblOpenChapter.text = LocalTextManager.SharedTextManager().GetText(205, chapterTitle.ToString());

        int levelStart = (chapter-1) * WZLZDefine.ChapterLevelCount + 1;
        int levelEnd = chapter * WZLZDefine.ChapterLevelCount;
        lblOpenHard.text = LocalTextManager.SharedTextManager().GetText(194, levelStart.ToString(), levelEnd.ToString());


        // The skin is looked up at the range's last level. An id of 0 returns before doShowDialog,
        // so the dialog is not opened.
        int openIndex = chapter * WZLZDefine.ChapterLevelCount;
        int openID = BoardSkinManager.Instance().GetItemID(openIndex);

        if (openID == 0)
        {
            return;
        }

        WZLZGameItem itemConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig((WZLZGameItemType)openID);
        string itemName = LocalTextManager.SharedTextManager().GetItemName((WZLZGameItemType)openID);
        lblOpenSkin.text = LocalTextManager.SharedTextManager().GetText(693, itemName);
        spSkin.spriteName = itemConfig._spriteName;

        doShowDialog();
    }

    /// <summary>
    /// If a UIPopup is attached and the object is active, this plays its close animation and calls
    /// okClose after closeDuration; otherwise it closes at once.
    /// </summary>
    public override void btnOkClick(GameObject go)
    {
        //关闭动画
        if (gameObject.GetComponent<UIPopup>() && gameObject.activeSelf)
        {
            UIPopup pop = gameObject.GetComponent<UIPopup>();
            pop.Close(0, true);

            Invoke("okClose", pop.closeDuration);
        }
        else
        {
            okClose();
        }

    }
    public override void btnCloseClick(GameObject go)
    {
        base.btnCloseClick(go);
    }

    /// <summary>
    /// Runs the OK callback first, then destroys the dialog object.
    /// </summary>
    void okClose()
    {
        if (hr != null)
        {

            hr();
        }

        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

}
