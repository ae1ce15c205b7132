/// <summary>
/// The item_type column of the item table. The value of intimacy goods is not fixed by the client;
/// 7 is a goods type that no other kind of goods uses.
/// </summary>
public enum ITEMMAINTYPE
{
	Item_Intimacy_Goods = 7
}
