/// <summary>
/// Plain data row pairing a trigger type and its parameter with a guide step group.
/// </summary>
public class WZLZGuideConfig {

	public int id;
	public int triggersType;
	public int triggersTypeParameter;
	public string guideStepGroup;
}
