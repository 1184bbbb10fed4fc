/*
 * Displays one row of the endless-mode list. Init stores the stage config and the two click
 * callbacks, decides whether the stage is unlocked, and then shows either the unlock requirements
 * or the best score with the enter and rank buttons. UpdateUI repeats that check later. On an
 * unlocked stage it also shows a one-time notice, tracked through the guide records.
 * DelayUpdateScore later restarts the best-score label from zero through animLabel.
 */
using NorvaLin;
using UnityEngine;
using WuZiLianZhu;


/// <summary>
/// 每个item
/// </summary>
public class ItemInDialogEndlessMode : MonoBehaviour
{
    /// <summary>
    /// 标题tag
    /// </summary>
    public UILabel lblLvTittle;
    public UILabel lblBestScore;

    public UILabel lblOneCondtionScore;
    public UILabel lblTwoCondtionScore;
    public UILabel lblTwoCondtionStar;

    public UISprite spEnter;
    public UIButton btnEnter;

    public GameObject btnRank;
    public GameObject goNodeCondition;
    public GameObject goNodeOneCondition;
    public GameObject goNodeTwoCondition;
    public GameObject goNodeBestScore;
    /// <summary>
    /// Both callbacks receive the stage id. They come from Init and may be null, which the click
    /// handlers check before calling.
    /// </summary>
    private NORDETIATools.commonCallbackInt _cbBtnClick;
    private NORDETIATools.commonCallbackInt _cbBtnRankClick;


    public UISprite spIcon;
    public AnimNumLabel animLabel;

    private EndlessConfig _stageCfg;
    /// <summary>
    /// Cached unlock result, recomputed by Init and UpdateUI and used to gate the enter click.
    /// </summary>
    private bool _isUnlock;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(EndlessConfig cfg, NORDETIATools.commonCallbackInt cbEnter, NORDETIATools.commonCallbackInt cbRank)
    {
        _stageCfg = cfg;
        _cbBtnClick = cbEnter;
        _cbBtnRankClick = cbRank;
        // The unlock check reads _stageCfg, so it must come after that field is assigned above.
        _isUnlock = checkeIsUnlock();
        if (_isUnlock == true)
        {
            showUnlockState();
        }
        else
        {
            showLockState();
        }

        int levelId = cfg.StageId;
        string stageName = cfg.Name;
        // Icon sprite names are built from the stage id; stage 3, for example, uses
        // "endlessIcon3".
        spIcon.spriteName = "endlessIcon" + levelId;
        if (lblLvTittle != null)
        {
            lblLvTittle.text = stageName;
        }
    }


    /// <summary>
    /// 显示解锁状态信息
    /// </summary>
    private void showUnlockState()
    {
        showCondition(false);
        showBestScore(true);
    }

    /// <summary>
    /// 显示被锁状态的信息
    /// </summary>
    private void showLockState()
    {
        showCondition(true);
        showBestScore(false);
    }



    /// <summary>
    /// 是否显示解锁信息
    /// </summary>
    private void showCondition(bool flag)
    {
        if (flag == true)
        {
            goNodeCondition.SetActive(true);
            // A positive UnLockStar selects the layout with both a score and a star requirement;
            // otherwise only the score requirement is shown.
            if (_stageCfg.UnLockStar > 0)
            {
                goNodeOneCondition.SetActive(false);
                goNodeTwoCondition.SetActive(true);

                lblTwoCondtionScore.text = "" + _stageCfg.UnlockScore;
                lblTwoCondtionStar.text = "" + _stageCfg.UnLockStar;
            }
            else
            {
                goNodeOneCondition.SetActive(true);
                goNodeTwoCondition.SetActive(false);

                lblOneCondtionScore.text = "" + _stageCfg.UnlockScore;
            }
        }
        else
        {
            goNodeCondition.SetActive(false);
        }
    }


