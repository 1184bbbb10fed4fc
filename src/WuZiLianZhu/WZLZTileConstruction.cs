/*
 * Defines wall tiles that absorb hits, plus the result records a game step passes around. These
 * record what a clear removed or created, what conveyors and windmills changed, the path a moved
 * ball took through gateways, and what a step is about to do. The result classes create their
 * lists empty in their constructors, so callers can iterate and add without null checks, except
 * where noted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WuZiLianZhu
{
	public class WallTile : TileBase
	{
		private WallTileType _type;
		private WallTileLevel _level;
		private WallEquipType _equip;

		public WallTile(int x, int y, WallTileType type, WallEquipType equip = WallEquipType.Empty):base(x,y)
		{
			SetWallType(type);
			SetWallEquip(equip);
			// The starting level follows the type: Light gives Single, Medium gives Double, and
			// every other type gives Treble.
			if(type == WallTileType.Light)
			{
				SetWallLevel(WallTileLevel.Single);
			}
			else if(type == WallTileType.Medium)
			{
				SetWallLevel(WallTileLevel.Double);
			}
			else
			{
				SetWallLevel(WallTileLevel.Treble);
			}
		}

		public WallTileType GetWallType()
		{
			return _type;
		}

		public void SetWallType(WallTileType type)
		{
			_type = type;
		}

		public WallTileLevel GetWallLevel()
		{
			return _level;
		}

		public void SetWallLevel(WallTileLevel level)
		{
			_level = level;
		}

		public WallEquipType GetWallEquip()
		{
			return _equip;
		}
		
		public void SetWallEquip(WallEquipType equip)
		{
			_equip = equip;
		}

		/// <summary>
		/// A hit strips a Shield equip, if any, and leaves the level; otherwise it lowers the level
		/// by one.
		/// </summary>
		public WallTileLevel AttackWall()
		{
			if(GetWallEquip() == WallEquipType.Shield)
			{
				SetWallEquip(WallEquipType.Empty);
				return GetWallLevel();
			}

			// Steps down by subtracting 1 from the level's integer value. A result outside 0..3,
			// such as -1 from a level of value 0, is logged and set to 0, so repeated hits never
			// go below it.
			int nextLevel = (int)_level - 1;
			if(nextLevel < 0 || nextLevel > 3)
			{
				Debug.LogError("out of wall level range");
				nextLevel = 0;
				SetWallLevel((WallTileLevel)nextLevel);
				return GetWallLevel();
			}
			SetWallLevel((WallTileLevel)nextLevel);
			return GetWallLevel();
		}
	}

	public class ClearResult
	{
		public List<WallTile> lstWallTile;
		public List<BallTile> lstBall;
		public List<JellyTile> lstJelly;
		public List<CoveredTile> lstCoveredTile;
		public List<SpecialTile> lstSpecialTile;
		public List<SpecialTile> lstBeAttackedSpecialTile;
		public List<SpecialTile> lstNewSpecialTile;
		public List<LivingTile> lstBeAttackedLivingTile;
		public List<LivingTile> lstDeadLivingTile;
		public List<SpecialTile> lstExplodeBomb;
		public List<TileBase> lstEffectTile;
		/// <summary>
		/// Starts null, unlike the lists, so check it before use.
		/// </summary>
		public ClearResult bombClearResult;
		public ClearResult()
		{
			lstWallTile = new List<WallTile>();
			lstBall = new List<BallTile>();
			lstJelly = new List<JellyTile>();
			lstExplodeBomb = new List<SpecialTile>();
			lstSpecialTile= new List<SpecialTile>();
			lstBeAttackedSpecialTile = new List<SpecialTile>();
			lstNewSpecialTile = new List<SpecialTile>();
			lstEffectTile = new List<TileBase>();
			lstCoveredTile = new List<CoveredTile>();
			lstBeAttackedLivingTile = new List<LivingTile>();
			lstDeadLivingTile = new List<LivingTile>();
			bombClearResult = null;
		}
	}

	public class ChangeResult
	{
		/// <summary>
		/// Fields come in pairs per tile kind, lstClear* and lstNew*, all created empty.
		/// </summary>
		public List<WallTile> lstClearWallTile;
		public List<BallTile> lstClearBall;
		public List<JellyTile> lstClearJelly;
		public List<SpecialTile> lstClearBomb;
		public List<CoveredTile> lstClearCovered;
		public List<LivingTile> lstClearLiving;
		public List<WallTile> lstNewWallTile;
		public List<BallTile> lstNewBall;
		public List<JellyTile> lstNewJelly;
		public List<SpecialTile> lstNewBomb;
		public List<CoveredTile> lstNewCovered;
		public List<LivingTile> lstNewLiving;


		public ChangeResult()
		{
			lstClearWallTile = new List<WallTile>();
			lstClearBall = new List<BallTile>();
			lstClearJelly = new List<JellyTile>();
			lstClearBomb = new List<SpecialTile>();
			lstClearCovered = new List<CoveredTile>();
			lstClearLiving = new List<LivingTile>();

			lstNewWallTile = new List<WallTile>();
			lstNewBall = new List<BallTile>();
			lstNewJelly = new List<JellyTile>();
			lstNewBomb = new List<SpecialTile>();
			lstNewCovered = new List<CoveredTile>();
			lstNewLiving = new List<LivingTile>();
		}

	}

	public class StepResult
	{
		public List<TileBase> lstNewTiles;
		public List<ChangeResult> lstConveyorChangeResult;
		public List<ChangeResult> lstWindmillChangeResult;
		public ClearResult clearResult;
		public StageGoal stageGoal;
		public List<PathSegment> lstPathSegment;
		public TileBase tileFrom;
		public TileBase tileTo;
		public WZLZGameStatus gameStatus;

		/// <summary>
		/// Only the list fields are created; clearResult, stageGoal, tileFrom and tileTo stay null,
		/// and gameStatus keeps its default until set.
		/// </summary>
		public StepResult()
		{
			lstNewTiles = new List<TileBase>();
			lstPathSegment = new List<PathSegment>();
			lstConveyorChangeResult = new List<ChangeResult>();
			lstWindmillChangeResult = new List<ChangeResult>();
		}

	}

	public class PathSegment
	{
		public SpaceTile GateWayStart;
		public SpaceTile GateWayEnd;
		public List<TileBase> lstPath;

		/// <summary>
		/// Gateways start null and the path starts empty.
		/// </summary>
		public  PathSegment()
		{
			GateWayStart = null;
			GateWayEnd = null;
			lstPath = new List<TileBase>();
		}
	}

	public class PreStepResult
	{
		public TileBase pickedTile;
		public TileBase desTile;
		public List<PathSegment> lstPathSegment;
		public List<BallTile> lstAheadDestoryBall;

		/// <summary>
		/// lstAheadDestoryBall is not created here and stays null until assigned, so check it
		/// before use.
		/// </summary>
		public PreStepResult()
		{
			pickedTile = null;
			desTile = null;	
			lstPathSegment = new List<PathSegment>();
		}

	}



}
