/*
 * Client side of the honor shop messages, kept as a lazily created singleton. It builds request
 * byte arrays, sends them through NetWorkManager, and parses the replies in callbacks that
 * SetOnMsgFunc installs on NetWorkManager's hooks. Each reply sets isReceivedMsg and, on success,
 * isGetServerShopInfo or isExchanged along with the parsed data; this class never clears those
 * flags. SetOnMsgFunc must run before replies arrive, and the refresh reply updates the
 * shopServerInfo stored by an earlier info reply.
 */
using UnityEngine;
using System;

public class HonorshopMgr
{
    private static HonorshopMgr _instance;

    private NetWorkManager m_netManager;

    public uint errorNum;
    public int exchangedPos;
    public MysteriousShopServerInfo shopServerInfo;

    public bool isGetServerShopInfo;
    public bool isExchanged;
    public bool isReceivedMsg;

    public static HonorshopMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HonorshopMgr();
        }
        return _instance;
    }

    /// <summary>
    /// The next GetInstance builds a fresh instance with cleared flags. The NetWorkManager hooks
    /// still point at the old instance until SetOnMsgFunc runs again.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance = null;
    }

    public void SetOnMsgFunc()
    {
        m_netManager = NetWorkManager.GetInstance();
        // Assignment replaces whatever handlers these hooks held, so only this instance receives
        // these replies.
        m_netManager.OnReceiveMysteriousInfo = OnReceiveHonorshopInfo;
        m_netManager.OnExchangeMysteriousItem = OnExchangeHonorshopItem;
        m_netManager.OnRefreshMysteriousShop = OnRefreshHonorShop;
    }

    #region 接收神秘商店信息
    public void RequestHonorshopInfo()
    {
        // Each request starts with the 4-byte value 2, and replies are parsed only when the same
        // value comes back.
        byte[] sendMsg = new byte[4];
        BitConverter.GetBytes(2).CopyTo(sendMsg, 0);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P, sendMsg);
    }

    private void OnReceiveHonorshopInfo(byte[] buffer)
    {
        isReceivedMsg = true;

        MysteriousShopServerInfo info = new MysteriousShopServerInfo();
        int index = 0;
        // Layout: type at 0, refresh_limit at 4, refresh_times at 8, an 8-byte last_refresh_time
        // at 12 and num at 20. Then come num records of 6 bytes from 24: a position byte, a 4-byte
        // goods_id and an exchange byte. With num 3 the buffer must hold 42 bytes.
        uint type = BitConverter.ToUInt32(buffer, index);

        if (type == 2)
        {
            index += 4;
            info.refresh_limit = BitConverter.ToUInt32(buffer, index);
            index += 4;
            info.refresh_times = BitConverter.ToUInt32(buffer, index);
            index += 4;
            info.last_refresh_time = BitConverter.ToUInt64(buffer, index);
            index += 8;

            info.num = BitConverter.ToUInt32(buffer, index);
            index += 4;
            info.goodsList = new MysteriousGoodsServerInfo[info.num];
            for (int i = 0; i < info.num; i++)
            {
                MysteriousGoodsServerInfo goods = new MysteriousGoodsServerInfo();
                goods.position = buffer[index];
                index++;
                goods.goods_id = BitConverter.ToUInt32(buffer, index);
                index += 4;
                goods.exchange = buffer[index];
                index++;

                info.goodsList[i] = goods;
            }
            shopServerInfo = info;

            
            isGetServerShopInfo = true;
        }
    }
    #endregion

    #region 兑换物品
    public void RequestExchangeGoods(byte exchangePos)
    {
        // Five bytes: the 4-byte value 2, then the slot position.
        byte[] sendMsg = new byte[5];
        int index = 0;
        BitConverter.GetBytes(2).CopyTo(sendMsg, index);
        index += 4;
        sendMsg[index] = exchangePos;
        index++;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P, sendMsg);
    }

    private void OnExchangeHonorshopItem(byte[] buffer)
    {
        isReceivedMsg = true;
        int index = 0;

        // Error code at 0; when it is 0, the type is at 4 and the exchanged position byte at 8. A
        // nonzero error sets only errorNum and isReceivedMsg.
        errorNum = BitConverter.ToUInt32(buffer, index);
        index += 4;

        if(errorNum == 0)
        {
            uint type = BitConverter.ToUInt32(buffer, index);
            if(type == 2)
            {
                index += 4;
                exchangedPos = buffer[index];

                isExchanged = true;
            }
        }
    }
    #endregion

    #region 刷新神秘商店
    public void RequestRefreshHonorShop()
    {
        byte[] sendMsg = new byte[4];
        BitConverter.GetBytes(2).CopyTo(sendMsg, 0);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REFRESH_SHOP_P, sendMsg);
    }

    /// <summary>
    /// Error at 0, type at 4 and num at 8, then 6-byte records from 12 as in the info reply. Only
    /// the count and goods list are replaced, and refresh_times is counted up here, so 2 becomes 3.
    /// </summary>
    private void OnRefreshHonorShop(byte[] buffer)
    {
        isReceivedMsg = true;
        int index = 0;

        errorNum = BitConverter.ToUInt32(buffer, index);
        index += 4;

        if(errorNum == 0)
        {
            uint type = BitConverter.ToUInt32(buffer, index);
            if (type == 2)
            {
                index += 4;
                shopServerInfo.num = BitConverter.ToUInt32(buffer, index);
                index += 4;
                shopServerInfo.goodsList = new MysteriousGoodsServerInfo[shopServerInfo.num];
                for (int i = 0; i < shopServerInfo.num; i++)
                {
                    MysteriousGoodsServerInfo goods = new MysteriousGoodsServerInfo();
                    goods.position = buffer[index];
                    index++;
                    goods.goods_id = BitConverter.ToUInt32(buffer, index);
                    index += 4;
                    goods.exchange = buffer[index];
                    index++;

                    shopServerInfo.goodsList[i] = goods;
                }
                shopServerInfo.refresh_times++;

                isGetServerShopInfo = true;
            }
        }
    }
#endregion
}
