/*
 * Runs a two-tab mail dialog. The system tab lists reward mails and the friend tab lists stamina
 * gifts and friend requests, and each tab is filled from a server list into a pooled grid.
 * Clicking a tab swaps the visible node and buttons, and the tab fetches its list only on its
 * first selection, guarded by the _isReflash flags. Every server request shows a spinning waiting
 * icon and a collider. Each reply handler hides them first, then on success grants a reward or
 * shows an alert and reloads whichever tab is current. Loading the friend list also records the
 * IDs and total stamina that Get All and Agree All send later, so those buttons act only on the
 * last loaded list.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class DialogMail : TTPDialogBase
{
	/// <summary>
	/// Spun by showWaitingIcon while a request is pending; goWaitingCollider is switched on and off
	/// together with it.
	/// </summary>
	public GameObject goWaitingIcon;
	public GameObject goWaitingCollider;
	
    public GameObject btnFriends;
    public GameObject btnSystem;
    public GameObject btnGetAll;
	public GameObject btnArgeeAll;

    public UIScrollView uiScrollView;
    public GameObject nodeSystemMails;
    public GameObject nodeFriendMails;
    public UIGrid uiGridSystem;
    public UIGrid uiGridFriend;

    public GameObject prefabMailItem;

    public GameObject goFriendUnSelect;
    public GameObject goSystemUnSelect;

    [HideInInspector]
    public UIHudInfo _hudInfo;

    /// <summary>
    /// Set on click because sendServerDone only receives the server result, so the mail whose
    /// reward is granted must be remembered here.
    /// </summary>
    private MailItemStruct _rewardMailStruct;
    /// <summary>
    /// Last friend mail acted on; recieveStaminaDone reads its Stamina for the reward count, so a
    /// second click before the reply changes which amount is granted.
    /// </summary>
    private FriendMail _friendMail;
    /// <summary>
    /// These three fields are rebuilt by setRequestFriendIDList on every friend list load and hold
    /// the gift IDs, their summed stamina and the request IDs for the bulk buttons.
    /// </summary>
    private List<int> _lstRecieveStaminaFriendId;
    private int _recieveAllStamina;
    private List<int> _lstApproveFriendId;

    /// <summary>
    /// Decides which list every reply handler reloads; the two reflash flags start true so each tab
    /// fetches once on its first selection and afterwards only through reloads after actions.
    /// </summary>
    private bool _isSelectFriendTag = true;
    private bool _isReflashSystem = true;
    private bool _isReflashFriends = true;

    public void Show(TTPTools.commonCallback cbClose = null)
    {
        // init ends by selecting the system tab, so the system list is requested before the dialog
        // is shown.
        init();

        doShowDialog();
    }

    private void init()
    {
        // Handlers are assigned with =, so calling Show again replaces them rather than adding a
        // second copy.
        UIEventListener.Get(btnFriends).onClick = OnFriendsTagClick;
        UIEventListener.Get(btnSystem).onClick = OnSystemTagClick;
        UIEventListener.Get(btnGetAll).onClick = OnGetAllClick;
		UIEventListener.Get(btnArgeeAll).onClick = OnArgeeAllClick;
		
		OnSystemTagClick(null);
		
		// This HUD receives the mail badge state from both list refreshers.
		_hudInfo = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/PlayerMapSceneNew/NodeHudInfo").GetComponent<UIHudInfo>();
    }

    #region FriendsTag Click Function
    public void OnFriendsTagClick(GameObject go)
    {
        goFriendUnSelect.SetActive(false);
        goSystemUnSelect.SetActive(true);

        nodeFriendMails.SetActive(true);
        nodeSystemMails.SetActive(false);

        btnGetAll.SetActive(true);
        // Only x is set, to -187; y and z keep their scene values.
        btnGetAll.transform.localPosition = new Vector3(-187, btnGetAll.transform.localPosition.y, btnGetAll.transform.localPosition.z);
		btnArgeeAll.SetActive(true);
        _isSelectFriendTag = true;

        if (_isReflashFriends)
        {
            _isReflashFriends = false;
            reflashFriendsMail();
        }
    }

    private void reflashFriendsMail()
    {
        // Clearing here removes stale items while the request is pending; the done handler clears
        // again before filling.
        ObjectPoolManager.DestroyChildPooled(nodeFriendMails);
        WZLZServer.SharedServer().GetFriendMailList(GetFriendsMailDone);
        showWaitingIcon();
    }

    public void GetFriendsMailDone(FriendsMailListResult mailResult)
    {
        hideWaitingIcon();

        // On failure the list stays empty, and since the reflash flag is already false, the tab
        // does not fetch again on reselection.
        if (!mailResult.IsSuccess)
        {
            return;
        }

        refreshFriendMailList(mailResult.lstFriendMail);
    }

    private void refreshFriendMailList(List<FriendMail> lstMail)
    {
        ObjectPoolManager.DestroyChildPooled(nodeFriendMails);

        // The bulk-action IDs are rebuilt from the same list that is displayed, so Get All and
        // Agree All match the visible items.
        setRequestFriendIDList(lstMail);

        bool isShowSign = false;

        foreach (FriendMail mailStruct in lstMail)
        {
            GameObject goMail = ObjectPoolManager.CreatePooled(nodeFriendMails, prefabMailItem, true);
            ItemInMail itemMail = goMail.GetComponent<ItemInMail>();

            // Type 1 is a stamina gift; every other type is shown as a friend request with agree
            // and refuse actions.
            if (mailStruct.Type == 1)
            {
                itemMail.ShowGetStamina(mailStruct, mailRecieveStaminaClick);
            }
            else
            {
                itemMail.ShowFriendRequest(mailStruct, mailAgreeClick, mailRefuseClick);
            }

            // Any item turns the badge on; an empty list turns it off and asks the HUD to check
            // system mail instead.
            isShowSign = true;
        }

        uiGridFriend.Reposition();

        if (_hudInfo != null && isShowSign)
        {
            _hudInfo.ShowMailSign(true);
        }
        else
        {
            _hudInfo.ShowMailSign(false);
            _hudInfo.CheckSystemMailSign();
        }


    }

    private void mailRecieveStaminaClick(FriendMail data)
    {
        _friendMail = data;
        WZLZServer.SharedServer().RecieveFriendStamina(data.Id, recieveStaminaDone);
        showWaitingIcon();
    }

    private void recieveStaminaDone(IRestfulResult result)
    {
        hideWaitingIcon();

        if (!result.IsSuccess)
        {
            return;
        }

        WZLZRewardItemData rewardData = new WZLZRewardItemData();
        rewardData._type = WZLZGameItemType.Stamina;
        // The granted amount is the clicked mail's stamina, added locally only after the server
        // confirms.
        rewardData._count = _friendMail.Stamina;

        List<WZLZRewardItemData> lstReward = new List<WZLZRewardItemData>();
        lstReward.Add(rewardData);

        GameItemManager.SharedGameItemManager().AddReward(lstReward);
        GameObject goRewardPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
        DialogRewardPanel dialog = goRewardPanel.GetComponent<DialogRewardPanel>();
        dialog.Show(lstReward);


        // Reloading the current tab removes the handled mail and also rebuilds the bulk-action ID
        // lists.
        if (_isSelectFriendTag)
        {
            reflashFriendsMail();
        }
        else
        {
            reflashSystemMail();
        }



    }

    private void mailAgreeClick(FriendMail data)
    {
        _friendMail = data;
        // Agree and refuse share friendRequestDone, which only reloads the list on success.
        WZLZServer.SharedServer().ApproveFriendRequest(data.Id, friendRequestDone);
        showWaitingIcon();
    }

    private void mailRefuseClick(FriendMail data)
    {
        _friendMail = data;
        WZLZServer.SharedServer().DeclineFriendRequest(data.Id, friendRequestDone);
        showWaitingIcon();
    }

    private void friendRequestDone(IRestfulResult result)
    {
        hideWaitingIcon();

        if (!result.IsSuccess)
        {
            return;
        }

        if (_isSelectFriendTag)
        {
            reflashFriendsMail();
        }
        else
        {
            reflashSystemMail();
        }
    }

    private void setRequestFriendIDList(List<FriendMail> lstMail)
    {
        // Fresh lists each call, so IDs never carry over between loads; for example, gifts of 5
        // and 3 stamina plus one request give two gift IDs, a total of 8 and one approve ID.
        _lstRecieveStaminaFriendId = new List<int>();
        _recieveAllStamina = 0;
        _lstApproveFriendId = new List<int>();

        foreach (FriendMail mailStruct in lstMail)
        {
            if (mailStruct.Type == 1)
            {
                _lstRecieveStaminaFriendId.Add(mailStruct.Id);
                _recieveAllStamina += mailStruct.Stamina;
            }
            else
            {
                _lstApproveFriendId.Add(mailStruct.Id);
            }
        }
    }

    /// <summary>
    /// Joins IDs with semicolons and cuts the trailing one: [12, 34] gives "12;34", and an empty
    /// list gives an empty string.
    /// </summary>
    private string lstIdToRequestString(List<int> lstId)
    {
        string lstStrID = string.Empty;
        foreach (int FriendId in lstId)
        {
            lstStrID += FriendId.ToString() + ";";
        }
        if (lstId.Count > 0)
        {
            lstStrID = lstStrID.Substring(0, lstStrID.LastIndexOf(";"));
        }
        Debug.Log("listId is" + lstStrID);

        return lstStrID;
    }

    #endregion

    #region SystemTag Click Function
    public void OnSystemTagClick(GameObject go)
    {
        goFriendUnSelect.SetActive(true);
        goSystemUnSelect.SetActive(false);

        nodeFriendMails.SetActive(false);
        nodeSystemMails.SetActive(true);

        // The bulk buttons belong to the friend tab only; OnGetAllClick also checks the tab flag.
        btnGetAll.SetActive(false);
		btnArgeeAll.SetActive(false);
        _isSelectFriendTag = false;

        if (_isReflashSystem)
        {
            _isReflashSystem = false;
            reflashSystemMail();
        }
    }

    private void reflashSystemMail()
    {
        ObjectPoolManager.DestroyChildPooled(nodeSystemMails);
        WZLZServer.SharedServer().GetMailList(GetSystemMailDone);
        showWaitingIcon();
    }

    public void GetSystemMailDone(MailResult mailResult)
    {
        hideWaitingIcon();

        if (!mailResult.IsSuccess)
        {
            return;
        }

        refreshSystemMailList(mailResult.MailList);
    }

    private void refreshSystemMailList(List<MailItemStruct> lstMail)
    {
        ObjectPoolManager.DestroyChildPooled(nodeSystemMails);

        bool isShowSign = false;

        foreach (var mailStruct in lstMail)
        {
            // Status 1 is the value mailRewardClick sends when claiming, so claimed mails are left
            // out of the list.
            if (mailStruct.status == 1)
                continue;

            GameObject goMail = ObjectPoolManager.CreatePooled(nodeSystemMails, prefabMailItem, true);
            ItemInMail itemMail = goMail.GetComponent<ItemInMail>();
            itemMail.Show(mailStruct, mailRewardClick);

            isShowSign = true;
        }

        uiGridSystem.Reposition();

        // The system refresher sets the badge from system mails alone and does not ask the HUD for
        // any further check.
        if (_hudInfo != null && isShowSign)
        {
            _hudInfo.ShowMailSign(true);
        }
        else
        {
            _hudInfo.ShowMailSign(false);
        }


    }

    private void mailRewardClick(MailItemStruct data)
    {
        _rewardMailStruct = data;

        // Claiming sets the mail's status to 1 on the server; the reward is added only in
        // sendServerDone after success.
        WZLZServer.SharedServer().UpdateMailStatus(data.id, 1, sendServerDone);
        showWaitingIcon();
    }

    /// <summary>
    /// The waiting icon is hidden as soon as the reply arrives, whether the claim succeeded or failed.
    /// </summary>
    private void sendServerDone(IRestfulResult result)
    {
        hideWaitingIcon();

        if (!result.IsSuccess)
        {
            return;
        }

        // The stored mail's reward list is both added to the inventory and shown in the reward
        // panel.
        GameItemManager.SharedGameItemManager().AddReward(_rewardMailStruct.lstReward);
        GameObject goRewardPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
        DialogRewardPanel dialog = goRewardPanel.GetComponent<DialogRewardPanel>();
        dialog.Show(_rewardMailStruct.lstReward);

        if (_isSelectFriendTag)
        {
            reflashFriendsMail();
        }
        else
        {
            reflashSystemMail();
        }

    }

    #endregion

    private void showWaitingIcon()
    {
        // Stopping first keeps a second request from stacking another looping rotation on the
        // icon.
        iTween.Stop(goWaitingIcon);
        
        goWaitingIcon.SetActive(true);
        goWaitingCollider.SetActive(true);

        // Turns the icon one full turn of -360 degrees about z each second, looping with linear
        // easing so the speed stays constant.
        iTween.RotateAdd(goWaitingIcon, iTween.Hash(
            "amount", new Vector3(0, 0, -360),
            "time", 1.0f,
            "islocal", true,
            "loopType", iTween.LoopType.loop,
            "easetype", iTween.EaseType.linear
            ));
    }

    private void hideWaitingIcon()
    {
        // The tween is stopped before the icon is deactivated so no rotation keeps running on the
        // hidden object.
        iTween.Stop(goWaitingIcon);

        goWaitingIcon.SetActive(false);
        goWaitingCollider.SetActive(false);
    }

    public void OnGetAllClick(GameObject go)
    {
        if (_isSelectFriendTag)
        {
            // Nothing is sent if no friend list has loaded yet or the last one had no gifts.
            if (_lstRecieveStaminaFriendId == null || _lstRecieveStaminaFriendId.Count == 0)
                return;

            string listId = lstIdToRequestString(_lstRecieveStaminaFriendId);

            WZLZServer.SharedServer().RecieveAllStamina(listId, recieveAllStaminaDone);
            showWaitingIcon();
        }
    }

    private void recieveAllStaminaDone(IRestfulResult result)
    {
		// The stamina of the listed gifts is read before the list is reset.
		int count = _recieveAllStamina;
		
        // Cleared even on failure, so Get All does nothing until the next friend list load
        // rebuilds the list.
        _lstRecieveStaminaFriendId = new List<int>();

        hideWaitingIcon();

        if (!result.IsSuccess)
        {
            return;
        }

        WZLZRewardItemData rewardData = new WZLZRewardItemData();
        rewardData._type = WZLZGameItemType.Stamina;
        // The amount is the total summed in setRequestFriendIDList for exactly the IDs that were
        // sent.
        rewardData._count = count;

        List<WZLZRewardItemData> lstReward = new List<WZLZRewardItemData>();
        lstReward.Add(rewardData);

        GameItemManager.SharedGameItemManager().AddReward(lstReward);
        GameObject goRewardPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
        DialogRewardPanel dialog = goRewardPanel.GetComponent<DialogRewardPanel>();
        dialog.Show(lstReward);

        if (_isSelectFriendTag)
        {
            reflashFriendsMail();
        }
        else
        {
            reflashSystemMail();
        }
    }

   

    public void OnArgeeAllClick(GameObject go)
    {
        // Nothing is sent when no friend list has loaded or it held no requests.
        if (_lstApproveFriendId == null || _lstApproveFriendId.Count == 0)
            return;

        string listId = lstIdToRequestString(_lstApproveFriendId);

        WZLZServer.SharedServer().ApproveAllRequest(listId, argeeAllDone);
        showWaitingIcon();
    }

    private void argeeAllDone(IRestfulResult result)
    {
		// Cleared whether or not the call succeeded; the reload that follows success refills it.
		_lstApproveFriendId = new List<int>();

        hideWaitingIcon();

        if (!result.IsSuccess)
        {
            return;
        }

        // The same localized text fills both text arguments of the alert.
        string txt = LocalTextManager.SharedTextManager().GetText(690);
        GameObject goAlert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
        DialogAlert dialog = goAlert.GetComponent<DialogAlert>();
        dialog.Show(txt, txt, null, null, false, 1.3f);

        if (_isSelectFriendTag)
        {
            reflashFriendsMail();
        }
        else
        {
            reflashSystemMail();
        }
    }
}
