namespace WuZiLianZhu
{
	/// <summary>
	/// Base of the stage entries of a stage rank (PlayerStageInfo holds the fields).
	/// </summary>
	public class StageInfo
	{
	}
}
