/*
 * Turns button input into player states every frame. Update combines the values the four button
 * singletons last reported using bitwise OR, then raises On_PveRoleState with the matching
 * PVEROLESTATE. Qtebtn and ShotBtn set their values in FixedUpdate and clear them on the next
 * physics step, so their presses reach this class only if an Update runs in between. Each action
 * gives the same state with or without the joystick, and the joystick alone gives run.
 */
using UnityEngine;

public class OperControl : MonoBehaviour 
{
	/// <summary>
	/// 委托 根据按钮点击判断玩家此时的状态
	/// </summary>
	/// <param name="state">State.</param>
	public delegate void PveRoleState ( PVEROLESTATE state ); 
	/// <summary>
	/// Static event that receives the chosen state; with no subscriber, each case only logs that no
	/// listener is registered.
	/// </summary>
	public static event PveRoleState On_PveRoleState;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//控制状态
		BTNNAME btnDown = JoystickBtn.GetInstance.GetBtnDown() | 
			BreakBtn.GetInstance.GetBtnDown() |
			ShotBtn.GetInstance.GetBtnDown() |
			Qtebtn.GetInstance.GetBtnDown();

		// The combined value and the single-button value map to the same state, e.g.
		// ejoystickandshotbtn and eshotbtn both raise epverolestate_shot.
		switch(btnDown)
		{
		case BTNNAME.ejoystickandbreakbtn:
		case BTNNAME.ebreakbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_break);
				Debug.Log("启用突破状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;

		case BTNNAME.ejoystickandstealbtn:
		case BTNNAME.estealbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_steal);
				Debug.Log("启用抢断状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickandqtebtn:
		case BTNNAME.eqtebtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_qte);
				Debug.Log("启用QTE状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickanddeffencebtn:
		case BTNNAME.edeffencebtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_deffence);
				Debug.Log("启用防守状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickandshotbtn:
		case BTNNAME.eshotbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_shot);
				Debug.Log("启用投篮状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickandshotfeintbtn:
		case BTNNAME.eshotfeintbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_shotfake);
				Debug.Log("投篮假动作状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickandjumpbtn:
		case BTNNAME.ejumpbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_jump);
				Debug.Log("启用跳跃状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		case BTNNAME.ejoystickbtn:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_run);
				Debug.Log("启用角色移动状态");
			}
			else
			{
				Debug.Log("当前未注册监听事件");
			}
			break;
		// emaxbtn raises nothing, so listeners keep whatever state they last received.
		case BTNNAME.emaxbtn:
			break;
		// Any value not listed falls here and raises stand, and unlike the other cases it logs
		// nothing when no listener exists.
		default:
			if(On_PveRoleState != null)
			{
				On_PveRoleState(PVEROLESTATE.epverolestate_stand);
				
			}
			break;
		}



	}
}
