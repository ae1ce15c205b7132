/// <summary>
/// Platform identifiers. Values 9 to 17 are unassigned, and MAX (19) is one above the highest
/// platform.
/// </summary>
public enum GameSDKPltform
{
	NULL = 0,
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
