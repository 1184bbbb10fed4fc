/// <summary>
/// Plain data row per level: an exp value plus reward ids and counts held as strings.
/// </summary>
public class WZLZLevelUpConfig {

	public int id;
	public int exp;
	public string rewardID;
	public string rewardCount;
}
