/*
 * Draws one gift row: it reads a gift's up to six rewards, creates an item view for each in its
 * grid and controls the claim button's look. An owner calls Show, then SetReceiveBtnState or
 * SetReceived. After a successful claim the owner sets isReceived, and the next Update shows the
 * reward prompt, switches the button to its claimed look and asks the main window to refresh its
 * icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftListItemUI : UIRootControl
{
	public uint giftId;
    /// <summary>
    /// Holds the second id given to Show. LoginGiftUI passes the login day here and sends it in its
    /// claim request.
    /// </summary>
    public ushort giftTypeId;

	public UIGrid grid;

	public Transform trans_btn_receive;
	public bool isReceived;

	/// <summary>
	/// The window the reward prompt is shown on, and the one that gets button clicks once
	/// SetReceiveBtnState enables them.
	/// </summary>
	public UIRootControl rootUI;
	//临时字段，首冲满足条件计算文本
	public UILabel lb_Text;

	public List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();

	/// <summary>
	/// isReceived is set by the owning window's network callback. It is handled once here and then
	/// cleared.
	/// </summary>
	void Update()
	{
		if(isReceived)
		{
			isReceived = false;
			ShowReceivedGiftItemDlg();
			SetReceived();
			//让新红点提示可以及时更新
			MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
		}
	
	}


	/// <summary>
	/// visibleItemNum controls both the arrows and cross-drag. With the default 6, seven rewards
	/// turn the arrows on and set ignoreScrollView_1 to false, while six or fewer leave the arrows
	/// as they are and set it to true.
	/// </summary>
	public void Show(uint gId, ushort tId, Transform itemGoodsUIPre, UIRootControl ui, bool isCrossDrag = false, int visibleItemNum = 6)
	{
		gameObject.SetActive(true);
		giftId = gId;
		giftTypeId = tId;
		rootUI = ui;


		// The receive button is optional here, although SetReceived and SetReceiveBtnState need
		// it.
		if (trans_btn_receive != null)
		{
			trans_btn_receive.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
		}


		LoadItem();

		//物品超出可见数量时显示箭头
		if (itemList.Count > visibleItemNum)
		{
			transform.FindChild("Sp_Right_Arrow").gameObject.SetActive(true);
			transform.FindChild("Sp_Left_Arrow").gameObject.SetActive(true);
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			Transform item = Instantiate(itemGoodsUIPre) as Transform;
			if (isCrossDrag)
			{
				item.gameObject.GetComponent<UIDragScrollView>().enabled = false;
				UICrossDragScrollView crossDrag = item.gameObject.AddComponent<UICrossDragScrollView>();
				crossDrag.ignoreScrollView_1 = !(itemList.Count > visibleItemNum);
			}
			item.parent = grid.transform;
			item.gameObject.SetActive(true);
			item.localPosition = Vector3.zero;
			item.localRotation = Quaternion.Euler(Vector3.zero);
			item.localScale = Vector3.one;
			item.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemList[i], true, NGUITools.GetRoot(gameObject).transform);
		}
		grid.repositionNow = true;
	}


	private void LoadItem()
	{
		//查找Gift表的reward
		Gift_reward_info grInfo = StandardDataScript.GetInstance().GetGiftRewardById(giftId);
		AddItem(grInfo.reward_item1_id, grInfo.reward_item1_num, grInfo.reward_item1_type);
		AddItem(grInfo.reward_item2_id, grInfo.reward_item2_num, grInfo.reward_item2_type);
		AddItem(grInfo.reward_item3_id, grInfo.reward_item3_num, grInfo.reward_item3_type);
		AddItem(grInfo.reward_item4_id, grInfo.reward_item4_num, grInfo.reward_item4_type);
		AddItem(grInfo.reward_item5_id, grInfo.reward_item5_num, grInfo.reward_item5_type);
		AddItem(grInfo.reward_item6_id, grInfo.reward_item6_num, grInfo.reward_item6_type);
	}


	//添加奖励物品
	private void AddItem(uint itemId, uint num, byte type)
	{
		// A zero id or a zero count marks an unused reward column.
		if (itemId > 0 && num > 0)
		{
			PromptGoodsInfoStruct temp = new PromptGoodsInfoStruct();
			temp.goods_id = itemId;
			temp.goods_num = (int)num;
			temp.goods_type = type;
			itemList.Add(temp);
		}
	}

	//设置奖励按钮为已领取状态
	public void SetReceived()
	{
		//设置按钮文字
		UILabel lb_Received = trans_btn_receive.FindChild("Label").GetComponent<UILabel>();
        lb_Received.effectStyle = UILabel.Effect.Outline;
        lb_Received.effectColor = new Color(41 / 255.0f, 73 / 255.0f, 192 / 255.0f);
		lb_Received.color = Color.white;
		lb_Received.text = UnityHelp.GetTipsStringById(62);
		//失效按钮
		trans_btn_receive.GetComponent<BoxCollider>().enabled = false;
		//设置按钮状态
		trans_btn_receive.GetComponent<UISprite>().spriteName = "btn_received";
		//设置按钮偏移
		Vector3 vec = trans_btn_receive.transform.localPosition;
		// Moves the button by a fixed (-10, +10) each time SetReceived runs, so a second call
		// moves it again.
		vec.x -= 10;
		vec.y += 10;
		trans_btn_receive.transform.localPosition = vec;
	}

    /// <summary>
    /// The disabled state greys out the button and turns off its collider. The enabled state sends
    /// its clicks to rootUI, with this row as the container object, and leaves the sprite and
    /// collider unchanged.
    /// </summary>
    public void SetReceiveBtnState(bool isEnable,UIRootControl rootUI= null )
    {
        if (!isEnable)
        {
            trans_btn_receive.GetComponent<UISprite>().spriteName = "btn_disable";
            trans_btn_receive.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            trans_btn_receive.GetComponent<UIButtonControl>().uiRootControl = rootUI;
            trans_btn_receive.GetComponent<UIButtonControl>().SetContainerObj(gameObject);
        }
    }

	private void ShowReceivedGiftItemDlg()
	{
		// Gives the prompt box a separate list that holds the same entries.
		List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
		
		foreach (PromptGoodsInfoStruct pro in this.itemList)
		{
			itemList.Add(pro);
		}

		UnityHelp.ShowPromptBoxByGoods(rootUI, 0, itemList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);
	}
}
