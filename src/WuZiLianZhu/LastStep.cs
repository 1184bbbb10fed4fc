/*
 * Holds one list per tile kind plus the clear goals. The constructor creates every list empty, so
 * callers can fill them without null checks. The tile lists mirror StageConfig's, except that
 * there is no space-tile list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WuZiLianZhu
{
    public class LastStep
    {
        public List<BoardTile> lstBoardTiles;
        public List<BallTile> lstBallTiles;
        public List<JellyTile> lstJellyTile;
        public List<SpecialTile> lstSpecialTile;
        public List<CoveredTile> lstCoveredTile;
        public List<WallTile> lstWallTiles;
        public List<LivingTile> lstLivingTile;
        public List<FloorTile> lstFloorTile;

        public List<WZLZStageClearGoal> lstClearGoal;

        public LastStep()
        {
            lstBoardTiles = new List<BoardTile>();
            lstBallTiles = new List<BallTile>();
            lstJellyTile = new List<JellyTile>();
            lstSpecialTile = new List<SpecialTile>();
            lstWallTiles = new List<WallTile>();
            lstCoveredTile = new List<CoveredTile>();
            lstLivingTile = new List<LivingTile>();
            lstFloorTile = new List<FloorTile>();
            lstClearGoal = new List<WZLZStageClearGoal>();
        }
    }
}
