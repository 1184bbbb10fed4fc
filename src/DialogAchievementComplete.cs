/*
 * Presents an achievement completion dialog. It fills the title and body from localized text,
 * shows one or two rewards, lights the medal row for the levels reached before this one, and
 * animates a new medal onto the slot for the current level. Its OK button opens a share view
 * instead of closing. A successful share grants a fixed gem bonus once per Show and opens a reward
 * panel next to the dialog. Show must run before OK so that the title label and the share flag are
 * set.
 */
using UnityEngine;
using System.Collections.Generic;


public class DialogAchievementComplete : NORDETIADialogBase
{
    public UISprite spIcon;

    public GameObject nodeReward;
    public GameObject prefabItemInReward;

    public GameObject nodeBadge;
    public GameObject goNewBadge;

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

    public GameObject nodeShareReward;
    public UILabel lblShareRewardCount;

    bool _isShareSuccess = false;
    /// <summary>
    /// Gems granted for a successful share; the share reward row is shown only when this is above
    /// 0.
    /// </summary>
    int _shareRewardCount = 2;

	public void Show(List<WZLZRewardItemData> lstRewards
                     ,AchievementItemConfig config
                     ,NorvaLin.NORDETIATools.commonCallback cbClose = null)
    {
        // The title is the localized title text followed by the achievement level as a Roman
        // numeral.
        string title = LocalTextManager.SharedTextManager().GetText(config.titleID,null,null,null,null,null)+" " 
                       + UILogicTools.GetRomeNum(config.conditionLevel);
        string body = LocalTextManager.SharedTextManager().GetText(config.describeID,config.conditionCount.ToString(),
                                                                    null,null,null,null);
        // Reset on every Show, so each showing can pay the share bonus once.
        _isShareSuccess = false;
        nodeShareReward.SetActive(_shareRewardCount > 0);
        lblShareRewardCount.text = "+" + _shareRewardCount.ToString();

        doShowDialog();
        hs = cbClose;    
        refreshReward(lstRewards);
        lblTitle.text = title;
        lblBody.text = body;
        // Badges are lit up to one below the achievement's level, while showNewBadge animates a
        // badge onto the slot for the level itself; for level 3, badges 1 and 2 are lit and the
        // new badge appears over badge 3.
        showLevel(config.conditionLevel-1);
        showNewBadge(config.conditionLevel,0.6f);

        // The element atlas is used only when the config names it; any other name falls back to
        // the common atlas.
        if (WZLZDefine.AtlasElement == config.atlasName)
        {
            spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasElement;
        }
        else
        {
            spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasCommon;
        }
        spIcon.spriteName = config.conditionIcon;

        spIcon.MakePixelPerfect();
        spIcon.transform.localScale = new Vector3(config.iconScale,config.iconScale,0);


        SoundEffectManager.sharedSoundManager().PlaySoundEffect("Gain", 0.9f, 0.3f);
    }
	
    /// <summary>
    /// Shows at most two rewards; further entries are ignored. Amount labels are tinted yellow for
    /// gold, light blue for gems and white otherwise. The reward group sits at x 175 with one
    /// reward and moves to x 82 when a second is added.
    /// </summary>
    void refreshReward(List<WZLZRewardItemData> lstRewards)
    {
        nodeReward2.SetActive(false);
        if(lstRewards.Count > 0){
            WZLZGameItem gi1 = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().
                GetGameItemConfig(lstRewards[0]._type);

            spReward1.spriteName = gi1._spriteName;

            lblReward1.text = "x"+ lstRewards[0]._count.ToString();
            if (lstRewards[0]._type == WZLZGameItemType.Gold)
            {
                lblReward1.color = new Color(255f / 255f, 222f / 255f, 77f / 255f);
            }else if (lstRewards[0]._type == WZLZGameItemType.Gem)
            {
                lblReward1.color = new Color(89f / 255f, 226f / 255f, 1);
            }
            else
            {
                lblReward1.color = Color.white;
            }

            nodeReward.transform.localPosition = new Vector3(175,-175,0);
        }

        if(lstRewards.Count > 1){
            WZLZGameItem gi2 = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().
                    GetGameItemConfig(lstRewards[1]._type);

            spReward2.spriteName = gi2._spriteName;
            lblReward2.text = "x"+ lstRewards[1]._count.ToString();
            if (gi2._type == WZLZGameItemType.Gold)
            {
                lblReward2.color = new Color(255f / 255f, 222f / 255f, 77f / 255f);
            }else if (gi2._type == WZLZGameItemType.Gem)
            {
                lblReward2.color = new Color(89f / 255f, 226f / 255f, 1);
            }else
            {
                lblReward2.color = Color.white;
            }

            nodeReward2.SetActive(true);
            nodeReward.transform.localPosition = new Vector3(82,-175,0); 
        }
    }


