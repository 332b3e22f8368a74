/// <summary>
/// Game language as saved (SystemData LANGUAGE). 0 is no member: it means "not chosen yet", and
/// GameContext then takes the system language.
/// </summary>
public enum LanguageState
{
	Korean = 1,
	English,
	Japanese,
	Chinese_Sim,
	Russian,
	French,
	German,
	Spanish,
	Portuguese,
	Czech,
	Polish
}

/// <summary>
/// The heroine's costume; map files store the int. DEFAULT comes first, in ObjectFactory's order.
/// </summary>
public enum HeroCostume
{
	DEFAULT,
	ENGINEER,
	HIGHSCHOOLGIRL,
	THIEF,
	ANGEL,
	MILITARYGIRL,
	SCIENTIST,
	MARINE,
	SPECIALAGENT
}

/// <summary>
/// In-app items. theme0Item0 opens the block of per-theme item ids that UsableItems counts on from it.
/// </summary>
public enum IAPItem
{
	NoItem,
	RemoteGear,
	Phone,
	Masterkey,
	Bomb,
	Bless,
	Magnetic,
	Compass,
	Remover,
	theme0Item0
}

public enum BuyProcess
{
	BUY_UNPROCESSED
}

/// <summary>
/// Saved as CONDITION_ENDING; 0 there means no ending yet. The credits and trophies 19/20 read 1 and 2.
/// </summary>
public enum EndingConditionType
{
	ONLY_KILL_RABBIT = 1,
	CLEAR_ALL = 2
}

/// <summary>
/// Goods of the price table; the int is the table id.
/// </summary>
public enum IAPGoods
{
}

public enum ZoomState
{
	NoZoom,
	HalfZoom,
	FullZoom
}
