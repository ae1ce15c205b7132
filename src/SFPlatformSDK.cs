/*
 * Wraps Java methods on the current Android activity, calling them by name, and exposes public
 * methods that receive login, logout and block-layer results as strings or plain values. Login
 * state lives in session, which SetLoginInfo fills and the logout callbacks clear; isUserLoginIn
 * reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Asset;

public class SFPlatformSDK : MonoBehaviour
{
	private AndroidJavaObject jo;
    private LoginDataManager _loginDataManager;

    //用户输入帐号密码之后直接登录游戏，返回用户的uid，nickname，session
    private string nikeName;
    private string userUID;
    private string session;

    void Awake()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        _loginDataManager = LoginDataManager.getInstance();
    }
	/// <summary>
	/// Clears the block-layer flag before starting the SDK login so SetBlockLayer("1") can open the
	/// layer again.
	/// </summary>
	public void ToLoginSDK()
	{
        _loginDataManager.bBlocklayerIsVisiable = false;
		jo.Call ("ToLoginSDK");
	}
	//进游进服上报角色
	public void ToEnterGame(string roleName,int roleLevel, int serverID)
	{
		jo.Call ("ToEnterGame", roleName, roleLevel, serverID);
	}
    //设置黑罩层  1：打开  0：关闭
    public void SetBlockLayer(string state)
    {
        // Only "0" and "1" act and any other string is ignored; opening is skipped while the flag
        // is already set.
        switch (state)
        {
            case "0":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
                _loginDataManager.bBlocklayerIsVisiable = false;
                break;
            case "1":
                if (!_loginDataManager.bBlocklayerIsVisiable)
                {
                    _loginDataManager.bBlocklayerIsVisiable = true;
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(GameObject.Find("UI Root").transform, UnityHelp.GetTipsStringById(136), 1f, 100);
                }
                break;
        }
    }


    IEnumerator WaitOpenBlockLayer()
    {
        SetBlockLayer("1");
        yield return null;
    }

	//sdk登录方式
	public void SetLoginInfo(string message)
	{
        // A non-empty message needs at least three '|'-separated parts: "nick|42|abc" gives name
        // nick, uid 42 and session abc, and fewer parts throw inside the Finished handler. The
        // block layer opens first, and the fields and the login packet follow when the task
        // finishes.
        if (message != string.Empty)
        {
            Task tk = new Task(WaitOpenBlockLayer(), true);
            tk.Finished += delegate(bool manual)
            {
                string[] strArr = message.Split('|');
                nikeName = strArr[0];
                userUID = strArr[1];
                session = strArr[2];
                Debug.Log("自动请求验证用户信息：NikeName = " + nikeName + "  Uid = " + userUID);

                _loginDataManager.s_AccountName = nikeName;
                _loginDataManager.s_Account = userUID;
                _loginDataManager.s_Password = session;
                _loginDataManager.SendLogPacket(_loginDataManager.s_Account, _loginDataManager.s_Password, "", GameObject.Find("_SceneManager").GetComponent<DataManager>().GetChannelTag());
            };

        }
    }

	public void ToPay(string orderNum, string cpUserInfo , string goodsId ,string goodsName, int gold, int payAmount, int roleLv, string roleName, string roleUID, string serverID)
	{
		jo.Call ("ToPay", orderNum, cpUserInfo, goodsId, goodsName, gold, payAmount, roleLv, roleName, roleUID, serverID );
	}
	
	public bool isUserLoginIn()
	{
		// Logged in means session holds a non-empty value; it starts null and the logout callbacks
		// set it to empty.
		if (session != null && session != string.Empty)
		{
			return true;
		}
		return false;
	}

    //游戏退出，参数 1：游戏结束，0：只是注销
	public void ToLogoutSDK(int bExitGame, string roleName, int roleLevel)
	{
        jo.Call("ToLogoutSDK", bExitGame, roleName, roleLevel);
	}

    public void CallbackLogoutSDK()
    {
        session = string.Empty;
    }

    public void CallbackLogoutSDKAndExitGame()
    {
        session = string.Empty;

        // Kills the process at once, so nothing after this line runs.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
