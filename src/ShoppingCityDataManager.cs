/*
 * Keeps the shop-city data received from the game server as a lazily created singleton, and sends
 * the related requests. The constructor assigns three NetWorkManager callbacks, replacing any
 * earlier ones. Those handlers parse fixed-layout byte buffers with BitConverter into the item
 * list, the daily, total and weekly bought-count dictionaries, and the last buy result. Each
 * handler sets a flag when its data is in. GetInventoryByShopGoodsIndex reads both the item list
 * and the dictionaries, so the bought-count reply must have arrived first; until then the
 * dictionaries are null.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ShoppingCityDataManager
{
    public enum ShoppingCityCurrencyType
    {
        NULL = 0,
        DIAMOND = 1,
        EQUIP_SOUL = 2,//装备碎片       
        BINGO_JEWEL = 3,//宾果宝石
        CLUB_CONTRIBUTION = 4,//帮会贡献
    }    
    
    private static ShoppingCityDataManager _instance;

    //商品列表
    public bool isGetShopCityInfo = false;
    /// <summary>
    /// Appended to by OnGetShopCityItemsInfo across packets. A lookup returns the first entry with
    /// a matching index.
    /// </summary>
    public List<GC_SEND_SHOP_ITEM> shopCityServerInfoList;

    //商品购买列表
    public bool                               isGetShopCityAlreadyBuyInfo = false;
    public GC_Get_Shop_Data                   shopAlreadyBuyInfo;

    /// <summary>
    /// Set when a buy reply arrives, whether it succeeded or failed.
    /// </summary>
    public bool                               isGetBuyShopItemMsg = false;
    /// <summary>
    /// 0 means the last purchase succeeded.
    /// </summary>
    public uint                               errorNum = 0;
    /// <summary>
    /// Updated only when a purchase succeeds.
    /// </summary>
    public uint                               itemIdBuy = 0;
    /// <summary>
    /// Written by the buy popup just before it sends the request.
    /// </summary>
    public int                                itemBuyNum = 0;


    /// <summary>
    /// Maps a shop item index to the count bought. The three dictionaries are rebuilt from scratch
    /// on each bought-info packet.
    /// </summary>
    public Dictionary<int, int> total_already_buy;
    public Dictionary<int, int> daily_already_buy;
    public Dictionary<int, int> week_already_buy;


    /// <summary>
    /// AddEvent assigns the delegates with =, so the newest instance receives every later packet.
    /// </summary>
    public ShoppingCityDataManager()
    {
        AddEvent();
        shopCityServerInfoList = new List<GC_SEND_SHOP_ITEM>();
    }

    public static ShoppingCityDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ShoppingCityDataManager();
        }
        return _instance;
    }

    /// <summary>
    /// The next GetInstance builds a new instance, which re-registers the handlers with an empty
    /// item list.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance = null;
    }

    private void AddEvent()
    {
        NetWorkManager.GetInstance().OnGetShopCityItemsInfo = new NetWorkManager.GC_SEND_SHOP_ITEM(OnGetShopCityItemsInfo);
        NetWorkManager.GetInstance().OnGetShopCityInfo = new NetWorkManager.GC_GET_SHOPCITY_DATA_INFO(OnGetShopCityAlreadyBuyInfo);
        NetWorkManager.GetInstance().OnBuyShopCityItem = new NetWorkManager.GC_BUY_SHOPCITY_ITEM(OnBuyShopCityItem);
    }

    /// <summary>
    /// With vip_limit_num 1, the limit is the VIPNUM entry for the current VIP level, minus today's
    /// count. Otherwise the first non-zero limit wins, checked in the order total, weekly, daily.
    /// No limit, or no matching VIP entry, gives 999. For example, num_limit 10 with 4 bought gives
    /// 6. Results can be 0 or negative.
    /// </summary>
    public int GetInventoryByShopGoodsIndex(uint shopGoodsIndex)
    {
        GC_SEND_SHOP_ITEM info = GetShopItemServerInfoByItemIndex(shopGoodsIndex);
        int totalNum;
        totalNum = total_already_buy.TryGetValue((int)info.index, out totalNum) ? totalNum : 0;
        int week_buyNum;
        week_buyNum = week_already_buy.TryGetValue((int)info.index, out week_buyNum) ? week_buyNum : 0;
        int day_buyNum;
        day_buyNum = daily_already_buy.TryGetValue((int)info.index, out day_buyNum) ? day_buyNum : 0;

        int inventroy = 0;//商品剩余购买库存

        if (info.vip_limit_num == 1)
        {
            // VIPNUM holds "level,count" pairs joined by '|'. For "0,2|3,5" at VIP 3 with 1 bought
            // today, the result is 5 - 1 = 4. Parsing throws on non-numeric text or on a pair
            // without a comma.
            string[] vipInfo = (info.VIPNUM == string.Empty) ? null : info.VIPNUM.Split('|');
            if (vipInfo != null && vipInfo.Length > 0)
            {
                string[][] infos = new string[vipInfo.Length][];
                for (int i = 0; i < vipInfo.Length; i++)
                {
                    infos[i] = vipInfo[i].Split(',');
                }

                if (infos.Length > 0)
                {
                    for (int i = 0; i < infos.Length; i++)
                    {
                        if (RoleManager.getInstance().GetVipLV() == uint.Parse(infos[i][0]))
                        {
                            inventroy = int.Parse(infos[i][1]) - day_buyNum;
                            return inventroy;
                        }
                    }
                }
            }
        }                     
        else
        {
            if (info.num_limit != 0)
            {
                inventroy = (int)(info.num_limit - totalNum);
                return inventroy;
            }
            else if (info.week_num_limit != 0)
            {
                inventroy = (int)(info.week_num_limit - week_buyNum);
                return inventroy;
            }
            else if (info.daily_num_limit != 0)
            {
                inventroy = (int)(info.daily_num_limit - day_buyNum);
                return inventroy;
            }
        }

        return 999;     //可购买无限制的物品则默认为999
    }

    /// <summary>
    /// Linear scan. A miss returns a new entry with index 0 and zeroed limits, so
    /// GetInventoryByShopGoodsIndex gives 999 for it.
    /// </summary>
    public GC_SEND_SHOP_ITEM GetShopItemServerInfoByItemIndex(uint itemIndex)
    {
        foreach (GC_SEND_SHOP_ITEM shopCityItemInfo in shopCityServerInfoList)
        {
            if (shopCityItemInfo.index == itemIndex)
            {
                return shopCityItemInfo;
            }
        }

        GC_SEND_SHOP_ITEM nonGoodsInfo = new GC_SEND_SHOP_ITEM();
        nonGoodsInfo.index = 0;
        return nonGoodsInfo;
    }  

    //玩家商城物品信息列表请求
    public void RequestShopCityItemsInfo()
    {        
        // No payload. The reply arrives through OnGetShopCityItemsInfo.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_SEND_SHOP_ITEM_P, null);
    }

    //商城物品信息列表
    public void OnGetShopCityItemsInfo(byte[] buffer)
    {
        int index =0;
        // Packet layout: a ushort item count and a byte end flag, then per item 52 bytes of fixed
        // fields and a 300-byte VIPNUM text. Two items therefore take 3 + 2 × 352 = 707 bytes.
        ushort shopCtiItemCount = System.BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);

        byte isEnd = buffer[index];
        index += sizeof(byte);

        for (int i = 0; i < shopCtiItemCount; i++)
        {//24+300
            GC_SEND_SHOP_ITEM shopCityServerInfo = new GC_SEND_SHOP_ITEM();
            shopCityServerInfo.index = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.item_id = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.item_type = System.BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            shopCityServerInfo.currency_type = System.BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            shopCityServerInfo.original_price = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.actual_price = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.num_limit = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.daily_num_limit = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.week_num_limit = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.time_limit = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.limit_start_time = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.conditions_type = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.conditions_value = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            shopCityServerInfo.vip_limit_num = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);

            // The whole 300-byte field is decoded as UTF-8, padding included. The text passed
            // through RemoveZero is what gets stored.
            byte[] str = new byte[300];
            Buffer.BlockCopy(buffer, index, str, 0, 300);
            string strvipnum = Encoding.UTF8.GetString(str);

            shopCityServerInfo.VIPNUM = PublicFunction.GetInstance().RemoveZero(strvipnum);
            
            shopCityServerInfoList.Add(shopCityServerInfo);

            // The offset moves past the text field only after it has been copied.
            index += 300;
        }

        // Only an end flag of 1 marks the list complete. Earlier packets just append items.
        if (isEnd == 1)
        {
            isGetShopCityInfo = true;
        }
    }

    //玩家商城物品购买信息请求
    public void RequestShopCityAlreadyBuyInfo()
    {       
        // No payload. The reply arrives through OnGetShopCityAlreadyBuyInfo.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P, null); 
    }
   
    //商城已购买物品信息列表
    private void OnGetShopCityAlreadyBuyInfo(byte[] buffer)
    {
        // Layout: an 8-byte team guid, then three 256-byte texts in the order daily, total,
        // weekly. Each text is "index,count" pairs joined by '|'. For example, "101,2|105,1"
        // becomes {101:2, 105:1}.
        int index = 0;

        shopAlreadyBuyInfo = new GC_Get_Shop_Data();
        shopAlreadyBuyInfo.team_guid = System.BitConverter.ToUInt64(buffer, index);
        index += sizeof(ulong);
        byte[] str = new byte[256];
        Buffer.BlockCopy(buffer, index, str, 0, 256);
        string curados = Encoding.UTF8.GetString(str);
        shopAlreadyBuyInfo.daily_item = PublicFunction.GetInstance().RemoveZero(curados);
        daily_already_buy = new Dictionary<int, int>();
        if (shopAlreadyBuyInfo.daily_item.Length > 0)
        {
            string[] curbf = PublicFunction.GetInstance().GetSplitStr(shopAlreadyBuyInfo.daily_item, '|');
            int len = curbf.Length;
            // Skips an empty first piece. A repeated index makes Add throw.
            if (len > 0 && curbf[0] != string.Empty)
            {
                for (int i = 0; i < len; i++)
                {
                    string[] info = PublicFunction.GetInstance().GetSplitStr(curbf[i], ',');
                    daily_already_buy.Add(int.Parse(info[0]), int.Parse(info[1]));
                }
            }
        }
        index += 256;

        str = new byte[256];
        Buffer.BlockCopy(buffer, index, str, 0, 256);
        curados = Encoding.UTF8.GetString(str);
        shopAlreadyBuyInfo.total_item = PublicFunction.GetInstance().RemoveZero(curados);
        total_already_buy = new Dictionary<int, int>();
        if (shopAlreadyBuyInfo.total_item.Length > 0)
        {
            string[] curbf = PublicFunction.GetInstance().GetSplitStr(shopAlreadyBuyInfo.total_item, '|');
            int len = curbf.Length;
            if (len > 0 && curbf[0] != string.Empty)
            {
                for (int i = 0; i < len; i++)
                {
                    string[] info = PublicFunction.GetInstance().GetSplitStr(curbf[i], ',');
                    total_already_buy.Add(int.Parse(info[0]), int.Parse(info[1]));
                }
            }
        }
        index += 256;

        str = new byte[256];
        Buffer.BlockCopy(buffer, index, str, 0, 256);
        shopAlreadyBuyInfo.week_item = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(str));
        week_already_buy = new Dictionary<int, int>();
        if (shopAlreadyBuyInfo.week_item.Length > 0)
        {
            string[] curbf = PublicFunction.GetInstance().GetSplitStr(shopAlreadyBuyInfo.week_item, '|');
            int len = curbf.Length;
            if (len > 0 && curbf[0] != string.Empty)
            {
                for (int i = 0; i < len; i++)
                {
                    string[] info = PublicFunction.GetInstance().GetSplitStr(curbf[i], ',');
                    week_already_buy.Add(int.Parse(info[0]), int.Parse(info[1]));
                }
            }
        }
        index += 256;

        isGetShopCityAlreadyBuyInfo = true;
    }

    //购买物品请求
    public void RequestBuyShopCityItem(uint shopItemId, uint buyNum)
    {
        // An 8-byte payload: the shop item index, then the quantity.
        byte[] buff = new byte[2 * sizeof(uint)];
        int index = 0;

        BitConverter.GetBytes(shopItemId).CopyTo(buff, index);
        index += sizeof(uint);
        BitConverter.GetBytes(buyNum).CopyTo(buff, index);
        index += sizeof(uint);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BUY_SHOP_ITEM_P, buff);
    }

    //购买物品返回结果    
    private void OnBuyShopCityItem(byte[] buffer)
    {
        // Layout: a 4-byte error code, followed by the bought item id only when the code is 0.
        int index = 0;

        errorNum = System.BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);

        if (errorNum == 0)
        {
            itemIdBuy = System.BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);                        
            Debug.Log("购买成功");
        }
        else
        {
            Debug.Log("购买失败，错误编号为:" + errorNum);
        }

        // Set after both outcomes, so anything polling this flag must check errorNum as well.
        isGetBuyShopItemMsg = true;
    }    
}
