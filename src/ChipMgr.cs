/*
 * Keeps the client's fragment holdings in two lists, one for player fragments and one for
 * equipment fragments, filled from server packets. OnRecvScrapInfo rebuilds both lists from a full
 * snapshot. The add and delete messages patch single entries, which they find by group GUID.
 * SendComScrapPack sends a compound request and remembers the GUID it sent, and OnComScrap later
 * stores the server's error code and a success flag in public fields. GetScrapBaseInfo joins a
 * held entry with its row from the fragment compound table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class ChipMgr
{
    /// <summary>
    /// GUID of the fragment group in the last compound request. SendComScrapPack sets it before the
    /// packet is built.
    /// </summary>
    public long iCompoundScrapGuid;
    /// <summary>
    /// OnComScrap sets this to true when the reply's error code is 0. Nothing in this class sets it
    /// back to false, so it stays true until outside code clears it.
    /// </summary>
    public bool bCompoundSuccess;
    /// <summary>
    /// Error code from the last compound reply. Only 0 sets the success flag.
    /// </summary>
    public int errorID;
    /// <summary>
    /// Holds entries whose type byte equals SCRAPTYPE_PLAYER. GetAthleteScrapList returns this same
    /// list object, so any change made through it lands here.
    /// </summary>
    private List<GC_SCRAP_LIST> _AthleteScrapList;
    private List<GC_SCRAP_LIST> _EquipScrapList;

    /// <summary>
    /// The constructor is private, so instances come only from GetInstance. It also stores itself
    /// as the singleton.
    /// </summary>
    private ChipMgr()
    {
        _AthleteScrapList = new List<GC_SCRAP_LIST>();
        _EquipScrapList = new List<GC_SCRAP_LIST>();
        _instance = this;
    }

    private static ChipMgr _instance = null;
    /// <summary>
    /// Creates the single instance on the first call. The null check has no locking around it.
    /// </summary>
    public static ChipMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChipMgr();
        }

        return _instance;
    }


    //收到碎片信息
    public void OnRecvScrapInfo(byte[] buff)
    {
        int index = 0;

        // Packet layout is a 4-byte count followed by that many 15-byte records: 1-byte type,
        // 8-byte GUID, 4-byte ID and 2-byte count, in the machine byte order BitConverter uses.
        // For example, a count of 2 needs 4 + 2 × 15 = 34 bytes.
        int iScrapNum = BitConverter.ToInt32(buff, index); //装备碎片数量
        Debug.Log("碎片 num = " + iScrapNum);

        index += sizeof(Int32);    //这个是结构体中字节对齐的原因
        // The list replaces the previous one, so a count of 0 or less leaves both lists empty.
        _AthleteScrapList.Clear();
        _EquipScrapList.Clear();

        if (iScrapNum <= 0)
        {
            return;
        }

        // Each pass moves index forward by exactly 15 bytes. If the buffer is shorter than the
        // count implies, a read throws partway through and the lists are left partly filled.
        for (int i = 0; i < iScrapNum; i++)
        {
            GC_SCRAP_LIST stScrap;
            stScrap = new GC_SCRAP_LIST();

            stScrap.bType = buff[index];  //碎片组类型 1：球员 2：装备
            index += sizeof(byte);

            stScrap.iScrapGuid = BitConverter.ToInt64(buff, index);  //碎片组GUID
            index += sizeof(Int64);

            stScrap.iScrapID = BitConverter.ToInt32(buff, index);  //碎片ID
            index += sizeof(Int32);    //这个是结构体中字节对齐的原因

            stScrap.iScrapNum = BitConverter.ToInt16(buff, index); //碎片数量
            index += sizeof(Int16);

            // Only SCRAPTYPE_PLAYER goes to the athlete list. Any other type byte, including
            // unknown values, lands in the equipment list.
            if (stScrap.bType == (byte)SCRAPTYPE.SCRAPTYPE_PLAYER)
            {
                _AthleteScrapList.Add(stScrap);
            }
            else
            {
                _EquipScrapList.Add(stScrap);
            }
        }
    }

    //碎片增加删除都需要服务器操作成功才会有消息返回
    public void OnAddScrapInfo(byte[] buff)
    {
        // Reads one 15-byte record with no count prefix, in the same field order as a snapshot
        // record, and merges it by GUID through AddScrapInfo.
        int index = 0;

        GC_SCRAP_LIST stScrap;
        stScrap = new GC_SCRAP_LIST();

        stScrap.bType = buff[index];  //碎片组类型 1：球员 2：装备
        index += sizeof(byte);

        stScrap.iScrapGuid = BitConverter.ToInt64(buff, index);  //碎片组GUID
        index += sizeof(Int64);

        stScrap.iScrapID = BitConverter.ToInt32(buff, index);  //碎片ID
        index += sizeof(Int32);    //这个是结构体中字节对齐的原因

        stScrap.iScrapNum = BitConverter.ToInt16(buff, index); //碎片数量
        index += sizeof(Int16);

        AddScrapInfo(stScrap);
    }


    public void OnDelScrapInfo(byte[] buff)
    {
        // Reads the same 15-byte record as OnAddScrapInfo, and the count decides the action. A
        // count of 0 or less removes the group by GUID; a count of 3, for example, overwrites the
        // held entry with the new values.
        int index = 0;

        GC_SCRAP_LIST stScrap;
        stScrap = new GC_SCRAP_LIST();

        stScrap.bType = buff[index];  //碎片组类型 1：球员 2：装备
        index += sizeof(byte);

        stScrap.iScrapGuid = BitConverter.ToInt64(buff, index);  //碎片组GUID
        index += sizeof(Int64);

        stScrap.iScrapID = BitConverter.ToInt32(buff, index);  //碎片ID
        index += sizeof(Int32);    //这个是结构体中字节对齐的原因

        stScrap.iScrapNum = BitConverter.ToInt16(buff, index); //碎片数量
        index += sizeof(Int16);

        if (stScrap.iScrapNum <= 0)
        {
            DeleteScrapInfo(stScrap);
        }
        else
        {
            // UpdateScrapInfo only replaces existing entries, so a positive count for a GUID that
            // is not held changes nothing.
            UpdateScrapInfo(stScrap);
        }
    }

    //发送碎片合成请求
    public void SendComScrapPack(SCRAPTYPE scrapType, long scrapGuid)
    {
        // Stored before the packet is built, so the group that was requested can still be read
        // after the reply arrives.
        iCompoundScrapGuid = scrapGuid;
        NetBitStream protoBufBitStream = new NetBitStream();

        byte[] bytes = new byte[1024];
        bytes.Initialize();

        // Header: a fixed 32-bit value at offset 0, a 16-bit length at offset 4 that is filled in
        // below, then the 16-bit message ID at offset 6.
        BitConverter.GetBytes(0x12345678).CopyTo(bytes, 0);
        int currentBufferLength = 0;

        currentBufferLength += sizeof(Int32) + sizeof(Int16);

        BitConverter.GetBytes((ushort)MSG_ID.MSG_ID_FRAGMENT_COMPOUND_REQ).CopyTo(bytes, currentBufferLength);
        currentBufferLength += sizeof(Int16);

        //碎片类型
        BitConverter.GetBytes((Int16)(byte)scrapType).CopyTo(bytes, currentBufferLength);
        // The type is written as two bytes, but the offset advances by one. The GUID written next
        // at offset 9 overwrites the second byte, so the type takes one byte in the packet.
        currentBufferLength += sizeof(byte);

        //碎片GUID
        BitConverter.GetBytes(scrapGuid).CopyTo(bytes, currentBufferLength);
        currentBufferLength += sizeof(Int64);

        // With these fixed fields the total is 4 + 2 + 2 + 1 + 8 = 17 bytes. The length field at
        // offset 4 therefore receives 13, the count of every byte after the first four.
        if (currentBufferLength >= 4)
        {
            BitConverter.GetBytes((ushort)(currentBufferLength - 4)).CopyTo(bytes, 4);
        }
        else
        {
            return;
        }

        // The stream receives the whole 1024-byte array together with BodyLength 13.
        protoBufBitStream.BYTES = bytes;
        protoBufBitStream.BodyLength = currentBufferLength - 4;

        NetWorkManager.GetInstance().SendToGameServer(protoBufBitStream);
        Debug.Log("发送合成碎片的消息包至服务器");
    }

    //收到碎片合成回应
    public void OnComScrap(byte[] buff)
    {
        int index = 0;

        // Reply layout: 4-byte error code, 1-byte type, 8-byte target GUID, 4-byte target ID.
        errorID = BitConverter.ToInt32(buff, index);
        index += sizeof(Int32);

        byte bType = buff[index];
        index += sizeof(byte);

        Int64 iCompoundTargetGUID = BitConverter.ToInt64(buff, index);
        index += sizeof(Int64);

        Int32 iCompoundTargetID = BitConverter.ToInt32(buff, index);
        index += sizeof(Int32);

        // Only success touches the flag. A nonzero error leaves bCompoundSuccess at its earlier
        // value, so errorID is the field that shows a failure.
        if (errorID == 0)
        {
            bCompoundSuccess = true;
        }
    }

    public List<GC_SCRAP_LIST> GetAthleteScrapList()
    {
        return _AthleteScrapList;
    }

    /// <summary>
    /// Linear search by fragment ID that returns the first match. On a miss it returns a newly
    /// constructed GC_SCRAP_LIST; callers spot the miss by comparing its iScrapID with the ID they
    /// asked for.
    /// </summary>
    public GC_SCRAP_LIST GetAthleteScrapInfo(int iScrapID)
    {
        foreach (GC_SCRAP_LIST data in _AthleteScrapList)
        {
            if (data.iScrapID == iScrapID)
            {
                return data;
            }
        }
        return new GC_SCRAP_LIST();
    }

    /// <summary>
    /// Same search as GetAthleteScrapInfo, over the equipment list.
    /// </summary>
    public GC_SCRAP_LIST GetEquipScrapInfo(int iScrapID)
    {
        foreach (GC_SCRAP_LIST data in _EquipScrapList)
        {
            if (data.iScrapID == iScrapID)
            {
                return data;
            }
        }
        return new GC_SCRAP_LIST();
    }

    public List<GC_SCRAP_LIST> GetEquipScrapList()
    {
        return _EquipScrapList;
    }

    /// <summary>
    /// Upsert keyed by GUID: the first entry with the same GUID is replaced and the method returns,
    /// otherwise the record is appended. Types other than player and equipment fall through the
    /// switch and are ignored, unlike OnRecvScrapInfo, which files them under equipment.
    /// </summary>
    public void AddScrapInfo(GC_SCRAP_LIST scrapInfo)
    {
        switch ((SCRAPTYPE)scrapInfo.bType)
        {
            case SCRAPTYPE.SCRAPTYPE_PLAYER:
                for (int i = 0; i < _AthleteScrapList.Count; i++)
                {
                    if (_AthleteScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _AthleteScrapList[i] = scrapInfo;
                        return;
                    }
                }

                _AthleteScrapList.Add(scrapInfo);
                break;

            case SCRAPTYPE.SCRAPTYPE_EQUIP:
                for (int i = 0; i < _EquipScrapList.Count; i++)
                {
                    if (_EquipScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _EquipScrapList[i] = scrapInfo;
                        return;
                    }
                }

                _EquipScrapList.Add(scrapInfo);
                break;
        }

    }

    /// <summary>
    /// Removes the first entry in the matching list that has the same GUID. An unknown type, or a
    /// GUID that is not held, changes nothing.
    /// </summary>
    public void DeleteScrapInfo(GC_SCRAP_LIST scrapInfo)
    {
        switch ((SCRAPTYPE)scrapInfo.bType)
        {
            case SCRAPTYPE.SCRAPTYPE_PLAYER:
                for (int i = 0; i < _AthleteScrapList.Count; i++)
                {
                    if (_AthleteScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _AthleteScrapList.Remove(_AthleteScrapList[i]);
                        return;
                    }
                }
                break;

            case SCRAPTYPE.SCRAPTYPE_EQUIP:
                for (int i = 0; i < _EquipScrapList.Count; i++)
                {
                    if (_EquipScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _EquipScrapList.Remove(_EquipScrapList[i]);
                        return;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The loop does not stop at the first hit, so every entry with a matching GUID is replaced. It
    /// never appends, so a GUID that is not held is ignored.
    /// </summary>
    public void UpdateScrapInfo(GC_SCRAP_LIST scrapInfo)
    {
        switch ((SCRAPTYPE)scrapInfo.bType)
        {
            case SCRAPTYPE.SCRAPTYPE_PLAYER:
                for (int i = 0; i < _AthleteScrapList.Count; i++)
                {
                    if (_AthleteScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _AthleteScrapList[i] = scrapInfo;
                    }
                }
                break;

            case SCRAPTYPE.SCRAPTYPE_EQUIP:
                for (int i = 0; i < _EquipScrapList.Count; i++)
                {
                    if (_EquipScrapList[i].iScrapGuid == scrapInfo.iScrapGuid)
                    {
                        _EquipScrapList[i] = scrapInfo;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Joins the held entry for this fragment ID with its compound-table row. The result keeps its
    /// default contents in these cases: the type is null, unknown, EQUIP_TYPE or PLAYER_TYPE; the
    /// fragment is not held; or the table row's fragment_id differs from the requested ID.
    /// </summary>
    public CHIP_INFO GetScrapBaseInfo(SCRAPTYPE scraptype, int iScrapID)    //基础信息
    {
        CHIP_INFO spInfo;
        spInfo = new CHIP_INFO();

        switch ((int)scraptype)
        {
            case (int)SCRAPTYPE.SCRAPTYPE_NULL:
                Debug.Log("碎片类型不能为空");
                break;

            case (int)SCRAPTYPE.SCRAPTYPE_PLAYER:
                GC_SCRAP_LIST dataAthlete = GetAthleteScrapInfo(iScrapID);
                if (dataAthlete.iScrapID != iScrapID)
                {
                    Debug.Log("查找球员碎片失败！！！！");
                    return spInfo;
                }

                FragmentCompoundInfo fTableAthleteinfo = StandardDataScript.GetInstance().GetFragmentCompoundInfo(iScrapID);
                // The table row is used only when its fragment_id matches the requested ID, which
                // is how a missing row is recognised.
                if ((Int64)fTableAthleteinfo.fragment_id != iScrapID)
                {
                    Debug.Log("查找球员碎片基础信息表失败！！！！");
                    return spInfo;
                }

                spInfo.bType = dataAthlete.bType;
                spInfo.iScrapID = dataAthlete.iScrapID;
                spInfo.iScrapGuid = dataAthlete.iScrapGuid;
                spInfo.iScrapNum = dataAthlete.iScrapNum;
                spInfo.fragment_id = fTableAthleteinfo.fragment_id;
                spInfo.compound_target_id = fTableAthleteinfo.compound_target_id;
                spInfo.consume_gold = fTableAthleteinfo.consume_gold;
                spInfo.consume_fragment = fTableAthleteinfo.consume_fragment;
                return spInfo;

            // Same join as the player case, reading the equipment list instead.
            case (int)SCRAPTYPE.SCRAPTYPE_EQUIP:
                GC_SCRAP_LIST dataEquip = GetEquipScrapInfo(iScrapID);
                if (dataEquip.iScrapID != iScrapID)
                {
                    Debug.Log("查找球员碎片失败！！！！");
                    return spInfo;
                }

                FragmentCompoundInfo fTableEquipinfo = StandardDataScript.GetInstance().GetFragmentCompoundInfo(iScrapID);
                if ((Int64)fTableEquipinfo.fragment_id != iScrapID)
                {
                    Debug.Log("查找球员碎片基础信息表失败！！！！");
                    return spInfo;
                }

                spInfo.bType = dataEquip.bType;
                spInfo.iScrapID = dataEquip.iScrapID;
                spInfo.iScrapGuid = dataEquip.iScrapGuid;
                spInfo.iScrapNum = dataEquip.iScrapNum;
                spInfo.fragment_id = fTableEquipinfo.fragment_id;
                spInfo.compound_target_id = fTableEquipinfo.compound_target_id;
                spInfo.consume_gold = fTableEquipinfo.consume_gold;
                spInfo.consume_fragment = fTableEquipinfo.consume_fragment;
                return spInfo;

            case (int)SCRAPTYPE.EQUIP_TYPE:
                break;

            case (int)SCRAPTYPE.PLAYER_TYPE:
                break;

            default:
                Debug.Log("需要指定碎片类型！！！！！");
                break;

        }
        return spInfo;
    }
}
