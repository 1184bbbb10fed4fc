/*
 * Runs one stage of a line-clearing board game. It wraps a Board, a StageGoal and a queue of
 * upcoming tiles, and turns each player or board action into a StepResult. initWithConfig must run
 * first. After that a turn can use GetMoveArea or PreStep for a preview, StepBall, StepSpecialTile
 * or UseClearItem to act, AfterStep to spawn the queued tiles, and AutoStep to move conveyors,
 * windmills, creatures and clouds. Every step ends by clearing lines, passing the ClearResult to
 * StageGoal.Update and recomputing status. Score, combo, box tallies, the endless-mode level and
 * an undo stack of board snapshots are kept alongside.
 */
using System;
using System.Collections.Generic;
using EndlessModeHelperNameSpace;
using TTQuery;
using UnityEngine;
using System.Linq;

namespace WuZiLianZhu
{
    /// <summary>
    /// Most public methods change _board and _stageGoal in place. Each StepResult stores the same
    /// _stageGoal reference, so a result kept from an earlier step shows goal values as they are
    /// now, not as they were then.
    /// </summary>
    public class GameLogic
    {
        private StageConfig _stageConfig;
        /// <summary>
        /// Holds the value last computed by updateGamesStatus. It stays ReadyToStart until the
        /// first step that calls it.
        /// </summary>
        private WZLZGameStatus status;
        public StageGoal _stageGoal;
        public Board _board;
        /// <summary>
        /// Holds the snapshot most recently built by SaveLastStep or taken by LoadLastStep. Both
        /// initWithConfig and the end of LoadLastStep set it back to null.
        /// </summary>
        public LastStep _lastSetp;
        /// <summary>
        /// Undo stack: SaveLastStep pushes at the end and LoadLastStep pops from the end, so each
        /// load undoes the most recent save.
        /// </summary>
        public List<LastStep> _lstLastStep;
        /// <summary>
        /// Upcoming spawns, read by position during generation and then replaced by
        /// generateNextColorTiles. Callers read it through getNextGenerateTiles.
        /// </summary>
        private List<TileBase> lstNextGenerateTiles;
        /// <summary>
        /// AfterStep resets it to zero, and AddScore raises it when a step clears at least one
        /// ball.
        /// </summary>
        private int _combo;
        private int _score;
        /// <summary>
        /// Only assigned in Endless mode. It starts at the first level config and
        /// UpdateEndlessModeLevel moves it forward.
        /// </summary>
        private EndlessStageLevelConfig _crtEndlessModeCfg;
        /// <summary>
        /// Running totals of boxes cleared, one per box kind, kept for the whole game by
        /// updateBoxCount.
        /// </summary>
        private int _silverBoxCount = 0;
        private int _goldenBoxCount = 0;
        private int _diamondBoxCount = 0;
        /// <summary>
        /// Supplies the next tiles in non-endless modes. Its state lives across calls, so each
        /// spawn batch continues its sequence.
        /// </summary>
        private NextBallGenerator _nextBallGenerator;

        /// <summary>
        /// Leaves every field null. initWithConfig must be called before any other member, because
        /// they use _board, _stageGoal and _stageConfig without checks. PrintBoard is the one
        /// exception.
        /// </summary>
        public GameLogic()
        {

        }
        /// <summary>
        /// Builds a fresh board, goal and tile queue from the config and returns this so calls can
        /// be chained. The order matters: _board and _crtEndlessModeCfg are set before
        /// generateNextColorTiles, because the endless branch of that method reads both.
        /// </summary>
        public GameLogic initWithConfig(StageConfig cfg)
        {
			_lastSetp = null;

            _stageConfig = cfg;
            _score = 0;

            _board = new Board().InitWithConfig(cfg);
            _stageGoal = new StageGoal().Init(cfg);

            status = WZLZGameStatus.ReadyToStart;

            // Endless mode starts at element 0 of the level list, so an endless config needs at
            // least one level entry.
            if (cfg.stageMode == WZLZStageMode.Endless)
            {
                _crtEndlessModeCfg = cfg.lstEndlessStageLevelConfig[0];
            }
            _nextBallGenerator = new NextBallGenerator().Init(cfg);
            // Fills the first preview batch so that getNextGenerateTiles has something to show
            // before the first AfterStep.
            generateNextColorTiles();
            _lstLastStep = new List<LastStep>();
            return this;
        }

        /// <summary>
        /// Only a tile whose runtime type is exactly BallTile is checked, because GetType is
        /// compared for equality. For any other tile the result is an empty list, never null.
        /// </summary>
        private List<BallTile> getAheadClearBalls(PreStepResult preStep)
        {
            List<BallTile> lstAheadClearBall = new List<BallTile>();
            TileBase tileFrom = preStep.pickedTile;
            if (tileFrom.GetType() == typeof(BallTile))
            {
                BallTile ball = (BallTile)tileFrom;
                lstAheadClearBall = _board.GetAheadClearBalls(ball, preStep.desTile);
            }
            return lstAheadClearBall;
        }

        /// <summary>
        /// Builds a preview without changing the board. A picked tile that holds a stick grenade
        /// goes to the grenade search and gets no ahead-clear list. For any other tile the path
        /// comes from A*. When no path exists, lstPathSegment and lstAheadDestoryBall keep whatever
        /// PreStepResult starts them with.
        /// </summary>
        public PreStepResult PreStep(TileBase tilePicked, TileBase tileGoal)
        {
            SpecialTile stickGrenage = _board.GetStickGrenade(tilePicked);
            if (stickGrenage != null)
            {
                return PreStepStickGrenade(tilePicked, tileGoal);
            }

            PreStepResult result = new PreStepResult();
            result.pickedTile = tilePicked;
            result.desTile = tileGoal;
            List<PathSegment> lstPathSegment = _board.AStarPathFinding(tilePicked, tileGoal);
            if (lstPathSegment != null)
            {
                result.lstPathSegment = lstPathSegment;
            }

            if (result.lstPathSegment != null)
            {
                result.lstAheadDestoryBall = getAheadClearBalls(result);
            }
            return result;
        }

        /// <summary>
        /// Lists every cell the picked tile could move to. A stick grenade is tested against all
        /// board tiles, occupied ones included, since its search handles targets itself. Any other
        /// tile is tested only against unoccupied cells. One path search runs per board tile, so
        /// the cost grows with board size.
        /// </summary>
        public List<TileBase> GetMoveArea(TileBase tilePicked)
        {
            List<TileBase> lstArea = new List<TileBase>();
            SpecialTile stickGranade = _board.GetStickGrenade(tilePicked);
            if (stickGranade != null)
            {
                foreach (BoardTile bt in _board._lstBoardTiles)
                {
                    List<PathSegment> lstSegment = _board.PathFindingForStickGrenade(tilePicked, bt);
                    if (lstSegment != null)
                    {
                        lstArea.Add(bt);
                    }
                }
            }
            else
            {
                foreach (BoardTile bt in _board._lstBoardTiles)
                {
                    if (bt.IsOccupied())
                    {
                        continue;
                    }
                    List<PathSegment> lstSegment = _board.AStarPathFinding(tilePicked, bt);
                    if (lstSegment != null)
                    {
                        lstArea.Add(bt);
                    }

                }
            }
            return lstArea;
        }

        /// <summary>
        /// Returns the unoccupied cells that have no A* path from the picked tile. For example,
        /// with 61 unoccupied cells of which 50 are reachable, 11 cells come back.
        /// </summary>
        public List<TileBase> GetStopArea(TileBase tilePicked)
        {
            List<TileBase> lstArea = new List<TileBase>();
            foreach (BoardTile bt in _board._lstBoardTiles)
            {
                if (bt.IsOccupied())
                {
                    continue;
                }
                List<PathSegment> lstSegment = _board.AStarPathFinding(tilePicked, bt);
                if (lstSegment == null)
                {
                    lstArea.Add(bt);
                }

            }
            return lstArea;
        }

