/// <summary>
/// Message id of the equipment sale request that EquipSaleUI writes into a hand-built frame. It is
/// CG_ITEM_EQUIP_SELL_P: EquipSystemUI sends the same body (count, then guids) as the literal 408.
/// </summary>
public enum CWT_Equip
{
	e_Type_PlayerService_SaleEquip = (int)GLOBAL_OPCODE.CG_ITEM_EQUIP_SELL_P
}
