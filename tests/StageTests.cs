using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The game screen as the player reaches it: from the map's stage icon through the stage-start dialog to
// the board, and taps on the board's sprites as NGUI sends them.
public abstract class GameScreenTestBase : GameTestBase
{
	// From the map: the stage icon, then OK on the stage-start dialog, until the board takes input.
	protected static void StartStage(int stageId)
	{
		Tap(Chapter1 + "ItemLevel" + stageId);
		Engine.Run(1f);
		Tap(GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().btnOk.gameObject);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene && !Game.goCollider.activeSelf, 10f);
	}

	// The sprite on a cell: a ball (or bomb) of the ball layer, else the board tile.
	protected static GameObject PieceAt(int x, int y)
	{
		foreach (Transform child in Game.goNodeBall.transform)
		{
			SpriteTile sprite = child.GetComponent<SpriteTile>();
			if (child.gameObject.activeSelf && sprite.GetTile() != null && sprite.GetTile().GetX() == x && sprite.GetTile().GetY() == y)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	protected static GameObject CellAt(int x, int y)
	{
		return Game.GetBoardTileSpriteByTile(new TileBase(x, y));
	}

	// Taps a sprite where the player touches it: its collider.
	protected static void TapSprite(GameObject sprite)
	{
		Tap(sprite.transform.Find("goCollider").gameObject);
	}

	// One move with taps (one-click operation): the piece, then the cell; runs until the board takes
	// input again or the game has ended.
	protected static void Move(int fromX, int fromY, int toX, int toY)
	{
		TapSprite(PieceAt(fromX, fromY));
		TapSprite(CellAt(toX, toY));
		RunUntil(() => !Game.goCollider.activeSelf || Game.GetLogic().getGameStatus() != WZLZGameStatus.InProgress, 10f);
		Engine.Run(0.5f);
	}

	// A stage won from the map with its winning move (the fifth ball to (4,4)), then back to the map.
	protected static void WinStage(int stageId, int moverX, int moverY)
	{
		StartStage(stageId);
		Move(moverX, moverY, 4, 4);
		LeaveWonStage();
	}

	// A won game left through the win dialog's level button, back on the map. (A win by random new balls
	// may set off a chain of bombs before the dialog.)
	protected static void LeaveWonStage()
	{
		RunUntil(() => GameObject.Find("prefabDialogGameWin(Clone)") != null, 15f);
		GameObject.Find("prefabDialogGameWin(Clone)").GetComponent<DialogGameWin>().btnLevelClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(6f);
	}

	// Stages 1 to count won in turn, each with its mover (the data's: (8,0), (8,8), (8,8), (8,0)).
	protected static void WinFirstStages(int count)
	{
		int[,] movers = { { 8, 0 }, { 8, 8 }, { 8, 8 }, { 8, 0 } };
		for (int stage = 1; stage <= count; stage++)
		{
			WinStage(stage, movers[stage - 1, 0], movers[stage - 1, 1]);
		}
	}
}

public class StageTests : GameScreenTestBase
{
	[Fact]
	public void StageIconOpensTheStartDialogAndOkStartsTheStageForFiveStamina()
	{
		GuestToMap();
		Tap(Chapter1 + "ItemLevel1");
		Engine.Run(1f);
		DialogStageStart dialog = GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>();
		Assert.Equal("第1关", dialog.lblStage.text);
		Assert.Equal("-5", dialog.lblComsumeStamina.text);
		Assert.True(dialog.goRainbowLock.activeSelf);
		Assert.True(dialog.goWingLock.activeSelf);

		Tap(dialog.btnOk.gameObject);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene && !Game.goCollider.activeSelf, 10f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goGameScene, CurrentScene());
		Assert.Equal(25u, Data.GetStamina());
		Assert.Equal(1, Data.SelectedStage);
		Assert.Equal("第1关", Game.stageGoalsPanel.lblStageTitle.text);
		Assert.NotNull(PieceAt(8, 0));
		Assert.NotNull(PieceAt(0, 4));
		// The menu waits for its button.
		Assert.False(Game.transform.Find("InGameMenu").gameObject.activeSelf);
	}

	// The map's debug menu: with the web toggle the board takes the stage file that the web serves (here
	// stage 2's layout under stage 1's name); with the local toggle it needs no web.
	[Fact]
	public void DebugWebToggleTakesTheLayoutFromTheWebAndTheLocalToggleFromTheFile()
	{
		string web = Path.Combine(persistent, "web");
		Directory.CreateDirectory(Path.Combine(web, "Stage"));
		File.Copy(Path.Combine(Application.streamingAssetsPath, "StageConfig", "Stage", "2.json"), Path.Combine(web, "Stage", "1.json"));
		GuestToMap();
		ApiDefine.StageConfigUrl = web + "/";
		MapScreen.OnBtnDebugClick();
		Tap(Map + "/goNodeDebugMenu/ToggleWebConfig");
		MapScreen.OnBtnCloseDebugMenuClick();
		StartStage(1);
		Assert.NotNull(PieceAt(5, 7));

		Game.QuitGame();
		Engine.Run(3f);
		ApiDefine.StageConfigUrl = ClosedUrl() + "/";
		MapScreen.OnBtnDebugClick();
		Tap(Map + "/goNodeDebugMenu/ToggleLocalConfig");
		MapScreen.OnBtnCloseDebugMenuClick();
		StartStage(1);
		Assert.NotNull(PieceAt(8, 0));
	}

	// The start dialog's preview: the board of the selected difficulty, tile by tile, and the stage's goals.
	[Fact]
	public void StartDialogPreviewsTheBoardAndGoalsOfTheSelectedDifficulty()
	{
		GuestToMap();
		WinStage(1, 8, 0);
		// All 15 stages won (the player's star count): Hard opens on stage 1 and is selected first.
		Data.SetLastStageId(16);
		Tap(Chapter1 + "ItemLevel1");
		Engine.Run(1f);
		DialogStageStart dialog = GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>();
		StagePreviewItem goal = dialog.nodeGridGoal.GetComponentInChildren<StagePreviewItem>();
		Assert.Equal("x5", goal.goNumber.text);
		Assert.Equal(BallColor.Red, goal.GetComponentInChildren<SpriteBall>().GetBall().GetColor());
		Assert.Equal(5, previewOf<SpriteConveyorTile>(dialog).Count);

		// Normal: the same cells and balls, without Hard's conveyors.
		Tap(dialog.goBtnNoraml);
		Assert.Empty(previewOf<SpriteConveyorTile>(dialog));
		Assert.Equal(81, previewOf<SpriteTile>(dialog).FindAll(t => t is BoardTile).Count);
		List<TileBase> balls = previewOf<SpriteBall>(dialog);
		Assert.Equal(8, balls.Count);
		Assert.Contains(balls, b => b.GetX() == 8 && b.GetY() == 0 && ((BallTile)b).GetColor() == BallColor.Red);
		Assert.Single(dialog.nodeGridGoal.GetComponentsInChildren<StagePreviewItem>());
	}

	// The tiles the preview board shows with sprites of kind T.
	static List<TileBase> previewOf<T>(DialogStageStart dialog) where T : SpriteTile
	{
		List<TileBase> tiles = new List<TileBase>();
		foreach (T sprite in dialog.nodeBoard.GetComponentsInChildren<T>())
		{
			tiles.Add(sprite.GetTile());
		}
		return tiles;
	}

	[Fact]
	public void WinningMoveSavesTheRecordShowsTheWinAndOpensTheNextStage()
	{
		GuestToMap();
		StartStage(1);
		Move(8, 0, 4, 4);
		RunUntil(() => GameObject.Find("prefabDialogGameWin(Clone)") != null, 5f);

		DialogGameWin win = GameObject.Find("prefabDialogGameWin(Clone)").GetComponent<DialogGameWin>();
		int score = Game.GetLogic().GetScore();
		Assert.True(score > 0);
		WZLZStageRecord rec = Data.GetStageRecord(1);
		Assert.Equal(1, rec.star);
		Assert.Equal(score, rec.bestScore);
		Assert.False(rec.hard);
		Assert.Equal(2, Data.GetLastStageId());

		win.btnLevelClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(6f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
		Assert.Equal(1100u, Data.GetGold());

		Tap(Chapter1 + "ItemLevel2");
		Engine.Run(1f);
		Assert.Equal("第2关", GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().lblStage.text);
	}

	[Fact]
	public void ClearedJelliesLeaveTheBoard()
	{
		GuestToMap();
		Data.SetLastStageId(2);
		PlayStage(2);
		Move(8, 8, 4, 4);
		RunUntil(() => GameObject.Find("prefabDialogGameWin(Clone)") != null, 5f);
		// The five under the line are gone; the two elsewhere stay.
		Assert.Equal(2, Game.goNodeJellyTile.GetComponentsInChildren<SpriteJellyTile>().Length);
	}

	[Fact]
	public void FullBoardOffersTheSkillThenGivingUpShowsTheLoseDialog()
	{
		GuestToMap();
		WinFirstStages(2);
		// Moves that clear nothing, until the board is full. Now and then the random new balls line
		// up a clear that meets the goal: that game is won, and the next stage is played so.
		int stage = 3;
		while (true)
		{
			// Each start's stamina back, so that a run of won games does not run short of it.
			Data.AddStamina(5);
			StartStage(stage);
			bool stuck = false;
			for (int turn = 0; turn < 60 && !stuck && Game.GetLogic().getGameStatus() == WZLZGameStatus.InProgress; turn++)
			{
				stuck = !quietMove();
			}
			if (stuck)
			{
				quitStuckGame();
				continue;
			}
			if (Game.GetLogic().getGameStatus() == WZLZGameStatus.Lose)
			{
				break;
			}
			Assert.True(stage < 12, "every game won");
			LeaveWonStage();
			// Stage 5 runs against the clock: it is won with its move.
			stage++;
			if (stage == 5)
			{
				WinStage(5, 8, 8);
				stage++;
			}
		}
		Assert.Empty(Game.GetLogic()._board.GetEmptyTiles());
		RunUntil(() => GameObject.Find("prefabDialogBuySkilll(Clone)") != null, 3f);
		DialogUseSkill offer = GameObject.Find("prefabDialogBuySkilll(Clone)").GetComponent<DialogUseSkill>();
		// To buy the skill; to use it when the clears of this game have charged it.
		Assert.Equal(!Game._gameSkill.SkillIsFill(), offer.btnBuySkill.activeSelf);
		Assert.Equal(Game._gameSkill.SkillIsFill(), offer.btnUseSkill.activeSelf);
		Assert.Null(GameObject.Find("prefabDialogGameLose(Clone)"));

		Tap(offer.btnClose.gameObject);
		RunUntil(() => GameObject.Find("prefabDialogGameLose(Clone)") != null, 3f);
		DialogGameLose lose = GameObject.Find("prefabDialogGameLose(Clone)").GetComponent<DialogGameLose>();
		Assert.Null(Data.GetStageRecord(stage));
		Assert.Equal(stage, Data.GetLastStageId());

		// Retry: back through the map to the same stage's start dialog.
		lose.btnRepeatClick();
		RunUntil(() => GameObject.Find("prefabDialogStageStart(Clone)") != null, 8f);
		Assert.Equal("第" + stage + "关", GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().lblStage.text);
	}

	// Stage 5 runs against the clock (any five balls win it). With the skill charged, the full board
	// offers to use it: its hammer on a corner frees four cells, too few to win, and play goes on, the
	// clock too (the logic stopped it on the full board), until the time is up: then the lose dialog.
	[Fact]
	public void FullBoardUsesTheChargedSkillThenPlayAndClockGoOnUntilTimeUp()
	{
		GuestToMap();
		WinFirstStages(4);
		TileBase corner = playUntilFullBoard(5, () =>
		{
			Game._gameSkill.goCollider.SendMessage("OnPress", true);
			Engine.Run(0.5f);
			GameObject.Find("prefabDialogFillSkill(Clone)").GetComponent<DialogFillSkill>().btnOkClick(null);
			Engine.Run(0.5f);
		});
		DialogUseSkill offer = GameObject.Find("prefabDialogBuySkilll(Clone)").GetComponent<DialogUseSkill>();
		Assert.True(offer.btnUseSkill.activeSelf);
		Assert.False(offer.btnBuySkill.activeSelf);
		string clock = Game.lblRemainTime.text;
		Engine.Run(2f);
		Assert.Equal(clock, Game.lblRemainTime.text);

		Tap(offer.btnUseSkill);
		TapSprite(PieceAt(corner.GetX(), corner.GetY()));
		RunUntil(() => !Game.goCollider.activeSelf, 5f);
		Assert.Equal(WZLZGameStatus.InProgress, Game.GetLogic().getGameStatus());
		Assert.Equal(4, Game.GetLogic()._board.GetEmptyTiles().Count);
		Assert.False(Game._gameSkill.SkillIsFill());
		Assert.Null(GameObject.Find("prefabDialogGameLose(Clone)"));
		Engine.Run(2f);
		Assert.NotEqual(clock, Game.lblRemainTime.text);

		RunUntil(() => GameObject.Find("prefabDialogGameLose(Clone)") != null, 121f);
		Assert.NotNull(GameObject.Find("prefabDialogGameLose(Clone)"));
		Assert.Equal("00:00", Game.lblRemainTime.text);
		Assert.Null(GameObject.Find("prefabDialogBuySkilll(Clone)"));
	}

	// Plays the stage from the map (prepare runs once it has started) with moves that clear nothing,
	// until the board is full with a corner of four plain balls (no bomb ball), more than four still
	// wanted by each goal, and the skill offer up. Other ends (a game the random new balls win, time
	// up, no move left) are played again.
	static TileBase playUntilFullBoard(int stage, Action prepare)
	{
		for (int game = 0; game < 8; game++)
		{
			Data.AddStamina(5);
			StartStage(stage);
			prepare();
			bool stuck = false;
			while (!stuck && Game.GetLogic().getGameStatus() == WZLZGameStatus.InProgress && GameObject.Find("prefabDialogGameLose(Clone)") == null)
			{
				stuck = !quietMove();
			}
			if (stuck)
			{
				quitStuckGame();
				continue;
			}
			// Time up ends a game as it stands (the lose dialog is up).
			bool timeUp = GameObject.Find("prefabDialogGameLose(Clone)") != null;
			if (!timeUp && Game.GetLogic().getGameStatus() == WZLZGameStatus.Lose)
			{
				RunUntil(() => GameObject.Find("prefabDialogBuySkilll(Clone)") != null, 3f);
				TileBase corner = Array.Find(new[] { new TileBase(8, 8), new TileBase(0, 8), new TileBase(8, 0), new TileBase(0, 0) }, plainCorner);
				if (corner != null && Game.GetLogic()._stageGoal.lstClearGoal.TrueForAll(g => g.value > 4))
				{
					return corner;
				}
				Tap(GameObject.Find("prefabDialogBuySkilll(Clone)").GetComponent<DialogUseSkill>().btnClose.gameObject);
			}
			if (!timeUp && Game.GetLogic().getGameStatus() == WZLZGameStatus.Win)
			{
				LeaveWonStage();
				continue;
			}
			RunUntil(() => GameObject.Find("prefabDialogGameLose(Clone)") != null, 3f);
			GameObject.Find("prefabDialogGameLose(Clone)").GetComponent<DialogGameLose>().btnLevelClick();
			RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
			Engine.Run(6f);
		}
		throw new Exception("no full board with a plain corner in 8 games");
	}

	// The random new balls can wall every ball off from the empty cells: that game is quit (its
	// stamina given back) and played again.
	static void quitStuckGame()
	{
		Game.QuitGame();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(6f);
		Data.AddStamina(5);
	}

	// The corner's 2x2 cells each hold one ball alone, none a bomb ball.
	static bool plainCorner(TileBase corner)
	{
		Board board = Game.GetLogic()._board;
		for (int x = Math.Max(corner.GetX() - 1, 0); x <= Math.Min(corner.GetX() + 1, 8); x++)
		{
			for (int y = Math.Max(corner.GetY() - 1, 0); y <= Math.Min(corner.GetY() + 1, 8); y++)
			{
				List<TileBase> tiles = board.GetAllTileAt(new TileBase(x, y));
				if (tiles.Count != 1 || !(tiles[0] is BallTile) || ((BallTile)tiles[0]).IsBombBall())
				{
					return false;
				}
			}
		}
		return true;
	}

	// A ball to an empty cell it reaches where it lines up nothing (any move when every one clears).
	static bool quietMove()
	{
		GameLogic logic = Game.GetLogic();
		TileBase[] any = null;
		foreach (BallTile ball in new List<BallTile>(logic._board._lstBalls))
		{
			foreach (TileBase cell in logic.GetMoveArea(ball))
			{
				PreStepResult pre = logic.PreStep(ball, cell);
				if (pre.lstAheadDestoryBall == null)
				{
					continue;
				}
				if (pre.lstAheadDestoryBall.Count > 0)
				{
					any = any ?? new TileBase[] { ball, cell };
					continue;
				}
				Move(ball.GetX(), ball.GetY(), cell.GetX(), cell.GetY());
				return true;
			}
		}
		if (any == null)
		{
			return false;
		}
		Move(any[0].GetX(), any[0].GetY(), any[1].GetX(), any[1].GetY());
		return true;
	}

	[Fact]
	public void ShortStaminaOpensBuyStaminaAndStartsNothing()
	{
		GuestToMap();
		Data.ConsumeStamina(27);
		Tap(Chapter1 + "ItemLevel1");
		Engine.Run(1f);
		Tap(GameObject.Find("prefabDialogStageStart(Clone)").GetComponent<DialogStageStart>().btnOk.gameObject);
		Engine.Run(2f);

		Assert.NotNull(GameObject.Find("prefabDialogBuyStamina(Clone)"));
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
		Assert.Equal(3u, Data.GetStamina());
	}

	[Fact]
	public void LockedStageOpensTheConditionInsteadOfTheStartDialog()
	{
		GuestToMap();
		// Stage 7 opens when six stages are won.
		Tap(Chapter1 + "ItemLevel7");
		Engine.Run(0.5f);

		DialogStageCondition condition = GameObject.Find("prefabDialogStageCondition(Clone)").GetComponent<DialogStageCondition>();
		Assert.True(condition.nodeStar.activeSelf);
		Assert.Equal("x6", condition.lblStar.text);
		Assert.False(condition.nodeRainbow.activeSelf);
		Assert.Null(GameObject.Find("prefabDialogStageStart(Clone)"));
	}
}
