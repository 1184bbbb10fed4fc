/// <summary>
/// Plain data row with an id, a stage id and a step group string; it has no behaviour.
/// </summary>
public class WZLZGameGuideConfig {

	public int id;
	public int stageID;
	public string guideStepGroup;
}
