/*
 * Builds one mail-list row in one of three layouts: a system mail showing its first reward, a
 * friend's stamina gift, or a friend request with agree and refuse buttons. Each Show method
 * stores its data and callback, then sets which buttons and icon nodes are visible. Start wires
 * the four buttons once, and each handler passes the stored data to its callback, so a row can be
 * refilled by calling Show again. The friend layouts set the avatar frame at once but build the
 * avatar 0.05 s later by a named Invoke. All four buttons share one 0.3 s lock against repeated
 * clicks.
 */
using UnityEngine;
using WuZiLianZhu;

public delegate void OnMailRewardClickDelegate(MailItemStruct mail);
public delegate void OnFriendMailClickDelegate(FriendMail friendMail);

public class ItemInMail : MonoBehaviour {
	
	public ItemInWareHouse itemIconComp;
	public GameObject nodeHead;
	public GameObject goFrame;
	public UISprite spFrame;
	public UILabel lblTitle;
	public UILabel lblDes;
	
	public GameObject btnReward;
	public GameObject btnStamina;
	public GameObject btnAgree;
	public GameObject btnRefuse;
	
	[HideInInspector]
	public MailItemStruct _data;
	
	/// <summary>
	/// Set by both friend layouts; read later by delayCreateAvatar and by the stamina, agree and
	/// refuse handlers.
	/// </summary>
	public FriendMail _friendMail;
	
	protected OnMailRewardClickDelegate _cbGetRewardClick;
	protected OnFriendMailClickDelegate _cbGetStaminaClick;
	protected OnFriendMailClickDelegate _cbAgreeClick;
	protected OnFriendMailClickDelegate _cbRefuseClick;
	
	/// <summary>
	/// Lock shared by all four buttons, so any click blocks every button for 0.3 s (see
	/// setClicking).
	/// </summary>
	private bool _isClicking = false;
	
	void Start ()
	{
		// Uses += and runs once per component, so each button gets exactly one handler however
		// many times the row is refilled.
		UIEventListener.Get(btnReward).onClick += OnRewardClick;
		UIEventListener.Get(btnStamina).onClick += OnStaminaClick;
		UIEventListener.Get(btnAgree).onClick += OnAgreeClick;
		UIEventListener.Get(btnRefuse).onClick += OnRefuseClick;
	}
	
	public void Show(MailItemStruct data, OnMailRewardClickDelegate cbClick)
	{
		_data = data;
		_cbGetRewardClick = cbClick;
		
		btnReward.SetActive(true);
		btnAgree.SetActive(false);
		btnRefuse.SetActive(false);
		btnStamina.SetActive(false);
		goFrame.SetActive(false);
		
		// Removes any avatar left from an earlier friend layout, because this row object may be
		// reused.
		NGUITools.DestroyChildren(nodeHead.transform);
        // Only lstReward[0] is shown, with its count. With an empty list the icon's visibility is
        // left as it was.
        if (_data.lstReward.Count > 0)
        {
            nodeHead.SetActive(false);
            itemIconComp.gameObject.SetActive(true);
            WZLZRewardItemData rewardData = _data.lstReward[0];
            itemIconComp.Init(rewardData._type, null, rewardData._count, false, false, true);
        }

        lblTitle.text = _data.title;
        lblDes.text = _data.body;
	}
	
	public void ShowGetStamina(FriendMail data, OnFriendMailClickDelegate cbStaminaClick)
    {
        _friendMail = data;
		_cbGetStaminaClick = cbStaminaClick;

        btnAgree.SetActive(false);
        btnRefuse.SetActive(false);
        btnReward.SetActive(false);
        btnStamina.SetActive(true);
		
		itemIconComp.gameObject.SetActive(false);
		nodeHead.SetActive(true);
		goFrame.SetActive(true);
		
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(data.CrtSkin);
		// The method is found by name, so renaming delayCreateAvatar makes this call do nothing,
		// with no compile error.
		Invoke("delayCreateAvatar", 0.05f);

        lblTitle.text = _friendMail.Username;
        lblDes.text = "赠送体力";
    }

    public void ShowFriendRequest(FriendMail data, OnFriendMailClickDelegate cbAgreeClick, OnFriendMailClickDelegate cbRefuseClick)
    {
        _friendMail = data;
		_cbAgreeClick = cbAgreeClick;
		_cbRefuseClick = cbRefuseClick;

        btnAgree.SetActive(true);
        btnRefuse.SetActive(true);
        btnReward.SetActive(false);
        btnStamina.SetActive(false);

        itemIconComp.gameObject.SetActive(false);
		nodeHead.SetActive(true);
		goFrame.SetActive(true);
		
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(data.CrtSkin);
		Invoke("delayCreateAvatar", 0.05f);

        // The count comes from a freshly created WZLZRewardItemData, so it is that type's default
        // and not the Stamina value.
        if (_friendMail.Stamina > 0)
        {
            WZLZRewardItemData rewardData = new WZLZRewardItemData();
            rewardData._type = WZLZGameItemType.Stamina;
            itemIconComp.Init(rewardData._type, null, rewardData._count, false, false, true);
        }

        lblTitle.text = _friendMail.Username;
        lblDes.text = "申请加你为好友";
    }
	
	public void OnRewardClick (GameObject go)
	{
		// A second click within 0.3 s of any earlier click is dropped before it reaches a
		// callback.
		if (_isClicking) return;
		setClicking();
		
		if(_cbGetRewardClick != null)
		{
			_cbGetRewardClick(_data);
		}
	}
	
	public void OnStaminaClick (GameObject go)
    {
        if (_isClicking) return;
		setClicking();
		
        if (_cbGetStaminaClick != null)
        {
            _cbGetStaminaClick(_friendMail);
        }
    }

    public void OnAgreeClick (GameObject go)
    {
        if (_isClicking) return;
		setClicking();
		
		if (_cbAgreeClick != null)
		{
			_cbAgreeClick(_friendMail);
		}
    }

    public void OnRefuseClick (GameObject go)
    {
        if (_isClicking) return;
		setClicking();
		
		if (_cbRefuseClick != null)
        {
            _cbRefuseClick(_friendMail);
        }
    }
	
	void delayCreateAvatar()
    {
        UserInfo user = new UserInfo();
        // Converts the stored integer to the AvatarType enum without a range check.
        user.AvatarType = (AvatarType)(_friendMail.AvatarType);
        user.AvatarData = _friendMail.Avatar;

        createAvatar(user);
	}
	
    private void createAvatar(UserInfo user)
    {
        // Clears nodeHead before adding, so repeated delayed calls still leave exactly one avatar.
        NGUITools.DestroyChildren(nodeHead.transform);
        GameObject obj = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(nodeHead);
        PlayerAvatar pavatar = obj.GetComponent<PlayerAvatar>();
        pavatar.SetAvatar(user, true, 133, 11);
    }
	
	void setClicking ()
	{
		_isClicking = true;
		// Clears the lock 0.3 s later by method name. Calling this again before then schedules a
		// second clear.
		this.Invoke("setClickingFalse", 0.3f);
	}
	
	void setClickingFalse ()
	{
		_isClicking = false;
	}
}
