/// <summary>
/// Goods type of a PromptGoodsInfoStruct, the same numbers as the item_type column of the item
/// table. ItemGoodsUI and GoodsDetailInfoUI use 2 for gift packs, 8 and 9 for players and player
/// chips, 10 and 11 for equipment and equipment chips; ClubLegendMissionChallengeUI sends 98 to show
/// an NPC.
/// </summary>
public enum ITEM_TYPE
{
	PACK = 2,
	PLAYER = 8,
	PLAYER_CHIP_COMPOUND = 9,
	EQUIP = 10,
	EQUIP_CHIP_COMPOUND = 11,
	NPC = 98
}
