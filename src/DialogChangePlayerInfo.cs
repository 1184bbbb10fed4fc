/*
 * Asks a new player for a display name and one of three preset avatars. Show takes the
 * SentiWordsTools on the same object and builds a default name; init fills the input and picks an
 * avatar at random. Confirm checks the name's length and dots, then sensitive words. A failure
 * hides this dialog and shows a message whose close brings it back. A valid entry maps the choice
 * to an avatar constant, closes, shows the waiting mask and passes the name and avatar to the
 * callback.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;



public class DialogChangePlayerInfo : TTPDialogBase {
	
	public GameObject goIconCheck;
	
	public UILabel lblInput;
    public UIInput input;
	
	private SentiWordsTools _sentiWordsTools = null;

	private Vector3 posCheckAvatar1 = new Vector3(-140,-190,0);
	private Vector3 posCheckAvatar2 = new Vector3(63,-190,0);
	private Vector3 posCheckAvatar3 = new Vector3(270,-190,0);
	
	private int _crtSelectedAvatar = 1;
	
	private string 				_defaultUserName = string.Empty;
	
	private SetUserInfoHandler _cb = null;
	
	const int MaxNameLength = 16;
	const int MinNameLength = 4;
	
	
	public void Show(SetUserInfoHandler cb, string id = "0") {
		_sentiWordsTools = gameObject.GetComponent<SentiWordsTools>();
		_cb = cb;
		// Id "123" gives "Player123"; longer ids are cut so that the name keeps to 16 characters.
		_defaultUserName = "Player"+id;
		if(_defaultUserName.Length > MaxNameLength) {
			_defaultUserName = _defaultUserName.Substring(0, MaxNameLength);
		}
		
		init();
		doShowDialog();
	}
	
	void init() {
		
		lblInput.text = _defaultUserName;
		input.value = _defaultUserName;
        input.isSelected = true;
		
		// The upper bound is exclusive, so index is 1, 2 or 3 and one avatar is always selected.
		int index = Random.Range(1, 4);
		if(index == 1) {
			OnAvatar1Click();
		}else if(index == 2) {
			OnAvatar2Click();
		}else if(index == 3) {
			OnAvatar3Click();
		}
	}
	
	public void OnConfirmClick() {
		Debug.Log("OnConfirmClick()");		
		
		// 检验名字
		string username = lblInput.text;
		bool isValidName = checkName(username);
		if(!isValidName) {
			GameObject preafbMessageDialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialgMessage;
			gameObject.SetActive(false); 
			GameObject messageDialog = NGUITools.AddChild(gameObject.transform.parent.gameObject, preafbMessageDialog);
			messageDialog.transform.localPosition = new Vector3(0,0,-1500);
			DialogMessage dialogMessage = messageDialog.GetComponent<DialogMessage>();
			dialogMessage.Show("名字错误", "名字必须由4-16个字符组成，不能使用非常字符", dialogClose);
			return;
		}
		
		string sensitiveWord = _sentiWordsTools.CheckSentiWords(username);
		if(sensitiveWord != null) {
			GameObject preafbMessageDialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialgMessage;
			gameObject.SetActive(false); 
			GameObject messageDialog = NGUITools.AddChild(gameObject.transform.parent.gameObject, preafbMessageDialog);
			messageDialog.transform.localPosition = new Vector3(0,0,-1500);
			DialogMessage dialogMessage = messageDialog.GetComponent<DialogMessage>();
			dialogMessage.Show("敏感字符", "名称含有敏感词汇\""+sensitiveWord+"\"，请修改名称！", dialogClose);
			return;
		}
		
		// 设置头像
		
		AvatarType type = AvatarType.Local;
		string avatar = string.Empty;
		if(_crtSelectedAvatar == 1) {
			avatar = WZLZDefine.LocalAvatarGirl;
		}else if(_crtSelectedAvatar == 2) {
			avatar = WZLZDefine.LocalAvatarBoy;
		}else if(_crtSelectedAvatar == 3) {
			avatar = WZLZDefine.LocalAvatarDog;
		}
		
		close(); 
		UIWaitingMask.Intance().Show(string.Empty);
		
		// 设置面板的深度
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		panel.depth = 999;
		
		if(_cb!=null) _cb(username, avatar);
	}
	
	void dialogClose() {
		gameObject.SetActive(true); 
	}
	
	/// <summary>
	/// Rejects any '.' or '。' and any length outside 4 to 16 inclusive, counted in UTF-16 units;
	/// "abc" fails and "Player123" passes.
	/// </summary>
	bool checkName(string name) {
		int count = name.Length;
		
		if(name.Contains(".") || name.Contains("。")) {
			return false;
		}
		
		if(count > MaxNameLength) {
			return false;
		}
		if(count < MinNameLength) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Hides the waiting mask shown by a confirm.
	/// </summary>
	void cbSetPlayerInf(IRestfulResult result) {
		UIWaitingMask.Intance().Hide();		
	}
	
	/// <summary>
	/// Each avatar button stores its number and moves the check mark to that avatar's fixed
	/// position.
	/// </summary>
	public void OnAvatar1Click() {
		_crtSelectedAvatar = 1;
		goIconCheck.transform.localPosition = posCheckAvatar1;
	}
	
	public void OnAvatar2Click() {
		_crtSelectedAvatar = 2;
		goIconCheck.transform.localPosition = posCheckAvatar2;
	}
	
	public void OnAvatar3Click() {
		_crtSelectedAvatar = 3;
		goIconCheck.transform.localPosition = posCheckAvatar3;
	}
	
	public void OnInputChange() {
	}
}
