using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The rules a stage is played by, through the game's own model (GameLogic, Board and its tiles) and its
// turn API as the game screen calls it, without the screen. Data stages come from the real tables; other
// layouts from small Tiled maps written here and read by the game's own map parser.
public class BoardRulesTests : GameTestBase
{
	// Ball layer ids: colour + 1 (1 red, 2 blue, 3 green, 7 rosy brown); 21.. special, 101.. bomb balls, 61 rainbow.
	const int Red = 1, Blue = 2, Green = 3, RosyBrown = 7;

	// A data stage as the game screen starts it: the tables loaded as the launch loads them, then the stage.
	static GameLogic Stage(int id, WZLZStageDifficulty difficulty)
	{
		WZLZConfigManager cm = WZLZConfigManager.sharedConfigManager();
		cm.InitBaseConfig();
		cm.Init();
		return new GameLogic().initWithConfig(cm.getStageConfigEx(id, difficulty));
	}

	// A stage from an in-test map of (layer, x, y, id) cells, y = 0 at the bottom. With `open` given, every
	// cell that holds no ball, special tile, creature or wall and is not listed is invisible, so moves and
	// spawns have only the listed cells. Goal: 99 balls of any colour; new balls are rosy brown.
	static StageConfig MapConfig((int x, int y)[] open, params (string layer, int x, int y, int id)[][] parts)
	{
		Dictionary<string, TTPTiledMapLayer> layers = new Dictionary<string, TTPTiledMapLayer>();
		foreach (string name in new[] { "board", "ball", "jelly", "special", "floor", "covered", "living", "spacetile", "gateway_pair" })
		{
			layers[name] = new TTPTiledMapLayer { name = name, lstData = Enumerable.Repeat(0, 81).ToList() };
		}
		foreach (var c in parts.SelectMany(p => p))
		{
			layers[c.layer].lstData[(8 - c.y) * 9 + c.x] = c.id;
		}
		for (int i = 0; open != null && i < 81; i++)
		{
			bool held = new[] { "board", "ball", "special", "living" }.Any(n => layers[n].lstData[i] != 0);
			if (!held && !open.Any(o => (8 - o.y) * 9 + o.x == i))
			{
				layers["board"].lstData[i] = 12;
			}
		}
		StageConfig cfg = new StageConfig { stageMode = WZLZStageMode.Clear, para1Type = (int)WZLZClearModeType.ElementAny, para1Value = 99, colorCount = 7, specificColor = "7" };
		Board.ParseTiledMapToStageData(new TTPTiledMapData { lstLayers = layers.Values.ToList() }, ref cfg);
		return cfg;
	}

	static GameLogic Logic((int x, int y)[] open, params (string layer, int x, int y, int id)[][] parts)
	{
		return new GameLogic().initWithConfig(MapConfig(open, parts));
	}

	static (string, int, int, int)[] At(string layer, int x, int y, int id) => new[] { (layer, x, y, id) };

	static (string, int, int, int)[] Ball(int x, int y, int id) => At("ball", x, y, id);

	// n balls of one id from (x, y) on, in steps of (dx, dy).
	static (string, int, int, int)[] Line(int id, int x, int y, int dx, int dy, int n) =>
		Enumerable.Range(0, n).Select(k => ("ball", x + k * dx, y + k * dy, id)).ToArray();

	static TileBase Cell(int x, int y) => new TileBase(x, y);

