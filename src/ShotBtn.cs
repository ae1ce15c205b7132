/*
 * Reports the shoot button on physics steps, using PveMgr's ball flag to choose between shot, shot
 * feint and jump.
 */
using UnityEngine;

public class ShotBtn :UIBase
{
	
	private bool IsBtnDown;
	private bool IsBtnUp;
	private bool bIsShotBtnHoldingBall;

	private static ShotBtn _instance = null;

	public static ShotBtn GetInstance
	{
		get
		{
			if(_instance == null)
			{

			}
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
			//当前角色处于持球状态
			if(PveMgr.GetInstance().PveHoldBall)
			{
				//持球时的蓄力时间为0.5秒
				if(Time.fixedTime - ftime > 0.5f)
				{
					// A hold longer than 0.5 seconds gives a shot: pressed at fixedTime 10.0, it
					// fires on the first step after 10.5.
					SetBtnDown(BTNNAME.eshotbtn);
					IsBtnDown = false;
					ftime = 0.0f;
				}
				else if(IsBtnUp)
				{
					// A release within 0.5 seconds gives a feint; while the button is still held
					// and under 0.5, nothing is set, so the previous value stays.
					SetBtnDown(BTNNAME.eshotfeintbtn);
					IsBtnDown = false;
				}
			}
			else
			{
				SetBtnDown(BTNNAME.ejumpbtn);
				IsBtnDown = false;
			}
		} else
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
			
		} else 
		{
			IsBtnUp = true;
		}
	}
	
}
