/// <summary>
/// Message ids of the friend requests that FriendManager writes into hand-built frames, in the
/// GLOBAL_OPCODE numbering. The names say GC, but each is the request (CG_) of its friend message.
/// </summary>
public enum DEF_MSG_OP
{
	MSG_GC_GET_FRIEND_LIST = (int)GLOBAL_OPCODE.CG_FRIEND_LIST_P,
	MSG_GC_GET_RECOMMEND_FRIEND_LIST = (int)GLOBAL_OPCODE.CG_FRIEND_RECOMMEND_P,
	MSG_GC_REQUEST_ADD_FRIEND = (int)GLOBAL_OPCODE.CG_FRIEND_ADD_P,
	MSG_GC_REQUEST_DEL_FRIEND = (int)GLOBAL_OPCODE.CG_FRIEND_DEL_P,
	MSG_GC_ENCOURAGE_FRIEND = (int)GLOBAL_OPCODE.CG_FRIEND_ENCOURAGE_P,
	MSG_GC_SEND_MESSAGE_TO_FRIEND = (int)GLOBAL_OPCODE.CG_FRIEND_NOTE_P
}
