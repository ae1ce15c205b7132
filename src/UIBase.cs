/*
 * Shared state for press buttons: ftime holds the press time used for hold checks, and the value
 * stored by SetBtnDown is what OperControl reads through GetBtnDown.
 */
using UnityEngine;

public class UIBase : MonoBehaviour 
{

	protected CONTROLSTATE _state;
	protected float ftime;

	//id 上一次btndown
	public float GetOnPressTime()
	{
		return ftime;
	}
	public void SetOnPressTime(float fTime)
	{
		ftime = fTime;
	}

	public void SetControlState(CONTROLSTATE cstate)
	{
		_state = cstate;
	}

	private BTNNAME BtnTypeDown;
	public BTNNAME GetBtnDown()
	{
		return BtnTypeDown;
	}
	public void SetBtnDown(BTNNAME btndown)
	{
		BtnTypeDown = btndown;
	}
}
