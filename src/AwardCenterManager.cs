/*
 * Holds the player's pending rewards and the result of the last claim. The constructor hooks three
 * network callbacks. The initial push replaces the whole list, and a single-reward push drops any
 * entry with the same award_id and appends the new one. The claim reply records errorNo, moves the
 * claimed reward's goods into receivedGoodsList and sets isReceivedMsg. SendReceiveReward only
 * writes the request; a UI later polls isReceivedMsg, clears it and reads the result. Every change
 * to the list also raises the main window's icon-refresh flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 奖励中心数据管理类：保存服务器发来的待领取奖励，领取后从列表中移除。
/// 回复处理只设置数据和标志，由 AwardCenterUI 在 Update 中轮询。
/// </summary>
public class AwardCenterManager
{
    /// <summary>
    /// 一条待领取的奖励
    /// </summary>
    public class AwardInfo
    {
        public uint award_id;       //奖励唯一ID
        public string title;        //奖励来源说明
        public uint send_time;      //发放时间（秒）
        /// <summary>
        /// Filled by ReadAwardInfo in wire order; it stays empty for a reward that carries no
        /// goods.
        /// </summary>
        public List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
    }

    /// <summary>
    /// Fixed byte width of the title field on the wire. All of these bytes are copied before
    /// decoding.
    /// </summary>
    private const int TITLE_LEN = 64;

    private static AwardCenterManager _instance = null;

    public List<AwardInfo> awardInfoList = new List<AwardInfo>();

    /// <summary>
    /// Set by OnReceiveReward on every claim reply, success or failure; whoever reads it resets it
    /// to false.
    /// </summary>
    public bool isReceivedMsg = false;   //领取返回
    /// <summary>
    /// Zero means the last claim succeeded; any other value is the error code from the reply.
    /// </summary>
    public uint errorNo = 0;
    public List<PromptGoodsInfoStruct> receivedGoodsList = new List<PromptGoodsInfoStruct>();

    public AwardCenterManager()
    {
        NetWorkManager netManager = NetWorkManager.GetInstance();
        netManager.OnGetInitAwardCenterInfo = OnGetInitAwardCenterInfo;
        netManager.OnGetAwardCenterInfo = OnGetAwardCenterInfo;
        netManager.OnReceiveReward = OnReceiveReward;
    }

    public static AwardCenterManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AwardCenterManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// 断线重连时清空数据，服务器会重新推送初始信息
    /// </summary>
    public void Reset()
    {
        awardInfoList.Clear();
        receivedGoodsList.Clear();
        isReceivedMsg = false;
        errorNo = 0;
    }

    /// <summary>
    /// GC_INIT_REWARD_CENTER_INFO_P：count int32，然后 count 条奖励（见 ReadAwardInfo）。替换整个列表。
    /// </summary>
    private void OnGetInitAwardCenterInfo(byte[] buffer)
    {
        int position = 0;
        int count = BitConverter.ToInt32(buffer, position);
        position += sizeof(int);
        // The list is built fresh and assigned at the end, so the previous contents are replaced,
        // not merged. With count 0 the list becomes empty.
        List<AwardInfo> list = new List<AwardInfo>();
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadAwardInfo(buffer, ref position));
        }
        awardInfoList = list;
        MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
    }

    /// <summary>
    /// GC_REWARD_CENTER_INFO_P：一条新奖励（见 ReadAwardInfo），加入列表。
    /// </summary>
    private void OnGetAwardCenterInfo(byte[] buffer)
    {
        int position = 0;
        AwardInfo info = ReadAwardInfo(buffer, ref position);
        // Removing first keeps award_id unique in the list when the server resends a reward that
        // is already held.
        RemoveAward(info.award_id);
        awardInfoList.Add(info);
        MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
    }

    /// <summary>
    /// 一条奖励：award_id u32, title 64字节UTF-8（NUL补齐）, send_time u32, goods_count int32,
    /// 然后每个物品 goods_type u32, goods_id u32, goods_num u32。
    /// </summary>
    private AwardInfo ReadAwardInfo(byte[] buffer, ref int position)
    {
        AwardInfo info = new AwardInfo();
        info.award_id = BitConverter.ToUInt32(buffer, position);
        position += sizeof(uint);
        byte[] titleBytes = new byte[TITLE_LEN];
        // Always copies the full 64 bytes, whatever the title's length. The decoded string still
        // contains the NUL padding and goes through RemoveZero.
        System.Buffer.BlockCopy(buffer, position, titleBytes, 0, TITLE_LEN);
        info.title = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(titleBytes));
        // Position advances by the fixed width, not by the decoded length, so the next field stays
        // aligned.
        position += TITLE_LEN;
        info.send_time = BitConverter.ToUInt32(buffer, position);
        position += sizeof(uint);
        int goodsCount = BitConverter.ToInt32(buffer, position);
        position += sizeof(int);
        // Each goods entry is 12 bytes, so one reward takes 4 + 64 + 4 + 4 + 12 × goods_count
        // bytes. With 2 goods that is 100 bytes, and position is left at the start of the next
        // reward.
        for (int i = 0; i < goodsCount; i++)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = (int)BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            goods.goods_id = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            goods.goods_num = (int)BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            info.goodsList.Add(goods);
        }
        return info;
    }

    /// <summary>
    /// 领取奖励 CG_GET_REWARD_P：award_id u32
    /// </summary>
    public void SendReceiveReward(uint awardId)
    {
        // The request body is just the 4-byte award ID.
        byte[] buffer = new byte[4];
        BitConverter.GetBytes(awardId).CopyTo(buffer, 0);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_REWARD_P, buffer);
    }

    /// <summary>
    /// GC_GET_REWARD_P：error u32, award_id u32。成功时把该奖励的物品放进 receivedGoodsList 并从列表移除。
    /// </summary>
    private void OnReceiveReward(byte[] buffer)
    {
        int position = 0;
        errorNo = BitConverter.ToUInt32(buffer, position);
        position += sizeof(uint);
        // A new list is assigned on every reply. A failed claim therefore leaves it empty, and
        // readers never see goods from an earlier claim.
        receivedGoodsList = new List<PromptGoodsInfoStruct>();
        if (errorNo == 0)
        {
            uint awardId = BitConverter.ToUInt32(buffer, position);
            AwardInfo info = GetAwardInfoById(awardId);
            // An ID that is not in the local list still counts as success, but no goods are
            // reported for it.
            if (info != null)
            {
                receivedGoodsList.AddRange(info.goodsList);
                RemoveAward(awardId);
            }
            MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
        }
        // Set last, after errorNo and receivedGoodsList are written, so a poller that sees the
        // flag finds both ready.
        isReceivedMsg = true;
    }

    /// <summary>
    /// Linear search that returns the first matching entry, or null when none matches.
    /// </summary>
    public AwardInfo GetAwardInfoById(uint awardId)
    {
        for (int i = 0; i < awardInfoList.Count; i++)
        {
            if (awardInfoList[i].award_id == awardId)
                return awardInfoList[i];
        }
        return null;
    }

    private void RemoveAward(uint awardId)
    {
        awardInfoList.RemoveAll(a => a.award_id == awardId);
    }
}
