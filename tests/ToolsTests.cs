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

	// The other tools of the bar on stage 1 (red line (0..3,4) and (8,0), blue (6,6) and (7,2), green (2,7)):
	// the tool's button, then the board where it wants a tap; each uses up the one the player has.
	[Theory]
	[InlineData(GameToolBase.ToolType.Wand)]
	[InlineData(GameToolBase.ToolType.BigBang)]
	[InlineData(GameToolBase.ToolType.ChangePlace)]
	[InlineData(GameToolBase.ToolType.TimeMachine)]
	[InlineData(GameToolBase.ToolType.Stopper)]
	public void ToolOfTheBarDoesItsEffectOnTheBoardAndCountsDown(GameToolBase.ToolType type)
	{
		GuestToMap();
		Data.AddTool(type, 1);
		StartStage(1);
		Board board = Game.GetLogic()._board;
		GameToolBase tool = Array.Find(Game.gridNodeItem.GetComponentsInChildren<GameToolBase>(), t => t.itemtype == type);
		if (type == GameToolBase.ToolType.TimeMachine)
		{
			Move(0, 4, 0, 5);
			Assert.Equal(11, board._lstBalls.Count);
		}

		Tap(tool.gameObject);
		TapSprite(type == GameToolBase.ToolType.ChangePlace || type == GameToolBase.ToolType.Wand ? PieceAt(6, 6) : CellAt(4, 6));
		if (type == GameToolBase.ToolType.ChangePlace)
		{
			TapSprite(PieceAt(2, 7));
			// Taps stay blocked until the swap has run.
			Assert.True(Game.goCollider.activeSelf);
		}
		Engine.Run(3f);
		RunUntil(() => !Game.goCollider.activeSelf, 5f);
		Assert.Equal(0, Data.GetToolNum(type));
		Assert.Equal("0", tool.labelCount.text);

		switch (type)
		{
		case GameToolBase.ToolType.Wand:
			// Every ball of the tapped one's colour.
			Assert.Null(board.GetBallTile(6, 6));
			Assert.Null(board.GetBallTile(7, 2));
			Assert.Null(PieceAt(7, 2));
			Assert.Equal(6, board._lstBalls.Count);
			break;
		case GameToolBase.ToolType.BigBang:
			// Three balls anywhere (no tool brings new balls).
			Assert.Equal(5, board._lstBalls.Count);
			Assert.Equal(5, Array.FindAll(Game.goNodeBall.GetComponentsInChildren<SpriteBall>(), b => !b.IsDestory()).Length);
			break;
		case GameToolBase.ToolType.ChangePlace:
			Assert.Equal(BallColor.Green, board.GetBallTile(6, 6).GetColor());
			Assert.Equal(BallColor.Blue, board.GetBallTile(2, 7).GetColor());
			Assert.Equal(BallColor.Green, PieceAt(6, 6).GetComponent<SpriteBall>().GetBall().GetColor());
			break;
		case GameToolBase.ToolType.TimeMachine:
			// The move and the balls it brought are undone.
			Assert.Equal(8, board._lstBalls.Count);
			Assert.NotNull(board.GetBallTile(0, 4));
			Assert.NotNull(PieceAt(0, 4));
			Assert.Null(PieceAt(0, 5));
			break;
		case GameToolBase.ToolType.Stopper:
			// The next move that clears nothing brings no new balls.
			Move(8, 0, 8, 1);
			Assert.Equal(8, board._lstBalls.Count);
			Assert.False(Game.GetStopperBlock());
			break;
		}
	}

	[Fact]
	public void SkillBoughtWithGemsBreaksTheTappedBallAndEmptiesTheCharge()
	{
		GuestToMap();
		WinFirstStages(2);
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

		// A blast over a shielded wall takes only the shield: the one-level wall on (1,1) stays, on
		// the board and on screen.
		Data.AddGem((uint)WZLZDefine.FillSkillGemPrice);
		skill.goCollider.SendMessage("OnPress", true);
		Engine.Run(0.5f);
		GameObject.Find("prefabDialogFillSkill(Clone)").GetComponent<DialogFillSkill>().btnOkClick(null);
		Engine.Run(0.5f);
		skill.goCollider.SendMessage("OnPress", true);
		TapSprite(CellAt(1, 2));
		Engine.Run(3f);
		Assert.Equal(WallEquipType.Empty, Game.GetLogic()._board.GetWallTile(1, 1).GetWallEquip());
		SpriteWall wall = Array.Find(Game.goNodeWall.GetComponentsInChildren<SpriteWall>(), w => w.GetTile().IsCoordEqualTo(new TileBase(1, 1)));
		Assert.True(wall.goSprite.activeSelf);
		Assert.False(wall.goSpriteShield.activeSelf);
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
		Assert.False(menu.toggleOptionOnClick.value);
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

	[Fact]
	public void MenuSkinListPutsTheChosenSkinOnTheBoard()
	{
		GuestToMap();
		WinFirstStages(2);
		Data.AddGameItem(WZLZGameItemType.RainbowSkin, 1);
		StartStage(3);
		UISprite cell = CellAt(2, 1).GetComponent<SpriteTile>().goSprite.GetComponent<UISprite>();
		Assert.NotEqual("BoardTile1", cell.spriteName);

		InGameMenu menu = Game.transform.Find("InGameMenu").GetComponent<InGameMenu>();
		menu.Show();
		menu.OnBtnSkinClick();
		Engine.Run(0.5f);
		Assert.False(menu.gameObject.activeSelf);
		DialogWareHouse skins = GameObject.Find(Panel + "/GameScene/prefabDialogSkin(Clone)").GetComponent<DialogWareHouse>();
		Tap(Panel + "/GameScene/prefabDialogSkin(Clone)/goGrid/Item_91/goCollider");
		skins.UseItem();
		Engine.Run(0.5f);

		// The pink skin: two tiles alternating, from its atlas.
		Assert.Equal(1, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Assert.Equal("BoardTile1", cell.spriteName);
		Assert.Equal("BoardTile2", CellAt(3, 1).GetComponent<SpriteTile>().goSprite.GetComponent<UISprite>().spriteName);
		Assert.Same(WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinPink.GetComponent<UIAtlas>(), cell.atlas);
	}
}
