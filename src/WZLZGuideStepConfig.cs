/// <summary>
/// Plain data row for one guide step, with paths, offsets and rotation kept as strings.
/// </summary>
public class WZLZGuideStepConfig {

	public int id;
	public int talkStringID;
	public string talkPostion;
	public string clickButtonPath;
	public string otherHightLightPath;
	public string arrowOffset;
	public float delay;
	public int isShowMask;
	public string arrowRotation;
}
