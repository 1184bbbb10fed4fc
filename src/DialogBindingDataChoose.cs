/*
 * Lets the player choose between the local and the server copy of their account data. Show fills
 * two matching columns (avatar, name, star, rainbow and wing counts, last login date) and keeps
 * one callback per side. The toggle handlers record the chosen side, which is local unless
 * changed, and OK runs that side's callback, if any, then closes.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;
using System;

public class DialogBindingDataChoose : TTPDialogBase {
	public PlayerAvatar localPlayerAvatar;
	public UILabel lblLocalUseName;
	public UILabel lblLocalStarCount;
	public UILabel lblLocalRainbowCount;
	public UILabel lblLocalWingCount;
	public UILabel lblLastLoginTime;
	
	public PlayerAvatar serverPlayerAvatar;
	public UILabel lblServerUseName;
	public UILabel lblServerStarCount;
	public UILabel lblServerRainbowCount;
	public UILabel lblServerWingCount;	
	public UILabel lblServerLoginTime;
	
	
	TTPTools.commonCallback 	_cbChooseLocal;
	TTPTools.commonCallback 	_cbChooseServer;
	
	bool _isLocalData = true;

	public void Show(string tittle, string body, UserInfo localUser, UserInfo serverUser, TTPTools.commonCallback cbChooseLocal, TTPTools.commonCallback cbChooseServer) {
		
		lblTitle.text = tittle;
		lblBody.text = body;
		
		Show(localUser, serverUser, cbChooseLocal, cbChooseServer);
	}
	
	public void Show(UserInfo localUser, UserInfo serverUser, TTPTools.commonCallback cbChooseLocal, TTPTools.commonCallback cbChooseServer) {
		
		// local
		localPlayerAvatar.SetAvatar(localUser, true, 220, 20);
		// Concatenating string.Empty turns the counts into text and a null name into an empty
		// string.
		lblLocalUseName.text = localUser.Name+string.Empty;
		lblLocalStarCount.text = localUser.StarCount+string.Empty;
		lblLocalRainbowCount.text = localUser.RainbowCount+string.Empty;
		lblLocalWingCount.text = localUser.WingCount+string.Empty;
		// LastLoginTime is taken as DateTime ticks: 0 shows 0001-01-01, and a negative or too
		// large value throws.
		DateTime local_date = new DateTime(localUser.LastLoginTime);
		lblLastLoginTime.text = local_date.ToString("yyyy-MM-dd");
			
		//server
		serverPlayerAvatar.SetAvatar(serverUser, true, 220, 20);
		lblServerUseName.text = serverUser.Name+string.Empty;
		lblServerStarCount.text = serverUser.StarCount+string.Empty;
		lblServerRainbowCount.text = serverUser.RainbowCount+string.Empty;
		lblServerWingCount.text = serverUser.WingCount+string.Empty;
		DateTime server_date = new DateTime(serverUser.LastLoginTime);
		lblServerLoginTime.text = server_date.ToString("yyyy-MM-dd");
		
		_cbChooseLocal = cbChooseLocal;
		_cbChooseServer = cbChooseServer;
	}
	
	public void ToggleLocal() {
		// Only the toggle being switched on changes the choice, so the off event from the other
		// toggle leaves it alone.
		if(UIToggle.current.value) {		
			_isLocalData = true;
		}
	}
	
	public void ToggleServer() {
		if(UIToggle.current.value) {
			_isLocalData = false;
		}
	}
	
	public override void btnOkClick(GameObject go)
    {
		Debug.Log("btnOkClick()");
		if(_isLocalData) {		
			if(_cbChooseLocal!=null) _cbChooseLocal();
		}else {
			if(_cbChooseServer!=null) _cbChooseServer();
		}		
		close();
		
		
	}
}
