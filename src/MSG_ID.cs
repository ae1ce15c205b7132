/// <summary>
/// Message ids written into hand-built frames (ChipMgr, PlayerStrenthUI), in the GLOBAL_OPCODE
/// numbering: chip compound is CG_COM_SCRAP_P (scrap type and guid), player evolve is
/// CG_PLAYER_EVOLVE_P (player guid).
/// </summary>
public enum MSG_ID
{
	MSG_ID_FRAGMENT_COMPOUND_REQ = (int)GLOBAL_OPCODE.CG_COM_SCRAP_P,
	MSG_ID_CG_PLAYER_EVOLVE_P = (int)GLOBAL_OPCODE.CG_PLAYER_EVOLVE_P
}