        /// <summary>
        /// Collects the cells a player may pick up: each cell holding a ball, and, where there is
        /// no ball, each cell holding a stick grenade. Bombs are not added here.
        /// </summary>
        public List<TileBase> GetMovableTileArea(TileBase tilePicked)
        {
            List<TileBase> lstArea = new List<TileBase>();

            foreach (BoardTile bt in _board._lstBoardTiles)
            {
                BallTile ballTile = _board.GetBallTile(bt.GetX(), bt.GetY());
                if (ballTile != null)
                {
                    lstArea.Add(bt);
                }
                else
                {
                    SpecialTile stickGranade = _board.GetStickGrenade(bt);
                    if (stickGranade != null)
                    {
                        lstArea.Add(bt);
                    }
                }
            }
            return lstArea;
        }

        /// <summary>
        /// Works like PreStep but uses the grenade search. It never fills lstAheadDestoryBall.
        /// </summary>
        public PreStepResult PreStepStickGrenade(TileBase tilePicked, TileBase tileGoal)
        {
            PreStepResult result = new PreStepResult();
            result.pickedTile = tilePicked;
            result.desTile = tileGoal;
            List<PathSegment> lstPathSegment = _board.PathFindingForStickGrenade(tilePicked, tileGoal);
            if (lstPathSegment != null)
            {
                result.lstPathSegment = lstPathSegment;
            }
            return result;
        }

        /// <summary>
        /// Searches for the path again instead of reusing the preview. If none is found it returns
        /// null and the board is unchanged. Otherwise it empties the source cell, removes the old
        /// ball and places a copy at the goal, in that order, and then clears lines through the
        /// moved ball. tileFrom keeps the old coordinates and tileTo holds the new ball.
        /// </summary>
        public StepResult StepBall(BallTile ballPicked, TileBase tileGoal)
        {
            List<PathSegment> lstPath = _board.AStarPathFinding(ballPicked, tileGoal);
            if (lstPath == null)
            {
                TTPLogger.LogWarning("Cant find path from " + ballPicked.GetCoordString() + " to " + tileGoal.GetCoordString());
                _board.PrintBoard();
                return null;
            }
            _board.PrintBoard();
            // The source cell gets a new Empty board tile rather than a changed flag on the
            // existing one.
            BoardTile emptyBoardTile = new BoardTile(ballPicked.GetX(), ballPicked.GetY(), BoardTileType.Empty);
            BallTile newBallTile = new BallTile(tileGoal.GetX(), tileGoal.GetY(), ballPicked);

            _board.SetBoardTile(emptyBoardTile);
            _board.ClearBall(ballPicked);
            _board.SetBall(newBallTile);

            StepResult result = new StepResult();
            // Passing the moved ball limits the line check to lines through its new cell.
            ClearResult clearResult = _board.ClearColorLine(newBallTile);
            _stageGoal.Update(clearResult);

            result.stageGoal = _stageGoal;
            result.tileFrom = ballPicked;
            result.tileTo = newBallTile;
            result.lstPathSegment = lstPath;
            result.clearResult = clearResult;
            // Status is computed after the goal update, so a move that completes the goal counts
            // as a Win even if it also fills the board.
            result.gameStatus = updateGamesStatus();
            updateBoxCount(result);
            TTPLogger.Log("Step Result==================");
            _board.PrintBoard();
            return result;
        }

        /// <summary>
        /// Only stick grenades and bombs get a path. Any other special tile leaves lstPath null,
        /// which logs a warning and returns null without changes. A bomb uses the same A* search as
        /// a ball. A grenade uses its own search and clears the tiles at the goal.
        /// </summary>
        public StepResult StepSpecialTile(SpecialTile tilePicked, TileBase tileGoal)
        {
            TTPLogger.Log("StepSpecial: " + tilePicked.GetCoordString() + " - " + tileGoal.GetCoordString());
            _board.PrintBoard();
            List<PathSegment> lstPath = null;
            if (tilePicked.IsStickGrenade())
            {
                lstPath = _board.PathFindingForStickGrenade(tilePicked, tileGoal);
            }
            else if (tilePicked.IsBomb())
            {
                lstPath = _board.AStarPathFinding(tilePicked, tileGoal);
            }
            if (lstPath != null)
            {
                StepResult sr = new StepResult();
                ClearResult cr = null;
                if (tilePicked.IsBomb())
                {
                    cr = _board.MoveBomb(tilePicked, tileGoal);
                }
                else if (tilePicked.IsStickGrenade())
                {
                    cr = stepStickGrenade(tilePicked, tileGoal);
                }
                _stageGoal.Update(cr);

                sr.stageGoal = _stageGoal;
                sr.tileFrom = tilePicked;
                // tileTo is the goal tile exactly as passed in. StepBall instead reports the newly
                // placed ball.
                sr.tileTo = tileGoal;
                sr.lstPathSegment = lstPath;
                sr.clearResult = cr;
                sr.gameStatus = updateGamesStatus();
                updateBoxCount(sr);
                TTPLogger.Log("Step Result==================");
                _board.PrintBoard();
                return sr;
            }
            else
            {
                TTPLogger.LogWarning("Cant find path from " + tilePicked.GetCoordString() + " to " + tileGoal.GetCoordString());
                _board.PrintBoard();
                return null;
            }
        }

        /// <summary>
        /// Used once at game start. Windmills act first, then a clear over the whole board (null
        /// tile) removes lines that were already in the starting layout or that the wind created.
        /// This step does not update the box tallies.
        /// </summary>
        public StepResult NewGameStep()
        {
            StepResult result = new StepResult();
            // The result's list field is passed by ref, so the board fills or replaces it directly
            // inside the StepResult.
            moveAllWindmill(ref result.lstWindmillChangeResult);
            ClearResult clearResult = _board.ClearColorLine(null, result.lstNewTiles);
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.clearResult = clearResult;
            result.gameStatus = updateGamesStatus();
            TTPLogger.Log("FirstStep Done: ");
            _board.PrintBoard();
            return result;
        }

        /// <summary>
        /// Completing the goal is checked first, so it wins over a full board. A board with zero
        /// empty tiles is a Lose. Otherwise the status is InProgress, which also replaces
        /// ReadyToStart. In TimeLimit mode the shared timer stops on either ending.
        /// </summary>
        private WZLZGameStatus updateGamesStatus()
        {
            status = WZLZGameStatus.InProgress;
            if (_stageGoal.IsCompleted())
            {
                status = WZLZGameStatus.Win;
                if (_stageConfig.stageMode == WZLZStageMode.TimeLimit)
                {
                    GameLogicTimer.sharedGameLogicTimer().Stop();
                }
            }
            else if (_board.GetEmptyTiles().Count == 0)
            {
                status = WZLZGameStatus.Lose;
                if (_stageConfig.stageMode == WZLZStageMode.TimeLimit)
                {
                    GameLogicTimer.sharedGameLogicTimer().Stop();

                }
            }
            return status;
        }

        /// <summary>
        /// Applies a windmill turn on its own: wind, a full-board clear, a goal update and the
        /// status. Unlike the other steps it does not update the box tallies.
        /// </summary>
        public StepResult WindStep()
        {
            StepResult result = new StepResult();
            moveAllWindmill(ref result.lstWindmillChangeResult);
            ClearResult clearResult = _board.ClearColorLine(null, result.lstNewTiles);
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.clearResult = clearResult;            
            result.gameStatus = updateGamesStatus();            
            _board.PrintBoard();
            return result;
        }

