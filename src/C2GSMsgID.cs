namespace GameCmd
{
	/// <summary>
	/// Client-to-game-server message ids that EquipDressUI writes into a hand-built frame, in the
	/// GLOBAL_OPCODE numbering: dressing an item (old guid, new guid, position) is CG_ITEM_EQUIP_P,
	/// and the reply that updates the equipment list is its partner GC_ITEM_EQUIP_P.
	/// </summary>
	public enum C2GSMsgID
	{
		REQ_Dress_Equip = (int)GLOBAL_OPCODE.CG_ITEM_EQUIP_P
	}
}
