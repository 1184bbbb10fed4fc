/*
 * Lets the player look up another account by numeric id and send it a friend request. Show stores
 * the close callback, clears the input and both result panels, prints the player's own id, hooks
 * the search and add buttons, and opens the dialog. A search validates the text, shows a spinner
 * with an input-blocking collider, and asks the server. The reply hides the spinner and either
 * shows the not-found panel or fills the result panel and records _friendId. Adding uses that
 * _friendId, so a successful search must come first.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class DialogAddFriend : TTPDialogBase {
	public GameObject goWaitingIcon;
	public GameObject goWaitingCollider;
	public UIInput input;
    public UILabel lblInput;
	public GameObject btnSearch;
	public UILabel lblMyId;
	public GameObject goNoFind;
	public GameObject goFriendResult;
	public GameObject nodeHead;
	public UISprite spFrame;
	public UILabel lblName;
	public GameObject btnAddFriend;
	
	[HideInInspector]
	public int _friendId;
	
	DialogSpeak _dialogSpeak;
	
	public void Show(TTPTools.commonCallback callbackClose = null) {
		hs = callbackClose;
		init();
		addEventListener();
		doShowDialog();
	}
	
	void addEventListener() {
		// Handlers are added with +=, so they pile up if Show runs more than once on the same
		// instance.
		UIEventListener.Get(btnSearch).onClick += OnSearchClick;
		UIEventListener.Get(btnAddFriend).onClick += OnAddClick;
	}
	
	void init() {	
		// 状态设置
        input.value = string.Empty;
        lblInput.text = string.Empty;
        input.isSelected = true;

        goFriendResult.SetActive(false);
        goNoFind.SetActive(false);		

		// 	ID
		UserInfo user = WZLZDataManager.Instance().AccountData.GetUserInfo();
		lblMyId.text = LocalTextManager.SharedTextManager().GetText(623, user.Id);
	}
	
	public void OnSearchClick(GameObject go) {
		goFriendResult.SetActive(false);
		Debug.Log("OnSearchClick"+input.value);
        if (input.value == string.Empty || input.value == string.Empty)
        {
            GameObject tips = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
            tips.GetComponent<DialogAlert>().Show(LocalTextManager.SharedTextManager().GetText(624), LocalTextManager.SharedTextManager().GetText(624), null, null);
			return;
		}
		int id = 0;
        // TryParse rejects both non-digits and numbers beyond int range, so "12a" and
        // "99999999999" both end here.
        if (!int.TryParse(input.value, out id))
        {
            GameObject tips = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
            tips.GetComponent<DialogAlert>().Show(LocalTextManager.SharedTextManager().GetText(625), LocalTextManager.SharedTextManager().GetText(625), null, null);
			return;
		}
				
		showWaitingIcon();
		
		WZLZServer.SharedServer().SearchAccountByID(id, showFriendResult);
	}
	
	void showFriendResult(SearchAccountResult result) {
		hideWaitingIcon();
				
		// A failed request returns with both panels hidden, since the search click already hid the
		// result panel.
		if(!result.IsSuccess) {
			return;
		}
		if(result.User == null) {
			goNoFind.SetActive(true);
			return;
		}
		
		
		UserInfo friend = result.User;
		// int.Parse throws if the returned Id is not a decimal integer.
		_friendId = int.Parse(friend.Id);
        input.value = string.Empty;
        lblInput.text = string.Empty;
        goNoFind.SetActive(false);
        goFriendResult.SetActive(true);
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(friend.CrtSkin);
		createAvatar(friend);
		lblName.text = friend.Name;   
	}
	
	public void OnAddClick(GameObject go) {
		Debug.Log("OnAddClick,ID:"+_friendId);
		
		
		string tips = null;
		// The && short-circuit skips parsing when the player's own id is the "DefaultId"
		// placeholder, which int.Parse could not handle.
		if(WZLZDataManager.Instance().AccountData.GetUserInfo().Id != "DefaultId" &&
			_friendId == int.Parse(WZLZDataManager.Instance().AccountData.GetUserInfo().Id))
		{
			tips = LocalTextManager.SharedTextManager().GetText(689);
			GameObject tipsObj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
            tipsObj.GetComponent<DialogAlert>().Show(tips, tips, null, null);
			return;
		}
		
		// No reply callback is passed, so the success text is shown and the dialog closes without
		// waiting for the server.
		WZLZServer.SharedServer().SendAddFriendRequest(_friendId, "", null);
		
		tips = LocalTextManager.SharedTextManager().GetText(626);
		GameObject tipsObj2 = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
		tipsObj2.GetComponent<DialogAlert>().Show(tips, tips, null, null);
		
		btnCloseClick(null);
	}
	
	void addFriendDone(IRestfulResult result) {
		
		hideWaitingIcon();
		string tips = null;
		if(result.IsSuccess) {
			tips = LocalTextManager.SharedTextManager().GetText(626);
			btnCloseClick(null);
		}else {
			tips = LocalTextManager.SharedTextManager().GetText(627);	
		}
		GameObject tipsObj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
		tipsObj.GetComponent<DialogAlert>().Show(tips, tips, null, null);
	}
	
	void createAvatar(UserInfo user) {
		Transform trans = nodeHead.transform;
		// Old avatars are removed first so that repeated searches do not stack avatars under
		// nodeHead.
		NGUITools.DestroyChildren(trans);
		
		
		GameObject temp = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(nodeHead);
		PlayerAvatar temp_pa = temp.GetComponent<PlayerAvatar>();
		temp_pa.SetAvatar(user, true, 115, 11);
	}
	
	void showWaitingIcon() {
		// Stopping any running tween first keeps a second rotation from stacking on one that is
		// already looping; the spin is -360 degrees per second on z, linear and endless.
		iTween.Stop(goWaitingIcon);		
		goWaitingIcon.SetActive(true);
		goWaitingCollider.SetActive(true);
		iTween.RotateAdd(goWaitingIcon, iTween.Hash(
			"amount", new Vector3(0,0,-360),
			"time",1f,
			"islocal", true,
			"loopType", iTween.LoopType.loop,
			"easetype", iTween.EaseType.linear
			));	
	}
	
	void hideWaitingIcon() {
		iTween.Stop(goWaitingIcon);
		goWaitingIcon.SetActive(false);
		goWaitingCollider.SetActive(false);
	}
}
