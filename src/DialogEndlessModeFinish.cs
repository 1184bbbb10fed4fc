/*
 * Shows the end-of-run result for endless mode. Show reads the score and the silver, golden and
 * diamond box counts from GameLogic, saves a higher score, and lays out the buttons. The open-box
 * button rolls one reward per box, grants all of them at once, then runs openSilverBox,
 * openGoldBox and openDiamondBox in turn. Each tier uses a shared DialogOpenBox whose close
 * callback starts the next tier, and empty tiers are skipped. The chain ends in cbOpenBox, which
 * enlarges the panel and lists every reward. _isShowRankup decides whether the rank result, which
 * arrives asynchronously, still pops up.
 */
using System.Collections.Generic;
using WuZiLianZhu;

using UnityEngine;
using NorvaLin;
using System;

/// <summary>
/// 游戏结算弹出框
/// </summary>
public class DialogEndlessModeFinish : TTPDialogBase
{
    /// <summary>
    /// 分数的Label
    /// </summary>
    public UILabel lblScore;
    /// <summary>
    /// Each label shows its box count as "X n".
    /// </summary>
    public UILabel lblSilverBoxCount;
    public UILabel lblGoldenBoxCount;
    public UILabel lblDiamondBoxCount;
  
    /// <summary>
    /// 银钥匙数量
    /// </summary>
    private int _silverBoxCount ;
    /// <summary>
    /// 金钥匙数量
    /// </summary>
    private int _goldenBoxCount;
    /// <summary>
    /// 钻石钥匙数量
    /// </summary>
    private int _diamondBoxCount;

    /// <summary>
    /// 游戏逻辑类
    /// </summary>
    private GameLogic _gameLogic;

    /// <summary>
    /// 对话配置
    /// </summary>
    private StageConfig _stageConfig;
    
    /// <summary>
    /// Backgrounds resized between the 880 result layout and the 1280 reward layout.
    /// </summary>
    public UISprite sprtBg;
    public UISprite sprtBgInside;
    /// <summary>
    /// 开启宝箱按钮
    /// </summary>
    public GameObject goBtnOpenBox;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject goBtnClose;
  
    /// <summary>
    /// Called by OnBtnCloseClick before the dialog closes.
    /// </summary>
    private TTPTools.commonCallback _cbClose;

    /// <summary>
    /// 奖励的那个node
    /// </summary>
    public GameObject goNodeRewards;

    /// <summary>
    /// Grid that showOpenBoxReward fills with one item per rolled reward.
    /// </summary>
    public GameObject goGridRewards;
    /// <summary>
    /// 银宝箱奖励
    /// </summary>
    private List<WZLZRewardItemData> _lstSilverBoxRewards;

    /// <summary>
    /// 金宝箱奖励
    /// </summary>
    private List<WZLZRewardItemData> _lstGoldenBoxRewards;

    /// <summary>
    /// 钻石宝箱奖励
    /// </summary>
    private List<WZLZRewardItemData> _lstDiamondBoxRewards;

    /// <summary>
    /// 宝箱奖励
    /// </summary>
    private List<WZLZRewardItemData> _lstRewards; 

    /// <summary>
    /// 打开宝箱对话框
    /// </summary>
    private DialogOpenBox _dialogOpenBox;

    /// <summary>
    /// 物品预制件
    /// </summary>
    public GameObject prefabItemInReward;

    /// <summary>
    /// Cleared when boxes are opened, so a rank result that arrives later no longer pops up over
    /// them.
    /// </summary>
    private bool _isShowRankup = true;

