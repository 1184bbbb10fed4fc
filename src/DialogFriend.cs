/*
 * Drives a friends dialog with three tabs: the friend list, an add-friend page and a friend-mail
 * page. Each tab click swaps the panels and the unselected overlays. The list tab and the mail tab
 * fetch data from WZLZServer only while their refresh flag is set, and every request shows the
 * waiting icon that its completion callback hides. Friends are sorted and drawn in a pooled grid
 * of at most five rows, which the wrap content recycles for longer lists. Actions store the
 * clicked row or mail in a field that the matching callback reads, and mail actions end by
 * reloading the mail list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
public class DialogFriend : TTPDialogBase
{
	/// <summary>
	/// Cap on pooled friend rows; refreshFriendList creates no more than this many and lets
	/// uiWrapContent reuse them for longer lists.
	/// </summary>
	const int maxSize = 5;
	public GameObject goWaitingIcon;
	public GameObject goWaitingCollider;
	
	public GameObject goAllFriendUnSelect;
	public GameObject goAddFriendUnSelect;
	public GameObject goFriendMailUnSelect;

	public GameObject btnAllFriendTag;
	public GameObject btnAddFriendTag;
	public GameObject btnFriendMail;

	public GameObject btnWatchFriend;
	public GameObject btnDeleteFriend;
	public GameObject btnCanelDelete;
	public GameObject btnAgreeDelete;

	public GameObject btnAddFriend;
	public GameObject btnRecommendFriend;
	public GameObject btnGetAll;
	public GameObject btnArgeeAll;

	public GameObject panelAddFriend;	
	public GameObject panelFriend;
	public GameObject panelFriendMail;
	public GameObject panelMore;

	public GameObject nodeDeleteConfirm;
	public GameObject bgInside;
	public UILabel lblDelete;

	public UIScrollView uiScrollView;
	public UIScrollView uiMailScrollView;
	public GameObject goDragPanel;

	public UIGrid uiGridFriends;
	public UIGrid uiGridFriendMail;
	public UIWrapContent uiWrapContent;


	public GameObject prefabFriendItem;
	public GameObject prefabMailItem;

	[HideInInspector] public UIHudInfo _hudInfo;

	public GameObject mailSign;

	/// <summary>
	/// Last loaded friend list, already sorted; OnUpdateFriendItem indexes into it whenever the
	/// wrap content recycles a row.
	/// </summary>
	List<FriendItemStruct> _lstFriends;
	/// <summary>
	/// Friend row picked through its send or more button; the send, watch and delete steps read it
	/// afterwards.
	/// </summary>
	ItemInFriend _selectFriend;
	/// <summary>
	/// Mail clicked last; recieveStaminaDone reads its Stamina amount once the server answers.
	/// </summary>
	FriendMail _friendMail;
	/// <summary>
	/// Ids of stamina mails and of friend-request mails. setRequestFriendIDList rebuilds them on
	/// each mail redraw, and the get-all and agree-all buttons consume them.
	/// </summary>
	List<int> _lstRecieveStaminaFriendId;
	List<int> _lstApproveFriendId;


	/// <summary>
	/// The friend list reloads on its tab only while _isReflashFriend is true, and the delete and
	/// approve actions set it again. _isReflashMail is cleared on the first mail-tab visit; after
	/// that, mail reloads only through requestFriendsMail calls made by the mail actions.
	/// </summary>
	bool _isReflashFriend = true;
    bool _isReflashMail = true;
	/// <summary>
	/// Limits the empty-list redirect in GetFriendDone to the first friend response.
	/// </summary>
	bool _fristOpen = true;

	/// <summary>
	/// Wires the buttons and forces a friend reload. The friend tab opens 0.22 seconds later
	/// through Invoke, so doShowDialog and the wrap-content hook have already run. isShowSign sets
	/// the mail badge's starting state.
	/// </summary>
	public void Show(TTPTools.commonCallback cbClose = null ,bool isShowSign = false)
	{
		init();
		_isReflashFriend = true;
		Invoke("showFriends",0.22f);
		doShowDialog();
		uiWrapContent.onInitializeItem = OnUpdateFriendItem;
		mailSign.SetActive(isShowSign);
	}

	/// <summary>
	/// Handlers are assigned with =, not +=, so a repeated Show replaces them instead of stacking
	/// them. It then hides the more panel, the mail-only buttons and the delete prompt, and finds
	/// the HUD by a fixed scene path.
	/// </summary>
	void init()
	{
		UIEventListener.Get(btnAllFriendTag).onClick = OnAllFriendsTagClick;
		UIEventListener.Get(btnAddFriendTag).onClick = OnAddFriendsTagClick;
		UIEventListener.Get(btnFriendMail).onClick = OnFriendsMailTagClick;		
		
		UIEventListener.Get(btnWatchFriend).onClick = OnWatchFriendClick;
		UIEventListener.Get(btnDeleteFriend).onClick = OnDeleteFriendClick;
		UIEventListener.Get(btnAgreeDelete).onClick = OnAgreeDeleteClick;
		UIEventListener.Get(btnCanelDelete).onClick = OnCanelDeleteClick;

		UIEventListener.Get(btnAddFriend).onClick = OnAddFriendClick;
		UIEventListener.Get(btnRecommendFriend).onClick = OnRecommendFriendClick;
		UIEventListener.Get(btnGetAll).onClick = OnGetAllClick;
		UIEventListener.Get(btnArgeeAll).onClick = OnArgeeAllClick;

		UIEventListener.Get(goDragPanel).onPress = OnDragPanelPress;

		activeMorePanel(false);
		activeFriendMailUI(false);
		nodeDeleteConfirm.SetActive(false);

        _hudInfo = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/PlayerMapSceneNew/NodeHudInfo").GetComponent<UIHudInfo>();
	}



	#region function for friend tag__all friends

	/// <summary>
	/// Shows the friend panel; a null go is how showFriends and deleteFriendDone reuse it. Rows are
	/// cleared and GetFriendList is sent only while _isReflashFriend is set. The flag is cleared
	/// first, so a second click before the reply sends no second request.
	/// </summary>
	public void OnAllFriendsTagClick(GameObject go)
	{
        panelFriend.SetActive(true);
        panelAddFriend.SetActive(false);
        panelFriendMail.SetActive(false);
        goAddFriendUnSelect.SetActive(true);
        goAllFriendUnSelect.SetActive(false);
        goFriendMailUnSelect.SetActive(true);
		activeMorePanel(false);
		activeFriendMailUI(false);

		if(_isReflashFriend)
		{
			_isReflashFriend = false;
            ObjectPoolManager.DestroyChildPooled(uiGridFriends.gameObject);
            showWaitingIcon();
            WZLZServer.SharedServer().GetFriendList(GetFriendDone);
		}
    }

	void showFriends()
	{
		OnAllFriendsTagClick(null);
	}

    /// <summary>
    /// Completes GetFriendList. It hides the waiting icon and then either redirects (first response
    /// only) or sorts, keeps, draws and stores the list in SocialData.
    /// </summary>
    public void GetFriendDone(GetFriendResult friendResult)
    {
		Debug.Log("GetFriendDone::GetFriendDone()");
		hideWaitingIcon();
		List<FriendItemStruct> getlstFriends = friendResult.LstFriendData;
		// Only on the first load does an empty list switch to the add-friend tab and open
		// recommendations; later loads go on to sort, a null list as an empty one.
		if(_fristOpen)
		{
			_fristOpen = false;
			if(getlstFriends == null || getlstFriends.Count<1)
			{
				OnAddFriendsTagClick(null);
				OnRecommendFriendClick(null);
				return;
			}
		}
		if(getlstFriends == null)
			getlstFriends = new List<FriendItemStruct>();
		// Sorting before storing keeps _lstFriends in the same order as the drawn rows, and
		// OnUpdateFriendItem relies on that order.
		getlstFriends.Sort(SortInFriendList);
		_lstFriends = getlstFriends;
		refreshFriendList(_lstFriends);
		WZLZDataManager.Instance().SocialData.SetWzlzFriends(getlstFriends);
    }

	/// <summary>
	/// Orders friends by star count, highest first, then by rainbow count, then by wing count.
	/// Example: A with 10 stars against B with 8 returns -1, so A comes first. If both have 10
	/// stars, A with 2 rainbows against B with 5 returns 1, so B comes first.
	/// </summary>
	static public int SortInFriendList(FriendItemStruct itemA,FriendItemStruct itemB)
	{
		if(itemA.userInfo.StarCount>itemB.userInfo.StarCount)
			return -1;
		if(itemA.userInfo.StarCount<itemB.userInfo.StarCount)
			return 1;

		if(itemA.userInfo.RainbowCount>itemB.userInfo.RainbowCount)
			return -1;
		if(itemA.userInfo.RainbowCount<itemB.userInfo.RainbowCount)
			return 1;

		if(itemA.userInfo.WingCount>itemB.userInfo.WingCount)
			return -1;
		if(itemA.userInfo.WingCount<itemB.userInfo.WingCount)
			return 1;

		// Equal star, rainbow and wing counts return 0.
		return 0;
		
	}

    /// <summary>
    /// Clears the grid, then creates one pooled row per friend, stopping at maxSize.
    /// </summary>
    void refreshFriendList(List<FriendItemStruct> lstFriends)
    {
		int index = 0;
        ObjectPoolManager.DestroyChildPooled(uiGridFriends.gameObject);
		
		foreach(var data in lstFriends)
		{
			if(index>= maxSize)
				break;
			
			GameObject item = ObjectPoolManager.CreatePooled(uiGridFriends.gameObject, prefabFriendItem, true);
			ItemInFriend itemScript = item.GetComponent<ItemInFriend>();
	        itemScript.Show(data, sendStaminaCb, friendMoreCb);
			index++;
		}
		// With more friends than rows, the wrap content recycles rows over indices from minIndex
		// up to 0, and these run negative. For example, 8 friends give minIndex 1 - 8 = -7 and
		// maxIndex 0. With five or fewer friends the wrap content is turned off.
		if(lstFriends.Count>maxSize)
		{
			uiWrapContent.minIndex = (1 - lstFriends.Count);
			uiWrapContent.maxIndex = 0;
			uiWrapContent.enabled = true;
		}
		else
		{
			uiWrapContent.enabled = false;
		}
		uiGridFriends.enabled = true;
        uiGridFriends.Reposition();
		uiScrollView.Scroll(-0.001f);
	}

	/// <summary>
	/// The wrap content calls this for a recycled row. realIndex runs from 0 down to minIndex, so
	/// its absolute value is the list position: -3 reads _lstFriends[3].
	/// </summary>
	void OnUpdateFriendItem (GameObject go, int index, int realIndex) 
	{
		realIndex = Mathf.Abs(realIndex);
		FriendItemStruct data = _lstFriends[realIndex];

        ItemInFriend itemScript = go.GetComponent<ItemInFriend>();
        itemScript.Show(data, sendStaminaCb, friendMoreCb);
	}

    /// <summary>
    /// Remembers the row, then sends one stamina to that friend, parsing the friend's Id string as
    /// an int.
    /// </summary>
    void sendStaminaCb(ItemInFriend item)
    {
        _selectFriend = item;

		showWaitingIcon();
        WZLZServer.SharedServer().SendStamina(int.Parse(item._data.userInfo.Id), 1, sendStaminaDone);
    }

    /// <summary>
    /// On success, shows text 740 in an alert, hides the row's send button and sets the row data's
    /// sendStamina to 1. On failure, only the waiting icon and the more panel close.
    /// </summary>
    void sendStaminaDone(IRestfulResult result)
    {
		hideWaitingIcon();

		activeMorePanel(false);
        Debug.Log("sendStaminaDone");
        if (!result.IsSuccess)
        {
            return;
        }

		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
        string lblContent = LocalTextManager.SharedTextManager().GetText(740);
        go.GetComponent<DialogAlert>().Show(lblContent, lblContent);

        _selectFriend.ActiveSendBtn(false);
        _selectFriend._data.sendStamina = 1;
    }

    /// <summary>
    /// Opens the more panel at the row's world position, then offsets it by (308, 23) in local
    /// units.
    /// </summary>
    void friendMoreCb(ItemInFriend item)
    {
		_selectFriend = item;
		activeMorePanel(true);
		panelMore.transform.position = item.transform.position;
		panelMore.transform.localPosition+=new Vector3(308,23,0);
    }

    public void OnWatchFriendClick(GameObject go)
    {
		activeMorePanel(false);

		GameObject panel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogPlayerInfo(this.gameObject);
		if(_selectFriend == null)
		{
			Debug.Log("_selectFriend is null");
			return;
		}
		panel.GetComponent<DialogPlayerInfo>().ShowFriend(_selectFriend._data.userInfo);
    }

    /// <summary>
    /// Opens the confirmation prompt. Its label joins the delete text with the selected friend's
    /// name, inside an NGUI colour tag.
    /// </summary>
    public void OnDeleteFriendClick(GameObject go)
    {
		nodeDeleteConfirm.SetActive(true);
		activeMorePanel(false);
		lblDelete.text = "删除[FFE31FFF]"+_selectFriend._data.userInfo.Name;
    }

	public void OnCanelDeleteClick(GameObject go)
	{
		nodeDeleteConfirm.SetActive(false);
    }

	/// <summary>
	/// Closes the prompt and calls RemoveFriend with the selected friend's parsed Id.
	/// </summary>
	public void OnAgreeDeleteClick(GameObject go)
	{
		nodeDeleteConfirm.SetActive(false);

		showWaitingIcon();
		WZLZServer.SharedServer().RemoveFriend(int.Parse(_selectFriend._data.userInfo.Id),deleteFriendDone);
    }

    /// <summary>
    /// On success, sets the refresh flag so that OnAllFriendsTagClick fetches the list again.
    /// </summary>
    void deleteFriendDone(IRestfulResult result)
    {
		hideWaitingIcon();
        Debug.Log("deleteFriendDone");
        if (!result.IsSuccess)
        {
            return;
        }
		_isReflashFriend = true;
        OnAllFriendsTagClick(null);
    }

	/// <summary>
	/// Only a press closes the more panel; a release does nothing.
	/// </summary>
	public void OnDragPanelPress(GameObject go,bool isPress)
	{
		if(isPress)
		{
			activeMorePanel(false);
		}
	}
	#endregion


	#region function for friend tag__add friends

	/// <summary>
	/// Shows the add-friend panel without loading anything; its two buttons open separate dialogs.
	/// </summary>
	public void OnAddFriendsTagClick(GameObject go)
	{
        panelFriend.SetActive(false);
        panelAddFriend.SetActive(true);
        panelFriendMail.SetActive(false);
        goAddFriendUnSelect.SetActive(false);
        goAllFriendUnSelect.SetActive(true);
        goFriendMailUnSelect.SetActive(true);
		activeMorePanel(false);
		activeFriendMailUI(false);
    }

    /// <summary>
    /// Opens the add-friend dialog under this dialog's parent and resets its scale to one before
    /// Show.
    /// </summary>
    public void OnAddFriendClick(GameObject go)
    {
        GameObject panel = TTPTools.createDialogObject(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogAddFriend, -400, 0.1f);
		panel.transform.localScale = Vector3.one;

        DialogAddFriend dialogComponent = panel.GetComponent<DialogAddFriend>();
        dialogComponent.Show();
    }

    public void OnRecommendFriendClick(GameObject go)
    {
        GameObject panel = TTPTools.createDialogObject(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogRecommendFriend, -400, 0.1f);
		panel.transform.localScale = Vector3.one;

        DialogRecommendFriends dialogComponent = panel.GetComponent<DialogRecommendFriends>();
        dialogComponent.Show();
    }
	#endregion

	#region function for friend tag__friend mail

	/// <summary>
	/// Shows the mail panel along with the get-all and agree-all buttons. The mail list is
	/// requested from here only on the first visit.
	/// </summary>
	public void OnFriendsMailTagClick(GameObject go)
	{
        panelFriend.SetActive(false);
        panelAddFriend.SetActive(false);
        panelFriendMail.SetActive(true);
        goAddFriendUnSelect.SetActive(true);
        goAllFriendUnSelect.SetActive(true);
        goFriendMailUnSelect.SetActive(false);
		activeMorePanel(false);
		activeFriendMailUI(true);

		if(_isReflashMail)
		{
			_isReflashMail = false;
			requestFriendsMail();
		}
    }

    /// <summary>
    /// Clears the mail rows, sends GetFriendMailList and shows the waiting icon. Each mail action's
    /// success path calls this to redraw.
    /// </summary>
    private void requestFriendsMail()
    {
		ObjectPoolManager.DestroyChildPooled(uiGridFriendMail.gameObject);
        WZLZServer.SharedServer().GetFriendMailList(GetFriendsMailDone);

		showWaitingIcon();
    }

    public void GetFriendsMailDone(FriendsMailListResult mailResult)
    {
		hideWaitingIcon();

		if(!mailResult.IsSuccess)
			return;
        refreshFriendMailList(mailResult.lstFriendMail);
		
    }

    /// <summary>
    /// Rebuilds the id lists, then adds one row per mail. Type 1 shows a stamina gift with a
    /// receive button; any other type shows a friend request with agree and refuse buttons.
    /// </summary>
    void refreshFriendMailList(List<FriendMail> lstMail)
    {
		ObjectPoolManager.DestroyChildPooled(uiGridFriendMail.gameObject);
		setRequestFriendIDList(lstMail);
		bool isShowSign = false;
		foreach(var data in lstMail)
		{
			GameObject item = ObjectPoolManager.CreatePooled(uiGridFriendMail.gameObject, prefabMailItem, true);
			ItemInMail itemScript = item.GetComponent<ItemInMail>();

			if(data.Type == 1)
			{
            	itemScript.ShowGetStamina(data,mailRecieveStaminaClick);
			}
			else
			{
	            itemScript.ShowFriendRequest(data, mailAgreeClick, mailRefuseClick);
			}
			// Any mail at all turns the badge on, both on the HUD and on mailSign.
			isShowSign = true;
		}
		
        uiGridFriendMail.Reposition();
		uiMailScrollView.Scroll(-0.001f);

		if(_hudInfo != null && isShowSign)
		{
            _hudInfo.ShowFriendSign(true);
			mailSign.SetActive(true);
		}
		else
		{
			_hudInfo.ShowFriendSign(false);
			mailSign.SetActive(false);
		}
	}

    /// <summary>
    /// Claims one stamina mail; _friendMail keeps it so the reward amount is known after success.
    /// </summary>
    void mailRecieveStaminaClick(FriendMail data)
    {
		_friendMail = data;
		WZLZServer.SharedServer().RecieveFriendStamina(data.Id, recieveStaminaDone);
		showWaitingIcon();
    }

    /// <summary>
    /// On success, adds the mail's Stamina as a reward, shows the reward panel and reloads the mail
    /// list.
    /// </summary>
    void recieveStaminaDone(IRestfulResult result)
    {
		hideWaitingIcon();
		if (!result.IsSuccess)
		{
			return;
		}
		WZLZRewardItemData stamina = new WZLZRewardItemData();
		stamina._type = WZLZGameItemType.Stamina;
		stamina._count = _friendMail.Stamina;
		List<WZLZRewardItemData> rewards = new List<WZLZRewardItemData>();
		rewards.Add(stamina);
		GameItemManager.SharedGameItemManager().AddReward(rewards);

		GameObject goReward = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(this.transform.parent.gameObject);
		DialogRewardPanel rewardScript = goReward.GetComponent<DialogRewardPanel>();
		rewardScript.Show(rewards);
		
		requestFriendsMail();
		
    }

    /// <summary>
    /// Approves one request. The friend list is flagged for reload right away, before the reply
    /// arrives, so the next friend-tab visit fetches it whatever the result.
    /// </summary>
    void mailAgreeClick(FriendMail data)
    {
		_friendMail = data;
		WZLZServer.SharedServer().ApproveFriendRequest(data.Id, friendRequestDone);

		_isReflashFriend = true;

		showWaitingIcon();
    }

    /// <summary>
    /// Declines one request. Both answers share friendRequestDone, which reloads mail on success.
    /// </summary>
    void mailRefuseClick(FriendMail data)
    {
		_friendMail = data;
		WZLZServer.SharedServer().DeclineFriendRequest(data.Id, friendRequestDone);

		showWaitingIcon();
    }

	void friendRequestDone(IRestfulResult result)
    {
		hideWaitingIcon();
		if (!result.IsSuccess)
		{
			return;
		}
		requestFriendsMail();

    }

	/// <summary>
	/// Splits mail ids by type into new lists, so ids from an earlier load never carry over.
	/// </summary>
	void setRequestFriendIDList(List<FriendMail> lstMail)
	{
		_lstRecieveStaminaFriendId = new List<int>();
		_lstApproveFriendId = new List<int>();
		foreach(var data in lstMail)
		{
			if(data.Type == 1)
			{
				_lstRecieveStaminaFriendId.Add(data.Id);
			}
			else
			{
				_lstApproveFriendId.Add(data.Id);
			}
		}


	}

	/// <summary>
	/// Joins ids with semicolons and cuts off the trailing one: [3, 7, 9] builds "3;7;9;" and
	/// returns "3;7;9". An empty list skips the cut.
	/// </summary>
	string lstIdToRequestString(List<int> lstId)
	{
		string listId = string.Empty;
		foreach(var l in lstId)
		{
			listId += l.ToString()+";";
		}
		if(lstId.Count>0)
		{
			listId = listId.Substring(0,listId.LastIndexOf(";"));
		}
		Debug.Log("listId is"+listId);
		return listId;
	}

	/// <summary>
	/// Claims every stamina mail in one request. It does nothing until a mail load has found at
	/// least one.
	/// </summary>
	public void OnGetAllClick(GameObject go)
	{
		if(_lstRecieveStaminaFriendId == null || _lstRecieveStaminaFriendId.Count == 0)
			return;

		//动态生成列表
		string listId = lstIdToRequestString(_lstRecieveStaminaFriendId);
		
		WZLZServer.SharedServer().RecieveAllStamina(listId, recieveAllStaminaDone);
		showWaitingIcon();
    }


	/// <summary>
	/// The count is read before the list is cleared because the reward is one stamina per mail id:
	/// 4 ids give 4 stamina. The list is cleared even when the request fails.
	/// </summary>
	void recieveAllStaminaDone(IRestfulResult result)
    {
		int staminaCount = _lstRecieveStaminaFriendId.Count;
		_lstRecieveStaminaFriendId = new List<int>();
		hideWaitingIcon();
		
        if (!result.IsSuccess)
        {
            return;
        }
		
		WZLZRewardItemData stamina = new WZLZRewardItemData();
		stamina._type = WZLZGameItemType.Stamina;
		stamina._count = staminaCount;
		
		List<WZLZRewardItemData> rewards = new List<WZLZRewardItemData>();
		rewards.Add(stamina);
		GameItemManager.SharedGameItemManager().AddReward(rewards);
		
		GameObject goReward = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(this.transform.parent.gameObject);
		DialogRewardPanel rewardScript = goReward.GetComponent<DialogRewardPanel>();
		rewardScript.Show(rewards);

        requestFriendsMail();
    }

	/// <summary>
	/// Approves all pending requests in one call and flags the friend list for reload before the
	/// reply arrives.
	/// </summary>
	public void OnArgeeAllClick(GameObject go)
	{
		if(_lstApproveFriendId == null || _lstApproveFriendId.Count == 0)
			return;

		//动态生成列表
		string listId = lstIdToRequestString(_lstApproveFriendId);
		WZLZServer.SharedServer().ApproveAllRequest(listId, argeeAllDone);
		_isReflashFriend = true;
		showWaitingIcon();
    }

	/// <summary>
	/// Clears the id list whatever the result. On success, shows text 690 in an alert, then reloads
	/// mail.
	/// </summary>
	void argeeAllDone(IRestfulResult result)
    {
		_lstApproveFriendId = new List<int>();
		hideWaitingIcon();
        if (!result.IsSuccess)
        {
            return;
        }

		string lblContent = LocalTextManager.SharedTextManager().GetText(690);
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
        go.GetComponent<DialogAlert>().Show(lblContent, lblContent,null,null,false,1.3f);
        requestFriendsMail();
    }
	#endregion

	void activeMorePanel(bool isActive)
	{
		panelMore.SetActive(isActive);
	}

	/// <summary>
	/// The get-all and agree-all buttons appear only on the mail tab, and bgInside appears only off
	/// it.
	/// </summary>
	void activeFriendMailUI(bool active)
	{
		btnGetAll.SetActive(active);
		btnArgeeAll.SetActive(active);
		bgInside.SetActive(!active);
	}

	/// <summary>
	/// Stops any running tween first so repeated calls don't stack loops. It then shows the icon
	/// and its collider and spins the icon by -360 degrees each second, looping linearly.
	/// </summary>
	void showWaitingIcon()
	{
		iTween.Stop(goWaitingIcon);
		
		goWaitingIcon.SetActive(true);
		goWaitingCollider.SetActive(true);
		iTween.RotateAdd(goWaitingIcon, iTween.Hash("amount", new Vector3(0, 0, -360),
											   "time", 1f,	"islocal", true,
											"loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Stops the spin and hides both objects; each server completion callback here calls this
	/// before checking success.
	/// </summary>
	void hideWaitingIcon()
	{
		iTween.Stop(goWaitingIcon);
		
		goWaitingIcon.SetActive(false);
		goWaitingCollider.SetActive(false);
	}
}
