using NorvaLin;
using UnityEngine;

public class RankItemStruct
{
	/// <summary>
	/// 玩家的唯一id值
	/// </summary>
	public int userID;

	/// <summary>
	/// 玩家的排名
	/// </summary>
	public int rankNum;


	/// <summary>
	/// 玩家的头像名ID
	/// </summary>
	public string headName;

	/// <summary>
	/// 玩家昵称
	/// </summary>
	public string playerName;

	/// <summary>
	/// 玩家已获得星星数目
	/// </summary>
	public int startCount;

	/// <summary>
	/// 彩虹数
	/// </summary>
	public int rainbowCount;
	public int wingCount;

	/// <summary>
	/// endless积分
	/// </summary>
	public int endlessScore;


    /// <summary>
    /// The trailing counts default to 0, so a caller fills only the field its ranking uses, e.g. by
    /// passing newEndlessScore by name.
    /// </summary>
    public RankItemStruct(int newUserID, int newRankNum, string newHeadName, string newPlayerName, int newStartCount=0, int newRainbowCount=0, int newWingCount=0, int newEndlessScore=0)
	{
		userID = newUserID;
		rankNum = newRankNum;
		headName = newHeadName;
		playerName = newPlayerName;
		startCount = newStartCount;
		rainbowCount = newRainbowCount;
		wingCount = newWingCount;
		endlessScore = newEndlessScore;
	}
}
