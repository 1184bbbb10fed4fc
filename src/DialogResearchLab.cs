/*
 * Runs the research lab dialog. Show builds one ResearchLabItem row per model in the shared
 * ResearchLabManager and fills in the gem counters. Each row sends research, skip, finish and info
 * taps back here through callbacks. The first three call the manager: on success the rows are
 * rebuilt, and on failure an alert opens with the manager's title and text. Skip and finish also
 * open a reward panel for one unit of the tool. An info tap pops up a description that hides
 * itself after 1.5 seconds, or when the list is dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class DialogResearchLab : TTPDialogBase {

	public GameObject goGrid;
	public GameObject goItemTemp;
	public UILabel lblResearchCapacity;

	public GameObject goNodeTemp;

	public UILabel lblGPiecesCount;
	public UILabel lblBPiecesCount;
	public UILabel lblRPiecesCount;
	public UILabel lblOPiecesCount;

	public UIScrollView scrollView;

	public GameObject nodeDesc;
	public UISprite spDetailsBg;
	public UILabel lblItemName;
	public UILabel lblItemDesc;

	private ResearchLabManager _riMng;

	#region Override Functions

	protected override void Awake ()
	{
		base.Awake ();
		_riMng = ResearchLabManager.SharedResearchLabItemManager();

		// Dragging the list hides any open info popup, so it does not stay at a spot the list has
		// scrolled away from.
		scrollView.onDragStarted = hideItemInfo;
	}

	#endregion

	public void Show(TTPTools.commonCallback cbClose = null)
	{
		doShowDialog();

		refresh(_riMng._lstResearchModels);
		refreshResource();

		// The close callback goes into the inherited hs field, after the content has been built.
		this.hs = cbClose;

		goNodeTemp.SetActive(false);
	}

	private void refresh(List<ResearchLabItemModel> lstResearchItem)
	{
		TTPTools.clearNode(goGrid);

		// Each refresh rebuilds every row from the model list. Rows are named with a 1-based
		// index, so the third model gives ItemInResearchLabTemp3.
		int index = 1;
		foreach(ResearchLabItemModel model in lstResearchItem)
		{
			GameObject go = NGUITools.AddChild(goGrid, goItemTemp);
			(go as GameObject).name = "ItemInResearchLabTemp" + index;

			ResearchLabItem item = go.GetComponent<ResearchLabItem>();
			item.Init(model);
			item.SetResearchClickCallback(cbOnResearchClick);
			item.SetSkipClickCallback(cbOnSkipClick);
			item.SetFinishClickCallback(cbOnFinishClick);
			item.SetShowInfoClickCallback(showToolsInfo);

			index++;
		}

		UIGrid grid = goGrid.GetComponent<UIGrid>();
		// Lays out the rows only after all of them have been added.
		grid.Reposition();
	}

	private void refreshResource()
	{
		WZLZDataManager wdMng = WZLZDataManager.Instance();

		uint gCount = wdMng.GetItemCount(WZLZGameItemType.GreenGem);
		uint bCount = wdMng.GetItemCount(WZLZGameItemType.BlueGem);
		// The R label shows the YellowGem count.
		uint rCount = wdMng.GetItemCount(WZLZGameItemType.YellowGem);
		uint oCount = wdMng.GetItemCount(WZLZGameItemType.OrangeGem);

		lblGPiecesCount.text = "x" + gCount;
		lblBPiecesCount.text = "x" + bCount;
		lblRPiecesCount.text = "x" + rCount;
		lblOPiecesCount.text = "x" + oCount;
	}

	private void cbOnResearchClick(int toolsID)
	{
		// Costs are deducted and the timer started only when every cost is covered. Success
		// changes both the rows and the gem counts, so both are refreshed.
		DataLogicResult result = _riMng.TryStartResearchItem(toolsID);
		
		if(result.isSuccess == true)
		{
			refresh(_riMng._lstResearchModels);
			refreshResource();

			//打造道具完成成就
			if(AchievementManager.Instance().CheckTypeInConfig(44))
			{
				// Progress is added only when achievement type 44 exists in the config, and it is
				// saved right away.
				AchievementManager.Instance().AddBuildToolsProgress(1);
				WZLZDataManager.Instance().SaveAchievementsData();
			}
		}
		else
		{
			// The alert is parented to this dialog's parent, so it sits alongside the dialog
			// rather than inside it.
			GameObject go1 = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert alertDialog = go1.GetComponent<DialogAlert>();
			string text1 = result.messageTitle;
			string text2 = result.messageText;
			alertDialog.Show(text1, text2, null, null, false);
		}
	}

	private void cbOnSkipClick(int toolsID)
	{
		// Skipping charges gold for the remaining time and then finishes the research at once.
		// Only the rows are rebuilt here, because the gem counters are not what skipping spends.
		DataLogicResult result = _riMng.TrySkipResearchItem(toolsID);
		
		if(result.isSuccess == true)
		{
			refresh(_riMng._lstResearchModels);
			showReward(toolsID);
		}
		else
		{
			GameObject go1 = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert alertDialog = go1.GetComponent<DialogAlert>();
			string text1 = result.messageTitle;
			string text2 = result.messageText;
			alertDialog.Show(text1, text2, null, null, false);
		}
	}

	private void cbOnFinishClick(int toolsID)
	{
		// Finishing removes the saved record and grants the tool. The rows are rebuilt so each
		// entry draws from its model's current state.
		DataLogicResult result = _riMng.FinishResearchItem(toolsID);
		
		if(result.isSuccess == true)
		{
			refresh(_riMng._lstResearchModels);
			showReward(toolsID);
		}
		else
		{
			GameObject go1 = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert alertDialog = go1.GetComponent<DialogAlert>();
			string text1 = result.messageTitle;
			string text2 = result.messageText;
			alertDialog.Show(text1, text2, null, null, false);
		}
	}

	private void showReward(int toolsID)
	{
		GameObject goPanel = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
		DialogRewardPanel panel = goPanel.GetComponent<DialogRewardPanel>();

		WZLZRewardItemData item = new WZLZRewardItemData();
		// The tool ID doubles as an item type value, so it is cast straight to the reward type.
		// The count of one matches the single unit the manager adds.
		item._type = (WZLZGameItemType)toolsID;
		item._count = 1;
		
		List<WZLZRewardItemData> lstReward = new List<WZLZRewardItemData>();
		lstReward.Add(item);
		string rewardTile = LocalTextManager.SharedTextManager().GetText(197);

		panel.Show(lstReward, null, rewardTile);
	}

	/// <summary>
	/// CancelInvoke with no name drops every pending Invoke on this component. A second tap
	/// therefore restarts the 1.5 second hide timer, instead of an earlier timer closing the new
	/// popup.
	/// </summary>
	private void showToolsInfo(int toolsID, Vector3 pos)
	{
		//Init the infomation
		updateBuildingInfo((WZLZGameItemType)toolsID , pos);
		// Show the Info
		CancelInvoke();
		showItemInfo();
		// Hide after 1.5 Second
		Invoke("hideItemInfo", 1.5f);
	}

	private void updateBuildingInfo(WZLZGameItemType item, Vector3 pos)
	{
		WZLZGameItem configItem = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);
		lblItemName.text = LocalTextManager.SharedTextManager().GetItemName(configItem._type);
		lblItemDesc.text = LocalTextManager.SharedTextManager().GetItemDesc(configItem._type);

		// The popup is first placed at the tapped button's world position, then shifted by this
		// offset in its parent's local space: 105 to the right and 185 down.
		Vector3 offsetPos = new Vector3(105f, -185f, 0f);
		nodeDesc.transform.position = pos;
		nodeDesc.transform.localPosition += offsetPos;
	}

	private void showItemInfo()
	{
		// Starting from zero scale makes every show pop in over 0.2 seconds, even if the popup was
		// already visible.
		nodeDesc.transform.localScale = Vector3.zero;
		iTween.ScaleTo(nodeDesc,iTween.Hash("scale", Vector3.one, "time", 0.20f, "easetype", iTween.EaseType.easeOutCubic));
	}

	private void hideItemInfo()
	{
		iTween.ScaleTo(nodeDesc,iTween.Hash("scale",Vector3.zero,"time",0.15f,"easetype", iTween.EaseType.easeInCubic));
	}
}
