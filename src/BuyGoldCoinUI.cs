/*
 * Handles buying gold, and through the shared manager other moneyType purchases such as ENERGY and
 * PHYSICAL, with diamonds. MainBuyManager is a lazily created singleton. It prices each purchase
 * attempt from a per-attempt table, checks VIP purchase limits and the diamond balance, builds and
 * sends the request packet, and receives the reply through a handler it registers on
 * NetWorkManager. BuyGoldCoinUI lets the player pick a count and, on confirm, calls
 * CheckAndSendBuyPack and then SendBuyPack. It polls the manager's errorNo every frame: the reply
 * moves it off -1, Update reacts and sets it back to -1. Local purchase counters advance through
 * ResetBuyPanelInfo only after a successful reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region MainBuy数据逻辑类
/// <summary>
/// One object shared by every purchase screen through GetInstance. It keeps the type and count of
/// the last request so that the reply handling and ResetBuyPanelInfo can act on them.
/// </summary>
public class MainBuyManager
{

	#region 成员

    /// <summary>
    /// Created on first GetInstance and dropped by DisposeInstance; a later GetInstance builds a
    /// new object, whose init assigns its own reply handler.
    /// </summary>
    static MainBuyManager _instance;

	private NetWorkManager m_networkManager;

	/// <summary>
	/// Set by SetBuyType or CheckAndSendBuyPack and read after the reply, so it must still hold the
	/// type of the request in flight.
	/// </summary>
	private moneyType m_buyType;    //购买类型，体力or精力or金币

	/// <summary>
	/// Written only by the reply handler through SetSuccessBuyNum; the gold screen shows it in its
	/// success note.
	/// </summary>
	private uint m_buySuccessNum = 0;   //购买成功的次数

	/// <summary>
	/// Count of the request in flight, stored by CheckAndSendBuyPack even when its checks fail;
	/// ResetBuyPanelInfo adds it to the MONEY and ACTIVITYNUM counters.
	/// </summary>
	public uint m_buyNum = 0;
	
	/// <summary>
	/// Used as a polling flag: -1 means nothing pending and 0 means success; other values are error
	/// codes. Local check failures in CheckAndSendBuyPack write it too, so screens show them the
	/// same way as server errors. Whoever handles it puts it back to -1.
	/// </summary>
	public int errorNo = -1;

	#endregion

	#region 构造函数

	/// <summary>
	/// 构造函数
	/// </summary>
	public MainBuyManager()
	{
		// Runs here so the reply handler is registered as soon as the manager exists.
		init();
	}

	/// <summary>
	/// 获取实例
	/// </summary>
	/// <returns></returns>
	public static MainBuyManager GetInstance()
	{
		
		if (_instance == null)
		{
			
			_instance = new MainBuyManager();
		}
		return _instance;
	}

	public static void DisposeInstance()
	{
		_instance = null;
	}
	
	private void init()
	{
		m_networkManager = NetWorkManager.GetInstance();
		// Plain assignment replaces whatever handler OnGetMainBuyInfo held, so only one manager
		// receives these replies at a time.
		m_networkManager.OnGetMainBuyInfo = OnGetMainBuyInfo;
        errorNo = -1;
	}

	/// <summary>
	/// 购买金、体、精返回 nGC_MAINBUY_INFO: int32 errorNo (0 成功), uint32 金币为购买成功的次数, 体力、精力为购买获得的数量
	/// </summary>
	private void OnGetMainBuyInfo(byte[] buffer)
	{
		// The count at offset 4 is stored before the status at offset 0. Update polls errorNo, so
		// the count is already in place when a frame sees the status change.
		SetSuccessBuyNum(BitConverter.ToUInt32(buffer, 4));
		errorNo = BitConverter.ToInt32(buffer, 0);
	}
 	#endregion




	public void SetBuyType(moneyType type)
	{
		m_buyType = type;
	}

	public moneyType GetBuyType()
	{
		return m_buyType;
	}




	/// <summary>
	/// 获得购买次数的花费
    /// buyNum代表的是第几次购买
	/// </summary>
	/// <returns></returns>
	public uint GetCostNumByType(moneyType type, uint buyNum = 1)
	{
		// Each case adds buyNum to the number of purchases already counted for that type and reads
		// that type's cost column from the matching table row. Example: with 3 gold purchases made
		// and buyNum 2, row 5's cost_diamond_gold is returned. DIAMOND and unlisted types return
		// 0.
		uint num = 0;
		switch (type)
		{
			case moneyType.ENERGY:    //精力
				 uint energyTimes = RoleManager.getInstance().GetPlayerEnergyTimes()+buyNum;
				 Overall_time_info overallEnergy = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes( energyTimes );
				 num = overallEnergy.cost_diamond_energy;
				break;
			case moneyType.PHYSICAL:    //体力
				uint phyTimes = RoleManager.getInstance().GetPlayerPhyTimes()+buyNum;
				Overall_time_info overallPhy = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes( phyTimes );
				num = overallPhy.cost_diamond_stamina;
				break;
			case moneyType.MONEY:    //金币
				uint goldTimes = RoleManager.getInstance().GetPlayerBuyGoldTimes()+buyNum;
				Overall_time_info overallGold = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes( goldTimes );
				num = overallGold.cost_diamond_gold;
				break;
			case moneyType.DIAMOND:    //钻石
				break;
			case moneyType.ACTIVITYNUM:    //活动查看次数查看次数
				// The activity count is kept in WGCTIME, the same field ResetBuyPanelInfo advances
				// for ACTIVITYNUM.
				uint activityNumTimes = RoleManager.getInstance().WGCTIME+buyNum;
				Overall_time_info overallActivityNum = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes( activityNumTimes );
				num = overallActivityNum.cost_dimond_activity;
				break;
            case moneyType.CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM:    //俱乐部传奇闯关购买次数
				uint legendTimes = RoleManager.getInstance().ClubLegendChallengeTimesBuyNum + buyNum;
				num = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(legendTimes).cost_challenge_times;
				break;
		}

		return num;
	}

	/// <summary>
	/// 获得购买总花费
	/// </summary>
	/// <param name="buynum">购买的次数</param>
	/// <returns></returns>
	public uint GetMultiCostByTypeNum(moneyType type,uint buyNum)
	{
		// Adds the prices of the next buyNum attempts one row at a time, since each attempt can
		// cost a different amount. Example: with 3 gold purchases made and buyNum 3, it sums the
		// gold costs of rows 4, 5 and 6. A buyNum of 0 gives 0.
		uint num = 0;
		for( int i = 0;i < buyNum;i++ )
		{
			num += GetCostNumByType(type,(uint)(i+1));
		}
		return num;
	}

	/// <summary>
	/// 获得剩余购买次数
	/// </summary>
	/// <returns></returns>
	public uint GetBuyLeftTimes(moneyType type)
	{
		// The result is the VIP level's allowance for the type minus the purchases already
		// counted. Example: an allowance of 10 with 7 made gives 3. DIAMOND returns 0.
		uint num = 0;
		ushort _vipLV = RoleManager.getInstance().GetVipLV();
		Vip_lv_info vipInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(_vipLV);
		switch (type)
		{
			case moneyType.ENERGY:    //精力
				 num = vipInfo.energy_buy_times - RoleManager.getInstance().GetPlayerEnergyTimes();
				break;
			case moneyType.PHYSICAL:    //体力
				num = vipInfo.stamina_buy_times - RoleManager.getInstance().GetPlayerPhyTimes();
				break;
			case moneyType.MONEY:    //金币
                 num = vipInfo.gold_buy_times - RoleManager.getInstance().GetPlayerBuyGoldTimes();
				break;
			case moneyType.DIAMOND:    //钻石
				break;
			case moneyType.ACTIVITYNUM:    //活动查看次数查看次数
				num = vipInfo.cup_times - RoleManager.getInstance().WGCTIME;
				break;
            case moneyType.CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM:    //俱乐部传奇闯关购买次数
				num = vipInfo.guild_challenge_times - RoleManager.getInstance().ClubLegendChallengeTimesBuyNum;
				break;
		}

		return num;
	}

	

	public void SetSuccessBuyNum( uint num )
	{
		m_buySuccessNum = num;
	}

	public uint GetSuccessBuyNum()
	{
		return m_buySuccessNum;
	}



	/// <summary>
	/// 刷新界面信息
	/// </summary>
	public void ResetBuyPanelInfo()
	{
        // After a successful reply this advances the local purchase counters without asking the
        // server again. ENERGY and PHYSICAL add one whatever m_buyNum is, while MONEY and
        // ACTIVITYNUM add m_buyNum; for example, 4 gold purchases plus a batch of 3 becomes 7.
        // Types without a case, such as CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM, are left as they are.
        uint num = 0;
		switch (m_buyType)
		{
			case moneyType.ENERGY:    //精力
				num = RoleManager.getInstance().GetPlayerEnergyTimes();
				RoleManager.getInstance().SetPlayerEnergyTimes( ++num,false );
				break;
			case moneyType.PHYSICAL:    //体力
				num = RoleManager.getInstance().GetPlayerPhyTimes();
				RoleManager.getInstance().SetPlayerPhyTimes( ++num,false );
				break;
			case moneyType.MONEY:    //金币
				num = RoleManager.getInstance().GetPlayerBuyGoldTimes() + m_buyNum;
                RoleManager.getInstance().SetPlayerBuyGoldTimes(num, false);
				break;
			case moneyType.DIAMOND:    //钻石
				break;
			case moneyType.ACTIVITYNUM:    //活动查看次数
				num = RoleManager.getInstance().WGCTIME + m_buyNum;
				RoleManager.getInstance().WGCTIME = num;
				break;
		}
	}

    /// <summary>
    /// 检查是否可以发送购买包
    /// </summary>
    /// <param name="buyType">精-体-金</param>
    /// <param name="buyNum">购买次数,默认购买1次</param>
    /// <returns>true 可以发送包 false 不能发送</returns>
    public bool CheckAndSendBuyPack(moneyType _type, int _buyNum = 1 )
    {
        // Type and count are recorded before any check, so they hold this attempt's values even
        // when it returns false. This method only validates; the caller sends with SendBuyPack.
        m_buyType = _type;
        m_buyNum = (uint)_buyNum;
        switch (m_buyType)
        {
			case moneyType.ENERGY:    //精力
				 // Failures go into errorNo of the shared instance, so an open screen's Update
				 // shows them like a server error. Code 77 means no purchases remain for the type.
				 if( GetInstance().GetBuyLeftTimes(moneyType.ENERGY) == 0)
                 {
                     GetInstance().errorNo = 77;
				     return false;
                 }
                 // Refused with code 34 when current energy is already 949 or more; the PHYSICAL
                 // case uses code 33 for the same bound.
                 if( RoleManager.getInstance().GetPlayerEnergy() >= 949 )
                 {
                      GetInstance().errorNo = 34;
				      return false;
                 }

				 break;
			case moneyType.PHYSICAL:    //体力
                if (GetInstance().GetBuyLeftTimes(moneyType.PHYSICAL) == 0)
                {
                     GetInstance().errorNo = 77;
				     return false;
                }
                 if( RoleManager.getInstance().GetPlayerPhy() >= 949 )
                 {
                     GetInstance().errorNo = 33;
				     return false;
                 }
				break;
			case moneyType.MONEY:    //金币
                if (GetInstance().GetBuyLeftTimes(moneyType.MONEY) == 0)
                {
                    GetInstance().errorNo = 77;
                    return false;
                } 
				break;
			case moneyType.DIAMOND:    //钻石
				break;
			case moneyType.ACTIVITYNUM:    //活动查看次数查看次数
                if (GetInstance().GetBuyLeftTimes(moneyType.ACTIVITYNUM) == 0)
                {
                    GetInstance().errorNo = 77;
                    return false;
                }
				break;
		}

		// Runs for every type that passed, including those with no case above. The summed cost of
		// all m_buyNum attempts must not exceed the diamond balance, or the code is 11, which the
		// gold screen turns into a recharge prompt. Example: a balance of 50 against attempts
		// costing 20+20+30=70 gives false.
		if ( RoleManager.getInstance().GetPlayerDiamond() < GetInstance().GetMultiCostByTypeNum( m_buyType,m_buyNum ) )
		{
			GetInstance().errorNo = 11;
			return false;
		}

        return true;
    }

    public void SendBuyPack(moneyType _buyType, int _buyNum)
    {
        //发送购买金 体 精的包
        NetBitStream bitstream = new NetBitStream();
        //创建数据
        byte[] data = new byte[1024];
        //初始化
        data.Initialize();
        //写入tag
        BitConverter.GetBytes(305419896).CopyTo(data, 0);
        //写入数据类型
        int startIndex = 0;
        // The layout is a 4-byte tag at offset 0 and a 2-byte body length at offset 4. The body
        // starts at offset 6 with the message number, type and count. Offset 4 is filled last,
        // once the size is known.
        startIndex += 6;
        //写入type
        //消息号
        BitConverter.GetBytes((ushort)431).CopyTo(data, startIndex);
        startIndex += 2;
        //buy_type  购买类型
        BitConverter.GetBytes((short)(byte)_buyType).CopyTo(data, startIndex);
        startIndex += 1;
        //buytime   第几次购买
        BitConverter.GetBytes((short)(byte)_buyNum).CopyTo(data, startIndex);
        // The index ends at 13 (6+2+1+4), so the length field gets 9 and BodyLength is 9. The rest
        // of the 1024-byte buffer stays zero.
        startIndex += 4;
        //装载包体长度 
        if (startIndex >= 4)
        {
            // The length counts everything after the 4-byte tag, including the length field
            // itself.
            BitConverter.GetBytes((ushort)(startIndex - 4)).CopyTo(data, 4);
        }
        else
        {
            return;
        }
        //转换byte[] to bitstream
        bitstream.BYTES = data;
        bitstream.BodyLength = startIndex - 4;
        // Nothing waits here; the result arrives later through OnGetMainBuyInfo, and the screen
        // picks it up in Update.
        NetWorkManager.GetInstance().SendToGameServer(bitstream);
        Debug.Log("发送主界面购买精、体、金的消息包至服务器");
    }

}

#endregion

/// <summary>
/// 获得金币界面
/// </summary>
public class BuyGoldCoinUI : UIRootControl
{
	/// <summary>
	/// Count shown on screen, kept in the range 0..leftTimes by SetBuyNum and sent as the purchase
	/// count on confirm.
	/// </summary>
	private int m_buyNum = 1;

	private DataManager commonDataManager;

	private MainBuyManager mainBuyMgr;

	private UILabel lb_totalDiamond;

	private UILabel lb_totalGoldCoin;

	private UILabel lb_leftTimes;

	/// <summary>
	/// Remaining gold purchases, read once in InitUI during Awake; Show does not recompute it.
	/// </summary>
	private int leftTimes;

	private moneyType m_buyType;

	private UILabel lb_buyNum;

	/// <summary>
	/// Total diamond cost for m_buyNum, kept for the success note shown after the reply.
	/// </summary>
	private uint m_costMoney;

    #region
	void Awake()
	{
		
		// Needs a scene object named _SceneManager with a DataManager, used to open and close the
		// input blocker around a request.
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

		mainBuyMgr = MainBuyManager.GetInstance();

		InitUI();
	}

	/// <summary>
	/// 初始化UI
	/// </summary>
	void InitUI()
	{
		lb_totalDiamond = transform.FindChild("Body/Bg_GoodsIcon/CenterInfo/Label_3").GetComponent<UILabel>();

		lb_totalGoldCoin = transform.FindChild("Body/Bg_GoodsIcon/CenterInfo/Label_1").GetComponent<UILabel>();

		lb_leftTimes = transform.FindChild("Header/Label_TodayTimes_2").GetComponent<UILabel>();

		// Read before SetBuyNum(1) below, which clamps against it.
		leftTimes = (int)mainBuyMgr.GetBuyLeftTimes( moneyType.MONEY );
		lb_leftTimes.text = UnityHelp.COLORString_Yellow + leftTimes.ToString() + "[-]";

		lb_buyNum = transform.FindChild ("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel> ();

        Transform itemTrans = transform.FindChild("Body/Bg_GoodsIcon/ItemGoodsUI");
        PromptGoodsInfoStruct goodsinfo = new PromptGoodsInfoStruct();
        goodsinfo.goods_id = 40001;
        goodsinfo.goods_type = 4;
        goodsinfo.goods_num = 1;
        itemTrans.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsinfo);

		// Starts at one, or at zero if none remain, and fills the cost and gold labels.
		SetBuyNum (1);
	}

	public void Show( object param = null ) 
	{
		ResetLabel();
		//设置动画
		UnityHelp.PlayWindowScaleInAniamtion( this.gameObject );
	}

	#endregion

	/// <summary>
	/// 重新赋值Label
	/// </summary>
	void ResetLabel()
	{
		transform.FindChild( "Header/Label" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 19001 );

		transform.FindChild( "Header/Label_TodayTimes_1" ).GetComponent<UILabel>().text 
			= UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById( 19002 ) + "[-]";

		transform.FindChild( "Header/Label_TodayTimes_3" ).GetComponent<UILabel>().text 
			= UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById( 19003 ) + "[-]";

		transform.FindChild( "Body/Bg_GoodsIcon/CenterInfo/Label_2" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 19009 );

		transform.FindChild( "Body/Lb_SelectNum" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 27012 );

		transform.FindChild( "Body/Btn_Determine/Lb_Determine" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 19010 );

		transform.FindChild( "Body/Btn_Cancle/Lb_Cancle" ).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 11001 );
	}

	/// <summary>
	/// 界面隐藏
	/// </summary>
	public void Hide()
	{
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
	}

	/// <summary>
	/// 设置购买次数
	/// </summary>
	void SetBuyNum( int num )
	{
		// Clamps the requested count. With 5 left, 12 becomes 5, 0 or -9 becomes 1, and 3 stays 3.
		// With none left the count is always 0.
		if (leftTimes > 0) 
		{
			if (num >= leftTimes) 
			{
				m_buyNum = leftTimes;
			} 
			else if (num <= 0) 
			{
				m_buyNum = 1;
			} 
			else 
			{
				m_buyNum = num;
			}
		} 
		else 
		{
			m_buyNum = 0;
		}


		lb_buyNum.text = m_buyNum.ToString();

		// The cost sums the per-attempt prices, so it can grow faster than the count.
		m_costMoney = (uint)mainBuyMgr.GetMultiCostByTypeNum( moneyType.MONEY,(uint)m_buyNum );
		lb_totalDiamond.text = UnityHelp.COLORString_LightGreen + m_costMoney.ToString () + "[-]";

		// Gold shown is the count times the value of overall parameter 2007.
		lb_totalGoldCoin.text = UnityHelp.COLORString_Yellow 
			+ (m_buyNum * StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2007).parameter_value).ToString() + "[-]";
	}

	/// <summary>
	/// 服务器返回结果
	/// </summary>
	void Update()
	{
		// Polls the shared errorNo every frame. It leaves -1 when a reply arrives or a local check
		// fails, and is set back to -1 below so each result is handled once.
		if ( mainBuyMgr.errorNo != -1 )
		{
			if ( mainBuyMgr.errorNo == 0 )
			{
				PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
                // Uses the type stored for the last request; only MONEY shows a note, filled with
                // the cost, the count and the server's success count.
                moneyType type = mainBuyMgr.GetBuyType();
				switch( type )
				{
					case moneyType.MONEY:
						string[] temp = new string[]{ m_costMoney.ToString(),m_buyNum.ToString(),mainBuyMgr.GetSuccessBuyNum().ToString() };
						UnityHelp.ShowNoteUIByErrorID( this,88,temp,null,2 );  //系统自动弹出[花费%s钻石,购买%s次差异%s次成功]
					break;
				}
				
				// Local counters advance only on success, before the window closes.
				mainBuyMgr.ResetBuyPanelInfo();

				Hide();
			}
			else if ( mainBuyMgr.errorNo == 11 )
			{
                // Code 11 comes from the diamond check. The prompt is tagged 11 so that
                // PromptBoxResponse can open the recharge screen when the player confirms.
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118),
                                                 UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			}
			else
			{
				string content = ErrorManger.GetTextByErrorNO( mainBuyMgr.errorNo );
				UnityHelp.ShowNoteUIByMsg( this,content );
			}
			mainBuyMgr.errorNo = -1;

			// Closes the blocker opened by Btn_Determine; this also runs for local check failures.
			commonDataManager.CloseBlocklayer();
		}
	}

	#region button response

	/// <summary>
    /// 自类重写实现函数
    /// </summary>
    /// <param name="btnName">被点击的按钮名字</param>
    public override void ButtonClick(string btnName)
    {
        switch( btnName )
        {

			// All four steppers go through SetBuyNum, so going past either end lands on the
			// nearest allowed count.
			case "Btn_OneAdd":    //加一次
				SetBuyNum( m_buyNum+1 );
				break;
			case "Btn_TenAdd":    //加十次
				SetBuyNum( m_buyNum+10 );
				break;
			case "Btn_OneReduce":    //减一次
				SetBuyNum( m_buyNum-1 );
				break;
			case "Btn_TenReduce":    //减十次
				SetBuyNum( m_buyNum-10 );
				break;
			case "Btn_Determine":    //确定
				// When the check fails, errorNo is already set and Update shows the error on the
				// next frame. When it passes, the blocker stays up until Update handles the reply.
				if ( mainBuyMgr.CheckAndSendBuyPack( moneyType.MONEY,m_buyNum ) )
				{
					commonDataManager.OpenBlocklayer(NGUITools.GetRoot( this.gameObject ).transform,"",1f,100);
                    mainBuyMgr.SendBuyPack(moneyType.MONEY, m_buyNum);
				}
				break;

            case "Btn_Close":    //关闭
            case "Mask":
			case "Btn_Cancle":    //取消
				Hide();
            
				break;

        }
    }

    /// <summary>
    /// 弹出框回调事件
    /// </summary>
    /// <param name="msgTag">弹出框标识</param>
    /// <param name="resultTag">按钮类型</param>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
		// Only tag 11 with the confirm button does anything; other responses are ignored.
		if ( msgTag == 11)
		{
			switch( resultTag )
			{
				case PROMPTBOXTAG.DETERMINE:
					commonDataManager.OpenFunctionUI( "Recharge_UI",1, null, null, null, null );
					break;
			}
		}
    }

    #endregion
}
