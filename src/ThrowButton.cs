/*
 * Records the press time and the press and release flags like the other buttons, but its
 * FixedUpdate is empty, so it sets no button value.
 */
using UnityEngine;

public class ThrowButton : UIBase
{
	public Transform role;
	private bool IsBtnDown;
	private bool IsBtnUp;

	// Use this for initialization
	void Start () 
	{
		ftime = 0.0f;
	}
	
	void FixedUpdate () 
	{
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
