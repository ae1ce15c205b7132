/// <summary>
/// Card and item quality, read straight from the quality columns of the tables. The numbers follow
/// PLAYERQUALITYCOLOR (grey 1 to polar 7): quality 4 and above is purple or better, and 7 is the
/// legendary quality (HandbookDataManager).
/// </summary>
public enum EPLAYERQUALITY
{
	eplayerquality_gray = 1,
	eplayerquality_green = 2,
	eplayerquality_blue = 3,
	eplayerquality_purple = 4,
	eplayerquality_gold = 5,
	eplayerquality_red = 6,
	eplayerquality_polar = 7,
	/// <summary>
	/// The colour a gift pack is shown in. It is the gold quality: EquipCityUI and ItemGoodsUI both
	/// give gift packs quality 5.
	/// </summary>
	EPQ_UNIQUE = 5
}
