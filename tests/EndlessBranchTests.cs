using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// Endless mode and branch stages, from the map through the game screen and back.
public class EndlessBranchTests : GameTestBase
{
	// Taps the ball at `from`, then the empty cell `to` (twice when the option asks for a double tap),
	// on their sprites' colliders, and lets the move play out.
	static void Move(int fx, int fy, int tx, int ty)
	{
		WZLZGameSceneController game = Game;
		Board board = game.GetLogic()._board;
		Tap(game.GetBallByTile(board.GetBallTile(fx, fy)).GetComponent<SpriteTile>().goCollider);
		GameObject cell = game.GetBoardTileSpriteByTile(new TileBase(tx, ty)).GetComponent<SpriteTile>().goCollider;
		Tap(cell);
		if(board.GetBallTile(fx, fy) != null)
		{
			Tap(cell);
		}
		Engine.Run(4f);
	}

	// A ball and an empty cell it can reach through empty cells (up, down, left, right).
	static int[] AnyMove(Board board)
	{
		foreach(BallTile ball in board._lstBalls)
		{
			List<TileBase> open = new List<TileBase> { ball };
			HashSet<int> seen = new HashSet<int> { ball.GetX() * 9 + ball.GetY() };
			for(int i = 0; i < open.Count; i++)
			{
				foreach(int[] d in new int[][] { new int[] { 1, 0 }, new int[] { -1, 0 }, new int[] { 0, 1 }, new int[] { 0, -1 } })
				{
					int x = open[i].GetX() + d[0], y = open[i].GetY() + d[1];
					if(x < 0 || y < 0 || x > 8 || y > 8 || !seen.Add(x * 9 + y) || !board.GetEmptyTiles().Exists(t => t.GetX() == x && t.GetY() == y))
					{
						continue;
					}
					return new int[] { ball.GetX(), ball.GetY(), x, y };
				}
			}
		}
		return null;
	}

	// A drag on the map's first chapter, past half a chapter to the left, as the host gives it: on release
	// the view centres chapter 2, where the branch sits.
	static void DragToChapter2()
	{
		GameObject bg = GameObject.Find("Chapter1(Clone)/goBGCollider");
		bg.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		bg.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		bg.SendMessage("OnDrag", new Vector2(-1000f, 0f), SendMessageOptions.DontRequireReceiver);
		bg.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		bg.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Engine.Run(1f);
	}

	// The endless dialog opened from the map with that many stages won: its stages.
	static ItemInDialogEndlessMode[] OpenEndless(int stagesWon)
	{
		Data.SetLastStageId(stagesWon + 1);
		MapScreen.OnBtnEndlessModeClick();
		Engine.Run(1f);
		return GameObject.Find("prefabDialogEndlessMode(Clone)").GetComponentsInChildren<ItemInDialogEndlessMode>();
	}

	// With five stages won, the endless dialog's second stage (stage 1 is random, stage 2 a set board).
	static void EnterEndlessStage2()
	{
		OpenEndless(5)[1].OnBtnEnterClick();
		Engine.Run(1f);
	}

	[Fact]
	public void EndlessRunRisesALevelByScoreAndEndsWithBestScoreRankedAndBoxesOpened()
	{
		GuestToMap();
		UnityEngine.Random.InitState(3);
		EnterEndlessStage2();
		uint gem = Data.GetGem();
		GameObject.Find("prefabDialogEndlessStageStart(Clone)").GetComponent<DialogEndlessStageStart>().StartWithGem();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 10f);
		Engine.Run(3f);
		Assert.Equal(gem - 1, Data.GetGem());

		WZLZGameSceneController game = Game;
		Assert.Equal(1, game.GetLogic().GetCurrentEndlessModeConfig().Level);
		Move(4, 6, 4, 4);
		int score = game.GetLogic().GetScore();
		Assert.True(score >= 50);
		Assert.Equal(2, game.GetLogic().GetCurrentEndlessModeConfig().Level);
		Assert.Equal("" + score, game.uiEndlessMode.uiEndlessGoal.lblAvatarScore.text);
		Assert.Equal("X 1", game.uiEndlessMode.lblSilverBoxCount.text);

		// Moves that clear nothing fill the board: the run ends.
		for(int i = 0; i < 10 && GameObject.Find("prefabDialogEndlessModeFinish(Clone)") == null; i++)
		{
			int[] move = AnyMove(game.GetLogic()._board);
			Move(move[0], move[1], move[2], move[3]);
		}
		DialogEndlessModeFinish finish = GameObject.Find("prefabDialogEndlessModeFinish(Clone)").GetComponent<DialogEndlessModeFinish>();
		score = game.GetLogic().GetScore();
		Assert.Equal("" + score, finish.lblScore.text);
		Assert.Equal(score, Data.GetEndlessScore(2));
		Assert.Equal("X 1", finish.lblSilverBoxCount.text);
		// The new best went to the server; its answer, the player's rank there, counts up in the rank-up dialog.
		RunUntil(() => GameObject.Find("GameScene/prefabDialogRankUp(Clone)") != null, 3f);
		Engine.Run(1f);
		DialogRankUp rankUp = GameObject.Find("GameScene/prefabDialogRankUp(Clone)").GetComponent<DialogRankUp>();
		Assert.Equal("1", rankUp.animNum.lblNum.text);
		Tap(rankUp.btnClose.gameObject);
		Engine.Run(1f);
		Assert.True(rankUp == null);

