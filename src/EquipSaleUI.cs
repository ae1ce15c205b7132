/*
 * Runs the sale confirmation screen. Init builds one EquipSaleItem row per entry of
 * EquipSystemMgr's pending sale list and shows the count and total passed in by the caller.
 * Btn_ToSale encodes the pending guids into a packet, sends it and then empties the list. Update
 * watches the manager's sale-finished flag and shows a close-only prompt once it is set; when that
 * prompt closes, PromptBoxResponse returns to the sale page of EquipSystemUI. Show subscribes Hide
 * to the page manager's hide event, and Hide unsubscribes, clears the grid and destroys the
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class EquipSaleUI : UIRootControl
{
	// 枚举装备系统中的分页页面
	private enum EEquipSystemPage
	{
		equip_list,	// 装备列表
		equip_sale_list,// 装备出售列表
		equip_chip_list,// 装备碎片列表
		equip_max,
	};
	
	private Transform _Equip_Grid_UI;	// 已放置Item的父对象
	private Transform _Prompt;			// 提示框
	
	private static Dictionary<string , int> ql;
	public void Show(object param = null)
	{        
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(this.Hide);

		MainWindowManager.GetInstance().noMainBtnPage = false;
		
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(this.Hide);

		MainWindowManager.GetInstance().noMainBtnPage = true;
		DestroyGridItem();
		
		gameObject.SetActive(false);
		
		Destroy(this.gameObject);
	}
	
	// 更新界面
	void Update()
	{
		if(EquipSystemMgr.GetInstance().IsEquipSaleFinish)
		{
			// 弹出窗口
			GameObject PromptBox = AssetsManager.GetInstance().GetUIObject("CommonPromptBox");
			if(PromptBox == null)
			{
				Debug.Log("获得提示框资源失败");
				return;
			}
			_Prompt = Instantiate(PromptBox.transform) as Transform;
			_Prompt.parent = this.transform;
			_Prompt.localScale = Vector3.one;
			if(_Prompt != null)
			{
				PromptBoxUI PromptBoxScript = _Prompt.gameObject.GetComponent<PromptBoxUI>();
				if(PromptBoxScript != null)
				{
					// Message tag 1 here is the case PromptBoxResponse handles.
					PromptBoxScript.ShowPromptBoxByErrorID(this, 1, 25, null, PROMPTBOXTYPE.ONLY_CLOSE);
				}
			}
			// Clearing the flag makes the prompt appear once per finished sale; if the prompt
			// asset fails to load, the early return leaves the flag set and the load is tried
			// again next frame.
			EquipSystemMgr.GetInstance().IsEquipSaleFinish = false;
		}
	}
	
	
	// 摧毁已放置的Item
	public void DestroyGridItem()
	{
		for(int i = 0; i < _Equip_Grid_UI.transform.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed during the
			// loop; DetachChildren then empties the grid at once.
			Destroy(_Equip_Grid_UI.transform.GetChild(i).gameObject);
		}
		_Equip_Grid_UI.transform.DetachChildren();
	}
	// 初始化界面
	public void Init(uint iCount, uint iSumPrice)
	{
		// 获得出售UI项
		Transform EquipSaleItemResource = this.transform.Find("EquipSale_Item").transform;
		if(EquipSaleItemResource == null)
		{
			Debug.Log("获取装备出售UI资源失败");
			return;
		}
		
		// Rows are named Sale1, Sale2 and so on in list order.
		int obj_count = 1;
		
		_Equip_Grid_UI = this.transform.Find("Windows_Bg/ScrollView/Grid");
		if(_Equip_Grid_UI == null)
		{
			Debug.Log("为找到父对象");
			return;
		}
		// 放置
		List<sSaleEquipItem> EquipList = EquipSystemMgr.GetInstance().GetEquipSaleList();
		foreach(sSaleEquipItem aEquip in EquipList)
		{
			Transform obj = Instantiate(EquipSaleItemResource) as Transform;
			obj.transform.name = "Sale" + obj_count;
			obj.parent = this._Equip_Grid_UI;
			obj.gameObject.SetActive(true);
			obj.localScale = new Vector3(1f, 1f, 1f);
			
			EquipSaleItem EquipSaleItemScript = obj.GetComponent<EquipSaleItem>();
			EquipSaleItemScript.SetSaleEquipInfo(aEquip);
			
			obj_count = obj_count + 1;
		}
		// 设置显示
		this._Equip_Grid_UI.gameObject.GetComponent<UIGrid>().repositionNow = true;
		
		// 显示装备数量和价格
		Transform Grid_Count = this.transform.Find("SelectedCount/Sprite/Lb_CountValue");
		if(Grid_Count != null)
		{
			Grid_Count.GetComponent<UILabel>().text = iCount.ToString();
		}
		Transform Grid_Totalprice = this.transform.Find("SelectedTotalPrice/Sprite/Lb_PriceValue");
		if(Grid_Totalprice != null)
		{
			Grid_Totalprice.GetComponent<UILabel>().text = iSumPrice.ToString();
		}
	}
	
	// 出售装备按钮	
	private void SendSaleMessage()
	{
		NetBitStream bit_Stream = new NetBitStream();
		byte[] bytes = new byte[1024];
		bytes.Initialize();
		// Header layout: a four-byte flag at 0, a two-byte length at 4 and a two-byte protocol
		// type at 6, then a four-byte count at 8 and eight bytes per guid, all in BitConverter's
		// platform byte order.
		BitConverter.GetBytes(305419896).CopyTo(bytes, 0);// MSG_HEAD_FLAG
		int send_index = 0;
		send_index += 6;
		BitConverter.GetBytes((ushort)CWT_Equip.e_Type_PlayerService_SaleEquip).CopyTo(bytes, send_index);// protype
		send_index += 2;
		// 出售装备个数
		int iEquipCount = EquipSystemMgr.GetInstance().GetEquipSaleList().Count;
		BitConverter.GetBytes(iEquipCount).CopyTo(bytes, send_index);
		send_index += 4;
		// guid
		foreach (sSaleEquipItem Item in EquipSystemMgr.GetInstance().GetEquipSaleList())
		{
			BitConverter.GetBytes(Item.uItem_GuiD).CopyTo(bytes, send_index);// guid
			// With two items, send_index ends at 6+2+4+16 = 28 and the length field holds 24; the
			// 1024-byte buffer fits at most 126 guids, beyond which CopyTo throws.
			send_index += 8;
		}
		
		if (send_index >= 4)
		{
			// The length counts every byte after the flag, including the length and type fields
			// themselves.
			BitConverter.GetBytes((ushort)(send_index - 4)).CopyTo(bytes, 4);
		}else
		{
			return;
		}
		
		bit_Stream.BYTES = bytes;
		bit_Stream.BodyLength = send_index - 4;
		NetWorkManager.GetInstance().SendToGameServer(bit_Stream);
		Debug.Log("发送出售装备的消息包至服务器");

	}
	
	// 按钮响应
	public override void ButtonClick(string btnName)
	{
		switch(btnName)
		{
		case "Btn_ToSale":
			
			SendSaleMessage();
			
			// Must follow SendSaleMessage, which reads the same list to build the packet.
			EquipSystemMgr.GetInstance().ClearEquipSaleList();// 将出售这个保存的装备列表进行清除
			break;
		case "Btn_ToCancle":
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipSystemUI",EEquipSystemPage.equip_sale_list);
			break;
		}
	}
	
	// 提示框响应
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		switch(msgTag)
		{
		case 1:
			// 关闭提示框
			Destroy(this._Prompt.gameObject);
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipSystemUI",EEquipSystemPage.equip_sale_list);
			break;
		default:
			break;
		}
	}
}
