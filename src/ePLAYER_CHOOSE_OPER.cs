/// <summary>
/// Page of the player list window, also passed to it as its opening parameter. The sale page is
/// rebuilt as 2 after a sale, and the soul buttons open the resolve page as 4.
/// </summary>
public enum ePLAYER_CHOOSE_OPER
{
	LIST_PLAYER = 1,		//球员列表
	SALE_PLAYER = 2,		//球员出售
	LIST_CHIP = 3,			//球员碎片
	RESOLVE_PLAYER = 4		//球员分解
}
