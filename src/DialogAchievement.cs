/*
 * Shows the achievement list dialog. It builds one AchievementItem row for each tracked
 * achievement that has a config for its current level and totals medals into the header label.
 * Rows are ordered by renaming each one with its sorting weight before the grid repositions.
 * Claiming a reward grants it, advances the level through AchievementManager, and redraws or
 * removes the row.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;

public class DialogAchievement : NORDETIADialogBase
{
    public GameObject nodeAchievements;
    public GameObject prefabAchievementItem;

    public UILabel lblMedalNum;

    private int _myMedal = 0;

    private int _maxMedal = 0;

    private AchievementManager _achievementMgr = null;

    protected override void Awake ()
    {
        base.Awake();
        _achievementMgr = AchievementManager.Instance();
    }

    public void Show()
    {
        doShowDialog();
        List<AchievementItemStruct> lstAchievement = _achievementMgr.GerAchievementList();
        refreshAchievementList(lstAchievement);
        setMedal(_myMedal, _maxMedal);
    }

    private void refreshAchievementList(List<AchievementItemStruct> lstAchievement)
    {
        // Counts restart on every rebuild; each listed row adds its clamped level to the owned
        // medals and adds AchievementMax to the total.
        _myMedal = 0;
        _maxMedal = 0;
        NORDETIATools.clearNode(nodeAchievements);

        foreach(AchievementItemStruct item in lstAchievement)
        {
            // Finished chains store a level above AchievementMax; clamping reuses the last level's
            // config for display, while isAllComplete below uses the unclamped value.
            int level = Mathf.Clamp(item.level, 0, WZLZDefine.AchievementMax);
            AchievementItemConfig config = _achievementMgr.GetAchievementItemConfig(item.type, level);
            if(config != null)
            {
                GameObject achievementObj = NGUITools.AddChild(nodeAchievements, prefabAchievementItem);
                AchievementItem achievementComp = achievementObj.GetComponent<AchievementItem>();

                bool isAllComplete = (item.level > WZLZDefine.AchievementMax);
                
                achievementComp.Show(config, item.progress, OnClickGetReward, isAllComplete);

                _myMedal += level;
                _maxMedal += WZLZDefine.AchievementMax;
            }
        }

        sortingAchievementList();
    }

    private void sortingAchievementList()
    {
        foreach (Transform node in nodeAchievements.transform)
        {
            AchievementItem achievementItem = node.GetComponent<AchievementItem>();
            if(achievementItem != null) {
                // The name carries the weight, so the grid can order rows by name when it
                // repositions.
                achievementItem.gameObject.name = "Achievement_" + achievementItem.GetSortingWeight();
            }                
        }

        UIGrid nGrid = nodeAchievements.GetComponent<UIGrid>();
        nGrid.Reposition();
    }

    public void OnClickGetReward(AchievementItem item, List<WZLZRewardItemData> lstReward, AchievementItemConfig config)
    {
        if( lstReward != null)
        {
            GameItemManager.SharedGameItemManager().AddReward(lstReward);

            GameObject informObj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAchievementComplete(gameObject.transform.parent.gameObject);
            DialogAchievementComplete informCom = informObj.GetComponent<DialogAchievementComplete>();
            informCom.Show(lstReward, config, null);
            
        }

        // Claiming the last level pushes the next level past AchievementMax, so the row is redrawn
        // as finished using the last config.
        bool showComplete = config.conditionLevel >= WZLZDefine.AchievementMax;

        int level = config.conditionLevel + 1;
        AchievementManager.Instance().SetAchievementLevel(config.conditionType, level);
        level = Mathf.Clamp(level, 0, WZLZDefine.AchievementMax);    

        AchievementItemConfig nextConfig = _achievementMgr.GetAchievementItemConfig(config.conditionType, level);

        if(nextConfig != null)
        {
            int progress = _achievementMgr.GetAchievementProgress(nextConfig.conditionType);
            item.Show(nextConfig, progress, OnClickGetReward, showComplete);
        }
        else
        {
            // When no config exists for the next level, the row is removed.
            Destroy(item.gameObject);
        }

        sortingAchievementList();

        AchievementManager.Instance().CheckSignChange();    // 检查成就较色标
    }

    private void setMedal(int myMedal, int maxMedal)
    {
        lblMedalNum.text = myMedal + "/" + maxMedal;
    }
}
