using System;
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The game screen as the player reaches it: from the map's stage icon through the stage-start dialog to
// the board, and taps on the board's sprites as NGUI sends them.
public abstract class GameScreenTestBase : GameTestBase
{
	protected const string Panel = "UI Root (2D)/Camera/Anchor/Panel";
	protected const string Chapter1 = Panel + "/PlayerMapSceneNew/BigMap/goChapterNode/Chapter1(Clone)/nodeLevel/";

	protected static WZLZGameSceneController Game
	{
		get { return GameObject.Find(Panel + "/GameScene").GetComponent<WZLZGameSceneController>(); }
	}

	protected static WZLZDataManager Data
	{
		get { return WZLZDataManager.Instance(); }
	}

	// A tap as NGUI's camera sends it: the press, the release, then the click, where the object is.
	protected static void Tap(GameObject go)
	{
		UICamera.lastWorldPosition = go.transform.position;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrame();
	}

	protected static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object " + path);
		Tap(go);
	}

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
		RunUntil(() => GameObject.Find("prefabDialogGameWin(Clone)") != null, 5f);
		GameObject.Find("prefabDialogGameWin(Clone)").GetComponent<DialogGameWin>().btnLevelClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(6f);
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
	public void FullBoardOffersTheSkillThenGivingUpShowsTheLoseDialog()
	{
		GuestToMap();
		WinStage(1, 8, 0);
		WinStage(2, 8, 8);
		// Moves that clear nothing, until the board is full. Now and then the random new balls line
		// up a clear that meets the goal: that game is won, and the next stage is played so.
		int stage = 3;
		while (true)
		{
			StartStage(stage);
			for (int turn = 0; turn < 60 && Game.GetLogic().getGameStatus() == WZLZGameStatus.InProgress; turn++)
			{
				Assert.True(quietMove(), "no move on turn " + turn);
			}
			if (Game.GetLogic().getGameStatus() == WZLZGameStatus.Lose)
			{
				break;
			}
			Assert.True(stage < 12, "every game won");
			RunUntil(() => GameObject.Find("prefabDialogGameWin(Clone)") != null, 5f);
			GameObject.Find("prefabDialogGameWin(Clone)").GetComponent<DialogGameWin>().btnLevelClick();
			RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
			Engine.Run(6f);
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
		Assert.True(offer.btnBuySkill.activeSelf);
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
		// Stage 2 asks for a rainbow the player has not won.
		WZLZConfigManager.sharedConfigManager().getStageConfigEx(2, WZLZStageDifficulty.Normal).rainbowNeed = 1;
		Tap(Chapter1 + "ItemLevel2");
		Engine.Run(0.5f);

		DialogStageCondition condition = GameObject.Find("prefabDialogStageCondition(Clone)").GetComponent<DialogStageCondition>();
		Assert.True(condition.nodeRainbow.activeSelf);
		Assert.Equal("x1", condition.lblRainbow.text);
		Assert.Null(GameObject.Find("prefabDialogStageStart(Clone)"));
	}
}
