/// <summary>
/// Plain data row holding one id's text in three languages, with font sizes for two of them.
/// </summary>
public class WZLZLocalizationTextConfig {

	public int id;
	public string chineseText;
	public int chineseSize;
	public string englishText;
	public int englishSize;
	public string traditionalChineseText;
}
