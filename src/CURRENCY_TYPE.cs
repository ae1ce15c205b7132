/// <summary>
/// The item_type of a shop item (GC_SEND_SHOP_ITEM). Gift packs are 2, as the shops check
/// (ShoppingCityUI, EquipCityUI, ClubShoppingCityUI). The other values are not fixed by the client.
/// </summary>
public enum CURRENCY_TYPE
{
	CT_ITEM = 1,
	CT_GIFT = 2,
	CT_EQUIP = 3,
	CT_EQUIP_STRENG_STONE = 4,
	CT_EQUIP_WASH_STONE = 5
}