	// Everything the undo snapshot stands for, one sorted line per tile and goal.
	static string Describe(GameLogic logic)
	{
		Board b = logic._board;
		List<string> lines = new List<string>();
		lines.AddRange(b._lstBoardTiles.Select(t => "cell " + t.GetCoordString() + " " + t.GetType()));
		lines.AddRange(b._lstBalls.Select(t => "ball " + t.GetCoordString() + " " + t.GetColor() + " " + t.GetType() + " " + t.GetIsSpecial() + " " + t.GetBombType()));
		lines.AddRange(b._lstJellyTiles.Select(t => "jelly " + t.GetCoordString() + " " + t.GetJellylevel()));
		lines.AddRange(b._lstWallTiles.Select(t => "wall " + t.GetCoordString() + " " + t.GetWallLevel() + " " + t.GetWallEquip()));
		lines.AddRange(b._lstSpecialTiles.Select(t => "special " + t.GetCoordString() + " " + t.GetSpecialType() + " " + t.GetBombType() + " " + t.GetBlood()));
		lines.AddRange(b._lstCoveredTile.Select(t => "covered " + t.GetCoordString() + " " + t.GetTileType()));
		lines.AddRange(b._lstLivingTile.Select(t => "living " + t.GetCoordString() + " " + t.GetLivingType() + " " + t.GetBlood()));
		lines.AddRange(logic._stageGoal.lstClearGoal.Select(g => "goal " + g.type + " " + g.value));
		lines.Sort(StringComparer.Ordinal);
		return string.Join("\n", lines);
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(0, 1)]
	[InlineData(1, 1)]
	[InlineData(1, -1)]
	public void FiveInALineClearInEachDirection(int dx, int dy)
	{
		GameLogic logic = Logic(null, Line(Red, 4 - 2 * dx, 4 - 2 * dy, dx, dy, 4), Ball(8, 7, Red));
		Board board = logic._board;
		BallTile mover = board.GetBallTile(8, 7);
		TileBase target = Cell(4 + 2 * dx, 4 + 2 * dy);

		Assert.Equal(4, logic.PreStep(mover, target).lstAheadDestoryBall.Count);
		StepResult sr = logic.StepBall(mover, target);

		Assert.Equal(5, sr.clearResult.lstBall.Count);
		Assert.Empty(board._lstBalls);
		Assert.Equal(81, board.GetEmptyTiles().Count);
		Assert.Empty(sr.clearResult.lstNewSpecialTile);
		Assert.Equal(94, logic._stageGoal.lstClearGoal[0].value);
	}

	[Fact]
	public void FourInALineStay()
	{
		GameLogic logic = Logic(null, Line(Red, 1, 4, 1, 0, 3), Ball(8, 7, Red));
		Board board = logic._board;
		BallTile mover = board.GetBallTile(8, 7);

		Assert.Empty(logic.PreStep(mover, Cell(4, 4)).lstAheadDestoryBall);
		StepResult sr = logic.StepBall(mover, Cell(4, 4));

		Assert.Empty(sr.clearResult.lstBall);
		Assert.Equal(4, board._lstBalls.Count);
		Assert.True(board.IsBoardTileOccupied(Cell(4, 4)));
		Assert.True(board.IsBoardTileEmpty(Cell(8, 7)));
		Assert.Equal(WZLZGameStatus.InProgress, sr.gameStatus);
	}

