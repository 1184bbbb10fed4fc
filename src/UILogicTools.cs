using UnityEngine;
using WuZiLianZhu;

/// <summary>
/// Formatting shared by the UI: Roman level numbers, times as clock strings and the sprite of each
/// resource.
/// </summary>
public class UILogicTools
{
	static readonly int[] RomeValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
	static readonly string[] RomeSymbols = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

	/// <summary>
	/// 3 gives "III", 4 gives "IV"; 0 or less gives an empty string.
	/// </summary>
	public static string GetRomeNum(int num)
	{
		string result = string.Empty;
		for (int i = 0; i < RomeValues.Length; i++)
		{
			while (num >= RomeValues[i])
			{
				result += RomeSymbols[i];
				num -= RomeValues[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Minutes and seconds, "05:09"; from one hour on the hours lead, "2:05:09". Fractions of a
	/// second are dropped and a negative time shows as zero.
	/// </summary>
	public static string GetSecToTimeStr(float sec)
	{
		return GetSecToTimeStr((int)sec);
	}

	public static string GetSecToTimeStr(int sec)
	{
		sec = Mathf.Max(sec, 0);
		int hour = sec / 3600;
		int minute = (sec % 3600) / 60;
		int second = sec % 60;
		if (hour > 0)
		{
			return string.Format("{0}:{1:00}:{2:00}", hour, minute, second);
		}
		return string.Format("{0:00}:{1:00}", minute, second);
	}

	/// <summary>
	/// A time limit as hours, minutes and seconds, always all three: "01:05:09".
	/// </summary>
	public static string GetSecToTimeOfLimitStr(float sec)
	{
		int total = Mathf.Max((int)sec, 0);
		int hour = total / 3600;
		int minute = (total % 3600) / 60;
		int second = total % 60;
		return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
	}

	/// <summary>
	/// The icon of a resource: star, rainbow and wing have their own; gold, gem and stamina use
	/// their game item's sprite.
	/// </summary>
	public static string GetResourceSpriteName(WZLZResourceType type)
	{
		if (type == WZLZResourceType.Star)
		{
			return "NewStar";
		}
		if (type == WZLZResourceType.Rainbow)
		{
			return "NewRainbow";
		}
		if (type == WZLZResourceType.Wing)
		{
			return "NewWing";
		}

		WZLZGameItemType itemType = WZLZGameItemType.None;
		if (type == WZLZResourceType.Gold)
		{
			itemType = WZLZGameItemType.Gold;
		}
		else if (type == WZLZResourceType.Gem)
		{
			itemType = WZLZGameItemType.Gem;
		}
		else if (type == WZLZResourceType.Stamina)
		{
			itemType = WZLZGameItemType.Stamina;
		}
		WZLZGameItem item = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(itemType);
		return item != null ? item._spriteName : string.Empty;
	}
}
