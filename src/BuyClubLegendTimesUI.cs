/*
 * A popup for buying one extra club legend challenge attempt. Awake caches the scene DataManager
 * and the ClubDataManager singleton. Show fills the labels with tip text, the price of one
 * purchase and the remaining purchases for today, then plays the scale-in animation. The OK button
 * covers the UI with a block layer and sends the buy request. Update polls the club manager's
 * reply flag and branches on the returned error id: success notes the purchase and closes, id 11
 * offers a recharge prompt whose confirm opens Recharge_UI, and any other id shows its error note.
 */
using UnityEngine;

public class BuyClubLegendTimesUI : UIRootControl
{
	DataManager commonDataManager;				// 公共数据
	ClubDataManager clubDataManager;			// 工会数据
	/// <summary>
	/// Set in InitUI for a quantity of 1 and reused in the success note, so the note reports the
	/// same price the window showed; it stays 0 until Show has run.
	/// </summary>
	uint cost;									// 消耗
	
	/// <summary>
	/// Both managers are cached here, so ButtonClick, PromptBoxResponse and Update can use them
	/// once the window exists; the scene must contain an object named "_SceneManager" carrying a
	/// DataManager.
	/// </summary>
	void Awake()
	{
		// 公共数据
        commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager>();
		
		// 工会数据
		clubDataManager = ClubDataManager.GetInstance() as ClubDataManager;
	}
	
	// 初始化界面
	private void InitUI()
	{
		// Each label is wrapped in a colour prefix and "[-]", which closes the colour in NGUI's
		// BBCode markup.
		transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_1").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(19002) + "[-]";		// 今日可购买
		transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_3").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(19003) + "[-]";		// 今日已购买
		transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(19009);															// 购买
		transform.FindChild("Sp_WinBodyBg/Btn_Cancle/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11001);																			// 取消
		transform.FindChild("Sp_WinBodyBg/Btn_OK/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(19010);																				// 购买
		transform.FindChild("Sp_WinHeadBg/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2385);																				// 购买工会挑战次数
		transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_1").GetComponent<UILabel>().text = UnityHelp.COLORString_Quality_4 + UnityHelp.GetTipsStringById(23000) + " 1 " + UnityHelp.GetTipsStringById(2060) + "[-]";		// 恢复1次挑战次数
		
		cost = MainBuyManager.GetInstance().GetCostNumByType(moneyType.CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM, 1);
		transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_3").GetComponent<UILabel>().text = UnityHelp.COLORString_LightGreen + cost + "[-]";		// 钻石数量
		// Read fresh on every Show, so reopening the window reflects purchases made since it was
		// last shown.
		transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_2").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + MainBuyManager.GetInstance().GetBuyLeftTimes(moneyType.CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM)
																							 + "[-]";		// 今日可购买次数
	}
	
	// Use this for initialization
	public void Show (object param = null)
    {
		// 初始化UI
		InitUI();
	    
        // InitUI runs before the animation, so the labels already hold their values as the window
        // scales in.
        UnityHelp.PlayWindowScaleInAniamtion(this.gameObject);
	}
	
	public void Hide ()
    {
        // Hide only plays the scale-out animation; this window is not added to or removed from
        // UIPageManager's list.
        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
	}
	
	public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
			// 购买
			case "Btn_OK":
				{
					// The block layer covers the UI root so no further input is taken until Update
					// sees the reply and closes it.
					commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, "");
					// The reply arrives later; it is picked up through
					// bClubLegendChallengeTimesBuyMsgReturn in Update, not through a return value.
					clubDataManager.RequestClubLegendBuyChallengeTimes();
				}
				break;
			// 取消
			case "Btn_Cancle":
			case "Btn_Close":
			case "Mask":
			{
				Hide();
			}
			break;
        }
	}
	
	// 弹框回调
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (msgTag)
        {
			// 钻石不足
			case 11:
				// Any answer other than confirm returns at once and leaves this window open.
				if(resultTag != PROMPTBOXTAG.DETERMINE)
				{
					return;
				}
				// 跳转充值界面
                commonDataManager.OpenFunctionUI("Recharge_UI", 1);
				break;
        }
    }
	
	void Update()
	{
		if(clubDataManager.bClubLegendChallengeTimesBuyMsgReturn)
		{
			// The flag is cleared first so a single reply is handled only once.
			clubDataManager.bClubLegendChallengeTimesBuyMsgReturn = false;
			
			commonDataManager.CloseBlocklayer();
			
			if(clubDataManager.clubLegend_challengeTimesBuyMsgErrorId == 0)
			{
				// 提示购买成功
				UnityHelp.ShowNoteUIByErrorID(this, 2384, new string[]{"1", cost.ToString()});
				// The window closes only on success; on id 11 or any other error it stays open so
				// the player can recharge or try again.
				Hide();
			}
			else if(clubDataManager.clubLegend_challengeTimesBuyMsgErrorId == 11)
			{
				// 提示钻石不足，是否充值
				UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1,
					UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			}
			else
			{
				// 提示购买错误
				UnityHelp.ShowNoteUIByErrorID(this, (short)clubDataManager.clubLegend_challengeTimesBuyMsgErrorId);
			}
		}
	}
}