	[Fact]
	public void RainbowCompletesTheLinesOfBothColoursBesideIt()
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), Line(Blue, 5, 4, 1, 0, 4), Ball(8, 8, 61));
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(9, sr.clearResult.lstBall.Count);
		Assert.Empty(board._lstBalls);
	}

	[Fact]
	public void CloudKeepsItsBallOutOfLinesAndLeavesWithAClearBeside()
	{
		// Row 4 and column 0 both hold five reds once the mover is in, but (0,5) is under a cloud.
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), Line(Red, 0, 5, 0, 1, 4), At("covered", 0, 5, 63), Ball(8, 8, Red));
		Board board = logic._board;
		BallTile clouded = board.GetBallTile(0, 5);
		Assert.False(board.BallCanOperate(clouded));

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(5, sr.clearResult.lstBall.Count);
		Assert.Equal(CoveredTileType.Cloud, Assert.Single(sr.clearResult.lstCoveredTile).GetTileType());
		Assert.Null(board.GetCoveredTile(0, 5));
		Assert.True(board.BallCanOperate(clouded));
		Assert.False(Logic(null, Ball(0, 0, Red), At("covered", 0, 0, 63)).HasBallToOperate());
	}

	[Fact]
	public void KnotHoldsItsBallThroughAClearAndIsUsedUp()
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), At("covered", 1, 4, 71), Ball(8, 8, Red));
		Board board = logic._board;
		Assert.False(board.BallCanOperate(board.GetBallTile(1, 4)));

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(4, sr.clearResult.lstBall.Count);
		Assert.Equal(CoveredTileType.Knot, Assert.Single(sr.clearResult.lstCoveredTile).GetTileType());
		BallTile kept = Assert.Single(board._lstBalls);
		Assert.True(kept.IsCoordEqualTo(Cell(1, 4)));
		Assert.True(board.BallCanOperate(kept));
		Assert.True(board.IsBoardTileOccupied(kept));
	}

	[Fact]
	public void WalledInBallHasNoMove()
	{
		GameLogic logic = Logic(null, Ball(4, 4, Red), At("board", 3, 4, 13), At("board", 5, 4, 13), At("board", 4, 3, 13), At("board", 4, 5, 13));
		BallTile ball = logic._board.GetBallTile(4, 4);

		Assert.Empty(logic.PreStep(ball, Cell(0, 0)).lstPathSegment);
		Assert.Empty(logic.GetMoveArea(ball));
		Assert.Null(logic.StepBall(ball, Cell(0, 0)));
		Assert.Same(ball, logic._board.GetBallTile(4, 4));
	}

	[Fact]
	public void GatewayCarriesAMoveAcrossAndAClapboardStopsIt()
	{
		// Two strips of row 4, x 0..2 and 6..8, joined only by the gateway pair on (2,4) and (6,4);
		// a clapboard closes the right side of (7,4).
		GameLogic logic = Logic(new[] { (1, 4), (2, 4), (6, 4), (7, 4), (8, 4) }, Ball(0, 4, Red),
			At("spacetile", 2, 4, 211), At("spacetile", 6, 4, 211), At("gateway_pair", 2, 4, 221), At("gateway_pair", 6, 4, 221),
			At("spacetile", 7, 4, 204));
		BallTile ball = logic._board.GetBallTile(0, 4);

		Assert.Null(logic.StepBall(ball, Cell(8, 4)));
		StepResult sr = logic.StepBall(ball, Cell(7, 4));

		Assert.Equal(2, sr.lstPathSegment.Count);
		Assert.True(sr.lstPathSegment[0].GateWayStart.IsCoordEqualTo(Cell(2, 4)));
		Assert.True(sr.lstPathSegment[1].GateWayEnd.IsCoordEqualTo(Cell(6, 4)));
		Assert.NotNull(logic._board.GetBallTile(7, 4));
	}

	[Theory]
	[InlineData(31)]
	[InlineData(32)]
	[InlineData(33)]
	[InlineData(34)]
	[InlineData(35)]
	public void MovedBombGoesOffInItsShape(int bombId)
	{
		Func<int, int, bool> hit = bombId switch
		{
			31 => (x, y) => y == 4,
			32 => (x, y) => x == 4,
			33 => (x, y) => x + y == 8,
			34 => (x, y) => x == y,
			_ => (x, y) => Math.Abs(x - 4) <= 1 && Math.Abs(y - 4) <= 1,
		};
		// The bomb on (4,4) with one free cell above it, every other cell a ball; no two neighbours share a colour.
		List<(string, int, int, int)> cells = new List<(string, int, int, int)> { ("special", 4, 4, bombId) };
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (x != 4 || (y != 4 && y != 5))
				{
					cells.Add(("ball", x, y, (x + 2 * y) % 5 + 1));
				}
			}
		}
		GameLogic logic = Logic(null, cells.ToArray());
		Board board = logic._board;

		StepResult sr = logic.StepSpecialTile(board.GetBomb(4, 4), Cell(4, 5));

		int cleared = 0;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (x == 4 && (y == 4 || y == 5))
				{
					continue;
				}
				Assert.True(hit(x, y) == (board.GetBallTile(x, y) == null), "cell " + x + "," + y);
				cleared += hit(x, y) ? 1 : 0;
			}
		}
		Assert.Equal(cleared, sr.clearResult.lstBall.Count);
		Assert.Empty(board._lstSpecialTiles);
	}

	[Fact]
	public void BombsGoOffFromAClearedLineAndSetOffOthers()
	{
		// The move to (4,4) clears row 4: its bomb ball (0,4) blasts column 0, the 3x3 bomb over (2,4) goes
		// off, and the row bomb at (1,6) inside that blast clears row 6.
		GameLogic logic = Logic(null, Ball(0, 4, 102), Line(Red, 1, 4, 1, 0, 3), Ball(8, 8, Red),
			At("special", 2, 5, 35), At("special", 1, 6, 31), Ball(0, 0, Green), Ball(3, 6, Green), Ball(8, 6, Blue));
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Empty(board._lstBalls);
		Assert.Empty(board._lstSpecialTiles);
		Assert.Contains(sr.clearResult.bombClearResult.bombClearResult.lstBall, b => b.IsCoordEqualTo(Cell(8, 6)));
		Assert.Equal(99 - 8, logic._stageGoal.lstClearGoal[0].value);
	}

	[Fact]
	public void ClearBesideAWallTakesALevelOffButNotOffAShieldedOne()
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), Ball(8, 8, Red), At("board", 0, 5, 13), At("board", 1, 5, 16), At("board", 2, 5, 18));
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(2, sr.clearResult.lstWallTile.Count);
		Assert.Null(board.GetWallTile(0, 5));
		Assert.True(board.IsBoardTileEmpty(Cell(0, 5)));
		Assert.Equal(WallTileLevel.Single, board.GetWallTile(1, 5).GetWallLevel());
		Assert.Equal(WallEquipType.Shield, board.GetWallTile(2, 5).GetWallEquip());
		Assert.Equal(WallTileLevel.Single, board.GetWallTile(2, 5).GetWallLevel());
	}

	[Fact]
	public void BombLineStopsAtAShieldedWallAndStripsTheShield()
	{
		GameLogic logic = Logic(null, At("special", 0, 2, 31), Ball(2, 2, Red), At("board", 4, 2, 19), Ball(6, 2, Blue));
		Board board = logic._board;

		logic.StepSpecialTile(board.GetBomb(0, 2), Cell(0, 3));

		Assert.Null(board.GetBallTile(2, 2));
		Assert.NotNull(board.GetBallTile(6, 2));
		WallTile wall = board.GetWallTile(4, 2);
		Assert.Equal(WallEquipType.Empty, wall.GetWallEquip());
		Assert.Equal(WallTileLevel.Double, wall.GetWallLevel());
	}

	[Fact]
	public void ClearedBallTakesALevelOffItsJelly()
	{
		StageConfig cfg = MapConfig(null, Line(Red, 0, 4, 1, 0, 4), Ball(8, 8, Red), At("jelly", 0, 4, 11), At("jelly", 1, 4, 14), At("jelly", 2, 4, 15));
		cfg.para1Type = (int)WZLZClearModeType.Jelly;
		cfg.para1Value = 6;
		GameLogic logic = new GameLogic().initWithConfig(cfg);
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(3, sr.clearResult.lstJelly.Count);
		Assert.DoesNotContain(board.GetJellyTiles(), j => j.IsCoordEqualTo(Cell(0, 4)));
		Assert.Equal(JellyTileLevel.Single, board.GetJellyTiles().Single(j => j.IsCoordEqualTo(Cell(1, 4))).GetJellylevel());
		Assert.Equal(JellyTileLevel.Double, board.GetJellyTiles().Single(j => j.IsCoordEqualTo(Cell(2, 4))).GetJellylevel());
		Assert.Equal(3, logic._stageGoal.lstClearGoal[0].value);
	}

	[Theory]
	[InlineData(1, 8, 0)] // five red balls
	[InlineData(2, 8, 8)] // five jellies
	[InlineData(3, 8, 8)] // one stone: the wall over (4,4)
	[InlineData(4, 8, 0)] // a caterpillar and a fly bug beside the line
	public void DataStageIsWonOnceItsGoalsAreCleared(int id, int moverX, int moverY)
	{
		GameLogic logic = Stage(id, WZLZStageDifficulty.Normal);
		Assert.Equal(WZLZGameStatus.InProgress, logic.NewGameStep().gameStatus);
		Assert.All(logic._stageGoal.lstClearGoal, g => Assert.True(g.value > 0));

		StepResult sr = logic.StepBall(logic._board.GetBallTile(moverX, moverY), Cell(4, 4));

		Assert.All(logic._stageGoal.lstClearGoal, g => Assert.Equal(0, g.value));
		Assert.Equal(WZLZGameStatus.Win, sr.gameStatus);
		Assert.Equal(WZLZGameStatus.Win, logic.getGameStatus());
	}

	[Fact]
	public void TimeLimitStageTakesItsGoalFromTheSecondParameterAndStopsTheClockOnWin()
	{
		GameLogicTimer timer = new GameObject("GameLogicTimer").AddComponent<GameLogicTimer>();
		GameLogic logic = Stage(5, WZLZStageDifficulty.Normal);
		WZLZStageClearGoal goal = Assert.Single(logic._stageGoal.lstClearGoal);
		Assert.Equal((int)WZLZClearModeType.ElementAny, goal.type);
		timer.StartCountDown(120, null, null);
		// Time added to a running countdown is counted down too.
		Engine.Run(1f);
		timer.AddTime(30);
		Engine.Run(1f);
		Assert.InRange(timer.GetCurrentRemain(), 147.5f, 148.5f);

		StepResult sr = logic.StepBall(logic._board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(WZLZGameStatus.Win, sr.gameStatus);
		Assert.True(timer.GetIsComplete());
	}

	[Fact]
	public void BoardFilledWithoutALineIsLost()
	{
		// Open cells (1..3, 0) beside the ball: after the move three cells are left for the three new balls.
		GameLogic logic = Logic(new[] { (1, 0), (2, 0), (3, 0) }, Ball(0, 0, Red));

		StepResult sr = logic.StepBall(logic._board.GetBallTile(0, 0), Cell(1, 0));
		Assert.Equal(WZLZGameStatus.InProgress, sr.gameStatus);
		StepResult after = logic.AfterStep();

		Assert.Equal(3, after.lstNewTiles.Count);
		Assert.Equal(WZLZGameStatus.Lose, after.gameStatus);
		Assert.Equal(WZLZGameStatus.Lose, logic.getGameStatus());
	}

	[Fact]
	public void UndoPutsBackTheBoardAndGoalsOfTheLastStep()
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), Ball(8, 8, Red), At("jelly", 0, 4, 14), At("board", 4, 5, 13),
			At("special", 3, 5, 91), At("special", 8, 0, 62));
		List<SpecialTile> bottles = new List<SpecialTile>();
		Assert.NotNull(logic.generateAllInk(ref bottles));
		string before = Describe(logic);

		logic.SaveLastStep();
		logic.StepBall(logic._board.GetBallTile(8, 8), Cell(4, 4));
		Assert.NotEqual(before, Describe(logic));
		logic.LoadLastStep();

		Assert.Equal(before, Describe(logic));
		logic.LoadLastStep();
		Assert.Equal(before, Describe(logic));
	}

	[Fact]
	public void SpaceBombUnderAClearedBallGoesOffAndASpecialBallLeavesOne()
	{
		// Column 4 clears with the move to (4,4): the row space bomb under (4,2) blasts row 2, and the
		// special ball on (4,1) leaves a space bomb across its line where it stood.
		GameLogic logic = Logic(null, Ball(4, 0, Red), Ball(4, 1, 21), Ball(4, 2, Red), Ball(4, 3, Red), Ball(8, 8, Red),
			At("special", 4, 2, 41), Ball(8, 2, Blue));
		Board board = logic._board;

		logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Null(board.GetBallTile(8, 2));
		Assert.Null(board.GetSpaceBomb(4, 2));
		SpecialTile left = board.GetSpaceBomb(4, 1);
		Assert.Equal(BombType.RowEliminate, left.GetBombType());
		Assert.True(board.IsBoardTileEmpty(left));
	}

	[Theory]
	[InlineData(false)] // a row and a column meet at the moved ball
	[InlineData(true)] // six in a row
	public void MoveClearingTwoLinesOrSixBallsLeavesAStickGrenade(bool six)
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), six ? Ball(5, 4, Red) : Line(Red, 4, 0, 0, 1, 4), Ball(8, 8, Red));
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 8), Cell(4, 4));

		Assert.Equal(six ? 6 : 9, sr.clearResult.lstBall.Count);
		SpecialTile grenade = Assert.Single(sr.clearResult.lstNewSpecialTile);
		Assert.True(grenade.IsStickGrenade());
		Assert.Same(grenade, board.GetStickGrenade(Cell(4, 4)));
		Assert.True(board.IsBoardTileOccupied(grenade));
	}

	[Fact]
	public void NewBallMakingTwoLinesLeavesAStickGrenade()
	{
		// Only (4,4) is free, where a rosy brown row and column meet: the first new ball falls there.
		GameLogic logic = Logic(new[] { (4, 4) }, Line(RosyBrown, 0, 4, 1, 0, 4), Line(RosyBrown, 4, 0, 0, 1, 4));

		StepResult after = logic.AfterStep();

		Assert.Single(after.lstNewTiles);
		Assert.Equal(9, after.clearResult.lstBall.Count);
		Assert.True(Assert.Single(after.clearResult.lstNewSpecialTile).IsStickGrenade());
		Assert.NotNull(logic._board.GetStickGrenade(Cell(4, 4)));
	}

	[Fact]
	public void StickGrenadeThrownOntoATileClearsWhatIsThere()
	{
		GameLogic logic = Logic(null, At("special", 0, 0, 38), At("special", 6, 6, 31), Ball(0, 6, Blue), Ball(5, 5, Red));
		Board board = logic._board;
		SpecialTile grenade = board.GetStickGrenade(Cell(0, 0));

		Assert.Empty(logic.PreStep(board.GetBallTile(5, 5), Cell(6, 6)).lstPathSegment);
		Assert.NotEmpty(logic.PreStep(grenade, Cell(6, 6)).lstPathSegment);
		StepResult sr = logic.StepSpecialTile(grenade, Cell(6, 6));

		Assert.Contains(grenade, sr.clearResult.lstExplodeBomb);
		Assert.Null(board.GetStickGrenade(Cell(0, 0)));
		Assert.True(board.IsBoardTileEmpty(Cell(0, 0)));
		Assert.Null(board.GetBomb(6, 6));
		Assert.Null(board.GetBallTile(0, 6));
		Assert.NotNull(board.GetBallTile(5, 5));
	}

	[Fact]
	public void InkBottleSpreadsToTheNearestFreeCellAndSkipsOnceWhenHit()
	{
		// Bottle on (0,0), free cells (1,0), (2,0); red balls over it on row 1 wait for the mover at (4,2).
		GameLogic logic = Logic(new[] { (1, 0), (2, 0), (4, 1) }, At("special", 0, 0, 62), Line(Red, 0, 1, 1, 0, 4), Ball(4, 2, Red));
		Board board = logic._board;
		SpecialTile bottle = board.GetInkBottle(0, 0);
		List<SpecialTile> bottles = new List<SpecialTile>();

		SpecialTile ink = Assert.Single(logic.generateAllInk(ref bottles));
		Assert.True(ink.IsCoordEqualTo(Cell(1, 0)));
		Assert.Same(bottle, Assert.Single(bottles));
		Assert.True(board.IsBoardTileOccupied(ink));

		StepResult sr = logic.StepBall(board.GetBallTile(4, 2), Cell(4, 1));
		Assert.Same(bottle, Assert.Single(sr.clearResult.lstBeAttackedSpecialTile));
		Assert.Equal(1, bottle.GetBlood());
		Assert.Null(board.GetInk(1, 0));
		logic.AddScore(sr);
		Assert.Equal(WZLZDefine.ScorePerMoveLenth + 5 * WZLZDefine.ScorePerBall + WZLZDefine.ScorePerInk, logic.GetScore());

		Assert.Null(logic.generateAllInk(ref bottles));
		Assert.NotNull(logic.generateAllInk(ref bottles));
	}

	[Theory]
	[InlineData(64, 0, 1)]
	[InlineData(65, 0, -1)]
	[InlineData(66, -1, 0)]
	[InlineData(67, 1, 0)]
	public void WindmillBlowsBallsAlongItsLineUpToTheFirstObstacle(int id, int dx, int dy)
	{
		// The windmill at one edge blowing across the board; a wall at the other edge.
		int x0 = 4 - 4 * dx, y0 = 4 - 4 * dy;
		GameLogic logic = Logic(null, At("special", x0, y0, id), Ball(x0 + 2 * dx, y0 + 2 * dy, Red), Ball(x0 + 5 * dx, y0 + 5 * dy, Blue),
			At("board", x0 + 8 * dx, y0 + 8 * dy, 13));
		Board board = logic._board;

		StepResult sr = logic.WindStep();

		Assert.Equal(BallColor.Blue, board.GetBallTile(x0 + 7 * dx, y0 + 7 * dy).GetColor());
		Assert.Equal(BallColor.Red, board.GetBallTile(x0 + 6 * dx, y0 + 6 * dy).GetColor());
		Assert.Equal(2, board._lstBalls.Count);
		Assert.True(board.IsBoardTileEmpty(Cell(x0 + 2 * dx, y0 + 2 * dy)));
		Assert.Equal(2, Assert.Single(sr.lstWindmillChangeResult).lstNewBall.Count);
	}

	[Fact]
	public void CloudBlownOntoAKnottedBallCoversItTooAndAHitTakesOneCover()
	{
		GameLogic logic = Logic(null, At("special", 0, 4, 67), At("covered", 1, 4, 63), Ball(8, 4, Red), At("covered", 8, 4, 71), At("special", 8, 2, 32));
		Board board = logic._board;

		logic.WindStep();

		Assert.Null(board.GetCoveredTile(1, 4));
		Assert.NotNull(board.GetCoveredTile(Cell(8, 4), CoveredTileType.Cloud));
		Assert.NotNull(board.GetCoveredTile(Cell(8, 4), CoveredTileType.Knot));

		// The column bomb below blasts column 8: the hit on (8,4) takes the knot, and the ball stays under the cloud.
		StepResult sr = logic.StepSpecialTile(board.GetBomb(8, 2), Cell(7, 2));

		Assert.Equal(CoveredTileType.Knot, Assert.Single(sr.clearResult.lstCoveredTile).GetTileType());
		Assert.NotNull(board.GetCoveredTile(Cell(8, 4), CoveredTileType.Cloud));
		Assert.NotNull(board.GetBallTile(8, 4));
	}

	[Fact]
	public void ConveyorsCarryTheirPiecesOneCellAlong()
	{
		// A loop (0,0) right, (1,0) up, (1,1) left, (0,1) down, carrying a ball, a bomb and a space bomb.
		GameLogic logic = Logic(null, At("floor", 0, 0, 75), At("floor", 1, 0, 72), At("floor", 1, 1, 74), At("floor", 0, 1, 73),
			Ball(0, 0, Red), At("special", 1, 0, 31), At("special", 0, 1, 41));
		Board board = logic._board;

		StepResult sr = logic.AutoStep();

		Assert.Equal(4, sr.lstConveyorChangeResult.Count);
		Assert.NotNull(board.GetBallTile(1, 0));
		Assert.True(Assert.Single(board._lstSpecialTiles, s => s.IsBomb()).IsCoordEqualTo(Cell(1, 1)));
		Assert.True(Assert.Single(board._lstSpecialTiles, s => s.IsSpaceBomb()).IsCoordEqualTo(Cell(0, 0)));
		Assert.True(board.IsBoardTileOccupied(Cell(1, 1)));
		Assert.True(board.IsBoardTileEmpty(Cell(0, 1)));
		Assert.True(board.IsBoardTileEmpty(Cell(0, 0)));
	}

	[Fact]
	public void MapPartsWithoutTheirCounterpartsLeaveTheBoardPlayable()
	{
		// A special id the parser doesn't know, a gateway with no pair marker on (1,0), and a conveyor
		// on (6,6) with none ahead of it.
		GameLogic logic = Logic(null, At("special", 4, 8, 99), Ball(0, 0, Red), At("spacetile", 1, 0, 211),
			At("floor", 6, 6, 75), Ball(6, 6, Blue));
		Board board = logic._board;
		Assert.Empty(board._lstSpecialTiles);

		// What the conveyor carries goes off its end.
		logic.AutoStep();
		Assert.Null(board.GetBallTile(6, 6));
		Assert.Null(board.GetBallTile(7, 6));
		Assert.True(board.IsBoardTileEmpty(Cell(6, 6)));

		// The lone gateway leads nowhere, and the path goes on past it.
		Assert.NotNull(logic.StepBall(board.GetBallTile(0, 0), Cell(2, 0)));
		Assert.NotNull(board.GetBallTile(2, 0));
	}

	[Fact]
	public void AutoStepMovesCaterpillarsFlyBugsAndClouds()
	{
		// The caterpillar on (4,4) has one free neighbour, (4,5); the fly bug on (0,0) none, but once the
		// caterpillar has gone (4,4) is free; the cloud on (7,8) has one ball beside it.
		GameLogic logic = Logic(new[] { (4, 5) }, At("living", 4, 4, 84), At("living", 0, 0, 82), Ball(8, 8, Red), At("covered", 7, 8, 63));
		Board board = logic._board;

		logic.AutoStep();

		Assert.Equal(LivingTileType.Caterpillar, board.GetLivingTile(Cell(4, 5)).GetLivingType());
		Assert.Equal(LivingTileType.FlyBug, board.GetLivingTile(Cell(4, 4)).GetLivingType());
		Assert.True(board.IsBoardTileOccupied(Cell(4, 5)));
		Assert.True(board.IsBoardTileEmpty(Cell(0, 0)));
		Assert.NotNull(board.GetCoveredTile(Cell(8, 8), CoveredTileType.Cloud));
		Assert.False(board.BallCanOperate(board.GetBallTile(8, 8)));
	}

	[Fact]
	public void BigGuyStepsToTheOnlySideWithRoom()
	{
		GameLogic logic = Logic(new[] { (2, 0), (2, 1) }, At("living", 0, 0, 83));
		Board board = logic._board;

		logic.AutoStep();

		Assert.True(Assert.Single(board._lstLivingTile).IsCoordEqualTo(Cell(1, 0)));
		for (int x = 0; x < 3; x++)
		{
			for (int y = 0; y < 2; y++)
			{
				Assert.True((x > 0) == board.IsBoardTileOccupied(Cell(x, y)), "cell " + x + "," + y);
			}
		}
	}

	[Fact]
	public void BigGuyKilledByClearsBesideItLeavesTheBoardAndWins()
	{
		// Rows 2 and 5 (x 2..6) and column 2 (y 1..5) are lines at the start, around the 2x2 creature on (3,3):
		// six of their balls touch it, one more than its five lives.
		StageConfig cfg = MapConfig(null, At("living", 3, 3, 83), Line(Red, 2, 2, 1, 0, 5), Line(Red, 2, 5, 1, 0, 5), Ball(2, 1, Red), Ball(2, 3, Red), Ball(2, 4, Red));
		cfg.para1Type = (int)WZLZClearModeType.BigGuy;
		cfg.para1Value = 1;
		GameLogic logic = new GameLogic().initWithConfig(cfg);

		StepResult sr = logic.NewGameStep();

		Assert.True(Assert.Single(sr.clearResult.lstDeadLivingTile).IsBigGuy());
		Assert.Empty(logic._board._lstLivingTile);
		Assert.True(logic._board.IsBoardTileEmpty(Cell(4, 4)));
		Assert.Equal(WZLZGameStatus.Win, sr.gameStatus);
	}

	[Fact]
	public void ComboCountsClearingStepsUntilNewBallsFall()
	{
		GameLogic logic = Logic(null, Line(Red, 0, 4, 1, 0, 4), Ball(4, 8, Red), Line(Blue, 0, 6, 1, 0, 4), Ball(8, 6, Blue));
		Board board = logic._board;

		logic.AddScore(logic.StepBall(board.GetBallTile(4, 8), Cell(4, 4)));
		Assert.Equal(1, logic.GetCombo());
		logic.AddScore(logic.StepBall(board.GetBallTile(8, 6), Cell(4, 6)));
		Assert.Equal(2, logic.GetCombo());
		Assert.Equal(2 * (4 * WZLZDefine.ScorePerMoveLenth + 5 * WZLZDefine.ScorePerBall), logic.GetScore());

		logic.AfterStep();
		Assert.Equal(0, logic.GetCombo());
	}

	[Fact]
	public void BoxesTakeAHitPerClearBesideThemAndCountWhenOpened()
	{
		GameLogic logic = Logic(null, Line(Red, 4, 7, 1, 0, 4), Ball(8, 0, Red), At("special", 5, 8, 91), At("special", 6, 8, 92), At("special", 7, 8, 93));
		Board board = logic._board;

		StepResult sr = logic.StepBall(board.GetBallTile(8, 0), Cell(8, 7));

		Assert.Null(board.GetBox(5, 8));
		Assert.True(board.IsBoardTileEmpty(Cell(5, 8)));
		Assert.Equal(1, logic.GetSilverBoxCount());
		Assert.Equal(0, logic.GetGoldenBoxCount());
		Assert.Equal(1, board.GetBox(6, 8).GetBlood());
		Assert.Equal(2, board.GetBox(7, 8).GetBlood());
		Assert.Equal(2, sr.clearResult.lstBeAttackedSpecialTile.Count);
	}

	[Fact]
	public void NewBallsAreThePreviewedOnesAndANewPreviewFollows()
	{
		StageConfig cfg = MapConfig(null, Ball(0, 0, Red));
		cfg.specificColor = "1;2;3;4;5;6;7";
		GameLogic logic = new GameLogic().initWithConfig(cfg);
		Board board = logic._board;
		List<BallColor> previewed = logic.getNextGenerateTiles().Select(t => ((BallTile)t).GetColor()).ToList();
		Assert.Equal(3, previewed.Count);

		logic.StepBall(board.GetBallTile(0, 0), Cell(0, 1));
		Assert.Single(board._lstBalls);
		StepResult after = logic.AfterStep();

		Assert.Equal(previewed, after.lstNewTiles.Select(t => ((BallTile)t).GetColor()));
		Assert.Equal(4, board._lstBalls.Count);
		Assert.All(after.lstNewTiles, t => Assert.True(board.IsBoardTileOccupied(t)));
		Assert.Equal(3, logic.getNextGenerateTiles().Count);
	}
}