    public void Show(StageConfig stageConfig,GameLogic gameLogic,TTPTools.commonCallback cbClose)
    {
        _gameLogic = gameLogic;
        _stageConfig = stageConfig;
        _cbClose = cbClose;
        int score = gameLogic.GetScore();
        lblScore.text = "" + score;

        
        setBestScore();

       _silverBoxCount  = gameLogic.GetSilverBoxCount();
       _goldenBoxCount = gameLogic.GetGoldenBoxCount();
       _diamondBoxCount = gameLogic.GetDiamondBoxCount();

       lblSilverBoxCount.text = "X " + _silverBoxCount;
       lblGoldenBoxCount.text = "X " + _goldenBoxCount;
       lblDiamondBoxCount.text = "X " + _diamondBoxCount;

       // Resets to the compact layout with the reward list hidden.
       sprtBg.height = 880;
       sprtBg.gameObject.transform.localPosition = Vector3.zero;
       goNodeRewards.SetActive(false);

       // With no boxes, the close button takes the open-box button's place.
       if ((_silverBoxCount + _goldenBoxCount + _diamondBoxCount) == 0)
       {
           //如果没有宝箱就不出现打开宝箱的按钮,关闭按钮跑到中间
           Vector3 posClose = goBtnOpenBox.transform.localPosition;
           goBtnOpenBox.SetActive(false);
           goBtnClose.transform.localPosition = posClose;
           goBtnClose.SetActive(true);
       }
       else
       {
            goBtnClose.SetActive(false);
            goBtnOpenBox.SetActive(true);
       }

       doShowDialog();
    }


    private void setBestScore()
    {
        int stageId = _stageConfig.id;

        //历史最佳分数
        int bestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(stageId);

        //本次
        int currentScore = _gameLogic.GetScore();
        // Saves only a strictly higher score; the rank popup comes from the async callback
        // setEndlessScoreDone.
        if (currentScore > bestScore)
        {
            WZLZDataManager.Instance().BestScoreInEndless = true;
            WZLZDataManager.Instance().SetEndlessScore(stageId, currentScore, setEndlessScoreDone);
            _isShowRankup = true;

          
        }
    }

    /// <summary>
    /// 创建新的最佳分数冒泡
    /// </summary>
    public void setEndlessScoreDone(SetEndlessScoreResult rankResult)
    {
        // Shows a popup only for a positive rank while boxes have not been opened. It is placed at
        // depth -400 under the parent, and the name is null when the stage has no endless config.
        if (rankResult.OwnRank > 0 && _isShowRankup)
        {
            GameObject goMsgInSqure = NGUITools.AddChild(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogRankUp);
            goMsgInSqure.transform.localPosition = new Vector3(0f, 0f, -400f);
            DialogRankUp dialog = goMsgInSqure.GetComponent<DialogRankUp>();
            EndlessConfig config = WZLZConfigManager.sharedConfigManager().GetEndlessConfigByStageId(_stageConfig.id);

            int currentScore = this._gameLogic.GetScore();
            string playerName = null;
            if (config != null)
            {
                playerName = config.Name;
            }
            dialog.Show(rankResult.OwnRank, currentScore, playerName, null, null, false);
        }
    }

    /// <summary>
    /// 打开宝箱按钮单击事件
    /// </summary>
    public void BtnOpenBoxClick()
    {
        // Rolls one reward per box at click time and grants all of them before any opening
        // animation plays.
        _isShowRankup = false;
        _lstRewards = new List<WZLZRewardItemData>();
        _lstSilverBoxRewards = new List<WZLZRewardItemData>();
        _lstGoldenBoxRewards = new List<WZLZRewardItemData>();
        _lstDiamondBoxRewards = new List<WZLZRewardItemData>();

        for (int i = 0; i < _silverBoxCount; i++)
        {
            WZLZRewardItemData data = BoxProbHelper.GetBoxReward(SpecialTileType.SilverBox);
            _lstSilverBoxRewards.Add(data);
        }

        for (int i = 0; i < _goldenBoxCount; i++)
        {
            WZLZRewardItemData data = BoxProbHelper.GetBoxReward(SpecialTileType.GoldenBox);
            _lstGoldenBoxRewards.Add(data);
        }

        for (int i = 0; i < _diamondBoxCount; i++)
        {
            WZLZRewardItemData data = BoxProbHelper.GetBoxReward(SpecialTileType.DiamondBox);
            _lstDiamondBoxRewards.Add(data);
        }

        // The combined list keeps silver, golden, then diamond order; showOpenBoxReward displays
        // that order.
        _lstRewards.AddRange(_lstSilverBoxRewards);
        _lstRewards.AddRange(_lstGoldenBoxRewards);
        _lstRewards.AddRange(_lstDiamondBoxRewards);

        foreach (WZLZRewardItemData data in _lstRewards)
        { 
            WZLZDataManager.Instance().AddGameItem(data._type, data._count);
        }
        openSilverBox();
    }


