/*
 * Shows a dialog of recommended users fetched from the server and lets the player add them one at
 * a time or all at once. Show wires the add-all button and the wrap callback, then requests random
 * users 0.2 seconds later. The result, minus the player's own entry, becomes both the list the
 * pooled rows read and the id list used by add-all. _lstFriendId stays null while the request is
 * pending, so the add-all button does nothing until results arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class DialogRecommendFriends : NORDETIADialogBase
{

	public GameObject goWaitingIcon;
	public GameObject goWaitingCollider;
	public GameObject btnAddAllFriends;
	public GameObject prefabFriendItem;
	public UIGrid uiGrid;
	public UIWrapContent uiWrapContent;
	
	private List<FriendItemStruct> _lstFriends;
	private List<int> _lstFriendId;
	
	private int maxSize = 6;
	
	
    public void Show (NORDETIATools.commonCallback cbClose = null)
	{
		UIEventListener.Get (btnAddAllFriends).onClick = OnAddAllFriendsClick;
		doShowDialog ();
		_lstFriendId = new List<int>();
		
		Invoke ("getRecommendFriends", 0.2f);
		uiWrapContent.onInitializeItem = OnUpdateFriendItem;
	}
	
	
	//----------------------------------
	private void getRecommendFriends ()
	{
		ObjectPoolManager.DestroyChildPooled (uiGrid.gameObject);
		// Null marks the pending request; OnAddAllFriendsClick checks for it.
		_lstFriendId = null;
		showWaitingIcon ();
	WZLZServer.SharedServer ().GetRandomFriends (GetRandomFriends);
	}
	
	public void GetRandomFriends (GetFriendResult friendResult)
	{
		Debug.Log ("GetFriendDone::GetFriendDone()");
		
		hideWaitingIcon ();
		string myId = WZLZDataManager.Instance ().AccountData.GetUserInfo ().Id;
		// The player's own entry is removed by Id before rows are built or ids collected.
		List<FriendItemStruct> lstData = friendResult.LstFriendData.FindAll (aData => aData.userInfo.Id != myId);
		refreshFriendList (lstData);
	    // OnUpdateFriendItem indexes this list, which already excludes the player's own entry.
	    _lstFriends = lstData;
		_lstFriendId = getFriendListId (lstData);
	}
	
	//刷新好友列表
	private void refreshFriendList (List<FriendItemStruct> lstFriends)
	{
		ObjectPoolManager.DestroyChildPooled (uiGrid.gameObject);
		
		//去掉自己
		string myId = WZLZDataManager.Instance ().AccountData.GetUserInfo ().Id;
		int i = 0;
		foreach (FriendItemStruct aData in lstFriends) {
			//max根据具体情况区分
			if (i >= maxSize)
				break;
			// A skipped entry does not advance i, so up to maxSize other users are still shown.
			if (myId == aData.userInfo.Id)
			{
				continue;
			}
			GameObject friendItemObj = ObjectPoolManager.CreatePooled (uiGrid.gameObject, prefabFriendItem, true);
			ItemInFriend friendItem = friendItemObj.GetComponent< ItemInFriend > ();
			friendItem.ShowInRecommend (aData, addFriendCb);
			// Rows are scaled to 0.78 here and again in the wrap callback, where recycled rows are
			// filled anew.
			friendItemObj.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
			i++;
		}
		// Same wrap range as the rank lists: indices 0 down to 1 - Count, with the sign flipped in
		// OnUpdateFriendItem.
		if (lstFriends.Count > maxSize) {
			uiWrapContent.minIndex = 1 - lstFriends.Count;
			uiWrapContent.maxIndex = 0;
			uiWrapContent.enabled = true;
		} else {
			uiGrid.enabled = true;
			uiGrid.Reposition ();
		}
	}
	
	void OnUpdateFriendItem (GameObject go, int index, int realIndex)
	{
	    //每一个列表项目已经准备好后，显示前的一瞬间调用
		realIndex = Mathf.Abs (realIndex);
		FriendItemStruct data = _lstFriends [realIndex];
		ItemInFriend item = go.GetComponent< ItemInFriend > ();
		item.ShowInRecommend (data, addFriendCb);
		go.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
	}
	
	private List<int> getFriendListId (List<FriendItemStruct> lstFriends)
	{
		var lstId = new List<int>();
		foreach (FriendItemStruct aData in lstFriends) {
			// Ids are held as strings and parsed here; int.Parse throws FormatException on a
			// non-numeric Id.
			lstId.Add (int.Parse (aData.userInfo.Id));
		}
		return lstId;
	}
	
	
	private void addFriendCb (ItemInFriend item)
	{
		// Removing the id keeps a later add-all from sending this user again.
		_lstFriendId.Remove (int.Parse (item._data.userInfo.Id));
		WZLZServer.SharedServer ().SendAddFriendRequest (int.Parse(item._data.userInfo.Id), null, null);
		
		string text = LocalTextManager.SharedTextManager ().GetText (626);
		GameObject go = WZLZSpriteFactory.sharedPrefabManager ().CreateDialogAlert (transform.parent.gameObject);
		go.GetComponent< DialogAlert > ().Show (text, text, null, null, false, 1.3f);
		// Swapping the buttons marks the row as already requested.
		item.btnAddFriend.gameObject.SetActive (false);
		item.btnAddFriendOver.gameObject.SetActive (true);
	}
	
	private void addFriendDone (IRestfulResult result)
	{
		hideWaitingIcon ();
		string text = null;
		// Text 626 is shown on success, 627 on failure.
		if (result.IsSuccess) {
			text = LocalTextManager.SharedTextManager ().GetText (626);
		} else {
			text = LocalTextManager.SharedTextManager ().GetText (627);
		}
		GameObject go = WZLZSpriteFactory.sharedPrefabManager ().CreateDialogAlert (transform.parent.gameObject);
		go.GetComponent< DialogAlert > ().Show (text, text, null, null, false, 1.3f);
	}
	
	public void OnAddAllFriendsClick (GameObject go)
	{
		if (_lstFriendId != null) {
			var requestIdString = lstIdToRequestString (_lstFriendId);
			WZLZServer.SharedServer ().SendMultiRequests (requestIdString, null);
			// The dialog is closed first, then the alert is created under the parent.
			btnCloseClick (null);
			string text = LocalTextManager.SharedTextManager ().GetText (688);
			GameObject dialogObj = WZLZSpriteFactory.sharedPrefabManager ().CreateDialogAlert (transform.parent.gameObject);
			dialogObj.GetComponent< DialogAlert > ().Show (text, text, null, null, false, 1.6f);
		}
	}
	
	private string lstIdToRequestString (List<int> lstId)
	{
		// Example: ids 12, 34 and 56 become "12;34;56"; an empty list yields an empty string.
		string requestIDString = string.Empty;
		foreach (int id in lstId) {
			requestIDString += id.ToString () + ";";
		}
		// The count check skips the trim when nothing was appended, since LastIndexOf would then
		// return -1.
		if (lstId.Count > 0) {
			//去掉最后的分号
			requestIDString = requestIDString.Substring (0, requestIDString.LastIndexOf (";"));
		}
		Debug.Log ("listId is" + requestIDString);
		return requestIDString;
	}
	
	private void showWaitingIcon ()
	{
		iTween.Stop (goWaitingIcon);
		
		goWaitingIcon.SetActive (true);
		// The collider is shown and hidden together with the icon.
		goWaitingCollider.SetActive (true);
		iTween.RotateAdd (goWaitingIcon, iTween.Hash ("amount", new Vector3 (0, 0, -360), "time", 1.0f, "islocal", true, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}
	
	private void hideWaitingIcon ()
	{
		iTween.Stop (goWaitingIcon);
		goWaitingIcon.SetActive (false);
		goWaitingCollider.SetActive (false);
	}
}