    /// <summary>
    /// 是否显示最佳积分
    /// </summary>
    private void showBestScore(bool flag)
    {
        if (flag == true)
        {
            goNodeBestScore.SetActive(true);
            // The best score is read fresh from the saved game data each time the unlocked state
            // is shown.
            int bestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageCfg.StageId);
            lblBestScore.text = "" + bestScore;
            btnEnter.gameObject.SetActive(true);
            btnRank.SetActive(true);
        }
        else
        {
            goNodeBestScore.SetActive(false);
            btnEnter.gameObject.SetActive(false);
            btnRank.SetActive(false);
        }
    }


    /// <summary>
    /// 设置button的enable状态
    /// </summary>
    /// <param name="isUnlock"></param>
    private void setButtonUnlock(bool isUnlock)
    {
        if (isUnlock == true)
        {
            btnEnter.isEnabled = true;
            spEnter.spriteName = "btnCircleGreen";
        }
        else
        {
            btnEnter.isEnabled = false;
            spEnter.spriteName = "btnCircleGray";
        }
    }


    /// <summary>
    /// 进入按钮点击
    /// </summary>
    public void OnBtnEnterClick()
    {
        // A locked row ignores enter clicks, while the rank click below has no such check.
        if (_isUnlock == false)
        {
            return;
        }
        if (_cbBtnClick !=null)
        {
            _cbBtnClick(_stageCfg.StageId);
        }
    }


    /// <summary>
    /// 进入排行榜按钮
    /// </summary>
    public void OnBtnRankClick()
    {
        if (_cbBtnRankClick !=null)
        {
            _cbBtnRankClick(_stageCfg.StageId);
        }
    }

    /// <summary>
    /// 检查是否解锁了
    /// </summary>
    /// <returns></returns>
    private bool checkeIsUnlock()
    {
        //----------第一关是解锁的-----
        if (_stageCfg.StageId == 1)
        {
            return true;
        }
        //----------检查上一关通过的星数和历史最佳的积分数----
        int preStage = _stageCfg.StageId - 1;
        int preStageBestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(preStage);
        // The star requirement is compared against the last stage id minus one; a last stage id of
        // 8 gives 7, which must be at least UnLockStar.
        int prevStageStarCount = WZLZDataManager.Instance().GetLastStageId() - 1;

        // Both conditions must hold. With UnlockScore 5000 and UnLockStar 10, a previous best of
        // 6000 and a value of 12 unlocks the stage, while a previous best of 4000 does not.
        if (preStageBestScore >= _stageCfg.UnlockScore && prevStageStarCount >= _stageCfg.UnLockStar)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新ui
    /// </summary>
    public void UpdateUI()
    {
        _isUnlock = checkeIsUnlock();
        if (_isUnlock == true)
        {
            showUnlockState();
            // The unlock notice is checked only on refresh, not in Init, so it never appears when
            // the list is first built.
            checkUnlockRemind();
        }
        else
        {
            showLockState();
        }
    }



    private void checkUnlockRemind()
    {
        //检查是否显示解锁信息
        int stageId = _stageCfg.StageId;
        if (stageId == 1)
        {
            return;
        }


        // The record key is EndlessUnlockRecord plus the previous stage id, so each stage has its
        // own record. Marking it complete before the alert makes later refreshes find it done and
        // skip the notice.
        bool showUnlock = GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.EndlessUnlockRecord + (_stageCfg.StageId - 1));

        if (!showUnlock)
        {
            WZLZDataManager.Instance().CompleteGuide(WZLZDefine.EndlessUnlockRecord + (_stageCfg.StageId - 1));

            // The alert is parented to this row's grandparent rather than to the row.
            GameObject dialogAlert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.parent.gameObject);
            DialogAlert dialogAlertCom = dialogAlert.GetComponent<DialogAlert>();

            string localText_889 = LocalTextManager.SharedTextManager().GetText(720);

            string localText_890 = LocalTextManager.SharedTextManager().GetText(720, _stageCfg.Name);
            dialogAlertCom.Show(localText_889, localText_890, null, null, false, 2.2f);
        }
    }


    public void DelayUpdateScore()
    {
        // Invoke finds the method by its name string, so renaming updateScore without changing
        // this string stops the call without any compile error.
        Invoke("updateScore", 0.3f);
    }

    private void updateScore()
    {
        int bestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageCfg.StageId);
        // The label is reset to "0", matching the start value 0 that is passed to setAnimNum
        // together with the best score and 0.33.
        lblBestScore.text = "0";
        animLabel.setAnimNum(0,bestScore,0.33f);
    }
}