    private void openSilverBox()
    {
        if ((_lstSilverBoxRewards == null) || (_lstSilverBoxRewards.Count < 1))
        {
            openGoldBox();
            return; 
        }
		// Silver is tier 1; the dialog's close callback starts the golden tier.
		int boxType = 1;
        if (_dialogOpenBox == null)
        {
            createOpenBoxDialog();
        }
        _dialogOpenBox.Show(boxType, _lstSilverBoxRewards, openGoldBox);
    }

    private void openGoldBox()
    {
        if ((_lstGoldenBoxRewards == null) || (_lstGoldenBoxRewards.Count < 1))
        {
            openDiamondBox();
            return;
        }
		// Golden is tier 2; closing it starts the diamond tier.
		int boxType = 2;
        if (_dialogOpenBox == null)
        {
            createOpenBoxDialog();
        }
        _dialogOpenBox.Show(boxType, _lstGoldenBoxRewards, openDiamondBox);
    }

    private void openDiamondBox()
    {
        if ((_lstDiamondBoxRewards == null) || (_lstDiamondBoxRewards.Count < 1))
        {
            cbOpenBox();
            return;
        }
		// Diamond is tier 3; closing it finishes the chain in cbOpenBox.
		int boxType = 3;
        if (_dialogOpenBox == null)
        {
            createOpenBoxDialog();
        }
        _dialogOpenBox.Show(boxType, _lstDiamondBoxRewards, cbOpenBox);
    }

    /// <summary>
    /// Created once at depth -700 under the parent and reused by all three tiers.
    /// </summary>
    private void createOpenBoxDialog()
    {
        if (_dialogOpenBox == null)
        {
            GameObject goPanel = NGUITools.AddChild(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogOpenBox);
            goPanel.transform.localPosition = new Vector3(0f, 0f, -700f);
            _dialogOpenBox = goPanel.GetComponent<DialogOpenBox>();
        }
    }
    
    /// <summary>
    /// 开启宝箱成功后的回掉
    /// </summary>
    private void cbOpenBox()
    {
        // Closes the shared open-box dialog, then switches to the tall layout, moved 200 down,
        // with only the close button shown.
        if (_dialogOpenBox != null)
        {
            _dialogOpenBox.btnCloseClick(null);
        }

        sprtBgInside.height = 1280;
        sprtBg.height = 1280;
        sprtBg.gameObject.transform.localPosition = new Vector3(0f, -200, 0);
        goBtnOpenBox.SetActive(false);
        goBtnClose.SetActive(true);
        goNodeRewards.SetActive(true);
        showOpenBoxReward();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnBtnCloseClick() 
    {
        // The caller's callback runs before the dialog closes.
        if (_cbClose != null)
        {
            _cbClose();
        }
        close();
    }

    /// <summary>
    /// 显示开启宝箱获得的物品
    /// </summary>
    private void showOpenBoxReward()
    {

        // Rebuilds the grid from _lstRewards. Rewards of the same type are not merged, so each box
        // roll shows as its own item at 0.66 scale.
        TTPTools.clearNode(goGridRewards);

        foreach (WZLZRewardItemData data in _lstRewards)
        {
            GameObject goItem = NGUITools.AddChild(goGridRewards, prefabItemInReward);
            goItem.transform.localScale = new Vector3(0.66f, 0.66f, 1);
            ItemInWareHouse itemData = goItem.GetComponent<ItemInWareHouse>();
            itemData.Init(data._type, null, data._count, false, true, true);
        }
        
        UIGrid grid = goGridRewards.GetComponent<UIGrid>();
        grid.Reposition();       
    }
}
