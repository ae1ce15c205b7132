/// <summary>
/// Buttons of the match controls. Each button script reports one value and OperControl ORs the four
/// together, so the buttons are separate bits and each "joystick and" value is the joystick bit
/// plus that button. enotbtndown (0) is no button.
/// </summary>
public enum BTNNAME
{
	enotbtndown = 0,
	ejoystickbtn = 0x0001,
	ebreakbtn = 0x0002,
	estealbtn = 0x0004,
	eqtebtn = 0x0008,
	edeffencebtn = 0x0010,
	eshotbtn = 0x0020,
	eshotfeintbtn = 0x0040,
	ejumpbtn = 0x0080,
	ejoystickandbreakbtn = ejoystickbtn | ebreakbtn,
	ejoystickandstealbtn = ejoystickbtn | estealbtn,
	ejoystickandqtebtn = ejoystickbtn | eqtebtn,
	ejoystickanddeffencebtn = ejoystickbtn | edeffencebtn,
	ejoystickandshotbtn = ejoystickbtn | eshotbtn,
	ejoystickandshotfeintbtn = ejoystickbtn | eshotfeintbtn,
	ejoystickandjumpbtn = ejoystickbtn | ejumpbtn,
	emaxbtn = 0x0100
}
