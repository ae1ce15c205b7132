/*
 * Exposes a static instance accessor and static events for a move vector and a movement end;
 * OperControl reads this instance's reported button value every frame.
 */
using UnityEngine;

public class JoystickBtn : UIBase 
{
	//Joystick
	private static JoystickBtn _instance = null;

	public static JoystickBtn GetInstance
	{
		get
		{
			if(_instance == null)
			{

			}
			return _instance;
		}
	}
	
	private bool bIsbtnUp;

	//委托代理
	public delegate void JoystickToRole ( Vector2 move ); 
	public static event JoystickToRole On_JoystickToRole;

	public delegate void JoystickEnd ( );
	public static event JoystickEnd On_JoystickEnd;


}
