/// <summary>
/// Plain data row for one guide step, with paths, offsets and positions kept as strings and the
/// mask flag as an int.
/// </summary>
public class WZLZGameGuideStepConfig {

	public int id;
	public int talkStringID;
	public string characterName;
	public string talkPostion;
	public string hightLightPathList;
	public string clickButtonPath;
	public string fingerOffset;
	public float delay;
	public int isShowMask;
	public string arrowPath;
	public string arrowOffset;
}
