/*
 * Singleton of shared shot-training state: flags set by the ball and role scripts, stage and
 * difficulty settings, goal counters, and the reward request and reply. SendGetRewardInfo posts
 * the result to the server, and OnGetReward stores the reply and then sets isOnGetReward for
 * callers that poll it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class ShotTrainingManager 
{
	public bool isBasketBallLeavedHand;
	public bool isShotFinished;

	// Manage mark
	public int firstStageNum = 5;
	public int secondStageNum = 8;
	public float firstSpeedTime = 1.5f;
	public float secondSpeedTime = 0.75f;

	public int goalFlag;      //0 是初始，1 是进球，2 是未进球
	public int goledCount;    //进球数目
	public bool isSecondStage;  
	public bool isLowerDifficulty; //是否降低难度

	//成功领奖相关
	public List<PromptGoodsInfoStruct> goodsList;
	public bool isOnGetReward;
	public uint OnGetRewardErrorId;

	private static ShotTrainingManager _instance = null;
	
	#region SingerTon
	public static ShotTrainingManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ShotTrainingManager();
		}
		
		return _instance;
	}
	
	public static void DisposeInstance()
	{
		_instance = null;
	}
	#endregion

	public ShotTrainingManager()
	{
		goodsList = new List<PromptGoodsInfoStruct>();
	}
	
	public void SendGetRewardInfo(uint ballNum, byte bSuccess, byte bChangeFlag)
	{
		// The payload is six bytes: the ball count as a 4-byte uint in BitConverter's platform
		// byte order, then the success byte and the change-flag byte.
		byte[] sendBuff = new byte[sizeof(uint) + sizeof(byte) * 2];
		int offset = 0;

		BitConverter.GetBytes(ballNum).CopyTo(sendBuff, offset);
		offset += sizeof(uint);
		sendBuff[offset] = bSuccess;
		offset += sizeof(byte);
		sendBuff[offset] = bChangeFlag;
		offset += sizeof(byte);

		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_SHOT_GAME_GET_REWARD_P, sendBuff);
		Debug.Log("发送请求获取投篮特训奖励的消息");
	}

	public void OnGetReward(byte[] buffer)
	{
		int offset = 0;

		OnGetRewardErrorId = BitConverter.ToUInt32(buffer, offset);
		offset += sizeof(uint);
		// Only a zero error code is followed by item data: a uint id, then two single bytes.
		if(OnGetRewardErrorId == 0)
		{
			//物品ID
			uint itemId = BitConverter.ToUInt32(buffer, offset);
			offset += sizeof(uint);
			byte itemGender = buffer[offset];
			offset += sizeof(byte);
			byte itemCount = buffer[offset];
			offset += sizeof(byte);
		}

		// Set whether the request succeeded or failed; callers read OnGetRewardErrorId to tell
		// which.
		isOnGetReward = true;
	}
}