        /// <summary>
        /// Returns false at once when there are no balls. Otherwise it returns true as soon as
        /// Board.BallCanOperate accepts any ball.
        /// </summary>
        public bool HasBallToOperate()
        {
            if (_board._lstBalls.Count == 0)
            {
                return false;
            }
            foreach (BallTile bt in _board._lstBalls) {
                if (_board.BallCanOperate(bt))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Spawns the queued tiles, then runs the windmills, then clears lines with the new tiles
        /// passed in. The assistant flag switches spawning to the version that places one ball next
        /// to a suggested spot.
        /// </summary>
        public StepResult AfterStep(bool isOpenDifficultyAssistant = false)
        {
            StepResult result = new StepResult();
            // Because _combo is zeroed here, the count kept by AddScore only covers steps made
            // since the last spawn.
            _combo = 0;
            if (isOpenDifficultyAssistant)
            {
                result.lstNewTiles = generateNewTilesOnBoardByAssistant();
            }
            else
            {
                result.lstNewTiles = generateNewTilesOnBoard();
            }
            moveAllWindmill(ref result.lstWindmillChangeResult);
            ClearResult clearResult = _board.ClearColorLine(null, result.lstNewTiles);
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.clearResult = clearResult;
            result.gameStatus = updateGamesStatus();
            updateBoxCount(result);
            TTPLogger.Log("AfterStep Done: ");
            _board.PrintBoard();
            return result;
        }

        /// <summary>
        /// Moves the environment in a fixed order: conveyors, windmills, caterpillars, fly bugs,
        /// big guys, clouds, then a full clear. Creatures choose targets from the cells left empty
        /// by the steps before them, so changing the order changes where they end up.
        /// </summary>
        public StepResult AutoStep()
        {
            _board.PrintBoard();
            StepResult result = new StepResult();            
            moveAllConveyor(ref result.lstConveyorChangeResult);
            moveAllWindmill(ref result.lstWindmillChangeResult);
            moveAllCaterpillar();
            moveAllFlyBug();
            moveAllBigGuy();
            moveAllCloud();
            ClearResult clearResult = _board.ClearColorLine(null, result.lstNewTiles);
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.clearResult = clearResult;
            result.gameStatus = updateGamesStatus();
            updateBoxCount(result);
            TTPLogger.Log("BeforeAfterStep Done: ");
            _board.PrintBoard();
            return result;
        }

        /// <summary>
        /// Picks the tool by its exact runtime type. When a tool finds nothing to act on it returns
        /// null and nothing is updated. Otherwise the goal, status and box tallies are updated and
        /// the target is reported as both tileFrom and tileTo, with no path.
        /// </summary>
        public StepResult UseClearItem(GameToolBase item, TileBase tileGoal)
        {
            StepResult result = new StepResult();
            ClearResult clearResult = null;
            List<TileBase> lstTiles = _board.GetAllTileAt(tileGoal);
            if (item.GetType() == typeof(SpriteHammer))
            {
                // The hammer needs at least one tile at the target cell.
                if (lstTiles.Count < 1)
                {
                    return null;
                }
                clearResult = useHammerAndClearDestinationTiles(tileGoal, lstTiles);
            }
            else if (item.GetType() == typeof(SpriteWand))
            {
                // Each BallTile at the cell calls the wand again and replaces clearResult, so only
                // the last ball's result is kept. With no ball the item returns null.
                foreach (TileBase tb in lstTiles)
                {
                    if (tb.GetType() == typeof(BallTile))
                    {
                        BallTile ball = (BallTile)tb;
                        clearResult = useWandAndClearDestinationTiles(ball);
                    }
                }
                if (clearResult == null)
                {
                    return null;
                }
            }
            else if (item.GetType() == typeof(SpriteChainBomb))
            {
                foreach (TileBase tb in lstTiles)
                {
                    if (tb.GetType() == typeof(BallTile))
                    {
                        BallTile ball = (BallTile)tb;
                        clearResult = useChainBombAndClearDestinationTiles(ball);
                    }
                }
                if (clearResult == null)
                {
                    return null;
                }
            }
            else if (item.GetType() == typeof(SpriteCrossBomb))
            {
                clearResult = useCorssBombAndClearDestinationTiles(tileGoal);
                if (clearResult == null)
                {
                    return null;
                }

            }
            else if (item.GetType() == typeof(SpriteBigBang))
            {
                SpriteBigBang bigBang = (SpriteBigBang)item;
                // Clears ClearTitleCount randomly chosen tiles rather than the tapped cell.
                clearResult = useBigBangAndClearRandTiles(bigBang.ClearTitleCount);
                if (clearResult == null)
                {
                    return null;
                }
            }
            else if (item.GetType() == typeof(SpriteSkillHammer))
            {
                clearResult = useArea9AndClearDestinationTiles(tileGoal);
                if (clearResult == null)
                {
                    return null;
                }
            }
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.tileFrom = tileGoal;
            result.tileTo = tileGoal;
            result.lstPathSegment = null;
            result.clearResult = clearResult;
            result.gameStatus = updateGamesStatus();
            updateBoxCount(result);
            return result;
        }

        /// <summary>
        /// Clears the target cell with the flag set to true, then lets any bombs caught in that
        /// clear explode in a chain into the same result.
        /// </summary>
        private ClearResult useHammerAndClearDestinationTiles(TileBase tileGoal, List<TileBase> lstTiles)
        {
            ClearResult result = new ClearResult();
            _board.ClearThisTile(tileGoal, ref result, true);
            _board.RecursiveBombExplode(ref result);
            return result;
        }

        /// <summary>
        /// The ClearResult created first is replaced by the one Board.ClearSameColor returns.
        /// </summary>
        private ClearResult useWandAndClearDestinationTiles(BallTile ball)
        {
            ClearResult result = new ClearResult();
            result = _board.ClearSameColor(ball);
            return result;
        }
        /// <summary>
        /// The ClearResult created first is replaced by the one Board.ClearChainColor returns.
        /// </summary>
        private ClearResult useChainBombAndClearDestinationTiles(BallTile ball)
        {
            ClearResult result = new ClearResult();
            result = _board.ClearChainColor(ball);
            return result;
        }

        /// <summary>
        /// The ClearResult created first is replaced by the one Board.ClearCrossSprite returns.
        /// </summary>
        private ClearResult useCorssBombAndClearDestinationTiles(TileBase targetTile)
        {
            ClearResult result = new ClearResult();
            result = _board.ClearCrossSprite(targetTile);
            return result;
        }
        /// <summary>
        /// The false argument is passed through to Board.ClearRandTiles unchanged.
        /// </summary>
        private ClearResult useBigBangAndClearRandTiles(int titlesCount)
        {
            ClearResult result = new ClearResult();

            result = _board.ClearRandTiles(titlesCount, false);
            return result;
        }
        /// <summary>
        /// Swaps two tiles through the board and gives the swap back through the ref parameter. It
        /// then clears lines through lastTitle only, so a line formed at firstTitle's new position
        /// is not checked here. Box tallies are not updated.
        /// </summary>
        public StepResult UseChangePlace(TileBase firstTitle, TileBase lastTitle, ref ChangeResult changeResult)
        {
            StepResult result = new StepResult();
            changeResult = new ChangeResult();
            changeResult = _board.ClearAndChangeEachOther(firstTitle, lastTitle);
            ClearResult clearResult = _board.ClearColorLine(lastTitle);
            _stageGoal.Update(clearResult);
            result.stageGoal = _stageGoal;
            result.tileFrom = firstTitle;
            result.tileTo = lastTitle;
            result.lstPathSegment = null;
            result.clearResult = clearResult;
            result.gameStatus = updateGamesStatus();
            return result;
        }
        /// <summary>
        /// The ClearResult created first is replaced by the one Board.ClearArea9Sprite returns.
        /// </summary>
        private ClearResult useArea9AndClearDestinationTiles(TileBase targetTile)
        {
            ClearResult result = new ClearResult();
            result = _board.ClearArea9Sprite(targetTile);
            return result;
        }
        /// <summary>
        /// Records goals and every board layer as new objects and pushes the snapshot onto the undo
        /// stack, so later changes to the live board leave it alone. Special tiles are copied only
        /// when they are bombs, space bombs, stick grenades, ink bottles, windmills, ink or boxes.
        /// Any other special tile is not saved.
        /// </summary>
        public void SaveLastStep()
        {
            _lastSetp = new LastStep();
            foreach(WZLZStageClearGoal goal in _stageGoal.lstClearGoal){
                WZLZStageClearGoal newGoal = new WZLZStageClearGoal(goal.type, goal.value);
                _lastSetp.lstClearGoal.Add(newGoal);
            }
            foreach (BoardTile tile in _board._lstBoardTiles)
            {
                // Only coordinates and the value from GetType are kept for each board cell.
                BoardTile newTile = new BoardTile(tile.GetX(), tile.GetY(), tile.GetType());
                _lastSetp.lstBoardTiles.Add(newTile);
            }
            foreach (BallTile ball in _board._lstBalls)
            {
                BallTile newBall = new BallTile(ball);
                _lastSetp.lstBallTiles.Add(newBall);
            }
            foreach (JellyTile jelly in _board._lstJellyTiles)
            {
                // The jelly level goes both to the constructor and to the setter, so the copy
                // keeps it whatever the constructor does with that argument.
                JellyTile newJelly = new JellyTile(jelly.GetX(),jelly.GetY(),jelly.GetJellylevel());
                newJelly.SetJellylevel(jelly.GetJellylevel());
                _lastSetp.lstJellyTile.Add(newJelly);
            }
            foreach (SpecialTile specialTile in _board._lstSpecialTiles)
            {
                if (specialTile.IsBomb())
                {
                    // Bombs and space bombs keep their bomb type, and windmills keep their wind
                    // direction. The remaining kinds are rebuilt from coordinates and type alone.
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.Bomb, specialTile.GetBombType());
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
                else if (specialTile.IsSpaceBomb())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.SpaceBomb, specialTile.GetBombType());
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
                else if (specialTile.IsStickGrenade())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.StickGrenade);
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
                else if (specialTile.IsInkBottle())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.InkBottle);
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
                else if (specialTile.IsWindmill())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.Windmill, specialTile.GetWindDirection());
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
                else if (specialTile.IsInk() || specialTile.IsBox())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), specialTile.GetSpecialType());
                    _lastSetp.lstSpecialTile.Add(newSpecial);
                }
            }
            foreach (WallTile wallTile in _board._lstWallTiles)
            {
                // A wall is rebuilt with its type and equipment, and its level is set afterwards.
                WallTile newWall = new WallTile(wallTile.GetX(), wallTile.GetY(), wallTile.GetWallType(),wallTile.GetWallEquip());
                newWall.SetWallLevel(wallTile.GetWallLevel());
                _lastSetp.lstWallTiles.Add(newWall);
            }
            foreach (FloorTile floorTile in _board._lstFloorTile)
            {
                // Every floor tile is recorded as a conveyor, together with its direction.
                FloorTile newFloor = new FloorTile(floorTile.GetX(),floorTile.GetY(),FloorTileType.Conveyor,floorTile.GetConveyorDirection());
                _lastSetp.lstFloorTile.Add(newFloor);
            }
            foreach (CoveredTile coveredTile in _board._lstCoveredTile)
            {
                // Covered and living tiles use their copy constructors, so the snapshot has its
                // own objects.
                CoveredTile newCovered = new CoveredTile(coveredTile);
                _lastSetp.lstCoveredTile.Add(newCovered);
            }
            foreach (LivingTile livingTile in _board._lstLivingTile)
            {
                LivingTile newLiving = new LivingTile(livingTile);
                _lastSetp.lstLivingTile.Add(newLiving);
            }
            _lstLastStep.Add(_lastSetp);
        }
        /// <summary>
        /// Pops the newest snapshot and rebuilds each board list and the goal list from it with new
        /// objects. An empty stack returns with no change. Score, combo, queued tiles, box tallies
        /// and status are not restored here.
        /// </summary>
        public void LoadLastStep()
        {
			if (_lstLastStep.Count > 0)
			{
				_lastSetp = _lstLastStep [_lstLastStep.Count -1];
			} else {
				return;
			}

			if (_lastSetp == null)
				return;

            // The snapshot is removed before rebuilding, so calling this again goes one more save
            // back.
            _lstLastStep.Remove (_lastSetp);

            // New lists are assigned instead of clearing the old ones, so any outside reference to
            // a previous list keeps the state from before the undo.
            _board._lstBoardTiles = new List<BoardTile>();
            _board._lstBalls = new List<BallTile>();
            _board._lstJellyTiles = new List<JellyTile>();
            _board._lstSpecialTiles = new List<SpecialTile>();
            _board._lstCoveredTile = new List<CoveredTile>();
            _board._lstWallTiles = new List<WallTile>();
            _board._lstLivingTile = new List<LivingTile>();
            _board._lstFloorTile = new List<FloorTile>();
            _stageGoal.lstClearGoal = new List<WZLZStageClearGoal>();
            foreach (WZLZStageClearGoal goal in _lastSetp.lstClearGoal)
            {
                WZLZStageClearGoal newGoal = new WZLZStageClearGoal(goal.type, goal.value);
                _stageGoal.lstClearGoal.Add(newGoal);
            }
            foreach (BoardTile tile in _lastSetp.lstBoardTiles)
            {
                BoardTile newTile = new BoardTile(tile.GetX(), tile.GetY(), tile.GetType());
                _board._lstBoardTiles.Add(newTile);
            }
            foreach (BallTile ball in _lastSetp.lstBallTiles)
            {
                BallTile newBall = new BallTile(ball);
                _board._lstBalls.Add(newBall);
            }
            foreach (JellyTile jelly in _lastSetp.lstJellyTile)
            {
                JellyTile newJelly = new JellyTile(jelly.GetX(), jelly.GetY(), jelly.GetJellylevel());
                newJelly.SetJellylevel(jelly.GetJellylevel());
                _board._lstJellyTiles.Add(newJelly);
            }
            foreach (SpecialTile specialTile in _lastSetp.lstSpecialTile)
            {
                if (specialTile.IsBomb())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.Bomb, specialTile.GetBombType());
                    _board._lstSpecialTiles.Add(newSpecial);
                }
                else if (specialTile.IsSpaceBomb())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.SpaceBomb, specialTile.GetBombType());
                    _board._lstSpecialTiles.Add(newSpecial);
                }
                else if (specialTile.IsStickGrenade())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.StickGrenade);
                    _board._lstSpecialTiles.Add(newSpecial);
                }
                else if (specialTile.IsInkBottle())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.InkBottle);
                    _board._lstSpecialTiles.Add(newSpecial);
                }
                else if (specialTile.IsWindmill())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), SpecialTileType.Windmill, specialTile.GetWindDirection());
                    _board._lstSpecialTiles.Add(newSpecial);
                }
                else if (specialTile.IsInk() || specialTile.IsBox())
                {
                    SpecialTile newSpecial = new SpecialTile(specialTile.GetX(), specialTile.GetY(), specialTile.GetSpecialType());
                    _board._lstSpecialTiles.Add(newSpecial);
                }
            }
            foreach (WallTile wallTile in _lastSetp.lstWallTiles)
            {
                WallTile newWall = new WallTile(wallTile.GetX(), wallTile.GetY(), wallTile.GetWallType(), wallTile.GetWallEquip());
                newWall.SetWallLevel(wallTile.GetWallLevel());
                _board._lstWallTiles.Add(newWall);
            }
            foreach (FloorTile floorTile in _lastSetp.lstFloorTile)
            {
                FloorTile newFloor = new FloorTile(floorTile.GetX(), floorTile.GetY(), FloorTileType.Conveyor, floorTile.GetConveyorDirection());
                _board._lstFloorTile.Add(newFloor);
            }
            foreach (CoveredTile coveredTile in _lastSetp.lstCoveredTile)
            {
                CoveredTile newCovered = new CoveredTile(coveredTile);
                _board._lstCoveredTile.Add(newCovered);
            }
            foreach (LivingTile livingTile in _lastSetp.lstLivingTile)
            {
                LivingTile newLiving = new LivingTile(livingTile);
                _board._lstLivingTile.Add(newLiving);
            }

            // Nothing refers to the popped snapshot after this, so the next SaveLastStep starts
            // fresh.
            _lastSetp = null;
        }
        /// <summary>
        /// Gathers the tiles at the goal cell and hands them to the move-and-clear routine.
        /// </summary>
        private ClearResult stepStickGrenade(SpecialTile tilePicked, TileBase tileGoal)
        {
            List<TileBase> lstTiles = _board.GetAllTileAt(tileGoal);
            ClearResult cr = null;
            cr = moveStickGrenadeAndClearDestinationTiles(tilePicked, tileGoal, lstTiles);
            return cr;

        }

        /// <summary>
        /// Moves a grenade without clearing anything. It is removed from its cell, a new one is
        /// generated at tileGoal, and an empty ClearResult is returned.
        /// </summary>
        private ClearResult moveStickGrenade(SpecialTile tilePicked, TileBase tileGoal)
        {
            ClearResult result = new ClearResult();
            _board.RemoveStickGrenade(tilePicked);
            _board.GenerateStickGrenade(tileGoal);
            return result;
        }

        /// <summary>
        /// Clears the goal cell first, then removes the grenade, then chain-explodes the bombs
        /// caught in the result, then calls RecursiveAddNewBomb with that result. The grenade
        /// itself is added to lstExplodeBomb.
        /// </summary>
        private ClearResult moveStickGrenadeAndClearDestinationTiles(SpecialTile tilePicked, TileBase tileGoal, List<TileBase> lstTiles)
        {
            ClearResult result = new ClearResult();
            _board.ClearThisTile(tileGoal, ref result, true);
            _board.RemoveStickGrenade(tilePicked);
            _board.RecursiveBombExplode(ref result);
			_board.RecursiveAddNewBomb(result);
            result.lstExplodeBomb.Add(tilePicked);
            return result;
        }

        /// <summary>
        /// Asks for three random empty cells and places queued tile i on the i-th cell. For
        /// example, if the board returns only two cells, queue items 0 and 1 are placed and item 2
        /// is dropped when the queue is rebuilt. Walls are created with empty equipment.
        /// </summary>
        private List<TileBase> generateNewTilesOnBoard()
        {
            List<BoardTile> lstEmptyTiles = _board.GetRandomEmptyTiles(3);
            List<TileBase> generateTiles = new List<TileBase>();
            int i = 0;
            foreach (BoardTile nextPos in lstEmptyTiles)
            {
                TileBase next = lstNextGenerateTiles[i++];
                if (next.GetType() == typeof(BallTile))
                {
                    BallTile ball = (BallTile)next;
                    BallTile newBall = new BallTile(nextPos.GetX(), nextPos.GetY(), ball);
                    _board.SetBall(newBall);
                    generateTiles.Add(newBall);
                }
                else if (next.GetType() == typeof(SpecialTile))
                {
                    SpecialTile special = (SpecialTile)next;
                    // Only bombs, ink bottles and boxes are placed from a special queue entry. Any
                    // other special kind puts nothing on the cell.
                    if (special.IsBomb())
                    {
                        SpecialTile newBomb = new SpecialTile(nextPos.GetX(), nextPos.GetY(), SpecialTileType.Bomb, special.GetBombType());
                        _board.SetBomb(newBomb);
                        generateTiles.Add(newBomb);
                    }
                    else if (special.IsInkBottle())
                    {
                        SpecialTile inkBottle = new SpecialTile(nextPos.GetX(), nextPos.GetY(), SpecialTileType.InkBottle);
                        _board.SetInkBottle(inkBottle);
                        generateTiles.Add(inkBottle);
                    }
                    else if (special.IsBox())
                    {
                        SpecialTile newLiving = new SpecialTile(nextPos.GetX(), nextPos.GetY(), special.GetSpecialType());
                        _board.SetBox(newLiving);
                        generateTiles.Add(newLiving);
                    }
                }
                else if (next.GetType() == typeof(WallTile))
                {
                    WallTile wallTile = (WallTile)next;
                    WallTile newWall = new WallTile(nextPos.GetX(), nextPos.GetY(), wallTile.GetWallType(), WallEquipType.Empty);
                    _board.SetWall(newWall);
                    generateTiles.Add(newWall);
                }
                else if (next.GetType() == typeof(LivingTile))
                {
                    LivingTile living = (LivingTile)next;
                    LivingTile newLiving = new LivingTile(nextPos.GetX(), nextPos.GetY(), living.GetLivingType(), 1, 1);
                    _board.SetLivingTile(newLiving);
                    generateTiles.Add(newLiving);
                }
                else if (next.GetType() == typeof(CoveredTile))
                {
                }
            }
            // The queue is rebuilt after placing, so the preview then shows the batch for the next
            // spawn.
            generateNextColorTiles();
            return generateTiles;
        }

        /// <summary>
        /// Places one tile through the board's suggestion routine and up to two more at random. If
        /// the suggestion routine finds no spot, it falls back to the plain three-tile spawn.
        /// </summary>
        private List<TileBase> generateNewTilesOnBoardByAssistant()
        {
            //公平性助手： 在新生成的棋子附近生成下一个棋子(需要把颜色一并带下去)
            //首先优先在已有生成的棋子附近刷新下一个棋子。若无可刷新位置则随机刷新。
            List<TileBase> generateTiles = new List<TileBase>();
            // The queue is passed by ref, so this board call can read or replace
            // lstNextGenerateTiles. The loop below indexes whatever list is left, starting at 0.
            BallTile newBall = _board.GetEmptyNearSuggestionByRand(ref lstNextGenerateTiles);
            //如果保险方案没有符合条件的生成点则返回使用随机生成的方案
            if (newBall == null)
            {
                // Returns before anything is placed, so the normal path uses the full queue.
                return generateNewTilesOnBoard();
            }
            _board.SetBall(newBall);
            generateTiles.Add(newBall);
            Debug.Log ("Assistant—————————X:"+newBall.GetX()+"__Y:"+newBall.GetY());

            // Only two random cells are requested, because the suggested ball already filled the
            // first spot of the batch.
            List<BoardTile> lstEmptyTiles = _board.GetRandomEmptyTiles(2);

            int i = 0;
            foreach (BoardTile nextPos in lstEmptyTiles)
            {
                TileBase next = lstNextGenerateTiles[i++];
                if (next.GetType() == typeof(BallTile))
                {
                    BallTile ball = (BallTile)next;
                    BallTile theBall = new BallTile(nextPos.GetX(), nextPos.GetY(), ball);
                    _board.SetBall(theBall);
                    generateTiles.Add(theBall);
                }
                else if (next.GetType() == typeof(SpecialTile))
                {
                    SpecialTile special = (SpecialTile)next;
                    if (special.IsBomb())
                    {
                        SpecialTile newBomb = new SpecialTile(nextPos.GetX(), nextPos.GetY(), SpecialTileType.Bomb, special.GetBombType());
                        _board.SetBomb(newBomb);
                        generateTiles.Add(newBomb);
                    }
                    else if (special.IsInkBottle())
                    {
                        SpecialTile inkBottle = new SpecialTile(nextPos.GetX(), nextPos.GetY(), SpecialTileType.InkBottle);
                        _board.SetInkBottle(inkBottle);
                        generateTiles.Add(inkBottle);
                    }
                    else if (special.IsBox())
                    {
                        SpecialTile newLiving = new SpecialTile(nextPos.GetX(), nextPos.GetY(), special.GetSpecialType());
                        _board.SetBox(newLiving);
                        generateTiles.Add(newLiving);
                    }
                }
                else if (next.GetType() == typeof(WallTile))
                {
                    WallTile wallTile = (WallTile)next;
                    WallTile newWall = new WallTile(nextPos.GetX(), nextPos.GetY(), wallTile.GetWallType(), WallEquipType.Empty);
                    _board.SetWall(newWall);
                    generateTiles.Add(newWall);
                }
                else if (next.GetType() == typeof(LivingTile))
                {
                    LivingTile living = (LivingTile)next;
                    LivingTile newLiving = new LivingTile(nextPos.GetX(), nextPos.GetY(), living.GetLivingType(), 1, 1);
                    _board.SetLivingTile(newLiving);
                    generateTiles.Add(newLiving);
                }
                else if (next.GetType() == typeof(CoveredTile))
                {
                }
            }
            generateNextColorTiles();
            return generateTiles;
        }

        /// <summary>
        /// Rebuilds the preview batch. The old list object is cleared in place before a new one is
        /// assigned, so a list a caller got earlier from getNextGenerateTiles becomes empty.
        /// </summary>
        private void generateNextColorTiles()
        {
            if (lstNextGenerateTiles != null)
            {
                lstNextGenerateTiles.Clear();
            }

            if (_stageConfig.stageMode == WZLZStageMode.Endless)
            {
                // Endless mode passes the current counts of walls, ink bottles, boxes and three
                // creature kinds to the helper, together with the current level config. The weaker
                // and stronger caterpillars are not included in the creature count.
                int numWalls = _board.GetWallTiles().Count;
                int numInkBottles = _board.GetAllInkBottle().Count;
                int numLivingTiles = _board.GetLivings(LivingTileType.Caterpillar).Count
                                     + _board.GetLivings(LivingTileType.FlyBug).Count
                                     + _board.GetLivings(LivingTileType.BigGuy).Count;
                int numBoxes = _board.GetBoxCount();
                lstNextGenerateTiles = EndlessModeHelper.GenerateNextTiles(_crtEndlessModeCfg, numWalls, numInkBottles,
                    numLivingTiles, numBoxes);
            }
            else
            {
                lstNextGenerateTiles = new List<TileBase>();
                // Other modes always draw exactly three tiles from the generator.
                for (int i = 0; i < 3; i++)
                {
                    TileBase t = _nextBallGenerator.GetNextTile();
                    lstNextGenerateTiles.Add(t);
                }
            }
        }

        /// <summary>
        /// Returns the live list, which the next generateNextColorTiles call clears.
        /// </summary>
        public List<TileBase> getNextGenerateTiles()
        {
            return lstNextGenerateTiles;
        }

        public WZLZGameStatus getGameStatus()
        {
            return status;
        }

        /// <summary>
        /// Spreads ink from one random ink bottle that can reach a free cell. When the freeze flag
        /// is set it is reset to false and nothing spawns on this call. The chosen bottle is added
        /// to the caller's list, which must already exist. The return value is either null or a
        /// list holding the one new ink tile.
        /// </summary>
        public List<SpecialTile> generateAllInk(ref List<SpecialTile> lstInkBottle)
        {
            if (_board.InkBottleFreeze)
            {
                _board.InkBottleFreeze = false;
                return null;
            }
            List<SpecialTile> lstInkBottle2 = _board.GetAllInkBottle();
            List<SpecialTile> lstFreeInkBottles = new List<SpecialTile>();
            foreach (SpecialTile i in lstInkBottle2)
            {
                // This first pass only keeps bottles that have a reachable cell. The chosen cell
                // is picked again below.
                TileBase pos = FindInkBottleConnectArea(i);
                if (pos == null)
                {
                    continue;
                }
                lstFreeInkBottles.Add(i);
            }
            if (lstFreeInkBottles.Count == 0)
            {
                return null;
            }
            int inkBottleIndex = UnityEngine.Random.Range(0, lstFreeInkBottles.Count);
            SpecialTile targetInkBottle = lstFreeInkBottles[inkBottleIndex];
            // Called a second time because of the random tie-break. The board does not change in
            // between, so the bottle still has a target and tb is not null.
            TileBase tb = FindInkBottleConnectArea(targetInkBottle);
            SpecialTile newInk = new SpecialTile(tb.GetX(), tb.GetY(), SpecialTileType.Ink);
            // The ink tile is placed through SetInkBottle, the same setter used for bottles.
            _board.SetInkBottle(newInk);
            lstInkBottle.Add(targetInkBottle);
            return new List<SpecialTile>() { newInk };
        }

        /// <summary>
        /// Returns a random cell among the unoccupied cells, other than the bottle's own, that have
        /// the shortest ink path, or null when none is reachable. For path lengths 3, 2 and 2 found
        /// in that order, the first sets the minimum to 3, the second lowers it to 2 and restarts
        /// the list, and the third ties, so one of the two length-2 cells is chosen.
        /// </summary>
        public TileBase FindInkBottleConnectArea(TileBase inkBottle)
        {
            // Starting value for the minimum. Paths of 99 or more steps are never kept.
            int minPathLenth = 99;
            List<TileBase> lstRst = new List<TileBase>();
            foreach (BoardTile bt in _board._lstBoardTiles)
            {
                if (bt.IsOccupied())
                {
                    continue;
                }
                if (bt.IsCoordEqualTo(inkBottle))
                {
                    continue;
                }
                List<TileBase> path = _board.PathFindingForInkBottle(inkBottle, bt);
                if (path != null)
                {
                    if (path.Count < minPathLenth)
                    {
                        minPathLenth = path.Count;
                        lstRst.Clear();
                        lstRst.Add(bt);
                    }
                    else if (path.Count == minPathLenth)
                    {
                        lstRst.Add(bt);
                    }
                }
            }
            if (lstRst.Count > 0)
            {
                // With integer arguments UnityEngine.Random.Range excludes the upper bound, so
                // every index it returns is valid.
                int index = UnityEngine.Random.Range(0, lstRst.Count);
                return lstRst[index];
            }
            return null;
        }

        /// <summary>
        /// Each caterpillar of the three strengths that is still alive moves to a random connected
        /// empty cell, if the board finds one. Moves happen one after another and update occupancy,
        /// so later caterpillars see the cells earlier ones took.
        /// </summary>
        private void moveAllCaterpillar()
        {
            List<LivingTile> lstCaterpillar = _board.GetLivings(LivingTileType.Caterpillar);
            lstCaterpillar.AddRange(_board.GetLivings(LivingTileType.WeakerCaterpillar));
            lstCaterpillar.AddRange(_board.GetLivings(LivingTileType.StrongerCaterpillar));
            foreach (LivingTile lt in lstCaterpillar)
            {
                if (lt.IsDead())
                {
                    continue;
                }
                BoardTile bt = _board.GetRandomConnectEmptyTile(lt);
                if (bt != null)
                {
                    moveLivingTile(lt, bt);
                }
            }
        }

        /// <summary>
        /// A live fly bug can jump to any random empty cell, not only a connected one.
        /// </summary>
        private void moveAllFlyBug()
        {
            List<LivingTile> lstFlyBug = _board.GetLivings(LivingTileType.FlyBug);
            foreach (LivingTile lt in lstFlyBug)
            {
                if (lt.IsDead())
                {
                    continue;
                }
                List<BoardTile> lstBT = _board.GetRandomEmptyTiles(1);
                if (lstBT.Count > 0)
                {
                    BoardTile bt = lstBT[0];
                    moveLivingTile(lt, bt);
                }
            }
        }

        private void moveAllBigGuy()
        {
            List<LivingTile> lstBigGuy = _board.GetLivings(LivingTileType.BigGuy);
            foreach (LivingTile lt in lstBigGuy)
            {
                moveOneBigGuy(lt);
            }
        }

        /// <summary>
        /// A big guy covers sizeX by sizeY cells starting at its origin. A direction is allowed
        /// only when the whole strip next to that edge lies on the board and is empty. An allowed
        /// direction is chosen at random and the origin moves by one cell. For example, a 2x2 at
        /// (3,4) can move right only if (5,4) and (5,5) are empty. The move sets the origin to
        /// (4,4).
        /// </summary>
        private void moveOneBigGuy(LivingTile bigguy)
        {
            List<Direction> lstDirection = new List<Direction>();
            int x = bigguy.GetX();
            int y = bigguy.GetY();
            int sizeX = bigguy.GetSizeX();
            int sizeY = bigguy.GetSizeY();

            bool canMoveLeft = true;
            for (int yy = y; yy < y + sizeY; yy++)
            {
                // GetBoardTile returning null, which means off the board, blocks the direction
                // just as an occupied cell does.
                BoardTile left = _board.GetBoardTile(x - 1, yy);
                if (left != null && left.IsEmpty())
                {
                    continue;
                }
                else
                {
                    canMoveLeft = false;
                    break;
                }
            }
            if (canMoveLeft)
            {
                lstDirection.Add(Direction.RowLeft);
            }

            bool canMoveRight = true;
            for (int yy = y; yy < y + sizeY; yy++)
            {
                BoardTile right = _board.GetBoardTile(x + sizeX, yy);
                if ((right != null) && right.IsEmpty())
                {
                    continue;
                }
                else
                {
                    canMoveRight = false;
                    break;
                }
            }
            if (canMoveRight)
            {
                lstDirection.Add(Direction.RowRight);
            }

            bool canMoveDown = true;
            for (int xx = x; xx < x + sizeX; xx++)
            {
                BoardTile down = _board.GetBoardTile(xx, y - 1);
                if ((down != null) && down.IsEmpty())
                {
                    continue;
                }
                else
                {
                    canMoveDown = false;
                    break;
                }
            }
            if (canMoveDown)
            {
                lstDirection.Add(Direction.ColDown);
            }

            bool canMoveUp = true;
            for (int xx = x; xx < x + sizeX; xx++)
            {
                BoardTile up = _board.GetBoardTile(xx, y + sizeY);
                if (up != null && up.IsEmpty())
                {
                    continue;
                }
                else
                {
                    canMoveUp = false;
                    break;
                }
            }
            if (canMoveUp)
            {
                lstDirection.Add(Direction.ColUp);
            }

            if (lstDirection.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, lstDirection.Count);
                Direction selectedDir = lstDirection[index];
                if (selectedDir == Direction.RowRight)
                {
                    // The destination passed on is the origin shifted by one. moveLivingTile
                    // builds the whole footprint from that corner.
                    BoardTile right = _board.GetBoardTile(x + 1, y);
                    moveLivingTile(bigguy, right);
                }
                else if (selectedDir == Direction.RowLeft)
                {
                    BoardTile left = _board.GetBoardTile(x - 1, y);
                    moveLivingTile(bigguy, left);
                }
                else if (selectedDir == Direction.ColUp)
                {
                    BoardTile up = _board.GetBoardTile(x, y + 1);
                    moveLivingTile(bigguy, up);
                }
                else if (selectedDir == Direction.ColDown)
                {
                    BoardTile down = _board.GetBoardTile(x, y - 1);
                    moveLivingTile(bigguy, down);
                }
            }
        }

        /// <summary>
        /// Frees every cell of the old footprint and then marks the new footprint occupied. The
        /// order matters when they overlap. For a 2x2 moving from (3,4) to (4,4), column 4 is freed
        /// and then taken again. Doing it the other way round would leave column 4 empty under the
        /// creature.
        /// </summary>
        private void moveLivingTile(LivingTile lt, BoardTile empty)
        {
            int x = lt.GetX();
            int y = lt.GetY();
            int sizeX = lt.GetSizeX();
            int sizeY = lt.GetSizeY();
            for (int xx = x; xx < x + sizeX; xx++)
            {
                for (int yy = y; yy < y + sizeY; yy++)
                {
                    // A plain TileBase is used only to carry coordinates to the board setters.
                    TileBase tb = new TileBase(xx, yy);
                    _board.SetBoardTileEmpty(tb);
                }
            }
            int ex = empty.GetX();
            int ey = empty.GetY();
            for (int xx = ex; xx < ex + sizeX; xx++)
            {
                for (int yy = ey; yy < ey + sizeY; yy++)
                {
                    TileBase tb = new TileBase(xx, yy);
                    _board.SetBoardTileOccupied(tb);
                }
            }
            lt.MoveTo(empty);
        }

        /// <summary>
        /// Asks the board for all conveyors and lets it move them. The changes go into the caller's
        /// list by ref.
        /// </summary>
        private void moveAllConveyor(ref List<ChangeResult> lstConveyorChangeResult)
        {
            List<TileBase> lstConveyor = _board.GetAllConveyors();
            _board.MoveAllConveyor(lstConveyor, ref lstConveyorChangeResult);
        }

        /// <summary>
        /// Asks the board for all windmills and lets it apply their wind. The changes go into the
        /// caller's list by ref.
        /// </summary>
        private void moveAllWindmill(ref List<ChangeResult> lstWindmillChangeResult)
        {
            List<TileBase> lstWind = _board.GetWindmill();
            _board.ActiveAllWindmill(lstWind, ref lstWindmillChangeResult);
        }

        /// <summary>
        /// Each cloud moves onto a random connected ball chosen by the board, and stays put when
        /// none is found.
        /// </summary>
        private void moveAllCloud()
        {
            List<CoveredTile> lstCloud = _board.GetAllCloud();
            foreach (CoveredTile ct in lstCloud)
            {
                BallTile bt = _board.GetRandomConnectBallTile(ct);
                if (bt != null)
                {
                    moveCloudTile(ct, bt);
                }
            }
        }

        /// <summary>
        /// Only the cloud's own coordinates change through MoveTo. Board occupancy is not touched
        /// here.
        /// </summary>
        private void moveCloudTile(CoveredTile cloud, TileBase target)
        {
            TileBase dummyOldTile = new TileBase(cloud.GetX(), cloud.GetY());
            cloud.MoveTo(target);
        }

        /// <summary>
        /// With no specific colors (null, empty or "0") it picks uniformly among the first
        /// colorCount colors. Otherwise it picks one entry of a semicolon list and converts it to
        /// the 0-based enum, so "2;5" gives BallColor 1 or 4. A non-numeric entry makes int.Parse
        /// throw.
        /// </summary>
        private BallColor getRandomBallColor()
        {
            string specificColor = _stageConfig.specificColor;
            int colorCount = 0;
            int i = 0;
            if (specificColor == "0" || string.IsNullOrEmpty(specificColor))
            {
                colorCount = _stageConfig.colorCount;
                i = UnityEngine.Random.Range(0, colorCount);
            }
            else
            {
                string[] sa = specificColor.Split(';');
                colorCount = sa.Length;
                int rand = UnityEngine.Random.Range(0, colorCount);
                i = int.Parse(sa[rand]) - 1; //0 for no color, so need minus 1
            }
            return (BallColor)i;
        }

        public int GetScore()
        {
            return _score;
        }

        public void SetScore(int score)
        {
            _score = score;
        }

        /// <summary>
        /// Adds path, ball, jelly, wall, creature and ink points for one step, then checks for an
        /// endless-mode level-up. The combo goes up only when at least one ball was cleared and
        /// addCombo is true.
        /// </summary>
        public void AddScore(StepResult stepResult, bool addCombo = true)
        {
            ClearResult clearResult = stepResult.clearResult;
            if (clearResult != null
                && clearResult.lstBall != null
                && (clearResult.lstBall.Count > 0)
                && addCombo)
            {
                _combo++;

            }
            //--------MOVE-LENTH-SCORE--------
            if (stepResult.lstPathSegment != null)
            {
                foreach (PathSegment ps in stepResult.lstPathSegment)
                {
                    // Each segment earns points for its steps, which is its cells minus one. For
                    // segments of 4 and 3 cells, that gives 3 + 2 = 5 times ScorePerMoveLenth. An
                    // empty segment would come to -1 and is clamped to 0.
                    int pathLenScore = (ps.lstPath.Count - 1) * WZLZDefine.ScorePerMoveLenth;
                    if (pathLenScore < 0)
                    {
                        pathLenScore = 0;
                    }
                    _score += pathLenScore;
                }
            }
            //--------BALL-SCORE----------
            if (clearResult.lstBall != null)
            {
                int lstBallScore = 0;
                // Each cleared ball earns the same flat amount, so this comes to the ball count
                // times ScorePerBall.
                foreach (BallTile bt in stepResult.clearResult.lstBall)
                {
                    lstBallScore += WZLZDefine.ScorePerBall;
                }
                _score += lstBallScore;
            }
            //--------JELLY-SCOTR---------
            if (clearResult.lstJelly != null)
            {
                int lstJellyScore = clearResult.lstJelly.Count * WZLZDefine.ScorePerJelly;
                _score += lstJellyScore;
            }            
            //--------WALL-SCORE----------
            if (clearResult.lstWallTile != null)
            {
                int lstWallScore = clearResult.lstWallTile.Count * WZLZDefine.ScorePerWall;
                _score += lstWallScore;
            }            
            //--------------living tile score------
            if (clearResult.lstDeadLivingTile != null)
            {
                foreach (LivingTile living in clearResult.lstDeadLivingTile)
                {
                    if (living.GetLivingType() == LivingTileType.WeakerCaterpillar)
                    {
                        _score += WZLZDefine.ScorePerWeakCaterpillar;
                    }
                    else if (living.GetLivingType() == LivingTileType.Caterpillar)
                    {
                        _score += WZLZDefine.ScorePerCaterpillar;
                    }
                    else if (living.GetLivingType() == LivingTileType.StrongerCaterpillar)
                    {
                        _score += WZLZDefine.ScorePerStrongCaterpillar;
                    }
                    else if (living.GetLivingType() == LivingTileType.FlyBug)
                    {
                        _score += WZLZDefine.ScorePerFlyBug;
                    }
                    else if (living.GetLivingType() == LivingTileType.BigGuy)
                    {
                        _score += WZLZDefine.ScorePerFlyBug;
                    }
                }
            }
            // Only ink and ink bottles earn points among special tiles. Boxes are counted in
            // updateBoxCount instead.
            if (clearResult.lstSpecialTile != null)
            {
                foreach (SpecialTile special in clearResult.lstSpecialTile)
                {
                    if (special.GetSpecialType() == SpecialTileType.Ink)
                    {
                        _score += WZLZDefine.ScorePerInk;
                    }
                    else if (special.GetSpecialType() == SpecialTileType.InkBottle)
                    {
                        _score += WZLZDefine.ScorePerInkBottle;
                    }
                }
            }
            UpdateEndlessModeLevel();
        }

        /// <summary>
        /// Adds a flat amount and can also advance the endless level.
        /// </summary>
        public void AddScore(int score)
        {
            _score += score;
            UpdateEndlessModeLevel();
        }

        public int GetCombo()
        {
            return _combo;
        }

        /// <summary>
        /// Advances at most one level per call, even if the score passes several thresholds. It
        /// stops once Level reaches the number of configured levels. For example, with three
        /// levels, a score at or above level 2's LevelMaxScore loads level 3, and after that there
        /// is no further change.
        /// </summary>
        public void UpdateEndlessModeLevel()
        {
            if (_stageConfig.stageMode == WZLZStageMode.Endless)
            {
                int totalLevel = _stageConfig.lstEndlessStageLevelConfig.Count;
                if ((_score >= _crtEndlessModeCfg.LevelMaxScore) && (_crtEndlessModeCfg.Level < totalLevel))
                {
                    
                    int nextLevel = _crtEndlessModeCfg.Level + 1;
                    _crtEndlessModeCfg = EndlessModeHelper.GetEndlessStageLevelConfig(_stageConfig, nextLevel);
                }
            }
        }

        /// <summary>
        /// Counts each silver, golden and diamond box in the step's cleared special tiles. Any
        /// other box kind only logs a warning. It is called from StepBall, StepSpecialTile,
        /// AfterStep, AutoStep and UseClearItem, so boxes cleared by NewGameStep, WindStep or
        /// UseChangePlace are not counted.
        /// </summary>
        private void updateBoxCount(StepResult sr)
        {
            foreach (SpecialTile st in sr.clearResult.lstSpecialTile)
            {
                if (st.IsBox())
                {
                    if (st.GetSpecialType() == SpecialTileType.SilverBox)
                    {
                        _silverBoxCount++;
                    }
                    else if (st.GetSpecialType() == SpecialTileType.GoldenBox)
                    {
                        _goldenBoxCount++;
                    }
                    else if (st.GetSpecialType() == SpecialTileType.DiamondBox)
                    {
                        _diamondBoxCount++;
                    }
                    else
                    {
                        TTPLogger.LogWarning("Error Special Type: " + st.GetSpecialType());
                    }
                }
            }
        }

        public EndlessStageLevelConfig GetCurrentEndlessModeConfig()
        {
            return _crtEndlessModeCfg;
        }

        public int GetSilverBoxCount()
        {
            return _silverBoxCount;
        }

        public int GetGoldenBoxCount()
        {
            return _goldenBoxCount;
        }

        public int GetDiamondBoxCount()
        {
            return _diamondBoxCount;
        }

        /// <summary>
        /// Asks the board for suggestions with a fixed argument of 4.
        /// </summary>
        public List<BallTile> GetSuggestionBalls()
        {
            return _board.GetSuggestionBalls(4);
        }

        public void PrintBoard()
        {
            // This guard lets logging run before initWithConfig, when _board is still null.
            if (_board == null)
            {
                return;
            }
            _board.PrintBoard();
        }
    }
}
