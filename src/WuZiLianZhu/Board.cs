/*
 * Keeps the state of a 9×9 puzzle board and applies the game's rules to it. A flat list of
 * BoardTile entries, indexed x*Size+y, marks each cell empty, occupied or invisible. Separate
 * lists hold balls, jellies, specials, covers, walls, creatures, floor and space tiles; most
 * setters mark the cell occupied and most removals reset it to empty. ParseTiledMapToStageData
 * turns named map layers into a StageConfig, and InitWithConfig loads it and must run first, since
 * only it allocates the lists. Line clears, suggestions, bomb chains and windmill and conveyor
 * moves report their changes in ClearResult or ChangeResult objects, and A* finds paths through
 * clapboards and gateways.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WuZiLianZhu
{
    /// <summary>
    /// The constructor leaves every list null, so InitWithConfig must be called before any other
    /// instance method; only the BoardTile accessors check for a null list, and the rest iterate
    /// their lists directly.
    /// </summary>
    public class Board
    {
        /// <summary>
        /// Static and writable, and shared by every Board. CoordToIdx, init and the line scans read
        /// it, but the tiled-map parser and the windmill scans use the literals 9 and 8, so those
        /// parts assume a 9-wide board whatever this field holds.
        /// </summary>
        public static int Size = 9;

        /// <summary>
        /// Holds exactly Size*Size entries after init, and the position of each entry equals
        /// CoordToIdx of its coordinate. SetBoardTile swaps whole instances in and out, so a
        /// reference held from an earlier GetBoardTile can go stale after a clear or a move.
        /// </summary>
        public List<BoardTile>      _lstBoardTiles;
        /// <summary>
        /// SetBall keeps at most one ball per coordinate by replacing an existing one; lookups here
        /// and in the other lists are linear scans that return the first match.
        /// </summary>
        public List<BallTile>       _lstBalls;
        /// <summary>
        /// Jellies never change cell occupancy, so a ball can sit on the same cell as a jelly.
        /// </summary>
        public List<JellyTile>      _lstJellyTiles;
        /// <summary>
        /// Mixes bombs, space bombs, stick grenades, ink, ink bottles, windmills and boxes; the
        /// kind-specific getters and removers filter by predicate and coordinate.
        /// </summary>
        public List<SpecialTile>    _lstSpecialTiles;
        /// <summary>
        /// Clouds and knots lie over whatever is on their cell and never mark it occupied.
        /// </summary>
        public List<CoveredTile>    _lstCoveredTile;
        public List<WallTile>       _lstWallTiles;
        /// <summary>
        /// A creature may cover more than one cell; its origin is its lower-left cell and it
        /// extends by its size in +x and +y.
        /// </summary>
        public List<LivingTile>     _lstLivingTile;
        /// <summary>
        /// Only conveyors are created for this list, and floor tiles never affect occupancy.
        /// </summary>
        public List<FloorTile>      _lstFloorTile;
        /// <summary>
        /// Clapboards, gateways and GatewayPair markers; a gateway and its marker share a
        /// coordinate, and initGateway links gateways in pairs.
        /// </summary>
        public List<SpaceTile>      _lstSpaceTile;
        /// <summary>
        /// Cleared only by init; set whenever ink or an ink bottle is hit by a line clear or by
        /// ClearThisTile.
        /// </summary>
        public bool                 InkBottleFreeze;

        /// <summary>
        /// Nothing is allocated here; InitWithConfig builds the board.
        /// </summary>
        public Board()
        {
        }

        #region Init
        /// <summary>
        /// Rebuilds the board from a config and returns this for chaining. Each category of piece
        /// goes through its own setter, so duplicates at a coordinate are skipped, or replaced for
        /// balls, just as they are during play.
        /// </summary>
        public Board InitWithConfig(StageConfig cfg)
        {
            // Discards any earlier state, so calling InitWithConfig again gives a fresh board and
            // does not merge with the old one.
            init();
            
            foreach(var defineTile in cfg.lstBoardTiles)
            {
                // Each configured board tile is rebuilt from its coordinate and type and replaces
                // the default empty tile at that index; a coordinate off the board is ignored by
                // SetBoardTile.
                BoardTile bt = new BoardTile(defineTile.GetX(), defineTile.GetY(), defineTile.GetType()); 
                SetBoardTile(bt);
            }

            foreach(var defineTile in cfg.lstBallTiles)
            {
                // SetBall marks the cell occupied, so later walls, bombs and other occupying
                // pieces at the same coordinate still go into their lists but keep the cell
                // occupied.
                BallTile bt = new BallTile(defineTile);
                SetBall(bt);
            }

            foreach(var defineTile in cfg.lstJellyTile)
            {
                // Jellies go in after balls and do not touch occupancy.
                JellyTile jl = new JellyTile(defineTile.GetX(), defineTile.GetY(), defineTile.GetJellylevel());
                SetJelly(jl);
            }

            foreach(var defineTile in cfg.lstSpecialTile)
            {
                // The predicates are tried in this order and only the first that matches builds a
                // tile; a configured special tile matching none of them is dropped without a
                // message.
                if (defineTile.IsBomb()) 
                {
                    // Regular bombs occupy their cell through SetBomb.
                    SpecialTile bomb = new SpecialTile(defineTile.GetX(), defineTile.GetY(), SpecialTileType.Bomb, defineTile.GetBombType());
                    SetBomb(bomb);
                }
                else if (defineTile.IsSpaceBomb()) 
                {
                    SpecialTile spaceBomb = new SpecialTile(defineTile.GetX(), defineTile.GetY(), SpecialTileType.SpaceBomb, defineTile.GetBombType());
                    // SetSpcaceBomb does not mark the cell occupied, so a space bomb can lie under
                    // a ball; ClearColorLine and the other clears set it off through
                    // clearSpaceBomb when that ball is cleared.
                    SetSpcaceBomb(spaceBomb);
                }
                else if (defineTile.IsStickGrenade()) 
                {
                    // Stick grenades and ink bottles carry no bomb type or direction.
                    SpecialTile stickGrenade = new SpecialTile(defineTile.GetX(), defineTile.GetY(), SpecialTileType.StickGrenade);
                    SetStickGrenade(stickGrenade);
                }
                else if (defineTile.IsInkBottle()) 
                {
                    SpecialTile inkBottle = new SpecialTile(defineTile.GetX(), defineTile.GetY(), SpecialTileType.InkBottle);
                    SetInkBottle(inkBottle);
                }
                else if (defineTile.IsWindmill()) 
                {
                    // The wind direction decides which way getBlowSpriteByWindmill scans and
                    // getBlowNewPos moves pieces.
                    SpecialTile windmill = new SpecialTile(defineTile.GetX(), defineTile.GetY(), SpecialTileType.Windmill, defineTile.GetWindDirection());
                    SetWindmill(windmill);
                }
                else if (defineTile.IsBox())
                {
                    // A box is built from its configured special type, so silver, golden and
                    // diamond boxes keep their kind, and SetBox tells duplicates apart by that
                    // type.
                    SpecialTile box = new SpecialTile(defineTile.GetX(), defineTile.GetY(), defineTile.GetSpecialType());
                    SetBox(box);
                }
            }

            foreach(var defineTile in cfg.lstWallTiles)
            {
                // Walls mark their cell occupied through SetWall.
                WallTile wt = new WallTile(defineTile.GetX(), defineTile.GetY(), defineTile.GetWallType(), defineTile.GetWallEquip());
                SetWall(wt);
            }

            foreach(var defineTile in cfg.lstFloorTile)
            {
                // Every floor tile is rebuilt as a conveyor, whatever type the config tile holds;
                // only its direction is taken from the config.
                FloorTile ft = new FloorTile(defineTile.GetX(), defineTile.GetY(), FloorTileType.Conveyor, defineTile.GetConveyorDirection());
                SetConveyor(ft);
            }

            foreach(var defineTile in cfg.lstCoveredTile)
            {
                // Covers, creatures and space tiles are copied through the copy constructors of
                // their types.
                CoveredTile ct = new CoveredTile(defineTile);
                SetCoveredTile(ct);
            }

            foreach(var defineTile in cfg.lstLivingTile)
            {
                // SetLivingTile marks every cell the creature covers as occupied, based on its
                // size.
                LivingTile lt = new LivingTile(defineTile);
                SetLivingTile(lt);
            }

            foreach(var defineTile in cfg.lstSpaceTile)
            {
                // GatewayPair markers are loaded here too, and initGateway needs them.
                SpaceTile st = new SpaceTile(defineTile);
                SetSpaceTile(st);
            }

            // 处理传送门配对
            initGateway();

            // Gateway pairing runs just before this point, after every space tile, GatewayPair
            // markers included, has been loaded, because each gateway looks up the marker on its
            // cell and the partner marker elsewhere.
            return this;
        }
            
        //========================================================================
        // 初始化
        //========================================================================
        private void init()
        {
            // Allocates one empty BoardTile per cell with x in the outer loop and y in the inner
            // one, so the list position equals x*Size+y: with Size 9, cell (2,3) lands at index
            // 21, as CoordToIdx expects.
            _lstBoardTiles = new List<BoardTile>();
            for(int x = 0; x < Size; x++)
            {
                for(int y = 0; y < Size; y++)
                {
                    BoardTile bt = new BoardTile(x, y);
                    _lstBoardTiles.Add(bt);
                }
            }

            _lstBalls = new List<BallTile>();
            _lstJellyTiles = new List<JellyTile>();
            _lstSpecialTiles = new List<SpecialTile>();
            _lstCoveredTile = new List<CoveredTile>();
            _lstWallTiles = new List<WallTile>();
            _lstLivingTile = new List<LivingTile>();
            _lstFloorTile = new List<FloorTile>();
            _lstSpaceTile = new List<SpaceTile>();

            // The ink-bottle freeze flag starts cleared for each new board.
            InkBottleFreeze = false;
        }

        // 处理传送门配对
        private void initGateway()
        {
            // For each gateway, stores the pair id from the GatewayPair marker on the same cell
            // and links the gateway on the cell of the other marker with that id.
            // GetConnectTilesEx and ExitGateWayBetween read these links later.
            foreach(var iter in _lstSpaceTile)
            {
                if (iter.GetSpaceTileType() == SpaceTileType.Gateway)
                {
                    // The id is 0 when no marker shares the gateway's cell.
                    int pairId = getPairGatewayId(iter); // 配对的id
                    iter.SetGetwayPairId(pairId);
                    // Null when no other marker has the same id, or when no gateway stands on the
                    // other marker's cell.
                    SpaceTile pairSt = getPairGateway(iter);
                    if (pairSt != null)
                    {
                        // An unpaired gateway keeps no partner, and GetConnectTilesEx then offers
                        // no jump from it.
                        iter.SetGatWayPair(pairSt);
                    }
                }
            }
        }
        #endregion // Init

        #region 关卡编辑器
        /// <summary>
        /// Appends the pieces of each named layer of a tiled map to the config lists; layers with
        /// other names are ignored. Data is row-major from the top row: index i maps to x = i % 9
        /// and y = 8 - i/9, so i = 10 gives (1,7). Values not listed for a layer leave that cell
        /// empty, except in the special layer, which logs them.
        /// </summary>
        public static void ParseTiledMapToStageData(TTPTiledMapData mapData, ref StageConfig cfg)
        {
            foreach(var layer in mapData.lstLayers)
            {
                if(layer.name == "ball")
                {
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        // Example: i = 0 is the top-left cell (0,8) and i = 80 is the bottom-right
                        // cell (8,0).
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        // Values 1 to 7 become plain balls whose colour index is the value minus
                        // one, so 3 gives (BallColor)2.
                        if(val >= 1 && val <= 7)
                        {
                            BallColor type = (BallColor)(val - 1);
                            BallTile bt = new BallTile(x, y, type);
                            cfg.lstBallTiles.Add(bt);
                        }
                        else if(val >= 21 && val <= 27)
                        {
                            BallColor type = (BallColor)(val - 21);
                            BallTile bt = new BallTile(x, y, type);
                            bt.SetIsSpecial(true);
                            cfg.lstBallTiles.Add(bt);
                        }
                        else if(val >= 51 && val <= 57)
                        {
                            BallColor type = (BallColor)(val - 51);
                            // Values 51 to 57 give a bomb ball of colour value minus 51 with a
                            // random bomb type, chosen once at parse time.
                            BombType bombType = BallTile.GetRandomBombType();
                            BallTile bt = new BallTile(x, y, BallType.BombBall, type, false, bombType);
                            cfg.lstBallTiles.Add(bt);
                        }
                        else if(val >= 101 && val <= 165)
                        {
                            // The tens digit above 100 picks the colour and the last digit the
                            // bomb type: 132 gives colour (132-100)/10 = 3 and bomb type 132 % 10
                            // = 2, and 101 to 109 all have colour 0.
                            BallColor colType= (BallColor)((val - 100) / 10);
                            BombType bombType = (BombType)(val % 10);
                            BallTile bt = new BallTile(x, y, BallType.BombBall, colType, false, bombType);
                            cfg.lstBallTiles.Add(bt);
                        }
                        else if(val == 61)
                        {
                            // Value 61 gives a rainbow ball with no colour argument.
                            BallTile bt = new BallTile(x, y, BallType.Rainbow);
                            cfg.lstBallTiles.Add(bt);
                        }
                    }
                }
                else if(layer.name == "board")
                {
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        if (val == 12) // 两端不可见格子
                        {
                            // Invisible board tiles replace the default empty cells when the
                            // config is loaded.
                            BoardTile bt = new BoardTile(x, y, BoardTileType.Invisible);
                            cfg.lstBoardTiles.Add(bt);
                        }
                        if(val == 13) // 一级障碍物
                        {
                            // Values 13, 16 and 17 are plain walls of rising type and 18, 19 and
                            // 20 the same three types with a shield; a shielded wall is not hit by
                            // neighbouring clears and stops bomb rays.
                            WallTile wt = new WallTile(x, y, WallTileType.Primary, WallEquipType.Empty);
                            cfg.lstWallTiles.Add(wt);
                        }
                        else if(val == 16) // 二级障碍物
                        {
                            WallTile wt = new WallTile(x, y, WallTileType.Medium, WallEquipType.Empty);
                            cfg.lstWallTiles.Add(wt);
                        }
                        else if(val == 17) // 三级障碍物
                        {
                            WallTile wt = new WallTile(x, y, WallTileType.Hight, WallEquipType.Empty);
                            cfg.lstWallTiles.Add(wt);
                        }
                        else if(val == 18) // 一级屏障
                        {
                            WallTile wt = new WallTile(x, y, WallTileType.Primary, WallEquipType.Shield);
                            cfg.lstWallTiles.Add(wt);
                        }
                        else if(val == 19) // 二级屏障
                        {
                            WallTile wt = new WallTile(x, y, WallTileType.Medium, WallEquipType.Shield);
                            cfg.lstWallTiles.Add(wt);
                        }
                        else if(val == 20) // 三级屏障
                        {
                            WallTile wt = new WallTile(x, y, WallTileType.Hight, WallEquipType.Shield);
                            cfg.lstWallTiles.Add(wt);
                        }
                    }
                }
                else if(layer.name == "jelly")
                {
                    // Jelly levels Single, Double and Treble come from values 11, 14 and 15; each
                    // hit through RemoveJelly lowers the level by one.
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        if(val == 11) // 一级果冻
                        {
                            JellyTile jelly = new JellyTile(x, y, JellyTileLevel.Single);
                            cfg.lstJellyTile.Add(jelly);
                        }
                        else if(val == 14) // 二级果冻
                        {
                            JellyTile jelly = new JellyTile(x, y, JellyTileLevel.Double);
                            cfg.lstJellyTile.Add(jelly);
                        }
                        else if(val == 15) // 三级果冻
                        {
                            JellyTile jelly = new JellyTile(x, y, JellyTileLevel.Treble);
                            cfg.lstJellyTile.Add(jelly);
                        }
                    }
                }
                else if(layer.name == "special")
                {
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        // Zero marks an empty cell and is skipped before the switch, so it never
                        // reaches the warning in the default branch.
                        if (val == 0)
                        {
                            continue;
                        }

                        SpecialTile st = null;
                        // Each known value builds one special tile; bombs and space bombs share
                        // the same BombType values, and only the SpecialTileType differs.
                        switch (val)
                        {
                            case 31: // 一字消除
                                st = new SpecialTile(x, y, SpecialTileType.Bomb, BombType.RowEliminate);
                                break;
                            case 32: // 丨消除
                                st = new SpecialTile(x, y, SpecialTileType.Bomb, BombType.ColEliminate);
                                break;
                            case 33: // 斜、消除
                                st = new SpecialTile(x, y, SpecialTileType.Bomb, BombType.BackSlashEliminate);
                                break;
                            case 34: // 斜/ 消除
                                st = new SpecialTile(x, y, SpecialTileType.Bomb, BombType.SlashEliminate);
                                break;
                            case 35: // 炸弹 (9X9)
                                st = new SpecialTile(x, y, SpecialTileType.Bomb, BombType.Area9Eliminate);
                                break;
                            case 38: // 炸弹 (扇子)
                                st = new SpecialTile(x, y, SpecialTileType.StickGrenade);
                                break;
                            case 41: // 空炸弹(7条线)
                                st = new SpecialTile(x, y, SpecialTileType.SpaceBomb, BombType.RowEliminate);
                                break;
                            case 42: // 空炸弹(6X6)
                                st = new SpecialTile(x, y, SpecialTileType.SpaceBomb, BombType.ColEliminate);
                                break;
                            case 43: // 空炸弹(4条线)
                                st = new SpecialTile(x, y, SpecialTileType.SpaceBomb, BombType.BackSlashEliminate);
                                break;
                            case 44: // 空炸弹(7条花线)
                                st = new SpecialTile(x, y, SpecialTileType.SpaceBomb, BombType.SlashEliminate);
                                break;
                            case 45: // 空炸弹(4X4)
                                st = new SpecialTile(x, y, SpecialTileType.SpaceBomb, BombType.Area9Eliminate);
                                break;
                            case 62: // 墨水瓶
                                st = new SpecialTile(x, y, SpecialTileType.InkBottle);
                                break;
                            case 64: // 风车 朝上
                                st = new SpecialTile(x, y, SpecialTileType.Windmill, DirectionType.Up);
                                break;
                            case 65: // 风车 朝下
                                st = new SpecialTile(x, y, SpecialTileType.Windmill, DirectionType.Down);
                                break;
                            case 66: // 风车 朝左
                                st = new SpecialTile(x, y, SpecialTileType.Windmill, DirectionType.Left);
                                break;
                            case 67: // 风车 朝右
                                st = new SpecialTile(x, y, SpecialTileType.Windmill, DirectionType.Right);
                                break;
                            case 91: // 银色宝箱
                                st = new SpecialTile(x, y, SpecialTileType.SilverBox);
                                break;
                            case 92: // 金色宝箱
                                st = new SpecialTile(x, y, SpecialTileType.GoldenBox);
                                break;
                            case 93: // 钻石宝箱
                                st = new SpecialTile(x, y, SpecialTileType.DiamondBox);
                                break;
                            default:
                                // Unsupported values are logged and skipped with continue, so st
                                // is never null when it is added below.
                                TTPLogger.LogWarning("Not Support ID:" + val);
                                continue;
                        }

                        cfg.lstSpecialTile.Add(st);
                    }
                }
                else if(layer.name == "floor")
                {
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        // Values 72 to 75 give conveyors pointing up, down, left and right.
                        if (val == 72) // 传送带
                        {
                            FloorTile ft = new FloorTile(x, y, FloorTileType.Conveyor, DirectionType.Up);
                            cfg.lstFloorTile.Add(ft);
                        }
                        else if (val == 73)
                        {
                            FloorTile ft = new FloorTile(x, y, FloorTileType.Conveyor, DirectionType.Down);
                            cfg.lstFloorTile.Add(ft);
                        }
                        else if (val == 74)
                        {
                            FloorTile ft = new FloorTile(x, y, FloorTileType.Conveyor, DirectionType.Left);
                            cfg.lstFloorTile.Add(ft);
                        }
                        else if (val == 75)
                        {
                            FloorTile ft = new FloorTile(x, y, FloorTileType.Conveyor, DirectionType.Right);
                            cfg.lstFloorTile.Add(ft);
                        }
                    }
                }
                else if(layer.name == "covered")
                {
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        // Knots (71) and clouds (63) are the only covers the parser creates.
                        if (val == 71) // 蝴蝶结
                        {
                            CoveredTile ct = new CoveredTile(x, y, CoveredTileType.Knot);
                            cfg.lstCoveredTile.Add(ct);
                        }
                        else if (val == 63 ) // 云
                        {
                            CoveredTile ct = new CoveredTile(x, y, CoveredTileType.Cloud);
                            cfg.lstCoveredTile.Add(ct);
                        }
                    }
                }
                else if(layer.name == "living")
                {
                    // Every creature starts with size 1x1 except BigGuy (83), which covers 2x2
                    // cells from its origin.
                    for(int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i/9;
                        int val = layer.lstData[i];
                        if (val == 81) // 大毛毛虫
                        {
                            LivingTile lt = new LivingTile(x, y, LivingTileType.StrongerCaterpillar, 1, 1);
                            cfg.lstLivingTile.Add(lt);
                        }
                        else if (val == 82) // 绿毛毛虫
                        {
                            LivingTile lt = new LivingTile(x, y, LivingTileType.FlyBug, 1, 1);
                            cfg.lstLivingTile.Add(lt);
                        }
                        else if (val == 83) // 盖子
                        {
                            // The two trailing arguments are the size in x and y, so a BigGuy at
                            // (3,3) later occupies (3,3), (4,3), (3,4) and (4,4).
                            LivingTile lt = new LivingTile(x, y, LivingTileType.BigGuy, 2, 2);
                            cfg.lstLivingTile.Add(lt);
                        }
                        else if (val == 84) // 毛毛虫
                        {
                            LivingTile lt = new LivingTile(x, y, LivingTileType.Caterpillar, 1, 1);
                            cfg.lstLivingTile.Add(lt);
                        }
                        else if (val == 85) // 小毛毛虫
                        {
                            LivingTile lt = new LivingTile(x, y, LivingTileType.WeakerCaterpillar, 1, 1);
                            cfg.lstLivingTile.Add(lt);
                        }
                    }
                }
                else if (layer.name == "spacetile")
                {
                    for (int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i / 9;
                        int val = layer.lstData[i];
                        // Values 201 to 204 give clapboards and 211 to 214 gateways, facing ColUp,
                        // RowLeft, ColDown and RowRight in that order.
                        if (val == 201)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Clapboard, Direction.ColUp, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 202)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Clapboard, Direction.RowLeft, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 203)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Clapboard, Direction.ColDown, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 204)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Clapboard, Direction.RowRight, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 211)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Gateway, Direction.ColUp, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 212)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Gateway, Direction.RowLeft, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 213)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Gateway, Direction.ColDown, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                        else if (val == 214)
                        {
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.Gateway, Direction.RowRight, 0);
                            cfg.lstSpaceTile.Add(st);
                        }
                    }
                }
                else if (layer.name == "gateway_pair")
                {
                    // Pair markers tell initGateway which gateways belong together; the marker is
                    // a separate space tile on the same cell as its gateway.
                    for (int i = 0; i < layer.lstData.Count; i++)
                    {
                        int x = i % 9;
                        int y = 8 - i / 9;
                        int val = layer.lstData[i];
                        // The pair id is the value modulo 220, so 223 gives id 3, and a value of 0
                        // or 220 gives 0 and adds no marker.
                        int pairId = val % 220;
                        // Two markers with the same id link the gateways on their cells; three or
                        // more with one id link only the first other marker that getPairGateway
                        // finds.
                        if (pairId > 0)
                        {                            
                            SpaceTile st = new SpaceTile(x, y, SpaceTileType.GatewayPair, Direction.None, pairId);
                            cfg.lstSpaceTile.Add(st);
                        }
                    }
                }
            }
        }
        #endregion
        #region BopadTile
        /// <summary>
        /// Puts a fresh Empty tile at the coordinate of any piece; the removal methods call this
        /// once the last occupant of a cell is gone.
        /// </summary>
        public void SetBoardTileEmpty(TileBase bt)
        {
            BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY(), BoardTileType.Empty);
            SetBoardTile(newBt);
        }

        /// <summary>
        /// Replaces the instance at the cell's index; an off-board coordinate yields index -1 and
        /// is silently ignored.
        /// </summary>
        public void SetBoardTile(BoardTile bt)
        {
            int idx = CoordToIdx(bt.GetX(), bt.GetY());
            if (_lstBoardTiles != null &&  idx >= 0 && idx < _lstBoardTiles.Count)
            {
                _lstBoardTiles[idx] = bt;
            }
        }

        /// <summary>
        /// Looks the cell up by the piece's coordinate, so any tile type can serve as a position.
        /// </summary>
        public BoardTile GetBoardTile(TileBase tb)
        {
            return GetBoardTile(tb.GetX(), tb.GetY());
        }

        /// <summary>
        /// Returns null for any coordinate outside the board; the neighbour queries rely on this to
        /// skip edges.
        /// </summary>
        public BoardTile GetBoardTile(int x, int y)
        {
            int idx = CoordToIdx(x, y);
            if (_lstBoardTiles!= null && idx >= 0 && idx < _lstBoardTiles.Count)
            {
                return _lstBoardTiles[idx];
            }
            return null;
        }

        /// <summary>
        /// Off the board this returns false, as IsBoardTileEmpty does, so an off-board cell counts
        /// as neither occupied nor empty.
        /// </summary>
        public bool IsBoardTileOccupied(TileBase tb)
        {
            int idx = CoordToIdx(tb.GetX(), tb.GetY());
            if (_lstBoardTiles != null && idx >= 0 && idx < _lstBoardTiles.Count)
            {
                
                return _lstBoardTiles[idx].IsOccupied();
            }
            
            return false;
        }

        /// <summary>
        /// Off-board coordinates return false, so a caller that continues on empty cells stops at
        /// the edge.
        /// </summary>
        public bool IsBoardTileEmpty(TileBase tb)
        {
            int idx = CoordToIdx(tb.GetX(), tb.GetY());
            if (_lstBoardTiles != null && idx >= 0 && idx < _lstBoardTiles.Count)
            {
                
                return _lstBoardTiles[idx].IsEmpty();
            }
            
            return false;
        }

        /// <summary>
        /// Changes the type of the existing instance in place rather than swapping in a new one,
        /// unlike SetBoardTileEmpty.
        /// </summary>
        public void SetBoardTileOccupied(TileBase tb)
        {
            int idx = CoordToIdx(tb.GetX(), tb.GetY());
            if (_lstBoardTiles != null && idx >= 0 && idx < _lstBoardTiles.Count)
            {
                _lstBoardTiles[idx].SetType(BoardTileType.Occupied);
            }
        }

        /// <summary>
        /// Scans every cell, so the result is ordered by x first and then y.
        /// </summary>
        public List<BoardTile> GetEmptyTiles()
        {
            List<BoardTile> lstResult = new List<BoardTile>();
            foreach(var iter in _lstBoardTiles)
            {
                if(iter.IsEmpty())
                {
                    lstResult.Add(iter);
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Null when the cell is off the board or not empty.
        /// </summary>
        public BoardTile GetEmptyTile(int x, int y)
        {
            BoardTile bt = GetBoardTile(x, y);
            if(bt != null && bt.IsEmpty())
            {
                return bt;
            }

            return null;
        }
        /// <summary>
        /// Picks at random one of the four orthogonal neighbours that is empty and not cut off by a
        /// clapboard or a facing space tile; returns null when none qualifies. Off-board neighbours
        /// come back null from GetEmptyTile and canPass rejects them.
        /// </summary>
        public BoardTile GetRandomConnectEmptyTile(TileBase tb)
        {
            List<BoardTile> lstResult = new List<BoardTile>();
            int x = tb.GetX();
            int y = tb.GetY();

            // left
            BoardTile leftBt = GetEmptyTile(x - 1, y);
            if (canPass(tb, leftBt))
            {
                lstResult.Add(leftBt);
            }

            // right
            BoardTile rightBt = GetEmptyTile(x + 1, y);
            if (canPass(tb, rightBt))
            {
                lstResult.Add(rightBt);
            }

            // top
            BoardTile topBt = GetEmptyTile(x, y+1);
            if (canPass(tb, topBt))
            {
                lstResult.Add(topBt);
            }

            // bottom
            BoardTile bottomBt = GetEmptyTile(x, y-1);
            if (canPass(tb, bottomBt))
            {
                lstResult.Add(bottomBt);
            }

            if(lstResult.Count > 0)
            {
                // Unity's integer Random.Range excludes its maximum, so every collected neighbour
                // has an equal chance.
                int randIdx = UnityEngine.Random.Range(0, lstResult.Count);
                return lstResult[randIdx];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Picks at random one of the four orthogonal neighbours holding a ball with no cover of
        /// any kind on its cell; null when there is none.
        /// </summary>
        public BallTile GetRandomConnectBallTile(TileBase tb)
        {
            List<BallTile> lstResult = new List<BallTile>();
            int x = tb.GetX();
            int y = tb.GetY();

            // left
            BallTile leftBt = GetBallTile(x - 1, y);
            CoveredTile leftCt = GetCoveredTile(x - 1, y);
            if (leftBt != null && leftCt == null)
            {
                lstResult.Add(leftBt);
            }

            // right
            BallTile rightBt = GetBallTile(x + 1, y);
            CoveredTile rightCt = GetCoveredTile(x + 1, y);
            if (rightBt != null && rightCt == null)
            {
                lstResult.Add(rightBt);
            }

            // top
            BallTile topBt = GetBallTile(x, y+1);
            CoveredTile topCt = GetCoveredTile(x, y + 1);
            if (topBt != null && topCt == null)
            {
                lstResult.Add(topBt);
            }

            // bottom
            BallTile botBall = GetBallTile(x, y-1);
            CoveredTile botCt = GetCoveredTile(x, y - 1);
            if (botBall != null && botCt == null)
            {
                lstResult.Add(botBall);
            }

            if(lstResult.Count > 0)
            {
                int randIdx = UnityEngine.Random.Range(0, lstResult.Count);
                return lstResult[randIdx];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Draws up to count distinct empty cells at random, removing each pick from the pool, so
        /// fewer come back when the board has fewer empty cells, and none when count is zero or
        /// less.
        /// </summary>
        public List<BoardTile> GetRandomEmptyTiles(int count)
        {
            List<BoardTile> lstRet = new List<BoardTile>();
            List<BoardTile> lstEmptyTile = GetEmptyTiles();

            for (int i = 0; i < count; i++)
            {
                if (lstEmptyTile.Count > 0)
                {
                    int randIdx = UnityEngine.Random.Range(0, lstEmptyTile.Count);
                    BoardTile bt = lstEmptyTile[randIdx];
                    lstRet.Add(bt);
                    lstEmptyTile.RemoveAt(randIdx);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Tries to place an upcoming ball where it could extend a suggested line. It picks a
        /// suggested line, collects the empty cells next to it along that line's direction, and if
        /// the upcoming list holds a ball of the line's colour, removes that entry and returns a
        /// new ball of that colour on one of those cells. The returned ball is not put on the
        /// board, and the result is null whenever any step finds nothing.
        /// </summary>
        public BallTile GetEmptyNearSuggestionByRand(ref List<TileBase> lstNextGenerateTiles)
        {
            List<BoardTile> lstRet = new List<BoardTile>();
            List<BoardTile> lstEmptyTile = GetEmptyTiles();

            // GetSuggestionBalls lowers its required length down to 2 before giving up, so a
            // non-null result always has at least two balls and the indexing below is safe.
            List<BallTile> lstSuggestionBall = GetSuggestionBalls(4);
            if (lstSuggestionBall == null)
            {
                return null;
            }
            Debug.Log("GetSuggestionColor" + lstSuggestionBall[0].GetColor());
            List<BoardTile> lstEmptyPlace = new List<BoardTile>();
            // getEmptySuggestionOnLine reads the line direction from the first two balls of the
            // suggestion.
            lstEmptyPlace = getEmptySuggestionOnLine(lstEmptyTile, lstSuggestionBall);
            if (lstEmptyPlace == null || lstEmptyPlace.Count == 0)
                return null;

            foreach(var iter in lstNextGenerateTiles)
            {
                // Compares exact runtime types, so pieces of any other TileBase type in the
                // upcoming list are passed over.
                if (iter.GetType() == typeof(BallTile))
                {
                    BallTile bt = (BallTile)iter;
                    if (bt.GetColor() == lstSuggestionBall[0].GetColor())
                    {
                        //得到一个随机空位
                        int randIdx = UnityEngine.Random.Range(0, lstEmptyPlace.Count);
                        BoardTile bPlace = lstEmptyPlace[randIdx];
                        BallTile nextBt = new BallTile(bPlace.GetX(), bPlace.GetY(), bt.GetColor());
                        //重新生成一个球
                        lstNextGenerateTiles.Remove(iter);
                        return nextBt;
                    }
                }
            }
            return null;
        }

        /// <summary>遍历空位，将符合欲消除颜色的一条线上的空位加入列表</summary>
        /// <param name="lstSuggestionBalls">欲消除颜色的一条线列表</param>
        private List<BoardTile> getEmptySuggestionOnLine(List<BoardTile> lstEmptyTiles, List<BallTile> lstSuggestionBalls)
        {
            // Works out the line's direction from its first two balls, then keeps every empty cell
            // that lies one step from any ball of the line along that direction. Example: balls at
            // (2,4) and (3,5) give Slash, and an empty (4,6) is kept because (4-1, 6-1) is a ball.
            // Needs at least two balls.
            if (lstEmptyTiles == null || lstSuggestionBalls == null)
                return null;
            List<BoardTile> lstRet = new List<BoardTile>();
            Direction d = Direction.None;

            // Only the first two entries decide the direction; getSuggestionHelp adds the starting
            // run at the end of its list, so these are not always its two outermost balls.
            BallTile bt_a = lstSuggestionBalls[0];
            BallTile bt_b = lstSuggestionBalls[1];
            //判断此行列斜是否是Pick这一条
            if (bt_a.GetY() == bt_b.GetY())
            {
                // Same y means a row and same x a column; otherwise both coordinates moving the
                // same way is Slash and opposite ways is BackSlash.
                d = Direction.Row;
            }
            else if (bt_a.GetX() == bt_b.GetX())
            {
                d = Direction.Col;
            }
            else if ((bt_a.GetX() > bt_b.GetX() && bt_a.GetY() > bt_b.GetY()) || (bt_a.GetX() < bt_b.GetX() && bt_a.GetY() < bt_b.GetY()))
            {
                d = Direction.Slash;
            }
            else
            {
                d = Direction.BackSlash;
            }


            // Each empty cell is checked against every ball of the line, and the break after a
            // match keeps it from being added twice.
            foreach (var iter in lstEmptyTiles)
            {
                foreach (var it in lstSuggestionBalls)
                {
                    if (d == Direction.Row)//若为同一行需特殊处理判断x轴距离
                    {
                        // In a row, an empty cell within one x step and on the same y is adjacent;
                        // the ball's own cell would also pass, but it is not empty.
                        bool flagX = Mathf.Abs(iter.GetX() - it.GetX()) <= 1;
                        bool flagY = iter.GetY() == it.GetY();
                        if (flagX && flagY)
                        {
                            lstRet.Add(iter);
                            break;
                        }
                    }
                    else if (d == Direction.Col)//若为同一列需特殊处理判断y轴距离
                    {
                        bool flagX = iter.GetX() == it.GetX();
                        bool flagY = Mathf.Abs(iter.GetY() - it.GetY()) <= 1;
                        if (flagX && flagY)
                        {
                            lstRet.Add(iter);
                            break;
                        }
                    }
                    else if (d == Direction.Slash)//若为同一斜需特殊处理
                    {
                        // Diagonal adjacency requires an exact one-step offset on both axes in the
                        // direction that matches the line.
                        bool flag1 = (iter.GetX() - 1 == it.GetX()) && (iter.GetY() - 1 == it.GetY());
                        bool flag2 = (iter.GetX() + 1 == it.GetX()) && (iter.GetY() + 1 == it.GetY());
                        if (flag1 || flag2)
                        {
                            lstRet.Add(iter);
                            break;
                        }
                    }
                    else if (d == Direction.BackSlash)//若为同一斜需特殊处理
                    {
                        bool flag1 = (iter.GetX() - 1 == it.GetX()) && (iter.GetY() + 1 == it.GetY());
                        bool flag2 = (iter.GetX() + 1 == it.GetX()) && (iter.GetY() - 1 == it.GetY());
                        if (flag1 || flag2)
                        {
                            lstRet.Add(iter);
                            break;
                        }
                    }
                }
            }
            return lstRet;

        }

        /// <summary>
        /// Maps (x, y) to x*Size + y, so (2,3) gives 21 when Size is 9; anything off the board
        /// gives -1, and every caller bounds-checks before indexing.
        /// </summary>
        public static int CoordToIdx(int x, int y)
        {
            if (x >= 0 && x < Size && y >= 0 && y < Size)
            {
                return x * Size + y;
            }
            else
            {
                return -1;
            }
        }
        #endregion // BoardTile

        #region JellyTile
        /// <summary>
        /// Ignores a jelly when one already sits at that coordinate, whatever its level, so the
        /// first one stays; it never changes occupancy.
        /// </summary>
        public void SetJelly(JellyTile jelly)
        {
            bool isNotExist = true;
            foreach(var iter in _lstJellyTiles)
            {
                if(iter.IsCoordEqualTo(jelly))
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstJellyTiles.Add(jelly);
            }
        }

        public List<JellyTile> GetJellyTiles()
        {
            return _lstJellyTiles;
        }

        /// <summary>
        /// Hits the jelly at the piece's coordinate once: AttackJelly lowers its level and the
        /// jelly is removed only when the level reaches None. The returned list holds the hit jelly
        /// even when it survives, and is empty when no jelly is there.
        /// </summary>
        public List<JellyTile> RemoveJelly(TileBase tb)
        {
            List<JellyTile> lstRet = new List<JellyTile>();
            for(int i = _lstJellyTiles.Count - 1; i >= 0; i--)
            {
                JellyTile jt = _lstJellyTiles[i];
                if (jt.IsCoordEqualTo(tb))
                {
                    // The break after the first match means only one jelly per cell takes the hit.
                    JellyTileLevel lv = jt.AttackJelly();
                    lstRet.Add(jt);

                    if (lv == JellyTileLevel.None)
                    {
                        _lstJellyTiles.RemoveAt(i);
                    }
                    break;
                }
            }
            return lstRet;
        }
        /// <summary>
        /// Unlike RemoveJelly, drops every jelly at the coordinate whatever its level; used when
        /// pieces are moved rather than hit.
        /// </summary>
        public List<JellyTile> DestoryAllJelly(TileBase tb)
        {
            List<JellyTile> lstRet = new List<JellyTile>();
            for (int i = _lstJellyTiles.Count - 1; i >= 0; i--)
            {
                JellyTile jt = _lstJellyTiles[i];
                if (jt.IsCoordEqualTo(tb))
                {
                    lstRet.Add(_lstJellyTiles[i]);
                    _lstJellyTiles.RemoveAt(i);
                }
            }
            return lstRet;
        }

        #endregion // JellyTile

        #region WallTile
        public List<WallTile> GetWallTiles()
        {
            return _lstWallTiles;
        }

        /// <summary>
        /// Collects walls directly above, left, right and below the piece, leaving out shielded
        /// walls, so a line clear next to a shielded wall does not damage it. The order is top,
        /// left, right, bottom.
        /// </summary>
        public List<WallTile> GetConnectWalls(TileBase tb)
        {
            List<WallTile> lstRet = new List<WallTile>();
            // top
            WallTile topWt = GetWallTile(tb.GetX(), tb.GetY()+1);
            if (topWt != null && topWt.GetWallEquip() != WallEquipType.Shield)
            {
                lstRet.Add(topWt);
            }

            // left
            WallTile leftWt = GetWallTile(tb.GetX()-1, tb.GetY());
            if (leftWt != null && leftWt.GetWallEquip() != WallEquipType.Shield)
            {
                lstRet.Add(leftWt);
            }

            // right
            WallTile rightWt = GetWallTile(tb.GetX()+1, tb.GetY());
            if (rightWt != null && rightWt.GetWallEquip() != WallEquipType.Shield)
            {
                lstRet.Add(rightWt);
            }

            // bottom
            WallTile botWt = GetWallTile(tb.GetX(), tb.GetY()-1);
            if (botWt != null && botWt.GetWallEquip() != WallEquipType.Shield)
            {
                lstRet.Add(botWt);
            }

            return lstRet;
        }

        /// <summary>
        /// Returns the first wall at the coordinate, or null; an off-board coordinate simply finds
        /// none.
        /// </summary>
        public WallTile GetWallTile(int x, int y)
        {
            foreach(var iter in _lstWallTiles)
            {
                if (iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Used by the bomb rays in getBombTiles to stop at a shielded wall after including its
        /// cell.
        /// </summary>
        public bool HasWallShield(int x, int y)
        {
            foreach(var iter in _lstWallTiles)
            {
                if (iter.GetX() == x && iter.GetY() == y 
                    && iter.GetWallEquip() == WallEquipType.Shield)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Skips a second wall at the same coordinate; a new wall marks its cell occupied.
        /// </summary>
        public void SetWall(WallTile wall)
        {
            bool isNotExist = true;
            foreach(var iter in _lstWallTiles)
            {
                if(iter.IsCoordEqualTo(wall))
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstWallTiles.Add(wall);
                SetBoardTileOccupied((TileBase)wall);
            }
        }

        /// <summary>
        /// Hits the wall at the coordinate once with AttackWall; only when the level reaches None
        /// is it removed and the cell reset to empty. The hit wall is returned either way.
        /// </summary>
        public List<WallTile> RemoveWall(TileBase tb)
        {
            List<WallTile> lstRet = new List<WallTile>();
            for(int i = _lstWallTiles.Count - 1; i >= 0; i--)
            {
                WallTile wt = _lstWallTiles[i];
                if (wt.IsCoordEqualTo(tb))
                {
                    // A wall at a higher level survives this hit and keeps the cell occupied.
                    WallTileLevel lv = wt.AttackWall();
                    lstRet.Add(wt);
                    if (lv == WallTileLevel.None)
                    {
                        _lstWallTiles.RemoveAt(i);
                        SetBoardTileEmpty(tb);
                    }
                    break;
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Removes every wall at the coordinate outright and empties the cell, ignoring levels.
        /// </summary>
        public List<WallTile> DestoryAllWall(TileBase tb)
        {
            List<WallTile> lstRet = new List<WallTile>();
            for (int i = _lstWallTiles.Count - 1; i >= 0; i--)
            {
                WallTile wt = _lstWallTiles[i];
                if (wt.IsCoordEqualTo(tb))
                {
                    lstRet.Add(_lstWallTiles[i]);
                    _lstWallTiles.RemoveAt(i);
                    SetBoardTileEmpty(tb);
                }
            }
            return lstRet;
        }

        #endregion // WallTile

        #region BallTile
        /// <summary>
        /// Linear lookup by coordinate; null for empty or off-board cells, which ends the line
        /// scans at gaps and edges.
        /// </summary>
        public BallTile GetBallTile(int x, int y)
        {
            foreach(var iter in _lstBalls)
            {
                if (iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces a ball already at the coordinate, so the cell keeps a single ball; only a ball
        /// on a new coordinate marks the cell occupied.
        /// </summary>
        public void SetBall(BallTile ball)
        {
            bool isNotExist = true;
            for(int i = 0; i < _lstBalls.Count; i++)
            {
                BallTile b = _lstBalls[i];
                if(b.IsCoordEqualTo(ball))
                {
                    // A replacement leaves occupancy alone, since the cell is already marked from
                    // the earlier ball.
                    _lstBalls[i] = ball;
                    isNotExist = false;
                    break;
                }
            }

            if(isNotExist)
            {
                _lstBalls.Add(ball);
                SetBoardTileOccupied(ball);
            }
        }

        /// <summary>
        /// Returns the balls flagged special, which turn into space bombs when cleared.
        /// </summary>
        public List<BallTile> GetSpecialBallTile()
        {
            List<BallTile> lstRet = new List<BallTile>();
            foreach(var iter in _lstBalls)
            {
                if(iter.GetIsSpecial())
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Removes every ball on the ball's coordinate, not just that instance, and leaves the
        /// board tile alone; the callers reset the cell themselves.
        /// </summary>
        public void ClearBall(BallTile ball)
        {
            for(int i = _lstBalls.Count - 1; i >= 0; i--)
            {
                BallTile b = _lstBalls[i];
                if(b.IsCoordEqualTo(ball))
                {
                    
                    _lstBalls.RemoveAt(i);
                }
            }
        }
        #endregion // BallTile

        #region PreReds
        /// <summary>
        /// Sorts every ball into a destroy list or a safe list and returns the destroy list. A ball
        /// is destroyed when at least four same-colour or rainbow neighbours run unbroken from it
        /// along one axis, which with the ball makes five. The per-axis flags are stored on the
        /// ball objects and ClearColorLine reads them later.
        /// </summary>
        private List<BallTile> getToDestoryColorLine()
        {
            List<BallTile> lstSafeTiles = new List<BallTile>();
            List<BallTile> lstToDestroyTiles = new List<BallTile>();
            for(int i = 0; i < _lstBalls.Count; i++)
            {
                BallTile ball = _lstBalls[i];
                if (lstSafeTiles.Contains(ball) || lstToDestroyTiles.Contains(ball))
                {
                    continue;
                }
                // Rainbow balls take their colour from their neighbours per axis in
                // destoryColorLineByRainbow, so their SetColor calls change what later balls in
                // this loop compare against.
                if (ball.IsRainbow()) // 彩虹球消除
                {
                    destoryColorLineByRainbow(ball, ref lstSafeTiles, ref lstToDestroyTiles);
                }
                else  // 非彩虹球
                {
                    bool isAddToDestoryListFlag = false;

                    // Example: with red balls on x = 2 to 6 of one row, the ball at x = 4 finds
                    // two to its right and two to its left, four in all, so it is flagged for the
                    // row.
                    List<BallTile> lstRow = getConnectSameColorBall(ball, Direction.Row);
                    setToDestoryFlag(ref ball, ref lstRow, ref isAddToDestoryListFlag, Direction.Row);

                    List<BallTile> lstCol = getConnectSameColorBall(ball, Direction.Col);
                    setToDestoryFlag(ref ball, ref lstCol, ref isAddToDestoryListFlag, Direction.Col);

                    List<BallTile> lstSlash = getConnectSameColorBall(ball, Direction.Slash);
                    setToDestoryFlag(ref ball, ref lstSlash, ref isAddToDestoryListFlag, Direction.Slash);

                    List<BallTile> lstBackSlash = getConnectSameColorBall(ball, Direction.BackSlash);
                    setToDestoryFlag(ref ball, ref lstBackSlash, ref isAddToDestoryListFlag, Direction.BackSlash);

                    // Any axis that reached the threshold puts the ball in the destroy list; every
                    // other ball counts as safe.
                    if(isAddToDestoryListFlag)
                    {
                        lstToDestroyTiles.Add(ball);
                    }
                    else
                    {
                        lstSafeTiles.Add(ball);
                    }
                }
            }
            return lstToDestroyTiles;
        }
        #endregion // 

        #region Destory
        /// <summary>
        /// Predicts which balls would clear if pickedTile moved to desTile, without changing the
        /// board. A copy of the ball is placed at the destination, and the scans stop at the ball's
        /// current cell, which the move would vacate. Returns every axis with more than three
        /// matching neighbours, which is the same five-in-line rule, and null when the move goes
        /// nowhere.
        /// </summary>
        public List<BallTile> GetAheadClearBalls(BallTile pickedTile, TileBase desTile)
        {
            // Moving onto the same cell changes nothing, so there is nothing to preview.
            if (pickedTile.GetX() == desTile.GetX() && pickedTile.GetY() == desTile.GetY())
            {
                return null;
            }

            List<BallTile> lstRet = new List<BallTile>();
            // The copy is never added to _lstBalls; only its position is used for the scans.
            BallTile desBall = new BallTile(pickedTile);
            desBall.SetPos(desTile);

            // pickedTile is passed as breakTile so a line cannot run through the ball's old cell.
            List<BallTile> lstRow = getConnectSameColorBall(desBall, Direction.Row, pickedTile);
            if(lstRow.Contains(pickedTile))
            {
                lstRow.Remove(pickedTile);
            }
            // More than three neighbours is the same threshold as the four used by
            // setToDestoryFlag.
            if (lstRow.Count > 3)
            {
                lstRet.AddRange(lstRow);
            }

            List<BallTile> lstCol = getConnectSameColorBall(desBall, Direction.Col, pickedTile);
            if(lstCol.Contains(pickedTile))
            {
                lstCol.Remove(pickedTile);
            }
            if (lstCol.Count > 3)
            {
                lstRet.AddRange(lstCol);
            }

            List<BallTile> lstSlash = getConnectSameColorBall(desBall, Direction.Slash, pickedTile);
            if(lstSlash.Contains(pickedTile))
            {
                lstSlash.Remove(pickedTile);
            }
            if (lstSlash.Count > 3)
            {
                lstRet.AddRange(lstSlash);
            }

            List<BallTile> lstBackSlash = getConnectSameColorBall(desBall, Direction.BackSlash, pickedTile);
            if(lstBackSlash.Contains(pickedTile))
            {
                lstBackSlash.Remove(pickedTile);
            }
            if (lstBackSlash.Count > 3)
            {
                lstRet.AddRange(lstBackSlash);
            }

            return lstRet;
        }

        /// <summary>
        /// Flags the ball for an axis when the run has four or more neighbours, and also flags
        /// morethan5 when it has five or more, six balls including this one. The flags add up
        /// across axes, so a ball can carry several of them.
        /// </summary>
        private void setToDestoryFlag(ref BallTile ball, ref List<BallTile> lstTiles, ref bool flag, Direction direction)
        {
            // The switch handles only the four axis values; any other direction sets the outer
            // flag without adding an axis flag.
            if (lstTiles.Count >= 4)
            {
                flag = true;
                switch(direction)
                {
                    case Direction.Row:
                        ball.AddDestoryFlag(BallTile.ToDestoryFlag.row);
                        break;
                    case Direction.Col:
                        ball.AddDestoryFlag(BallTile.ToDestoryFlag.col);
                        break;
                    case Direction.Slash:
                        ball.AddDestoryFlag(BallTile.ToDestoryFlag.slash);
                        break;
                    case Direction.BackSlash:
                        ball.AddDestoryFlag(BallTile.ToDestoryFlag.backslash);
                        break;
                }
            }
            // This check does not depend on the first, so a run of five or more neighbours gets
            // both the axis flag and morethan5.
            if (lstTiles.Count >= 5)
            {
                ball.AddDestoryFlag(BallTile.ToDestoryFlag.morethan5);
            }
        }

        /// <summary>
        /// Counts matching balls next to the given one along a direction, without the ball itself.
        /// For an axis both loops run, so Row scans right then left; a half-direction such as
        /// RowRight or RowLeft runs only the matching loop and the other stops at once. A scan
        /// stops at the edge, a gap, breakTile, a cloud or a ball of another colour, and rainbow
        /// balls always count as a match.
        /// </summary>
        private List<BallTile> getConnectSameColorBall(BallTile ball, Direction d, TileBase breakTile = null)
        {
            List<BallTile> lstRet = new List<BallTile>();

            // if has cloud, no line.
            if (GetCoveredTile(ball, CoveredTileType.Cloud) != null)
            {
                // A ball under a cloud forms no line at all, so the result is empty.
                return lstRet;
            }

            // At most Size-1 steps are taken, enough to reach the far edge from any cell.
            for (int i = 1; i < Size; i++)
            {
                int newX = 0;
                int newY = 0;
                // The positive side: Row steps +x, Col +y, Slash (+x,+y) and BackSlash (+x,-y).
                if (d == Direction.Row || d == Direction.RowRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColUp)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.Slash || d == Direction.SlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() - i;
                }
                else
                {
                    break;
                }

                // The explicit bounds check is needed because breakTile and the cloud test come
                // after the ball lookup.
                if (newX < 0 || newY < 0 ||
                    newX >= Size || newY >= Size)
                {
                    break;
                }

                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    break;
                }

                // breakTile lets GetAheadClearBalls treat a ball's old cell as if already vacated.
                if(breakTile != null && breakTile.GetX() == bt.GetX() && breakTile.GetY() == bt.GetY())
                {
                    break;
                }

                // if has cloud, no line.
                if (GetCoveredTile(bt, CoveredTileType.Cloud) != null)
                {
                    break;
                }

                // Colours are compared with the scanning ball's current colour, which for a
                // rainbow is whatever checkToDestoryRainbow last set.
                if (bt.GetColor() == ball.GetColor())
                {
                    lstRet.Add(bt);
                }
                else if (bt.IsRainbow())
                {
                    lstRet.Add(bt);
                }
                else
                {
                    break;
                }
            }

            // The negative side mirrors the first loop: Row steps -x, Col -y, Slash (-x,-y) and
            // BackSlash (-x,+y).
            for (int i = 1; i < Size; i++)
            {
                int newX = 0;
                int newY = 0;
                if (d == Direction.Row || d == Direction.RowLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColDown)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.Slash || d == Direction.SlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() + i;
                }
                else
                {
                    break;
                }

                if (newX < 0 || newY < 0 ||
                    newX >= Size || newY >= Size)
                {
                    break;
                }

                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    break;
                }

                if (breakTile != null && breakTile.GetX() == bt.GetX() && breakTile.GetY() == bt.GetY())
                {
                    break;
                }

                // if has cloud, no line.
                if (GetCoveredTile(bt, CoveredTileType.Cloud) != null)
                {
                    break;
                }

                if (bt.GetColor() == ball.GetColor())
                {
                    lstRet.Add(bt);
                }
                else if (bt.IsRainbow())
                {
                    lstRet.Add(bt);
                }
                else
                {
                    break;
                }
            }

            return lstRet;
        }

        #endregion // Destory

        #region Suggestion

        /// <summary>
        /// Collects, for every ball and axis, a candidate line made of the matching run plus nearby
        /// same-colour balls across empty gaps, keeping those with at least count balls, and
        /// returns one of them at random. When none qualifies it retries with count-1, and below 2
        /// it returns null. The same line can be gathered from several of its balls, so it may sit
        /// in the candidate list more than once.
        /// </summary>
        public List<BallTile> GetSuggestionBalls(int count = 4)
        {
            // This stop ends the recursion: with the default of 4, at most three levels run before
            // null.
            if (count < 2) return null;

            List<List<BallTile>> lst_lstRet = new List<List<BallTile>>();

            foreach(var iter in _lstBalls)
            {
                List<BallTile> lstRow = getConnectSameColorBall(iter, Direction.Row);
                // Adds the ball itself, so the list is the whole contiguous run.
                lstRow.Add(iter);
                // getSuggestionHelp reaches past empty cells, so a candidate can be longer than
                // the run that would clear now.
                List<BallTile> rowRet = getSuggestionHelp(lstRow, Direction.Row);
                if (rowRet.Count >= count)
                {
                    lst_lstRet.Add(rowRet);
                }

                List<BallTile> lstCol = getConnectSameColorBall(iter, Direction.Col);
                lstCol.Add(iter);
                List<BallTile> colRet = getSuggestionHelp(lstCol, Direction.Col);
                if (colRet.Count >= count)
                {
                    lst_lstRet.Add(colRet);
                }

                List<BallTile> lstSlash = getConnectSameColorBall(iter, Direction.Slash);
                lstSlash.Add(iter);
                List<BallTile> slashRet = getSuggestionHelp(lstSlash, Direction.Slash);
                if (slashRet.Count >= count)
                {
                    lst_lstRet.Add(slashRet);
                }

                List<BallTile> lstBackSlash = getConnectSameColorBall(iter, Direction.BackSlash);
                lstBackSlash.Add(iter);
                List<BallTile> backSlashRet = getSuggestionHelp(lstBackSlash, Direction.BackSlash);
                if (backSlashRet.Count >= count)
                {
                    lst_lstRet.Add(backSlashRet);
                }
            }

            // A random pick among all candidates, so repeated calls on the same board can suggest
            // different lines.
            if (lst_lstRet.Count > 0)
            {
                int randIdx = UnityEngine.Random.Range(0, lst_lstRet.Count);
                List<BallTile> ret = lst_lstRet[randIdx];

                return ret;
            }
            else
            {
                // Lowering the length keeps a suggestion possible on boards with only short runs.
                return GetSuggestionBalls(count-1);
            }
        }

        /// <summary>
        /// For each ball of a run, gathers same-colour or rainbow balls within reach along the
        /// direction, hopping over empty cells, and then appends the run's own balls. The reach is
        /// two cells each way, or three when the run has exactly two balls. Example: a two-ball run
        /// at (2,2),(3,2), with (4,2) empty and a ball of the same colour at (5,2), picks up (5,2)
        /// from (3,2).
        /// </summary>
        private List<BallTile> getSuggestionHelp(List<BallTile> lstBalls, Direction d)
        {
            List<BallTile> lstRet = new List<BallTile>();
            foreach(var iter in lstBalls)
            {
                int count = 3;
                // The run passed in always includes the starting ball, so a count of 2 means a
                // single neighbour matched.
                if (lstBalls.Count == 2) // 二消
                {
                    count = 4;
                }
                // Results are deduplicated below, since neighbouring balls of the run reach the
                // same cells.
                List<BallTile> lstAround = getSameBallsInLine(iter, d, count);
                foreach(var tmpBall in lstAround)
                {
                    if (!lstRet.Contains(tmpBall))
                    {
                        lstRet.Add(tmpBall);
                    }
                }
            }

            // The run's own balls go last, so they are still counted even if no ball was found
            // nearby.
            foreach(var iter in lstBalls)
            {
                if (!lstRet.Contains(iter))
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Like getConnectSameColorBall but limited to spanCount-1 steps each way, blind to clouds,
        /// and able to continue across empty cells. A cell with no ball that is not empty, such as
        /// one holding a wall or a bomb, ends the scan.
        /// </summary>
        private List<BallTile> getSameBallsInLine(BallTile ball, Direction d, int spanCount = 3)
        {
            List<BallTile> lstBalls = new List<BallTile>();

            // A spanCount of 3 gives steps 1 and 2, and 4 gives steps 1 to 3.
            for (int i = 1; i < spanCount; i++)
            {
                int newX = 0;
                int newY = 0;
                if (d == Direction.Row || d == Direction.RowRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColUp)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.Slash || d == Direction.SlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() - i;
                }
                else
                {
                    break;
                }

                if (newX < 0 || newY < 0 ||
                    newX >= Size || newY >= Size)
                {
                    break;
                }

                BallTile bt = GetBallTile(newX, newY);
                // An empty cell is skipped rather than ending the scan, because a ball placed
                // there could bridge the line.
                if (bt == null)
                {
                    // A bare TileBase stands for the coordinate, since IsBoardTileEmpty reads only
                    // its X and Y.
                    if (IsBoardTileEmpty(new TileBase(newX, newY)))
                    {
                        continue;
                    }
                    break;
                }

                if (bt.GetColor() == ball.GetColor())
                {
                    lstBalls.Add(bt);
                }
                else if (bt.IsRainbow())
                {
                    lstBalls.Add(bt);
                }
                else
                {
                    break;
                }
            }


            for (int i = 1; i < spanCount; i++)
            {
                int newX = 0;
                int newY = 0;
                if (d == Direction.Row || d == Direction.RowLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColDown)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.Slash || d == Direction.SlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() + i;
                }
                else
                {
                    break;
                }

                if (newX < 0 || newY < 0 ||
                    newX >= Size || newY >= Size)
                {
                    break;
                }

                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    if (IsBoardTileEmpty(new TileBase(newX, newY)))
                    {
                        continue;
                    }
                    break;
                }

                if (bt.GetColor() == ball.GetColor())
                {
                    lstBalls.Add(bt);
                }
                else if (bt.IsRainbow())
                {
                    lstBalls.Add(bt);
                }
                else
                {
                    if (IsBoardTileEmpty(bt))
                    {
                        continue;
                    }
                    break;
                }
            }

            return lstBalls;
        }
        #endregion // Suggestion

        #region Operator
        /// <summary>
        /// A ball can be operated only when it exists and no cover of any kind, knot or cloud, sits
        /// on its cell.
        /// </summary>
        public bool BallCanOperate(BallTile ball)
        {
            if (ball == null)
            {
                return false;
            }

            // GetCoveredTile(x, y) returns the first cover at the coordinate whatever its type.
            CoveredTile ct = GetCoveredTile(ball.GetX(), ball.GetY());
            if (ct == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the rainbow check on all four axes, each of which may recolour the rainbow ball,
        /// then files it as destroyed if any axis reached the threshold, else as safe.
        /// </summary>
        private void destoryColorLineByRainbow(BallTile ball, ref List<BallTile> lstSafeTiles, ref List<BallTile> lstToDestroyTiles )
        {
            bool isAddToDestoryListFlag = false;

            // The axis order matters: the colour left by one axis is the starting colour for the
            // next, and later balls in getToDestoryColorLine see the final one.
            checkToDestoryRainbow(ref ball, ref isAddToDestoryListFlag, Direction.Row, Direction.RowLeft, Direction.RowRight);
            checkToDestoryRainbow(ref ball, ref isAddToDestoryListFlag, Direction.Col, Direction.ColUp, Direction.ColDown);
            checkToDestoryRainbow(ref ball, ref isAddToDestoryListFlag, Direction.Slash, Direction.SlashLeft, Direction.SlashRight);
            checkToDestoryRainbow(ref ball, ref isAddToDestoryListFlag, Direction.BackSlash, Direction.BackSlashLeft, Direction.BackSlashRight);

            if (isAddToDestoryListFlag)
            {
                lstToDestroyTiles.Add(ball);
            }
            else
            { 
                lstSafeTiles.Add(ball);
            }
        }

        /// <summary>
        /// Decides whether a rainbow ball completes a line on one axis. With no coloured ball on
        /// either side it counts adjacent rainbows only. When the nearest coloured balls on both
        /// sides share a colour, it takes that colour and counts the whole axis. Otherwise it tries
        /// each side's colour in turn, counting both halves each time, so either colour can
        /// complete the line.
        /// </summary>
        private void checkToDestoryRainbow(ref BallTile ball, ref bool isAddToDestoryListFlag, Direction d, Direction sideA, Direction sideB)
        {
            // isConnectColorBall is false only when both nearest non-rainbow neighbours are
            // missing.
            if (!isConnectColorBall(ball, d))
            {
                // Only a chain of rainbows in a row can flag the ball here.
                List<BallTile> lstTmp = getConnectRainbow(ball, d);
                setToDestoryFlag(ref ball, ref lstTmp, ref isAddToDestoryListFlag, d);
            }
            else if (isTwoSideSameColor(ball, d))
            {
                // Cannot be null here, since isTwoSideSameColor returned true only after finding
                // coloured balls on both sides.
                BallTile bt = getFirstConnectNoRainbowBallTile(ball, sideA);
                // The rainbow keeps this colour after the call, which is what later axes and the
                // clear step read.
                ball.SetColor(bt.GetColor());
                List<BallTile> lstRow = getConnectSameColorBall(ball, d);
                setToDestoryFlag(ref ball, ref lstRow, ref isAddToDestoryListFlag, d);
            }
            else
            {
                // Example: red, red, rainbow, then four blues in a row; the red pass finds two
                // neighbours and does not flag, while the blue pass below finds four on the right
                // and flags the row.
                BallTile tmpA = getFirstConnectNoRainbowBallTile(ball, sideA);
                if (tmpA != null)
                {
                    ball.SetColor(tmpA.GetColor());
                    List<BallTile> lstTmpA = getConnectSameColorBall(ball, sideA);
                    List<BallTile> lstTmpB = getConnectSameColorBall(ball, sideB);
                    List<BallTile> lstTmp = new List<BallTile>();
                    lstTmp.AddRange(lstTmpA);
                    lstTmp.AddRange(lstTmpB);
                    setToDestoryFlag(ref ball, ref lstTmp, ref isAddToDestoryListFlag, d);
                }

                // This runs after the sideA pass, so the ball ends up with sideB's colour whenever
                // that side has a coloured ball, even if only sideA completed a line.
                BallTile tmpB = getFirstConnectNoRainbowBallTile(ball, sideB);
                if (tmpB != null)
                {
                    ball.SetColor(tmpB.GetColor());
                    List<BallTile> lstTmpA = getConnectSameColorBall(ball, sideA);
                    List<BallTile> lstTmpB = getConnectSameColorBall(ball, sideB);
                    List<BallTile> lstTmp = new List<BallTile>();
                    lstTmp.AddRange(lstTmpA);
                    lstTmp.AddRange(lstTmpB);
                    setToDestoryFlag(ref ball, ref lstTmp, ref isAddToDestoryListFlag, d);
                }
            }
        }

        /// <summary>
        /// True only when both sides along the axis have a nearest non-rainbow ball and the two
        /// share a colour; a missing side gives false.
        /// </summary>
        private bool isTwoSideSameColor(BallTile ball, Direction d)
        {
            BallTile BallA = null;
            BallTile BallB = null;
            if (d == Direction.Row)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.RowLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.RowRight);
            }
            else if (d == Direction.Col)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.ColUp);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.ColDown);
            }
            else if (d == Direction.Slash)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.SlashLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.SlashRight);
            }
            else if (d == Direction.BackSlash)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.BackSlashLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.BackSlashRight);
            }

            // Either side missing, at the edge or at a gap, means the colours cannot match across
            // the rainbow.
            if (BallA == null || BallB == null)
            {
                return false;
            }

            if (BallA.GetColor() == BallB.GetColor())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when at least one side along the axis reaches a coloured ball before a gap; a
        /// direction that is not an axis finds nothing and gives false.
        /// </summary>
        private bool isConnectColorBall(BallTile ball, Direction d)
        {
            BallTile BallA = null;
            BallTile BallB = null;
            if (d == Direction.Row)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.RowLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.RowRight);
            }
            else if (d == Direction.Col)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.ColUp);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.ColDown);
            }
            else if (d == Direction.Slash)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.SlashLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.SlashRight);
            }
            else if (d == Direction.BackSlash)
            {
                BallA = getFirstConnectNoRainbowBallTile(ball, Direction.BackSlashLeft);
                BallB = getFirstConnectNoRainbowBallTile(ball, Direction.BackSlashRight);
            }

            if (BallA == null && BallB == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Steps from the position one cell at a time in the given half-direction, skipping rainbow
        /// balls, and returns the first non-rainbow ball. Returns null at the first gap, and past
        /// the edge, where no ball exists. Clouds are not checked.
        /// </summary>
        private BallTile getFirstConnectNoRainbowBallTile(TileBase pos, Direction d)
        {
            int newX = pos.GetX();
            int newY = pos.GetY();
            // The loop always ends: every step moves one cell, and off the board GetBallTile finds
            // no ball.
            while (true)
            {
                switch(d)
                {
                    case Direction.RowLeft:
                        newX--;
                        break;
                    case Direction.RowRight:
                        newX++;
                        break;
                    case Direction.ColUp:
                        newY++;
                        break;
                    case Direction.ColDown:
                        newY--;
                        break;
                    case Direction.SlashLeft:
                        newX--;
                        newY--;
                        break;
                    case Direction.SlashRight:
                        newX++;
                        newY++;
                        break;
                    case Direction.BackSlashLeft:
                        newX--;
                        newY++;
                        break;
                    case Direction.BackSlashRight:
                        newX++;
                        newY--;
                        break;
                    // Axis values such as Row have no single step, so they return null at once.
                    default:
                        newX = -1;
                        newY = -1;
                        return null;
                }

                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    return null;
                }

                // Rainbows are passed over so that a chain of them takes its colour from the ball
                // beyond.
                if (bt.IsRainbow())
                {
                    continue;
                }
                else
                {
                    return bt;
                }
            }
        }

        /// <summary>
        /// Counts the unbroken chain of rainbow balls on both sides along a direction, without the
        /// ball itself. Leaving the board finds no ball and ends the scan, so no bounds check is
        /// needed.
        /// </summary>
        private List<BallTile> getConnectRainbow(BallTile ball, Direction d)
        {
            List<BallTile> lstRet = new List<BallTile>();
            // if has cloud, no line.
            if (GetCoveredTile(ball, CoveredTileType.Cloud) != null)
            {
                return lstRet;
            }

            for (int i = 1; i < Size; i++)
            {
                int newX = 0;
                int newY = 0;
                if (d == Direction.Row || d == Direction.RowRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColUp)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.Slash || d == Direction.SlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() + i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashRight)
                {
                    newX = ball.GetX() + i;
                    newY = ball.GetY() - i;
                }
                else
                {
                    break;
                }

                // Unlike getConnectSameColorBall there is no breakTile; a gap, a cloud or any
                // coloured ball ends the chain.
                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    break;
                }

                // if has cloud, no line.
                if (GetCoveredTile(bt, CoveredTileType.Cloud) != null)
                {
                    break;
                }

                if (bt.IsRainbow())
                {
                    lstRet.Add(bt);
                }
                else
                {
                    break;
                }
            }

            for (int i = 1; i < Size; i++)
            {
                int newX = 0;
                int newY = 0;
                if (d == Direction.Row || d == Direction.RowLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY();
                }
                else if (d == Direction.Col || d == Direction.ColDown)
                {
                    newX = ball.GetX();
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.Slash || d == Direction.SlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() - i;
                }
                else if (d == Direction.BackSlash || d == Direction.BackSlashLeft)
                {
                    newX = ball.GetX() - i;
                    newY = ball.GetY() + i;
                }
                else
                {
                    break;
                }

                BallTile bt = GetBallTile(newX, newY);
                if (bt == null)
                {
                    break;
                }

                // if has cloud, no line.
                if (GetCoveredTile(bt, CoveredTileType.Cloud) != null)
                {
                    break;
                }

                if (bt.IsRainbow())
                {
                    lstRet.Add(bt);
                }
                else
                {
                    break;
                }
            }

            return lstRet;
        }
        #endregion // Operator

        #region BombTile
        //========================================================================
        // 炸弹
        //========================================================================
        public void SetBomb(SpecialTile bomb)
        {
            // Skips the new bomb only when another bomb already sits on the coordinate; other
            // special kinds there do not block it. A placed bomb marks its cell occupied.
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(bomb) && iter.IsBomb())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(bomb);
                SetBoardTileOccupied(bomb);
            }
        }

        /// <summary>
        /// Filters on IsBomb, so space bombs, grenades and other specials at the cell are not
        /// returned.
        /// </summary>
        public SpecialTile GetBomb(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsBomb() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first special of any kind at the cell, including a space bomb lying under a
        /// ball.
        /// </summary>
        public SpecialTile GetSpeicalTile(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes every bomb at the coordinate, then resets the cell to empty whether or not one
        /// was found.
        /// </summary>
        private void removeBomb(SpecialTile bomb)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(bomb) && b.IsBomb())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
            // The cell is emptied even when a ball shares it, so a caller that keeps a ball there
            // must mark it occupied again.
            SetBoardTileEmpty(bomb);
        }

        /// <summary>
        /// Puts a bomb built without an explicit bomb type on the tile's cell and returns it.
        /// </summary>
        private SpecialTile generateBomb(TileBase tile)
        {
            SpecialTile bomb = new SpecialTile(tile.GetX(), tile.GetY(), SpecialTileType.Bomb);
            SetBomb(bomb);
            return bomb;
        }

        /// <summary>
        /// Returns bombs directly above, left, right and below, in that order; only regular bombs
        /// count.
        /// </summary>
        public List<SpecialTile> GetConnectedBomb(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            // top
            SpecialTile topBt = GetBomb(tb.GetX(), tb.GetY()+1);
            if (topBt != null)
            {
                lstRet.Add(topBt);
            }

            // left
            SpecialTile leftBt = GetBomb(tb.GetX()-1, tb.GetY());
            if (leftBt != null)
            {
                lstRet.Add(leftBt);
            }

            // right
            SpecialTile rightBt = GetBomb(tb.GetX()+1, tb.GetY());
            if (rightBt != null)
            {
                lstRet.Add(rightBt);
            }

            // bottom
            SpecialTile botBt = GetBomb(tb.GetX(), tb.GetY()-1);
            if (botBt != null)
            {
                lstRet.Add(botBt);
            }

            return lstRet;
        }

        /// <summary>
        /// Moves a bomb in one of two ways chosen by WZLZDefine.BombCanExplodeSelfAfterMove. When
        /// set, the bomb is removed and explodes at its own cell, toTile is not used, and the chain
        /// and new specials are handled as in ClearColorLine. Otherwise an identical bomb is placed
        /// at toTile and the original is removed, with an empty result.
        /// </summary>
        public ClearResult MoveBomb(SpecialTile bomb, TileBase toTile)
        {
            ClearResult ret = new ClearResult();

            if (WZLZDefine.BombCanExplodeSelfAfterMove)
            {
                // set postion
                BoardTile bt = new BoardTile(bomb.GetX(), bomb.GetY());
                // The origin is emptied before the explosion, so the explosion does not find this
                // bomb on its own cell again.
                SetBoardTile(bt);
                removeBomb(bomb);
                // The bomb object keeps its coordinates, so the rays start where it used to stand.
                bombExplode(bomb, ref ret);

                // Bombs hit by the first blast go off in nested results, and new specials queued
                // on the way are placed afterwards.
                RecursiveBombExplode(ref ret);
                // for bombClearInfo
                RecursiveAddNewBomb(ret);
            }
            else
            {
                // new bomb
                SpecialTile newBombMove = new SpecialTile(toTile.GetX(), toTile.GetY(), SpecialTileType.Bomb, bomb.GetBombType());
                // Placed before the original is removed; if toTile is the bomb's own cell, SetBomb
                // sees the existing bomb and skips the copy, and the removal below then leaves the
                // cell with no bomb.
                SetBomb(newBombMove);

                // remove bomb
                BoardTile bt = new BoardTile(bomb.GetX(), bomb.GetY());
                SetBoardTile(bt);
                // Removal matches by coordinate, so the copy on toTile is untouched.
                removeBomb(bomb);
            }

            return ret;
        }

        /// <summary>
        /// True when the list already has a regular bomb at the same coordinate; a null list gives
        /// false. clearBombByBomb uses it to avoid queueing a cell twice.
        /// </summary>
        private bool isBombExistInList(List<SpecialTile> lstTiles, SpecialTile bomb)
        {
            if (lstTiles == null)
                return false;
            foreach (var iter in lstTiles)
            {
                if (iter.IsBomb() && iter.GetX() == bomb.GetX() && iter.GetY() == bomb.GetY())

                {
                    return true;
                }
            }

            return false;
        }

        // ---------- 投掷物 -------------
        public SpecialTile GenerateStickGrenade(TileBase tb)
        {
            // Builds a grenade on the given cell, registers it, and returns it; if a grenade
            // already sits there the new one is returned but not stored.
            SpecialTile sb = new SpecialTile(tb.GetX(), tb.GetY(), SpecialTileType.StickGrenade);
            SetStickGrenade(sb);
            return sb;
        }

        /// <summary>
        /// Skips a second grenade at the same coordinate and marks the cell occupied otherwise.
        /// </summary>
        public void SetStickGrenade(SpecialTile stickGrenade)
        {
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(stickGrenade) && iter.IsStickGrenade())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(stickGrenade);
                SetBoardTileOccupied(stickGrenade);
            }
        }

        /// <summary>
        /// Matches by coordinate among grenades only.
        /// </summary>
        public SpecialTile GetStickGrenade(TileBase tb)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsStickGrenade() && iter.IsCoordEqualTo(tb))
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes every grenade at the coordinate and empties the cell.
        /// </summary>
        public void RemoveStickGrenade(SpecialTile stickGrenade)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(stickGrenade) && b.IsStickGrenade())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
            SetBoardTileEmpty(stickGrenade);
        }

        // ----------------------
        // space bomb
        // ----------------------
        public void SetSpcaceBomb(SpecialTile spaceBomb)
        {
            // Skips the new space bomb only when an entry at the coordinate reports IsBomb. Unlike
            // SetBomb it leaves occupancy alone, which is why a space bomb can lie under a ball.
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(spaceBomb) && iter.IsBomb())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(spaceBomb);
            }
        }

        /// <summary>
        /// Two overloads with the same test, one taking a piece and one raw coordinates.
        /// </summary>
        public SpecialTile GetSpaceBomb(TileBase tb)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsSpaceBomb() && iter.IsCoordEqualTo(tb))
                {
                    return iter;
                }
            }

            return null;
        }

        public SpecialTile GetSpaceBomb(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsSpaceBomb() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Leaves the board tile as it is, since space bombs never marked it occupied.
        /// </summary>
        private void removeSpaceBomb(SpecialTile st)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(st) && b.IsSpaceBomb())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
        }

        // ----------------------
        // 墨水瓶
        // ----------------------
        public void SetInkBottle(SpecialTile inkBottle)
        {
            // Skips a second ink bottle at the coordinate and marks the cell occupied otherwise.
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(inkBottle) && iter.IsInkBottle())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(inkBottle);
                SetBoardTileOccupied(inkBottle);
            }
        }

        /// <summary>
        /// Ink is a separate special kind that occupies its cell; ClearThisTile and
        /// clearConnectedInk remove it outright, not by damage.
        /// </summary>
        public void SetInk(SpecialTile ink)
        {
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(ink) && iter.IsInk())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(ink);
                SetBoardTileOccupied(ink);
            }
        }

        /// <summary>
        /// Matches ink bottles only; ink on the same cell is not returned.
        /// </summary>
        public SpecialTile GetInkBottle(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsInkBottle() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        public SpecialTile GetInk(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsInk() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every ink bottle on the board in list order.
        /// </summary>
        public List<SpecialTile> GetAllInkBottle()
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsInkBottle())
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Gives the neighbours for the ink-bottle path search: each orthogonal neighbour that is
        /// empty, or that holds ink, in which case the ink piece itself is the node. Clapboards and
        /// gateways are ignored here.
        /// </summary>
        public List<TileBase> GetInkBottleConnectTiles(TileBase tile)
        {
            List<TileBase> lstRet = new List<TileBase>();
            // top
            BoardTile topBt = GetBoardTile(tile.GetX(), tile.GetY()+1);
            if (topBt != null && topBt.IsEmpty())
            {
                lstRet.Add(topBt);
            }
            // A cell with ink is occupied, so for one cell only the empty tile or the ink can be
            // added, never both.
            SpecialTile topInk = GetInk(tile.GetX(), tile.GetY()+1);
            if (topInk != null)
            {
                lstRet.Add(topInk);
            }

            // left
            BoardTile leftBt = GetBoardTile(tile.GetX()-1, tile.GetY());
            if (leftBt != null && leftBt.IsEmpty())
            {
                lstRet.Add(leftBt);
            }
            SpecialTile leftInk = GetInk(tile.GetX()-1, tile.GetY());
            if (leftInk != null)
            {
                lstRet.Add(leftInk);
            }

            // right
            BoardTile rightBt = GetBoardTile(tile.GetX() + 1, tile.GetY());
            if (rightBt != null && rightBt.IsEmpty())
            {
                lstRet.Add(rightBt);
            }
            SpecialTile rightInk = GetInk(tile.GetX()+1, tile.GetY());
            if (rightInk != null)
            {
                lstRet.Add(rightInk);
            }

            // bot
            BoardTile botBt = GetBoardTile(tile.GetX(), tile.GetY() - 1);
            if (botBt != null && botBt.IsEmpty())
            {
                lstRet.Add(botBt);
            }
            SpecialTile botInk = GetInk(tile.GetX(), tile.GetY()-1);
            if (botInk != null)
            {
                lstRet.Add(botInk);
            }
            return lstRet;
        }

        /// <summary>
        /// Removes every ink bottle at the coordinate and empties the cell.
        /// </summary>
        public void RemoveInkBottle(SpecialTile inkBottle)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(inkBottle) && b.IsInkBottle())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
            SetBoardTileEmpty(inkBottle);
        }

        /// <summary>
        /// Removes every ink at the coordinate and empties the cell.
        /// </summary>
        public void RemoveInk(SpecialTile ink)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(ink) && b.IsInk())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
            SetBoardTileEmpty(ink);
        }

        /// <summary>
        /// Returns adjacent ink bottles in the order top, left, right, bottom.
        /// </summary>
        public List<SpecialTile> GetConnectedInkBottle(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            // top
            SpecialTile topBt = GetInkBottle(tb.GetX(), tb.GetY()+1);
            if (topBt != null)
            {
                lstRet.Add(topBt);
            }

            // left
            SpecialTile leftBt = GetInkBottle(tb.GetX()-1, tb.GetY());
            if (leftBt != null)
            {
                lstRet.Add(leftBt);
            }

            // right
            SpecialTile rightBt = GetInkBottle(tb.GetX()+1, tb.GetY());
            if (rightBt != null)
            {
                lstRet.Add(rightBt);
            }

            // bottom
            SpecialTile botBt = GetInkBottle(tb.GetX(), tb.GetY()-1);
            if (botBt != null)
            {
                lstRet.Add(botBt);
            }

            return lstRet;
        }

        /// <summary>
        /// Returns adjacent ink in the order top, left, right, bottom.
        /// </summary>
        public List<SpecialTile> GetConnectedInk(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            // top
            SpecialTile topBt = GetInk(tb.GetX(), tb.GetY()+1);
            if (topBt != null)
            {
                lstRet.Add(topBt);
            }

            // left
            SpecialTile leftBt = GetInk(tb.GetX()-1, tb.GetY());
            if (leftBt != null)
            {
                lstRet.Add(leftBt);
            }

            // right
            SpecialTile rightBt = GetInk(tb.GetX()+1, tb.GetY());
            if (rightBt != null)
            {
                lstRet.Add(rightBt);
            }

            // bottom
            SpecialTile botBt = GetInk(tb.GetX(), tb.GetY()-1);
            if (botBt != null)
            {
                lstRet.Add(botBt);
            }

            return lstRet;
        }

        // ----------------------
        // 风车
        // ----------------------
        
        public void SetWindmill(SpecialTile windmill)
        {
            // Skips a second windmill at the coordinate and marks the cell occupied otherwise.
            bool isNotExist = true;
            foreach (var iter in _lstSpecialTiles)
            {
                if (iter.IsCoordEqualTo(windmill) && iter.IsWindmill())
                {
                    isNotExist = false;
                }
            }

            if (isNotExist)
            {
                _lstSpecialTiles.Add(windmill);
                SetBoardTileOccupied(windmill);
            }
        }

        /// <summary>
        /// Returns the windmill at the cell or null.
        /// </summary>
        public SpecialTile GetWindmill(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsWindmill() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every windmill as TileBase, the element type ActiveAllWindmill takes.
        /// </summary>
        public List<TileBase> GetWindmill()
        {
            List<TileBase> lstRet = new List<TileBase>();
            foreach (var iter in _lstSpecialTiles)
            {
                if (iter.IsWindmill())
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Blows pieces in two phases. First, for each windmill, it gathers the pieces along its
        /// direction, sorts the farthest first, removes them and records a ChangeResult. Then it
        /// re-creates each windmill's pieces at their landing cells, reading each result back by
        /// index, so lstWindmillChangeResult must start empty for the indexes to line up.
        /// </summary>
        public void ActiveAllWindmill(List<TileBase> lstWindmills, ref List<ChangeResult> lstWindmillChangeResult)
        {
            List<List<TileBase>> lstResultBlowList = new List<List<TileBase>>();

            // 获取全部将要吹的对象
            foreach(var tb in lstWindmills)
            {
                // Every entry is cast to SpecialTile, so the list must hold only windmills, such
                // as the result of GetWindmill().
                SpecialTile st = (SpecialTile)tb;
                List<TileBase> lstBlowTiles = getBlowSpriteByWindmill(st);
                DirectionType d = st.GetWindDirection();
                // Pieces are re-created in this order, so the one farthest along the wind lands
                // first and the ones behind stop against it.
                sortBlowList(d, ref lstBlowTiles);
                lstResultBlowList.Add(lstBlowTiles);

                ChangeResult cr = new ChangeResult();
                // Every windmill's pieces are cleared before any are placed again, so their old
                // cells are already free when landings are worked out.
                ClearAndGetChangeResult(lstBlowTiles, ref cr);
                lstWindmillChangeResult.Add(cr);
            }

            // createBlowSprites
            int i = 0;
            // Iterates the same windmill list in the same order as the first loop, so index i
            // matches its blow list and result.
            foreach(var tb in lstWindmills)
            {
                SpecialTile st = (SpecialTile)tb;
                List<TileBase> lstBlows = lstResultBlowList[i];
                ChangeResult cr = lstWindmillChangeResult[i];
                ++i;
                // Each re-created piece occupies its landing cell at once, which getBlowNewPos
                // checks for the next piece.
                createBlowSpriteByWindmill(st, lstBlows, ref cr);
            }
        }

        /// <summary>
        /// Scans from the windmill's own cell to the board edge in the wind direction, gathering
        /// the blowable pieces on each cell.
        /// </summary>
        private List<TileBase> getBlowSpriteByWindmill(SpecialTile windmill)
        {
            List<TileBase> lstRet = new List<TileBase>();

            DirectionType d = windmill.GetWindDirection();
            if (d == DirectionType.Up) // up
            {
                int x = windmill.GetX();
                // The loop starts at the windmill's cell, but windmills are not among the gathered
                // kinds, so the windmill stays put.
                for (int topY = windmill.GetY(); topY < 9; topY++)
                {
                    BoardTile bt = GetBoardTile(x, topY);
                    lstRet.AddRange(getBlowSpriteByTile(bt));
                }
            }
            else if (d == DirectionType.Down) // down
            {
                int x = windmill.GetX();
                for (int bottomY = windmill.GetY(); bottomY >= 0; bottomY--)
                {
                    BoardTile bt = GetBoardTile(x, bottomY);
                    lstRet.AddRange(getBlowSpriteByTile(bt));
                }
            }
            else if (d == DirectionType.Left) // left
            {
                int y = windmill.GetY();
                for (int leftX = windmill.GetX(); leftX >= 0; leftX--)
                {
                    BoardTile bt = GetBoardTile(leftX, y);
                    lstRet.AddRange(getBlowSpriteByTile(bt));
                }
            }
            else if (d == DirectionType.Right) // right
            {
                int y = windmill.GetY();
                for (int rightX = windmill.GetX(); rightX < 9; rightX++)
                {
                    BoardTile bt = GetBoardTile(rightX, y);
                    lstRet.AddRange(getBlowSpriteByTile(bt));
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Gathers what wind can move on one cell: clouds, balls, stick grenades, caterpillars and
        /// fly bugs. Walls, jellies, bombs, ink, boxes and other creatures stay. A knot on the cell
        /// ends the gathering, so pieces held by a knot do not move.
        /// </summary>
        private List<TileBase> getBlowSpriteByTile(TileBase pos)
        {
            List<TileBase> lstRet = new List<TileBase>(); 
            foreach (var iter in _lstCoveredTile)
            {
              
                // Returns what has been gathered so far, which can only be a cloud listed before
                // the knot on the same cell.
                if(iter.GetTileType() == CoveredTileType.Knot && iter.IsCoordEqualTo(pos))
                {
                    return lstRet;
                }
                if(iter.GetTileType() == CoveredTileType.Cloud && iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                }
            }


            // Balls are gathered after covers, so any cloud on the cell comes first in the list.
            foreach (var iter in _lstBalls)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                }
            }

            // Among specials only stick grenades are blown.
            foreach (var iter in _lstSpecialTiles)
            {
                // 专门判断的炸弹
                if (iter.IsStickGrenade() && iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                }
            }

            // Creatures are matched by their origin coordinate, so a creature covering several
            // cells is found only on its origin cell.
            foreach (var iter in _lstLivingTile)
            {
                if (iter.IsCaterpillar() || iter.IsFlyBug())
                {
                    if (iter.IsCoordEqualTo(pos))
                    {
                        lstRet.Add(iter);
                    }
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Moves every piece on its own, working out each landing against the board as it stands
        /// after the pieces placed before it.
        /// </summary>
        private void createBlowSpriteByWindmill(SpecialTile windmill, List<TileBase> lstBlowTiles, ref ChangeResult changeResult)
        {
            DirectionType d = windmill.GetWindDirection();
            //创建表现
            foreach (var blowTile in lstBlowTiles)
            {
                // The landing is worked out just before placing, so it sees pieces placed earlier
                // in this loop.
                TileBase nextPos = getBlowNewPos(blowTile, d);
                List<TileBase> lstTmp = new List<TileBase>();
                lstTmp.Add(blowTile);
                CreateAndGetChangeResult(lstTmp, nextPos, ref changeResult);
            }
        }

        /// <summary>
        /// Sorts so the piece farthest downwind comes first: largest y for Up, smallest y for Down,
        /// smallest x for Left and largest x for Right.
        /// </summary>
        private void sortBlowList(DirectionType direction, ref List<TileBase> lstBlowTiles)
        {
            if (direction == DirectionType.Up)
            {
                // y大的先表现
                lstBlowTiles.Sort(delegate(TileBase up, TileBase down)  {
                    return down.GetY().CompareTo(up.GetY());
                });
            }
            else if (direction == DirectionType.Down)
            {
                // y小的先表现
                lstBlowTiles.Sort(delegate(TileBase up, TileBase down)  {
                    return up.GetY().CompareTo(down.GetY());
                });
            }
            else if (direction == DirectionType.Left)
            {
                // x小的先表现
                lstBlowTiles.Sort(delegate(TileBase left, TileBase right)  {
                    return left.GetX().CompareTo(right.GetX());
                });
            }
            else if (direction == DirectionType.Right)
            {
                // x大的先表现
                lstBlowTiles.Sort(delegate(TileBase left, TileBase right)  {
                    return right.GetX().CompareTo(left.GetX());
                });
            }
        }

        /// <summary>
        /// Finds where a blown piece stops. A cloud walks downwind and lands on the first cell
        /// holding a ball, or stays put when there is none. Any other piece walks from its own cell
        /// and stops before an occupied or invisible cell or a clapboard facing it, and after
        /// entering a cell whose clapboard faces onward. Example: blowing up from (3,2) with a
        /// ColUp clapboard on (3,6) stops at (3,6).
        /// </summary>
        private TileBase getBlowNewPos(TileBase tb, DirectionType direction)
        {
            bool isCanBlowTile = false;
            // Only an exact CoveredTile whose type is Cloud takes the cloud rule; knots never
            // reach here.
            if (tb.GetType() == typeof(CoveredTile))
            {

                CoveredTile coveredTile = (CoveredTile)tb;
                
                if (coveredTile.GetTileType() == CoveredTileType.Cloud)//云朵是吹不死的
                {
                    isCanBlowTile = true;}
                
              
            }
          

            int x = 0;
            int y = 0;
            // x and y start at the piece's own cell, so a piece that cannot move lands where it
            // was.
            if (direction == DirectionType.Up)
            {
                x = tb.GetX();
                y = tb.GetY();
                // GetBoardTile is never null here, since the loop keeps to 0 to 8 on a 9-wide
                // board.
                for (int i = tb.GetY(); i < 9; i++)
                {

                    // The first step tests the piece's own cell, which was emptied earlier, so a
                    // piece can always land where it stood unless another piece took that cell
                    // first.
                    if (!isCanBlowTile) {
                        BoardTile bt = GetBoardTile(x, i);
                        if (bt.IsOccupied() || bt.IsInvisible())
                        { 
                            break;
                        }
                        // GetSpaceTile returns the first space tile on the cell, so only that
                        // one's kind and direction are checked.
                        SpaceTile st = GetSpaceTile(x, i);
                        // A clapboard whose direction is ColDown blocks entry from below, the same
                        // rule ExistClapBoadOrGatewayExistBetween applies to paths.
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.ColDown)
                        {
                            break;
                        }
                        // The cell is taken only after the entry checks, so y always names the
                        // last reachable cell.
                        y = i;

                        // A clapboard facing ColUp lets the piece in but not out the top.
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.ColUp)
                        {
                            break;
                        }
                    } else
                    {
                        // A cloud settles on the ball's own cell, covering it.
                        if(GetBallTile(x , i) != null)//有球时候进行阻挡
                        {
                            y = i;
                            break;
                        }
                    }
                }
            }
            else if (direction == DirectionType.Down)
            {
                x = tb.GetX();
                y = tb.GetY();
                for (int i = tb.GetY(); i >= 0;i--)
                {

                
                    if (!isCanBlowTile) {
                        BoardTile bt = GetBoardTile(x, i);
                        
                        if (bt.IsOccupied() ||bt.IsInvisible())
                        { 
                            break;
                        }
                        SpaceTile st = GetSpaceTile(x,i);
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.ColUp)
                        {
                            break;
                        }
                        y = i;
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.ColDown)
                        {
                            break;
                        }
                    }else {
                        if(GetBallTile(x, i) != null)//有球时候进行阻挡
                        {
                            y = i;
                            break;
                        }
                    }

                }
            }
            else if (direction == DirectionType.Left)
            {
                x = tb.GetX();
                y = tb.GetY();
                for (int i = tb.GetX(); i >= 0;i--)
                {
                
                    if (!isCanBlowTile) {
                        BoardTile bt = GetBoardTile(i, y);
                        if (bt.IsOccupied() || bt.IsInvisible())
                        { 
                            break;
                        }
                        SpaceTile st = GetSpaceTile(i,y);
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.RowRight)
                        {
                            break;
                        }
                        x = i;
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.RowLeft)
                        {
                            break;
                        }
                    }else{
                        if(GetBallTile(i , y) != null)//有球时候进行阻挡
                        {
                            x = i;
                            break;
                        }
                    }
                }
            }
           
            else if (direction == DirectionType.Right)
            {
                x = tb.GetX();
                y = tb.GetY();
                for (int i = tb.GetX(); i < 9;i++)
                {
                    if (!isCanBlowTile) {
                        BoardTile bt = GetBoardTile(i, y);
                        if (bt.IsOccupied() || bt.IsInvisible())
                        { 
                            break;
                        }
                        SpaceTile st = GetSpaceTile(i,y);
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.RowLeft)
                        {
                            break;
                        }
                        x = i;
                        if (st != null && st.IsClapboard() && st.GetDirection() == Direction.RowRight)
                        {
                            break;
                        }
                    }else{
                        if(GetBallTile(i, y) != null)//有球时候进行阻挡
                        {
                            x = i;
                            break;
                        }
                    }
                }
            }

            // A new TileBase carries only the landing coordinate for CreateAndGetChangeResult.
            TileBase tBase = new TileBase(x, y);
            return tBase;
        }

        // ----------------------
        // 宝箱
        // ----------------------
        public void SetBox(SpecialTile box)
        {
            // Skips a box only when one of the same special type already sits at the coordinate; a
            // placed box marks its cell occupied.
            bool isNotExist = true;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsCoordEqualTo(box) && iter.GetSpecialType() == box.GetSpecialType())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstSpecialTiles.Add(box);
                SetBoardTileOccupied(box);
            }
        }

        /// <summary>
        /// Two overloads with the same test, one by piece and one by coordinate.
        /// </summary>
        public SpecialTile GetBox(TileBase tb)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsBox() && iter.IsCoordEqualTo(tb))
                {
                    return iter;
                }
            }

            return null;
        }

        public SpecialTile GetBox(int x, int y)
        {
            foreach(var iter in _lstSpecialTiles)
            {
                if (iter.IsBox() && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes every box at the coordinate and empties the cell.
        /// </summary>
        public void RemoveBox(SpecialTile box)
        {
            for(int i = _lstSpecialTiles.Count - 1; i >= 0; i--)
            {
                SpecialTile b = _lstSpecialTiles[i];
                if(b.IsCoordEqualTo(box) && b.IsBox())
                {
                    _lstSpecialTiles.RemoveAt(i);
                }
            }
            SetBoardTileEmpty(box);
        }

        /// <summary>
        /// Returns adjacent boxes in the order top, left, right, bottom.
        /// </summary>
        private List<SpecialTile> GetConnectedBox(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            // top
            SpecialTile topBt = GetBox(tb.GetX(), tb.GetY()+1);
            if (topBt != null)
            {
                lstRet.Add(topBt);
            }

            // left
            SpecialTile leftBt = GetBox(tb.GetX()-1, tb.GetY());
            if (leftBt != null)
            {
                lstRet.Add(leftBt);
            }

            // right
            SpecialTile rightBt = GetBox(tb.GetX()+1, tb.GetY());
            if (rightBt != null)
            {
                lstRet.Add(rightBt);
            }

            // bottom
            SpecialTile botBt = GetBox(tb.GetX(), tb.GetY()-1);
            if (botBt != null)
            {
                lstRet.Add(botBt);
            }

            return lstRet;
        }

        /// <summary>
        /// Counts every box on the board, any kind.
        /// </summary>
        public int GetBoxCount()
        {
            int count = 0;
            foreach(var iter in _lstSpecialTiles)
            {
                if(iter.IsBox())
                {
                    ++count;
                }
            }

            return count;
        }

        // ----------------------
        // 传送带
        // ----------------------
        public void SetConveyor(FloorTile conveyor)
        {
            // Skips a second conveyor at the coordinate; conveyors never change occupancy, since
            // pieces ride on them.
            bool isNotExist = true;
            foreach(var iter in _lstFloorTile)
            {
                if(iter.IsCoordEqualTo(conveyor) && iter.GetTileType() == FloorTileType.Conveyor)
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstFloorTile.Add(conveyor);
            }
        }

        /// <summary>
        /// Returns the conveyor at the cell or null; getArriveConveyor uses it to follow a belt.
        /// </summary>
        public FloorTile GetConveyor(int x, int y)
        {
            foreach(var iter in _lstFloorTile)
            {
                if (iter.GetTileType() == FloorTileType.Conveyor && iter.GetX() == x && iter.GetY() == y)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every conveyor as TileBase, the element type MoveAllConveyor takes.
        /// </summary>
        public List<TileBase> GetAllConveyors()
        {
            List<TileBase> lstRet = new List<TileBase>();

            foreach (var iter in _lstFloorTile)
            {
                if (iter.GetTileType() == FloorTileType.Conveyor)
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Shifts the contents of every conveyor one step along the belt in two phases: first each
        /// conveyor's contents are removed and recorded, then they are re-created on the next
        /// conveyor. Clearing all of them first lets a whole belt advance without one piece landing
        /// on another that has not moved yet. Results are read back by index, so
        /// lstConveyorChangeResult must start empty.
        /// </summary>
        public void MoveAllConveyor(List<TileBase> lstConveyors, ref List<ChangeResult> lstConveyorChangeResult)
        {
            List<List<TileBase>> lst_lstResultTiles = new List<List<TileBase>>();

            // 获取全部将要移动的对象
            foreach(var tb in lstConveyors)
            {
                // Each entry is cast to FloorTile, so the list must hold only conveyors.
                FloorTile st = (FloorTile)tb;

                ChangeResult cr = new ChangeResult();

                // 先清除移动对象
                List<TileBase> lstMoveTiles = GetTile(tb);
                // The contents come from GetTile: walls, jellies, balls, bombs, grenades, ink, ink
                // bottles, clouds, knots, caterpillars and fly bugs on the cell.
                lst_lstResultTiles.Add(lstMoveTiles);
                // Removal is complete: jellies and walls go whatever their level, and balls free
                // the cell.
                ClearAndGetChangeResult(lstMoveTiles, ref cr);
                lstConveyorChangeResult.Add(cr);
            }

            // movingObjectToNextPosition
            int j = 0;
            // Iterates the same list in the same order, so index j matches its gathered contents
            // and result.
            foreach(var iter in lstConveyors)
            {
                FloorTile conveyor = (FloorTile)iter;
                List<TileBase> lst = lst_lstResultTiles[j];
                ChangeResult cr = lstConveyorChangeResult[j];
                ++j;

                // When no conveyor lies ahead, what this one carries goes off its end.
                FloorTile ft = getArriveConveyor(conveyor);
                // The contents go to the next conveyor's coordinate; each setter there skips
                // duplicates or replaces, as its rules say.
                if (ft != null)
                {
                    CreateAndGetChangeResult(lst, ft, ref cr);
                }
            }
        }

        /// <summary>
        /// Looks one cell ahead in the conveyor's direction for another conveyor, and logs an error
        /// and returns null when there is none.
        /// </summary>
        private FloorTile getArriveConveyor(FloorTile conveyor)
        {
            FloorTile retConveyor = null;
            if (conveyor.GetConveyorDirection() == DirectionType.Up)
            {
                retConveyor = GetConveyor(conveyor.GetX(), conveyor.GetY()+1);
            }
            else if (conveyor.GetConveyorDirection() == DirectionType.Down)
            {
                retConveyor = GetConveyor(conveyor.GetX(), conveyor.GetY()-1);
            }
            else if (conveyor.GetConveyorDirection() == DirectionType.Left)
            {
                retConveyor = GetConveyor(conveyor.GetX()-1, conveyor.GetY());
            }
            else if (conveyor.GetConveyorDirection() == DirectionType.Right)
            {
                retConveyor = GetConveyor(conveyor.GetX()+1, conveyor.GetY());
            }

            // The error is logged for every conveyor at the end of a belt, each time the belts
            // move.
            if (retConveyor == null)
            {
                TTPLogger.LogError("未找到相连的传送带");
            }

            return retConveyor;
        }

        // ----------------------
        // 生物
        // ----------------------
        public void SetLivingTile(LivingTile lt)
        {
            // Skips a creature only when one of the same type already has the same origin, then
            // marks every cell it covers as occupied. Covered cells off the board are ignored by
            // SetBoardTileOccupied.
            bool isNotExist = true;
            foreach(var iter in _lstLivingTile)
            {
                if(lt.IsCoordEqualTo(iter) && lt.GetLivingType() == iter.GetLivingType())
                {
                    isNotExist = false;
                }
            }

            if(isNotExist)
            {
                _lstLivingTile.Add(lt);
                // The size sets the footprint: a 2x2 creature at (3,3) occupies (3,3), (4,3),
                // (3,4) and (4,4).
                int width = lt.GetSizeX();
                int height = lt.GetSizeY();
                int origin_x = lt.GetX();
                int origin_y = lt.GetY();

                for (int x = origin_x; x < origin_x + width; x++)
                {
                    for (int y = origin_y; y < origin_y + height; y++)
                    {
                        TileBase tb = new TileBase(x, y);
                        SetBoardTileOccupied(tb);
                    }
                }
            }
        }

        /// <summary>
        /// Uses IsInCoord, so any cell of a creature's footprint finds it, unlike the origin-only
        /// matching used when pieces are moved.
        /// </summary>
        public LivingTile GetLivingTile(TileBase tb)
        {
            foreach(var iter in _lstLivingTile)
            {
                if (iter.IsInCoord(tb))
                {
                    return iter;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Removes the creature by reference and frees every cell of its footprint, whatever now
        /// sits on those cells.
        /// </summary>
        public void removeLiving(LivingTile lt)
        {
            for(int i = _lstLivingTile.Count - 1; i >= 0; i--)
            {
                LivingTile b = _lstLivingTile[i];
                // Reference equality, so a creature copied by a move is a different entry from the
                // original.
                if(b == lt)
                {

                    _lstLivingTile.RemoveAt(i);

                    // 释放占用位置
                    int width = lt.GetSizeX();
                    int height = lt.GetSizeY();
                    int origin_x = lt.GetX();
                    int origin_y = lt.GetY();

                    // Every covered cell is reset to empty, which assumes nothing else was holding
                    // those cells.
                    for (int x = origin_x; x < origin_x + width; x++)
                    {
                        for (int y = origin_y; y < origin_y + height; y++)
                        {
                            TileBase tile = new TileBase(x, y);
                            this.SetBoardTileEmpty(tile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every creature of the given type.
        /// </summary>
        public List<LivingTile> GetLivings(LivingTileType type)
        {
            List<LivingTile> lst = new List<LivingTile>();
            foreach(var iter in _lstLivingTile)
            {
                if(iter.GetLivingType() == type)
                {
                    lst.Add(iter);
                }
            }

            return lst;
        }

        /// <summary>
        /// Deals one damage to each creature next to the ball and removes any that die; returns
        /// every creature hit, dead or alive.
        /// </summary>
        private List<LivingTile> attackConnectedLiving(BallTile bt)
        {
            List<LivingTile> lstRet = getConnectedLiving(bt);
            foreach(var iter in lstRet)
            {
                // Damage is per cleared ball, so a creature next to two cleared balls takes two
                // hits in one clear.
                iter.BeAttacked(1);
                if(iter.IsDead())
                {
                    removeLiving(iter);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Checks the four orthogonal neighbours with footprint matching, so a multi-cell creature
        /// is found through any of its cells.
        /// </summary>
        private List<LivingTile> getConnectedLiving(TileBase tb)
        {
            List<LivingTile> lstRet = new List<LivingTile>();
            int x = tb.GetX();
            int y = tb.GetY();
            LivingTile leftLt = GetLivingTile(new TileBase(x - 1, y));
            if (leftLt != null)
            {
                lstRet.Add(leftLt);
            }

            LivingTile rightLt = GetLivingTile(new TileBase(x + 1, y));
            if (rightLt != null)
            {
                lstRet.Add(rightLt);
            }

            LivingTile topLt = GetLivingTile(new TileBase(x, y + 1));
            if (topLt != null)
            {
                lstRet.Add(topLt);
            }

            LivingTile botLt = GetLivingTile(new TileBase(x, y - 1));
            if (botLt != null)
            {
                lstRet.Add(botLt);
            }

            return lstRet;
        }
        #endregion

        #region 自定义缩放的覆盖
        /// <summary>
        /// Skips a cover only when one of the same type already sits on the coordinate, so a knot
        /// and a cloud may share a cell; covers never change occupancy.
        /// </summary>
        public void SetCoveredTile(CoveredTile ct)
        {
            bool isNotExist = true;
            foreach (var iter in _lstCoveredTile)
            {
                if (ct.IsCoordEqualTo(iter) && ct.GetTileType() == iter.GetTileType())
                {
                    isNotExist = false;
                }
            }

            if (isNotExist)
            {
                _lstCoveredTile.Add(ct);
            }
        }

        /// <summary>
        /// True for any cover at the cell, knot or cloud.
        /// </summary>
        public bool HasCoveredTile(TileBase tb)
        {
            foreach(var iter in _lstCoveredTile)
            {
                if (iter.IsCoordEqualTo(tb))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns every cloud; getConnectSameColorBall treats a cloud as blocking lines.
        /// </summary>
        public List<CoveredTile> GetAllCloud()
        {
            List<CoveredTile> lstRet = new List<CoveredTile>();

            foreach (var iter in _lstCoveredTile)
            {
                if (iter.GetTileType() == CoveredTileType.Cloud)
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Removes every cover with the same type and coordinate, not just this instance.
        /// </summary>
        public void ClearCoveredTile(CoveredTile ct)
        {
            for(int i = _lstCoveredTile.Count - 1; i >= 0; i--)
            {
                CoveredTile b = _lstCoveredTile[i];
                if(b.GetTileType() == ct.GetTileType() && b.IsCoordEqualTo(ct))
                {
                    _lstCoveredTile.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Finds a cover of a given type at the piece's coordinate.
        /// </summary>
        public CoveredTile GetCoveredTile(TileBase tb, CoveredTileType type)
        {
            foreach(var iter in _lstCoveredTile)
            {
                if (iter.IsCoordEqualTo(tb) && iter.GetTileType() == type)
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first cover at the coordinate whatever its type, so when a cell holds both,
        /// the one listed first wins.
        /// </summary>
        public CoveredTile GetCoveredTile(int x, int y)
        {
            foreach(var iter in _lstCoveredTile)
            {
                if (iter.GetX() == x && iter.GetY() == y )
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns adjacent clouds; only the first cover found on each neighbour is checked, so a
        /// cloud listed after a knot on the same cell is not returned.
        /// </summary>
        public List<CoveredTile> GetConnectClouds(TileBase tb)
        {
            List<CoveredTile> lstRet = new List<CoveredTile>();
            // top
            CoveredTile topCt = GetCoveredTile(tb.GetX(), tb.GetY()+1);
            if (topCt != null && topCt.GetTileType() == CoveredTileType.Cloud)
            {
                lstRet.Add(topCt);
            }

            // left
            CoveredTile leftCt = GetCoveredTile(tb.GetX()-1, tb.GetY());
            if (leftCt != null && leftCt.GetTileType() == CoveredTileType.Cloud)
            {
                lstRet.Add(leftCt);
            }

            // right
            CoveredTile rightCt = GetCoveredTile(tb.GetX()+1, tb.GetY());
            if (rightCt != null && rightCt.GetTileType() == CoveredTileType.Cloud)
            {
                lstRet.Add(rightCt);
            }

            // bottom
            CoveredTile botCt = GetCoveredTile(tb.GetX(), tb.GetY()-1);
            if (botCt != null && botCt.GetTileType() == CoveredTileType.Cloud)
            {
                lstRet.Add(botCt);
            }

            return lstRet;
        }


        #endregion

        #region SpaceTile
        /// <summary>
        /// Skips a space tile only when one with the same coordinate, type and direction exists, so
        /// a gateway and its pair marker, or clapboards facing different ways, can share a cell.
        /// </summary>
        public void SetSpaceTile(SpaceTile st)
        {
            bool isNotExist = true;
            foreach (var iter in _lstSpaceTile)
            {
                if (st.IsCoordEqualTo(iter) && st.GetSpaceTileType() == iter.GetSpaceTileType() && st.GetDirection() == iter.GetDirection())
                {
                    isNotExist = false;
                }
            }

            if (isNotExist)
            {
                _lstSpaceTile.Add(st);
            }
        }

        /// <summary>
        /// Returns the first space tile at the coordinate of any type; getBlowNewPos relies on it
        /// to read clapboards.
        /// </summary>
        public SpaceTile GetSpaceTile(int x, int y)
        {
            foreach (var iter in _lstSpaceTile)
            {
                if (iter.GetX() == x && iter.GetY() == y )
                {
                    return iter;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the pair id from the GatewayPair marker on the gateway's cell, or 0 when there is
        /// none.
        /// </summary>
        private int getPairGatewayId(SpaceTile st)
        {
            int pairId = 0;
            foreach (var iter in _lstSpaceTile)
            {
                if (iter.GetSpaceTileType() == SpaceTileType.GatewayPair && iter.IsCoordEqualTo(st))
                {
                    pairId = iter.GetGetwayPairId();
                    break;
                }
            }
            
            return pairId;
        }

        /// <summary>
        /// Finds the partner gateway: it takes the pair id of the marker on st's cell, finds a
        /// marker with the same id on another cell, and returns the gateway on that cell. Example:
        /// markers with id 3 on (1,1) and (7,7), each under a gateway, link those two gateways both
        /// ways.
        /// </summary>
        private SpaceTile getPairGateway(SpaceTile st)
        {
            int pairId = 0;
            foreach (var iter in _lstSpaceTile)
            {
                if (iter.GetSpaceTileType() == SpaceTileType.GatewayPair 
                    && iter.IsCoordEqualTo(st))
                {
                    pairId = iter.GetGetwayPairId();
                    break;
                }
            }

            // The parser never creates markers with id 0, so with parser-built data a gateway
            // without a marker finds no partner here.
            SpaceTile anotherGatewayPair = null;
            foreach (var iter in _lstSpaceTile)
            {
                if (iter.GetSpaceTileType() == SpaceTileType.GatewayPair 
                    && iter.GetGetwayPairId() == pairId
                    && !iter.IsCoordEqualTo(st))
                {
                    anotherGatewayPair = iter;
                    break;
                }
            }
            

            // A marker with no gateway on its cell gives null.
            if (anotherGatewayPair != null)
            {
                foreach(var iter in _lstSpaceTile)
                {
                    if (iter.GetSpaceTileType() == SpaceTileType.Gateway
                        && iter.IsCoordEqualTo(anotherGatewayPair))
                    {
                        return iter;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null for a null tile or a cell without a gateway; markers alone do not count.
        /// </summary>
        public SpaceTile GetGateway(TileBase tb)
        {
            if (tb == null)
            {
                return null;
            }

            foreach (var iter in _lstSpaceTile)
            {
                if (iter.GetSpaceTileType() == SpaceTileType.Gateway
                    && iter.IsCoordEqualTo(tb))
                {
                    return iter;
                }
            }

            return null;
        }

        #endregion // SpaceTile

        /// <summary>
        /// tileMoveTo and lstNewTiles mark the cells where a new piece would appear. A ball there
        /// cleared by two lines or by more than five leaves a stick grenade.
        /// </summary>
        public ClearResult ClearColorLine(TileBase tileMoveTo, List<TileBase> lstNewTiles = null)
        {
            // Finds every ball that completes a line, clears them with their effects on
            // neighbours, then runs the bomb chain and places the new specials. Balls are
            // processed from the end of the list, which lets a knot-held ball be dropped from the
            // list in place.
            List<JellyTile> lstJellyTile = new List<JellyTile>();
            List<WallTile> lstWallTile = new List<WallTile>();
            List<SpecialTile> lstSpecialTile = new List<SpecialTile>();
            List<SpecialTile> lstBeAttackedInkBottle = new List<SpecialTile>();
            List<SpecialTile> lstNewSpecialTile = new List<SpecialTile>();
            List<SpecialTile> lstBombDestory = new List<SpecialTile>();
            List<CoveredTile> lstCoveredTile = new List<CoveredTile>();
            List<LivingTile> lstBeAttackedLivingTile = new List<LivingTile>();
            List<LivingTile> lstDeadLivingTile = new List<LivingTile>();
            // The balls returned here already carry their axis and morethan5 flags, which the
            // checks below read.
            List<BallTile> lstBallTile = getToDestoryColorLine();
            for (int i = lstBallTile.Count - 1; i >= 0; i--)
            {
                BallTile bt = lstBallTile[i];

                // Only the ball on the moved-to cell can leave a grenade through this branch.
                if (tileMoveTo != null && tileMoveTo.IsCoordEqualTo(bt))
                {
                    // The flags read here were set on the ball by setToDestoryFlag during
                    // getToDestoryColorLine.
                    if (bt.IsMoreThanOneLineDestory() || bt.IsToDestoryByMoreThan5())
                    {
                        SpecialTile grenade = new SpecialTile(bt.GetX(), bt.GetY(), SpecialTileType.StickGrenade);
                        lstNewSpecialTile.Add(grenade);
                    }
                }
                else if (lstNewTiles != null)
                {
                    foreach(var newTile in lstNewTiles)
                    {
                        // Once any new special is queued in this call, from tileMoveTo or from a
                        // special ball handled earlier, no grenade comes from the new-tile cells.
                        if (lstNewSpecialTile.Count > 0)
                        { 
                            break;
                        }
                        if (newTile != null && newTile.IsCoordEqualTo(bt))
                        {
                            if (bt.IsMoreThanOneLineDestory() || bt.IsToDestoryByMoreThan5())
                            {
                                SpecialTile grenade = new SpecialTile(bt.GetX(), bt.GetY(), SpecialTileType.StickGrenade);
                                lstNewSpecialTile.Add(grenade);
                            }
                        }
                    }
                }

                // A knot shields its ball: the knot is removed and reported, the ball stays on the
                // board and leaves the result, and the other effects below are skipped for that
                // ball.
                CoveredTile ct = GetCoveredTile(bt, CoveredTileType.Knot);
                if(ct != null)
                {
                    // Removing index i is safe because the loop runs backwards.
                    lstBallTile.RemoveAt(i);
                    lstCoveredTile.Add(ct);
                    ClearCoveredTile(ct);
                }
                else
                {
                    // A bomb ball queues a bomb of its own type on its cell; the bomb is never
                    // placed on the board, only exploded by RecursiveBombExplode below.
                    if (bt.IsBombBall()) // 炸弹球消除，引爆炸弹
                    {
                        SpecialTile bomb = new SpecialTile(bt.GetX(), bt.GetY(), SpecialTileType.Bomb, bt.GetBombType());
                        lstBombDestory.Add(bomb);
                    }

                    
                    // Handled even when the ball is also a bomb ball, so one ball can queue both.
                    if (bt.GetIsSpecial()) // 炸弹(星星) 消除, 9X9
                    {
                        // The new space bomb takes a type from the ball's line flags and is placed
                        // only after the bomb chain, so this clear's explosions cannot hit it.
                        SpecialTile speicalBall = NewSpaceBombBySpeicalBall(bt);
                        lstNewSpecialTile.Add(speicalBall);
                    }

                    // A jelly under the cleared ball loses one level.
                    List<JellyTile> lstJelly = RemoveJelly(bt);
                    lstJellyTile.AddRange(lstJelly);

                    // 删除障碍物
                    List<WallTile> lstWall = clearConnectedWall(bt);
                    // Adjacent unshielded walls each lose one level.
                    lstWallTile.AddRange(lstWall);

                    // A creature is recorded once even when several cleared balls hit it, but it
                    // takes one damage per adjacent ball.
                    List<LivingTile> lstLt = attackConnectedLiving(bt);
                    foreach(var iter in lstLt)
                    {
                        if (!lstBeAttackedLivingTile.Contains(iter))
                        {
                            lstBeAttackedLivingTile.Add(iter);
                        }
                        if (iter.IsDead() && !lstDeadLivingTile.Contains(iter))
                        {
                            lstDeadLivingTile.Add(iter);
                        }
                    }

                    // 清除云
                    List<CoveredTile> lstCt = clearConnectedCloud(bt);
                    // Adjacent clouds are removed outright, not damaged.
                    lstCoveredTile.AddRange(lstCt);

                    // 墨水
                    List<SpecialTile> lstInkTile = clearConnectedInk(bt);
                    // Adjacent ink is removed and reported as a removed special.
                    lstSpecialTile.AddRange(lstInkTile);

                    // 墨水瓶
                    List<SpecialTile> lstBeAttackedInkBottleBt = attackConnectedInkBottle(bt);
                    // Touching ink or an ink bottle raises InkBottleFreeze for the board.
                    if (lstInkTile.Count > 0 || lstBeAttackedInkBottleBt.Count > 0)
                    {
                        InkBottleFreeze = true;
                    }
                    // Dead ink bottles go to the removed list, and survivors to the damaged list.
                    foreach(var iter in lstBeAttackedInkBottleBt)
                    {
                        if(iter.IsDead())
                        {
                            lstSpecialTile.Add(iter);
                        }
                        else
                        {
                            lstBeAttackedInkBottle.Add(iter);
                        }
                    }

                    // 宝箱
                    List<SpecialTile> lstBeAttackedBox = attackConnectedBox(bt);
                    // Surviving boxes share the damaged list with ink bottles, which becomes
                    // lstBeAttackedSpecialTile.
                    foreach(var iter in lstBeAttackedBox)
                    {
                        if(iter.IsDead())
                        {
                            lstSpecialTile.Add(iter);
                        }
                        else
                        {
                            // Damaged boxes go to the same damaged list as ink bottles.
                            lstBeAttackedInkBottle.Add(iter);
                        }
                    }

                    // 周围是否有炸弹引爆炸弹
                    List<SpecialTile> lstBomb = clearConnectedBomb(bt);
                    // Adjacent regular bombs are removed here and queued, so they go off in the
                    // chain below.
                    lstBombDestory.AddRange(lstBomb);

                    // A space bomb lying under the ball goes off when the ball is cleared.
                    SpecialTile sb = clearSpaceBomb(bt);
                    if (sb != null)
                    {
                        lstBombDestory.Add(sb);
                    }

                    // The cell is emptied before the ball is removed.
                    BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                    SetBoardTile(newBt);
                    ClearBall(bt);
                }
            }

            ClearResult ret = new ClearResult();
            ret.lstBall = lstBallTile;
            ret.lstJelly = lstJellyTile;
            ret.lstWallTile = lstWallTile;
            ret.lstSpecialTile = lstSpecialTile;
            // This list holds damaged boxes as well as ink bottles.
            ret.lstBeAttackedSpecialTile = lstBeAttackedInkBottle;
            ret.lstNewSpecialTile = lstNewSpecialTile;
            ret.lstExplodeBomb = lstBombDestory;
            ret.lstCoveredTile = lstCoveredTile;
            ret.lstBeAttackedLivingTile = lstBeAttackedLivingTile;
            ret.lstDeadLivingTile = lstDeadLivingTile;

            // Explodes everything queued in lstExplodeBomb, then whatever those blasts set off,
            // each wave in its own nested result.
            RecursiveBombExplode(ref ret);
            // New specials go on the board only after every explosion has finished.
            RecursiveAddNewBomb(ret);
            return ret;
        }

        /// <summary>
        /// Clears every ball whose colour equals the given ball's, including that ball if it is on
        /// the board. Compared with ClearColorLine this ignores knots, has no effect on neighbours,
        /// queues no new specials and does not call RecursiveAddNewBomb. Only jelly damage, bomb
        /// balls and space bombs under the balls are handled.
        /// </summary>
        public ClearResult ClearSameColor(BallTile ball)
        {
            List<JellyTile> lstJellyTile = new List<JellyTile>();
            List<WallTile> lstWallTile = new List<WallTile>();
            List<SpecialTile> lstSpecialTile = new List<SpecialTile>();
            List<SpecialTile> lstBombDestory = new List<SpecialTile>();
            List<BallTile> lstBallTile = new List<BallTile>();
            // The matches are collected first so the clearing loop below does not change _lstBalls
            // while iterating it.
            for (int i = 0; i < _lstBalls.Count; i++)
            {
                if (ball.GetColor() == _lstBalls[i].GetColor())
                {
                    lstBallTile.Add(_lstBalls[i]);
                }
            }

            // Each ball goes whether or not a knot or cloud covers its cell.
            for (int i = lstBallTile.Count - 1; i >= 0; i--)
            {
                BallTile bt = lstBallTile[i];

                // Bomb balls queue a bomb of their type that never goes on the board.
                if (bt.IsBombBall()) // 炸弹球消除，引爆炸弹
                {
                    SpecialTile bomb = new SpecialTile(bt.GetX(), bt.GetY(), SpecialTileType.Bomb, bt.GetBombType());
                    lstBombDestory.Add(bomb);
                }

                List<JellyTile> lstJelly = RemoveJelly(bt);
                lstJellyTile.AddRange(lstJelly);

                
                // A space bomb under a cleared ball is set off.
                SpecialTile sb = clearSpaceBomb(bt);
                if (sb != null)
                {
                    lstBombDestory.Add(sb);
                }

                BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                SetBoardTile(newBt);
                ClearBall(bt);
            }

            // No specials are queued, so lstNewSpecialTile comes back empty.
            ClearResult ret = new ClearResult();
            ret.lstBall = lstBallTile;
            ret.lstJelly = lstJellyTile;
            ret.lstWallTile = lstWallTile;
            ret.lstNewSpecialTile = lstSpecialTile;
            ret.lstExplodeBomb = lstBombDestory;

            // Only the explosion chain runs; new specials that the explosions make through
            // GenerateSpaceBombBySpeicalBall are already on the board.
            RecursiveBombExplode(ref ret);
            return ret;
        }

        /// <summary>
        /// Clears the group of same-colour balls linked to the ball through any of their eight
        /// neighbours, then handles bombs, jellies and space bombs as ClearSameColor does.
        /// </summary>
        public ClearResult ClearChainColor(BallTile ball)
        {
            List<JellyTile> lstJellyTile = new List<JellyTile>();
            List<WallTile> lstWallTile = new List<WallTile>();
            List<SpecialTile> lstSpecialTile = new List<SpecialTile>();
            List<SpecialTile> lstBombDestory = new List<SpecialTile>();
            List<BallTile> lstBallTile = new List<BallTile>();
            // The flood fill includes the starting ball itself, since it is at distance zero from
            // itself and has its own colour.
            setChainColorBalls(ball, ref lstBallTile);
            for (int i = lstBallTile.Count - 1; i >= 0; i--)
            {
                BallTile bt = lstBallTile[i];

                if (bt.IsBombBall()) // 炸弹球消除，引爆炸弹
                {
                    SpecialTile bomb = new SpecialTile(bt.GetX(), bt.GetY(), SpecialTileType.Bomb, bt.GetBombType());
                    lstBombDestory.Add(bomb);
                }

                List<JellyTile> lstJelly = RemoveJelly(bt);
                lstJellyTile.AddRange(lstJelly);

                SpecialTile sb = clearSpaceBomb(bt);
                if (sb != null)
                {
                    lstBombDestory.Add(sb);
                }

                BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                SetBoardTile(newBt);
                ClearBall(bt);
            }

            ClearResult ret = new ClearResult();
            ret.lstBall = lstBallTile;
            ret.lstJelly = lstJellyTile;
            ret.lstWallTile = lstWallTile;
            ret.lstNewSpecialTile = lstSpecialTile;
            ret.lstExplodeBomb = lstBombDestory;

            // As in ClearSameColor, only the explosion chain follows.
            RecursiveBombExplode(ref ret);
            return ret;
        }

        /// <summary>
        /// Explodes a cross of the target's full row and column, stopping at shielded walls,
        /// without placing any bomb on the board, then runs the chain.
        /// </summary>
        public ClearResult ClearCrossSprite(TileBase targetTile)
        {
            ClearResult result = new ClearResult();
            // The temporary special exists only to carry the coordinate and blast type into
            // bombExplode.
            SpecialTile specialTile = new SpecialTile(targetTile.GetX(), targetTile.GetY());
            specialTile.SetBombType(BombType.CrossEliminate);
            bombExplode(specialTile, ref result);
            RecursiveBombExplode(ref result);
            return result;
        }
        /// <summary>
        /// Explodes the 3x3 block around the target, clipped at the edges, then runs the chain.
        /// </summary>
        public ClearResult ClearArea9Sprite(TileBase targetTile)
        {
            ClearResult result = new ClearResult();
            SpecialTile specialTile = new SpecialTile(targetTile.GetX(), targetTile.GetY());
            specialTile.SetBombType(BombType.Area9Eliminate);
            bombExplode(specialTile, ref result);
            RecursiveBombExplode(ref result);
            return result;
        }

        /// <summary>
        /// Clears the cells of up to titlesCount distinct random balls with ClearThisTile. When
        /// generateBombAndExplode is false, special and bomb balls lose those powers instead of
        /// producing space bombs and bombs, and the chain is not run. A ball under a cover or wall
        /// is not removed, since GetAllTileAt returns only that top piece.
        /// </summary>
        public ClearResult ClearRandTiles(int titlesCount, bool generateBombAndExplode = true)
        {
            ClearResult result = new ClearResult();
            List<TileBase> balls = new List<TileBase>();
            foreach (var ball in _lstBalls)
            {
                balls.Add(ball);
            }

            // Asking for more than there are balls clears them all.
            if (titlesCount > balls.Count)
            {
                titlesCount = balls.Count;
            }

            for (int i = 0; i < titlesCount; ++i)
            {
                // Each pick is removed from the pool below, so no ball is chosen twice.
                int randomIndex = UnityEngine.Random.Range(0, balls.Count);
                TileBase selectTile = balls[randomIndex];
                // The ball is recorded as an effect tile even when only a cover on its cell is
                // cleared.
                result.lstEffectTile.Add(selectTile);
                ClearThisTile(selectTile, ref result, generateBombAndExplode);
                // Removes the picked ball from the local pool only, not from the board;
                // ClearThisTile did that already.
                balls.Remove(selectTile);
            }

            // The effect tiles end up sorted by ascending y.
            result.lstEffectTile.Sort(delegate(TileBase x, TileBase y) {
                return x.GetY().CompareTo(y.GetY());
            });

            // Without this flag, bombs queued by ClearThisTile stay in lstExplodeBomb unexploded.
            if (generateBombAndExplode)
            {
                RecursiveBombExplode(ref result);
            }

            return result;
        }

        /// <summary>
        /// Recursive flood fill over the eight neighbours: each unvisited ball of the target colour
        /// within one cell on both axes is added and searched from in turn. The Contains check
        /// stops cycles, so the depth is at most the number of balls.
        /// </summary>
        private void setChainColorBalls(BallTile targetBall, ref List<BallTile> lstDesBalls)
        {
            foreach(var bt in _lstBalls)
            {
                int absX = System.Math.Abs(bt.GetX() - targetBall.GetX());
                int absY = System.Math.Abs(bt.GetY() - targetBall.GetY());
                // Rainbow balls join only if their current colour equals the target colour.
                if (absX <= 1 && absY <= 1 && targetBall.GetColor() == bt.GetColor() && !lstDesBalls.Contains(bt))
                {
                    lstDesBalls.Add(bt);
                    setChainColorBalls(bt, ref lstDesBalls);
                }
            }
        }
        
        /// <summary>
        /// Hits each adjacent unshielded wall once and returns them all, including those that
        /// survive.
        /// </summary>
        private List<WallTile> clearConnectedWall(TileBase tb)
        {
            List<WallTile> lstRet = new List<WallTile>();
            List<WallTile> lstWall = GetConnectWalls(tb);

            foreach(var iter in lstWall)
            {
                lstRet.Add(iter);
                RemoveWall(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Returns a copy of the space bomb on the cell and removes the original, or null when
        /// there is none. The return right after the removal keeps the enumeration from continuing
        /// over the changed list.
        /// </summary>
        private SpecialTile clearSpaceBomb(TileBase tb)
        {
            foreach(var bomb in _lstSpecialTiles)
            {
                if (bomb.IsSpaceBomb() && bomb.IsCoordEqualTo(tb))
                {
                    // The copy keeps the space bomb's data after it leaves the board, for the
                    // explosion.
                    SpecialTile sb = new SpecialTile(bomb);
                    removeSpaceBomb(bomb);
                    return sb;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes every adjacent cloud and returns them.
        /// </summary>
        private List<CoveredTile> clearConnectedCloud(TileBase tb)
        {
            List<CoveredTile> lstRet = new List<CoveredTile>();
            List<CoveredTile> lstCloud = GetConnectClouds(tb);

            foreach(var iter in lstCloud)
            {
                lstRet.Add(iter);
                ClearCoveredTile(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Deals one damage to each adjacent ink bottle, removes those that die, and returns all
        /// that were hit.
        /// </summary>
        private List<SpecialTile> attackConnectedInkBottle(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            List<SpecialTile> lstWall = GetConnectedInkBottle(tb);

            foreach(var iter in lstWall)
            { 
                iter.BeAttacked(1);
                
                if (iter.IsDead())
                {
                    RemoveInkBottle(iter);
                }
                
                lstRet.Add(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Deals one damage to each adjacent box, removes those that die, and returns all that were
        /// hit.
        /// </summary>
        private List<SpecialTile> attackConnectedBox(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            List<SpecialTile> lstWall = GetConnectedBox(tb);

            foreach(var iter in lstWall)
            { 
                iter.BeAttacked(1);
                
                if (iter.IsDead())
                {
                    RemoveBox(iter);
                }

                lstRet.Add(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Removes every adjacent ink and returns it.
        /// </summary>
        private List<SpecialTile> clearConnectedInk(TileBase tb)
        {
            List<SpecialTile> lstRet = new List<SpecialTile>();
            List<SpecialTile> lstInk = GetConnectedInk(tb);

            foreach(var iter in lstInk)
            {
                lstRet.Add(iter);
                RemoveInk(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Removes each adjacent regular bomb, emptying its cell, and returns them for the chain.
        /// </summary>
        private List<SpecialTile> clearConnectedBomb(TileBase tb)
        {
            List<SpecialTile> lstRet = GetConnectedBomb(tb);
            foreach(var iter in lstRet)
            {
                removeBomb(iter);
                SetBoardTileEmpty(iter);
            }

            return lstRet;
        }

        /// <summary>
        /// Places a space bomb on the ball's cell whose type comes from the line that cleared the
        /// ball: a column gives RowEliminate, a row ColEliminate, Slash BackSlashEliminate and
        /// BackSlash SlashEliminate. Flags are tested in that order, so a ball cleared by a column
        /// and a row gets RowEliminate. With no axis flag the type is a random cast of 1, 2 or 3.
        /// </summary>
        public SpecialTile GenerateSpaceBombBySpeicalBall(BallTile ball)
        {
            // This starting value is always overwritten by one of the branches below.
            BombType bombType = BombType.Area9Eliminate;
            if (ball.IsToDestoryByCol())
            {
                bombType = BombType.RowEliminate;
            }
            else if(ball.IsToDestoryByRow())
            {
                bombType = BombType.ColEliminate;
            }
            else if (ball.IsToDestoryBySlash())
            {
                bombType = BombType.BackSlashEliminate;
            }
            else if (ball.IsToDestoryByBackSlash())
            {
                bombType = BombType.SlashEliminate;
            }
            else // Area9
            {
                // Unity's integer Random.Range excludes the top value, so rand is 1, 2 or 3.
                int rand = UnityEngine.Random.Range(1, 4);
                bombType = (BombType)rand;
            }

            // Unlike NewSpaceBombBySpeicalBall this places the bomb at once, so a later explosion
            // in the same chain can set it off.
            SpecialTile sb = new SpecialTile(ball.GetX(), ball.GetY(), SpecialTileType.SpaceBomb, bombType);
            SetSpcaceBomb(sb);
            return sb;
        }

        /// <summary>
        /// The same type rules as GenerateSpaceBombBySpeicalBall, but the space bomb is only
        /// returned; ClearColorLine queues it and RecursiveAddNewBomb places it after the chain.
        /// </summary>
        public SpecialTile NewSpaceBombBySpeicalBall(BallTile ball)
        {
            BombType bombType = BombType.Area9Eliminate;
            if (ball.IsToDestoryByCol())
            {
                bombType = BombType.RowEliminate;
            }
            else if(ball.IsToDestoryByRow())
            {
                bombType = BombType.ColEliminate;
            }
            else if (ball.IsToDestoryBySlash())
            {
                bombType = BombType.BackSlashEliminate;
            }
            else if (ball.IsToDestoryByBackSlash())
            {
                bombType = BombType.SlashEliminate;
            }
            else // Area9
            {
                int rand = UnityEngine.Random.Range(1, 4);
                bombType = (BombType)rand;
            }

            // Nothing is stored here; the caller decides when the bomb joins the board.
            SpecialTile sb = new SpecialTile(ball.GetX(), ball.GetY(), SpecialTileType.SpaceBomb, bombType);
            return sb;
        }

        /// <summary>
        /// Explodes every bomb queued in the result into a fresh nested bombClearResult, then does
        /// the same for bombs those blasts queued, until a wave queues none. A bomb on the board is
        /// removed when it is first hit, so each is queued once and the nesting ends.
        /// </summary>
        public void RecursiveBombExplode(ref ClearResult cr)
        {
            // An empty queue ends the recursion and leaves bombClearResult as it was.
            if (cr.lstExplodeBomb.Count <= 0)
            {
                return;
            }

            // Each wave gets its own result, so the caller can play the explosions back wave by
            // wave.
            cr.bombClearResult = new ClearResult();

            foreach(var iter in cr.lstExplodeBomb)
            {
                bombExplode(iter, ref cr.bombClearResult);
            }

            // Passed by ref so the nested result chains on in place.
            RecursiveBombExplode(ref cr.bombClearResult);
        }

        /// <summary>
        /// Collects the cells of the blast pattern, records them as effect tiles, and clears each
        /// with ClearThisTile. Bombs hit on those cells are queued in the same result for the next
        /// wave.
        /// </summary>
        private void bombExplode(SpecialTile bomb, ref ClearResult cr)
        {
            TTPLogger.Log("bombExplodeRow: " + bomb.GetCoordString());
            //获取全部能爆炸的目标
            List<TileBase> lstEffectTiles = new List<TileBase>();
            // The blast shape comes from the bomb type; a type that getBombTiles does not know
            // gives no cells.
            lstEffectTiles.AddRange(getBombTiles(bomb, bomb.GetBombType()));
            cr.lstEffectTile.AddRange(lstEffectTiles);

            // 清除逻辑数据
            foreach (var tile in lstEffectTiles)
            {
                ClearThisTile(tile, ref cr, true);
            }
        }

        /// <summary>
        /// Lists the cells a blast reaches, starting from the bomb's own cell. Line blasts run a
        /// ray each way and stop after including a shielded wall's cell. Row: from (4,2) with a
        /// shield at (1,2) gives (4,2), (3,2), (2,2), (1,2), then (5,2) to (8,2). Area9 is the 3x3
        /// block around the bomb, clipped at the edges.
        /// </summary>
        public List<TileBase> getBombTiles(SpecialTile bomb, BombType type)
        {
            List<TileBase> lstRetCoord = new List<TileBase>();
            // RowEliminate: leftwards from the bomb's own cell, then rightwards from the next
            // cell.
            if (type == BombType.RowEliminate)
            {
                int row = bomb.GetY();
                // The first ray includes the bomb's own cell, so it is listed once.
                for (int i = bomb.GetX(); i >= 0 ; i--)
                {
                    lstRetCoord.Add(GetBoardTile(i, row));
                    // The shielded wall's cell is included before stopping, so the wall itself
                    // takes the hit.
                    if (HasWallShield(i, row))
                    {
                        break;
                    }
                }
                // Starting at x+1 keeps the bomb's cell from being listed twice.
                for (int i = bomb.GetX() + 1; i <= Size - 1 ; i++)
                {
                    lstRetCoord.Add(GetBoardTile(i, row));
                    if (HasWallShield(i, row))
                    {
                        break;
                    }
                }
            }
            else if (type == BombType.ColEliminate)
            {
                int col = bomb.GetX();
                for (int i = bomb.GetY(); i >= 0 ; i--)
                {
                    lstRetCoord.Add(GetBoardTile(col, i));
                    if (HasWallShield(col, i))
                    {
                        break;
                    }
                }
                for (int i = bomb.GetY() + 1; i <= Size - 1 ; i++)
                {
                    lstRetCoord.Add(GetBoardTile(col, i));
                    if (HasWallShield(col, i))
                    {
                        break;
                    }
                }
            }
            else if (type == BombType.SlashEliminate)
            {
                int y = bomb.GetY();
                // SlashEliminate runs down-left with x and y falling together, then up-right from
                // the next diagonal cell.
                for (int x = bomb.GetX(); x >= 0 && y >= 0; x--, y--)
                {
                    lstRetCoord.Add(GetBoardTile(x, y));
                    if (HasWallShield(x, y))
                    {
                        break;
                    }
                }
                // The second ray starts one step up-right of the bomb.
                y = bomb.GetY() + 1;
                for (int x = bomb.GetX() + 1; x <= Size - 1 && y <= Size - 1; x++, y++)
                {
                    lstRetCoord.Add(GetBoardTile(x, y));
                    if (HasWallShield(x, y))
                    {
                        break;
                    }
                }
            }
            else if (type == BombType.BackSlashEliminate)
            {
                int y = bomb.GetY();
                // BackSlashEliminate runs up-left with x falling as y rises, then down-right from
                // the next cell.
                for (int x = bomb.GetX(); x >= 0 && y <= Size - 1; x--, y++)
                {
                    lstRetCoord.Add(GetBoardTile(x, y));
                    if (HasWallShield(x, y))
                    {
                        break;
                    }
                }
                y = bomb.GetY() - 1;
                for (int x = bomb.GetX() + 1; x <= Size - 1 && y >= 0; x++, y--)
                {
                    lstRetCoord.Add(GetBoardTile(x, y));
                    if (HasWallShield(x, y))
                    {
                        break;
                    }
                }
            }
            else if (type == BombType.Area9Eliminate)
            {
                // Area9 scans every cell and keeps those at most one step away on both axes, nine
                // cells in the middle and fewer at the edges.
                foreach(var tmpBt in _lstBoardTiles)
                {
                    int absX = System.Math.Abs(tmpBt.GetX() - bomb.GetX());
                    int absY = System.Math.Abs(tmpBt.GetY() - bomb.GetY());
                    if (absX <= 1 && absY <= 1)
                    {
                        lstRetCoord.Add(tmpBt);
                    }
                }
            }
            else if (type == BombType.CrossEliminate)
            {
                // CrossEliminate combines the row and column rays, so the bomb's own cell is
                // listed twice.
                int col = bomb.GetX();
                int row = bomb.GetY();
                // row
                for (int i = bomb.GetX(); i >= 0 ; i--)
                {
                    lstRetCoord.Add(GetBoardTile(i, row));
                    if (HasWallShield(i, row))
                    {
                        break;
                    }
                }
                for (int i = bomb.GetX() + 1; i <= Size - 1 ; i++)
                {
                    lstRetCoord.Add(GetBoardTile(i, row));
                    if (HasWallShield(i, row))
                    {
                        break;
                    }
                }
                //-----

                // col
                for (int i = bomb.GetY(); i >= 0 ; i--)
                {
                    // The column part starts again at the bomb's own cell; ClearThisTile then
                    // finds it mostly empty the second time.
                    lstRetCoord.Add(GetBoardTile(col, i));
                    if (HasWallShield(col, i))
                    {
                        break;
                    }
                }
                for (int i = bomb.GetY() + 1; i <= Size - 1 ; i++)
                {
                    lstRetCoord.Add(GetBoardTile(col, i));
                    if (HasWallShield(col, i))
                    {
                        break;
                    }
                }
                //-----
            }

            // The cells are the BoardTile instances of the board, used only for their coordinates.
            return lstRetCoord;
        }

        /// <summary>
        /// Places the new specials queued in this result and every nested bomb result, using the
        /// matching setter for each kind. Those setters skip duplicates, so a space bomb already
        /// placed by GenerateSpaceBombBySpeicalBall is not added twice.
        /// </summary>
        public void RecursiveAddNewBomb(ClearResult cr)
        {
            foreach(var newBomb in cr.lstNewSpecialTile)
            {
                if (newBomb.IsBomb())
                {
                    SetBomb(newBomb);
                }
                else if(newBomb.IsSpaceBomb())
                {
                    SetSpcaceBomb(newBomb);
                }
                else if(newBomb.IsStickGrenade())
                {
                    SetStickGrenade(newBomb);
                }
            }

            // Follows the nesting down to the last wave.
            if (cr.bombClearResult != null)
            {
                RecursiveAddNewBomb(cr.bombClearResult);
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// Clears a batch of balls for a blast: special balls place a space bomb at once and record
        /// it, bomb balls queue a bomb of their type, and every cell is emptied and its ball
        /// removed. All the balls are then appended to lstAddTo.
        /// </summary>
        private void clearBallByBomb(List<BallTile> lstToDestory, ref List<SpecialTile> lstNewSpecialTiles, ref List<SpecialTile> lstBombBallBomb, ref List<BallTile> lstAddTo)
        {
            foreach(var iter in lstToDestory)
            {
                if (iter.GetIsSpecial())
                {
                    // Placed immediately, unlike the queued space bombs in ClearColorLine.
                    SpecialTile sb = GenerateSpaceBombBySpeicalBall(iter);
                    lstNewSpecialTiles.Add(sb);
                }

                if (iter.IsBombBall())
                {
                    SpecialTile bomb = new SpecialTile(iter.GetX(), iter.GetY(), SpecialTileType.Bomb, iter.GetBombType());
                    lstBombBallBomb.Add(bomb);
                }
                BoardTile bt = new BoardTile(iter.GetX(), iter.GetY());
                SetBoardTile(bt);
                ClearBall(iter);
            }
            lstAddTo.AddRange(lstToDestory);
        }

        /// <summary>
        /// Empties each cell, removes the bomb or space bomb there, and queues it unless a bomb on
        /// that coordinate is already queued.
        /// </summary>
        private void clearBombByBomb(List<SpecialTile> lstToDestory, ref List<SpecialTile> lstToAdd)
        {
            foreach(var iter in lstToDestory)
            {
                BoardTile bt = new BoardTile(iter.GetX(), iter.GetY());
                SetBoardTile(bt);

                if (iter.IsBomb())
                {
                    removeBomb(iter);
                }
                else if (iter.IsSpaceBomb())
                {
                    removeSpaceBomb(iter);
                }

                // isBombExistInList matches regular bombs only, so a space bomb on a coordinate
                // already queued is still added.
                if (!isBombExistInList(lstToAdd, iter))
                {
                    lstToAdd.Add(iter);
                }
            }
        }

        /// <summary>
        /// Clears what GetAllTileAt reports on one cell. A cover or a wall there is the only piece
        /// handled and shields the rest. Creatures, walls, jellies, ink bottles and boxes take one
        /// hit; covers, ink and grenades are removed; bombs and space bombs are removed and queued
        /// to explode. Balls are removed, turning special and bomb balls into space bombs and
        /// queued bombs unless generateBombAndExplode is false.
        /// </summary>
        public void ClearThisTile(TileBase thisTile, ref ClearResult cr, bool generateBombAndExplode = true)
        {
            // The list is built before anything is removed, so pieces placed during this call,
            // such as a new space bomb, are not in it.
            List<TileBase> lstResult = GetAllTileAt(thisTile);
            foreach (var tmpTile in lstResult)
            {
                // Exact type checks, so a subclass of these tile types matches none of the
                // branches.
                if (tmpTile.GetType() == typeof(LivingTile))
                {
                    LivingTile lt = (LivingTile)tmpTile;
                    // One hit per creature per result, so a 2x2 creature covered by several cells
                    // of one blast loses one point.
                    if (!cr.lstBeAttackedLivingTile.Contains(lt))
                    {
                        lt.BeAttacked(1); // 被攻击一次
                        cr.lstBeAttackedLivingTile.Add(lt);
                        if (lt.IsDead())
                        {
                            removeLiving(lt);
                            if (!cr.lstDeadLivingTile.Contains(lt))
                            {
                                cr.lstDeadLivingTile.Add(lt);
                            }
                        }
                    }
                }
                else if (tmpTile.GetType() == typeof(CoveredTile))
                {
                    // The cover is removed outright, whichever kind it is.
                    CoveredTile ct = (CoveredTile)tmpTile;
                    cr.lstCoveredTile.Add(ct);
                    ClearCoveredTile(ct);
                }
                else if (tmpTile.GetType() == typeof(WallTile))
                {
                    // RemoveWall matches by coordinate and takes off one level; a surviving wall
                    // still shows in lstWallTile.
                    WallTile wt = (WallTile)tmpTile;
                    cr.lstWallTile.Add(wt);
                    RemoveWall(wt);
                }
                else if (tmpTile.GetType() == typeof(JellyTile))
                {
                    // RemoveJelly matches by coordinate and takes off one level; the jelly is
                    // listed even if it survives.
                    JellyTile jt = (JellyTile)tmpTile;
                    cr.lstJelly.Add(jt);
                    RemoveJelly(jt);
                }
                else if (tmpTile.GetType() == typeof(SpecialTile))
                {
                    // GetAllTileAt returns only bombs, space bombs, grenades, ink bottles, ink and
                    // boxes from the special list, so windmills never reach here.
                    SpecialTile bt = (SpecialTile)tmpTile;

                    SpecialTileType tp = bt.GetSpecialType();
                    // Grenades are reported as removed specials, while bombs and space bombs are
                    // queued for the next wave.
                    if (tp == SpecialTileType.Bomb
                        || tp == SpecialTileType.SpaceBomb
                        || tp == SpecialTileType.StickGrenade)
                    {
                        // A grenade hit by a blast is taken away without exploding.
                        if (tp == SpecialTileType.StickGrenade)
                        {
                            cr.lstSpecialTile.Add(bt);
                        }
                        else
                        {
                            cr.lstExplodeBomb.Add(bt);
                        }

                        // either
                        BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                        // The cell is reset before the removal calls; removeBomb and
                        // RemoveStickGrenade reset it again.
                        SetBoardTile(newBt);

                        if (tp == SpecialTileType.Bomb)
                        {
                            removeBomb(bt);
                        }
                        else if (tp == SpecialTileType.SpaceBomb)
                        {
                            removeSpaceBomb(bt);
                        }
                        else if (tp == SpecialTileType.StickGrenade)
                        {
                            RemoveStickGrenade(bt);
                        }
                    }
                    else if(tp == SpecialTileType.InkBottle)
                    {
                        // A hit to an ink bottle freezes the ink spread even when the bottle
                        // survives.
                        bt.BeAttacked(1);
                        InkBottleFreeze = true;
                        if(bt.IsDead())
                        {
                            BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                            SetBoardTile(newBt);

                            RemoveInkBottle(bt);
                            cr.lstSpecialTile.Add(bt);
                        }
                        else
                        {
                            cr.lstBeAttackedSpecialTile.Add(bt);
                        }
                    }
                    else if(tp == SpecialTileType.Ink)
                    {
                        // Ink is removed without damage and also raises InkBottleFreeze.
                        BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                        SetBoardTile(newBt);
                        RemoveInk(bt);

                        InkBottleFreeze = true;

                        cr.lstSpecialTile.Add(bt);
                    }
                    else if (bt.IsBox())
                    {
                        // RemoveBox empties the cell itself, so no reset is done here.
                        bt.BeAttacked(1);
                        if (bt.IsDead())
                        {
                            RemoveBox(bt);
                            cr.lstSpecialTile.Add(bt);
                        }
                        else
                        {
                            cr.lstBeAttackedSpecialTile.Add(bt);
                        }
                    }
                }
                else if (tmpTile.GetType() == typeof(BallTile))
                {
                    BallTile bt = (BallTile)tmpTile;
                    // A special ball either turns into a space bomb placed at once or, without
                    // generation, just loses its flag.
                    if (bt.GetIsSpecial())
                    {
                        // The flag is cleared on the ball object that lstBall reports, so readers
                        // of the result see it as plain.
                        if (!generateBombAndExplode)
                        {
                            bt.SetIsSpecial(false);
                        }
                        else
                        {
                            SpecialTile sb = GenerateSpaceBombBySpeicalBall(bt);
                            cr.lstNewSpecialTile.Add(sb);
                        }
                    }

                    // Both checks run, so a ball that is special and a bomb ball yields both a
                    // space bomb and a queued bomb.
                    if (bt.IsBombBall())
                    {
                        if (!generateBombAndExplode)
                        {
                            // Without generation, the bomb ball is retyped rather than exploded,
                            // and is still removed below.
                            bt.SetBallType(BallType.FiveEliminate);
                        }
                        else
                        {
                            // The queued bomb is built from the ball, so it takes that ball's cell
                            // and data; it is never placed on the board.
                            SpecialTile bomb = new SpecialTile(bt);
                            cr.lstExplodeBomb.Add(bomb);
                        }
                    }

                    // The cell is emptied and the ball removed after its powers are handled.
                    cr.lstBall.Add(bt);
                    BoardTile newBt = new BoardTile(bt.GetX(), bt.GetY());
                    SetBoardTile(newBt);
                    ClearBall(bt);
                }
            }
        }

        /// <summary> 根据所给坐标返回相应格子顶尖的物体，用于操作
        ///
        /// </summary>
        public List<TileBase> GetTile(TileBase pos)
        {
            // Lists the pieces on one cell that swaps, conveyors and similar moves carry: walls,
            // jellies, balls, bombs, space bombs, grenades, ink, ink bottles, clouds, knots,
            // caterpillars and fly bugs. Boxes, windmills and larger creatures stay behind.
            // Creatures match by origin coordinate only.
            List<TileBase> retBase = new List<TileBase>();
            // The order is walls, jellies, balls, specials, covers, creatures, and callers
            // re-create pieces in that order.
            foreach (var iter in _lstWallTiles)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    retBase.Add(iter);
                }
            }

            foreach (var iter in _lstJellyTiles)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    retBase.Add(iter);
                }
            }

            foreach (var iter in _lstBalls)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    retBase.Add(iter);
                }
            }

            foreach (var iter in _lstSpecialTiles)
            {
                // 专门判断的炸弹
                if (iter.IsBomb() || iter.IsSpaceBomb() || iter.IsStickGrenade() || iter.IsInk() || iter.IsInkBottle())
                {
                    if (iter.IsCoordEqualTo(pos))
                    {
                        retBase.Add(iter);
                    }
                }
            }

            foreach (var iter in _lstCoveredTile)
            {
                //可以挪动盖子目标
                if (iter.GetTileType() == CoveredTileType.Cloud || iter.GetTileType() == CoveredTileType.Knot )
                {
                    if (iter.IsCoordEqualTo(pos))
                    {
                        retBase.Add(iter);
                    }
                }
            }

            // Other creature types are never carried, since CreateAndGetChangeResult rebuilds
            // creatures as 1x1.
            foreach (var iter in _lstLivingTile)
            {
                if (iter.IsCaterpillar() || iter.IsFlyBug())
                {
                    if (iter.IsCoordEqualTo(pos))
                    {
                        retBase.Add(iter);
                    }
                }
            }

            return retBase;
        }

        /// <summary> 根据所给位置返回该位置中所有物体
        ///
        /// </summary>
        public List<TileBase> GetAllTileAt(TileBase pos)
        {
            // Lists everything a blast reaches on one cell, stopping early at a shield. A cover on
            // the cell is returned alone; failing that, a wall is returned alone. Otherwise balls,
            // bombs and other listed specials, jellies and creatures covering the cell are all
            // returned.
            List<TileBase> lstRet = new List<TileBase>();

            // A cover of either kind hides the whole cell, so one hit removes only the cover.
            foreach (var iter in _lstCoveredTile)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);

                    // Returning here leaves the ball, jelly and specials under the cover
                    // untouched.
                    return lstRet;
                }
            }

            // A wall also hides the rest of its cell from the hit.
            foreach (var iter in _lstWallTiles)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                    return lstRet;
                }
            }

            foreach (var iter in _lstBalls)
            {
                if(iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                }
            }

            foreach (var iter in _lstSpecialTiles)
            {
                // 专门判断的炸弹
                if (iter.IsBomb() || iter.IsSpaceBomb() || iter.IsStickGrenade() || iter.IsInkBottle() || iter.IsInk() || iter.IsBox())
                {
                    if (iter.IsCoordEqualTo(pos))
                    {
                        lstRet.Add(iter);
                    }
                }
            }

            // Jellies come after balls and specials, so a ball and the jelly under it both take
            // the hit.
            foreach (var iter in _lstJellyTiles)
            {
                if (iter.IsCoordEqualTo(pos))
                {
                    lstRet.Add(iter);
                }
            }

            // Creatures are matched by footprint, so any cell of a large creature reaches it.
            foreach (var iter in _lstLivingTile)
            {
                if (iter.IsInCoord(pos))
                {
                    lstRet.Add(iter);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Swaps the movable contents of two cells. Both cells are cleared before anything is
        /// re-created, so the setters at each destination do not meet the old pieces and skip or
        /// replace them.
        /// </summary>
        public ChangeResult ClearAndChangeEachOther(TileBase firstTitle, TileBase lastTitle)
        {
            ChangeResult retChangeResut = new ChangeResult();
            List<TileBase> firstTitles = GetTile(firstTitle);
            List<TileBase> lastTitles = GetTile(lastTitle);
                
            //1,清除原始数据
            ClearAndGetChangeResult(firstTitles, ref retChangeResut);
            // After both clears, the recorded pieces exist only in the two lists and the result.
            ClearAndGetChangeResult(lastTitles, ref retChangeResut);

            //2,转换位置
            CreateAndGetChangeResult(firstTitles, lastTitle, ref retChangeResut);
            // Each group is re-created on the other cell, which completes the swap.
            CreateAndGetChangeResult(lastTitles, firstTitle, ref retChangeResut);
            
            return retChangeResut;
        }

        /// <summary>
        /// Removes each listed piece outright and records it in the matching list of the result.
        /// Walls and jellies go whatever their level, balls free their cell, and creatures free
        /// their footprint. Specials of other kinds are neither removed nor recorded.
        /// </summary>
        public void ClearAndGetChangeResult(List<TileBase> lstTiles, ref ChangeResult changeResult)
        {
            //清除原始位置数据
            foreach (TileBase tb in lstTiles)
            {
                // Exact type checks, so each piece goes to exactly one branch.
                if(tb.GetType() == typeof(WallTile))
                {
                    WallTile wallTile = (WallTile)tb;
                    changeResult.lstClearWallTile.Add(wallTile);
                    // DestoryAllWall matches by coordinate, so every wall on the cell goes.
                    DestoryAllWall(wallTile);
                }
                else if (tb.GetType() == typeof(BallTile))
                {
                    BallTile ballTile = (BallTile)tb;
                    changeResult.lstClearBall.Add(ballTile);
                    BoardTile newBt = new BoardTile(ballTile.GetX(), ballTile.GetY());
                    SetBoardTile(newBt);
                    // The cell is reset before the ball is removed.
                    ClearBall(ballTile);
                }
                else if (tb.GetType() == typeof(SpecialTile))
                {
                    SpecialTile seTile = (SpecialTile)tb;
                    SpecialTileType tp = seTile.GetSpecialType();
                    // Bombs, space bombs and grenades share lstClearBomb with ink and ink bottles.
                    if (tp == SpecialTileType.Bomb || tp == SpecialTileType.SpaceBomb || tp == SpecialTileType.StickGrenade)
                    {
                        changeResult.lstClearBomb.Add(seTile);
                        if (tp == SpecialTileType.Bomb)
                        {
                            removeBomb(seTile);
                        }
                        else if (tp == SpecialTileType.SpaceBomb)
                        {
                            removeSpaceBomb(seTile);
                        }
                        else
                        {
                            RemoveStickGrenade(seTile);
                        }
                    }
                    else if (tp == SpecialTileType.Ink)
                    {
                        changeResult.lstClearBomb.Add(seTile);
                        RemoveInk(seTile);
                    }
                    else if (tp == SpecialTileType.InkBottle)
                    {
                        changeResult.lstClearBomb.Add(seTile);
                        RemoveInkBottle(seTile);
                    }

                }
                else if (tb.GetType() == typeof(JellyTile))
                {
                    JellyTile jellyTile = (JellyTile)tb;
                    changeResult.lstClearJelly.Add(jellyTile);
                    // Every jelly on the cell is removed whatever its level.
                    DestoryAllJelly(jellyTile);
                }
                else if (tb.GetType() == typeof(CoveredTile))
                {
                    CoveredTile ct = (CoveredTile)tb;
                    changeResult.lstClearCovered.Add(ct);
                    ClearCoveredTile(ct);
                }
                else if (tb.GetType() == typeof(LivingTile))
                {
                    LivingTile lt = (LivingTile)tb;
                    changeResult.lstClearLiving.Add(lt);
                    // Removal is by reference, which is the instance GetTile returned.
                    removeLiving(lt);
                }
            }
        }

        /// <summary>
        /// Re-creates each listed piece as a new instance on newPosTile through the normal setters
        /// and records it. A wall or jelly already on the destination blocks the new one, while a
        /// ball replaces the one there.
        /// </summary>
        public void CreateAndGetChangeResult(List<TileBase> lstTiles, TileBase newPosTile, ref ChangeResult changeResult)
        {
            //变换为新位置从新添加
            foreach (TileBase tb in lstTiles)
            {

                if (tb.GetType() == typeof(WallTile))
                {
                    WallTile wallTile = (WallTile)tb;
                    // The new wall's type is the old wall's current level minus one, so it starts
                    // from the level the wall has now.
                    WallTile newWt = new WallTile(newPosTile.GetX(), newPosTile.GetY(), (WallTileType)((int)wallTile.GetWallLevel() - 1), wallTile.GetWallEquip());
                    SetWall(newWt);
                    changeResult.lstNewWallTile.Add(newWt);
                }
                else if (tb.GetType() == typeof(BallTile))
                {
                    BallTile ballTile = (BallTile)tb;
                    // The ball is rebuilt at the new coordinate from the old one's data.
                    BallTile newBt = new BallTile(newPosTile.GetX(), newPosTile.GetY(), ballTile);
                    SetBall(newBt);
                    changeResult.lstNewBall.Add(newBt);
                }
                else if (tb.GetType() == typeof(SpecialTile))
                {
                    SpecialTile speicalTile = (SpecialTile)tb;
                    SpecialTileType tp = speicalTile.GetSpecialType();

                    if (speicalTile.IsBomb())
                    {
                        // Bombs and space bombs keep their bomb type; grenades, ink and ink
                        // bottles carry only their kind.
                        SpecialTile newBomb = new SpecialTile(newPosTile.GetX(), newPosTile.GetY(), SpecialTileType.Bomb, speicalTile.GetBombType());
                        SetBomb(newBomb);
                        changeResult.lstNewBomb.Add(newBomb);
                    }
                    else if (speicalTile.IsSpaceBomb())
                    {
                        SpecialTile newBomb = new SpecialTile(newPosTile.GetX(), newPosTile.GetY(), SpecialTileType.SpaceBomb, speicalTile.GetBombType());
                        SetSpcaceBomb(newBomb);
                        changeResult.lstNewBomb.Add(newBomb);
                    }
                    else if (speicalTile.IsStickGrenade())
                    {
                        SpecialTile newSB = new SpecialTile(newPosTile.GetX(), newPosTile.GetY(), SpecialTileType.StickGrenade);
                        SetStickGrenade(newSB);
                        changeResult.lstNewBomb.Add(newSB);
                    }
                    else if (speicalTile.IsInk()) 
                    {
                        SpecialTile newInk = new SpecialTile(newPosTile.GetX(), newPosTile.GetY(), SpecialTileType.Ink);
                        SetInk(newInk);
                        changeResult.lstNewBomb.Add(newInk);
                    }
                    else if (speicalTile.IsInkBottle()) 
                    {
                        SpecialTile newIB = new SpecialTile(newPosTile.GetX(), newPosTile.GetY(), SpecialTileType.InkBottle);
                        SetInkBottle(newIB);
                        changeResult.lstNewBomb.Add(newIB);
                    }

                }
                else if (tb.GetType() == typeof(JellyTile))
                {
                    JellyTile jellyTile = (JellyTile)tb;
                    // The jelly keeps its current level.
                    JellyTile jl = new JellyTile(newPosTile.GetX(), newPosTile.GetY(), jellyTile.GetJellylevel());
                    SetJelly(jl);
                    
                    changeResult.lstNewJelly.Add(jl);
                }
                else if (tb.GetType() == typeof(CoveredTile))
                {
                    CoveredTile ct = (CoveredTile)tb;
                    CoveredTile newCt = new CoveredTile(newPosTile.GetX(), newPosTile.GetY(), ct.GetTileType());
                    SetCoveredTile(newCt);
                    changeResult.lstNewCovered.Add(newCt);
                }
                else if (tb.GetType() == typeof(LivingTile))
                {
                    LivingTile lt = (LivingTile)tb;
                    // Every re-created creature is 1x1, which is why GetTile carries only the
                    // single-cell kinds.
                    LivingTile newLt = new LivingTile(newPosTile.GetX(), newPosTile.GetY(), lt.GetLivingType(), 1, 1);
                    
                    SetLivingTile(newLt);
                    // The health is copied after placement, so the new creature keeps its damage.
                    newLt.SetBlood(lt.GetBlood()); // 血量不变
                    changeResult.lstNewLiving.Add(newLt);
                }
            }
        }
        #region A*
        /// <summary>
        /// Returns |dx| + |dy|: (1,2) to (4,0) gives 3 + 2 = 5. It is also the step cost in the
        /// searches, so a gateway jump costs the full distance it spans and never makes a path
        /// cheaper than walking the same distance.
        /// </summary>
        public static float Distance(TileBase tileA, TileBase tileB)
        {//曼哈顿距离
            int a_x = tileA.GetX();
            int a_y = tileA.GetY();
            int b_x = tileB.GetX();
            int b_y = tileB.GetY();
            float score;
            int dX = UnityEngine.Mathf.Abs(a_x - b_x);
            int dY = UnityEngine.Mathf.Abs(a_y - b_y);
            score =  dX + dY;

            return score;
        }

        /// <summary>
        /// Never exceeds the true remaining cost, because every edge, gateway jumps included, costs
        /// exactly the Manhattan distance it spans.
        /// </summary>
        public static float AStarHeuristicCostEstimate(TileBase start, TileBase goal)
        {
            float ret = Distance(start, goal);
            return ret;
        }



        /// <summary>
        /// Linear scan for the open node with the smallest f score; on a tie the later entry wins,
        /// because only strictly larger scores are skipped. Every node in openset must have a
        /// score, and the callers only call it while openset is non-empty.
        /// </summary>
        public static TileBase LowestScore(List<TileBase> openset, Dictionary<TileBase, float> scores)
        {
            int index = 0;
            float value = float.MaxValue;
            for (int i = 0; i < openset.Count; i++)
            {
                // A missing key would throw here, so any node added to openset needs its f score
                // set in the same step.
                if (scores[openset[i]] > value)
                {
                    continue;
                }
                index = i;
                value = scores[openset[i]];
            }
            // With an empty openset this index would be out of range, which the while conditions
            // of both callers prevent.
            return openset[index];
        }


        /// <summary>
        /// Plain orthogonal neighbours that are empty, in the order top, left, right, bottom, with
        /// no clapboard or gateway handling.
        /// </summary>
        public List<TileBase> GetConnectTiles(TileBase tile)
        {
            List<TileBase> lstRet = new List<TileBase>();
            // top
            BoardTile topBt = GetBoardTile(tile.GetX(), tile.GetY() + 1);
            if (topBt != null && topBt.IsEmpty())
            {
                lstRet.Add(topBt);
            }

            // left
            BoardTile leftBt = GetBoardTile(tile.GetX() - 1, tile.GetY());
            if (leftBt != null && leftBt.IsEmpty())
            {
                lstRet.Add(leftBt);
            }

            // right
            BoardTile rightBt = GetBoardTile(tile.GetX() + 1, tile.GetY());
            if (rightBt != null && rightBt.IsEmpty())
            {
                lstRet.Add(rightBt);
            }

            // bot
            BoardTile botBt = GetBoardTile(tile.GetX(), tile.GetY() - 1);
            if (botBt != null && botBt.IsEmpty())
            {
                lstRet.Add(botBt);
            }

            return lstRet;
        }

        /// <summary>
        /// Neighbours for the main path search: each orthogonal empty cell not cut off by a facing
        /// space tile, plus the partner gateway's cell when this cell has a paired gateway and the
        /// partner cell is empty.
        /// </summary>
        public List<TileBase> GetConnectTilesEx(TileBase tile)
        {
            List<TileBase> lstRet = new List<TileBase>();
            // top
            BoardTile topBt = GetBoardTile(tile.GetX(), tile.GetY() + 1);
            if (canPass(tile, topBt))
            {
                lstRet.Add(topBt);
            }

            // left
            BoardTile leftBt = GetBoardTile(tile.GetX() - 1, tile.GetY());
            if (canPass(tile, leftBt))
            {
                lstRet.Add(leftBt);
            }

            // right
            BoardTile rightBt = GetBoardTile(tile.GetX() + 1, tile.GetY());
            if (canPass(tile, rightBt))
            {
                lstRet.Add(rightBt);
            }

            // bot
            BoardTile botBt = GetBoardTile(tile.GetX(), tile.GetY() - 1);
            if (canPass(tile, botBt))
            {
                lstRet.Add(botBt);
            }

            // 传送门
            SpaceTile gateWay = GetGateway(tile);
            // The gateway jump is an extra edge, so both walking and jumping stay possible from a
            // gateway cell.
            if (gateWay != null && gateWay.GetewayPair() != null)
            {
                SpaceTile gateWayPair = gateWay.GetewayPair();
                BoardTile newBt = GetBoardTile(gateWayPair);
                // The partner cell must be empty to be entered, like any other neighbour.
                if (newBt != null && newBt.IsEmpty())
                {
                    lstRet.Add(newBt);
                }
            }

            return lstRet;
        }

        //是否能点和点直接相连
        private bool canPass(TileBase tileFrom, BoardTile tileTo)
        {
            // A step is possible only when both ends exist, the target is empty, and no space tile
            // on either end faces the other.
            if (tileFrom != null && tileTo != null && tileTo.IsEmpty() && !ExistClapBoadOrGatewayExistBetween(tileFrom, tileTo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when a space tile on either end faces the other end. A clapboard facing RowRight on
        /// (3,4) blocks (3,4)→(4,4) at the source and (4,4)→(3,4) at the target, so the edge is
        /// blocked both ways. For cells that are not neighbours GetDirection gives None, which
        /// matches the None direction of GatewayPair markers.
        /// </summary>
        public bool ExistClapBoadOrGatewayExistBetween(TileBase tileFrom, TileBase tileTo)
        {
            foreach (var spaceTile in _lstSpaceTile)
            {
                if (spaceTile.IsCoordEqualTo(tileFrom))
                {
                    // The direction from the source toward the target must equal the tile's
                    // facing.
                    Direction d = GetDirection(tileFrom, tileTo);
                    if (spaceTile.GetDirection() == d)//有卡板
                    {
                        return true;
                    }
                }
    
                if (spaceTile.IsCoordEqualTo(tileTo))
                {
                    // At the target the direction is worked out back toward the source, so the
                    // same facing blocks entry from that side.
                    Direction d = GetDirection(tileTo, tileFrom);
                    if (spaceTile.GetDirection() == d)//有卡板
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when both cells hold gateways and the first one's stored partner is the
        /// second; the check does not run the other way.
        /// </summary>
        public bool ExitGateWayBetween(TileBase tileFrom, TileBase tileTo)
        {
            SpaceTile gateWayFrom = GetGateway(tileFrom);
            SpaceTile gateWayTo = GetGateway(tileTo);
            if (gateWayFrom == null || gateWayTo == null)//为空不判断
            {
                return false;
            }
            // Compares references to the partner gateway set by initGateway.
            if (gateWayFrom.GetewayPair() == gateWayTo)//配对
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the one-step direction from one cell to a neighbour, diagonals included, with y
        /// growing upward: (3,3) to (3,4) is ColUp and (3,3) to (4,4) is SlashRight. The same cell,
        /// cells farther apart, or a null gives None.
        /// </summary>
        public static Direction GetDirection(TileBase tileFrom, TileBase tileTo)
        {
            if (tileFrom == null || tileTo == null)
                return Direction.None;
            // The target one row lower means ColDown, the source being above it.
            if (tileFrom.GetX() == tileTo.GetX() && tileFrom.GetY() == tileTo.GetY() + 1)
            {
                return Direction.ColDown;
            }
            if (tileFrom.GetX() == tileTo.GetX() && tileFrom.GetY() == tileTo.GetY() - 1)
            {
                return Direction.ColUp;
            }
            if (tileFrom.GetX() == tileTo.GetX() + 1 && tileFrom.GetY() == tileTo.GetY())
            {
                return Direction.RowLeft;
            }
            if (tileFrom.GetX() == tileTo.GetX() - 1 && tileFrom.GetY() == tileTo.GetY())
            {
                return Direction.RowRight;
            }
            // Diagonals follow the same sign rule as the line scans: Slash moves x and y together
            // and BackSlash moves them opposite.
            if (tileFrom.GetX() == tileTo.GetX() + 1 && tileFrom.GetY() == tileTo.GetY() + 1)
            {
                return Direction.SlashLeft;
            }
            if (tileFrom.GetX() == tileTo.GetX() - 1 && tileFrom.GetY() == tileTo.GetY() - 1)
            {
                return Direction.SlashRight;
            }
            if (tileFrom.GetX() == tileTo.GetX() + 1 && tileFrom.GetY() == tileTo.GetY() - 1)
            {
                return Direction.BackSlashLeft;
            }
            if (tileFrom.GetX() == tileTo.GetX() - 1 && tileFrom.GetY() == tileTo.GetY() + 1)
            {
                return Direction.BackSlashRight;
            }
            return Direction.None;
        }

        /// <summary>
        /// Walks came_from back from the node and appends on the way back, so the result runs from
        /// start to node. The recursion is as deep as the path, at most one level per cell.
        /// </summary>
        public void ReconstructPath(Dictionary<TileBase, TileBase> came_from, TileBase current_node, ref List<TileBase> result)
        {
            if (came_from.ContainsKey(current_node))
            {
                ReconstructPath(came_from, came_from[current_node], ref result);
                result.Add(current_node);
                return;
            }
            result.Add(current_node);
        }

        /// <summary>
        /// True only for the four orthogonal neighbours; diagonals and the same cell give false.
        /// </summary>
        private bool isNearby(TileBase t1, TileBase t2)
        {
            if (t1 == null || t2 == null)
            {
                return false;
            }
            Direction d = GetDirection(t1, t2);
            if (d == Direction.ColDown || d == Direction.ColUp || d == Direction.RowLeft || d == Direction.RowRight)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Splits a path into walking segments at every step that is not a plain, unblocked
        /// orthogonal move, treating each such step as a gateway jump. The segment before a jump
        /// gets GateWayStart and the next one GateWayEnd. Example: path A, B, G1, G2, C gives [A,
        /// B, G1] starting at G1 and [G2, C] ending at G2. The path must not be empty.
        /// </summary>
        public List<PathSegment> RebuildPathWithGateway(List<TileBase> lstPath)
        {
            List<PathSegment> lstRet = new List<PathSegment>();
            PathSegment pSegment = new PathSegment();
            lstRet.Add(pSegment);

            // Stops one short of the end, so each cell is added to a segment exactly once here or
            // after the loop.
            for (int i = 0; i < lstPath.Count - 1; i++)
            {
                TileBase tbFrom = lstPath[i];
                TileBase tbTo = lstPath[i + 1];
                pSegment.lstPath.Add(tbFrom);
                // An ordinary move keeps the current segment open.
                if (isNearby(tbFrom, tbTo) && !ExistClapBoadOrGatewayExistBetween(tbFrom, tbTo))
                {
                    continue;
                }

                // 由传送门连接
                SpaceTile stFrom = GetGateway(tbFrom);
                SpaceTile stTo = GetGateway(tbTo);

                // The gateway lookups can give null if the step was not between gateways; the
                // fields are set either way.
                pSegment.GateWayStart = stFrom;
                pSegment = new PathSegment();
                pSegment.GateWayEnd = stTo;
                lstRet.Add(pSegment);
            }

            // The last cell closes the final segment, which is why an empty path cannot be passed
            // in.
            pSegment.lstPath.Add(lstPath[lstPath.Count-1]);
            return lstRet;
        }

        /// <summary>
        /// Runs A* from start to goal over the neighbours of GetConnectTilesEx, then splits the
        /// path at gateway jumps. Nodes are compared by reference through List.Contains and
        /// Dictionary keys, which works because the neighbours are the stored BoardTile instances.
        /// Only start may be another object. The goal is matched by coordinate, and the result is
        /// null when no path exists.
        /// </summary>
        public List<PathSegment> AStarPathFinding(TileBase start, TileBase goal)
        {
            #region V1
            // Both lists use linear Contains and Remove, which is fine at 81 cells.
            List<TileBase> closedset = new List<TileBase>();
            List<TileBase> openset = new List<TileBase>();
            Dictionary<TileBase, TileBase> came_from = new Dictionary<TileBase, TileBase>();
            Dictionary<TileBase, float> g_scores = new Dictionary<TileBase, float>();
            Dictionary<TileBase, float> h_scores = new Dictionary<TileBase, float>();
            Dictionary<TileBase, float> f_scores = new Dictionary<TileBase, float>();
            openset.Add(start);
            g_scores[start] = 0;
            h_scores[start] = AStarHeuristicCostEstimate(start, goal);
            f_scores[start] = h_scores[start];
            while (openset.Count != 0)
            {
                // The node with the lowest f score is expanded next, with ties to the later entry.
                TileBase current = LowestScore(openset, f_scores);
                // The goal is reached only through an empty cell or start itself, since occupied
                // cells are never neighbours.
                if (current.IsCoordEqualTo(goal))
                {
                    List<TileBase> lstPath = new List<TileBase>();
                    ReconstructPath(came_from, current, ref lstPath);
                    return RebuildPathWithGateway(lstPath);
                }
                // Once a node is closed it is never looked at again, which the consistent
                // heuristic allows.
                openset.Remove(current);
                closedset.Add(current);

                List<TileBase> neighbor_nodes = GetConnectTilesEx(current);
                foreach (TileBase neighbor_node in neighbor_nodes)
                {
                    // Closed nodes are skipped even if a cheaper route turns up later.
                    if (closedset.Contains(neighbor_node))
                    {
                        continue;
                    }
                    // Every step costs the Manhattan distance, 1 for a walk and the full span for
                    // a gateway jump.
                    float tentative_g_score = g_scores[current] + Distance(current, neighbor_node);
                    bool tentative_is_better = false;
                    // A new node is always taken, while a known one is updated only when the new
                    // route is cheaper.
                    if (!openset.Contains(neighbor_node))
                    {
                        openset.Add(neighbor_node);
                        tentative_is_better = true;
                    }
                    else if (tentative_g_score < g_scores[neighbor_node])
                    {
                        tentative_is_better = true;
                    }
                    // All four maps are updated together, so LowestScore always finds an f score
                    // for an open node.
                    if (tentative_is_better)
                    {
                        came_from[neighbor_node] = current;
                        g_scores[neighbor_node] = tentative_g_score;
                        h_scores[neighbor_node] = AStarHeuristicCostEstimate(neighbor_node, goal);
                        f_scores[neighbor_node] = g_scores[neighbor_node] + h_scores[neighbor_node];
                    }
                }
            }
            #endregion
            // Returned when every reachable cell has been closed without reaching the goal.
            return null;
        }

        /// <summary>
        /// Lets the path end on an occupied goal by making that cell empty for the search and then
        /// putting back a copy of the original tile. The board is left with the same tile type but
        /// a new instance at that index.
        /// </summary>
        public List<PathSegment> PathFindingForStickGrenade(TileBase start, TileBase goal)
        {
            List<PathSegment> lstStep = null;
            // An empty goal needs no change and is searched directly.
            if (IsBoardTileOccupied(goal))
            {
                BoardTile oldBt = GetBoardTile(goal.GetX(), goal.GetY());
                // The copy is made before the cell is emptied, so its type is the occupied one.
                BoardTile newBt = new BoardTile(oldBt);
                SetBoardTileEmpty(goal);
                lstStep = AStarPathFinding(start, goal);
                // Restored right after the search, so no other code sees the goal as empty.
                SetBoardTile(newBt);
            }
            else
            {
                lstStep = AStarPathFinding(start, goal);
            }

            return lstStep;
        }

        /// <summary>
        /// A* over empty cells and ink cells with no clapboard or gateway handling, returning the
        /// plain cell list from start to goal, or null. Ink cells are nodes through the ink pieces
        /// themselves, so the path can mix board tiles and ink.
        /// </summary>
        public List<TileBase> PathFindingForInkBottle(TileBase start, TileBase goal)
        {
            List<TileBase> closedSet = new List<TileBase>();
            List<TileBase> openset = new List<TileBase>();
            Dictionary<TileBase, TileBase> came_from = new Dictionary<TileBase, TileBase>();
            Dictionary<TileBase, float> g_scores = new Dictionary<TileBase, float>();
            Dictionary<TileBase, float> h_scores = new Dictionary<TileBase, float>();
            Dictionary<TileBase, float> f_scores = new Dictionary<TileBase, float>();
            openset.Add(start);
            g_scores[start] = 0;
            h_scores[start] = AStarHeuristicCostEstimate(start, goal);
            f_scores[start] = h_scores[start];
            while (openset.Count != 0)
            {
                TileBase current = LowestScore(openset, f_scores);
                if (current.IsCoordEqualTo(goal))
                {
                    List<TileBase> lstPath = new List<TileBase>();
                    ReconstructPath(came_from, current, ref lstPath);
                    return lstPath;
                }

                openset.Remove(current);
                closedSet.Add(current);

                // GetInkBottleConnectTiles gives the stored BoardTile or ink instances, so
                // reference comparison through the lists and dictionaries holds here too.
                List<TileBase> neighbor_nodes = GetInkBottleConnectTiles(current);
                foreach (TileBase neighbor_node in neighbor_nodes)
                {
                    if (closedSet.Contains(neighbor_node))
                    {
                        continue;
                    }
                    float tentative_g_score = g_scores[current] + Distance(current, neighbor_node);
                    bool tentative_is_better = false;
                    if (!openset.Contains(neighbor_node))
                    {
                        openset.Add(neighbor_node);
                        tentative_is_better = true;
                    }
                    else if (tentative_g_score < g_scores[neighbor_node])
                    {
                        tentative_is_better = true;
                    }
                    if (tentative_is_better)
                    {
                        came_from[neighbor_node] = current;
                        g_scores[neighbor_node] = tentative_g_score;
                        h_scores[neighbor_node] = AStarHeuristicCostEstimate(neighbor_node, goal);
                        f_scores[neighbor_node] = g_scores[neighbor_node] + h_scores[neighbor_node];
                    }
                }
            }
            return null;
        }
        #endregion
        /// <summary>
        /// The body is empty; the helpers below each append a short code for one piece to a string
        /// passed by ref.
        /// </summary>
        public void PrintBoard()
        {
        }

        /// <summary>
        /// Appends a code for one ball, checked in this order: R for rainbow, the colour number
        /// plus * for special, the colour number plus B and a line symbol for a bomb ball, and the
        /// bare colour number otherwise. A bomb ball with a type outside the four lines gets no
        /// symbol.
        /// </summary>
        private void printBallTile(BallTile ball, ref string strLine)
        {
            if(ball.IsRainbow())
            {
                strLine += "R";
            }
            else if (ball.GetIsSpecial())
            {
                // A ball that is special and also a bomb ball prints only as special, because this
                // test comes first.
                strLine += (int)ball.GetColor() + "*";
            }
            else if (ball.IsBombBall())
            {
                strLine += (int)ball.GetColor() + "B";
                switch(ball.GetBombType())
                {
                    case BombType.RowEliminate:
                        strLine += "-";
                        break;
                    case BombType.ColEliminate:
                        strLine += "|";
                        break;
                    case BombType.SlashEliminate:
                        strLine += "/";
                        break;
                    case BombType.BackSlashEliminate:
                        strLine += "\\";
                        break;
                }
            }
            else
            {
                strLine += (int)ball.GetColor() + string.Empty;
            }
        }

        /// <summary>
        /// Every wall prints as W, whatever its level or shield.
        /// </summary>
        private void printWallTile(WallTile wt, ref string strLine)
        {
            strLine += "W";
        }

        /// <summary>
        /// Only caterpillars and fly bugs have codes; other creature types append nothing, and null
        /// appends ERR_LT.
        /// </summary>
        private void printLivingTile(LivingTile lv, ref string strLine)
        {
            if (lv == null)
            {
                strLine += "ERR_LT";
            }
            else if (lv.GetLivingType() == LivingTileType.Caterpillar)
            {
                strLine += "CAT";
            }
            else if (lv.GetLivingType() == LivingTileType.FlyBug)
            {
                strLine += "FLY";
            }
        }

        /// <summary>
        /// Bombs print b with a line symbol, or b alone for Area9, and grenades print sg; other
        /// special kinds append nothing and null appends ERR_ST.
        /// </summary>
        private void printSpecialTile(SpecialTile st, ref string strLine)
        {
            if (st == null)
            {
                strLine += "ERR_ST";
            }
            else if (st.IsBomb())
            {
                switch(st.GetBombType())
                {
                case BombType.RowEliminate:
                    strLine += "b-";
                    break;
                case BombType.ColEliminate:
                    strLine += "b|";
                    break;
                case BombType.Area9Eliminate:
                    strLine += "b";
                    break;
                case BombType.SlashEliminate:
                    strLine += "b/";
                    break;
                case BombType.BackSlashEliminate:
                    strLine += "b\\";
                    break;
                }
            }
            else if (st.IsStickGrenade()) 
            {
                strLine += "sg";
            }
        }

        /// <summary>
        /// Space bombs use the same codes as bombs with an sb prefix; other bomb types append
        /// nothing.
        /// </summary>
        private void printSpaceBomb(SpecialTile spaceBomb, ref string strLine)
        {
            switch(spaceBomb.GetBombType())
            {
                case BombType.RowEliminate:
                    strLine += "sb-";
                    break;
                case BombType.ColEliminate:
                    strLine += "sb|";
                    break;
                case BombType.Area9Eliminate:
                    strLine += "sb";
                    break;
                case BombType.SlashEliminate:
                    strLine += "sb/";
                    break;
                case BombType.BackSlashEliminate:
                    strLine += "sb\\";
                    break;
            }
        }
    }
}
