/// <summary>
/// Plain data row holding an icon name, a type and a text id.
/// </summary>
public class WZLZLoadingHelpConfig {

	public int id;
	public string icon;
	public int type;
	public int textID;
}
