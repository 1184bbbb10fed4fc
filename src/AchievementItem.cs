/*
 * Renders one achievement row in a list. Show takes a level config and the player's progress. It
 * fills the title, description, icon, progress bar, medal badges and up to two reward slots, and
 * it decides whether the claim button or the reward preview is visible. The reward list built from
 * the config is kept with the progress, so the button handler can pass both back through the
 * callback stored by Show. GetSortingWeight turns the same state into a number the owning list
 * uses to order rows, so Show must run before the click handler or the weight is used.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class AchievementItem : MonoBehaviour
{
    public UILabel lblTitle;
    public UILabel lblDes;
    public UISprite spIcon;
    public GameObject nodeReward;
    public TTPUIBar barProgress;
    public GameObject btnTakeReward;
    public GameObject prefabItemInReward;
    public GameObject nodeBadge;

    public UISprite spBadge1;
    public UISprite spBadge2;
    public UISprite spBadge3;
    public UISprite spBadge4;
    public GameObject nodeReward1;
    public GameObject nodeReward2;
    public UISprite spReward1;
    public UISprite spReward2;
    public UILabel lblReward1;
    public UILabel lblReward2;

    /// <summary>
    /// _config, _progress and _allComplete are set by Show and read later by the click handler and
    /// GetSortingWeight.
    /// </summary>
    private AchievementItemConfig _config = null;
    private List<WZLZRewardItemData> _lstRewards = null;
    private int _progress = 0;
    private bool _allComplete = false;

    #region Callback Delegate
    /// <summary>
    /// Receives the row, the rewards built from its config and the config itself, so the listener
    /// can grant rewards and advance the level.
    /// </summary>
    public delegate void OnAchievementRewardClickDelegate(AchievementItem item, List<WZLZRewardItemData> lstReward, AchievementItemConfig config);
    protected OnAchievementRewardClickDelegate _cbTakeRewardClick = null;
    #endregion

    void Start()
    {
        // Registered once when the object starts; later Show calls only replace the stored
        // callback.
        UIEventListener.Get(btnTakeReward).onClick += onTakeRewardClick;
    }

    public void Show(AchievementItemConfig config, int progress, OnAchievementRewardClickDelegate cb, bool allComplete = false)
    {
        _allComplete = allComplete;

        _progress = progress;
        _config = config;

        // Title is the localized text plus the level as a Roman numeral from UILogicTools; the
        // description has the required count substituted in.
        lblTitle.text = LocalTextManager.SharedTextManager().GetText(_config.titleID) + " " + UILogicTools.GetRomeNum(_config.conditionLevel);
        lblDes.text = LocalTextManager.SharedTextManager().GetText(_config.describeID, _config.conditionCount.ToString());

        // Icons come from the element atlas only when the config names it; any other atlas name,
        // including null, falls back to the common atlas.
        if (WZLZDefine.AtlasElement == config.atlasName) {
            spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasElement;
        } else {
            spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasCommon;
        }

        spIcon.spriteName = _config.conditionIcon;
        // MakePixelPerfect first sizes the sprite to its native dimensions, then the config scale
        // multiplies it uniformly in x and y.
        spIcon.MakePixelPerfect();

        spIcon.transform.localScale = new Vector3(_config.iconScale, _config.iconScale, 0);

        // The ratio is clamped to 0..1, so overshooting progress fills the bar exactly; e.g. 150
        // of 100 gives 1.0, while the labels below still read 150/100.
        float percent = Mathf.Clamp((float)progress / (float)_config.conditionCount, 0f, 1f);
        barProgress.setPercent(percent);
        barProgress.lblRemainNum.text = progress + "/" + _config.conditionCount;
        barProgress.lblRemainNum.gameObject.SetActive(true);
        barProgress.lblRemainNumShadow.text = progress + "/" + _config.conditionCount;
        barProgress.lblRemainNumShadow.gameObject.SetActive(true);

        // Badges show the levels already passed: conditionLevel 3 gives 2, which lights two
        // medals; a finished chain passes AchievementMax to showLevel instead.
        int level = allComplete ? WZLZDefine.AchievementMax : _config.conditionLevel -1;
        showLevel(level);

        _lstRewards = getRewardList(_config);
        refreshReward(_lstRewards);

        // Reaching the target swaps the reward preview for the claim button; a finished chain
        // hides both, and the badge node stays visible in either branch.
        if( percent >= 1 && !allComplete) {
            nodeReward.SetActive(false);
            btnTakeReward.SetActive(true);
            nodeBadge.SetActive(true);
        }
        else
        {
            btnTakeReward.SetActive(false);
            nodeBadge.SetActive(true);
            if(allComplete) {
                nodeReward.SetActive(false);
            } else {
                nodeReward.SetActive(true);
            }
        }

        // A null callback keeps whatever an earlier Show stored.
        if(cb != null) {
            _cbTakeRewardClick = cb;
        }
    }
// QuestBook. 因为大量使用到 rewardid  简化功能
    private List<WZLZRewardItemData> getRewardList(AchievementItemConfig config)
    {
        // Each reward slot is included only when its count is positive and its item id is nonzero,
        // so the list holds zero, one or two entries in config order.
        List<WZLZRewardItemData> lst = new List<WZLZRewardItemData>();

        WZLZRewardItemData reward1 = new WZLZRewardItemData();
        WZLZRewardItemData reward2 = new WZLZRewardItemData();
        reward1._type = (WZLZGameItemType)config.rewardID1;
        reward1._count = config.rewardCount1;

        if(reward1._count > 0 && (int)reward1._type != 0) {
            lst.Add(reward1);
        }

        reward2._type = (WZLZGameItemType)config.rewardID2;
        reward2._count = config.rewardCount2;

        if(reward2._count > 0 && (int)reward2._type != 0) {
            lst.Add(reward2);
        }

        return lst;
    }

    private void refreshReward(List<WZLZRewardItemData> lstRewards)
    {
        // Slot 2 starts hidden. With one reward, slot 1 is centred at x 0; with two, slot 1 moves
        // to -56.4 and slot 2 appears at 73.6. With no rewards, slot 1 keeps its previous contents
        // and position.
        nodeReward2.SetActive(false);

        if(lstRewards.Count > 0) {

            WZLZGameItem gItem = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(lstRewards[0]._type);

            spReward1.spriteName = gItem._spriteName;
            lblReward1.text = "x" + lstRewards[0]._count.ToString();

            // Gold and gem amounts get their own tints; every other item type is white.
            if(lstRewards[0]._type == WZLZGameItemType.Gold) {
                lblReward1.color = new Color(1, 222f/255, 77f/255);
            } else if(lstRewards[0]._type == WZLZGameItemType.Gem) {
                lblReward1.color = new Color(89f/255, 226f/255, 1);
            } else {
                lblReward1.color = Color.white;
            }

            nodeReward1.transform.localPosition = new Vector3(0, 0, 0);
        }

        if(lstRewards.Count > 1) {

            WZLZGameItem gItem = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(lstRewards[1]._type);

            spReward2.spriteName = gItem._spriteName;
            lblReward2.text = "x" + lstRewards[1]._count.ToString();

            if(gItem._type == WZLZGameItemType.Gold) {
                lblReward2.color = new Color(1, 222f/255, 77f/255);
            } else if(gItem._type == WZLZGameItemType.Gem) {
                lblReward2.color = new Color(89f/255, 226f/255, 1);
            } else {
                lblReward2.color = Color.white;
            }

            nodeReward1.transform.localPosition = new Vector3(-56.4f, 0, 0);
            nodeReward2.SetActive(true);
            nodeReward2.transform.localPosition = new Vector3(73.6f, 0, 0);
        }
    }

    private void onTakeRewardClick(GameObject go) {
        // Ignores clicks until progress reaches the target, even if the button is visible.
        if(_progress < _config.conditionCount) {
            return;
        }

        if(_cbTakeRewardClick != null) {
            _cbTakeRewardClick(this, _lstRewards, _config);
        }
    }

    /// <summary>
    /// Lights the badges for the first level slots out of four and grays the rest; 0 or below grays
    /// all of them, and 4 or above lights all of them.
    /// </summary>
    private void showLevel(int level)
    {
        if(level == 1)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "MedalGray";
            spBadge3.spriteName = "MedalGray";
            spBadge4.spriteName = "MedalGray";
        }
        else if(level == 2)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "Medal";
            spBadge3.spriteName = "MedalGray";
            spBadge4.spriteName = "MedalGray";
        }
        else if(level == 3)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "Medal";
            spBadge3.spriteName = "Medal";
            spBadge4.spriteName = "MedalGray";
        }
        else if(level >= 4)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "Medal";
            spBadge3.spriteName = "Medal";
            spBadge4.spriteName = "Medal";
        }
        else
        {
            spBadge1.spriteName = "MedalGray";
            spBadge2.spriteName = "MedalGray";
            spBadge3.spriteName = "MedalGray";
            spBadge4.spriteName = "MedalGray";
        }
    }

    public int GetSortingWeight()
    {
        // Weight is 1000 plus the achievement type, plus 200 for a finished chain or 100 for an
        // unmet target. E.g. type 5 gives 1005 when claimable, 1105 in progress and 1205 finished.
        // In ascending order, claimable rows therefore come first, then in-progress rows, then
        // finished ones, provided types stay below 100.
        int sortNum = 1000;
        // 1xx 额外权重. 在未达成中的项目置于完成项目之下
        sortNum += _config.conditionType;    // 保证项目排序。

        if( _allComplete) {
            sortNum += 200;
        } else if( _progress < _config.conditionCount) {
            sortNum += 100;
        }

        return sortNum;
    }
}
