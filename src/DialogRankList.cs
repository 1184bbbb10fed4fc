/*
 * Shows a ranking dialog with a country tab and a friends tab, each filled from a server request
 * the first time that tab is opened. A tab click swaps the visible node, label and drag object,
 * requests data if that tab's refresh flag is still set, and spins a wait icon. The matching
 * callback numbers the returned users, records the player's own rank, fills the grid and hides the
 * icon. At most maxSize rows are built from the pool; longer lists scroll through a UIWrapContent
 * whose item callback reads the same cached list. Show must run first, since it wires the wrap
 * callbacks and schedules init.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class DialogRankList : NORDETIADialogBase
{
	public GameObject goWaitingIcon;
	public GameObject btnFriendsRank;
	public GameObject btnProvinceRank;
	public GameObject btnCountryRank;
	public UILabel lblMyRankInFriends;
	public UILabel lblMyRankInCountry;
	
	
	public UIScrollView uiScrollView;

	public GameObject prefabRankItem;
	public GameObject nodeCountryRank;
	public GameObject nodeFriendRank;
	public UIGrid uiCountryGrid;
	public UIGrid uiFriendGrid;
	
	public GameObject dragFriendObj;
	public GameObject dragCountryObj;
	public UIWrapContent uiWrapCountry;
	public UIWrapContent uiWrapFriend;
	
	public GameObject goFriendUnSelect;
	public GameObject goProvinceUnSelect;
	public GameObject goCountryUnSelect;
	
	/// <summary>
	/// Subtracted from the list total in resetToMyPosition; with 99 entries the divisor becomes
	/// 93.61.
	/// </summary>
	private float _showRange = 5.39f;
	/// <summary>
	/// Number of rank rows built from the pool; a list longer than this switches to wrap scrolling
	/// instead of a plain grid layout.
	/// </summary>
	private int maxSize = 6;
	
	private List<RankInfo> _lstFriendsRank = new List<RankInfo>();
	private List<RankInfo> _lstCountryRank = new List<RankInfo>();
	
	/// <summary>
	/// Starts at 1 until GetRankDone overwrites it; each row compares its rank number against it.
	/// </summary>
	private int _myCountryRank = 1;
	/// <summary>
	/// Changes only when the player's Id is found in a friend result, otherwise it keeps its last
	/// value.
	/// </summary>
	private int _myFriendRank = 1;
	/// <summary>
	/// The country request asks for indices 0 through RankLimitCount - 1, that is 0 to 98.
	/// </summary>
	private int RankLimitCount = 99;
	/// <summary>
	/// Both flags start true so the first visit to each tab fetches from the server; they are
	/// cleared before the request and nothing here sets them back, so later visits reuse the cached
	/// rows.
	/// </summary>
	private bool _isReflashCountry = true;
	private bool _isReflashFriends = true;
	private string _playerID = null;
	
    public void Show (NORDETIATools.commonCallback cbClose = null)
	{
		// init runs 0.36 seconds after doShowDialog, so the tab handlers and first country request
		// start later, while the wrap callbacks below are set at once.
		Invoke("init", 0.36f);
		doShowDialog();
		uiWrapCountry.onInitializeItem = OnUpdateCountryItem;
		uiWrapFriend.onInitializeItem = OnUpdateFriendItem;
	}

	void init ()
	{
		UIEventListener.Get (btnFriendsRank).onClick = OnFriendsTagClick;
		UIEventListener.Get (btnCountryRank).onClick = OnCountryTagClick;
		// The handler ignores its argument, so null is passed; this opens the country tab by
		// default.
		OnCountryTagClick (null);
	}
	
	private void refreshCountryRankList (List<RankInfo> lstRank)
	{
		// Returns the previous rows to the pool before building new ones, so repeated refreshes do
		// not pile up children.
		ObjectPoolManager.DestroyChildPooled (uiCountryGrid.gameObject);
		int count = Mathf.Min (maxSize, lstRank.Count);
		int i = 0;
		
		foreach (RankInfo info in lstRank) {
			if (i >= maxSize)
				break;
			
			GameObject rankItemObj = ObjectPoolManager.CreatePooled (uiCountryGrid.gameObject, prefabRankItem, true);
			NewRankItem rankItem = rankItemObj.GetComponent< NewRankItem > ();
			// A row is marked as the player's when its rank number equals _myCountryRank; user Ids
			// are not compared.
			bool isMyRank = info.CountryRank == _myCountryRank;
			rankItem.Show (info.UserInfo, info.CountryRank, isMyRank);
			i++;
		}
		// Wrap indices run from 0 down to 1 - Count, so 99 entries give minIndex -98 and maxIndex
		// 0; the item callback flips the sign to index the list. A short list is laid out once by
		// the grid instead.
		if (lstRank.Count > maxSize) {
			uiWrapCountry.minIndex = 1 - lstRank.Count;
			uiWrapCountry.maxIndex = 0;
			uiWrapCountry.enabled = true;
		} else {
			uiCountryGrid.enabled = true;
			uiCountryGrid.Reposition ();
		}
	}
	
	void OnUpdateCountryItem (GameObject go, int index, int realIndex)
	{
		// Under the range set above realIndex is 0 or negative; for example -5 becomes 5, the
		// sixth entry, rank 6.
		realIndex = Mathf.Abs (realIndex);
		// GetRankDone passes this same list to refreshCountryRankList, so the wrap range and the
		// list have the same length.
		RankInfo info = this._lstCountryRank [realIndex];
		NewRankItem item = go.GetComponent< NewRankItem > ();
		bool isMyRank = info.CountryRank == _myCountryRank;
		item.Show (info.UserInfo, info.CountryRank, isMyRank);
	}
	
	
	
	/// <summary>
	/// Same pattern as the country list, but rows use FriendRank and _myFriendRank and the wrap
	/// callback reads _lstFriendsRank.
	/// </summary>
	private void refreshFriendRankList (List<RankInfo> lstRank)
	{
		ObjectPoolManager.DestroyChildPooled (uiFriendGrid.gameObject);
		int count = Mathf.Min (maxSize, lstRank.Count);
		int i = 0;
		
		foreach (RankInfo info in lstRank) {
			if (i >= maxSize)
				break;
			
			GameObject rankItemObj = ObjectPoolManager.CreatePooled (uiFriendGrid.gameObject, prefabRankItem, true);
			NewRankItem rankItem = rankItemObj.GetComponent< NewRankItem > ();
			bool isMyRank = info.FriendRank == _myFriendRank;
			rankItem.Show (info.UserInfo, info.FriendRank, isMyRank);
			i++;
		}
		if (lstRank.Count > maxSize) {
			uiWrapFriend.minIndex = 1 - lstRank.Count;
			uiWrapFriend.maxIndex = 0;
			uiWrapFriend.enabled = true;
		} else {
			uiFriendGrid.enabled = true;
			uiFriendGrid.Reposition ();
		}
	}
	
	void OnUpdateFriendItem (GameObject go, int index, int realIndex)
	{
		// Same sign flip as the country callback.
		realIndex = Mathf.Abs (realIndex);
		RankInfo info = this._lstFriendsRank [realIndex];
		NewRankItem item = go.GetComponent< NewRankItem > ();
		bool isMyRank = info.FriendRank == _myFriendRank;
		item.Show (info.UserInfo, info.FriendRank, isMyRank);
	}
	
	/// <summary>
	/// Returns the rank field for the tag; any tag other than Friends or Province falls through to
	/// CountryRank.
	/// </summary>
	private int getMyRankInFriends (RankInfo info, RankTag tag)
	{
		if (tag == RankTag.Friends) {
			return info.FriendRank;
		} else if (tag == RankTag.Province) {
			return info.ProvinceRank;
		} else {
			return info.CountryRank;
		}
	}
	
	/// <summary>
	/// Numbers FriendRank 1, 2, 3 and so on in the list's current order; it neither compares nor
	/// reorders entries.
	/// </summary>
	private void sortFriendsRankList (ref List<RankInfo> lstRank)
	{
		int rank = 1;
		foreach (RankInfo info in lstRank) {
			info.FriendRank = rank;
			rank ++;
		}
	}
	
	/// <summary>
	/// Orders users by StarCount, then RainbowCount, then WingCount, highest first. On a full tie
	/// it returns 0.
	/// </summary>
	public static int SortInFriendRank (UserInfo userA, UserInfo UserB)
	{
		// Passed to List.Sort, which is not stable, so users tied on all three counts can come out
		// in either order.
		if (userA.StarCount > UserB.StarCount)
			return -1;
		
		if (userA.StarCount < UserB.StarCount)
			return 1;

		if (userA.RainbowCount > UserB.RainbowCount)
			return -1;
		
		if (userA.RainbowCount < UserB.RainbowCount)
			return 1;
		
		if (userA.WingCount > UserB.WingCount)
			return -1;
		
		if (userA.WingCount < UserB.WingCount)
			return 1;
		return 0;
	}
	
	private void resetToMyPosition (int total, int myRanlk)
	{	
		// Example: total 99 and rank 10 give factor 1/93.61, effectCount 8 and (8 - 1) * factor of
		// about 0.075; ranks up to 3 give zero or less, which the clamp turns into 0.
		float factor = 1.0f / (total - _showRange);
		int effectCount = myRanlk - 2;
		float powdervalue = (effectCount - 1) * factor;
		powdervalue = Mathf.Clamp01 (powdervalue);
		uiScrollView.UpdatePosition ();
	}
	
	//----------------------------------
	public void OnCountryTagClick (GameObject go)
	{
		// Shows only the country node, label and drag object, hiding the friend ones.
		nodeCountryRank.SetActive (true);
		nodeFriendRank.SetActive (false);
		lblMyRankInFriends.gameObject.SetActive (false);
		lblMyRankInCountry.gameObject.SetActive (true);
		
		dragFriendObj.SetActive (false);
		dragCountryObj.SetActive (true);
		
		if (_isReflashCountry) {
			//从服务器更新国内排行
			_isReflashCountry = false;
			WZLZServer.SharedServer ().GetRank (0, RankLimitCount - 1, GetRankDone);
			
			// Old rows are cleared and the spinner stays up until GetRankDone rebuilds the list.
			ObjectPoolManager.DestroyChildPooled (uiCountryGrid.gameObject);
			showWaitingIcon ();
		}

		// Order matters: setDefaultTag shows every unselected overlay, then selectTag hides the
		// country one.
		setDefaultTag ();
		selectTag (RankTag.Country);
	}
	
	public void GetRankDone (IRestfulRankResult rankResult)
	{
		Debug.Log ("DialogRankList::GetRankDone()");
		
		// Ranks come from list order starting at 1, so the server's list order decides each
		// CountryRank.
		_lstCountryRank = new List<RankInfo> ();
		List<UserInfo> lstRankInfo = rankResult.RankList;
		int index = 1;
		foreach (UserInfo info in lstRankInfo) {
			RankInfo rankInfo = new RankInfo ();
			rankInfo.UserInfo = info;
			rankInfo.CountryRank = index++;
			_lstCountryRank.Add (rankInfo);
		}
		// _myCountryRank comes from OwnRank. Rows compare CountryRank against it to mark the player's
		// own row.
		_myCountryRank = rankResult.OwnRank;
		refreshCountryRankList (_lstCountryRank);
		// Text 634 is filled with the player's own country rank.
		lblMyRankInCountry.text = LocalTextManager.SharedTextManager ().GetText (634, _myCountryRank.ToString ());
		
		hideWaitingIcon ();
	}

	public void OnFriendsTagClick (GameObject go)
	{
		nodeCountryRank.SetActive (false);
		nodeFriendRank.SetActive (true);
		lblMyRankInFriends.gameObject.SetActive (true);
		lblMyRankInCountry.gameObject.SetActive (false);
		dragFriendObj.SetActive (true);
		dragCountryObj.SetActive (false);
		
		if (_isReflashFriends) {
			// Cleared before the request, as on the country tab, so repeat clicks reuse the cached
			// list.
			_isReflashFriends = false;

			//从服务器更新好友排行
			WZLZServer.SharedServer ().GetFriendRank (GetFriendRankDone);
			
			ObjectPoolManager.DestroyChildPooled (uiFriendGrid.gameObject);
			showWaitingIcon ();
		}
		
		setDefaultTag ();
		selectTag (RankTag.Friends);
	}
	
	/// <summary>
	/// Runs when the friend rank request returns; builds _lstFriendsRank including the player, then
	/// fills the friend grid.
	/// </summary>
	public void GetFriendRankDone (IRestfulRankResult rankResult)
	{
		_lstFriendsRank = new List<RankInfo> ();
		// The player's entry comes from account data, with its three counts overwritten by the
		// local totals so the player is ranked by those.
		UserInfo info = WZLZDataManager.Instance ().AccountData.GetUserInfo ();
		info.StarCount = WZLZDataManager.Instance ().GetStarCount ();
		info.RainbowCount = WZLZDataManager.Instance ().GetRainbowCount ();
		info.WingCount = WZLZDataManager.Instance ().GetWingCount ();
		
		List<UserInfo> lstRankInfo = rankResult.RankList;
		// The player is appended to the server's list itself, then the whole list is sorted
		// highest first by SortInFriendRank.
		lstRankInfo.Add (info);
		lstRankInfo.Sort (SortInFriendRank);
		
		string myId = info.Id;
		int rank = 1;
		foreach (UserInfo friendInfo in lstRankInfo) {
			RankInfo rankInfo = new RankInfo ();
			rankInfo.UserInfo = friendInfo;
			// Example: if sorting puts the player third, FriendRank 3 is matched below and later
			// shown through text 635.
			rankInfo.FriendRank = rank++;
			_lstFriendsRank.Add (rankInfo);
			// Own rank is found by matching Id after sorting. If no Id matches, _myFriendRank keeps its
			// previous value.
			if (friendInfo.Id == myId)
				_myFriendRank = rankInfo.FriendRank;
		}
		
		refreshFriendRankList (_lstFriendsRank);
		lblMyRankInFriends.text = LocalTextManager.SharedTextManager ().GetText (635, _myFriendRank.ToString ());
		
		hideWaitingIcon ();
	}
    
	private void selectTag (RankTag tag)
	{
		// Hides the unselected overlay for the chosen tag; any tag other than Friends or Province
		// counts as Country.
		if (tag == RankTag.Friends)
			goFriendUnSelect.SetActive (false);
		else if (tag == RankTag.Province)
			goProvinceUnSelect.SetActive (false);
		else
			goCountryUnSelect.SetActive (false);
	}
	
	private void setDefaultTag ()
	{
		goFriendUnSelect.SetActive (true);
		goProvinceUnSelect.SetActive (true);
		goCountryUnSelect.SetActive (true);
	}
	
	private void showWaitingIcon ()
	{
		// Stopping first keeps repeated calls from stacking rotations; the icon then turns -360
		// degrees on z each second in a linear loop.
		iTween.Stop (goWaitingIcon);
		
		goWaitingIcon.SetActive (true);
		iTween.RotateAdd (goWaitingIcon, iTween.Hash ("amount", new Vector3 (0, 0, -360), "time", 1.0f, "islocal", true, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}
	
	private void hideWaitingIcon ()
	{
		// The loop is stopped before hiding so no tween keeps running on the hidden icon.
		iTween.Stop (goWaitingIcon);
		goWaitingIcon.SetActive (false);
	}
	
	#region 好友排行数据

	/// <summary>
	/// Returns a fixed list of 30 entries whose first two arguments run 1 to 30.
	/// </summary>
	List<RankItemStruct> createFriendsData ()
	{
		List<RankItemStruct> lstDatas = new List<RankItemStruct>() {
			new RankItemStruct (1, 1, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct (2, 2, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct (3, 3, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct (4, 4, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct (5, 5, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct (6, 6, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct (7, 7, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct (8, 8, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct (9, 9, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct (10, 10, "Avatar2", "好友玩家10", 10, 10, 1, 10),
			new RankItemStruct (11, 11, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct (12, 12, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct (13, 13, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct (14, 14, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct (15, 15, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct (16, 16, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct (17, 17, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct (18, 18, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct (19, 19, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct (20, 20, "Avatar2", "好友玩家10", 10, 10, 1, 10),
			new RankItemStruct (21, 21, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct (22, 22, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct (23, 23, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct (24, 24, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct (25, 25, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct (26, 26, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct (27, 27, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct (28, 28, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct (29, 29, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct (30, 30, "Avatar2", "好友玩家10", 10, 10, 1, 10)
		};
		return lstDatas;
	}
	#endregion
		
	#region 省内排行榜数据 
	/// <summary>
	/// Fixed list of 40 entries numbered 1 to 30 and 41 to 50, each with 0 as its last argument.
	/// </summary>
	List<RankItemStruct> createProvinceData ()
	{
		List<RankItemStruct> lstDatas = new List<RankItemStruct>() {
			new RankItemStruct (1, 1, "Avatar1", "省内玩家1", 100, 10, 1, 0),	
			new RankItemStruct (2, 2, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct (3, 3, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct (4, 4, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct (5, 5, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct (6, 6, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct (7, 7, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct (8, 8, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct (9, 9, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct (10, 10, "Avatar3", "省内玩家10", 10, 10, 1, 0),
			new RankItemStruct (11, 11, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct (12, 12, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct (13, 13, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct (14, 14, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct (15, 15, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct (16, 16, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct (17, 17, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct (18, 18, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct (19, 19, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct (20, 20, "Avatar3", "省内玩家10", 10, 10, 1, 0),
			new RankItemStruct (21, 21, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct (22, 22, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct (23, 23, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct (24, 24, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct (25, 25, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct (26, 26, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct (27, 27, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct (28, 28, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct (29, 29, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct (30, 30, "Avatar3", "省内玩家10", 10, 10, 1, 0),
			new RankItemStruct (41, 41, "Avatar1", "省内玩家1", 100, 10, 1, 0),	
			new RankItemStruct (42, 42, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct (43, 43, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct (44, 44, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct (45, 45, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct (46, 46, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct (47, 47, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct (48, 48, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct (49, 49, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct (50, 50, "Avatar3", "省内玩家10", 10, 10, 1, 0)
		};
		return lstDatas;
	}
	#endregion
		
	#region 国内排行榜数据 
	/// <summary>
	/// Fixed list of 10 entries numbered 1 to 10, each with 0 as its last argument.
	/// </summary>
	List<RankItemStruct> createCountryData ()
	{
		List<RankItemStruct> lstDatas = new List<RankItemStruct>() {
			new RankItemStruct (1, 1, "Avatar3", "国内玩家1", 100, 10, 1, 0),	
			new RankItemStruct (2, 2, "Avatar3", "国内玩家2", 90, 10, 1, 0),
			new RankItemStruct (3, 3, "Avatar2", "国内玩家3", 80, 10, 1, 0),
			new RankItemStruct (4, 4, "Avatar2", "国内玩家4", 70, 10, 1, 0),
			new RankItemStruct (5, 5, "Avatar3", "国内玩家5", 60, 10, 1, 0),
			new RankItemStruct (6, 6, "Avatar1", "国内玩家6", 50, 10, 1, 0),
			new RankItemStruct (7, 7, "Avatar1", "国内玩家7", 40, 10, 1, 0),
			new RankItemStruct (8, 8, "Avatar1", "国内玩家8", 30, 10, 1, 0),
			new RankItemStruct (9, 9, "Avatar3", "国内玩家9", 20, 10, 1, 0),
			new RankItemStruct (10, 10, "Avatar2", "国内玩家10", 10, 10, 1, 0)
		};
		return lstDatas;
	}
	#endregion
}
