/// <summary>
/// Plain data row pairing a trigger type and its parameter with a help page group.
/// </summary>
public class WZLZGameHelpConfig{
	public int id;
	public int triggersType;
	public int triggersTypeParameter;
	public string helpPageGroup;

}
