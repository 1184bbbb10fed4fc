/*
 * Shows one branch reward entry: a box icon picked from the config's level, progress toward one
 * requirement, up to three rewards read from the config, and a reward button whose look depends on
 * the pass and complete state. Init must be called first. It stores the config and state, and
 * builds the reward list once, which is kept for the click callback. Clicking the button hands
 * this item, that same list and the config to the delegate given to Init; nothing is granted here.
 */
using UnityEngine;
using System.Collections.Generic;

public class BranchConditionItem : MonoBehaviour
{
    /// <summary>
    /// Called with the clicked item, the reward list built in Init and the config that list came
    /// from.
    /// </summary>
    public delegate void OnBranchItemClickDelegate(BranchConditionItem item, List<WZLZRewardItemData> lstReward, BranchConfig config);
    public UISprite spBox;
    public UISprite spIcon;
    public UILabel lblCount;
    public UISprite spRewardBtnBg;
    public GameObject btnReward;
    public UILabel lblRewardBtn;
    public GameObject goNodeReward;
    public GameObject prefabRewardItem;
    public GameObject goComplete;

    //3 reward
    public GameObject nodeReward1;
    public GameObject nodeReward2;
    public GameObject nodeReward3;
    public UISprite spReward1;
    public UISprite spReward2;
    public UISprite spReward3;
    public UILabel lblReward1;
    public UILabel lblReward2;
    public UILabel lblReward3;

    private BranchConfig _config;
    private bool _isComplete = true;
    private bool _isPass;
    /// <summary>
    /// Built once in Init from copied config values and reused on every click, so later changes to
    /// the config object do not reach it.
    /// </summary>
    private List<WZLZRewardItemData> _lstRewards;

    protected OnBranchItemClickDelegate _cbTakeRewardClick;


    public void Init(BranchConfig config, int myStar, int myRainbow, int myWing, 
        bool isComplete, bool isPass, OnBranchItemClickDelegate cb)
    {
        _config = config;
        _isComplete = isComplete;
        _isPass = isPass;
        UIEventListener.Get(btnReward).onClick += onTakeRewardClick;
        showCondition(_config, myStar, myRainbow, myWing, isComplete);
        // The button counts as active only when all three counts meet their needs, even though
        // showCondition displays just one of them; e.g. 10 of 10 stars but 0 of 2 wings keeps it
        // gray.
        SetBtnRewardActive((myStar >= config._starNeed && 
            myRainbow >= config._rainbowNeed && myWing >= config._wingNeed), isComplete,isPass);
        _lstRewards = getRewardDataList(_config);
        refreshReward(_lstRewards);
        // Config levels are 1-based here, so level 2 gives index 1 (silver) and level 3 gives
        // index 2 (golden); any other level, including 1, falls to the diamond sprite.
        setBoxIcon(_config._level - 1);
        if (cb != null)
        {
            // A null callback leaves any previously stored one in place.
            _cbTakeRewardClick = cb;
        }
    }

    void setBoxIcon(int index)
    {
        if (index ==1)
        {
            spBox.spriteName = "SilverBox";
            spBox.MakePixelPerfect();
        }
        else if (index == 2)
        {
            spBox.spriteName = "GoldenBox";
            spBox.MakePixelPerfect();
        }
        else
        {
            spBox.spriteName = "DiamondBox";
            spBox.MakePixelPerfect();
        }
    }

    void onTakeRewardClick(GameObject go)
    {
        if (_cbTakeRewardClick != null)
        {
            _cbTakeRewardClick(this, _lstRewards, _config);
        }
    }

    /// <summary>
    /// Reads the three reward slots in order and stops at the first slot whose type or count is 0,
    /// so a later slot is ignored when an earlier one is empty; e.g. slot 1 filled, slot 2 with
    /// type 0 and slot 3 filled yields one reward. The list holds 0 to 3 entries, and the ints are
    /// cast straight to WZLZGameItemType.
    /// </summary>
    List<WZLZRewardItemData> getRewardDataList(BranchConfig config)
    {
        List<WZLZRewardItemData> lstData = new List<WZLZRewardItemData>();
        if (config._rewardType1 != 0 && config._rewardNum1 != 0)
        {
            WZLZRewardItemData data1 = new WZLZRewardItemData();
            data1._type = (WZLZGameItemType)config._rewardType1;
            data1._count = config._rewardNum1;
            lstData.Add(data1);

            if (config._rewardType2 != 0 && config._rewardNum2 != 0)
            {
                WZLZRewardItemData data2 = new WZLZRewardItemData();
                data2._type = (WZLZGameItemType)config._rewardType2;
                data2._count = config._rewardNum2;
                lstData.Add(data2);

                if (config._rewardType3 != 0 && config._rewardNum3 != 0)
                {
                    WZLZRewardItemData data3 = new WZLZRewardItemData();
                    data3._type = (WZLZGameItemType)config._rewardType3;
                    data3._count = config._rewardNum3;
                    lstData.Add(data3);
                }
            }
        }

        return lstData;
    }

