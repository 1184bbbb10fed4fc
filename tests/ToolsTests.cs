using System;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The tools bar, the skill and the in-game menu of the game screen, through their taps.
public class ToolsTests : GameScreenTestBase
{
	static GameToolBase Tool<T>() where T : GameToolBase
	{
		return Game.gridNodeItem.GetComponentInChildren<T>();
	}

	[Fact]
	public void HammerBreaksTheTappedBallAndCountsDownThenNoneLeftOffersToBuy()
	{
		GuestToMap();
		Data.AddTool(GameToolBase.ToolType.Hammer, 1);
		StartStage(1);
		GameToolBase hammer = Tool<SpriteHammer>();
		Assert.Equal("1", hammer.labelCount.text);

		Tap(hammer.gameObject);
		TapSprite(PieceAt(2, 7));
		Engine.Run(3f);
		Assert.Null(PieceAt(2, 7));
		Assert.Null(Game.GetLogic()._board.GetBallTile(2, 7));
		Assert.Equal(0, Data.GetToolNum(GameToolBase.ToolType.Hammer));
		Assert.Equal("0", hammer.labelCount.text);
		Assert.Null(GameObject.Find("prefabDialogAddTools(Clone)"));

		// With none left, the tap offers the tool for gems and nothing is selected.
		Tap(hammer.gameObject);
		Engine.Run(0.5f);
		Assert.NotNull(GameObject.Find("prefabDialogAddTools(Clone)"));
		Assert.False(hammer.IsSelected());
	}

	[Fact]
	public void SkillBoughtWithGemsBreaksTheTappedBallAndEmptiesTheCharge()
	{
		GuestToMap();
		WinStage(1, 8, 0);
		WinStage(2, 8, 8);
		StartStage(3);
		WZLZGameSkillController skill = Game._gameSkill;
		Assert.False(skill.SkillIsFill());
		uint gems = Data.GetGem();

		skill.goCollider.SendMessage("OnPress", true);
		Engine.Run(0.5f);
		GameObject.Find("prefabDialogFillSkill(Clone)").GetComponent<DialogFillSkill>().btnOkClick(null);
		Engine.Run(0.5f);
		Assert.True(skill.SkillIsFill());
		Assert.Equal(gems - (uint)WZLZDefine.FillSkillGemPrice, Data.GetGem());

		skill.goCollider.SendMessage("OnPress", true);
		TapSprite(PieceAt(0, 4));
		Engine.Run(3f);
		Assert.Null(Game.GetLogic()._board.GetBallTile(0, 4));
		Assert.False(skill.SkillIsFill());
	}

	[Fact]
	public void MenuChangesTheOperationTypeRestartsAndQuits()
	{
		GuestToMap();
		StartStage(1);
		InGameMenu menu = Game.transform.Find("InGameMenu").GetComponent<InGameMenu>();
		Tap(Panel + "/GameScene/btnMenu");
		Assert.True(menu.gameObject.activeSelf);
		Assert.True(menu.toggleOptionOnClick.value);

		// Double click: a tap on the cell only marks it, the second tap moves.
		Tap(menu.toggleOptionDoubleCheck.gameObject);
		Tap(menu.toggleOptionOnClick.gameObject);
		Assert.Equal(WZLZGameOperationType.DoubleClick, Data.OptionData.GetOperationType());
		menu.OnBtnResumeClick();
		Engine.Run(1f);
		GameObject mover = PieceAt(8, 0);
		TapSprite(mover);
		TapSprite(CellAt(8, 1));
		Engine.Run(1f);
		Assert.Same(mover, PieceAt(8, 0));
		TapSprite(CellAt(8, 1));
		Engine.Run(3f);
		Assert.Same(mover, PieceAt(8, 1));

		// Restart: back through the map to this stage's start dialog.
		menu.Show();
		menu.OnBtnResetClick();
		RunUntil(() => GameObject.Find("prefabDialogStageStart(Clone)") != null, 8f);
		Assert.Equal("第1关", GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().lblStage.text);

		// Quit: the map, with no record.
		Tap(GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().btnOk.gameObject);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene && !Game.goCollider.activeSelf, 10f);
		menu.Show();
		menu.OnBtnEndClick();
		Engine.Run(3f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
		Assert.Null(Data.GetStageRecord(1));
		Assert.Equal(20u, Data.GetStamina());
	}
}
