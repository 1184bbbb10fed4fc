using WuZiLianZhu;

/// <summary>
/// Jelly hit levels; a hit lowers the level by one, down to None.
/// </summary>
public enum JellyTileLevel
{
	None = 0,
	Single = 1,
	Double = 2,
	Treble = 3,
}

/// <summary>
/// Wall hit levels; a hit lowers the level by one, down to None.
/// </summary>
public enum WallTileLevel
{
	None = 0,
	Single = 1,
	Double = 2,
	Treble = 3,
}

public enum BoardTileType
{
	Empty = 0,
	Occupied,
	Invisible,
}

public enum CoveredTileType
{
	Cloud = 0,
	Knot,
	Moss,
}

public enum SpaceTileType
{
	Clapboard = 0,
	Gateway,
	GatewayPair,
}

public enum FloorTileType
{
	Conveyor = 0,
}

public enum TileRelation
{
	None = 0,
	Top,
	Bottom,
	Left,
	Right,
	Center,
}

/// <summary>
/// Stored as an int in StageReward.csv and in the stage log.
/// </summary>
public enum WZLZStageDifficulty
{
	Normal = 0,
	Hard = 1,
	SuperStar = 2,
	TestCase = 3,
	Endless = 4,
	Branch = 5,
}

public enum WZLZGameStatus
{
	ReadyToStart = 0,
	InProgress,
	Win,
	Lose,
}

/// <summary>
/// Stored as an int in PlayerPrefs. DoubleCheck is another name for DoubleClick.
/// </summary>
public enum WZLZGameOperationType
{
	OneClick = 0,
	DoubleClick = 1,
	DoubleCheck = DoubleClick,
}

/// <summary>
/// Keys the goal icons with the numbers of WuZiLianZhu.WZLZClearModeType.
/// </summary>
public enum eClearGoalItemType
{
	BallRed = (int)WZLZClearModeType.ElementALv5,
	BallBlue = (int)WZLZClearModeType.ElementBLv5,
	BallGreen = (int)WZLZClearModeType.ElementCLv5,
	BallYellow = (int)WZLZClearModeType.ElementDLv5,
	BallPurple = (int)WZLZClearModeType.ElementELv5,
	BallOrange = (int)WZLZClearModeType.ElementFLv5,
	BallLightPurple = (int)WZLZClearModeType.ElementGLv5,
	BallRedColorful = (int)WZLZClearModeType.ElementASpecial,
	BallBlueColorful = (int)WZLZClearModeType.ElementBSpecial,
	BallGreenColorful = (int)WZLZClearModeType.ElementCSpecial,
	BallYellowColorful = (int)WZLZClearModeType.ElementDSpecial,
	BallPurpleColorful = (int)WZLZClearModeType.ElementESpecial,
	BallOrangeColorful = (int)WZLZClearModeType.ElementFSpecial,
	BallLightPurpleColorful = (int)WZLZClearModeType.ElementGSpecial,
	Jelly = (int)WZLZClearModeType.Jelly,
	Wall = (int)WZLZClearModeType.Stone,
	Caterpillar = (int)WZLZClearModeType.Caterpillar,
	LittleBug = (int)WZLZClearModeType.FlyBug,
	BigBug = (int)WZLZClearModeType.BigGuy,
	Chest = 43,
}

/// <summary>
/// Item ids of GameItemConfig, rewards and saves. 1-3 are also the resource numbers of gold, gem
/// and stamina (WZLZResourceType); tools are Bomb1 + (int)ToolType; a skin item is GameItemSkin
/// plus the skin's index.
/// </summary>
public enum WZLZGameItemType
{
	None = 0,
	Gold = 1,
	Gem = 2,
	Stamina = 3,
	StaminaBottleLv1 = 7,
	StaminaBottleLv2 = 8,
	StaminaBottleLv3 = 9,
	GreenGem = 10,
	BlueGem = 11,
	YellowGem = 12,
	OrangeGem = 13,
	YellowSquare = 14,
	Max = 15,
	GameItemSkin = 90,
	RainbowSkin = 91,
	Skin95 = 95,
	NTheme_112 = 112,
	Bomb1 = 201,
}