    /// <summary>
    /// Resets the button, the complete marker and the box tint before branching, so a reused item
    /// does not keep those from a previous call. Not passed wins over everything and shows a gray
    /// button even when requirements are met. Passed and complete hides the button, grays the box
    /// and shows the complete marker. Otherwise the button is wide when active and gray when not.
    /// </summary>
    public void SetBtnRewardActive(bool active, bool isComplete, bool isPass)
    {
        btnReward.SetActive(true);
        goComplete.SetActive(false);
        spBox.color = Color.white;

        if (!isPass)
        {
            spRewardBtnBg.spriteName = "GrayButton_new";
        }        
        else if (isComplete)
        {
            spBox.color = Color.gray;
            btnReward.SetActive(false);
            goComplete.SetActive(true);
        }
        else if (active)
        {
            spRewardBtnBg.spriteName = "WideBtn";
        }
        else
        {
            spRewardBtnBg.spriteName = "GrayButton_new";
        }
    }

    /// <summary>
    /// Displays only one requirement, taking the first need above 0 in the order star, rainbow,
    /// wing; if none is above 0, the icon and label are left unchanged. The label reads mine/need
    /// and turns green once met; e.g. 7 stars against 10 gives "7/10" in red. Needs are read from
    /// the stored _config, and the method returns early when none is stored.
    /// </summary>
    void showCondition(BranchConfig config, int myStar, int myRainbow, int myWing, bool isComplete)
    {
        if (_config == null)
        {
            return;
        }

        int starNeed = _config._starNeed;
        int rainbowNeed = _config._rainbowNeed;
        int wingNeed = _config._wingNeed;

        if (starNeed > 0)
        {
            spIcon.spriteName = "NewStar";
            spIcon.width = 54;
            spIcon.height = 56;
            lblCount.text = myStar + "/" + starNeed;
            if(myStar >= starNeed)
            {
                lblCount.color = Color.green;
            }else{
                lblCount.color = Color.red;
            }
        }else if (rainbowNeed > 0)
        {
            spIcon.spriteName = "NewRainbow";
            spIcon.width = 70;
            spIcon.height = 40;
            lblCount.text = myRainbow + "/" + rainbowNeed;
            if (myRainbow >= rainbowNeed)
            {
                lblCount.color = Color.green;
            }
            else
            {
                lblCount.color = Color.red;
            }
        }else if (wingNeed > 0)
        {
            spIcon.spriteName = "NewWing";
            spIcon.width = 72;
            spIcon.height = 38;
            lblCount.text = myWing + "/" + wingNeed;
            if (myWing >= wingNeed)
            {
                lblCount.color = Color.green;
            }
            else
            {
                lblCount.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Lays out up to three reward nodes; entries beyond the third are ignored. Nodes 2 and 3 are
    /// hidden first and re-enabled only as needed, and each added reward moves the earlier ones.
    /// One reward sits at the origin. Two stack at y 22 and -23. With three, the first stays on top
    /// while the second and third sit side by side at x -45 and 53 on the lower row.
    /// </summary>
    void refreshReward(List<WZLZRewardItemData> lstRewards)
    {

        nodeReward2.SetActive(false);
        nodeReward3.SetActive(false);
        if (lstRewards.Count > 0)
        {
            // Each reward's sprite name comes from the game item config looked up by that reward's
            // type.
            WZLZGameItem gi1 = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().
                GetGameItemConfig(lstRewards[0]._type);

            spReward1.spriteName = gi1._spriteName;

            lblReward1.text = "x" + lstRewards[0]._count.ToString();

            nodeReward1.transform.localPosition = new Vector3(0, 0, 0);
        }

        if (lstRewards.Count > 1)
        {
            WZLZGameItem gi2 = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().
                    GetGameItemConfig(lstRewards[1]._type);

            spReward2.spriteName = gi2._spriteName;
            lblReward2.text = "x" + lstRewards[1]._count.ToString();

            nodeReward1.transform.localPosition = new Vector3(0, 22, 0);
            nodeReward2.SetActive(true);
            nodeReward2.transform.localPosition = new Vector3(0, -23, 0);
        }

        if (lstRewards.Count > 2)
        {
            WZLZGameItem gi2 = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().
                    GetGameItemConfig(lstRewards[2]._type);

            spReward3.spriteName = gi2._spriteName;
            lblReward3.text = "x" + lstRewards[2]._count.ToString();

            nodeReward3.SetActive(true);
            nodeReward2.transform.localPosition = new Vector3(-45, -23, 0);
            nodeReward3.transform.localPosition = new Vector3(53, -23, 0);
        }
    }
}
