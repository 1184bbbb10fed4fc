namespace WuZiLianZhu
{
	/// <summary>
	/// Ball colours. Map codes 1-7 give colour code - 1, and stage colour lists are 1-based.
	/// Black, after the seven, is named only by the disappear effect.
	/// </summary>
	public enum BallColor
	{
		Red = 0,
		Blue = 1,
		Green = 2,
		Yellow = 3,
		CadetBlue = 4,
		Salmon = 5,
		RosyBrown = 6,
		Black = 7,
	}

	public enum BallType
	{
		FiveEliminate = 0,
		BombBall = 1,
		Rainbow = 2,
	}

	/// <summary>
	/// No 0 member: random bomb types are drawn from 1 to the name count, and map codes 101-165
	/// keep the type in the units digit.
	/// </summary>
	public enum BombType
	{
		RowEliminate = 1,
		ColEliminate = 2,
		SlashEliminate = 3,
		BackSlashEliminate = 4,
		Area9Eliminate = 5,
		CrossEliminate = 6,
	}

	/// <summary>
	/// A wall type is its starting WallTileLevel minus one.
	/// </summary>
	public enum WallTileType
	{
		Primary = 0,
		Light = Primary,
		Normal = Primary,
		Medium = 1,
		Hight = 2,
	}

	public enum WallEquipType
	{
		Empty = 0,
		Shield = 1,
	}

	public enum SpecialTileType
	{
		Bomb = 0,
		SpaceBomb = 1,
		StickGrenade = 2,
		InkBottle = 3,
		Ink = 4,
		Windmill = 5,
		SilverBox = 6,
		GoldenBox = 7,
		DiamondBox = 8,
	}

	public enum LivingTileType
	{
		WeakerCaterpillar = 0,
		WeakCaterpillar = WeakerCaterpillar,
		Normal = WeakerCaterpillar,
		Caterpillar = 1,
		StrongerCaterpillar = 2,
		FlyBug = 3,
		BigGuy = 4,
	}

	/// <summary>
	/// Lines (Row, Col, Slash, BackSlash) and the half-lines on each side of a tile.
	/// </summary>
	public enum Direction
	{
		None = 0,
		Row,
		Col,
		Slash,
		BackSlash,
		RowLeft,
		RowRight,
		ColUp,
		ColDown,
		SlashLeft,
		SlashRight,
		BackSlashLeft,
		BackSlashRight,
	}

	public enum DirectionType
	{
		None = 0,
		Up,
		Down,
		Left,
		Right,
	}

	/// <summary>
	/// Stage mode column of the stage tables, cast from its int.
	/// </summary>
	public enum WZLZStageMode
	{
		Clear = 0,
		TimeLimit = 1,
		Endless = 2,
		RAINBOW = 3,
		SinglePK = 4,
	}

	/// <summary>
	/// Goal types of the stage tables (para1Type..para4Type; 0 means no goal). The goal panel keys
	/// its icons by these numbers and looks them up with eClearGoalItemType, so both share them.
	/// </summary>
	public enum WZLZClearModeType
	{
		ElementALv5 = 1,
		ElementBLv5 = 2,
		ElementCLv5 = 3,
		ElementDLv5 = 4,
		ElementELv5 = 5,
		ElementFLv5 = 6,
		ElementGLv5 = 7,
		ElementASpecial = 8,
		ElementBSpecial = 9,
		ElementCSpecial = 10,
		ElementDSpecial = 11,
		ElementESpecial = 12,
		ElementFSpecial = 13,
		ElementGSpecial = 14,
		ElementAny = 15,
		ElementAnySpecial = 16,
		Jelly = 38,
		Stone = 39,
		Caterpillar = 40,
		FlyBug = 41,
		BigGuy = 42,
	}

	public enum SpriteAnimationType
	{
		Open = 0,
		Shake,
		FlyToBox,
		Gone,
		ShakeAndGone,
		Wobble,
		Fall,
		AtkUp,
		AtkDown,
		AtkLeft,
		AtkRight,
	}

	/// <summary>
	/// The debug list of achievement types: same names and numbers as AchievementID.
	/// </summary>
	public enum WZLZAchievementType
	{
		Ball = (int)AchievementID.Ball,
		Jelly = (int)AchievementID.Jelly,
		Wall = (int)AchievementID.Wall,
		Inkbottle = (int)AchievementID.Inkbottle,
		Moss = (int)AchievementID.Moss,
		SnowGlobe = (int)AchievementID.SnowGlobe,
		Box = (int)AchievementID.Box,
		Bomb = (int)AchievementID.Bomb,
		Caterpillar = (int)AchievementID.Caterpillar,
		FlyBug = (int)AchievementID.FlyBug,
		MaxClearInRound = (int)AchievementID.MaxClearInRound,
		Star = (int)AchievementID.Star,
		Rainbow = (int)AchievementID.Rainbow,
		PlanForWin = (int)AchievementID.PlanForWin,
		Gold = (int)AchievementID.Gold,
		CostGem = (int)AchievementID.CostGem,
		CostStamina = (int)AchievementID.CostStamina,
		BuildTools = (int)AchievementID.BuildTools,
		CostTools = (int)AchievementID.CostTools,
		Skill = (int)AchievementID.Skill,
	}
}
