/*
 * Keeps the exchange activity's gift list, the player's owned count of each cost item and the
 * per-formula exchanged-today counts. The gift list is read from the exchange formula table the
 * first time InitSnowManAndSnowBall finds it empty. That method then recounts the cost items from
 * inventory on every call. SendExchangeMsg sends a formula id, and the two handlers that the
 * constructor assigns on NetWorkManager write the server's counts and the exchange result into the
 * public fields. Because the singleton's constructor installs the handlers, GetInstance has to run
 * before those replies can be stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 兑换有礼活动数据管理类。
/// 兑换礼包来自兑换公式表 exchangeformula.dat，服务器推送每个公式今天已兑换的次数，
/// 兑换请求的回复只设置标志，由 ExchangeActivityUI 在 Update 中轮询。
/// </summary>
public class ExchangeActivityManager
{
    /// <summary>
    /// 一个兑换礼包：index 为公式ID，itemList 为消耗物品，resItem 为兑换所得物品，dailyTimes 为每日可兑换次数。
    /// </summary>
    public class ExchangeGiftInfo
    {
        /// <summary>
        /// Formula id taken from formula_id; it is also the key of receivedGiftDic.
        /// </summary>
        public uint index;
        public List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
        public PromptGoodsInfoStruct resItem;
        public uint dailyTimes;
    }

    private static ExchangeActivityManager _instance = null;

    /// <summary>
    /// Filled only by LoadExchangeGiftList, in table order; a formula with no '=' or with an empty
    /// result part never gets in.
    /// </summary>
    public List<ExchangeGiftInfo> exchangeActivityGiftList = new List<ExchangeGiftInfo>();
    /// <summary>
    /// 消耗物品ID → 玩家拥有数量
    /// </summary>
    public Dictionary<uint, uint> formulaItemNumDic = new Dictionary<uint, uint>();
    /// <summary>
    /// 公式ID → 今天已兑换次数
    /// </summary>
    public Dictionary<uint, uint> receivedGiftDic = new Dictionary<uint, uint>();

    /// <summary>
    /// Set together with isExchanged by OnExchangeEvent and never cleared in this class, so whoever
    /// polls must reset both after handling a reply or it will see the same reply again.
    /// </summary>
    public bool isGetMessge = false;
    public bool isExchanged = false;
    /// <summary>
    /// Result code of the most recent exchange reply; it keeps that value until the next reply
    /// overwrites it.
    /// </summary>
    public uint errorNo = 0;

    public ExchangeActivityManager()
    {
        // The handlers are assigned, not added, so creating another manager takes the replies away
        // from the earlier one.
        NetWorkManager.GetInstance().OnSendExchangeData = OnSendExchangeData;
        NetWorkManager.GetInstance().OnExchangeEvent = OnExchangeEvent;
    }

    public static ExchangeActivityManager GetInstance()
    {
        // Created lazily on the first call, with no locking around the check.
        if (_instance == null)
        {
            _instance = new ExchangeActivityManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        // Only drops the reference; the next GetInstance builds a manager with empty lists and
        // assigns the handlers again.
        _instance = null;
    }

    /// <summary>
    /// 公式内容格式: 消耗物品 "type,id,num|type,id,num" + '=' + 兑换所得 "type,id,num"
    /// </summary>
    private void LoadExchangeGiftList()
    {
        // Cleared first so a second load does not add every gift twice.
        exchangeActivityGiftList.Clear();
        List<ExchangeformulaInfo> formulaList = StandardDataScript.GetInstance().GetExchangeformulaInfo();
        // With no table the list stays empty, and InitSnowManAndSnowBall will try to load again on
        // its next call.
        if (formulaList == null)
            return;
        foreach (ExchangeformulaInfo formula in formulaList)
        {
            string content = PublicFunction.GetInstance().RemoveZero(formula.fomula_content);
            // For content "1,5,2|1,6,1=1,9,1" the split gives the cost part "1,5,2|1,6,1" and the
            // result part "1,9,1"; any text after a second '=' is ignored.
            string[] parts = content.Split('=');
            if (parts.Length < 2)
                continue;
            ExchangeGiftInfo info = new ExchangeGiftInfo();
            info.index = formula.formula_id;
            info.dailyTimes = formula.daily_exchange_times;
            info.itemList = UnityHelp.GetGoodsListFromString(parts[0].Trim());
            List<PromptGoodsInfoStruct> resList = UnityHelp.GetGoodsListFromString(parts[1].Trim());
            // A result that parses to no goods drops the whole formula, so it reaches neither the
            // list nor receivedGiftDic.
            if (resList.Count == 0)
                continue;
            // Only the first result entry is kept, even when the result part lists several goods.
            info.resItem = resList[0];
            exchangeActivityGiftList.Add(info);
            // A count already pushed by the server before the table was loaded is kept instead of
            // being reset to 0.
            if (!receivedGiftDic.ContainsKey(info.index))
            {
                receivedGiftDic.Add(info.index, 0);
            }
        }
    }

    /// <summary>
    /// 统计每个消耗物品（雪人、雪球等）玩家当前拥有的数量；第一次调用时读入兑换公式表
    /// </summary>
    public void InitSnowManAndSnowBall()
    {
        // The table is loaded only while the list is empty; if the table yields no gifts, every
        // call tries to load it again.
        if (exchangeActivityGiftList.Count == 0)
        {
            LoadExchangeGiftList();
        }
        // Rebuilt on every call so the counts follow the current inventory, not the values from
        // the last call.
        formulaItemNumDic.Clear();
        foreach (ExchangeGiftInfo gift in exchangeActivityGiftList)
        {
            foreach (PromptGoodsInfoStruct cost in gift.itemList)
            {
                // A cost item shared by several formulas is counted once and is then read from the
                // dictionary.
                if (!formulaItemNumDic.ContainsKey(cost.goods_id))
                {
                    int num = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(cost.goods_id);
                    // A zero or negative count is stored as 0 because casting a negative int to
                    // uint would wrap to a very large number.
                    formulaItemNumDic.Add(cost.goods_id, num > 0 ? (uint)num : 0u);
                }
            }
        }
    }

    /// <summary>
    /// 发送兑换请求 CG_EXCHANGE_EVENT_P：公式ID uint32
    /// </summary>
    public void SendExchangeMsg(uint index)
    {
        // The body is 4 bytes: the formula id written by BitConverter in the machine's byte order.
        byte[] buffer = new byte[4];
        BitConverter.GetBytes(index).CopyTo(buffer, 0);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_EVENT_P, buffer);
    }

    /// <summary>
    /// GC_SEND_EXCHANGE_DATA_P：count int32，然后每项 公式ID uint32, 今天已兑换次数 uint32
    /// </summary>
    private void OnSendExchangeData(byte[] buffer)
    {
        int position = 0;
        // The count is an int32 at offset 0, and each entry takes 8 bytes after it. For example,
        // count 2 needs a 20-byte buffer and ends with position 20.
        int count = BitConverter.ToInt32(buffer, position);
        position += sizeof(int);
        for (int i = 0; i < count; i++)
        {
            uint index = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            uint times = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            // The indexer adds or overwrites an entry, so ids that are not in the loaded table are
            // stored too.
            receivedGiftDic[index] = times;
        }
    }

    /// <summary>
    /// GC_EXCHANGE_EVENT_P：错误码 uint32（0 成功）
    /// </summary>
    private void OnExchangeEvent(byte[] buffer)
    {
        // The code is stored before the two flags are raised.
        errorNo = BitConverter.ToUInt32(buffer, 0);
        isGetMessge = true;
        isExchanged = true;
    }
}
