/// <summary>
/// Message ids that SelectionCardUI writes into a hand-built frame. They are the GLOBAL_OPCODE
/// numbers: the draft request is also sent as the literal 204 (SelectionUI).
/// </summary>
public enum EOpcode
{
	CG_PLAYER_SELECT_P = (int)GLOBAL_OPCODE.CG_PLAYER_SELECT_P
}