		// The silver box holds a bag item: a stamina bottle or a green gem.
		uint bottles = Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1);
		uint green = Data.GetItemCount(WZLZGameItemType.GreenGem);
		finish.BtnOpenBoxClick();
		Engine.Run(2f);
		Assert.True(Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1) == bottles + 1 || Data.GetItemCount(WZLZGameItemType.GreenGem) == green + 1);
		DialogOpenBox open = GameObject.Find("prefabDialogOpenBox(Clone)").GetComponent<DialogOpenBox>();
		Assert.True(open.btnContinue.activeSelf);
		open.btnOkClick(null);
		Engine.Run(1f);
		Assert.True(finish.goNodeRewards.activeSelf);
		Assert.Equal(1, finish.goGridRewards.transform.childCount);

		finish.OnBtnCloseClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
	}

	[Fact]
	public void BranchStageOnTheNextChapterIsPlayedWonAndItsStarBoxClaimed()
	{
		GuestToMap();
		Data.SetLastStageId(4);
		DragToChapter2();
		GameObject icon = GameObject.Find("Chapter2(Clone)/levelBranchPos").GetComponentInChildren<StageIcon2D>().gameObject;
		Tap(icon);
		Engine.Run(1f);
		DialogNewBranchStart start = GameObject.Find("prefabDialogNewBranchStart(Clone)").GetComponent<DialogNewBranchStart>();
		BranchConditionItem[] items = start.nodeBranchItem.GetComponentsInChildren<BranchConditionItem>();
		Assert.Equal(new string[] { "3/3", "0/1", "0/1" }, System.Array.ConvertAll(items, i => i.lblCount.text));
		uint stamina = Data.GetStamina();
		start.btnOkClick(null);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 10f);
		Engine.Run(3f);
		Assert.Equal(stamina - 5, Data.GetStamina());
		Assert.Equal(1021, Game.GetStageConfig().id);

		Move(8, 8, 4, 4);
		RunUntil(() => GameObject.Find("prefabDialogBranchWin(Clone)") != null, 5f);
		Assert.NotNull(Data.GetStageRecord(1021));
		GameObject.Find("prefabDialogBranchWin(Clone)").GetComponent<DialogBranchWin>().btnLevelClick(null);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(5f);

		Tap(icon);
		Engine.Run(1f);
		start = GameObject.Find("prefabDialogNewBranchStart(Clone)").GetComponent<DialogNewBranchStart>();
		items = start.nodeBranchItem.GetComponentsInChildren<BranchConditionItem>();
		uint gold = Data.GetGold();
		Tap(items[0].btnReward);
		Assert.Equal(gold + 200, Data.GetGold());
		Assert.Equal(1100, Data.GetStageRecord(1021).bestScore);
		Assert.True(items[0].goComplete.activeSelf);
		// No rainbow yet: the rainbow box stays shut.
		Tap(items[1].btnReward);
		Assert.Equal(1100, Data.GetStageRecord(1021).bestScore);
	}

	// A device whose locale writes a decimal comma reads the stage and endless odds as the files write them.
	[Fact]
	public void OddsAreReadAsWrittenOnADeviceWithADecimalComma()
	{
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			GuestToMap(false);
			Assert.Equal(0.05f, WZLZConfigManager.sharedConfigManager().getStageConfig(1).specialBallProb);
			Assert.Equal(0.05f, EndlessModeHelper.GetStageConfig(1).lstEndlessStageLevelConfig[0].SpecialBallProb);
		}
		finally
		{
			CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void EndlessIsLockedBelowItsStageCounts()
	{
		GuestToMap();
		// Four stages to win before endless mode opens.
		Data.SetLastStageId(4);
		MapScreen.OnBtnEndlessModeClick();
		Engine.Run(1f);
		Assert.NotNull(GameObject.Find("prefabDialogAlert(Clone)"));
		Assert.Null(GameObject.Find("prefabDialogEndlessMode(Clone)"));

		// Open, but its stage 2 asks for five stages won.
		ItemInDialogEndlessMode[] items = OpenEndless(4);
		Assert.True(items[0].btnEnter.gameObject.activeSelf);
		Assert.False(items[1].btnEnter.gameObject.activeSelf);
		items[1].OnBtnEnterClick();
		Engine.Run(1f);
		Assert.Null(GameObject.Find("prefabDialogEndlessStageStart(Clone)"));
	}

	[Fact]
	public void EndlessStartIsRefusedWithoutItsPrice()
	{
		GuestToMap();
		Data.ConsumeGold(Data.GetGold() - 99);
		Data.ConsumeGem(Data.GetGem());
		EnterEndlessStage2();
		DialogEndlessStageStart start = GameObject.Find("prefabDialogEndlessStageStart(Clone)").GetComponent<DialogEndlessStageStart>();

		start.StartWithGold();
		Engine.Run(1f);
		Assert.Equal(99u, Data.GetGold());
		Assert.NotNull(GameObject.Find("prefabDialogAlert(Clone)"));
		start.StartWithGem();
		Engine.Run(2f);
		Assert.NotNull(GameObject.Find("prefabDialogGoChargeGem(Clone)"));
		Assert.Same(WZLZSceneManager.SharedSceneManager().goPlayerMapScene, CurrentScene());
	}

	[Fact]
	public void BranchIsLockedUntilItsStagesAreWon()
	{
		GuestToMap();
		Data.SetLastStageId(3);
		DragToChapter2();
		Tap(GameObject.Find("Chapter2(Clone)/levelBranchPos").GetComponentInChildren<StageIcon2D>().gameObject);
		Engine.Run(1f);
		Assert.NotNull(GameObject.Find("prefabDialogAlert(Clone)"));
		Assert.Null(GameObject.Find("prefabDialogNewBranchStart(Clone)"));
	}
}
