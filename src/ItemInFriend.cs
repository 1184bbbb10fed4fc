/*
 * One row of a friend list, used either for a friend (send and info buttons) or for a recommended
 * player (add button). Each Show method stores the data and callbacks; the avatar is built after a
 * short delay from a copy of the user's id and avatar fields. Each button calls its callback with
 * this row, and a 0.3-second lock ignores further taps within that window.
 */
using UnityEngine;

public class ItemInFriend : MonoBehaviour {
	
	public UISprite spBG;
	
	public UISprite spFrame;
	
	public GameObject nodeHead;
	
	public UILabel lblName;
	
	public GameObject btnSendDone;
	
	public UILabel lblStarCount;
	
	public UILabel lblRainbowCount;
	
	public UILabel lblWingCount;
	
	public GameObject btnSend;
	
	public GameObject btnInfo;
	
	public GameObject btnAddFriend;
	public GameObject btnAddFriendOver;
	
	protected OnFriendItemCbDelegate _cbSend;
	protected OnFriendItemCbDelegate _cbInfo;
	protected OnFriendItemCbDelegate _cbAddFriend;
	
	
	[HideInInspector]
	public FriendItemStruct _data;
	
	private bool _isClicking = false;
	
	/// <summary>
	/// Handlers are added with += in Start, so each button calls whichever callback the most recent
	/// Show method stored.
	/// </summary>
	void Start() {
		UIEventListener.Get(btnSend).onClick += OnSendClick;
		UIEventListener.Get(btnInfo).onClick += OnInfoClick;
		UIEventListener.Get(btnAddFriend).onClick += OnAddClick;
	}
	
	/// <summary>
	/// 用在好友界面
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void Show(FriendItemStruct data,OnFriendItemCbDelegate cbSend,OnFriendItemCbDelegate cbInfo) {
		_data = data;
		_cbSend = cbSend;
		_cbInfo = cbInfo;
		btnInfo.SetActive(true);
		btnAddFriend.SetActive(false);
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(data.userInfo.CrtSkin);
		// Avatar creation waits 0.05 s and is called by method name through Invoke, so renaming
		// delayCreateAvatar stops it without a compile error.
		Invoke("delayCreateAvatar",0.05f);
		// The send button shows only when sendStamina is 0; any other value shows the done state
		// instead.
		ActiveSendBtn(data.sendStamina == 0);
		
		lblName.text = data.userInfo.Name;
		lblStarCount.text = data.userInfo.StarCount.ToString();
		lblRainbowCount.text = data.userInfo.RainbowCount.ToString();
		lblWingCount.text = data.userInfo.WingCount.ToString();
	}
	
	/// <summary>
	/// 用在推荐好友界面
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void ShowInRecommend(FriendItemStruct data,OnFriendItemCbDelegate cbAddFriend) {
		
		_data = data;
		_cbAddFriend = cbAddFriend;
		btnInfo.SetActive(false);
		btnAddFriend.SetActive(true);
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(data.userInfo.CrtSkin);
		Invoke("delayCreateAvatar",0.05f);
		
		lblName.text = data.userInfo.Name;
		lblStarCount.text = data.userInfo.StarCount.ToString();
		lblRainbowCount.text = data.userInfo.RainbowCount.ToString();
		lblWingCount.text = data.userInfo.WingCount.ToString();
	}
	
	public void ActiveSendBtn(bool isActive) {
		if(isActive) {
			btnSend.SetActive(true);
			btnSendDone.SetActive(false);
		}
		else {
			btnSend.SetActive(false);
			btnSendDone.SetActive(true);
		}
	}
	
	void delayCreateAvatar() {
		// Only Id, AvatarType and AvatarData are copied into a new UserInfo for the avatar.
		WuZiLianZhu.UserInfo user = new WuZiLianZhu.UserInfo();
		user.Id = _data.userInfo.Id;
		user.AvatarType = _data.userInfo.AvatarType;
		user.AvatarData = _data.userInfo.AvatarData;
		createAvatar(user);
	}
	
	void createAvatar(WuZiLianZhu.UserInfo user) {
		// Earlier avatar children are removed first, so a reused row holds only one avatar.
		NGUITools.DestroyChildren(nodeHead.transform);
		GameObject goAvatar = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(nodeHead);
		PlayerAvatar avatar = goAvatar.GetComponent<PlayerAvatar>();
		avatar.SetAvatar(user);
	}
	
	public void OnSendClick(GameObject go) {
		if(_isClicking)
			return;
		
		setClicking();
		
		if(_cbSend != null) {
			_cbSend(this);
		}
	}
	
	public void OnInfoClick(GameObject go) {
		if(_isClicking)
			return;
		setClicking();
		if(_cbInfo != null) {
			_cbInfo(this);
		}
	}
	
	public void OnAddClick(GameObject go) {
		if(_isClicking)
			return;
		
		setClicking();
		
		if(_cbAddFriend != null) {
			_cbAddFriend(this);
		}
		
	}
	
	/// <summary>
	/// The lock is shared by all three buttons and released by Invoke after 0.3 s; a tap on any of
	/// them in that time is dropped.
	/// </summary>
	void setClicking() {
		_isClicking = true;
		Invoke("setClickingFalse",0.3f);
	}
	
	void setClickingFalse() {
		_isClicking = false;
	}
	
	
}
