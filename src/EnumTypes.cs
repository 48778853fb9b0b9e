/// <summary>
/// Plain enums shared across the game: player, pin, game and pause modes, sweet types, sound
/// effects, music tracks, button polarity, and achievement kinds and ids. In SoundEffect and
/// BackGroundMusic the trailing MAX_COUNT takes the next value, so it equals the number of members
/// before it: 22 for SoundEffect and 5 for BackGroundMusic. AchievementId is a flags enum with one
/// distinct bit per member, bits 0 through 11, so several ids can be combined with bitwise OR and
/// tested with AND.
/// </summary>
public enum PlayerMode
{
	None,
	Flap,
	Crash,
	Stall,
	Respawn,
	Clear
}

public enum PinMode
{
	None,
	LeastOne,
	All
}

public enum GameMode
{
	None,
	Ready,
	Play,
	GameOver,
	Clear,
	Result
}

public enum SweetType
{
	Default,
	Candy,
	Chocolate,
	Cream,
	Snack,
	Jelly
}

public enum PauseStatus
{
	UnPaused,
	PartlyPaused,
	Paused
}

public enum SoundEffect
{
	Flap,
	TapOk,
	TapNo,
	Chewing,
	GetItem,
	Pause,
	Acrobat,
	Banzai,
	GetAchievement,
	TapOkBig,
	HitObject,
	ChewingSoft,
	Landing,
	Rolling,
	ChewingChoco1,
	ChewingChoco2,
	ChewingChoco3,
	Rising,
	GoalCracker,
	ResultWindow,
	ChewingCandy,
	ChewingJelly,
    MAX_COUNT
}

public enum BackGroundMusic
{
    MainTheme,
	Playing,
	Ending,
	GameOver,
	Goal,
    MAX_COUNT
}

public enum ButtonType{

    Positive,
    Negative
}

public enum AchieveEnum {
	clear = 0,
	no_miss_clear,
	all_item_clear
}

public enum AchievementType
{
	StageClear,
	AllItem,
	NoMiss
}

[System.Flags]
public enum AchievementId
{
	WelcomeToDortedor = 0x1 << 0,
	WelcomeToGarvevik = 0x1 << 1,
	ViewOpening = 0x1 << 2,
	ClearWorld1 = 0x1 << 3,
	ClearWorld2 = 0x1 << 4,
	ClearWorld3 = 0x1 << 5,
	ClearWorld4 = 0x1 << 6,
	ClearWorld5 = 0x1 << 7,
	ClearWorld6 = 0x1 << 8,
	ClearWorld7 = 0x1 << 9,
	ViewEnding = 0x1 << 10,
	GetAllStar = 0x1 << 11
}

public enum TweenType
{
	Linear,
	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
	EaseInBack,
	EaseOutBack,
	EaseInOutBack,
	EaseInBounce,
	EaseOutBounce,
	EaseInOutBounce,
	SineWave,
	TriangularWave
}
