/// <summary>
/// Plain data row pairing an icon name with a text id.
/// </summary>
public class WZLZToolsExplainConfig {
	public int id;
	public string icon;
	public int textID;
}
