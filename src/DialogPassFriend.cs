/*
 * Celebrates passing a stage by showing the current and next stage numbers. On timers it builds
 * the player's avatar and up to two friend avatars, then slides the player's avatar to a new
 * point. The OK button starts a share, and the first successful share callback grants a fixed gem
 * reward, shows it and hides the reward hint. Later callbacks are ignored through _isShareSuccess,
 * which Show resets.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class DialogPassFriend : TTPDialogBase
{
	public UILabel lblCurrentStage;
	public UILabel lblNextStage;
    public GameObject nodeAvatar;
    public GameObject friendPos1;
    public GameObject friendPos2;

    public GameObject nodeShareReward;
    public UILabel lblShareRewardCount;

    /// <summary>
    /// Local start and end points of the player's avatar slide.
    /// </summary>
    Vector3 avatarPosFrom = new Vector3(-211.0f,-124.0f,0);
	Vector3 avatarPosTo = new Vector3(189.0f,-24.0f,0);
	
	private bool _isShareSuccess;
	private GameObject _goMainAvatar;
    private List<UserInfo> _lstFriends;
	private int _stageId;
    /// <summary>
    /// Gems granted per share and shown as "+2"; the hint is hidden when this is 0 or less.
    /// </summary>
    private int _shareRewardCount = 2;

    public void Show(int stageId, List<UserInfo> lstFriends, TTPTools.commonCallback cbClose = null)
	{
        _stageId = stageId;
        _lstFriends = lstFriends;
		lblCurrentStage.text = stageId.ToString();
		lblNextStage.text = (stageId + 1).ToString();
        
        // Avatars are created after 0.25 s and the slide starts one second later, so the slide
        // runs on an avatar that already exists.
        this.Invoke("delayCreateAvatars", 0.25f);
        this.Invoke("playerAvatarAnim", 0.25f + 1.0f);
        

		hs = cbClose;
        _isShareSuccess = false;

        nodeShareReward.SetActive(_shareRewardCount > 0);
        lblShareRewardCount.text = "+" + _shareRewardCount.ToString();

		doShowDialog();
	}

    private void delayCreateAvatars()
    {
        _goMainAvatar = createPlayer();
        createFriends(_lstFriends);
    }
    private GameObject createPlayer()
    {
        UserInfo user = WZLZDataManager.Instance().AccountData.GetUserInfo();

        GameObject go = NGUITools.AddChild(nodeAvatar, WZLZSpriteFactory.sharedPrefabManager().prefabPlayerAvatar);
        PlayerAvatarInfo avatar = go.GetComponent<PlayerAvatarInfo>();
        avatar.Init(user);
        avatar.SetAllDepth(0, 20);
        go.transform.localPosition = avatarPosFrom;
        return go;
    }

    private void createFriends(List<UserInfo> lstFriends)
    {
        int count = 0;
        foreach (UserInfo friend in lstFriends)
        {
            // Only the first two friends are shown, at friendPos1 and friendPos2, and the rest are
            // ignored.
            if (count >= 2)
            {
                return;
            }
            GameObject go = NGUITools.AddChild(nodeAvatar, WZLZSpriteFactory.sharedPrefabManager().prefabPlayerAvatar);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            PlayerAvatarInfo avatar = go.GetComponent<PlayerAvatarInfo>();
            avatar.Init(friend);
            if (count == 0)
            {
                go.transform.localPosition = friendPos1.transform.localPosition;
            }
            else
            {
                go.transform.localPosition = friendPos2.transform.localPosition;
            }
            count++;
        }
    }



    private void playerAvatarAnim()
    {
        // When the move finishes, iTween sends playerAvatarMoveOver to this dialog's object.
        iTween.MoveTo(_goMainAvatar, iTween.Hash(
			"position", avatarPosTo,
            "islocal",true,
			"time",0.8f,
			"easetype",iTween.EaseType.linear,
			"oncomplete", "playerAvatarMoveOver",
			"oncompletetarget", this.gameObject
			));
	}

    public override void btnOkClick(GameObject go)
    {
        ShareContentWrapper.Instance().ShareExceedFriend(_stageId, shareSuccessCb);
    }

    #region SDK Recevied Message
    private void shareSuccessCb()
    {
        // Unity's overloaded null check is true once the dialog is destroyed, so a late share
        // callback does nothing.
        if (gameObject == null)
        {
            return;
        }

        // The reward is granted at most once per Show.
        if (_isShareSuccess)
        {
            return;
        }
        _isShareSuccess = true;

        List<WZLZRewardItemData> lstRewards = new List<WZLZRewardItemData>();
        WZLZRewardItemData reward = new WZLZRewardItemData();
        reward._type = WZLZGameItemType.Gem;
        reward._count = _shareRewardCount;
        lstRewards.Add(reward);

        GameItemManager.SharedGameItemManager().AddReward(lstRewards);
        GameObject goRewardPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
		DialogRewardPanel dialog = goRewardPanel.GetComponent<DialogRewardPanel>();
		dialog.Show(lstRewards);

        nodeShareReward.SetActive(false);
    }
    #endregion
}
