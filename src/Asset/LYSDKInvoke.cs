/*
 * Bridges the game to an Android SDK reached through HJRSDKKitUnityCore. SDK results arrive as
 * JSON strings in the IHJRSDKKitCallBack methods, while outgoing requests are queued as Commond
 * objects and sent from Update. OnCommond is the only method that fills queueCommond; OnPlugin
 * drains it each frame and calls the MainAnalyzer entry whose index equals the command's enum
 * value, passing the whole Commond. Login values captured by LoginCallBack are kept in public
 * fields and reused by later reports, which also read server and role data from the
 * LoginDataManager, ServerLstData and RoleManager singletons fetched in Awake. A binary pay-order
 * packet from NetWorkManager is decoded in onPayOrderinfo and queued like any other command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Asset;
using LitJson;

namespace Asset
{
    class LYSDKInvoke : MonoBehaviour, IHJRSDKKitCallBack
    {

        #region SDK定义

        /// <summary>
        /// Values index MainAnalyzer directly, so their order must match the handler table; Max is
        /// only a bound and has no handler.
        /// </summary>
        public enum CommandType
        {
            OnLogin,
            OnUserCenter,
            OnLogout,
            OnExitGame,
            OnPay,
            OnOrderResult,
            OnCreateInfo,
            OnLoginInfo,
            OnPayOrderinfo,
            OnLevelUp,
            OnServerRoleInfo,
            Max
        }
        #endregion

        /// <summary>
        /// Queue entry pairing a command with its payload. The handler receives this whole object
        /// and unpacks ObjCom itself, and the expected payload type depends on the command: string
        /// for OnOrderResult, orderPayInfo for OnPay, int for OnLoginInfo, calcInfo for
        /// OnPayOrderinfo.
        /// </summary>
        public class Commond
        {
            public CommandType CNum;
            public object ObjCom;

            public Commond(CommandType cnum, object obj)
            {
                this.CNum = cnum;
                this.ObjCom = obj;
            }
        }

        /// <summary>
        /// Payload for OnPay; Pay forwards every field to the SDK in declaration order.
        /// </summary>
        public class orderPayInfo
        {
            public int amount;
            public int productId;
            public string productName;
            public int productNum;
            public string orderId;
            public string serverId;
            public string serverName;
            public string roleId;
            public string roleName;
            public string roleLevel;
            public string userId;
            public string userName;
            public string extInfo;
        }

        /// <summary>
        /// General payload holder with fixed sizes of 5 flags, 5 integers and 10 strings.
        /// onPayOrderinfo fills info[0], info[1], iinfo[0] and iinfo[1], and every other slot keeps
        /// its default value.
        /// </summary>
        public class calcInfo
        {
            public bool[] binfo;
            public int[] iinfo;
            public string[] info;

            public calcInfo()
            {
                binfo = new bool[5];
                iinfo = new int[5];
                info = new string[10];
            }
        }
        
        /// <summary>
        /// Set by LoginCallBack whatever the status and null until the first login callback
        /// arrives. loginaccountid is passed to the SDK by CreateInfo, LoginInfo, PayOrderinfo and
        /// LevelUp, and customparams holds the login user name.
        /// </summary>
        public string loginaccountid = null;
        public string loginAuthToken = null;
        public string loginOpenId = null;
        public string loginserverid = null;
        public string loginsessionid = null;
        public string customparams = null;
        private string cp;
        public string CP
        {
            get
            {
                return this.cp;
            }
            set
            {
                cp = value;
            }
        }

        private LoginDataManager _loginDataManager;
        private ServerLstData _svrLsData;
        private RoleManager _roleMgr;

        private static AndroidJavaObject actvityJo = null; 
        /// <summary>
        /// Looks up the current Android activity through UnityPlayer on first use and caches it in
        /// a static field, so later calls reuse the same object.
        /// </summary>
        public static AndroidJavaObject AppContext { get { if (actvityJo == null) { AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); actvityJo = jc.GetStatic<AndroidJavaObject>("currentActivity"); } return actvityJo; } }

        /// <summary>
        /// Signature of every handler in MainAnalyzer; the argument is the dequeued Commond, not
        /// its payload.
        /// </summary>
        private delegate void AnalyzerHandler(object obj);

        #region IHJRSDKKitCallBack
        /// <summary>
        /// Reads status and message from the init result but acts on neither; only the raw JSON is
        /// logged.
        /// </summary>
        public void InitCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#" + CallBackJson);
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            int status = (int)jsonData["status"];
        }

        /// <summary>
        /// On status 1 the SDK values become the account, password and account name in
        /// LoginDataManager, and a login packet is sent with cp as the last argument. The block
        /// layer opens only while its flag is clear, so repeated callbacks don't stack it. On
        /// status -1 an OnLogin command is queued, so the next Update asks the SDK to log in again.
        /// Other statuses only store the fields.
        /// </summary>
        public void LoginCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#LoginCallBack");
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            Debug.Log("HJRSDKKitCore" + message);
            loginaccountid = (string)jsonData["loginUserId"];
            loginOpenId = (string)jsonData["loginOpenId"];
            loginAuthToken = (string)jsonData["loginAuthToken"];
            Debug.Log("loginUserId + loginOpenId" + loginaccountid + "-" + loginOpenId);
            customparams = (string)jsonData["loginUserName"];
            int status = (int)jsonData["status"];
            Debug.Log("status" + status);
            string loginServerId = (string)jsonData["loginServerId"];
            this.CP = (string)jsonData["cp"];
            Debug.Log("CP" + CP);

            if (status == 1)
            {
                calcInfo cinfo = new calcInfo();
                cinfo.binfo[0] = true;
                this._loginDataManager.s_Account = loginaccountid;
                this._loginDataManager.s_Password = loginAuthToken;
                this._loginDataManager.s_AccountName = customparams;
                this._loginDataManager.SendLogPacket(loginaccountid, loginAuthToken, "", this.CP);
                if (!this._loginDataManager.bBlocklayerIsVisiable)
                {
                    this._loginDataManager.bBlocklayerIsVisiable = true;
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(GameObject.Find("UI Root").transform, UnityHelp.GetTipsStringById(136), 1f, 100);
                }
            }
            else if (status == -1)
            {
                // The boxed enum is just the payload; Login does not read its argument.
                object obj = CommandType.OnLogin;
                OnCommond(CommandType.OnLogin, obj);
            }
        }

        /// <summary>
        /// Status 1 clears IsSetAccount and IsGetRole so that LoginInfo and ServerRoleInfo report
        /// again after the next login, then hands control to DataManager.ToLogout.
        /// </summary>
        public void LogoutCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#" + CallBackJson);
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            int status = (int)jsonData["status"];
            if(status==1)
            {
                this._loginDataManager.IsSetAccount = false;
                this._loginDataManager.IsGetRole = false;
                GameObject.Find("_SceneManager").GetComponent<DataManager>().ToLogout();
            }
        }

        /// <summary>
        /// Status 1 clears the same flags as logout, ends the TalkingData session and quits the
        /// application; any other status leaves the game running.
        /// </summary>
        public void ExitGameCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#" + CallBackJson);
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            int status = (int)jsonData["status"];
            if (status == 1)
            {
                this._loginDataManager.IsSetAccount = false;
                this._loginDataManager.IsGetRole = false;
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnEnd();
                Application.Quit();
            }
        }

        /// <summary>
        /// Parses message, kit order id and status of the payment result without acting on them.
        /// </summary>
        public void PayCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#" + CallBackJson);
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            string kitorderid = (string)jsonData["kitOrderId"];
            int status = (int)jsonData["status"];
        }

        /// <summary>
        /// Parses the order result but acts on nothing.
        /// </summary>
        public void OrderResultCallBack(string CallBackJson)
        {
            Debug.Log("HJRSDKKitCore#" + CallBackJson);
            JsonData jsonData = JsonMapper.ToObject(CallBackJson);
            string message = (string)jsonData["message"];
            int status = (int)jsonData["status"];
        }
        #endregion IHJRSDKKitCallBack

        /// <summary>
        /// initPlugAndInfo runs first so that queueCommond and MainAnalyzer exist before
        /// onPayOrderinfo, which enqueues through OnCommond, is registered with NetWorkManager.
        /// </summary>
        void Awake()
        {
            initPlugAndInfo();
            this._loginDataManager = LoginDataManager.getInstance();
            this._svrLsData = ServerLstData.GetInstance();
            this._roleMgr = RoleManager.getInstance();
            NetWorkManager.GetInstance().OnOrderInfoLY = new NetWorkManager.GC_ODER_INFO_P(this.onPayOrderinfo);
        }

        // Use this for initialization
        void Start()
        {
            // Initializes the SDK with the activity and this GameObject's name; Start runs after
            // Awake, so the handler table is already built.
            HJRSDKKitUnityCore.Instance.Init(AppContext, this.gameObject.name);
            Debug.Log("HJRSDKKitCore#Start");
        }

        // Update is called once per frame
        void Update()
        {
            // Commands run only from here, so queued work waits for an Update pass.
            OnPlugin();
        }

        /// <summary>
        /// MainAnalyzer is static, so each Awake replaces the table shared by all instances.
        /// </summary>
        void initPlugAndInfo()
        {
            // Entry N handles enum value N. Adding, removing or reordering an entry here without
            // doing the same in CommandType sends commands to the wrong handler.
            MainAnalyzer = new AnalyzerHandler[]
            {
                new AnalyzerHandler(Login),
                new AnalyzerHandler(UserCenter),
                new AnalyzerHandler(Logout),
                new AnalyzerHandler(ExitGame),
                new AnalyzerHandler(Pay),
                new AnalyzerHandler(OrderResult),
                new AnalyzerHandler(CreateInfo),
                new AnalyzerHandler(LoginInfo),
                new AnalyzerHandler(PayOrderinfo),
                new AnalyzerHandler(LevelUp),
                new AnalyzerHandler(ServerRoleInfo),
            };

            queueCommond = new Queue<Commond>();
            lsOrderpayInfo = new List<orderPayInfo>();
        }

        /// <summary>
        /// Values not below Max are dropped without notice, so they never index past the table.
        /// </summary>
        public void OnCommond(CommandType OnNum, object obj)
        {
            if (OnNum<CommandType.Max)
            {
                Commond c = new Commond(OnNum, obj);
                queueCommond.Enqueue(c);
            }
        }

        /// <summary>
        /// Drains the queue in FIFO order. A handler that calls OnCommond adds to the same queue,
        /// and because the loop rechecks Count, that command runs in the same pass.
        /// </summary>
        private void OnPlugin()
        {

            while (queueCommond.Count != 0)
            {
                Commond tempCMD = queueCommond.Dequeue();
                MainAnalyzer[(int)tempCMD.CNum](tempCMD);

            }
        }

        /// <summary>
        /// Login, UserCenter, Logout and ExitGame ignore their argument and forward straight to the
        /// SDK.
        /// </summary>
        void Login(object obj)
        {
            HJRSDKKitUnityCore.Instance.Login(AppContext);
        }

        void UserCenter(object obj)
        {
            HJRSDKKitUnityCore.Instance.UserCenter();
        }

        void Logout(object obj)
        {
            HJRSDKKitUnityCore.Instance.Logout();
        }

        void ExitGame(object obj)
        {
            HJRSDKKitUnityCore.Instance.ExitGame(AppContext);
        }

        /// <summary>
        /// Expects ObjCom to be the order id string; any other payload fails the cast.
        /// </summary>
        void OrderResult(object obj)
        {
            Commond c=(Commond)obj;
            string orderid=(string)c.ObjCom;

            HJRSDKKitUnityCore.Instance.OrderResult(orderid);
        }

        void Pay(object obj)
        {
            Commond c=(Commond)obj;
            orderPayInfo info=(orderPayInfo)c.ObjCom;


            HJRSDKKitUnityCore.Instance.Pay(
                info.amount,
                info.productId,
                info.productName,
                info.productNum,
                info.orderId,
                info.serverId,
                info.serverName,
                info.roleId,
                info.roleName,
                info.roleLevel,
                info.userId,
                info.userName,
                info.extInfo
                );
        }

        /// <summary>
        /// Reports role creation only while IsCreate is set and clears it afterwards, so each
        /// setting of the flag produces one report. The server name comes from the server list
        /// entry for SelectGameServerId.
        /// </summary>
        void CreateInfo(object obj)
        {
            if (_loginDataManager.IsCreate)
            {
                int selectid = _loginDataManager.SelectGameServerId;
                string servername = _svrLsData.GetServerListInfoByID(selectid).Name;                
                HJRSDKKitUnityCore.Instance.onCreateRole(
                                                    loginaccountid,
                                                    _roleMgr.GetCurTeamID().ToString(),
                                                    _roleMgr.GetCurTeamName(),
                                                    _loginDataManager.SelectGameServerId.ToString(),
                                                    servername);
                _loginDataManager.IsCreate = false;
            }
        }

        /// <summary>
        /// Unboxes ObjCom as an int; once IsSetAccount is set, repeats are skipped until a logout
        /// or exit callback clears it.
        /// </summary>
        void LoginInfo(object obj)
        {
            if (!_loginDataManager.IsSetAccount)
            {
                Commond c = (Commond)obj;
                int xy = (int)c.ObjCom;
                
                HJRSDKKitUnityCore.Instance.OnLogin(loginaccountid, xy.ToString());
                
                _loginDataManager.IsSetAccount = true;
            }
        }

        /// <summary>
        /// Sends server and role details once per login in the same way, guarded by IsGetRole; team
        /// id and VIP level are sent as strings.
        /// </summary>
        void ServerRoleInfo(object obj)
        {
            if (!_loginDataManager.IsGetRole)
            {
                int selectid = _loginDataManager.SelectGameServerId;
                string servername = _svrLsData.GetServerListInfoByID(selectid).Name;

                HJRSDKKitUnityCore.Instance.onServerRoleInfo(
                                                  _roleMgr.GetCurTeamID().ToString(),
                                                  _roleMgr.GetCurTeamName(),
                                                  _roleMgr.m_userInfo.lev,
                                                  _loginDataManager.SelectGameServerId.ToString(),
                                                  servername,
                                                  "XXXX",
                                                  _roleMgr.GetVipLV().ToString());            
                
                _loginDataManager.IsGetRole = true;
            }
        }

        /// <summary>
        /// Decodes a packet of at least 129 bytes: a 64-byte UTF-8 string at offset 0 into info[0],
        /// a 32-byte string at 64 into info[1], a double at 96 into iinfo[0], one byte at 104, a
        /// double at 105 into iinfo[1] and 16 bytes at 113. Doubles use the machine's byte order,
        /// and a shorter buffer throws. The result is queued rather than sent, so PayOrderinfo runs
        /// from Update.
        /// </summary>
        public void onPayOrderinfo(byte[] buffer)
        {
            calcInfo cinfo = new calcInfo();
            int ibit = 0;
            byte[] UidByte = new byte[64];
            System.Buffer.BlockCopy(buffer, ibit, UidByte, 0, (int)64);
            // Trailing zero padding of the fixed-width fields is removed.
            cinfo.info[0] = System.Text.Encoding.UTF8.GetString(UidByte).TrimEnd('\0');
            ibit += 64;

            byte[] roleName = new byte[32];
            System.Buffer.BlockCopy(buffer, ibit, roleName, 0, 32);
            cinfo.info[1] = System.Text.Encoding.UTF8.GetString(roleName).TrimEnd('\0');
            ibit += 32;

            // The cast truncates toward zero, so 1999.9 becomes 1999.
            cinfo.iinfo[0] = (int)System.BitConverter.ToDouble(buffer, ibit);
            ibit += 8;

            byte sBase = buffer[ibit];

            ibit += 1;

            cinfo.iinfo[1] = (int)System.BitConverter.ToDouble(buffer, ibit);
            ibit += 8;

            byte[] upassport = new byte[16];
            System.Buffer.BlockCopy(buffer, ibit, upassport, 0, 16);
            string unusedpassport = System.Text.Encoding.UTF8.GetString(upassport);
            ibit += 16;
            
            OnCommond(CommandType.OnPayOrderinfo, cinfo);
        }

        /// <summary>
        /// Combines the decoded packet with the current server, account and role to report a
        /// payment; the server name is looked up by SelectGameServerId as in the other reports.
        /// </summary>
        void PayOrderinfo(object obj)
        {
            Commond c = (Commond)obj;
            calcInfo cinfo = (calcInfo)c.ObjCom;

            string servername = this._svrLsData.GetServerListInfoByID(this._loginDataManager.SelectGameServerId).Name;
            // Integer division drops the remainder: an iinfo[0] of 1999 gives an amount of 19.
            int amount = cinfo.iinfo[0] / 100;

            HJRSDKKitUnityCore.Instance.onPay(
                    amount,
                    this._loginDataManager.SelectGameServerId.ToString(),
                    servername,
                    this.loginaccountid,
                    this._roleMgr.GetCurTeamID().ToString(),
                    cinfo.info[0],
                    this._roleMgr.m_userInfo.lev.ToString(),
                    cinfo.info[1].ToString(),
                    this._roleMgr.GetCurTeamName()                    
                );
        }



        /// <summary>
        /// Reports the level held in m_userInfo; there is no guard flag, so each queued OnLevelUp
        /// sends one report.
        /// </summary>
        void LevelUp(object obj)
        {
            string servername = this._svrLsData.GetServerListInfoByID(this._loginDataManager.SelectGameServerId).Name;

            HJRSDKKitUnityCore.Instance.onUpgrade
                           (
                           this.loginaccountid,
                           this._loginDataManager.SelectGameServerId.ToString(),
                           servername,
                           this._roleMgr.m_userInfo.lev.ToString(),
                           this._roleMgr.GetCurTeamID().ToString(),
                           this._roleMgr.GetCurTeamName()
                           );
        }

        private Queue<Commond> queueCommond;

        private List<orderPayInfo> lsOrderpayInfo;

        static private AnalyzerHandler[] MainAnalyzer;

    }
}
