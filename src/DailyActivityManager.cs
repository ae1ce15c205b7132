/*
 * Singleton holding state for the daily activity screens: a flag that the page is shown, plus the
 * results of two server requests sent from here and written back by reply handlers, which set
 * polling flags when a reply arrives. Creating the instance registers the physical-info reply
 * handler with the network manager, so calling DisposeInstance and then GetInstance builds a fresh
 * instance and registers it again.
 */
using System;

public class DailyActivityManager 
{
	private static DailyActivityManager _instance = null;

	public bool bFinishShowedUi;
	
	public bool bReceivePhyTimeInfo;
	public uint receivePhyErrorID;

	public bool isReceivedMsg;      // 是否已经收到回复
	public bool isNaFengSuccess;    // 领取纳丰费用是否成功

	private NetWorkManager m_netManager;
#region SingerTon
	public static DailyActivityManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new DailyActivityManager();
		}
		
		return _instance;
	}
	
	public static void DisposeInstance()
	{
		_instance = null;
	}
#endregion
	public DailyActivityManager()
	{
		m_netManager = NetWorkManager.GetInstance();
		m_netManager.OnReceivePhyTimeInfo = OnReceivePhyTimeInfo;
	}

#region NetWork_CG
	public void SendReceivePhysicalInfo()
	{
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_RECEIVE_PHYSICAL_P, null);
	}
#endregion

#region NetWork_GC
	private void OnReceivePhyTimeInfo(byte [] buffer)
	{
		// The first four bytes are read as the error code; bReceivePhyTimeInfo then tells callers
		// that a reply has arrived.
		receivePhyErrorID = BitConverter.ToUInt32(buffer, 0);
	
		
		bReceivePhyTimeInfo = true;
	}



#endregion

	public void SendReceiveNaFengInfo()
	{
		byte[] buff = new byte[sizeof(byte) + sizeof(ushort)];
		int offset = 0;
		BitConverter.GetBytes((short)7).CopyTo(buff, offset);
		offset += sizeof(byte);
		BitConverter.GetBytes((ushort)0).CopyTo(buff, offset);
		
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, buff);
	}

	public void OnReceiveNaFengInfo(byte[] buffer)
	{
		// isReceivedMsg marks any reply; isNaFengSuccess is set to true only on a zero result and
		// is never cleared in this class.
		isReceivedMsg = true;
		int offset = 0;
		uint result = BitConverter.ToUInt32(buffer, offset);
		if (0 == result)
		{
			isNaFengSuccess = true;
		}
	}
}
