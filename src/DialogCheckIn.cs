/*
 * Runs a daily check-in dialog. Show wires the buttons and asks the server for sign info;
 * GetSignInfoDone stores the first-month flag, today's status, the month's day count and the
 * signed count, then showUI builds one grid item per day config and places the player avatar over
 * the next day to sign. Check-in and make-up signing each send a server request behind a waiting
 * overlay. On success they raise _totalSignNum, mark that day's item, grant its rewards through a
 * reward panel, and re-request sign info without a callback. getTotalLeaveDay decides whether
 * make-up signing is offered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;

/// <summary>
/// 签到对话框
/// </summary>
public class DialogCheckIn : TTPDialogBase {

    /// <summary>
    /// 等待的加载图标
    /// </summary>
    public GameObject goWaitingIcon;

    /// <summary>
    /// 等待的加载图标碰撞效果
    /// </summary>
    public GameObject goWaitingCollider;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject btnClose2;

    /// <summary>
    /// 元素预制件
    /// </summary>
    public GameObject prefabItem;

    /// <summary>
    /// 元素节点
    /// </summary>
    public GameObject nodeGrid;

    /// <summary>
    /// 领取奖励按钮
    /// </summary>
    public GameObject btnGetReward;

    /// <summary>
    /// 已领取奖励按钮
    /// </summary>
    public GameObject btnRewardDone;

    /// <summary>
    /// 补签按钮
    /// </summary>
    public GameObject btnReplenishment;

    /// <summary>
    /// 头像节点
    /// </summary>
    public GameObject nodeAvatar;

    /// <summary>
    /// 钻石个数
    /// </summary>
    public UILabel lblPrice;

    /// <summary>
    /// 预览面板里的奖励节点
    /// </summary>
    public GameObject nodeRewardGrid;

    /// <summary>
    /// 预览面板里的签到奖励物品预制件
    /// </summary>
    public GameObject prefabRewardInSignItem;

    /// <summary>
    /// 预览面板的背景条
    /// </summary>
    public UISprite spSignRewardBg;

    /// <summary>
    /// 预览面板节点
    /// </summary>
    public GameObject nodeDetalPanel;

    /// <summary>
    /// 隐藏预览面板按钮
    /// </summary>
    public GameObject btnHideDetal;

    /// <summary>
    /// 补签天数说明
    /// </summary>
    public UILabel lblReplenishDay;

    /// <summary>
    /// 清除天数说明
    /// </summary>
    public UILabel lblClearDay;

    /// <summary>
    /// 补签价格
    /// </summary>
    private int _price;

    /// <summary>
    /// 签到每天的信息
    /// </summary>
    private List<CheckInItemConfig> _lstCheckInConfig;

    /// <summary>
    /// 签到物品的UI
    /// </summary>
    private List<GameObject> _lstItem;

    /// <summary>
    /// Avatar instance created by addAvatar and later tweened by moveAvatarToNewPos.
    /// </summary>
    private GameObject _goAvatar;

    /// <summary>
    /// 是否是第一个月,还没到第二个月也算第一个月
    /// </summary>
    private bool _isFirstMonth = true;

    /// <summary>
    /// 今天是否已经签到
    /// </summary>
    private bool _isCheckInToday = true;
  
    /// <summary>
    /// 本月签到总天数
    /// </summary>
    private int _allCheckInDay ;

    /// <summary>
    /// 当前已经签到天数
    /// </summary>
    private int _totalSignNum;

    /// <summary>
    /// HUD handed to Show; after a successful check-in its check-in marker is switched off, and it
    /// may be null.
    /// </summary>
    private UIHudInfo _hudInfo;

    
	/// <summary>
	/// Handlers are wired at once, but the grid, labels and avatar stay empty until the sign-info
	/// reply reaches GetSignInfoDone.
	/// </summary>
	public void Show(UIHudInfo hudInfo) {
        _hudInfo = hudInfo;
        doShowDialog();
        UIEventListener.Get(btnGetReward).onClick = checkInClick;
        UIEventListener.Get(btnReplenishment).onClick = replenishmentClick;
        UIEventListener.Get(btnHideDetal).onClick = hideDetalClick;
        UIEventListener.Get(btnClose2).onClick =btnCloseClick;

        WZLZServer.SharedServer().GetSignInfo(GetSignInfoDone, null);

    }

    /// <summary>
    /// On failure the method returns and nothing is built, so the dialog keeps its default flags
    /// and an empty grid.
    /// </summary>
    private void GetSignInfoDone(SignResult result)
    {
      
        if (result.IsSuccess)
        {
            // A firstMonthSign of 30 or less selects the first-month configs; for example 12 gives
            // true and 31 gives false.
            if (result.firstMonthSign <= 30)
            {
                _isFirstMonth = true;
            }
            else
            {
                _isFirstMonth = false;
            }
            // Only a value of exactly 1 means today is signed; any other value counts as not
            // signed.
            if(result.todaySign == 1)
            {
                _isCheckInToday = true;
            }
            else
            {
                _isCheckInToday = false; 
            }
            _allCheckInDay = result.totalNum;
            _totalSignNum = result.signNum;
          
           showUI();
        }
        else
        {
            return;
        }

    }

    /// <summary>
    /// Button states, labels and the day list all derive from the four values GetSignInfoDone
    /// stored, so it must run after them.
    /// </summary>
    private void showUI()
    {

        btnGetReward.SetActive(!_isCheckInToday);
        btnRewardDone.SetActive(_isCheckInToday);
       
        // Shown as 31 minus the month's check-in days; for example 28 days gives 3.
        int clealLeaveDay = 31 - _allCheckInDay;
        lblClearDay.text = clealLeaveDay.ToString();
        lblReplenishDay.text = LocalTextManager.SharedTextManager().GetText(739, getTotalLeaveDay().ToString()); 

        setButtonLayout();

        _price = WZLZDefine.ReplenishmentPrice;
        lblPrice.text = _price.ToString();

        if (_isFirstMonth)
        {
            _lstCheckInConfig = WZLZConfigManager.sharedConfigManager().GetListFirstCheckInConfig();
        }
        else
        {
            _lstCheckInConfig = WZLZConfigManager.sharedConfigManager().GetListCheckInConfig();
        }

        // The avatar is placed 0.2 s later by Invoke; a CancelInvoke on this component before then
        // (from hideWaitingIcon or hideDetalClick) drops it.
        reflashItem(_lstCheckInConfig);
        Invoke("addAvatar", 0.2f);
    }

    private void setButtonLayout()
    {
        // The make-up button appears only while at least one past day can still be made up.
        if (getTotalLeaveDay() >= 1)
        {
            btnReplenishment.SetActive(true);
        }
        else
        {
            btnReplenishment.SetActive(false);
        }

    }

    /// <summary>
    /// Rebuilds _lstItem so its indexes match the config list; setCheckIn and the avatar code rely
    /// on that match.
    /// </summary>
    private void reflashItem(List<CheckInItemConfig> lstCheckInConfig)
    {
        NorvaLin.TTPTools.clearNode(nodeGrid);
        _lstItem = new List<GameObject>();
        int index = 0;
        foreach(CheckInItemConfig config in lstCheckInConfig)
        {
            GameObject goItem = NGUITools.AddChild(nodeGrid,prefabItem);

            UiItemInSign item = goItem.GetComponent<UiItemInSign>();
            // An item counts as signed when its 1-based day is within the signed count; with
            // _totalSignNum 3, items 0, 1 and 2 are signed.
            bool currentIsCheckIn = (index + 1) <= _totalSignNum;
            item.Show(config, itemClick, currentIsCheckIn);
            goItem.name = "ItemInSign" + index;
            _lstItem.Add(goItem);
            index++;
        }
        nodeGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 添加头顶上的Avatar
    /// </summary>
    private void addAvatar()
    {
        // The start is the last signed item. If today is not signed yet, it moves one step to the
        // item for today; for example 3 signed and today open gives index 3, while today signed
        // gives index 2.
        int currentIndex = _totalSignNum - 1;
        if ((!_isCheckInToday) &&(_lstItem.Count > currentIndex))
        {
            currentIndex++;
        }
        // No avatar is created when the index is past the last item, such as when every listed day
        // is signed.
        if(_lstItem.Count  > currentIndex)
        {
            NorvaLin.TTPTools.clearNode(nodeAvatar);
            UserInfo info = WZLZDataManager.Instance().AccountData.GetUserInfo();
            GameObject goPlayerAvatar = NGUITools.AddChild(nodeAvatar, WZLZSpriteFactory.sharedPrefabManager().prefabPlayerAvatar);
            PlayerAvatarInfo avatarInfo = goPlayerAvatar.GetComponent<PlayerAvatarInfo>();
            avatarInfo.Init(info,null);

           
            // Copies the item's world position, then shifts it 30 units down in the avatar's local
            // space.
            goPlayerAvatar.transform.position = _lstItem[currentIndex].transform.position;
            goPlayerAvatar.transform.localPosition += new Vector3(0, -30f, 0);
         

            _goAvatar = goPlayerAvatar;
        }
    }

    /// <summary>
    /// 元素的点击事件
    /// </summary>
    /// <param name="item"></param>
    private void itemClick(UiItemInSign item)
    {
        showDetal(item);
    }



    /// <summary>
    /// 预览
    /// </summary>
    /// <param name="target"></param>
    private void showDetal(UiItemInSign target)
    {

        // Fills the preview panel with the clicked day's rewards, sizes its background, pops it in
        // at the item and schedules its own hide.
        List<WZLZRewardItemData> lstRewardData = getRewardDataList(target._config);

        NorvaLin.TTPTools.clearNode(nodeRewardGrid);
        foreach(WZLZRewardItemData data in lstRewardData)
        {
            GameObject goRewardItem = NGUITools.AddChild(nodeRewardGrid, prefabRewardInSignItem);
            
            ItemInWareHouse ware = goRewardItem.GetComponent<ItemInWareHouse>();
            ware.Init(data._type, null, data._count, false,false,true);
            // Places the icon left of the count label by half the label width plus 20; a label at
            // x 40 with width 60 puts the icon at -10.
            int newSprItemX = (int)ware.lblItemNum.transform.localPosition.x - ware.lblItemNum.width / 2 - 20;
            ware.sprtItem.transform.localPosition = new Vector3(newSprItemX, ware.sprtItem.transform.localPosition.y, 0);
            goRewardItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.0f);
        }
        UIGrid grid = nodeRewardGrid.GetComponent<UIGrid>();
        grid.Reposition();
        // Background grows 65 units per reward on a 70 base; three rewards give 265.
        spSignRewardBg.height = lstRewardData.Count * 65 + 70;
        nodeDetalPanel.transform.position = target.transform.position;
        // Stops any running scale tween so a new click restarts the pop-in instead of fighting a
        // hide.
        iTween.Stop(nodeDetalPanel);
        
        iTween.ScaleTo(nodeDetalPanel, Vector3.one, 0.27f);
        // Auto-hides after 1.8 s; Invoke by name reaches the parameterless overload below.
        base.Invoke("hideDetalClick", 1.8f);
    }

    /// <summary>
    /// 隐藏预览
    /// </summary>
    private void hideDetalClick()
    {
        // Parameterless form so the timed Invoke("hideDetalClick") can call it.
        hideDetalClick(null);
    }

    /// <summary>
    /// 隐藏预览
    /// </summary>
    /// <param name="go"></param>
    private void hideDetalClick(GameObject go)
    {
        // CancelInvoke with no arguments cancels every pending Invoke on this component, including
        // a pending addAvatar or showWaitingIcon, not only the timed hide.
        base.CancelInvoke();
        iTween.Stop(nodeDetalPanel);
        iTween.ScaleTo(nodeDetalPanel, Vector3.zero, 0.22f);
    }


    /// <summary>
    /// 签到
    /// </summary>
    /// <param name="go"></param>
    private void checkInClick(GameObject go)
    {
        // A second tap after signing today does nothing.
        if (_isCheckInToday)
        {
            return;
        }
      
        checkInOk();
    }

    private void checkInOk()
    {
        // The flag and buttons switch before the server replies, and signDaysDone leaves them this
        // way whatever the result.
        _isCheckInToday = true;
        btnGetReward.SetActive(!_isCheckInToday);
        btnRewardDone.SetActive(_isCheckInToday);
        WZLZServer.SharedServer().SignDays(signDaysDone, null);
        showWaiting();
    }

    /// <summary>
    /// On success the new day is the item at the raised count minus one; for example 4 signed
    /// becomes 5 and item 4 is rewarded.
    /// </summary>
    private void signDaysDone(IRestfulResult result)
    {
        hideWaitingIcon();
        if (!result.IsSuccess)
        {
            return;
        }
        _totalSignNum++;
        
         int index = _totalSignNum - 1;
         setCheckIn(index, null);
         if (_hudInfo != null)
         {
             _hudInfo.ShowCheckInSign(false);
         }
        // The refresh has no callback, so local state here is not updated from it.
        WZLZServer.SharedServer().GetSignInfo(null, null);
    }

    /// <summary>
    /// Marks the item at currentIndex as signed, adds its rewards to the inventory and opens a
    /// reward panel under this dialog's parent. cbClose is passed to the panel. Out-of-range
    /// indexes return early, and an index past the configs marks the item without any reward.
    /// </summary>
    private void setCheckIn(int currentIndex, NorvaLin.TTPTools.commonCallback cbClose)
    {
        if (_lstItem.Count <= currentIndex)
        {
            return;
        }
        GameObject goItem = _lstItem[currentIndex];
        UiItemInSign item = goItem.GetComponent<UiItemInSign>();
        item.SetCheckIn();
        if (_lstCheckInConfig.Count <= currentIndex)
        {
            return;
        }
        CheckInItemConfig config = _lstCheckInConfig[currentIndex];
        List<WZLZRewardItemData> lstRewardData = getRewardDataList(config);
        GameItemManager.SharedGameItemManager().AddReward(lstRewardData);

        GameObject goRewardPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(base.transform.parent.gameObject);
        DialogRewardPanel rewardPanel = goRewardPanel.GetComponent<DialogRewardPanel>();
        rewardPanel.Show(lstRewardData, cbClose, null);
    }

    /// <summary>
    /// Runs setCheckIn after a delay so the reward panel appears after the avatar tween has had
    /// time to play.
    /// </summary>
    IEnumerator delayCheckIn(float delay, int currentIndex, NorvaLin.TTPTools.commonCallback cbClose)
{
        yield return new WaitForSeconds(delay);
        setCheckIn(currentIndex, cbClose);
    }


    /// <summary>
    /// 签到奖励
    /// </summary>
    /// <param name="config"></param>
    /// <returns></returns>
    private List<WZLZRewardItemData> getRewardDataList(CheckInItemConfig config)
    {
        // Reads the six reward slots in order and stops at the first slot whose id or count is
        // zero, so later slots are ignored. For example (5,100), (0,x), (7,1) yields one reward.
        // Each id is cast to WZLZGameItemType.
        List<WZLZRewardItemData> lstRewardData = new List<WZLZRewardItemData>();
        if ((config.rewardID1 == 0) || (config.rewardCount1 == 0))
        {
            return lstRewardData;
        }

        WZLZRewardItemData rewardData = new WZLZRewardItemData();
        rewardData._type = (WZLZGameItemType)config.rewardID1;
       
        rewardData._count = config.rewardCount1;
        lstRewardData.Add(rewardData);

        if ((config.rewardID2 == 0) || (config.rewardCount2 == 0))
        {
            return lstRewardData;
        }

        WZLZRewardItemData rewardData2 = new WZLZRewardItemData();
        rewardData2._type = (WZLZGameItemType)config.rewardID2;

        rewardData2._count = config.rewardCount2;
        lstRewardData.Add(rewardData2);

        if ((config.rewardID3 == 0) || (config.rewardCount3 == 0))
        {
            return lstRewardData;
        }

        WZLZRewardItemData rewardData3 = new WZLZRewardItemData();
        rewardData3._type = (WZLZGameItemType)config.rewardID3;

        rewardData3._count = config.rewardCount3;
        lstRewardData.Add(rewardData3);

        if ((config.rewardID4 == 0) || (config.rewardCount4 == 0))
        {
            return lstRewardData;
        }

        WZLZRewardItemData rewardData4 = new WZLZRewardItemData();
        rewardData4._type = (WZLZGameItemType)config.rewardID4;

        rewardData4._count = config.rewardCount4;
        lstRewardData.Add(rewardData4);

        if ((config.rewardID5 == 0) || (config.rewardCount5 == 0))
        {
            return lstRewardData;
        }
        WZLZRewardItemData rewardData5 = new WZLZRewardItemData();
        rewardData5._type = (WZLZGameItemType)config.rewardID5;
        rewardData5._count = config.rewardCount5;
        lstRewardData.Add(rewardData5);

        if ((config.rewardID6 == 0) || (config.rewardCount6 == 0))
        {
            return lstRewardData;
        }

        WZLZRewardItemData rewardData6 = new WZLZRewardItemData();
        rewardData6._type = (WZLZGameItemType)config.rewardID6;
        rewardData6._count = config.rewardCount6;
        lstRewardData.Add(rewardData6);
        return lstRewardData;
    }
    

    /// <summary>
    /// 补签
    /// </summary>
    /// <param name="go"></param>
    private void replenishmentClick(GameObject go)
    {
        // No request is sent when there are no past days left to make up.
        if (getTotalLeaveDay() < 1)
        {
            return;
        }
        uint gem = WZLZDataManager.Instance().GetGem();
        // With too few gems, a gem-charge dialog opens with a jump to the shop, and no request is
        // sent.
        if (gem < _price)
        {
            // 没钻石
            GameObject goPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(base.transform.parent.gameObject);
            DialogNotEnoughGem panel = goPanel.GetComponent<DialogNotEnoughGem>();
            panel.Show(null, DialogNotEnoughGemJumpType.Shop);
            return;
        }
        WZLZServer.SharedServer().ResignInfo(ResignInfoDone, null);
        showWaiting(); 
    }

    /// <summary>
    /// Gems are deducted locally only after the server confirms, by the price read in showUI.
    /// </summary>
    private void ResignInfoDone(IRestfulResult result)
    {
        hideWaitingIcon();
        if (!result.IsSuccess)
        {
            return;
        }
        WZLZDataManager.Instance().ConsumeGem((uint)_price);
        _totalSignNum++;
       int index = _totalSignNum - 1;

        // If today is already signed, the avatar moves right away and the reward panel follows
        // 0.38 s later. If today is not signed, the panel opens first and moves the avatar when it
        // is closed.
        if (_isCheckInToday)
        {
            moveAvatarToNewPos();
            StartCoroutine(delayCheckIn(0.38f, index, null));
        }
        else
        {
             setCheckIn(index, moveAvatarToNewPos);
        }
        // Refreshes the make-up button and the remaining-days text from the raised count.
        setButtonLayout();
        lblReplenishDay.text = LocalTextManager.SharedTextManager().GetText(739, getTotalLeaveDay().ToString()); 
        Debug.LogError("GetSignInfoTest");
        WZLZServer.SharedServer().GetSignInfo(null, null);
    }

    /// <summary>
    /// Uses the same index rule as addAvatar, but tweens the existing avatar instead of creating
    /// one.
    /// </summary>
    private void moveAvatarToNewPos()
    {
        int currentIndex = _totalSignNum - 1;
        if ((!_isCheckInToday) && (_lstItem.Count > currentIndex))
        {
            currentIndex++;
        }
        if (_lstItem.Count > currentIndex)
        {


            // Converts the item's world position into the avatar parent's space, because the tween
            // below runs in local coordinates.
            Vector3 targetAvatarPos = _goAvatar.transform.parent.InverseTransformPoint(_lstItem[currentIndex].transform.position);
            targetAvatarPos = targetAvatarPos + new Vector3(0, -30f);

            iTween.Stop(_goAvatar);
			iTween.MoveTo(_goAvatar, iTween.Hash(
                "position", targetAvatarPos,
                "islocal", true,
                "time", 0.36f,
                "easetype", iTween.EaseType.easeOutQuad)
			);
        }
    }

    /// <summary>
    /// 获取限定的天数中还剩的签到天数
    /// </summary>
    /// <returns></returns>
    private int getTotalLeaveDay()
    {
        // Days left to make up are the month's days minus those signed, minus one more while today
        // is unsigned because today is taken by the normal check-in. For example, 20 days, 15
        // signed and today open gives 4, and gives 5 once today is signed.
        int leaveDayCount = _allCheckInDay - _totalSignNum;
        if (!_isCheckInToday)
        {
            leaveDayCount--;
        }
        return leaveDayCount;
    }

    private void showWaiting()
    {
        // The collider turns on at once; the spinning icon shows only if the reply takes longer
        // than 1 s.
        goWaitingCollider.SetActive(true);
        Invoke("showWaitingIcon", 1f);
    }

    private void showWaitingIcon()
    {
        goWaitingIcon.SetActive(true);
        goWaitingCollider.SetActive(true);
        // Spins the icon a full turn per second in a linear loop until hideWaitingIcon stops it.
        iTween.RotateAdd(goWaitingIcon, iTween.Hash(
            "amount", new Vector3(0, 0, -360),
            "time", 1f,
            "islocal", true,
            "loopType", iTween.LoopType.loop,
            "easetype", iTween.EaseType.linear)
        );
    }

    private void hideWaitingIcon()
    {
        // Cancels the pending showWaitingIcon; with no arguments it also cancels any other pending
        // Invoke, such as the preview auto-hide.
        CancelInvoke();
        iTween.Stop(goWaitingIcon);
        goWaitingIcon.SetActive(false);
        goWaitingCollider.SetActive(false);
    }
}
