/*
 * Drives a purchase dialog that buys energy or physical points, with the kind taken from
 * MainBuyManager each time Show runs. Show fills the fixed labels, reads the buy type, builds the
 * title, gain amount, icon, cost and remaining-times labels, then scales the window in. The OK
 * button asks the manager to check and send a purchase while a block layer covers the screen.
 * Update polls the manager's errorNo every frame, where -1 means no pending result. It shows a
 * reward prompt, a recharge prompt or an error note, then resets errorNo and closes the block
 * layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyEnergyPhysicalUI : UIRootControl {

    DataManager commonDataManager = null;
	MainBuyManager mainBuyMgr = null;
	/// <summary>
	/// Set only in Show; InitUI and the OK button both read it, so it must be filled before either
	/// runs.
	/// </summary>
	moneyType m_buyType;

	/// <summary>
	/// InitUI runs in Show, once m_buyType holds the current buy type.
	/// </summary>
	void Awake() {
		commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager> ();
		mainBuyMgr = MainBuyManager.GetInstance ();
	}
	
	void InitUI() {
		UILabel Label_Title = transform.FindChild("Sp_WinHeadBg/Label_Title").GetComponent<UILabel>();
		UILabel Label_1 = transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_1").GetComponent<UILabel>();
		UISprite Sp_GoodsIcon = transform.FindChild("Sp_WinBodyBg/CenterInfo/Sp_GoodsIcon").GetComponent<UISprite>();
		Transform itemUI = transform.FindChild ("Sp_WinBodyBg/ItemGoodsUI");

		PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct ();

		if(m_buyType == moneyType.ENERGY) {
			Label_Title.text = UnityHelp.GetTipsStringById(19008);
			// The gain label shows the configured amount only while the current value is below a
			// second configured parameter; at or above it, 0 is shown instead.
			if(RoleManager.getInstance().GetPlayerEnergy() < StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2004).parameter_value) {
				Label_1.text = UnityHelp.COLORString_Quality_4+ StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2003).parameter_value.ToString () + "[-]";
			}
			else{
				Label_1.text = UnityHelp.COLORString_Quality_4+ 0 + "[-]";
			}
			AssetsManager.GetInstance().SetUIAtlas(Sp_GoodsIcon, "NAtlas", "pro_Energy", true);
			goodsInfo.goods_id = 60001;
			goodsInfo.goods_type = 6;
			// The item widget gets a count of 0 here; a real count is only filled in Update after
			// a successful purchase.
			goodsInfo.goods_num = 0;
		}
		else if(m_buyType == moneyType.PHYSICAL) {
			Label_Title.text = UnityHelp.GetTipsStringById(19007);
			if(RoleManager.getInstance().GetPlayerPhy() < StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2006).parameter_value) {
				Label_1.text = UnityHelp.COLORString_LightBlue+ StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2005).parameter_value.ToString () + "[-]";
			}
			else{
				Label_1.text = UnityHelp.COLORString_LightBlue+ 0 + "[-]";
			}
			AssetsManager.GetInstance().SetUIAtlas(Sp_GoodsIcon, "NAtlas", "pro_Power", true);
			goodsInfo.goods_id = 50001;
			goodsInfo.goods_type = 5;
			goodsInfo.goods_num = 0;
		}
		
		// For any other buy type neither branch runs, so the widget receives a default goods
		// struct.
		itemUI.GetComponent<ItemGoodsUI> ().SetGoodsInfo (goodsInfo, true, null, false, false);
		
		// Cost is queried for a quantity of 1, the same quantity the OK button sends.
		transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_3").GetComponent<UILabel>().text = UnityHelp.COLORString_LightGreen + MainBuyManager.GetInstance().GetCostNumByType(m_buyType, 1) + "[-]";
		transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_2").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + MainBuyManager.GetInstance().GetBuyLeftTimes(m_buyType).ToString() + "[-]";
	}

    public void Show(object param = null)
    {
    	ResetLabel ();
    	// The type is read fresh on every Show, so callers must call SetBuyType before opening
    	// this window.
    	m_buyType = MainBuyManager.GetInstance().GetBuyType();
		InitUI ();

		UnityHelp.PlayWindowScaleInAniamtion (gameObject, null, null, null);
    }

    void ResetLabel()
    {
		transform.FindChild ("Sp_WinHeadBg/Label_TodayTimes_1").GetComponent<UILabel> ().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById (19002) + "[-]";
		transform.FindChild ("Sp_WinHeadBg/Label_TodayTimes_3").GetComponent<UILabel> ().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById (19003) + "[-]";
		transform.FindChild ("Sp_WinBodyBg/CenterInfo/Label_2").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (19009);
		transform.FindChild ("Sp_WinBodyBg/Btn_Cancle/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (11001);
		transform.FindChild ("Sp_WinBodyBg/Btn_OK/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (19010);
    }

    public void Hide()
    {
    	UnityHelp.PlayWindowScaleOutAnimation (gameObject, null, null, null);
    }

    public override void ButtonClick(string btnName) {
        switch (btnName) {
        	case "Btn_OK": {
				// The block layer opens only when the check passes; Update closes it once the
				// manager writes a result into errorNo.
				if(mainBuyMgr.CheckAndSendBuyPack(m_buyType, 1)) {
					commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,"");
					mainBuyMgr.SendBuyPack(m_buyType, 1);
				}
        		break;
        	}
        	case "Btn_Cancle":
        	case "Btn_Close":
        	case "Mask": {
        		Hide();
        		break;
        	}
        }
    }


	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		switch (msgTag) {
			// Tag 11 is the one Update passes for errorNo 11, so confirming that prompt opens the
			// recharge screen; cancel does nothing here.
			case 11:
			{
				switch (resultTag) {
					case PROMPTBOXTAG.DETERMINE:
						commonDataManager.OpenFunctionUI("Recharge_UI", 1);
						break;
				}
				break;
			}
		}
	}

	void Update(){
		if (mainBuyMgr.errorNo != -1) {
			if(mainBuyMgr.errorNo == 0){
				PromptGoodsInfoStruct pgis = new PromptGoodsInfoStruct();
				// Uses the manager's current buy type rather than m_buyType.
				switch (mainBuyMgr.GetBuyType())
				{
				case moneyType.ENERGY:
					pgis.goods_id = 60001;
					pgis.goods_type = 6;
					// The count actually bought comes from the manager, cast from its own type to
					// int.
					pgis.goods_num = (int)mainBuyMgr.GetSuccessBuyNum();
					break;
				case moneyType.PHYSICAL:
					pgis.goods_id = 50001;
					pgis.goods_type = 5;
					pgis.goods_num = (int)mainBuyMgr.GetSuccessBuyNum();
					break;
				}
				List<PromptGoodsInfoStruct> rewardGoodsList = new List<PromptGoodsInfoStruct>();
				rewardGoodsList.Add(pgis);
				UnityHelp.ShowPromptBoxByGoods (this, 0, rewardGoodsList,null, PROMPTBOXTYPE.ONLY_DETERMINE);
				mainBuyMgr.ResetBuyPanelInfo();
				Hide();
			}
			else if(mainBuyMgr.errorNo == 11){
				UnityHelp.ShowPromptBoxByErrorID(this,11,11,null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			}
			else{
				string strContent = ErrorManger.GetTextByErrorNO(mainBuyMgr.errorNo);
				UnityHelp.ShowNoteUIByMsg(this, strContent, null, 2, true);
			}
			// Setting errorNo back to -1 makes each result handled on exactly one frame.
			mainBuyMgr.errorNo = -1;
			commonDataManager.CloseBlocklayer();
		}

	}

}
