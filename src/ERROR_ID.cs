/// <summary>
/// Error and tip ids of the player strengthen screen. ERROR_SUCCESS is the 0 of a successful reply.
/// The ids are tips-table ids: gold shortage is 12 and diamond shortage 11, the prompts that
/// PosTraining and TipNum use for the same cases. The client fixes none of the other ids; they are
/// numbered in a block of their own.
/// </summary>
public enum ERROR_ID
{
	ERROR_SUCCESS = 0,
	ERROR_BOOKS_ENOUGH = 11,				//钻石不足，跳转充值
	ERROR_TRUN_TAB_COIN_ENOUGH = 12,		//金币不足，跳转购买金币
	ERROR_OPEN_BY_LV = 2401,				//等级不足，未开放
	ERROR_UNOPEN = 2402,					//功能未开放
	ERROR_CONSUME_LESS_SOUL = 2403,			//灵魂石不足
	ERROR_CONSUME_LESS_CARD = 2404,			//消耗卡牌不足
	ERROR_EVOLVE_IS_OVERFLOW = 2405,		//进化已达上限
	ERROR_TRAIN_CONSUME_LESS_BOOKS = 2406,	//训练消耗不足
	ERROR_EQUIPMENT_EVOLVE_SUCCESS = 2407	//进化成功
}
