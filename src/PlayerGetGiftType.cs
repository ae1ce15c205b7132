namespace DataTable
{
	/// <summary>
	/// Gift types of the online gift and the opening gift, in GIFTTYPE's numbering: the claims that
	/// OnlineGiftUI and ServerGiftUI record under these types are looked up as
	/// GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN and GIFTTYPE.GIFTTYPE_OPEN.
	/// </summary>
	public enum PlayerGetGiftType
	{
		PGT_OPEN = (int)GIFTTYPE.GIFTTYPE_OPEN,
		PGT_ONLINEGIFT = (int)GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN
	}
}
