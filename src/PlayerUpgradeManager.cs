/*
 * Keeps the client's list of training positions in a single shared instance and builds the network
 * requests for training, upgrading and fast completion. The constructor registers four reply
 * handlers on NetWorkManager, and these handlers parse the server's byte buffers into this object.
 * OnGetAllPlayerTraning rebuilds m_TrainingInfo; the other handlers fill one GC_ object each. Each
 * request puts its response code field into WAIT, and the matching reply overwrites the field with
 * the server's error number. UI code can therefore watch these fields to learn the outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PlayerUpgradeManager
{    
	/// <summary>
	/// Only OnGetAllPlayerTraning fills this list, always with five entries. The lookups by pos and
	/// by player id search it in order.
	/// </summary>
	public List<PlayerTrainingInfo> m_TrainingInfo;
	public GC_Player_Training m_GC_PlayerTrain;
	public GC_Player_LVUP m_GC_PlayerLVUP;
	public GC_LVUP_Diamond m_GC_LVUP_Diamond;
	public byte m_chooseBtnPos;
	public bool bGetAllPlayerTraning;

    /// <summary>
    /// These fields start at LOGIN_ERROR until the first request of each kind is sent.
    /// </summary>
    public ERESPONSCODE m_getGCPlayTrain = ERESPONSCODE.LOGIN_ERROR;   
    public ERESPONSCODE m_getGCPlayRapidTrain = ERESPONSCODE.LOGIN_ERROR;
    public ERESPONSCODE m_getGCUpgrade = ERESPONSCODE.LOGIN_ERROR;

    public PosID m_currentChoosePlayer;
	
    private NetWorkManager m_netManager;
    
    //选择训练,命令训练时记录当前没有上场的队员ID
    public List<ulong> SelectPlayerNotTrainIdList;
    
	public PlayerUpgradeManager ()
	{		
        m_netManager = NetWorkManager.GetInstance();
        // Assigning the delegates replaces any previous handlers, so replies go to the instance
        // constructed most recently.
        m_netManager.OnGetLVUPDiamond = new NetWorkManager.GC_LVUP_DIAMOND_EVENT(OnGetLVUPDiamond);
        m_netManager.OnGetPlayerLVUp = new NetWorkManager.GC_PLAYER_LVUP_EVENT(OnGetPlayerLVUp);
        m_netManager.OnGetPlayerTraning = new NetWorkManager.GC_GET_PLAYER_TRAINING_EVENT(OnGetPlayerTraning);
        m_netManager.OnGetAllPlayerTraning = new NetWorkManager.GC_GET_ALL_PLAYER_TRAINING_EVENT(OnGetAllPlayerTraning);
        
        // 初始化当前选中队员为没有ID的队员
        m_currentChoosePlayer.id = 0;
        m_currentChoosePlayer.pos = 1;
        
        m_TrainingInfo = new List<PlayerTrainingInfo>();
        
        SelectPlayerNotTrainIdList = new List<ulong>();        
	}


	private static PlayerUpgradeManager _instance = null;	
	/// <summary>
	/// The instance is created lazily. After DisposeInstance, the next call builds a new one and
	/// registers its handlers again.
	/// </summary>
	public static PlayerUpgradeManager GetInstance ()
	{
		if (_instance == null)
		{
			_instance = new PlayerUpgradeManager();	
		}
		
	    return _instance;
	}
	
	public static void DisposeInstance()
	{
		_instance = null;
	}
	
	
	public void SetChoosePlayer(PosID posId)
	{
		m_currentChoosePlayer = posId;
		
		// When no entry has this pos, a fresh default comes back. UpdatePlayerTrainingInfo then
		// finds no match and returns false, so nothing is stored, although m_currentChoosePlayer
		// is still set.
		PlayerTrainingInfo info = GetTrainingPosInfoByPos(posId.pos);
		info.TrainingPlayerID = posId.id;
		UpdatePlayerTrainingInfo(posId.pos, info);
	}
	
	public PosID GetChoosePlayer()
	{
		return m_currentChoosePlayer;
	}
	
	public PlayerTrainingInfo GetTrainingPosInfoByPos(int Pos)
	{
		foreach (PlayerTrainingInfo info in m_TrainingInfo)
		{
			if (info.pos == Pos)
			{
				return info;
			}
		}
		// A miss returns a new default object rather than null, so callers always receive an
		// instance.
		return new PlayerTrainingInfo();
	}
	
	public bool IsPlayerTrainingByPlayerID(ulong playerid)
	{
		foreach (PlayerTrainingInfo info in m_TrainingInfo)
		{
			if (info.TrainingPlayerID == playerid)
				return true;
		}
		
		return false;
	}
	
	public PlayerTrainingInfo GetTrainingInfoByPlayerID(ulong playerid)
	{
		foreach (PlayerTrainingInfo info in m_TrainingInfo)
		{
			if (info.TrainingPlayerID == playerid)
			{
				return info;
			}
		}
		return new PlayerTrainingInfo();
	}
	
	//---------------------------------------------------------------
	//返回: 是否找到并更新了该位置
	//int pos:
	//PlayerTrainingInfo PlayerTraining ;
	//-----------------------------------------------------------------	
	public bool UpdatePlayerTrainingInfo(int pos, PlayerTrainingInfo PlayerTraining)
	{				
		// Only the first entry with a matching pos is replaced.
		for (int i = 0; i < m_TrainingInfo.Count; i++) 
		{
			if (pos == m_TrainingInfo[i].pos)
			{
				m_TrainingInfo[i] = PlayerTraining ;
				Debug.Log("Pos " + PlayerTraining.pos + "  playerid" + PlayerTraining.TrainingPlayerID);
				return true;
			}			
		}
		
		return false;
	}	
		
	//---------------------------------------------------------------
	//根据输出获取当前时间
	//-----------------------------------------------------------------
	public int ComputeTrainingTime(short playerquality , uint lv , uint TrainingStartTime)
	{
		uint TotalTime = 0;
		uint LeftTime= 0 ;
		
		// The level is cut to a byte, so 256 becomes 0 when it is passed to the upgrade table.
		byte lv_byte = (byte)lv;
		
		StandardDataScript.GetInstance().getUpgradeInfo((byte)playerquality , lv_byte , ref TotalTime , ref LeftTime);
		
		// The remaining time is start plus total minus now. For example, a start of 1000, a total
		// of 600 and a current time of 1300 leave 300.
		return (int)( TrainingStartTime + TotalTime - RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup)) ;
	}

	//---------------------------------------------------------------
	//获取所有需要培养的信息 ，测试OK
	//---------------------------------------------------------------
	public void SendGetAllPlayerTrainInfoPack()
	{
		// Every packet uses the same layout: a fixed 4-byte value at bytes 0–3, the body length at
		// bytes 4–5, the message number at bytes 6–7, then the payload and a trailing zero byte.
		NetBitStream bitstream = new NetBitStream();
		byte[] b = new byte[1024];
		b.Initialize();
		BitConverter.GetBytes(305419896).CopyTo(b, 0);
		int iLength = 0;
		// Bytes 4–5 are skipped here and filled in once the final length is known.
		iLength += 6;
		BitConverter.GetBytes((ushort)208).CopyTo(b, iLength);
		iLength += 2;
		
		b[iLength] = 0;
		iLength++;
		
		if (iLength < 4)
		{
			return;
		}
		// The body length excludes the first four bytes. Here iLength is 9, so the length written
		// is 5.
		BitConverter.GetBytes((ushort)(iLength - 4)).CopyTo(b, 4);
		
		bitstream.BYTES = b;
		bitstream.BodyLength = iLength - 4;
		m_netManager.SendToGameServer (bitstream);
		
		Debug.Log("SendGetAllPlayerTrainInfoPack");
	}
	private void OnGetAllPlayerTraning(byte[] buffer)
	{
		m_TrainingInfo.Clear();
		int index = 0 ;
		int count = 5;
		
		// The reply always holds five records of 14 bytes each (pos 1, status 1, player id 8, time
		// 4). The buffer must therefore be at least 70 bytes.
		for (int i = 0 ;i < count ; i ++)
		{
			PlayerTrainingInfo info;
			info = new PlayerTrainingInfo();
			
			info.pos = buffer[index];
			index ++;
			
			info.PosStatus = buffer[index];
			index ++;
			
			info.TrainingPlayerID = BitConverter.ToUInt64(buffer, index);
			index += 8;
			
			info.TrainingTime = BitConverter.ToUInt32(buffer, index);
			index += 4;
			
			m_TrainingInfo.Add(info);
		}
		
		bGetAllPlayerTraning = true;
	}	
	
	//---------------------------------------------------------------
	//选择开始训练Pos的球员 
	//---------------------------------------------------------------
	public void SendPlayerTrainPack(byte pos , ulong playerId)
	{
        // WAIT is set before the packet goes out.
        m_getGCPlayTrain = ERESPONSCODE.WAIT;
		
		NetBitStream bitstream = new NetBitStream();
		byte[] b = new byte[1024];
		b.Initialize();
		BitConverter.GetBytes(305419896).CopyTo(b, 0);
		int iLength = 0;
		iLength += 6;
		BitConverter.GetBytes((ushort)212).CopyTo(b, iLength);
		iLength += 2;
		
		b[iLength] = pos;
		iLength ++;
			
		BitConverter.GetBytes(playerId).CopyTo(b, iLength);
		iLength += 8;

		// The total packet is 6 + 2 + 1 + 8 + 1 = 18 bytes, so the body length is 14.
		b[iLength] = 0 ;
		iLength ++;
		
		if (iLength < 4)
		{
			return;
		}
		BitConverter.GetBytes((ushort)(iLength - 4)).CopyTo(b, 4);
		
		bitstream.BYTES = b;
		bitstream.BodyLength = iLength - 4;
		m_netManager.SendToGameServer (bitstream);
		
		Debug.Log("SendPlayerTrainPack");
	}
	
	/// <summary>
	/// The reply layout is error 4, pos 1, player id 8 and time 4 bytes. The response code is
	/// written last, so the other fields are filled by the time it leaves WAIT.
	/// </summary>
	private void OnGetPlayerTraning(byte[] buffer)
	{
		int index = 0;
		
		m_GC_PlayerTrain = new GC_Player_Training();
		
		m_GC_PlayerTrain.ErrorNo = BitConverter.ToUInt32(buffer, index);
		index += 4;
		
		m_GC_PlayerTrain.pos = buffer[index];
		index++;
				
		m_GC_PlayerTrain.TrainingPlayerID = BitConverter.ToUInt64(buffer, index);
		index += 8;
			
		m_GC_PlayerTrain.TrainingTime = BitConverter.ToUInt32(buffer, index);
		
        m_getGCPlayTrain = (ERESPONSCODE)m_GC_PlayerTrain.ErrorNo;
	}

	//---------------------------------------------------------------
	//选择升级的队员
	//---------------------------------------------------------------
	public void SendPlayerUpgradePack(ulong playerId, byte train_type = 0)
	{				
		NetBitStream bitstream = new NetBitStream();
		byte[] b = new byte[1024];
		b.Initialize();
		BitConverter.GetBytes(305419896).CopyTo(b, 0);
		int iLength = 0;
		iLength += 6;
		BitConverter.GetBytes((ushort)216).CopyTo(b, iLength);
		iLength += 2;
		
		// train_type defaults to 0. It comes before the player id, unlike pos in
		// SendPlayerTrainPack, which also precedes the id.
		b[iLength] = train_type;
		iLength ++;
		
		BitConverter.GetBytes(playerId).CopyTo(b, iLength);
		iLength += 8;
		
		b[iLength] = 0 ;
		iLength ++;
		
		if (iLength < 4)
		{
			return;
		}
		BitConverter.GetBytes((ushort)(iLength - 4)).CopyTo(b, 4);
		
		bitstream.BYTES = b;
		bitstream.BodyLength = iLength - 4;
		m_netManager.SendToGameServer (bitstream);
		
        // Here WAIT is set after the send call, so m_getGCUpgrade still holds its previous value
        // while SendToGameServer runs.
        m_getGCUpgrade = ERESPONSCODE.WAIT;
		Debug.Log("SendPlayerUpgradePack");
	}
		
	private void OnGetPlayerLVUp(byte[] buffer)
	{
		m_GC_PlayerLVUP = new GC_Player_LVUP();
		int index = 0;
		
		m_GC_PlayerLVUP.ErrorNo = BitConverter.ToUInt32(buffer, index);
		index += 4;
		
		m_GC_PlayerLVUP.PlayerID = BitConverter.ToUInt64(buffer, index);
		index += 8;
		
		m_GC_PlayerLVUP.PlayerLV = BitConverter.ToInt16(buffer , index);

        // The reply holds error 4, player id 8 and level 2 bytes. The error number becomes the new
        // upgrade response code.
        m_getGCUpgrade = (ERESPONSCODE)m_GC_PlayerLVUP.ErrorNo;
	}
	
	//---------------------------------------------------------------
	// 快速完成训练 ,
	//---------------------------------------------------------------
	public void SendFastUpgradePack(ulong playerId, byte pos)
	{
		NetBitStream bitstream = new NetBitStream();
		byte[] b = new byte[1024];
		b.Initialize();
		BitConverter.GetBytes(305419896).CopyTo(b, 0);
		int iLength = 0;
		iLength += 6;
		BitConverter.GetBytes((ushort)220).CopyTo(b, iLength);
		iLength += 2;
		
		// The player id comes before pos here, the reverse of the order in SendPlayerTrainPack.
		BitConverter.GetBytes(playerId).CopyTo(b, iLength);
		iLength += 8;
		
		b[iLength] = pos;
		iLength ++;
        BitConverter.GetBytes((RoleManager.getInstance().GetTeamPlayerByID(playerId).isAccelarateCardUse) ? 1 : 0).CopyTo(b, iLength);
		iLength ++;		
		if (iLength < 4)
		{
			return;
		}
		BitConverter.GetBytes((ushort)(iLength - 4)).CopyTo(b, 4);
		
		bitstream.BYTES = b;
		bitstream.BodyLength = iLength - 4;
		m_netManager.SendToGameServer (bitstream);
		
        // The fast-completion code is reset to WAIT after the packet is handed to the network
        // manager.
        m_getGCPlayRapidTrain = ERESPONSCODE.WAIT;
		Debug.Log("SendFastUpgradePack");
	}
	
	//---------------------------------------------------------------
	//加速训练
	//---------------------------------------------------------------
	private void OnGetLVUPDiamond(byte[] buffer)
	{
		m_GC_LVUP_Diamond = new GC_LVUP_Diamond();
		
		int index = 0;
		
		m_GC_LVUP_Diamond.ErrorNo = BitConverter.ToUInt32(buffer, index);
		index += 4;
		
		m_GC_LVUP_Diamond.PlayerID = BitConverter.ToUInt64(buffer, index);
		index += 8;
		
		m_GC_LVUP_Diamond.pos = buffer[index];
		index++;
				
		m_GC_LVUP_Diamond.PlayeLV = BitConverter.ToInt16(buffer, index);
		
        // The reply holds error 4, player id 8, pos 1 and level 2 bytes. The fast-completion
        // response code is updated last.
        m_getGCPlayRapidTrain = (ERESPONSCODE)m_GC_LVUP_Diamond.ErrorNo;
	}
}
