/*
 * Shows a daily recharge or daily consumption event window, chosen by the event's type. It shows
 * today's progress toward the event threshold, lists the current day's reward items and lets the
 * player claim them. Show reads the event id and runs Init to load event data and set labels, then
 * a coroutine loads the item prefab before LoadGift and SetReceiveBtn run. A claim goes to the
 * game server, and OnReceived, which Init registers as the network gift callback, records the
 * result in flags. Update reads those flags on a later frame to close the block layer and show the
 * prompt. curGift, giftType and itemList are shared across all of these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 每日充值消费活动UI
/// </summary>
public class DailyChargeRewardUI : UIRootControl
{
	/// <summary>
	/// Used only by the Btn_Charge case to open the recharge UI.
	/// </summary>
	private DataManager _dataManager;
	private UIGrid rewardGrid;

	private UIGrid previewGrid;

	/// <summary>
	/// Set by LoadGift to the gift whose dailyNum matches the current event day. Its index is sent
	/// in the claim request, checked in SetReceiveBtn and stored on a successful reply.
	/// </summary>
	private gift_event_info curGift;

	private Transform btn_receive;

	private operation_event_info operationEventInfo;

	private GIFTTYPE giftType;

	/// <summary>
	/// Set by OnReceived on every reply, whatever the result. Update clears it after closing the
	/// block layer.
	/// </summary>
	private bool isReceivedMsg;

	/// <summary>
	/// Set only when the server result is 0. Update clears it after showing the reward prompt.
	/// </summary>
	private bool isReceivedSuc;

	private bool isRewardPreviewLoaded;

	/// <summary>
	/// Holds the current day's rewards, filled by AddItem from at most six reward columns.
	/// </summary>
	public List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();

	/// <summary>
	/// The threshold the day's total must reach, taken from the first gift entry of the event.
	/// </summary>
	private uint baseChargeNum;

	private uint todayChargeNum;

	public uint eventId;

	/// <summary>
	/// Network replies arrive through OnReceived, which only sets flags, so the UI work for a reply
	/// happens here. On success the received items are shown and the button is locked with the text
	/// of tip 62.
	/// </summary>
	private void Update()
	{
		if (isReceivedMsg)
		{
			isReceivedMsg = false;

			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();

			if (isReceivedSuc)
			{
				isReceivedSuc = false;

				// Passes the prompt box a separate list that holds the same entries, not the field
				// itself.
				List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();

				foreach (PromptGoodsInfoStruct pro in this.itemList)
				{
					itemList.Add(pro);
				}

				UnityHelp.ShowPromptBoxByGoods(this, 0, itemList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);

				EnableBtn(false, UnityHelp.GetTipsStringById(62));
			}
		}
	}

	public void Show(object param = null)
	{
		// param must be a boxed uint. Unboxing any other type, including a boxed int, throws
		// InvalidCastException.
		eventId = (uint)param;

		UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());

		// Init must finish before the coroutine starts, because LoadGift needs operationEventInfo
		// for GetDay and SetReceiveBtn needs giftType, todayChargeNum and baseChargeNum.
		Init();

		new Task(DynamicLoadUIAssets(), true);
	}
	//初始化活动数据
	private void Init()
	{
		// This is an assignment, so it replaces whatever gift handler another window registered
		// before.
		NetWorkManager.GetInstance().OnGiftReceive = OnReceived;

		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		previewGrid = transform.FindChild("RewardPreview/ScrollView/Grid").GetComponent<UIGrid>();
		rewardGrid = transform.FindChild("Grid").GetComponent<UIGrid>();
		btn_receive = transform.FindChild("Btn_Receive");
		//查找活动
		operationEventInfo = StandardDataScript.GetInstance().GetOperationEventInfoById(eventId);
		//每日消费
		if (operationEventInfo.event_type == 5)
		{
			giftType = GIFTTYPE.GIFTTYPE_DAYLIY_CONSUMPTION;
			todayChargeNum = RoleManager.getInstance().GetEventPayNumDaily();
			transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2170);
			transform.FindChild("BG/Hint/Lb_Hint_Left").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2171);
			transform.FindChild("ChargeNum/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2172);
		}
		//每日充值
		else if (operationEventInfo.event_type == 4)
		{
			giftType = GIFTTYPE.GIFTTYPE_DAYLIY_RECHARGE;
			todayChargeNum = RoleManager.getInstance().GetEventChargeNumDaily();
			transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2155);
			transform.FindChild("BG/Hint/Lb_Hint_Left").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2156);
			transform.FindChild("ChargeNum/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2158);
		}
		//查找活动礼包
		List<gift_event_info> giftList = StandardDataScript.GetInstance().GetGiftEventInfoByEventId(eventId);
		// Assumes the event has at least one gift entry. The threshold is the same for every day.
		baseChargeNum = giftList[0].event_amount;
		transform.FindChild("BG/Hint/Lb_Recharge_Num").GetComponent<UILabel>().text = baseChargeNum.ToString();
		// Below the threshold, only the count is red. For example, 30 of 100 gives
		// "[ff0000]30[-][00d7ff]/100[-]". Once the threshold is reached, the whole "100/100" uses
		// the second colour.
		if (todayChargeNum < baseChargeNum)
		{
			transform.FindChild("ChargeNum/Lb_Num").GetComponent<UILabel>().text = "[ff0000]" + todayChargeNum + "[-][00d7ff]/" + baseChargeNum + "[-]";
		}
		else
		{
			transform.FindChild("ChargeNum/Lb_Num").GetComponent<UILabel>().text = "[00d7ff]" + todayChargeNum + "/" + baseChargeNum + "[-]";
		}
		transform.FindChild("Btn_Preview/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
		transform.FindChild("Btn_Charge/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(118);
		transform.FindChild("Btn_Receive/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
		transform.FindChild("BG/Hint/Lb_Hint_Right").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2157);
	}

	/// <summary>
	/// The ItemGoodsUI bundle is loaded only when it is not already available, so LoadGift can
	/// always fetch the prefab it clones.
	/// </summary>
	private IEnumerator DynamicLoadUIAssets()
	{
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
		}
		//显示奖励item
		LoadGift();

		SetReceiveBtn();
	}

	private void LoadGift()
	{
		//获取活动第几天
		uint day = GetDay();
		//查找当天的奖励礼包Id
		List<gift_event_info> giftList = StandardDataScript.GetInstance().GetGiftEventInfoByEventId(eventId);

		// Takes the first gift whose dailyNum equals the event day and stops there.
		for (int i = 0; i < giftList.Count; i++)
		{
			if (giftList[i].dailyNum == day)
			{
				curGift = giftList[i];

				//查找Gift表的reward
				Gift_reward_info grInfo = StandardDataScript.GetInstance().GetGiftRewardById(giftList[i].gift_id);
				AddItem(grInfo.reward_item1_id, grInfo.reward_item1_num, grInfo.reward_item1_type);
				AddItem(grInfo.reward_item2_id, grInfo.reward_item2_num, grInfo.reward_item2_type);
				AddItem(grInfo.reward_item3_id, grInfo.reward_item3_num, grInfo.reward_item3_type);
				AddItem(grInfo.reward_item4_id, grInfo.reward_item4_num, grInfo.reward_item4_type);
				AddItem(grInfo.reward_item5_id, grInfo.reward_item5_num, grInfo.reward_item5_type);
				AddItem(grInfo.reward_item6_id, grInfo.reward_item6_num, grInfo.reward_item6_type);
				break;
			}
		}

		// Always builds exactly six slots. For example, with 4 rewards, slots 0-3 show items and
		// slots 4-5 get only the plain IconBG sprite.
		Transform item_pre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI").transform;
		//显示Reward
		for (int i = 0; i < 6; i++)
		{
			Transform item = Instantiate(item_pre) as Transform;
			item.parent = rewardGrid.transform;
			item.gameObject.SetActive(true);
			item.localPosition = Vector3.zero;
			item.localRotation = Quaternion.Euler(Vector3.zero);
			item.localScale = Vector3.one;
			if (i < itemList.Count)
			{
				item.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemList[i], true, NGUITools.GetRoot(gameObject).transform);
			}
			else
			{
				AssetsManager.GetInstance().SetUIAtlas(item.FindChild("Sp_BG").GetComponent<UISprite>(), "NAtlas", "IconBG");
			}
		}
		rewardGrid.repositionNow = true;
	}
	//添加奖励物品
	private void AddItem(uint itemId, uint num, byte type)
	{
		// Reward columns with a zero id or a zero count count as empty and are skipped.
		if (itemId > 0 && num > 0)
		{
			PromptGoodsInfoStruct temp = new PromptGoodsInfoStruct();
			temp.goods_id = itemId;
			temp.goods_num = (int)num;
			temp.goods_type = type;
			itemList.Add(temp);
		}
	}
	//到第几天
	private uint GetDay()
	{
		// Rounds the elapsed time up to whole days. One second after start_time gives 0/86400 with
		// remainder 1, so day 1. Exactly 86400 seconds gives day 1, 86401 gives day 2, and exactly
		// start_time gives day 0.
		uint startTime = operationEventInfo.start_time;

		uint curTime = (uint)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);

		uint curDay = curTime - startTime;
		if (curDay % 86400 > 0)
		{
			return curDay / 86400 + 1;
		}
		else
		{
			return curDay / 86400;
		}
	}
	//查看每天奖励预览
	private void RewardPreview()
	{
		transform.FindChild("RewardPreview").gameObject.SetActive(true);

		// Rows are built only on the first open. Later opens just reactivate the panel.
		if (!isRewardPreviewLoaded)
		{
			Transform item = transform.FindChild("RewardPreview/ScrollView/Grid/Item");

			GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

			List<gift_event_info> giftList = StandardDataScript.GetInstance().GetGiftEventInfoByEventId(eventId);

			foreach (gift_event_info info in giftList)
			{
				Transform preview = Instantiate(item) as Transform;
				preview.parent = previewGrid.transform;
				preview.localPosition = Vector3.zero;
				preview.localScale = Vector3.one;
				preview.GetComponent<BoxCollider>().enabled = false;
				preview.gameObject.SetActive(true);
				// Each row title is tip 2159 formatted with that gift's day number.
				preview.FindChild("Title").GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(2159), info.dailyNum);
				preview.GetComponent<GiftListItemUI>().Show(info.gift_id, 0, itemGoodsUIPre.transform, this);
				preview.GetComponent<BoxCollider>().enabled = true;
			}
			previewGrid.repositionNow = true;
			isRewardPreviewLoaded = true;
		}
	}



	/// <summary>
	/// Button names come from the clicked child objects. Mask_t and Btn_Close both close the
	/// window, while Mask and Btn_Close_Reward_Preview only hide the preview panel.
	/// </summary>
	public override void ButtonClick(string btnName)
	{
		switch (btnName)
		{
			case "Btn_Receive":
				//请求领取这个奖励
				SendReceiveMsg();
				break;
			case "Btn_Charge":
				//跳转到充值界面并关闭这个UI
				_dataManager.OpenFunctionUI("Recharge_UI", 1);
				// Reuses the close path so the window plays its out animation and is destroyed.
				// The OprViewUI object under the UI root is destroyed as well.
				ButtonClick("Btn_Close");
				Destroy(NGUITools.GetRoot(gameObject).transform.FindChild("OprViewUI").gameObject);
				break;
			case "Btn_Preview":
				//预览每天奖励
				RewardPreview();
				break;
			case "Mask_t":
			case "Btn_Close":
				//关闭
				UnityHelp.PlayWindowScaleOutAnimation(gameObject, delegate()
				{
					gameObject.SetActive(false);
					AssetsManager.GetInstance().UnloadUIAtlasbyUIName("DailyChargeRewardUIAtlas");
					Destroy(gameObject);
				},null,UnityHelp.GetFitScreenScale());
				break;
			case "Btn_Close_Reward_Preview":
			case "Mask":
				transform.FindChild("RewardPreview").gameObject.SetActive(false);
				break;
		}
	}

	//根据条件设置按钮状态
	private void SetReceiveBtn()
	{
		// Checked first, so a claimed gift shows tip 62 even when the threshold is met. An
		// unclaimed gift is disabled below the threshold and enabled at or above it.
		if (RoleManager.getInstance().IsDaylyRechargeGiftReceived(giftType, curGift.index))
		{
			EnableBtn(false, UnityHelp.GetTipsStringById(62));
		}
		else if (todayChargeNum < baseChargeNum)
		{
			EnableBtn(false, UnityHelp.GetTipsStringById(12030));
		}
		else
		{
			EnableBtn(true, UnityHelp.GetTipsStringById(12030));
		}
	}
	//设置领取按钮
	private void EnableBtn(bool isEnable, string text)
	{
		// Swaps both the sprite and the collider, so a disabled button looks greyed and also
		// ignores clicks.
		UISprite sp = btn_receive.GetComponent<UISprite>();
		sp.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
		if (isEnable)
		{
			btn_receive.GetComponent<BoxCollider>().enabled = true;
			sp.spriteName = "btn_Normal_02";
		}
		else
		{
			btn_receive.GetComponent<BoxCollider>().enabled = false;
			sp.spriteName = "btn_disable";
		}
		sp.transform.FindChild("Label").GetComponent<UILabel>().text = text;
	}
	//领取
	private void SendReceiveMsg()
	{
		// Builds a 3-byte request: byte 0 holds the gift type and bytes 1-2 hold curGift.index.
		// The short written at offset 0 has its second byte overwritten by the ushort copied at
		// offset 1. BitConverter follows machine byte order, so on little-endian an index of
		// 0x0102 writes 0x02, 0x01.
		byte[] bufferIn = new byte[3];
		int offset = 0;
		BitConverter.GetBytes((short)(byte)giftType).CopyTo(bufferIn, offset);
		offset += 1;
		BitConverter.GetBytes((ushort)curGift.index).CopyTo(bufferIn, offset);

		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, bufferIn);

		// The block layer stays open until Update closes it after any reply.
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f);

		Debug.Log("发送领取充值消费礼包的消息至服务器");
	}

	/// <summary>
	/// The first four bytes of the reply are the result code, and 0 means success. On success the
	/// claim is added to m_PayGiftInfoList. isReceivedMsg is set on every reply so the block layer
	/// closes even when the claim fails.
	/// </summary>
	public void OnReceived(byte[] buffer)
	{
		int offset = 0;
		uint nResult = BitConverter.ToUInt32(buffer, offset);
		if (nResult == 0)
		{
			GC_GIFT_INFO bean;
			bean = new GC_GIFT_INFO();//定义结构实例
			bean.bReceive = 1;//是否已领取：GIFT_NOTRECEIVE领取，GIFT_RECEIVED已领取
			bean.bType = (byte)giftType;//礼包类型
			bean.GiftID = curGift.index;//对应礼包ID

			RoleManager.getInstance().m_PayGiftInfoList.Add(bean);

			isReceivedSuc = true;
		}

		isReceivedMsg = true;
	}
}
