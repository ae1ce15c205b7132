/// <summary>
/// The event_type of an operation event (operation_event_info). DailyChargeRewardUI reads 4 as daily
/// recharge and 5 as daily consumption, and ConsumptionActivityUI keeps the gift rows of type 2. The
/// other values are not fixed by the client.
/// </summary>
public enum OprActTYPE
{
	OprActDscType = 0,					//活动说明
	OprActGetRmbRankType = 1,			//充值排行
	OprActCostRmbRankType = 2,			//消费排行
	OprActRechargeTreasureType = 3,		//超值大礼
	OprActChargeRewardType = 4,			//充值好礼
	OprActConsumptionRewardType = 5,	//消费好礼
	OprActGrouthLevelType = 6,			//成长计划
	OprActLineGiftType = 7,				//在线有礼
	OprActExchangeType = 8				//兑换有礼
}