    /// <summary>
    /// Receives one less than the achievement level; 0 or below leaves every medal gray, and 4 or
    /// above lights all four.
    /// </summary>
    void showLevel(int level)
    {
        if (level == 1)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "MedalGray";
            spBadge3.spriteName = "MedalGray";
            spBadge4.spriteName = "MedalGray";
        }
        else if (level == 2)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "Medal";
            spBadge3.spriteName = "MedalGray";
            spBadge4.spriteName = "MedalGray";
        }
        else if (level == 3)
        {
            spBadge1.spriteName = "Medal";
            spBadge2.spriteName = "Medal";
            spBadge3.spriteName = "Medal";
            spBadge4.spriteName = "MedalGray";
        }else if (level >= 4)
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

    /// <summary>
    /// The new badge starts at zero scale, so it stays invisible until the tween runs; a level
    /// outside 1 to 4 leaves it at its previous position. playNewBadge is called by name through
    /// Invoke, so renaming that method breaks the call without a compile error.
    /// </summary>
    void showNewBadge(int level,float delay)
    {
        goNewBadge.transform.localScale = Vector3.zero;
        if (level == 1)
        {
            goNewBadge.transform.localPosition = spBadge1.transform.localPosition;
        }
        else if (level == 2)
        {
            goNewBadge.transform.localPosition = spBadge2.transform.localPosition;
        }
        else if (level == 3)
        {
            goNewBadge.transform.localPosition = spBadge3.transform.localPosition;
        }
        else if (level == 4)
        {
            goNewBadge.transform.localPosition = spBadge4.transform.localPosition;
        }

        Invoke("playNewBadge",delay);
    }

    void playNewBadge()
    {
        goNewBadge.SetActive(true);
        UITweener ut = goNewBadge.GetComponent<UITweener>();
        ut.enabled = true;
        goNewBadge.GetComponent<UITweener>().PlayForward();
    }

    /// <summary>
    /// Overrides the OK action to open the share view with localized text 718 filled in with the
    /// current title; the dialog is not closed here.
    /// </summary>
    public override void btnOkClick(GameObject go)
    {
        string str = LocalTextManager.SharedTextManager().GetText(718,lblTitle.text,null,null,null,null);
        ShareContentWrapper.Instance().ShowShareView(str, shareSuccessCb);
    }

    /// <summary>
    /// Runs when sharing succeeds. _isShareSuccess makes repeat callbacks within one Show grant
    /// nothing. The first callback builds a one-entry gem reward of _shareRewardCount, adds it to
    /// the inventory, shows it in a reward panel created under this dialog's parent, and hides the
    /// share bonus row.
    /// </summary>
    void shareSuccessCb()
    {
        if (this.gameObject == null)
        {
            return;
        }
        if (_isShareSuccess)
        {
            return;
        }
        _isShareSuccess = true;
         
        List<WZLZRewardItemData> lstRewards = new List<WZLZRewardItemData>();
        var rd = new WZLZRewardItemData();
        rd._type = WZLZGameItemType.Gem;
        rd._count = _shareRewardCount;
        lstRewards.Add(rd);

        GameItemManager.SharedGameItemManager().AddReward(lstRewards);

		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
		DialogRewardPanel ui = go.GetComponent<DialogRewardPanel>();
		ui.Show(lstRewards,null,null);

        nodeShareReward.SetActive(false);
    }
}
