/*
 * Resolves localized strings by text id and fills in up to five numbered placeholders. The
 * language comes from option data, or from saved preferences when option data is absent, and picks
 * the matching column of the localization config entry. Item names and descriptions follow the
 * same language choice on the item config. Every caller goes through the lazily created shared
 * instance.
 */
using UnityEngine;
using WuZiLianZhu;

public class LocalTextManager  {

	public static LocalTextManager mInst = null;	 
	public static LocalTextManager SharedTextManager()
	{
		if(mInst == null)
		{
			mInst = new LocalTextManager();
		}
		return mInst;
	}
	/// <summary>
	/// Returns null when the id has no config entry. Placeholders (1) to (5) are replaced in order,
	/// e.g. "Won (1) of (2)" with "3" and "5" gives "Won 3 of 5".
	/// </summary>
	public string GetText(int id,string parameter1 = null,string parameter2 = null,string parameter3=null,string parameter4 = null,string parameter5 = null)
	{
		string text = null;
		LanguageType languageType;
		WuZiLianZhu.OptionData optionData = WZLZDataManager.Instance().OptionData;

		//优先使用本地数据（1.2.2）
		if(optionData != null)
		{
			languageType=optionData.GetLanguageType();
		}
		else
		{
			// Used when option data is not loaded yet: the language saved in PlayerPrefs, or the
			// default value.
			languageType=(LanguageType)PlayerPrefs.GetInt(WZLZDefine.KeyLanguage, WZLZDefine.DefaultLanguageValue);
		}
		WZLZLocalizationTextConfig localizationText =  WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetLocalizationText(id);
		if(localizationText == null)
		{
			return null;
		}
		if(languageType == LanguageType.Chinese)
		{
			text = localizationText.chineseText;
		}
		else if(languageType == LanguageType.English)
		{
			text = localizationText.englishText;
		}
		else if(languageType == LanguageType.TraditionalChinese)
		{
			text = localizationText.traditionalChineseText;
		}
		// Config text stores line breaks as a backslash followed by n; this turns them into real
		// newlines.
		text = text.Replace("\\n","\n");
        string flag1 ="(1)";
		string flag2 ="(2)";
		string flag3 ="(3)";
		string flag4 ="(4)";
		string flag5 ="(5)";
		
		// A placeholder present with a null parameter is removed, because Replace with a null
		// replacement deletes the matches; a parameter with no placeholder changes nothing.
		if(text.Contains(flag1) || parameter1 != null)
		{
			text = text.Replace(flag1,parameter1);		 
		}
		
		if(text.Contains(flag2) || parameter2 != null)
		{
			text = text.Replace(flag2,parameter2);		 
		}
		if(text.Contains(flag3) || parameter3 != null)
		{
			text = text.Replace(flag3,parameter3);		 
		}
		if(text.Contains(flag4) || parameter4 != null)
		{
			text = text.Replace(flag4,parameter4);		 
		}
		if(text.Contains(flag5) || parameter5 != null)
		{
			text = text.Replace(flag5,parameter5);		 
		}
		return text;
	}


	public int GetTextSize(int id)
	{
		// Only Chinese has its own size; English and traditional Chinese both use the English
		// size. Unlike GetText, this reads OptionData with no PlayerPrefs fallback.
		LanguageType languageType = WZLZDataManager.Instance().OptionData.GetLanguageType();
		WZLZLocalizationTextConfig localizationText = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetLocalizationText(id);
		if(languageType == LanguageType.Chinese)
		{
			return localizationText.chineseSize;
		}
		return localizationText.englishSize;
	}

	public string GetItemName(WZLZGameItemType item)
	{
		WZLZGameItem itemConfig = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);
		// Returns null if the language is none of the three handled values.
		if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.Chinese)
		{
			return itemConfig._chineseName;
		}
		else if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.English)
		{
			return itemConfig._englishName;
		}
		else if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.TraditionalChinese)
		{
			return itemConfig._traditionalChineseName;
		}
		return null;
	}

	public string GetItemDesc(WZLZGameItemType item)
	{
		WZLZGameItem itemConfig = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);
		if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.Chinese)
		{
			return itemConfig._chineseDesc;
		}
		else if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.English)
		{
			return itemConfig._englishDesc;
		}
		else if(WZLZDataManager.Instance().OptionData.GetLanguageType() == LanguageType.TraditionalChinese)
		{
			return itemConfig._traditionalChineseDesc;
		}
		return null;
	}
}
