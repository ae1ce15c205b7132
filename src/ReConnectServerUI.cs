/*
 * Restores a lost connection to the servers. FixedUpdate adds time to the shared NetWorkManager
 * heartbeat and, once that passes 30 seconds or an immediate reconnect is flagged, drops both
 * connections and then either retries on its own or asks the player. In the login scene a retry
 * only reconnects the global server. Elsewhere it reconnects the game server and sends a login
 * packet, and the three handlers registered in Awake carry the flow through account login, game
 * server confirmation and the role list check. The handlers mostly record results in flags that
 * FixedUpdate acts on in a later frame. That is where NetWorkManager's reconnect flags are reset
 * and the block layer is closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class ReConnectServerUI : UIRootControl
{
    private NetWorkManager _netWorkManager;
    private LoginDataManager _loginDataManager;
    private DataManager _dataManager;
    private bool b_ConnectedServer;
    private bool b_ReConnectCompleted;
    private bool b_ReConnectSucceed;
	private short LoginErrorNO;
	private bool isReturnLoginUI;
    private bool isLoginScene;
    private GameObject LoginMainUI;
    /// <summary>
    /// Limit in seconds for heartbeatTime. Once the accumulated time exceeds it, FixedUpdate starts
    /// a reconnect.
    /// </summary>
    private float outTime = 30f;//每30秒检查一次状态
    /// <summary>
    /// Written by the account login handler and read in FixedUpdate, which resets it to Wait so
    /// each result is handled only once.
    /// </summary>
    LoginRespReturnCode m_logReCode = LoginRespReturnCode.Wait;
    /// <summary>
    /// True means a reconnect runs silently. It turns false when a pass fails or the prompt is
    /// shown. After a successful pass that began with it false, a success note is shown and it goes
    /// back to true.
    /// </summary>
    private bool isAutoTryReConnect = true;

	private void Awake()
	{
	    _netWorkManager = NetWorkManager.GetInstance();
		_loginDataManager = LoginDataManager.getInstance();
		_netWorkManager.ReConnect_OnAccount_Login_Resp = ReConnectOnAccountLoginResp;	//重连登录验证
		_netWorkManager.ReConnect_OnAccount_Login_Gs_Resp = ReConnectLoginGameServerReMsg;//重连GS验证
		_netWorkManager.ReConnect_OnGetCharacter_List_Resp = ReConnectOnGetRoleInfo;//重连验证获取角色信息
        isLoginScene = Application.loadedLevelName == "Login";
	}

	private void Start()
	{
	    _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}

    private void FixedUpdate()
    {
        // Time only accumulates while no reconnect is active, so a running attempt cannot be
        // restarted by the timer.
        if (_netWorkManager.isReConnectActive == false)
        {
            _netWorkManager.heartbeatTime += Time.deltaTime;//网络是正常的，计时
        }

        // The trigger flag and timer are cleared first, so this block runs once per trigger rather
        // than every frame.
        if (_netWorkManager.isStartReConnectImmediately || _netWorkManager.heartbeatTime > outTime)
        {
            _netWorkManager.isStartReConnectImmediately = false;
            _netWorkManager.heartbeatTime = 0f;
            _netWorkManager.isReConnectActive = true;//断开连接，开始重连
            _netWorkManager.DisGameServerConnect();
            _netWorkManager.DisGlobalServerConnect();
            _netWorkManager.isReConnecting = true;//断线之后需要重连
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            if (isAutoTryReConnect)
            {
                ToReConnect();
            }
            else
            {
                ShowReConnectPrompt();
            }
        }
        // On a failed account login the server's error code is shown and then cleared.
        if ((m_logReCode == LoginRespReturnCode.Fail) == true)
        {
            m_logReCode = LoginRespReturnCode.Wait;
            {
                UnityHelp.ShowNoteUIByErrorID(this, LoginErrorNO, null);
				LoginErrorNO = 0;
            }
        }
        // A Success result also waits for bGetSeverFlag. Until that is true, m_logReCode stays
        // Success and is checked again next frame.
        if ((m_logReCode == LoginRespReturnCode.Success) == true && _loginDataManager.bGetSeverFlag == true)
        {
            m_logReCode = LoginRespReturnCode.Wait;
            if (isLoginScene)
            {
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
                _netWorkManager.canReupdateFunctionUI = true;
            }
            else
            {
                LoginGameServer();
            }
        }
        // Every path, whether success, failure or the player choosing to return to login, ends
        // here by setting b_ReConnectCompleted. That releases NetWorkManager's reconnect flags and
        // decides whether the next trigger retries automatically.
        if (b_ReConnectCompleted)
        {
            b_ReConnectCompleted = false;
            _netWorkManager.isReConnecting = false;
            _netWorkManager.isReConnectActive = false;
            if (b_ReConnectSucceed)
            {
                b_ReConnectSucceed = false;
                if (isAutoTryReConnect == false)
                {
                    UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(25004),transform,2);
                }
                isAutoTryReConnect = true;
            }
            else
            {
                isAutoTryReConnect = false;
            }
            // Cancels the 15-second prompt scheduled by ToReConnect so it cannot appear after the
            // pass has finished.
            CancelInvoke("ShowReConnectPrompt");
            Invoke("CloseBlocklayer", 1f);
            if (isReturnLoginUI)
            {
                isReturnLoginUI = false;
                _dataManager.ToLogout();
            }
            Debug.Log("断线重连流程完成!");
        }
    }

    /// <summary>
    /// CONNECT_FAIL and CHOICE_LOGIN_GS_DIS end the pass without marking success, so automatic
    /// retry is turned off for the next trigger.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == (short)ReConnectBackMsg.CHOICE_MSG)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                case PROMPTBOXTAG.CANCLE:
                    ReadyToLoginUI();
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    ToReConnect();
                    break;
            }
        }
        else if (msgTag == (short)ReConnectBackMsg.CONNECT_FAIL)
        {
            b_ReConnectCompleted = true;
        }
        else if (msgTag == (short)ReConnectBackMsg.CHOICE_LOGIN_GS_DIS)
        {
            b_ReConnectCompleted = true;
        }
    }

    private void ReadyToLoginUI()
    {
        Debug.Log("断线重连机制：返回登录场景主界面");
        isReturnLoginUI = true;
        b_ReConnectCompleted = true;
    }

    private void ToReConnect()
    {
        Debug.Log("断线重连机制：重新连接并登录服务器");
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, UnityHelp.GetTipsStringById(137));
        // If nothing completes the pass within 15 seconds, the player is asked whether to retry or
        // go back to the login screen.
        Invoke("ShowReConnectPrompt", 15);
        if (isLoginScene)
        {
            if (_netWorkManager.ConnectGlobalServer())
            {
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(25005),transform);
				isReturnLoginUI = true;
                // Completion is held back 3 seconds so the note stays visible. Because
                // isReturnLoginUI is set, FixedUpdate will then call ToLogout.
                _dataManager.DelayDoSomething(() => 
                    {
                        b_ReConnectCompleted = true;
                    },3);
            }
        }
        else
        {
            LoginGameServer();
        }
    }

    private void LoginGameServer()
    {
        // The address comes from PlayerPrefs, so it is whatever was last stored under these keys.
        String _strIp = PlayerPrefs.GetString("serverIp");
        int _iPort = PlayerPrefs.GetInt("serverPort");
        Debug.Log(_strIp + " " + _iPort + " " + _strIp.Length);
        b_ConnectedServer = _netWorkManager.ConnectGameServer(_strIp, _iPort);
        if (!b_ConnectedServer)
        {
            UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(25006));
            b_ReConnectCompleted = true;
        }
        else
        {
            // Once the game server connects, the global connection is dropped and the login packet
            // goes to the game server.
            NetWorkManager.GetInstance().DisGlobalServerConnect();//连接GameServer成功后，断开GlobalServer
            UnityHelp.ReSetReConnectData();
            _loginDataManager.sendLoginPacketToGameServer(true);
        }
    }

    private void CloseBlocklayer()
    {
        _dataManager.CloseBlocklayer();
    }

    private void ShowReConnectPrompt()
    {
        isAutoTryReConnect = false;
        UnityHelp.ShowPromptBoxByMsg(this, (int)ReConnectBackMsg.CHOICE_MSG, 
            UnityHelp.GetTipsStringById(25000), transform, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE
            , -1, -1, UnityHelp.GetTipsStringById(25001), 
            UnityHelp.GetTipsStringById(25002), UnityHelp.GetTipsStringById(25003));
    }

    /// <summary>
    /// Layout: a 4-byte error code, narrowed to short, then on success a 4-byte account ID at
    /// offset 4. A code of 0 means success.
    /// </summary>
    private void ReConnectOnAccountLoginResp(byte[] buffer)
    {
        int offset = 0;
		LoginErrorNO = (short)BitConverter.ToInt32(buffer, offset);
		offset = offset + 4;
		if (LoginErrorNO == 0)
		{
			uint accID = BitConverter.ToUInt32(buffer, 4);
			AccountInfo.GetInstance().AccountID = accID;
            m_logReCode = LoginRespReturnCode.Success;
            Debug.Log("断线重连账号密码验证成功！");
		}
		else
		{
            m_logReCode = LoginRespReturnCode.Fail;
            Debug.Log("断线重连账号密码验证失败！");
		}

    }

    private void ReConnectLoginGameServerReMsg(byte[] buffer)
    {
        // An empty response ends the pass as a failure. A first byte other than 1 changes nothing
        // here, so the pending 15-second prompt is what surfaces it.
        if (buffer.Length < 1)
        {
            b_ReConnectCompleted = true;
            return;
        }
        if (buffer[0] == 1)
        {
            Debug.Log("断线重连登录游戏服务器成功！");
            _loginDataManager.sendRolePack();
        }
    }

    private void ReConnectOnGetRoleInfo(byte[] _buffer)
    {
        //刷新角色的guid
        long characterGUID = AccountInfo.GetInstance().IRoleID;
        // Layout: a 4-byte role count, then 34 bytes per role (8-byte guid, 20-byte name, 4-byte
        // level, 2-byte VIP level). For example, with count 2 the entries start at offsets 4 and
        // 38, so the buffer needs at least 72 bytes.
        int count = BitConverter.ToInt32(_buffer, 0);
        if (count <= 0)
        {
            //连接服务器出错或者无角色
            b_ReConnectCompleted = true;
        }
        else if (count == 1)
        {
            // With one role, the guid at offset 4 must equal the role ID stored before the
            // disconnect. Otherwise the pass completes without success.
            long characterGuidInServer = BitConverter.ToInt64(_buffer, 4);
            //保证当前角色在服务器上
            if (characterGuidInServer == characterGUID)
            {
                Debug.Log("断线重连取得角色成功！");
                AccountInfo.GetInstance().IRoleID = characterGUID;
                RoleManager.getInstance().sendLoginPacketToServer();
                Debug.Log("发送登录服务器包完成");
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
                _netWorkManager.canReupdateFunctionUI = true;
            }
            else
            {
                b_ReConnectCompleted = true;
            }
        }
        else if (count > 1)
        {
			// Each entry is fully parsed to advance head, but only the guids are kept for the
			// membership check below.
			List<UInt64> characters = new List<UInt64>();
			int head = 4;
			for (int i = 0; i < count; ++i)
			{
				CharacterLoginStruct infoStruct;
				infoStruct = new CharacterLoginStruct();
				infoStruct.characterGuid = BitConverter.ToUInt64(_buffer, head);
				head = head + 8;
				byte[] getName = new byte[20];
				System.Buffer.BlockCopy(_buffer, head, getName, 0, 20);
				//角色名字，如果是Unicode英文就会在后面补多余的位
				infoStruct.name = System.Text.Encoding.UTF8.GetString(getName);
				head = head + 20;
				infoStruct.level = BitConverter.ToUInt32(_buffer, head);
				head = head + 4;
				infoStruct.vipLevel = BitConverter.ToUInt16(_buffer, head);
				head = head + 2;
                characters.Add(infoStruct.characterGuid);
            }
			//从角色列表拉出角色Guid
			if (characters.Contains((ulong)characterGUID))
			{
                Debug.Log("断线重连取得角色成功！");
                AccountInfo.GetInstance().IRoleID = characterGUID;
			    RoleManager.getInstance().sendLoginPacketToServer();
				Debug.Log("发送登录服务器包完成");
                b_ReConnectSucceed = true;
			    b_ReConnectCompleted = true;
			    _netWorkManager.canReupdateFunctionUI = true;
			}
			else
			{
                b_ReConnectCompleted = true;
			}
        }
    }
    

    void OnApplicationPause(bool isPause)
    {
        // On resume with both connections down, the flag makes the next FixedUpdate reconnect at
        // once instead of waiting for the 30-second timeout.
        if (isPause == false && _netWorkManager.GetGlobalConnectState() == false && _netWorkManager.GetServerConnectState() == false)
        {
            Debug.Log("程序从暂停状态返回后连接已经断开，立即重新连接");
            _netWorkManager.isStartReConnectImmediately = true;
        }
    }
}
