/// <summary>
/// Platform identifiers. Values 9 to 17 are unassigned, and MAX (19) is one above the highest
/// platform.
/// </summary>
public enum GameSDKPltform
{
	NULL = 0,
	/// <summary>
	/// No platform SDK: the game's own account pages sign in (LoginSceneUI) and a payment only shows
	/// a notice (RechargeUI, DailyActivity05). These are the names the code gives to that case.
	/// </summary>
	OwnSDK = NULL,
	NONE = NULL,
	LOCAL = NULL,
	SytaVexGames = 1,
	PrismSDK = 2,
	AppotaSDK = 3,
	UCSDK = 4,
	LINYOUSDK = 5,
	OKSDK = 6,
	INFINITY999SDK = 7,
	TBLSDK = 8,
	SFPLATFORMSDK = 18,
	MAX = 19
}
