/*
 * StageConfig holds one stage's settings and tile lists. StageRewardConfig lists up to four reward
 * type and amount pairs. StageGoal turns a stage's parameter slots into countdown goals: Init
 * reads the config once, each Update lowers the goals for whatever a clear removed, and
 * IsCompleted reports when no goal is above zero.
 */
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;

namespace WuZiLianZhu
{
public class StageConfig
{
	public int id;
	public string stageId;
	public string dataFileName;

	public string name;
	public string englishDesc;
	public string chineseDesc;

	/// <summary>
	/// Number of colours to draw from when specificColor is empty or "0".
	/// </summary>
	public int colorCount;
	/// <summary>
	/// Either "0", empty, or 1-based colour numbers separated by ';', as read by NextBallGenerator.
	/// </summary>
	public string specificColor;
	public WZLZStageMode stageMode;
	/// <summary>
	/// StageGoal.Init reads each paraNType/paraNValue pair as a goal type and target count; type 0
	/// means no goal.
	/// </summary>
	public int para1Type;
	public int para2Type;
	public int para3Type;
	public int para4Type;
	public int para1Value;
	public int para2Value;
	public int para3Value;
	public int para4Value;

	public bool isGenerateBallAtStartTime;
	public int rewardItem;
	public int rewardNum;
	public int difficult;

	public int star1;
	public int star2;
	public int star3;
	/// <summary>
	/// These four are fractions. NextBallGenerator multiplies each by 100 and truncates it to get
	/// its number of slots out of 100.
	/// </summary>
	public float bombProb;
	public float bombBallProb;
	public float specialBallProb;
	public float rainbowProb;
	public int starNeed;
	public int rainbowNeed;
	public int wingNeed;
	public int skillCharge;

	public int assistantStartLimit;
	public float assistantChance;
	public float assistantMaxChance;
	public string comment;

	/// <summary>
	/// Not created by the constructor, so it stays null until assigned.
	/// </summary>
	public List<EndlessStageLevelConfig> lstEndlessStageLevelConfig;

	public bool IsLoadTiledMapData;
	public List<BoardTile> lstBoardTiles;
	public List<BallTile> lstBallTiles;
	public List<JellyTile> lstJellyTile;
	public List<SpecialTile> lstSpecialTile;
	public List<CoveredTile> lstCoveredTile;
	public List<WallTile> lstWallTiles;
	public List<LivingTile> lstLivingTile;
	public List<FloorTile> lstFloorTile;
	public List<SpaceTile> lstSpaceTile;

	/// <summary>
	/// Every tile list starts empty.
	/// </summary>
	public StageConfig()
	{
		lstBoardTiles = new List<BoardTile>();
		lstBallTiles = new List<BallTile>();
		lstJellyTile = new List<JellyTile>();
		lstSpecialTile = new List<SpecialTile>();
		lstWallTiles = new List<WallTile>();
		lstCoveredTile = new List<CoveredTile>();
		lstLivingTile = new List<LivingTile>();
        lstFloorTile = new List<FloorTile>();
		lstSpaceTile = new List<SpaceTile>();
	}
}
public class StageRewardConfig
{
	public int id;
	public int difficulty;
	public int rewardType1;
	public int rewardNum1;
	public int rewardType2;
	public int rewardNum2;
	public int rewardType3;
	public int rewardNum3;
	public int rewardType4;
	public int rewardNum4;
}
public class StageGoal
{
	private WZLZStageMode stageMode;

	public List<WZLZStageClearGoal> lstClearGoal;

	public StageGoal()
	{
		lstClearGoal = new List<WZLZStageClearGoal>();
	}

	/// <summary>
	/// Time-limit stages take goals only from slots 2 to 4; clear mode and every other mode use
	/// slots 1 to 4. Returns this for chaining.
	/// </summary>
	public StageGoal Init( StageConfig cfg )
	{
		this.stageMode = cfg.stageMode;

		if (stageMode == WZLZStageMode.TimeLimit) {
			addGoal (cfg.para2Type, cfg.para2Value);
			addGoal (cfg.para3Type, cfg.para3Value);
			addGoal (cfg.para4Type, cfg.para4Value);

		} else if (stageMode == WZLZStageMode.Clear) {
			addGoal (cfg.para1Type, cfg.para1Value);
			addGoal (cfg.para2Type, cfg.para2Value);
			addGoal (cfg.para3Type, cfg.para3Value);
			addGoal (cfg.para4Type, cfg.para4Value);
		} else {
			addGoal (cfg.para1Type, cfg.para1Value);
			addGoal (cfg.para2Type, cfg.para2Value);
			addGoal (cfg.para3Type, cfg.para3Value);
			addGoal (cfg.para4Type, cfg.para4Value);
		}

		return this;
	}

	private void addGoal(int type, int value)
	{
		if (type == 0) {
			return;
		}
		WZLZStageClearGoal temp = new WZLZStageClearGoal(type, value);
		lstClearGoal.Add (temp);
	}

    /// <summary>
    /// Handles the ball, wall, jelly and dead-creature lists, then follows the bombClearResult
    /// chain recursively until it reaches a null link.
    /// </summary>
    public void Update(ClearResult cr)
	{
		updateBall (cr.lstBall);
		updateWall (cr.lstWallTile);
		updateJelly (cr.lstJelly);
        updateLivingTile(cr.lstDeadLivingTile);

        if (cr.bombClearResult == null)
		{
			return;
		}

		Update (cr.bombClearResult);
	}

