/*
 * Shows the login gift window: one row per login gift, with claiming allowed only on the row for
 * the player's consecutive login count, capped at 7. It also scrolls the grid toward that row.
 * Show registers OnReceived, and a coroutine loads both prefabs before ShowGift builds the rows.
 * To claim, ButtonClick stores the pressed row in selectedItem and sends the request. OnReceived
 * then sets flags, and Update closes the block layer and reports the reward. IsShowIcon is static
 * and uses the same day rule to decide the red dot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LoginGiftUI : UIRootControl
{	
	/// <summary>
	/// The row whose receive button was pressed last. OnReceived and OnReward both read it.
	/// </summary>
	private GiftListItemUI selectedItem;

	private bool isReceivedMsg;

	private UIGrid grid;
	private List<Gift_Login_info> receiveableGiftList = new List<Gift_Login_info>();

	void Update()
	{
		if(isReceivedMsg)
		{
			isReceivedMsg = false;
			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
			
			OnReward();
		}
	}

	//显示登陆礼包界面 RoleManager.getInstance().GetContinueLoginNum(),需要判断如果连续登录大于7天，只算连续登录7天
	public void Show(object param = null)
	{
		// A param that is not a Transform becomes null through "as", which makes the window a root
		// object.
		transform.parent = param as Transform;

		gameObject.SetActive(true);
		NetWorkManager.GetInstance().OnGiftReceive = OnReceived;
		grid = transform.FindChild("MainUI/ScrollView/Grid").GetComponent<UIGrid>(); ;

		transform.FindChild("MainUI/Top/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12028);
        transform.FindChild("MainUI/Top/Hint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17058);
		
		//播放窗口动画
		UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());

		new Task(LoadGiftListItemUI(), true);
	}

    /// <summary>
    /// Returns true only if a gift exists for the capped login day and has not been claimed. For
    /// example, 10 consecutive days is treated as day 7.
    /// </summary>
    public static bool IsShowIcon()
    {
        //显示红点
        List<Gift_Login_info> receiveableGiftList = StandardDataScript.GetInstance().GetLoginGiftList();
        uint receivableDay = RoleManager.getInstance().GetContinueLoginNum();
        receivableDay = receivableDay > 7 ? 7 : receivableDay;
        for (int i = 0; i < receiveableGiftList.Count; i++)
        {
            if (receiveableGiftList[i].continue_login_day == receivableDay)
            {
                if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LOGIN, receiveableGiftList[i].gift_id))
                {
                    return true;
                }
            }
        }

        return false;

    }

	//等待资源加载
	private IEnumerator LoadGiftListItemUI()
	{

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("LvGiftListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("LvGiftListItemUI", "sceneUI/MainUI/LvGiftListItemUI.unity3d", false));
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }

		ShowGift();
	}

	/// <summary>
	/// The gameObject parameter hides the component's own gameObject. It is the container set by
	/// SetReceiveBtnState, which is the gift row.
	/// </summary>
	public override void ButtonClick(string btnName, GameObject gameObject)
	{
		switch (btnName)
		{
			case "Btn_Receive":
				//请求领取这个奖励
				selectedItem = gameObject.GetComponent<GiftListItemUI>();
				SendReceiveMsg();
				break;
            case "Mask":
			case "Btn_Close":
				//关闭UI
				UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.LoginGiftUI);
				UnityHelp.PlayWindowScaleOutAnimation(this.gameObject, delegate()
				{
					this.gameObject.SetActive(false);
					AssetsManager.GetInstance().UnloadUIAtlasbyUIName("FirstRechargeGiftUIAtlas");
					AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GrowUpPlanUIAtlas");
					Destroy(this.gameObject);
				},null,UnityHelp.GetFitScreenScale());
				break;
		}
	}

	private void ShowGift()
	{
		GameObject lvGift = AssetsManager.GetInstance().GetUIObject("LvGiftListItemUI");
		GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

		// GetGridOffset sets the starting Y so the current day's row is in view.
		grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, GetGridOffset(), 0);
		//当前第几天
		List<Gift_Login_info> receiveableGiftList = StandardDataScript.GetInstance().GetLoginGiftList();
        uint receivableDay = RoleManager.getInstance().GetContinueLoginNum();
        receivableDay = receivableDay > 7 ? 7 : receivableDay;

		for (int i = 0; i < receiveableGiftList.Count; i++)
		{
			
			Transform item = Instantiate(lvGift.transform) as Transform;
			item.parent = grid.transform;
			item.localPosition = Vector3.zero;
			item.localScale = Vector3.one;
			item.GetComponent<BoxCollider>().enabled = false;

			//显示礼包物品
			item.GetComponent<GiftListItemUI>().Show(receiveableGiftList[i].gift_id, (ushort)receiveableGiftList[i].continue_login_day, itemGoodsUIPre.transform, this);
			item.FindChild("Title").GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(17059), receiveableGiftList[i].continue_login_day);
			// Rows for other days are disabled. The current day's row shows as claimed if the gift
			// is already taken, and as claimable otherwise.
			if (receiveableGiftList[i].continue_login_day != receivableDay)
			{
				item.GetComponent<GiftListItemUI>().SetReceiveBtnState(false);
			}
			else if (RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LOGIN, (uint)receiveableGiftList[i].gift_id))
			{
				item.GetComponent<GiftListItemUI>().SetReceived();
			}
			else
			{
				item.GetComponent<GiftListItemUI>().SetReceiveBtnState(true, this);
			}
			
			grid.repositionNow = true;
			item.GetComponent<BoxCollider>().enabled = true;
		}
	}

	/// <summary>
	/// Starts at 132 and adds 174 for each row before the current day. If that row is one of the
	/// last two, it subtracts 145 times the number of rows from it to the end. With 7 gifts: i=2
	/// gives 480, i=5 gives 1002-290=712, and i=6 gives 1176-145=1031. If no row matches, it
	/// returns 132.
	/// </summary>
	private float GetGridOffset()
	{
		float pos = 132;
		List<Gift_Login_info> receiveableGiftList = StandardDataScript.GetInstance().GetLoginGiftList();
        uint receivableDay = RoleManager.getInstance().GetContinueLoginNum();
        receivableDay = receivableDay > 7 ? 7 : receivableDay;
		for (int i = 0; i < receiveableGiftList.Count; i++)
		{
			if (receiveableGiftList[i].continue_login_day == receivableDay)
			{
				int temp = receiveableGiftList.Count - i;
				if (temp < 3)
				{  
                    return pos - 145 * temp;
				}
				else
				{
					return pos;
				}
			}
			else
			{
				pos += 174;
			}
		}
		return 132;
	}

	//领取
	private void SendReceiveMsg()
	{
		// Uses the same 3-byte layout as other gift claims: the login gift type, then the row's
		// giftTypeId, which ShowGift sets to the login day.
		byte[] bufferIn = new byte[3];
		int offset = 0;
		BitConverter.GetBytes((short)GIFTTYPE.GIFTTYPE_LOGIN).CopyTo(bufferIn, offset);
		offset += 1;
		BitConverter.GetBytes(selectedItem.GetComponent<GiftListItemUI>().giftTypeId).CopyTo(bufferIn, offset);

		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, bufferIn);

		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);

		Debug.Log("发送领取登录礼包的消息至服务器");
	}

	/// <summary>
	/// On a result of 0, marks the selected row so its own Update shows the prompt, and records the
	/// claim under the row's giftId.
	/// </summary>
	public void OnReceived(byte[] buffer)
	{
		int offset = 0;
		uint nResult = BitConverter.ToUInt32(buffer, offset);
		if (nResult == 0)
		{
			selectedItem.isReceived = true;
			GC_GIFT_INFO bean;
			bean = new GC_GIFT_INFO();//定义结构实例
			bean.bReceive = 1;//是否已领取：GIFT_NOTRECEIVE领取，GIFT_RECEIVED已领取
			bean.bType = (byte)GIFTTYPE.GIFTTYPE_LOGIN;//礼包类型
			bean.GiftID = selectedItem.giftId;//对应礼包ID
			RoleManager.getInstance().m_GiftInfoList.Add(bean);
			MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
		}

		isReceivedMsg = true;
	}


    /// <summary>
    /// Runs after every reply, success or failure. It reports the first reward whose goods_id is
    /// 30001, with its count, to TalkingDataPlug.
    /// </summary>
    private void OnReward()
    {
        foreach (PromptGoodsInfoStruct info in selectedItem.itemList)
        {
            if (info.goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(info.goods_num, TalkingDataPlug.Reward.OnLineGift);
                break;
            }
        }
    }
}
