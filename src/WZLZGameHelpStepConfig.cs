/// <summary>
/// Plain data row for one help page: title and description ids plus a picture name and scale.
/// </summary>
public class WZLZGameHelpStepConfig {
	public int id;
	public int titleID;
	public int describeID;
	public string pictureName;
	public string pictureScale;
}
