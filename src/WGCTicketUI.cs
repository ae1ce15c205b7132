/*
 * Confirmation popup for buying one more activity attempt. Awake fills the fixed texts, and Start
 * shows the remaining purchases and the cost taken from MainBuyManager. Pressing OK sends the
 * purchase and covers the UI with a block layer. Update then waits for MainBuyManager.errorNo to
 * leave -1, reports success or the error text, clears the code, removes the block layer and tells
 * the opening WinterGoldenCupUI, passed in through Show, to refresh its ticket display.
 */
using UnityEngine;

public class WGCTicketUI : UIRootControl
{
    private DataManager commonDataManager;
    private MainBuyManager mainBuyMgr;
    private Transform sendobj, leftTimelabel, costLabel;

    private void Awake()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        mainBuyMgr = MainBuyManager.GetInstance();

        // [-] is NGUI's end-of-colour markup, closing the colour that the prefix applies.
        transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_1").GetComponent<UILabel>().text =
            UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(19002) + "[-]";
        transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_3").GetComponent<UILabel>().text =
            UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(19003) + "[-]";

        UILabel label1 = transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_1").GetComponent<UILabel>();
        overall_parameter_info barParaeter = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(2001u);
        label1.text = barParaeter.parameter_value.ToString();
        transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(19009);

        transform.FindChild("Sp_WinBodyBg/Btn_Cancle/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11001);
        transform.FindChild("Sp_WinBodyBg/Btn_OK/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(19010);

        leftTimelabel = transform.Find("Sp_WinHeadBg/Label_TodayTimes_2");
        costLabel = transform.Find("Sp_WinBodyBg/CenterInfo/Label_3");
    }
	void Start () {
        setInfo();
	}

    private void setInfo()
    {
        leftTimelabel.GetComponent<UILabel>().text = mainBuyMgr.GetBuyLeftTimes(moneyType.ACTIVITYNUM).ToString();
        costLabel.GetComponent<UILabel>().text = mainBuyMgr.GetCostNumByType(moneyType.ACTIVITYNUM, 1).ToString();
    }
	
    void Update()
    {
        // -1 means no buy result is pending; any other value is a reply code, with 0 meaning
        // success.
        if (mainBuyMgr.errorNo != -1)  //有相关请求结果
        {
            if (mainBuyMgr.errorNo == 0)
            {
                // Destroy inside Hide is deferred to the end of the frame, so the rest of this
                // block still runs on this object.
                Hide();
                mainBuyMgr.ResetBuyPanelInfo();
            }
            else
            {
                string failReason = ErrorManger.GetTextByErrorNO(mainBuyMgr.errorNo);
                UnityHelp.ShowNoteUIByMsg(this, failReason);
            }
            // Resetting to -1 keeps the next Update from handling the same reply again.
            mainBuyMgr.errorNo = -1;
            commonDataManager.CloseBlocklayer();            
            // sendobj comes from Show's param, so whoever opens this popup must pass its own
            // Transform, and that Transform must carry a WinterGoldenCupUI.
            sendobj.GetComponent<WinterGoldenCupUI>().ticketInfo();
        }
    }

    public void Show(object param = null)  //显示ui界面函数
    {
        sendobj = param as Transform;
        this.gameObject.SetActive(true);
    }

    public void Hide()                //隐藏ui界面函数
    {
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_OK":
                // CheckAndSendBuyPack gates the send: only when it returns true is input blocked
                // and the request sent, which is what later gives Update a reply to handle.
                if (mainBuyMgr.CheckAndSendBuyPack(moneyType.ACTIVITYNUM, 1))
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);
                    mainBuyMgr.SendBuyPack(moneyType.ACTIVITYNUM, 1);
                }
                break;
            case "Btn_Close":
            case "Btn_Cancle":
                Hide();
                break;
            default:
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == 11)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:    
                    commonDataManager.OpenFunctionUI("Recharge_UI", 1);
                    break;
            }
        }
    }
}
