using System;
using UnityEngine;
using Xunit;

// The bag (items, skins, fragments, boxes), the research lab and the achievements,
// from a guest on the map (OnMapTestBase).
public class BagLabAchievementTests : OnMapTestBase
{
	const string Bag = Map + "/prefabDialogWareHouse(Clone)";
	const string Lab = Map + "/prefabDialogResearchLab(Clone)";
	const string Hammer = Lab + "/goGrid/ItemInResearchLabTemp1";

	// Wins the next stages with three stars each, as the map's debug menu does.
	void WinStages(int count)
	{
		for (int i = 0; i < count; i++)
		{
			MapScreen.OnBtnAddLastStege();
		}
	}

	// The bag's use button (its prefab wires it to UseItem), then the frames of the refresh.
	static void Use(DialogWareHouse bag)
	{
		bag.UseItem();
		Engine.Run(0.5f);
	}

	[Fact]
	public void BagOpensAfterStageTwoAndUsesSkinsFragmentsAndBoxes()
	{
		OnMap();
		Tap(Hud + "/btnBag");
		Assert.Contains(WZLZDefine.OpenBag.ToString(), Dialog<DialogAlert>().lblBody.text);
		Assert.Null(GameObject.Find(Bag));

		WinStages(WZLZDefine.OpenBag);
		Data.AddGameItem(WZLZGameItemType.RainbowSkin, 1);
		Data.AddGameItem((WZLZGameItemType)20, 1);
		Data.AddGameItem((WZLZGameItemType)21, 1);
		Tap(Hud + "/btnBag");
		DialogWareHouse bag = Dialog<DialogWareHouse>();

		// The skin tab: previewed on the preview stage, then worn.
		Tap(Bag + "/goGrid/Item_91/goCollider");
		Assert.True(bag.btnPreview.activeSelf);
		bag.Preview();
		Assert.NotEmpty(Dialog<DialogPreviewStage>().nodeBoard.GetComponentsInChildren<WuZiLianZhu.SpriteTile>());
		Assert.Equal(0, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Tap(Bag + "/goGrid/Item_91/goCollider");
		Use(bag);
		Assert.Equal(1, Data.GetCrtSkin());
		Assert.Equal(1, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Assert.True(GameObject.Find(Bag + "/goGrid/Item_91/goEquip") != null);

		// The item tab: the fragment pack opens into all its fragments, the box into two of its three rewards.
		Tap(Bag + "/btnItemTag");
		Tap(Bag + "/goGrid/Item_20/goCollider");
		Use(bag);
		Assert.Equal(2u, Data.GetItemCount(WZLZGameItemType.GreenGem));
		Assert.Equal(1u, Data.GetItemCount(WZLZGameItemType.BlueGem));
		Assert.Equal(0u, Data.GetItemCount((WZLZGameItemType)20));
		Assert.Null(GameObject.Find(Bag + "/goGrid/Item_20"));
		uint gold = Data.GetGold(), gem = Data.GetGem();
		Tap(Bag + "/goGrid/Item_21/goCollider");
		Use(bag);
		Assert.Equal(0u, Data.GetItemCount((WZLZGameItemType)21));
		int opened = (Data.GetGold() == gold + 100 ? 1 : 0) + (Data.GetGem() == gem + 5 ? 1 : 0)
			+ (int)Data.GetItemCount(WZLZGameItemType.Bomb1);
		Assert.Equal(2, opened);
		Assert.Equal(2, Dialog<DialogRewardPanel>().goGrid.transform.childCount);
	}

	[Fact]
	public void LabOpensAfterStageThreeAndBuildsToolsForItsCosts()
	{
		OnMap();
		WinStages(WZLZDefine.OpenLab - 1);
		Tap(Hud + "/btnResearchItem");
		Assert.Contains(WZLZDefine.OpenLab.ToString(), Dialog<DialogAlert>().lblBody.text);
		Assert.Null(GameObject.Find(Lab));
		// The alert closes by itself.
		Engine.Run(1.5f);

		WinStages(1);
		Tap(Hud + "/btnResearchItem");
		ResearchLabManager lab = ResearchLabManager.SharedResearchLabItemManager();
		ResearchLabItemModel hammer = lab.GetModel((int)WZLZGameItemType.Bomb1);
		ResearchLabItem row = GameObject.Find(Hammer).GetComponent<ResearchLabItem>();

		// Too few green gems: an alert names the missing one and nothing starts.
		Tap(row.goBuild);
		Assert.Contains(LocalTextManager.SharedTextManager().GetItemName(WZLZGameItemType.GreenGem), Dialog<DialogAlert>().lblBody.text);
		Assert.Equal(WZLZResearchLabItemState.Idle, hammer.GetResearchItemState());

		// Paid for: the build runs (a build-tools achievement step), and gold skips the wait into the tool.
		Data.AddGameItem(WZLZGameItemType.GreenGem, 2);
		Tap(GameObject.Find(Hammer).GetComponent<ResearchLabItem>().goBuild);
		Assert.Equal(1u, Data.GetItemCount(WZLZGameItemType.GreenGem));
		Assert.Equal(WZLZResearchLabItemState.Work, hammer.GetResearchItemState());
		Assert.Equal(1, AchievementManager.Instance().GetAchievementProgress((int)AchievementID.BuildTools));
		Tap(GameObject.Find(Hammer).GetComponent<ResearchLabItem>().goDoneBtn);
		Assert.Equal(999u, Data.GetGold());
		Assert.Equal(1u, Data.GetItemCount(WZLZGameItemType.Bomb1));
		Assert.Equal(WZLZResearchLabItemState.Idle, hammer.GetResearchItemState());

		// A build whose time has passed (its start saved ten seconds back) is claimed for nothing.
		Tap(GameObject.Find(Hammer).GetComponent<ResearchLabItem>().goBuild);
		hammer.SetStartTime(DateTime.Now.AddSeconds(-hammer._itemConfig._researchTime).Ticks);
		Engine.RunFrame();
		Tap(GameObject.Find(Hammer).GetComponent<ResearchLabItem>().goGetRewardBtn);
		Assert.Equal(2u, Data.GetItemCount(WZLZGameItemType.Bomb1));
		Assert.Equal(999u, Data.GetGold());
	}

	[Fact]
	public void PlayAndSpendingRaiseAchievementsWhoseRewardRaisesTheLevel()
	{
		OnMap();
		StartAndQuitStageOne();
		Assert.Equal(5, AchievementManager.Instance().GetAchievementProgress((int)AchievementID.CostStamina));
		Data.ConsumeGem(10);
		Assert.Equal(10, AchievementManager.Instance().GetAchievementProgress((int)AchievementID.CostGem));
		DialogAchievemenInform inform = Dialog<DialogAchievemenInform>();
		Assert.EndsWith(" I", inform.lblTitle.text);
		Engine.Run(3f);
		Assert.True(inform == null, "the inform popup closes itself");

		Tap(Hud + "/btnAchievement");
		AchievementItem row = null;
		foreach (AchievementItem item in Dialog<DialogAchievement>().nodeAchievements.GetComponentsInChildren<AchievementItem>())
		{
			if (item.btnTakeReward.activeSelf)
			{
				Assert.Null(row);
				row = item;
			}
		}
		Tap(row.btnTakeReward);
		Assert.Equal(2, AchievementManager.Instance().GetAchievementLevel((int)AchievementID.CostGem));
		Assert.Equal(1100u, Data.GetGold());
		Assert.Equal(91u, Data.GetGem());
		Engine.Run(0.5f);
		Assert.True(Dialog<DialogAchievementComplete>().goNewBadge.activeSelf);
		Assert.Equal("10/20", row.barProgress.lblRemainNum.text);
		Assert.False(row.btnTakeReward.activeSelf);
		// Sharing it pays two gems.
		Tap(Dialog<DialogAchievementComplete>().btnOk.gameObject);
		Assert.Equal(93u, Data.GetGem());
	}
}
