/*
 * Reports one button value per press on physics steps: qte while PveMgr says the ball is held,
 * defense otherwise, and enotbtndown on each step with no pending press.
 */
using UnityEngine;

public class Qtebtn : UIBase 
{
	
	private bool IsBtnDown;
	private bool IsBtnUp;

	private static Qtebtn _instance = null;

	public static Qtebtn GetInstance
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
			if(PveMgr.GetInstance().PveHoldBall)
			{
				SetBtnDown(BTNNAME.eqtebtn);
				// Clearing the flag makes the next step report enotbtndown, so the reported value
				// lasts one fixed step.
				IsBtnDown = false;
				ftime = 0.0f;
			}
			else
			{
				SetBtnDown(BTNNAME.edeffencebtn);
				IsBtnDown = false;
			}
		}else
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
