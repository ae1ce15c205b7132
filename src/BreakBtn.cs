/*
 * Turns a UI press into a command that lasts one physics step. OnPress only sets a flag. The next
 * FixedUpdate then picks break or steal from PveMgr's hold-ball state and clears the flag, so
 * later steps report no button.
 */
using UnityEngine;

/// <summary>
/// 突破/抢断按钮：持球时按下为突破，不持球时为抢断；按下的结果只保留一个物理帧，由 OperControl 读取。
/// </summary>
public class BreakBtn : UIBase 
{
	private bool IsBtnDown;
	private bool IsBtnUp;

	private static BreakBtn _instance = null;

	public static BreakBtn GetInstance
	{
		get
		{
			return _instance;
		}
	}

	// Use this for initialization
	void Start () 
	{
		_instance = this;
	}
	
	void FixedUpdate () 
	{
		if (IsBtnDown) 
		{
			if(PveMgr.GetInstance().PveHoldBall)
			{
				SetBtnDown(BTNNAME.ebreakbtn);
			}
			else
			{
				SetBtnDown(BTNNAME.estealbtn);
			}
			IsBtnDown = false;
			ftime = 0.0f;
		}
		else
		{
			SetBtnDown(BTNNAME.enotbtndown);
		}
	}

	void OnPress(bool isPressed)
	{
		if (isPressed) 
		{
			IsBtnDown = true;
			IsBtnUp = false;
			ftime = Time.fixedTime;
		} 
		else 
		{
			IsBtnUp = true;
		}
	}
}