	/// <summary>
	/// Endless stages never complete. Other stages complete when no goal is above 0, so a stage
	/// with no goals counts as complete.
	/// </summary>
	public bool IsCompleted()
	{
		if (stageMode == WZLZStageMode.Endless) {
			return false;
		}
		bool complete = true;

		for (int i = 0, count = lstClearGoal.Count ; i < count; ++i) {
			if (lstClearGoal [i].value > 0) {
				complete = false;
				break;
			}
		}

		return complete;
	}

	private void updateJelly(List<JellyTile> lstJelly)
	{
		for (int i = 0; i < lstJelly.Count; ++i) {
			doClearGoal (WZLZClearModeType.Jelly);
		}
	}

	private void updateWall(List<WallTile> lstWallTile)
	{
		for (int i = 0; i < lstWallTile.Count; ++i) {
			doClearGoal (WZLZClearModeType.Stone);
		}
	}

	/// <summary>
	/// A plain ball counts toward its colour's Lv5 goal and ElementAny; a special ball counts
	/// toward its colour's Special goal and ElementAnySpecial. Colours outside the seven listed
	/// count toward nothing. For example, goals of ElementALv5 at 3 and ElementAny at 10 become 1
	/// and 8 after two plain red balls.
	/// </summary>
	private void updateBall(List<BallTile> lstBall)
	{
		for (int i = 0; i < lstBall.Count; ++i) {
			BallTile ball = lstBall [i];

			bool isSpecialBall = ball.GetIsSpecial ();
			BallColor ballColor = ball.GetColor ();

			if (!isSpecialBall) {
				if (ballColor == BallColor.Red) {
					doClearGoal (WZLZClearModeType.ElementALv5);
					doClearGoal (WZLZClearModeType.ElementAny);
				}
				else if (ballColor == BallColor.Blue) {
					doClearGoal (WZLZClearModeType.ElementBLv5);
					doClearGoal (WZLZClearModeType.ElementAny);
				}
				else if (ballColor == BallColor.Green) {
					doClearGoal (WZLZClearModeType.ElementCLv5);
					doClearGoal (WZLZClearModeType.ElementAny);
				}
				else if (ballColor == BallColor.Yellow) {
					doClearGoal (WZLZClearModeType.ElementDLv5);
					doClearGoal (WZLZClearModeType.ElementAny);
				}
                else if (ballColor == BallColor.CadetBlue)
                {
    				doClearGoal (WZLZClearModeType.ElementELv5);
                    doClearGoal(WZLZClearModeType.ElementAny);
                }
                else if (ballColor == BallColor.Salmon)
                {
    				doClearGoal (WZLZClearModeType.ElementFLv5);
                    doClearGoal(WZLZClearModeType.ElementAny);
                }
                else if (ballColor == BallColor.RosyBrown)
                {
    				doClearGoal (WZLZClearModeType.ElementGLv5);
                    doClearGoal(WZLZClearModeType.ElementAny);
                }
			} else {
				if (ballColor == BallColor.Red) {
					doClearGoal (WZLZClearModeType.ElementASpecial);
					doClearGoal (WZLZClearModeType.ElementAnySpecial);
				}
				else if (ballColor == BallColor.Blue) {
					doClearGoal (WZLZClearModeType.ElementBSpecial);
					doClearGoal (WZLZClearModeType.ElementAnySpecial);
				}
				else if (ballColor == BallColor.Green) {
					doClearGoal (WZLZClearModeType.ElementCSpecial);
					doClearGoal (WZLZClearModeType.ElementAnySpecial);
				}
				else if (ballColor == BallColor.Yellow) {
					doClearGoal (WZLZClearModeType.ElementDSpecial);
					doClearGoal (WZLZClearModeType.ElementAnySpecial);
				}
                else if (ballColor == BallColor.CadetBlue)
                {
    				doClearGoal (WZLZClearModeType.ElementESpecial);
                    doClearGoal(WZLZClearModeType.ElementAnySpecial);
                }
                else if (ballColor == BallColor.Salmon)
                {
    				doClearGoal (WZLZClearModeType.ElementFSpecial);
                    doClearGoal(WZLZClearModeType.ElementAnySpecial);
                }
                else if (ballColor == BallColor.RosyBrown)
                {
    				doClearGoal (WZLZClearModeType.ElementGSpecial);
                    doClearGoal(WZLZClearModeType.ElementAnySpecial);
                }
			} 
		}
	}

    /// <summary>
    /// Caterpillars of all three strengths count toward the one Caterpillar goal.
    /// </summary>
    private void updateLivingTile(List<LivingTile> lstLivingTile)
	{
        foreach (LivingTile tile in lstLivingTile)
		{
            if (tile.IsCaterpillar())
			{
				doClearGoal(WZLZClearModeType.Caterpillar);
			}
            else if (tile.IsFlyBug())
			{
				doClearGoal(WZLZClearModeType.FlyBug);
			}
            else if (tile.IsBigGuy())
			{
                doClearGoal(WZLZClearModeType.BigGuy);
			}
		}
	}

	/// <summary>
	/// Lowers every goal of this type that is still above 0, so duplicate goals of one type all
	/// count down together and none drops below 0.
	/// </summary>
	private void doClearGoal( WZLZClearModeType type)
	{
		foreach (WZLZStageClearGoal goal in lstClearGoal) {
			if (goal.type == (int)type && goal.value > 0) {
				--goal.value;
			}
		}
	}
}
}
