/*
 * Shows one research entry and keeps it current. Init stores the model and draws it. Update polls
 * the model's state each frame, redraws when the state changes, and while research is running also
 * updates the countdown, skip price and progress bar. Drawing picks one layout: locked, working,
 * done, or idle with up to four cost entries. Button taps are forwarded with the tool ID to
 * callbacks set by the dialog; this class changes no game data itself.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class ResearchLabItem : MonoBehaviour {

	public UISprite spToolIcon;
	public UISprite spToolIcon2;
	public GameObject goShowDes;

	//Idle
	public GameObject goIdleBG;
	public GameObject goBuild;
	public UISprite spBuildBg;
	public GameObject goBuildSign;
	public UILabel lblCostTime;

	//InWork
	public GameObject goWorkBG;

	public UIResearchTextAnim researchingAnim;
	public TTPUIBarInLab bar;
	public UILabel lblRemainingTime;
	public GameObject goDoneBtn;

	//Done
	public UILabel lblDoneCostGem;
	public GameObject goDoneBG;
	public GameObject goGetRewardBtn;

	//More Info
	public GameObject goShowInfoBtn;

	//Cost Items Default
	public GameObject goGrid;
	public GameObject goCostItem;

	public GameObject goLockBG;
	public UILabel lblLockText;
	public UILabel lblMyToolsCount;



	private ResearchLabItemModel _item;
	/// <summary>
	/// The last state that was drawn. Update compares it with the model's current state to decide
	/// when to redraw.
	/// </summary>
	private WZLZResearchLabItemState _itemState;

	
	
	/// <summary>
	/// Set by the owning dialog. Each click handler checks its callback for null, so an unset
	/// callback makes that button do nothing.
	/// </summary>
	protected OnResearchClickDelegate cbResearchClick;
	protected OnSkipClickDelegate cbSkipClick;
	protected OnFinishClickDelegate cbFinishClick;
	protected OnShowInfoClickDelegate cbShowInfoClick;

	
	public void SetResearchClickCallback(OnResearchClickDelegate cb)
	{
		cbResearchClick = cb;
	}

	public void SetSkipClickCallback(OnSkipClickDelegate cb)
	{
		cbSkipClick = cb;
	}
	
	public void SetFinishClickCallback(OnFinishClickDelegate cb)
	{
		cbFinishClick = cb;
	}

	public void SetShowInfoClickCallback(OnShowInfoClickDelegate cb)
	{
		cbShowInfoClick = cb;
	}

	void Start()
	{
		// Each button's click is routed to a handler that forwards this entry's tool ID.
		UIEventListener.Get(goShowDes).onClick += onShowDesClick;
		UIEventListener.Get(goBuild).onClick += onBuildClick;
		UIEventListener.Get(goDoneBtn).onClick += onSkipBtnClick;
		UIEventListener.Get(goGetRewardBtn).onClick += onGetRewardBtnClick;
		UIEventListener.Get(goShowInfoBtn).onClick += onShowInfoBtnClick;
	}

	void Update()
	{
		if(_item == null)
			return;

		// GetResearchItemState also recomputes the model's remaining time, so the _remainTime read
		// below is up to date for this frame.
		WZLZResearchLabItemState state = _item.GetResearchItemState(); 
		// A change triggers a full redraw, for example when the timer reaches zero and Work turns
		// into Done.
		if(_itemState != state)
		{
			_itemState = state;
			show(_item);
		}

		if(state == WZLZResearchLabItemState.Work)
		{
			float leftTime = _item._remainTime;
			lblRemainingTime.text = UILogicTools.GetSecToTimeStr (leftTime);
			// The skip price is derived from the same remaining time, so the shown price drops as
			// the countdown runs.
			lblDoneCostGem.text = "x" + ResearchLabManager.SharedResearchLabItemManager().GetSkipGold(leftTime);
			this.bar.gameObject.SetActive(true);
			// Progress is the share of the full research time that has passed. With 600 seconds in
			// total and 150 left, 1 - 150/600 gives 0.75.
			float progress = 1 - leftTime / _item._itemConfig._researchTime;
			this.bar.setPercent(progress);
		}
	}

	public void Init(ResearchLabItemModel item)
	{
		// A null model is ignored, which leaves _item null, so Update returns at once.
		if(item != null)
		{
			_item = item;
			_itemState = _item.GetResearchItemState();
			show(_item);
		}
	}


	private void show(ResearchLabItemModel item)
	{
		WZLZGameItem configItem = WZLZConfigManager.sharedConfigManager ().GetGameItemConfig ((WZLZGameItemType)item._itemConfig._itemToolsID);
		spToolIcon.spriteName = configItem._spriteName;
		spToolIcon2.spriteName = configItem._spriteName;

		// Shared parts are reset first: the lock overlay is hidden and the animation stopped. Each
		// branch below then turns on only what its state needs.
		researchingAnim.ActiveAnim (false);
		this.researchingAnim._lblResearchText.text = LocalTextManager.SharedTextManager().GetText(97);
		this.goLockBG.SetActive(false);

		// toolitem count
		updateToolsCount((WZLZGameItemType)item._itemConfig._itemToolsID);

		// Lock means the unlock value is higher than the player's star count. That value is
		// inserted into the lock text.
		if(_itemState == WZLZResearchLabItemState.Lock)
		{
			this.goLockBG.SetActive(true);
			int needStageID = _item._itemConfig._unlockCondition;
			lblLockText.text = LocalTextManager.SharedTextManager().GetText(149, needStageID.ToString());

			goWorkBG.SetActive(false);
			goIdleBG.SetActive(false);
			goDoneBG.SetActive(false);
			goBuild.SetActive(false);
			goGetRewardBtn.SetActive(false);
			goDoneBtn.SetActive(false);
			goGrid.SetActive(false);

			this.bar.gameObject.SetActive(false);
		}
		else if(_itemState == WZLZResearchLabItemState.Work 
		   || _itemState == WZLZResearchLabItemState.Done)
		{
			//查看是否标记完成
			goIdleBG.SetActive(false);
			goBuild.SetActive(false);
			// Work shows the skip button, the animation and the progress bar. Done swaps them for
			// the reward button and writes text 99 into both the time label and the animation
			// label.
			if(_itemState == WZLZResearchLabItemState.Work)
			{
				goWorkBG.SetActive(true);
				goDoneBG.SetActive(false);
				goGetRewardBtn.SetActive(false);
				goDoneBtn.SetActive(true);
				this.researchingAnim.ActiveAnim(true);
				this.bar.gameObject.SetActive(true);
			}
			else
			{
				goWorkBG.SetActive(false);
				goDoneBG.SetActive(true);
				goDoneBtn.SetActive(false);
				goGetRewardBtn.SetActive(true);
				//2014/8/21 添加显示DONE
				lblRemainingTime.text = LocalTextManager.SharedTextManager().GetText (99);

				this.researchingAnim.GetComponent<UILabel>().text = LocalTextManager.SharedTextManager ().GetText(99);

				this.bar.gameObject.SetActive(false);

			}
			goGrid.SetActive(false);
		}
		else
		{
			// Any other state, including Idle, shows the build button and the cost list.
			goWorkBG.SetActive(false);
			goIdleBG.SetActive(true);
			goDoneBG.SetActive(false);
			goBuild.SetActive(true);
			goGetRewardBtn.SetActive(false);
			goDoneBtn.SetActive(false);
			goGrid.SetActive(true);

			// CheckLackItem returns 0 when no cost is short, so the build sign and normal sprite
			// appear only when every cost is covered. A grayed button still forwards taps, and the
			// manager then reports the shortage.
			if(ResearchLabManager.SharedResearchLabItemManager().CheckLackItem(item._itemConfig._itemToolsID) == 0)
			{
				goBuildSign.SetActive(true);
				spBuildBg.spriteName = "WideBtn";
			}
			else
			{
				goBuildSign.SetActive(false);
				spBuildBg.spriteName = "GrayButton_new";
			}

			lblCostTime.text = UILogicTools.GetSecToTimeStr(item._itemConfig._researchTime);

			// hide the TimeBar 
			this.bar.gameObject.SetActive(false);

			// cost item 
			TTPTools.clearNode(goGrid);

			// Up to four cost slots are drawn in order. A slot whose ID is 0 is skipped.
			if(item._itemConfig._costID1 != 0)
			{
				GameObject go = NGUITools.AddChild(goGrid, goCostItem);
				CostItemInResearchLabItem costItem = go.GetComponent<CostItemInResearchLabItem>();
				costItem.Init((WZLZGameItemType)item._itemConfig._costID1, item._itemConfig._costCount1);
			}

			if(item._itemConfig._costID2 != 0)
			{
				GameObject go = NGUITools.AddChild(goGrid, goCostItem);
				CostItemInResearchLabItem costItem = go.GetComponent<CostItemInResearchLabItem>();
				costItem.Init((WZLZGameItemType)item._itemConfig._costID2, item._itemConfig._costCount2);
			}

			if(item._itemConfig._costID3 != 0)
			{
				GameObject go = NGUITools.AddChild(goGrid, goCostItem);
				CostItemInResearchLabItem costItem = go.GetComponent<CostItemInResearchLabItem>();
				costItem.Init((WZLZGameItemType)item._itemConfig._costID3, item._itemConfig._costCount3);
			}

			if(item._itemConfig._costID4 != 0)
			{
				GameObject go = NGUITools.AddChild(goGrid, goCostItem);
				CostItemInResearchLabItem costItem = go.GetComponent<CostItemInResearchLabItem>();
				costItem.Init((WZLZGameItemType)item._itemConfig._costID4, item._itemConfig._costCount4);
			}

			// Positions the cost entries after they have all been added.
			UIGrid grid = goGrid.GetComponent<UIGrid>();
			grid.Reposition();
		}
	}

	/// <summary>
	/// 更新道具打造界面里道具数
	/// </summary>
	private void updateToolsCount(WZLZGameItemType type)
	{
		// Shows how many of this tool the player owns, with the count inserted into text 509.
		uint toolItemCount = WZLZDataManager.Instance().GetItemCount(type);
		lblMyToolsCount.text = LocalTextManager.SharedTextManager().GetText(509, toolItemCount.ToString());
	}


	#region 按键回调

	public void onShowDesClick(GameObject go)
	{
		
	}

	public void onBuildClick(GameObject go)
	{
		// The config's tool ID is the key the dialog and the manager use to find this entry again.
		if(this.cbResearchClick != null)
			this.cbResearchClick(_item._itemConfig._itemToolsID);
	}
	
	public void onSkipBtnClick(GameObject go)
	{
		if(this.cbSkipClick != null)
			this.cbSkipClick(_item._itemConfig._itemToolsID);
	}

	public void onGetRewardBtnClick(GameObject go)
	{
		if(this.cbFinishClick != null)
			this.cbFinishClick(_item._itemConfig._itemToolsID);
	}

	public void onShowInfoBtnClick(GameObject go)
	{
		if(this.cbShowInfoClick != null)
			this.cbShowInfoClick(_item._itemConfig._itemToolsID, go.transform.position);
	}

	#endregion

	private uint getSkipGem(float time)
	{
		uint gemCount = (uint)(time*0.02f)+1;

		return gemCount;
	}
}
