/*
 * Plain data holders for stage clear goals, stage configs, treasure items and the outcome of a
 * data operation, with no logic beyond storing fields.
 */
using UnityEngine;
using System.Collections.Generic;
namespace WuZiLianZhu
{
	public class WZLZStageClearGoal
	{
		public int type;
		public int value;

		public WZLZStageClearGoal(int t, int v)
		{
			type = t;
			value = v;
		}
	}

	public class WZLZStageConfig
	{
		public int id;
		public string stageId;
		public string name;
		public string desc;
		public int colorCount;
		public WZLZStageMode stageMode;
		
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
		public string comment;
		/// <summary>
		/// These tile lists are not created here and stay null until assigned.
		/// </summary>
		public List<BoardTile> lstBoardTiles;
		public List<BallTile> lstBallTiles;
		public List<JellyTile> lstJellyTile ;

	}

	public class WZLZTreasureItem
	{
		public int id;
		public string name;
		public string desc;
		public string pic;
		public string rarity;
		public int price;
		public string reference;
	}

	public class DataLogicResult
	{
		public string messageTitle;
		public string messageText;
		/// <summary>
		/// Starts true, so a result counts as a success unless set false.
		/// </summary>
		public bool isSuccess = true;
	}
}
