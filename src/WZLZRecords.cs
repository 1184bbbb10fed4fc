/// <summary>
/// The player's result of one stage, saved in PlayerPrefs and sent to the server.
/// </summary>
public class WZLZStageRecord
{
	public int id;
	public int star;
	public int bestScore;
	/// <summary>
	/// Won on Hard (a rainbow) and on SuperStar (a wing).
	/// </summary>
	public bool hard;
	public bool superStar;
}

/// <summary>
/// One attempt at a stage, sent to the server's stage log.
/// </summary>
public class WZLZStageLog
{
	public int stageid;
	public int difficulty;
	public int stepNumber;
	public string beginTime;
	public string endTime;
	public int leftNumber;
	public int status;
}

/// <summary>
/// One day of the check-in tables: its icons and up to six rewards (item id, count).
/// </summary>
public class CheckInItemConfig
{
	public int id;
	public string iconUnlockName;
	public string iconLockName;
	public int rewardID1;
	public int rewardCount1;
	public int rewardID2;
	public int rewardCount2;
	public int rewardID3;
	public int rewardCount3;
	public int rewardID4;
	public int rewardCount4;
	public int rewardID5;
	public int rewardCount5;
	public int rewardID6;
	public int rewardCount6;
}
