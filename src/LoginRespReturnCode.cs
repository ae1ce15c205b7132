/// <summary>
/// Lists login results; Success is zero, so a default value reads as success.
/// </summary>
public enum LoginRespReturnCode
{
	Success,
	Fail,
	User_Not_Exit,
	Password_Error,
	Wait
}
