/// <summary>
/// Gift type, the first byte of a CG_GIFT_RECEIVE_P request and the bType of a GC_GIFT_INFO record.
/// First recharge is sent as 1 (FirstRechargeGiftUI) and the level gift as 3 (LvGiftUI). Two more
/// types are sent as plain numbers without a name here: 7 for the VIP daily reward and 14 for the
/// month card. ConsumptionActivityUI records a spending-event claim as 10. The other values are not
/// fixed by the client; they only have to differ from these.
/// </summary>
public enum GIFTTYPE
{
	GIFTTYPE_FIRST = 1,				//首充礼包
	GIFTTYPE_LOGIN = 2,				//连续登录礼包
	GIFTTYPE_LEV = 3,				//等级礼包
	GIFTTYPE_OPEN = 4,				//开服礼包
	GIFTTYPE_DAYLIY_LOGIN = 5,		//每日在线礼包
	GIFTTYPE_RECHARGE = 8,			//充值排行礼包
	GIFTTYPE_CONSUMPTION = 10,		//消费排行礼包
	GIFTTYPE_DAYLIY_RECHARGE = 9,	//每日充值礼包
	GIFTTYPE_DAYLIY_CONSUMPTION = 11	//每日消费礼包
}
