/*
 * Drives one avatar marker on a stage map. Init binds the user, the click callback, the skin
 * colours and the arrow placement. A name panel slides out beside the avatar on the side opposite
 * its orientation. That side is worked out from the marker's x position within its chapter and
 * kept in _avatarOrientation until Init resets it. Depth helpers stack markers so later indices
 * draw beneath earlier ones, and the propeller methods switch between fast and slow rotation
 * tweens while the airplane is shown.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class PlayerAvatarInfo : MonoBehaviour {
	public UISprite spriteFrame; 
    public UISprite spriteFrameDownArrow;
    public UISprite spriteFrameUpArrow;
	public UILabel lblDetailName;
	public GameObject nodeOffset;
	public GameObject goAvatar;
    public PlayerAvatar playerAvatar;
    public GameObject goAirPlane;
    public TweenRotation screwSpeedUp;
    public TweenRotation screwSlow;
    public GameObject goCollider;
    public GameObject goNodeDetailInfo;
    public UISprite spInfoBg;

    private int _stageIndex;
    private int _stageId;
    private UserInfo _user;
    private bool _isShowDetailInfo = false;
    private AvatarOrientation _avatarOrientation = AvatarOrientation.None;
    /// <summary>
    /// Local offsets for nodeOffset: above the avatar for ordinary stages, below it for top stages.
    /// </summary>
    private Vector3 fromUpPos = new Vector3(0, 130, 0);
    private Vector3 fromDownPos = new Vector3(10, -100, 0);
    //处理头像点击事件的回调函数
    private TTPTools.commonCallbackGameObject _cbOnClick;

    void Awake()
    {
        //给头像本身添加UIEventListener脚本获取点击响应事件，并绑定回调函数OnAvatarClick()
        //此处的Get()方法，会先查找物体是否已经挂载了UIEventListener组件
        UIEventListener.Get(goCollider).onClick += OnAvatarClick;
    }

    /// <summary>
    /// 初始化玩家头像
    /// </summary>
    /// <param name="user">玩家信息</param>
    /// <param name="cb">点击回调事件</param>
    /// <param name="isPlayer">是否设置本机头像</param>
    /// <param name="isTopStage">是否为头顶上关卡,影响箭头朝向</param>
    public void Init(UserInfo user, TTPTools.commonCallbackGameObject cb = null, bool isPlayer = false, bool isTopStage = false)
    {
        _cbOnClick = cb;

        // Reset so the next PlayShowDetailAnim recomputes the side for the name panel.
        _avatarOrientation = AvatarOrientation.None;

        SetUserInfo(user);

        _isShowDetailInfo = false;
        hideDetailNode();

        //更新皮肤
        spriteFrame.spriteName= BoardSkinManager.Instance().GetAvatarSpriteName(user.CrtSkin);

        Color arrowColor=new Color();
        // The skin's arrow colour is parsed from an HTML colour string and applied to both arrows,
        // though only one is shown.
        ColorUtility.TryParseHtmlString(BoardSkinManager.Instance().GetAvatarArrowColor(user.CrtSkin), out arrowColor);
        spriteFrameDownArrow.color = arrowColor;
        spriteFrameUpArrow.color = arrowColor;

        //如果是玩家自身信息
        if (isPlayer)
        {
            goAirPlane.SetActive(true);
        }
        //不是玩家自身信息
        else
        {
            //如果不是顶部关卡
            if (!isTopStage)
            {
                nodeOffset.transform.localPosition = fromUpPos;
                spriteFrameUpArrow.gameObject.SetActive(false);
                spriteFrameDownArrow.gameObject.SetActive(true);
            }
            //如果是顶部关卡
            else
            {
                nodeOffset.transform.localPosition = fromDownPos;
                spriteFrameUpArrow.gameObject.SetActive(true);
                spriteFrameDownArrow.gameObject.SetActive(false);
            }
        }       
    }
    public void SetUserInfo(UserInfo user)
    {
        _user = user;
        lblDetailName.text = user.Name;
        // The background sprite is 80 units wider than the label, e.g. a 120-wide name gives a
        // 200-wide background.
        spInfoBg.width = lblDetailName.width+80;
        createAvatar(user);
    }

    private void setNameOrientation()
    {
        _avatarOrientation = getAvatarOrientation();
        // Right-side markers anchor label and background by their right edge at x 15 and 72;
        // others mirror this with left anchors at -15 and -72.
        if(_avatarOrientation == AvatarOrientation.CloseRight)
        {
            lblDetailName.pivot = UIWidget.Pivot.Right;
            lblDetailName.transform.localPosition = new Vector3(15,0,0);
            spInfoBg.pivot = UIWidget.Pivot.Right;
            spInfoBg.transform.localPosition = new Vector3(72,0,0);
        }
        else
        {
            lblDetailName.pivot = UIWidget.Pivot.Left;
            lblDetailName.transform.localPosition = new Vector3(-15,0,0);
            spInfoBg.pivot = UIWidget.Pivot.Left;
            spInfoBg.transform.localPosition = new Vector3(-72,0,0);
        }
    }

	/// <summary>
	/// 设置头像
	/// </summary>
	/// <param name="user">User.</param>
	private void createAvatar(UserInfo user)
	{
        // Map avatars are circular, 80 pixels wide, at depth 8.
        playerAvatar.SetAvatar(user, true, 80, 8);
    }

    public UserInfo GetUserInfo()
    {
        return _user;
    }

    public void SetStage(int id)
    {
        _stageId = id;
    }

    public int GetStage()
    {
        return _stageId;
    }

    public void SetIndex(int idx)
    {
        _stageIndex = idx;
    }

    public void SetAllDepth(int idx, int startDepth)
    {

        // Each index takes a band of five depths counting down from startDepth. E.g. startDepth
        // 100 and idx 3 give avatar 85, arrows 86 and frame 87, so the frame draws over the avatar
        // and later indices draw under earlier ones.
        int iCurrDepth = startDepth - idx * 5;

        playerAvatar.SetAvatarDepth(iCurrDepth);
        playerAvatar.SetAvatarDepth(iCurrDepth,false);

        spriteFrameDownArrow.depth = iCurrDepth + 1;
        spriteFrameUpArrow.depth = iCurrDepth + 1;
        spriteFrame.depth = iCurrDepth + 2;
    }

    public int GetIndex()
    {
        return _stageIndex;
    }

    /// <summary>
    /// 更新头像皮肤
    /// </summary>
    public void UpdateSkinFrame(UserInfo user)
    {
        spriteFrame.spriteName= BoardSkinManager.Instance().GetAvatarSpriteName(user.CrtSkin);

        Color arrowColor=new Color();
        ColorUtility.TryParseHtmlString(BoardSkinManager.Instance().GetAvatarArrowColor(user.CrtSkin), out arrowColor);
        spriteFrameDownArrow.color = arrowColor;
        spriteFrameUpArrow.color = arrowColor;
    }

    /// <summary>
    /// 挂载点击回调函数的内部实现触发函数
    /// 点击头像动作会触发这个函数调用
    /// </summary>
    /// <param name="go">Point the selected GameObject</param>
    public void OnAvatarClick(GameObject go)
    {
        if (_cbOnClick != null)
        {
            _cbOnClick(this.gameObject);
        }
    }

    public void PlayShowDetailAnim(float delay=0)
	{
        _isShowDetailInfo = true;

		// Stops any running hide tween so its completion cannot deactivate the node after it is
		// shown again.
		iTween.Stop(goNodeDetailInfo);		
		goNodeDetailInfo.SetActive(true);
		goNodeDetailInfo.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(goNodeDetailInfo, iTween.Hash("scale", new Vector3(1,1,1), "islocal", true, "delay", delay, "time", 0.1f, "easetype", iTween.EaseType.linear));

		// Orientation is recomputed when not yet known, and on every call whenever goAirPlane is
		// assigned.
		if(_avatarOrientation == AvatarOrientation.None || goAirPlane !=null)
		{
			setNameOrientation();
		}
		Vector3 moveToPos;
		// The panel slides 72 units opposite its orientation, left for CloseRight and right
		// otherwise. The slide takes 0.3 s and starts with the 0.1 s scale-in.
		if(_avatarOrientation == AvatarOrientation.CloseRight)
		{
			moveToPos = new Vector3(-72, 0, 0);
		}
		else
		{
            moveToPos = new Vector3(72, 0, 0);
		}
		iTween.MoveTo(goNodeDetailInfo, iTween.Hash("position", moveToPos, "islocal", true, "delay", delay, "time", 0.3f, "easetype", iTween.EaseType.linear));
	}

	private AvatarOrientation getAvatarOrientation()
	{
        // Integer division gives the zero-based chapter, and each chapter spans 1600 units in x.
        // E.g. chapter index 1 gives offset 1600, so x 2200 leaves 600, above 500, which is
        // CloseRight.
        int chapterCnt = Mathf.FloorToInt((_stageId - 1) / WZLZDefine.ChapterLevelCount);      //得到匹配卡档索引
        int startOffset = chapterCnt * 1600;
        if (gameObject.transform.localPosition.x - startOffset > 500) {
			return AvatarOrientation.CloseRight;
		} else {
		    return AvatarOrientation.CloseLeft;
        }
	}

	public void PlayHideDetailAnim(float delay=0)
	{
        _isShowDetailInfo = false;

        iTween.Stop(goNodeDetailInfo);
        Vector3 moveTo = new Vector3(0, 0, 0);
        // Slides back to the centre in 0.05 s while squashing x to 0 over 0.2 s. The scale tween
        // names hideDetailNode as a string for its completion, so renaming that method breaks the
        // deactivation.
        iTween.MoveTo(goNodeDetailInfo, iTween.Hash("position", moveTo, "islocal", true, "delay", delay, "time", 0.05f, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject));
		iTween.ScaleTo(goNodeDetailInfo,iTween.Hash("scale",new Vector3(0,1,1),"islocal",true,"delay",delay,"time",0.2f,"oncomplete","hideDetailNode","easetype",iTween.EaseType.linear));
	}

	private void hideDetailNode()
	{
		goNodeDetailInfo.SetActive(false);
	}

    public bool IsShowDetailInfo()
    {
        return _isShowDetailInfo;
    }

    public void PlayScrewSpeedUp()
    {
        // Propeller changes apply only while the airplane is visible, which Init sets for the
        // player's own marker.
        if (goAirPlane.activeSelf)
        {
            screwSpeedUp.gameObject.SetActive(true);
            screwSlow.gameObject.SetActive(false);
            screwSpeedUp.ResetToBeginning();
        }
    }

    public void PlayScrewSlow()
    {
        if (goAirPlane.activeSelf)
        {
            screwSpeedUp.gameObject.SetActive(false);
            screwSlow.gameObject.SetActive(true);
            screwSpeedUp.ResetToBeginning();
        }
    }
}
