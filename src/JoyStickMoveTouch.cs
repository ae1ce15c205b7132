/*
 * Declares static events for a joystick move vector and its end, so listeners subscribe without
 * holding this component.
 */
using UnityEngine;

public class JoyStickMoveTouch : MonoBehaviour
{
	private bool bIsbtnUp;

	//委托代理
	public delegate void JoystickToPlayer ( Vector2 move ); 
	public static event JoystickToPlayer On_JoystickToPlayer;
	public delegate void JoystickToPlayerEnd ( );
	public static event JoystickToPlayerEnd On_JoystickToPlayerEnd;
}
