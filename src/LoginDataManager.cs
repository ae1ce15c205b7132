/*
 * Holds the login flow's shared state in a lazily created singleton and speaks the binary protocol
 * with the account and game servers. Send methods pack fields into byte arrays at fixed offsets or
 * behind 2-byte length prefixes and hand them to NetWorkManager. The constructor registers private
 * handlers that decode the replies and record the outcome in public flags and codes and in
 * AccountInfo, which other code polls. The expected order is account login, then game-server
 * login, whose success reply sends the role-list request, then role selection and character login.
 * Multi-byte values are read and written with BitConverter, so they use the machine's byte order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class LoginDataManager
{
    public ServerLstData pServerLst;

    /// <summary>
    /// Created on the first getInstance call. DisposeInstance clears it, so the next call builds a
    /// new manager and binds the network handlers to it.
    /// </summary>
    private static LoginDataManager _instance = null;
    public NetWorkManager msorket;
    private string loginGameServerMsg = string.Empty;
    /// <summary>
    /// The register and login reply handlers set these two codes; this class never sets them back
    /// to Wait.
    /// </summary>
    public RegisterReturnCode m_regRetrunCod = RegisterReturnCode.Wait;
    public LoginRespReturnCode m_logReCode = LoginRespReturnCode.Wait;

    /// <summary>
    /// Raw result of the register or login reply, read as a 4-byte int and cut to short; 0 means
    /// success.
    /// </summary>
    public short RigisterErrorNO;  
    public short LoginErrorNO;     

    /// <summary>
    /// Only some create-role result codes change this value; see OnCreateRoleInfoResp.
    /// </summary>
    public ResponsCode createRoleSuc = ResponsCode.WAIT;
    public short createRoleErrorId = 0;

    /// <summary>
    /// Set by getLoginGameServerReMsg: true when the reply's first byte is 1, false for any other
    /// nonempty reply.
    /// </summary>
    bool m_loginGameServerSuc = false;

    public enum RoleState
    {
        wait = 0,   //等待
        suc,        //成功取得角色
        fail,       //失败取得角色
    }

    public bool bGetSeverFlag = false;             // 是否请求服务区服务区列表成功标记
    public bool bSelectedServerItem = false;       // 是否选择服务器项成功标记
    public bool bLogoutSucceed = false;            // 注销帐号是否成功
    public bool bGetServerTime = false;             // 从CGGS_CHARACTER_LOGIN_INFO获取到服务器时间标记
    public uint m_ServerTime = 0;                   // 从CGGS_CHARACTER_LOGIN_INFO获取到服务器时间
    public bool bHotUpdating = false;               // 是否正在进行热更操作
    public bool bDownloadVersionFileFinished = false;   // 是否已下载球讯服务器的版本文件.

    public int SelectedRole = 0;                                                // 玩家选择的角色(0==左 1==右)
    public List<CharacterLoginStruct>  charactersList;                        // 获取角色列表
    public bool bHaveSeveralCharacters = false;                                // 设备上是否拥有多个角色
    public ulong roleGuidSelectedInSeveralCharactersUI = 0;                     // 从多个角色列表中选中的角色GUID
    public bool bBlocklayerIsVisiable = false;                                  // 网络层是否显示了等待界面

    public int SelectGameServerId = 0;  // 选中服务器ID
    /// <summary>
    /// Blocks a second SendLogPacket while one login request is pending; cleared by the login reply
    /// or by ReSetLoginTag.
    /// </summary>
    public bool isLogining = false;

    public bool isGetResRemotePath = false;
    public bool isGetServerVersionState = false;

    public bool bBattleVideoOver = false;

    public bool isReConnectState = false;

    /// <summary>
    /// Clears the pending-login guard so SendLogPacket can send again without a reply having
    /// arrived.
    /// </summary>
    public void ReSetLoginTag()
    {
        isLogining = false;
    }

    public string s_AccountName;
    public string s_Account;
    public string s_Password;
    public string s_PasswordConfirm;
    public LoginRespReturnCode moscketReLoginReturnCode = LoginRespReturnCode.Success;

    public RoleState m_getRole = RoleState.wait;    // 可发送与角色的交互消息标记

    bool isCreate = false;
    bool isSetAccount = false;
    bool isGetRole = false;

    public bool IsCreate
    {
        get
        {
            return isCreate;
        }
        set
        {
            isCreate = value;
        }
    }

    public bool IsSetAccount
    {
        get
        {
            return isSetAccount;
        }
        set
        {
            isSetAccount = value;
        }
    }

    public bool IsGetRole
    {
        get
        {
            return isGetRole;
        }
        set
        {
            isGetRole = value;
        }
    }


    

    /// <summary>
    /// Each assignment replaces the NetWorkManager handler, so the most recently built manager
    /// receives all of these replies. Building the manager also pulls in the ServerLstData and
    /// NetWorkManager singletons.
    /// </summary>
    public LoginDataManager()
    {
        IsCreate = false;
        IsSetAccount = false;
        IsGetRole = false;

        pServerLst = ServerLstData.GetInstance();
        msorket = NetWorkManager.GetInstance();
        msorket.OnAccount_Register_Resp = OnRisigterResp; // 账户注册返回键值
        msorket.OnAccount_Login_Resp = OnAccountLoginResp;
        msorket.OnCharacter_Create_Resp = OnCreateRoleInfoResp;    // 创建角色返回键值
        msorket.OnAccount_Login_Gs_Resp = getLoginGameServerReMsg;
        msorket.OnGetCharacter_List_Resp = OnGetRoleInfo;  // 角色信息返回
        msorket.OnGetServer_List_Resp = OnServerList;   // 请求服务器列表返回
        msorket.OnCharacter_Login_Resp = OnCharacterLogin;    // 角色登陆返回
        msorket.OnAccount_LogOut_Resp = OnAccountLogOutResp;     // 登出
        msorket.OnGet_ResRemote_Path = OnGetResRemotePath;      // 远程路径
        msorket.OnGet_Server_Version = OnGetServerVersion;      // 服务器版本号
    }
    
    public static LoginDataManager getInstance()
    {
        if(_instance == null)
        {
            _instance = new LoginDataManager();
            
        }
        return _instance;
    }
    
    public static void DisposeInstance()
    {
        _instance = null;
    }
    
    /// <summary>
    /// Builds a fixed 40-byte body: UTF-8 name in bytes 0-19 and password in bytes 20-39, each zero
    /// padded when shorter than 20 bytes.
    /// </summary>
    public void SendRegPacket(string username, string password) 
    {
        // 消息体: Byte位大小 = 账号20字节 + 密码20字节;
        byte[] buffer = new byte[40];
        int index = 0;

        System.Text.Encoding.UTF8.GetBytes(username).CopyTo(buffer, index);                      
        index += 20;
        System.Text.Encoding.UTF8.GetBytes(password).CopyTo(buffer, index);                      
        index += 20;

        NetWorkManager.GetInstance().sendToAccountServer(GLOBAL_OPCODE.CL_ACCOUNT_REGISTER, buffer);
        Debug.Log("发送注册信息包");
    }
    
    // 消息体：Byte位大小 = sResult * 4字节 + AccountId * 4字节
    private void OnRisigterResp(byte[] buffer)
    {
        int index = 0;
        // On success the account id follows at offset 4; a nonzero result leaves AccountInfo
        // untouched.
        RigisterErrorNO = (short)BitConverter.ToInt32(buffer, index);
        index += 4;
        if (RigisterErrorNO == 0)
        {
            // 返回账户注册成功;将id储存到AccountInfo中;
            AccountInfo.GetInstance().AccountID = BitConverter.ToUInt32(buffer, index);
            index += 4;
            m_regRetrunCod = RegisterReturnCode.Success;

            Debug.Log("注册成功");
        }
        else
        {
            // 返回账户注册失败;
            m_regRetrunCod = RegisterReturnCode.Account_Register_Failed;
            Debug.Log("注册失败");
        }
    }

    // 消息体：Byte位大小 = accountLength + PassWordLength + productCodeLength + channelIdLength * 1字节
    public void SendLogPacket(string username, string password, string productcode = "",string channelid = "")
    {
        // While a request is pending, a repeat call returns without sending anything.
        if(isLogining)
        {
            return;
        }

        isLogining = true;

        byte[] UserName = System.Text.Encoding.UTF8.GetBytes(username);
        byte[] PassWord = System.Text.Encoding.UTF8.GetBytes(password);
        byte[] productCode = System.Text.Encoding.UTF8.GetBytes(productcode);
        byte[] channelId = System.Text.Encoding.UTF8.GetBytes(channelid);
        // Size is two length-prefixed strings, three single-byte fields, then two more
        // length-prefixed strings. For "ab" and "cd" with an empty product code and channel:
        // 2+2+2+2+3+2+0+2+0 = 15 bytes.
        byte[] buffer = new byte[2 + UserName.Length +
            2 + PassWord.Length +
            1 + 1 + 1 + 2 +
            productCode.Length + 2 +
            channelId.Length];
        int index = 0;                                                                              

        // Length prefixes are 2-byte Int16 values that count UTF-8 bytes, not characters.
        BitConverter.GetBytes((Int16)UserName.Length).CopyTo(buffer, index);                       
        index += 2;
        UserName.CopyTo(buffer, index);
        index += UserName.Length;

        BitConverter.GetBytes((Int16)PassWord.Length).CopyTo(buffer, index);                       
        index += 2;
        PassWord.CopyTo(buffer, index);
        index += PassWord.Length;

        // Three one-byte fields follow the password: device platform, game language and SDK
        // platform, each cast to byte.
        buffer[index] = (byte)define.GetCurDevicePlamform();
        index += 1;

        buffer[index] = (byte)GlobalSetting.game_Language;
        index += 1;

        buffer[index] = (byte)GlobalSetting.game_SDKPltform;
        index += 1;

        BitConverter.GetBytes((Int16)productCode.Length).CopyTo(buffer, index);
        index += 2;
        productCode.CopyTo(buffer, index);
        index += productCode.Length;

        BitConverter.GetBytes((Int16)channelId.Length).CopyTo(buffer, index);
        index += 2;
        channelId.CopyTo(buffer, index);
        index += channelId.Length;

        NetWorkManager.GetInstance().sendToAccountServer(GLOBAL_OPCODE.CL_ACCOUNT_LOGIN, buffer);
        Debug.Log("向服务器请求验证登录信息");
    }
    
    // 消息体：Byte位大小 =  sResult * 4字节 + AccountId * 4字节;
    private void OnAccountLoginResp(byte[] buffer)
    {
        // Cleared before the result is checked, so a failed login also allows a new attempt.
        isLogining = false;
        int index = 0;
        LoginErrorNO = (short)BitConverter.ToInt32(buffer, index);
        index += 4;
         if(LoginErrorNO == 0)
        {
            uint id = BitConverter.ToUInt32(buffer, index);
            AccountInfo.GetInstance().AccountID = id;
            index += 4;
            m_logReCode = LoginRespReturnCode.Success;
            Debug.Log("账号密码验证成功！");
        }
        else
        {
            m_logReCode = LoginRespReturnCode.Fail;
            Debug.Log("账号密码验证失败！");
        }
    }    
    
    // 消息体：Byte位大小 = 4字节;
    public void SendLogoutPacket()
    {
        // Body is a single fixed 4-byte integer; the reply is handled by OnAccountLogOutResp.
        byte[] buffer = new byte[4];
        int index = 0;

        
        BitConverter.GetBytes(65).CopyTo(buffer, index);
        index += 4;
        NetWorkManager.GetInstance().sendToAccountServer(GLOBAL_OPCODE.CL_ACCOUNT_LOGOUT, buffer);
        Debug.Log("向服务器发送账号注销登录的消息包");
    }    
    
    // 消息体：Byte位大小 = sResult * 1字节;
    private void OnAccountLogOutResp(byte[] buffer)
    {
        // Only a first byte of 1 counts as success; every other value sets bLogoutSucceed to
        // false.
        if (buffer[0] == 1)
        {
            // 返回注销登录成功;
            bLogoutSucceed = true;
            Debug.Log("注销账号成功！");
            return;
        }
        // 返回账户注销登录失败;
        bLogoutSucceed = false;
        Debug.Log("注销账号失败！");
    }    
    
    /// <summary>
    /// 创建新角色
    /// </summary>
    /// <param name="name">角色名</param>
    /// <param name="roleId">角色编号</param>
    /// <param name="channel">渠道ID</param>
    public void CreateRole(string name, int roleId, string channel)
    {
        // Body: 2-byte name length, name bytes, 4-byte role id, 2-byte channel length, channel
        // bytes. A 6-byte name and a 3-byte channel give 2+6+4+2+3 = 17 bytes. This packet goes to
        // the game server, not the account server.
        byte[] roleName = System.Text.Encoding.UTF8.GetBytes(name);
        byte[] channelId = System.Text.Encoding.UTF8.GetBytes(channel);
        byte[] buffer = new byte[2 + roleName.Length + 4
            + 2 + channelId.Length];
        int index = 0;                                                                       

        BitConverter.GetBytes((Int16)roleName.Length).CopyTo(buffer, index);
        index += 2;
        roleName.CopyTo(buffer, index);
        index += roleName.Length;

        BitConverter.GetBytes((int)roleId).CopyTo(buffer, index);
        index += 4;

        BitConverter.GetBytes((Int16)channelId.Length).CopyTo(buffer, index);
        index += 2;
        channelId.CopyTo(buffer, index);
        index += channelId.Length;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHARACTER_CREATE, buffer);

        Debug.Log("向服务器发送创建角色消息包");
    }    
    
    private void OnCreateRoleInfoResp(byte[] buffer)
    {
        // The first 4 bytes are a result code. Each known code stores a message id in
        // createRoleErrorId, and some also set createRoleSuc. Codes 0, 3 and 4 leave createRoleSuc
        // as it was, code 6 changes nothing, and any code above 8 is handled as an unknown
        // failure.
        UInt32 iCheck = BitConverter.ToUInt32(buffer, 0);
        switch (iCheck)
        {
            case 0:
                createRoleErrorId = 2038;
                Debug.Log("字符检查成功");
                break;
            case 1:
                // Only this case sets IsCreate; the failure cases never clear it.
                createRoleSuc = ResponsCode.LOGIN_SUCCESS;
                createRoleErrorId = 2039;
                Debug.Log("创建角色成功");
                IsCreate = true;
                break;
            case 2:
                createRoleSuc = ResponsCode.LOGIN_ERROR;
                createRoleErrorId = 2040;
                Debug.Log("角色创建失败");
                break;
            case 3:
                createRoleErrorId = 2041;
                Debug.Log("角色删除成功");
                break;
            case 4:
                createRoleErrorId = 2042;
                Debug.Log("角色不存在");
                break;
            case 5:
                createRoleSuc = ResponsCode.LOGIN_ERROR;
                createRoleErrorId = 2046;
                Debug.Log("角色名称已存在");
                break;
            case 6:
                break;
            case 7:
                createRoleSuc = ResponsCode.LOGIN_ERROR;
                createRoleErrorId = 2043;
                Debug.Log("角色名称太短");
                break;
            case 8:
                createRoleSuc = ResponsCode.LOGIN_ERROR;
                createRoleErrorId = 25013;
                Debug.Log("球队名称长度应大于4个字符，最多支持6个汉字或12个英文字符！");
                break;
            default:
                createRoleSuc = ResponsCode.LOGIN_ERROR;
                createRoleErrorId = 2044;
                Debug.Log("创建角色未知错误");
                break;
        }
        Debug.Log("接收服务器返回的创建角色消息包");
    }    
    
    /// <summary>
    /// 发送登录游戏服务器包
    /// </summary>
    /// <param name="isReConnect">是否重连标记</param>
    public void sendLoginPacketToGameServer(bool isReConnect)
    {
        // 记录重连状态.
        isReConnectState = isReConnect;

        // 消息体: Byte位大小 = 64byte+128byte+i*4(结果)+i*1(区分重连标记) = 197byte;
        byte[] buffer = new byte[197];
        int index = 0;                                                                                                       //将索引初始化为0;
        // 197 bytes = 64 name + 128 password + 4 account id + 1 reconnect flag. With a nonzero SDK
        // platform, the account id as decimal text fills both the name and password slots; with
        // platform 0 the stored user name and password are sent. Text must fit its 64- or 128-byte
        // slot.
        System.Text.Encoding.UTF8.GetBytes((int)GlobalSetting.game_SDKPltform != 0 ?
            AccountInfo.GetInstance().AccountID.ToString() :
            AccountInfo.GetInstance().BUserName).CopyTo(buffer, index);                                                   //将string类型的账户名字转换成byte数组,拷贝到buffer缓冲区;
        index += 64;                                                                                          //计算索引位置;
        System.Text.Encoding.UTF8.GetBytes((int)GlobalSetting.game_SDKPltform != 0 ?
            AccountInfo.GetInstance().AccountID.ToString() :
            AccountInfo.GetInstance().BPassWord).CopyTo(buffer, index);                                                   //将string类型的账户密码转换成byte数组,拷贝到buffer缓冲区;
        index += 128;                                                                                          //计算索引位置;
        BitConverter.GetBytes(AccountInfo.GetInstance().AccountID).CopyTo(buffer, index);                                      //将结果转换成byte,拷贝到buffer缓冲区; 
        index += 4;                                                                                   //计算索引位置;
        buffer[index] = isReConnect == true ? (byte)1 : (byte)0;                                        //是否需要重连标识;
        index += 1;                                                                                   //计算索引位置;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_ACCOUNT_LOGIN_GS, buffer);                               // 发送消息;

        Debug.Log("发送登录游戏服务器消息包:BUserName = " + AccountInfo.GetInstance().BUserName +
            "    AccountID = " + AccountInfo.GetInstance().AccountID);
    }

    /// <summary>
    /// 切换服务器时返回是否连接游戏服务器成功；
    /// </summary>
    /// <param name="buffer">登陆成功或登陆失败消息</param>
    private void getLoginGameServerReMsg(byte[] buffer) 
    {
        // An empty reply is ignored and leaves m_loginGameServerSuc unchanged.
        if(buffer.Length < 1)
        {
            return;
        }
        if(buffer[0] == 1)
        {
            // On success the role list is requested at once, so OnGetRoleInfo follows without any
            // further call from the caller.
            m_loginGameServerSuc = true;
            // 连接成功发送角色列表包;
            sendRolePack();
        }
        else
        {
            loginGameServerMsg = "登录失败！";
            Debug.Log(loginGameServerMsg + "error =" + buffer[0].ToString());
            // 登录失败.
            m_loginGameServerSuc = false;
        }
    } 

    /// <summary>
    /// 发送请求角色列表包
    /// </summary>
    public void sendRolePack()
    {
        // 消息体：Byte位大小 = 0;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHARACTER_LIST, null);
        Debug.Log("发送请求玩家角色消息");
    }    
    
    //接受角色信息
    private void OnGetRoleInfo(byte[] buffer)
    {
        int byteInx = 0;
        // Reply: a 4-byte role count, then either one 8-byte role id or, for several roles, that
        // many 34-byte records. A missing or non-positive count, or too few bytes, sets m_getRole
        // to fail.
        if (buffer == null || buffer.Length < 4)
        {
            m_getRole = RoleState.fail;
            Debug.Log("不存在角色");
            return;
        }
        Int32 roleCount = BitConverter.ToInt32(buffer, byteInx);
        if (roleCount <= 0)
        {
            m_getRole = RoleState.fail;
            Debug.Log("不存在角色");
            return;
        }

        if (roleCount == 1)     // 无多个角色，直接取得角色
        {
            Int64 tRoleID = 0;
            // One role needs 12 bytes: the count plus an 8-byte id at offset 4. An id of 0 or less
            // counts as no usable role.
            if (buffer.Length < 12)
            {
                m_getRole = RoleState.fail;
                Debug.Log("请创建角色");
                return;
            }
            tRoleID = BitConverter.ToInt64(buffer, 4);
            if (tRoleID > 0)
            {
                // The single-role path stores the id directly and does not fill charactersList.
                AccountInfo.GetInstance().IRoleID = tRoleID;
                bHaveSeveralCharacters = false;
                m_getRole = RoleState.suc;
                Debug.Log("取得角色成功,角色ID = " + tRoleID);
            }
            else
            {
                m_getRole = RoleState.fail;
                Debug.Log("请创建角色");
            }
        }
        else    // 多个角色，需要玩家选择
        {
            // Record: 8-byte GUID, 20-byte name, 4-byte level, 2-byte VIP level. A count larger
            // than the bytes after the header can hold is rejected: with 72 bytes, (72-4)/34 = 2,
            // so a count of 3 fails.
            const int characterRecordSize = 8 + 20 + 4 + 2;
            if (roleCount > (buffer.Length - 4) / characterRecordSize)
            {
                m_getRole = RoleState.fail;
                Debug.Log("不存在角色");
                return;
            }
            // Each multi-role reply replaces any earlier list with a new one.
            charactersList = new List<CharacterLoginStruct>();
            byteInx = 4;
            for (int i = 0; i < roleCount; i++)
            {
                CharacterLoginStruct characterStruct = new CharacterLoginStruct();
                characterStruct.characterGuid = BitConverter.ToUInt64(buffer, byteInx);
                byteInx += 8;
                byte[] tName = new byte[20];
                Buffer.BlockCopy(buffer, byteInx, tName, 0, 20);
                // The name is decoded from all 20 bytes, so any zero padding stays in the string.
                characterStruct.name = System.Text.Encoding.UTF8.GetString(tName);
                byteInx += 20;
                characterStruct.level = BitConverter.ToUInt32(buffer, byteInx);
                byteInx += 4;
                characterStruct.vipLevel = BitConverter.ToUInt16(buffer, byteInx);
                byteInx += 2;
                charactersList.Add(characterStruct);
            }
            bHaveSeveralCharacters = true;
            m_getRole = RoleState.suc;
        }
    }

    private void OnServerList(byte[] buffer) 
    {
        // Decoding is left to ServerLstData; the flag is set only after that call returns.
        pServerLst.OnGetServerList(buffer);
        bGetSeverFlag = true;
    }

    private void OnCharacterLogin(byte[] buffer)
    {
        int tInx = 0;
        // Reply: 4-byte result, 8-byte role GUID and 4-byte server time, 16 bytes in all. A
        // nonzero result returns without changing any state.
        int tResult = BitConverter.ToInt32(buffer, tInx);
        tInx += 4;
        if (tResult != 0)
        {
            Debug.Log("返回角色登录信息失败：OnCharacter_Login_Info error!");
            return;
        }

        // 设置RoleGuid
        ulong roleGuid = BitConverter.ToUInt64(buffer, tInx);
        tInx += 8;

        // 获取服务器时间.
        m_ServerTime = BitConverter.ToUInt32(buffer, tInx);
        bGetServerTime = true;
        
        RoleManager.getInstance().setM_RoleID(roleGuid);
    }

    /// <summary>
    /// 发送请求资源远程路径的消息包
    /// </summary>
    public void sendResPathPackToLoginServer()
    {
        // Empty body; the reply is handled by OnGetResRemotePath.
        NetWorkManager.GetInstance().sendToAccountServer(GLOBAL_OPCODE.CL_GET_RES_PATH_P, null);
        Debug.Log("发送请求资源远程路径的消息");
    }

    
    /// <summary>
    /// 发送更新服务器的版本号的消息包
    /// </summary>
    public void sendServerVersionToLoginServer()
    {
        // Two bytes: device platform, then game language, the same values as in the login packet.
        byte[] buffer = new byte[2];
        int index = 0;

        buffer[index] = (byte)define.GetCurDevicePlamform();
        index += 1;

        buffer[index] = (byte)GlobalSetting.game_Language;
        index += 1;

        NetWorkManager.GetInstance().sendToAccountServer(GLOBAL_OPCODE.CL_GET_APP_VER_P, buffer);
        Debug.Log("发送请求服务器版本号的消息");
    }

    /// <summary>
    /// 返回资源远程路径
    /// </summary>
    private void OnGetResRemotePath(byte[] buffer)
    {
        int index = 0;
        // Reply: a 4-byte error number, then a 100-byte zero-padded path. RemoveZero trims the
        // path before each remote directory name is appended, so both globals share the same base.
        int errNum = BitConverter.ToInt32(buffer, 0);
        index += 4;
        if (errNum != 0)
        {
            Debug.LogError("返回资源远程路径失败！");
            return;
        }

        byte[] path = new byte[100];
        Buffer.BlockCopy(buffer, index, path, 0, 100);
        string resPath = System.Text.Encoding.UTF8.GetString(path);
        GlobalSetting.server_setupfile_add = PublicFunction.GetInstance().RemoveZero(resPath) + define.GetRemoteSetupFileDirName();
        GlobalSetting.server_resource_folder = PublicFunction.GetInstance().RemoveZero(resPath) + define.GetRemoteAssetsParentDirName();

        // Set only on success; an error leaves this flag and both globals unchanged.
        isGetResRemotePath = true;
        Debug.Log("资源下载地址主目录:" + GlobalSetting.server_resource_folder);
    }

    
    /// <summary>
    /// 返回服务器版本号
    /// </summary>
    private void OnGetServerVersion(byte[] buffer)
    {
        int index = 0;
        // Reply: a 4-byte error number, then a 10-byte zero-padded version string.
        int errNum = BitConverter.ToInt32(buffer, 0);
        index += 4;
        if (errNum != 0)
        {
            Debug.LogError("返回服务器版本号失败！");
            return;
        }

        byte[] path = new byte[10];
        Buffer.BlockCopy(buffer, index, path, 0, 10);
        string resPath = System.Text.Encoding.UTF8.GetString(path);
        int[] num = UnityHelp.ResolveVersionString(PublicFunction.GetInstance().RemoveZero(resPath));
        // Only the first three parts are used, so a parsed result of 1, 2, 3 gives "1.2.3". The
        // array must hold at least three values.
        GlobalSetting.server_resource_config_version = num[0] + "." + num[1] + "." + num[2];
        isGetServerVersionState = true;

        Debug.Log("服务器版本号:" + GlobalSetting.server_resource_config_version);
    }
}
