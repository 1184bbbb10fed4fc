/// <summary>
/// Text ids of LocalizationText named after their id.
/// </summary>
public class LocalType
{
	public const int Local_153 = 153;
	public const int Local_154 = 154;
	public const int Local_155 = 155;
	public const int Local_156 = 156;
	public const int Local_178 = 178;
}

/// <summary>
/// Text ids of LocalizationText used by the big map.
/// </summary>
public class LocalTextIndex
{
	public const int BigMapBranchUnlockStatic = 801;
	public const int BigMapBranchUnlock = 802;
	public const int UnlockItemTitle = 803;
	public const int EndlessUnlock = 804;
	public const int IntroSkinHeadTitle = 805;
}

/// <summary>
/// Text ids of LocalizationText.
/// </summary>
public class eLanguageID
{
	public const int LID_NOT_ENOUGHT_TITLE = 811;
	public const int LID_GOLD_NOT_ENOUGH = 812;
	public const int LID_LAST_HINT = 813;
	public const int LID_PASS_STAGE_ID = 814;
}

/// <summary>
/// Text ids of LocalizationText.
/// </summary>
public class eTextCommonID
{
	public const int eTCID_LowLevel = 821;
	public const int eTCID_BD_QueRenChuAn4 = 822;
}

/// <summary>
/// Text ids of LocalizationText.
/// </summary>
public class TEXT_MESSAGE
{
	public const int TM_STAGE_CLEAR_CONFIRM = 831;
	public const int TM_BUY_FILL_SKILL = 832;
	public const int TM_USE_FILL_SKIL = 833;
}

/// <summary>
/// Text ids of LocalizationText.
/// </summary>
public class LOCALTEXT
{
	public const int SKILL_ALERT_TITLE = 841;
	public const int SKILL_ALERT = 842;
}

/// <summary>
/// Values of the effect type column of GameItemConfig (see WZLZGameItemEffectType).
/// </summary>
public class ITEM_EFFECT_TYPE
{
	public const int HAMMER = 1;
	public const int UNDO = 2;
	public const int SKIN = 6;
}

/// <summary>
/// What the map does when the game screen closes (WZLZSceneManager.PopGameSceneOption).
/// </summary>
public class PopGameOption
{
	public const int StayInBigMap = 0;
	public const int JumpNextStageAfterClose = 1;
	public const int RestartGameAfterClose = 2;
}

/// <summary>
/// Resource numbers of the player's counters (as WZLZResourceType).
/// </summary>
public class UserInfoItem
{
	public const int Gem = (int)WZLZResourceType.Gem;
}
