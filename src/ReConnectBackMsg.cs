/// <summary>
/// Message tags of the reconnect prompts (ReConnectServerUI.PromptBoxResponse). The client only
/// compares them with each other, so they are numbered from 1.
/// </summary>
public enum ReConnectBackMsg
{
	CHOICE_MSG = 1,				//询问是否重连
	CONNECT_FAIL = 2,			//重连失败
	CHOICE_LOGIN_GS_DIS = 3		//登录游戏服务器断开
}
