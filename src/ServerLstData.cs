/*
 * Parses the account server's server-list reply into one shared list of game server records, finds
 * a record by server id, and stores each account's last login server in PlayerPrefs.
 * OnGetServerList fills serverinfo, serverNum and bGetServerListData together. Before the first
 * reply the list is empty, so lookups by id find nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 游戏服务器列表, filled from the account server's server-list reply.
/// </summary>
public class ServerLstData
{
    private static ServerLstData _instance = null;

    public List<Server_List_Info> serverinfo = new List<Server_List_Info>();   // 服务器列表
    public int serverNum = 0;                   // 服务器数量
    public bool bGetServerListData = false;     // 是否已收到服务器列表

    public const int SERVER_NAME_LENGTH = 32;
    public const int SERVER_IP_LENGTH = 16;
    /// <summary>
    /// One record's fixed size, 4+4+32+16+2+4+4+4+4+1+4+4 = 83. It must match the reads in
    /// OnGetServerList, because the loop uses it to stop before a partial record.
    /// </summary>
    public const int SERVER_RECORD_LENGTH = 4 + 4 + SERVER_NAME_LENGTH + SERVER_IP_LENGTH + 2 + 4 + 4 + 4 + 4 + 1 + 4 + 4; // 83

    public static ServerLstData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ServerLstData();
        }
        return _instance;
    }

    /// <summary>
    /// GC_GET_SERVER_LIST_RESP 消息体 (little-endian):
    ///   int32 count
    ///   count × 83 bytes:
    ///     uint32 gsID, uint32 gsLogicID,
    ///     byte[32] gsName (UTF-8, NUL-padded), byte[16] gsIp (ASCII/UTF-8, NUL-padded),
    ///     uint16 gsListenPort, uint32 gsOpenTime, uint32 gsMaintenanceStart,
    ///     uint32 gsMaintenanceEnd, uint32 characterNum, byte isLastOnline,
    ///     uint32 status (1 流畅 2 正常 3 火爆), uint32 configType
    /// Records past the end of the body are not read. The list replaces the previous one.
    /// </summary>
    public void OnGetServerList(byte[] buffer)
    {
        List<Server_List_Info> list = new List<Server_List_Info>();
        // A null body or one shorter than the 4-byte count still ends with an empty list and
        // bGetServerListData set to true.
        if (buffer != null && buffer.Length >= 4)
        {
            int count = BitConverter.ToInt32(buffer, 0);
            int index = 4;
            // Reading stops at the count or when fewer than 83 bytes remain. For example, a count
            // of 3 in a 180-byte body (4 + 2×83 + 10) yields 2 records. A count of zero or less
            // yields none.
            for (int i = 0; i < count && index + SERVER_RECORD_LENGTH <= buffer.Length; i++)
            {
                Server_List_Info info = new Server_List_Info();
                info.gsID = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.gsLogicID = BitConverter.ToUInt32(buffer, index);
                index += 4;
                // The padded name and IP are copied raw; their string forms are set from these
                // buffers once the whole record has been read.
                info.gsName = new byte[SERVER_NAME_LENGTH];
                Buffer.BlockCopy(buffer, index, info.gsName, 0, SERVER_NAME_LENGTH);
                index += SERVER_NAME_LENGTH;
                info.gsIp = new byte[SERVER_IP_LENGTH];
                Buffer.BlockCopy(buffer, index, info.gsIp, 0, SERVER_IP_LENGTH);
                index += SERVER_IP_LENGTH;
                info.gsListenPort = BitConverter.ToUInt16(buffer, index);
                index += 2;
                info.gsOpenTime = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.gsMaintenanceStart = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.gsMaintenanceEnd = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.characterNum = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.isLastOnline = buffer[index];
                index += 1;
                info.status = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.configType = BitConverter.ToUInt32(buffer, index);
                index += 4;
                // Name and IP are decoded as UTF-8 from the fixed 32- and 16-byte fields, then
                // passed through RemoveZero.
                info.Name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(info.gsName));
                info.IP = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(info.gsIp));
                list.Add(info);
            }
        }
        // The new list replaces the old one. serverNum counts the records actually read, which can
        // be fewer than the count field.
        serverinfo = list;
        serverNum = list.Count;
        bGetServerListData = true;
        Debug.Log("收到服务器列表, 服务器数量 = " + serverNum);
    }

    /// <summary>按服务器ID取服务器信息; 没有时返回gsID为0的空信息</summary>
    public Server_List_Info GetServerListInfoByID(int id)
    {
        for (int i = 0; i < serverinfo.Count; i++)
        {
            if (serverinfo[i].gsID == (uint)id)
            {
                return serverinfo[i];
            }
        }
        return new Server_List_Info();
    }

    /// <summary>记录本帐号上次登录的服务器 (PlayerPrefs "帐号ID" + "serverName")</summary>
    public void SetLastLoginServerId(uint id)
    {
        // The key is the account id followed by "serverName". The uint id is stored as an int, so
        // ids above int.MaxValue are stored as negative numbers.
        PlayerPrefs.SetInt(AccountInfo.GetInstance().AccountID.ToString() + "serverName", (int)id);
    }
}
