/*
 * Reports game analytics events to TalkingData from an object that persists across scenes. Most
 * public TD* methods wrap their arguments in small structs and enqueue them. Each frame, Update
 * starts UseSelf, which drains every queue in a fixed order and calls the TalkingData SDK, so
 * events reach the SDK from the main loop rather than at the call site. The account object is
 * created lazily from the first drained account or level-up entry. Charge orders arrive as raw
 * bytes through a NetWorkManager callback set in Awake. TDOnUse and TDOnEnd call the SDK directly.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TalkingDataPlug : MonoBehaviour 
{

	/// <summary>
	/// Created from the first drained account or level-up entry and reused afterwards; TDOnEnd does
	/// not clear it.
	/// </summary>
	TDGAAccount account = null;
	/// <summary>
	/// Lets only the first TDSetAccount call through until TDOnEnd resets it.
	/// </summary>
	bool isAccount = false;
    ////////////////////////////////////////////////// queue ///////////////////////////////////////////////////////////
    private Queue<StReward> queueReward;
    private Queue<StConsume> queueConsume;
    private Queue<stOrderInfo> queueOrderInfo;
    private Queue<stAccount> queueAccount;
    private Queue<StLvlUp> queueLvlUp;
    private Queue<stMission> queueMiss;
    private Queue<uint> queueNewGuid;
    ////////////////////////////////////////////////   end  end ///////////////////////////////////////////////////////////

    #region 数据结构

    public struct StLvlUp
    {
        public int Level;
        public string   account;
        public StLvlUp(int lvl,string act)
        {
            Level = lvl;
            account = act;
        }

    }
    public struct StReward
    {
        public Reward type;
        public double money;
        public StReward(double num,Reward res)
        {
            type = res;
            money = num;
        }
    }

    public struct StConsume
    {
        public string type;
        public UInt32 num;
        public double money;
        public StConsume(string cons, UInt32 nummber, double price)
        {
            type = cons;
            num = nummber;
            money = price;
        }
    }

    /// <summary>
    /// TDOnCharge turns the one-byte currency code into one of these names by position, so 0 gives
    /// "CNY" and 5 gives "GBP"; a code outside 0-5 prints as its number.
    /// </summary>
    public enum moneyTypeStr
    {
        CNY,
        USD,
        JPY,
        VND,
        EUR,
        GBP,
    }

    public struct stOrderInfo
    {
        public string   orderid;
        public string chargeMoney;
        public double dchargeMoney;
        public string   moneytype;
        public double gameMoney;
        public string strsource;
        public stOrderInfo(string orderId,string money,double dMoney,string type,double gmoney,string strs)
        {
            orderid = orderId;
            chargeMoney = money;
            dchargeMoney = dMoney;
            moneytype = type;
            gameMoney = gmoney;
            strsource = strs;
        }
    }

    public struct stAccount
    {
        public int              level;
        public string           account;
        public string           accountName;
        public string           gameServer;
        public AccountType      acttype;
        public stAccount(int lvl,string act,string name,string server,AccountType type)
        {
            level = lvl;
            account = act;
            accountName = name;
            gameServer = server;
            acttype = type;
        }
    }

    public struct stMission
    {
        public string WorL;
        public string step;
        public string step1;
        public stMission(string str,string stp,string stp1)
        {
            WorL = str;
            step = stp;
            step1 = stp1;
        }
    }
    #endregion
    #region 数据类型声明

    public enum Consume
    {
        GrowUpPlan = 0,
        Selection_Perfect = 1,
        Selection_LowOne = 2,
        Selection_HighOne = 3,
        ShotReDifficulty = 4,
        BlackStreet_  = 5,
        ShoppingItem_ = 6,
        Temple_ = 7,
        Bingo_Flash = 8,
        Bingo_Light = 9,
        Bingo_Reset = 10,
        Selection_Golden = 11,
        Consume_Max = 12,
    }
    #endregion

    /// <summary>
    /// UseSelf sends the name string, not the number, as the reward reason. Reward_NONE follows
    /// OnLineGift and so equals 15.
    /// </summary>
    public enum Reward
    { 
        UpLvReward = 1,
        OpenServerGift = 2,
        LoginGift = 3,
        LvGift = 4,
        ChapterStarReward = 5,
        ShotTrainingReward = 6,
        BagListUseItem = 7,
        GrowUpPlan = 8,
        ShoppingCityBuy = 9,
        CDKEY_Exchange = 10,
        FirstRecharge = 11,
        LivenessReward = 12,
        AwardCenter = 13,
        OnLineGift = 14,
        Reward_NONE,
    	
    }

    // Use this for initialization
    private void Awake()
    {
        // Keeps the reporter alive across scene loads. The queues are created here, so TD* calls
        // that enqueue need Awake to have run first.
        DontDestroyOnLoad(gameObject);

        queueReward = new Queue<StReward>();
        queueConsume = new Queue<StConsume>();
        queueOrderInfo = new Queue<stOrderInfo>();
        queueAccount = new Queue<stAccount>();
        queueLvlUp = new Queue<StLvlUp>();
        queueMiss = new Queue<stMission>();
        queueNewGuid = new Queue<uint>();
        // Charge orders from the network layer go straight into TDOnCharge. The three cached
        // singletons supply the parameters built in OnNewGuide and OnMission.
        NetWorkManager.GetInstance().OnOrderInfoTD = TDOnCharge;
        _loginDataManager = LoginDataManager.getInstance();
        _svrLsData = ServerLstData.GetInstance();
        _roleMgr = RoleManager.getInstance();
    }

    void Start()
    {
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", GlobalSetting.game_SDKPltform.ToString());
    }
    // Update is called once per frame
    void Update()
    {
        // A new UseSelf coroutine starts every frame. Its body drains the queues inside
        // StartCoroutine, up to its first yield, and the trailing wait only ends that coroutine.
        StartCoroutine(UseSelf());
    }

    void OnDestroy()
    {
        UseSelf();
        TDOnEnd();
        Debug.Log("onDestroy");
    }

    IEnumerator UseSelf()
    {
        // Drain order: rewards, purchases, charges, account updates, level-ups, missions, guide
        // steps.
        while (queueReward.Count != 0)
        {
            StReward reward = queueReward.Dequeue();
            TDGAVirtualCurrency.OnReward(reward.money, reward.type.ToString());
        }
        while (queueConsume.Count != 0)
        {
            StConsume consume = queueConsume.Dequeue();
            TDGAItem.OnPurchase(consume.type, (int)consume.num, consume.money);
        }

        while (queueOrderInfo.Count != 0)
        {
            stOrderInfo order = queueOrderInfo.Dequeue();
            TDGAVirtualCurrency.OnChargeRequest(order.orderid, order.chargeMoney, order.dchargeMoney, order.moneytype, order.gameMoney, order.strsource);
            // Each order is reported as a charge request and then at once as a successful charge.
            TDGAVirtualCurrency.OnChargeSuccess(order.orderid);
        }
        while (queueAccount.Count != 0)
        {
            stAccount act = queueAccount.Dequeue();
            // Only the first entry's account string creates the account. Later entries reuse it
            // and change only level, name, server and type.
            if (account == null)
            {
                account = TDGAAccount.SetAccount(act.account);
            }
            account.SetLevel(act.level);
            account.SetAccountName(act.accountName);
            account.SetGameServer(act.gameServer);
            account.SetAccountType(act.acttype);
        }
        while (queueLvlUp.Count != 0)
        {
            StLvlUp sl = queueLvlUp.Dequeue();
            if (account == null)
            {
                account = TDGAAccount.SetAccount(sl.account);
            }
            account.SetLevel(sl.Level);
        }
        while (queueMiss.Count != 0)
        {
            stMission step = queueMiss.Dequeue();
            OnMission(step.WorL,step.step,step.step1);
        }
        while (queueNewGuid.Count != 0)
        {
            uint step = queueNewGuid.Dequeue();
            OnNewGuide(step);
        }
        
        yield return new WaitForSeconds(0.05f);
    }

    #region public function


    /***********TD GameAnalytics ftp class***********/
    //停止
    public void TDOnEnd()
    {
        TalkingDataGA.OnEnd();
        isAccount = false;
    }
    /*设置玩家账户 */
    public  void TDSetAccount(int lvl, string act, string actname, string gmsvr, AccountType type)
    {
        if (isAccount) return;

        stAccount sta = new stAccount(lvl,act,actname,gmsvr,type);
        queueAccount.Enqueue(sta);
        isAccount = true;
    }

    /// <summary>
    /// Layout, 129 bytes: order id 64, amount text 32, amount double 8, currency code 1, game money
    /// double 8, source 16. Trailing zero padding is removed from the text fields.
    /// </summary>
    public void TDOnCharge(byte[] buffer)
    {
        CG_ODER_INFO stOrder;
        // The buffer must hold at least 129 bytes; a shorter one makes a copy or read throw before
        // anything is queued.
        int B_index = 0;
        byte[] orderId = new byte[64];
        Buffer.BlockCopy(buffer, B_index, orderId, 0, 64);
        stOrder.orderid = System.Text.Encoding.UTF8.GetString(orderId).TrimEnd('\0');
        B_index += 64;

        byte[] cost = new byte[32];
        Buffer.BlockCopy(buffer, B_index, cost, 0, 32);
        stOrder.chargeMoney = System.Text.Encoding.UTF8.GetString(cost).TrimEnd('\0');
        B_index += 32;

        stOrder.dchargeMoney = BitConverter.ToDouble(buffer, B_index);
        B_index += 8;
        stOrder.moneytype = buffer[B_index];
        B_index += 1;
        stOrder.gameMoney = BitConverter.ToDouble(buffer, B_index);
        B_index += 8;

        byte[] strsource = new byte[16];
        Buffer.BlockCopy(buffer, B_index, strsource, 0, 16);
        stOrder.strsource = System.Text.Encoding.UTF8.GetString(strsource).TrimEnd('\0');
        B_index += 16; 
        stOrderInfo order = new stOrderInfo(stOrder.orderid,
                                            stOrder.chargeMoney,
                                            stOrder.dchargeMoney,
                                            ((moneyTypeStr)stOrder.moneytype).ToString(),
                                            stOrder.gameMoney,
                                            stOrder.strsource);
        queueOrderInfo.Enqueue(order);
    }

    /*游戏获得奖赏 */
    public void TDOnReward(double num,Reward res)
    {
        StReward reward = new StReward(num, res);
        queueReward.Enqueue(reward);
    }

    /* 玩家升级 */
    public void TDOnLvlUp(int Level,string account)
    {
        StLvlUp lvUp = new StLvlUp(Level,account);
        queueLvlUp.Enqueue(lvUp);
    }

    /*玩家消费 */
    public void TDOnPurchase(string  item,UInt32 itemNum ,double PerPrice )
    {
        StConsume consume = new StConsume(item, itemNum, PerPrice);
        queueConsume.Enqueue(consume);
    }

    /*玩家使用 */
    public void TDOnUse(string item, UInt32 itemNum)
    {
        // Goes to the SDK at once instead of through a queue.
        TDGAItem.OnUse(item, (int)itemNum);
    }

    //维护新手记录
    public void TDNewGuid(uint step)
    {
        queueNewGuid.Enqueue(step);
    }

    //汀布主线
    public void TDMission(string str, string step, string step1)
    {
        stMission msg = new stMission(str, step, step1);
        queueMiss.Enqueue(msg);
    }
    #endregion

    #region private 
    //维护新手记录
    private void OnNewGuide(uint step)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The server name comes from the list entry for the selected server id. All fields are
        // read when the queue is drained, not when the step was queued.
        string serverName = _svrLsData.GetServerListInfoByID(_loginDataManager.SelectGameServerId).Name;

        parameters.Add("AccountId", _loginDataManager.s_Account);
        parameters.Add("ServerId", _loginDataManager.SelectGameServerId.ToString());
        parameters.Add("ServerName", serverName);
        parameters.Add("RoleName", _roleMgr.GetCurTeamName());
        parameters.Add("RoleID", _roleMgr.GetCurTeamID().ToString());
        parameters.Add("Level", _roleMgr.m_userInfo.lev.ToString());
        // Step is added as a boxed number, while the other values are strings.
        parameters.Add("Step", (object)step);

        TalkingDataGA.OnEvent("NewGuide", parameters);

    }

    //汀步主线
    private void OnMission(string str,string id,string id1)
    {

        // Same base parameters as OnNewGuide, plus chapter id, chapter point and result, sent as
        // the Mission event.
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        string serverName = _svrLsData.GetServerListInfoByID(_loginDataManager.SelectGameServerId).Name;

        parameters.Add("AccountId", _loginDataManager.s_Account);
        parameters.Add("ServerId", _loginDataManager.SelectGameServerId.ToString());
        parameters.Add("ServerName", serverName);
        parameters.Add("RoleName", _roleMgr.GetCurTeamName());
        parameters.Add("RoleID", _roleMgr.GetCurTeamID().ToString());
        parameters.Add("Level", _roleMgr.m_userInfo.lev.ToString());

        parameters.Add("ChapterId", id);
        parameters.Add("ChapterPoint", id1);
        parameters.Add("Result", str);
        TalkingDataGA.OnEvent("Mission",parameters);

        
    }
    LoginDataManager    _loginDataManager   = null;
    ServerLstData       _svrLsData          = null;
    RoleManager         _roleMgr            = null;
    #endregion
}