/// <summary>
/// Resources that fly to the map's counters. Gold, Gem and Stamina share their numbers with
/// WZLZGameItemType, since other reward numbers are taken as item ids.
/// </summary>
public enum WZLZResourceType
{
	None = 0,
	Gold = (int)WZLZGameItemType.Gold,
	Gem = (int)WZLZGameItemType.Gem,
	Stamina = (int)WZLZGameItemType.Stamina,
	Star = 4,
	Rainbow = 5,
	Wing = 6,
}

/// <summary>
/// The effect type column of GameItemConfig (ITEM_EFFECT_TYPE holds the others).
/// </summary>
public enum WZLZGameItemEffectType
{
	AddFragment = 3,
	AddItemUnlockFragment = 4,
	AddNewItem = 5,
	ChangeSkin = ITEM_EFFECT_TYPE.SKIN,
}

/// <summary>
/// Box types of BoxProb.csv: the numbers of the box special tiles.
/// </summary>
public enum WZLZEndlessBoxMode
{
	SilverBox = (int)SpecialTileType.SilverBox,
	GoldenBox = (int)SpecialTileType.GoldenBox,
	DiamondBox = (int)SpecialTileType.DiamondBox,
}

public enum WZLZResearchLabItemState
{
	Lock = 0,
	Idle,
	Work,
	Done,
}

/// <summary>
/// The condition type column of AchievementConfig.
/// </summary>
public enum AchievementID
{
	Ball = 1,
	Jelly = 2,
	Wall = 3,
	Inkbottle = 4,
	Moss = 5,
	SnowGlobe = 6,
	Box = 7,
	Bomb = 8,
	Caterpillar = 9,
	FlyBug = 10,
	MaxClearInRound = 11,
	Star = 12,
	Rainbow = 13,
	PlanForWin = 14,
	Gold = 15,
	CostGem = 16,
	CostStamina = 17,
	BuildTools = 44,	// the number DialogResearchLab checks before adding build progress
	CostTools = 19,
	Skill = 20,
}

/// <summary>
/// NetworkError and NetWorkError are one member.
/// </summary>
public enum WZLZRestfulApiErrorType
{
	HTTPError = 0,
	InternalError,
	DataParseError,
	NotReachable,
	TimeOut,
	NetworkError,
	NetWorkError = NetworkError,
}

public enum HTTPType
{
	Get = 0,
	Post,
}

/// <summary>
/// Stored as an int in PlayerPrefs; a missing key reads 0, Online.
/// </summary>
public enum NetworkMode
{
	Online = 0,
	Offline = 1,
}

public enum DataStorageType
{
	Server = 0,
	Local,
	ForceLocal,
	ForceServer,
}

/// <summary>
/// Sent to the server as the int binding type.
/// </summary>
public enum SNSPlatform
{
	NoPlatform = 0,
	Facebook = 1,
	SinaWeibo = 2,
	Wechat = 3,
	AndroidChannel = 4,
	MobilePhoneNumber = 5,
}

/// <summary>
/// Local: the avatar data names a built-in avatar; HTTP: it is a picture URL.
/// </summary>
public enum AvatarType
{
	Local = 0,
	HTTP = 1,
}

/// <summary>
/// Stored as an int in PlayerPrefs.
/// </summary>
public enum LanguageType
{
	Chinese = 0,
	English = 1,
	TraditionalChinese = 2,
}

public enum RankTag
{
	Friends = 0,
	Province,
	Country,
}

/// <summary>
/// Where DialogNotEnoughGem leads the player.
/// </summary>
public enum DialogNotEnoughGemJumpType
{
	Reward = 0,
	IndepedentGemDialog,
	Shop,
	// The shop's own gem tab: like Reward, the button runs the caller's callback (ShopItemPanel's showChargePanel).
	ShopGemPanel = Reward,
}

public enum AvatarOrientation
{
	None = 0,
	CloseLeft,
	CloseRight,
}

/// <summary>
/// Ordered: the prologue compares progress as ints.
/// </summary>
public enum PrologueProgress
{
	Page1Open = 0,
	Page1Over,
	Page2Open,
	Page2Over,
	Page3Open,
	Page3Over,
}

/// <summary>
/// Billing channel of ChargeableManager (held only).
/// </summary>
public enum ChargeableType
{
}
