/*
 * Shows a list of owned equipment of one type for the player position chosen elsewhere, with the
 * item now worn listed first, and sends a dress request when another item is picked. Show must run
 * before OnEquipDressUIShow, because Show fetches commonList and the list coroutine fills it.
 * ShowEquipList gathers matching items and raises addListItemFinished, and Update then builds the
 * list on the next frame. After a Self_Btn click a block layer covers the screen until
 * EquipSystemMgr reports IsUpdataFinish, when Update removes it and opens the team info page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCmd;
public class EquipDressUI : UIRootControl
{
    public Transform _Equip_Pos;
    public Transform _Equip_Title;

    enum EEquipDressPage
    {
        equip_dress = 0,
        equip_replace,

        equip_max
    }
    /// <summary>
    /// Slot type and position of the request, stored by OnEquipDressUIShow and used to find the
    /// worn item and to fill the dress request.
    /// </summary>
    Equip_Type _Equip_Type;
    byte _bPos;
    /// <summary>
    /// Row last clicked by its icon; UpdateListItem and OnShowPromptBox_UI both read it, so it must
    /// be set before either runs.
    /// </summary>
    Transform selectedListItem;
    ulong dressedItemID;
    CommonList commonList;
    /// <summary>
    /// Row builder handed to commonList.Init; the worn item gets only an icon button, while every
    /// other row also gets a description button.
    /// </summary>
    void SetItem(Transform item, object data)
    {
        EquipListInfo equipinfo = (EquipListInfo)data;
        CommonListItemUI.Custom_Pattern _CustomPattern = new CommonListItemUI.Custom_Pattern();
        _CustomPattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_GADGET;
        if ( equipinfo.equip_Guid == dressedItemID ) //装备佩戴判定
        {
            _CustomPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
        }
        else
        {
            _CustomPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON | CommonListItemUI.eBUTTON_TYPE.eBTN_DESC;
        }
        _CustomPattern.Info_Num = 0;
        item.GetComponent<CommonListItemUI>().ShowGadget(equipinfo, _CustomPattern, commonList);
        // Row clicks are turned off at the collider, so only the named buttons reported to
        // OnClickItem act.
        item.GetComponent<BoxCollider>().enabled = false;
        if (equipinfo.equip_Guid == dressedItemID)
        {
            item.GetComponent<UIButtonControl>().uiRootControl = null;
        }
    }
    /// <summary>
    /// "Icon" opens the info popup for that row; "Self_Btn" asks the server to put that row's item
    /// on in place of whatever the slot now holds.
    /// </summary>
    void OnClickItem(Transform item, object data, string btnName)
    {
        if (btnName == "Icon")
        {
            selectedListItem = item;
            StartCoroutine(OnShowPromptBox_UI());
        }

        else if (btnName == "Self_Btn")
        {
            GuideDataManager.GetInstance().ClickTriggerNextGuide();
            ulong changeEquipGuid = item.GetComponent<CommonListItemUI>().equipInfo.equip_Guid;
            // A row with guid 0 has no item behind it, so no request is sent.
            if (changeEquipGuid != 0)
            {
                ulong existEquipGuid = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType(_bPos, _Equip_Type);
                // The block layer stays up until Update sees IsUpdataFinish and closes it.
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty,1f, 100);
                SendDressEquipInfo(existEquipGuid, changeEquipGuid);
            }

        }
    }
    void Start()
    {
        transform.FindChild("Top/BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14107);
        transform.FindChild("Top/Btn_Black/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1017);
    }
    /// <summary>
    /// Polls two flags each frame and clears each after acting, so each result is handled once.
    /// </summary>
    void Update()
    {
        if (EquipSystemMgr.GetInstance().IsUpdataFinish)
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            OnChangeTeamInfoPage();
            EquipSystemMgr.GetInstance().IsUpdataFinish = false;
            RoleManager roleMgr = RoleManager.getInstance(); 
            // Refreshes the suit shown for the current position after the equipment change.
            roleMgr.SetPlayerSuitInfoByPos((byte)roleMgr.GetCurrentChoosePos());
        }
        if(addListItemFinished)
        {
            commonList.Init(SetItem, OnClickItem, 0);
            addListItemFinished = false;
        }
    }

    bool addListItemFinished = false;
    /// <summary>
    /// Builds the list data for one slot type, loading the row asset bundle first when it is not
    /// yet present.
    /// </summary>
    IEnumerator ShowEquipList(ulong uItem, Equip_Type equiptype)
    {
        List<EquipListInfo> m_EquipList = SortDressEquip(uItem);
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
        }

        bool isEmpty = true;
        foreach (EquipListInfo info in m_EquipList)
        {
          
            // Only items whose btype equals the requested slot type are listed.
            if (info.btype != (byte)equiptype)
                continue;
            isEmpty = false;
			commonList.AddData(info);

        }
		
		// With no matching item a note is shown for the four listed types, nothing for any other,
		// and the coroutine ends before addListItemFinished is set, so commonList.Init never runs.
		if(isEmpty)
		{
			switch(equiptype)
			{
			case Equip_Type.equip_cuff:
				UnityHelp.ShowNoteUIByErrorID(this, 10026, null, this.transform, 4f, true, false);
				break;
			case Equip_Type.equip_jersey:
				UnityHelp.ShowNoteUIByErrorID(this, 10027, null, this.transform, 4f, true, false);
				break;
			case Equip_Type.equip_shoes:
				UnityHelp.ShowNoteUIByErrorID(this, 10028, null, this.transform, 4f, true, false);
				break;
			case Equip_Type.equip_headwear:
				UnityHelp.ShowNoteUIByErrorID(this, 10029, null, this.transform, 4f, true, false);
				break;
			}
			yield break;
		}
        
        GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI");
        if (listItemPre == null)
        {
            Debug.Log("CommonListItemUI 加载失败");
            yield break;
        }
        // A single row instance is placed inactive under the ScrollView before commonList.Init is
        // called on the next frame.
        Transform listItem = GameObject.Instantiate(listItemPre.transform) as Transform;
        listItem.name = "Item";
        listItem.parent = this.transform.FindChild("Middle/List/ScrollView");
        listItem.localPosition = Vector3.zero;
        listItem.localScale = Vector3.one;
        listItem.gameObject.SetActive(false);
        addListItemFinished = true;
    }

    /// <summary>
    /// Redraws the clicked row from the manager's current data for its guid, using the same button
    /// rules as SetItem.
    /// </summary>
    public void UpdateListItem()
    {
        CommonListItemUI comp = selectedListItem.GetComponent<CommonListItemUI>();
        EquipListInfo info = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(comp.equipInfo.equip_Guid);
        CommonListItemUI.Custom_Pattern _CustomPattern = new CommonListItemUI.Custom_Pattern();
        _CustomPattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_GADGET;
        if (info.equip_Guid == dressedItemID)
        {
            _CustomPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
        }
        else
        {
            _CustomPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON | CommonListItemUI.eBUTTON_TYPE.eBTN_DESC;
        }
        _CustomPattern.Info_Num = 0;
        comp.ShowGadget(info, _CustomPattern, commonList);
        if (info.equip_Guid == dressedItemID)   //已装备
        {
            selectedListItem.GetComponent<UIButtonControl>().uiRootControl = null;
        }
    }

    //uItem：为0意为当前位置无装备; bFlag 区分点击换装备还是首次装备
    public void OnEquipDressUIShow(ulong uItem, Equip_Type equiptype, byte bPos, bool bFlag)
    {
        _bPos = bPos;
        _Equip_Type = equiptype;
        dressedItemID = uItem;
        StartCoroutine(ShowEquipList(uItem, equiptype));	
    }

    /// <summary>
    /// Plays the star effect only for quality 4 or more, and only when no child with the name Unity
    /// gives an instance of that effect is found, so repeat calls do not add a second one.
    /// </summary>
    void AddEquipIconEffect(uint equipQuality, Transform parentSprite)
    {
        if (parentSprite.FindChild("FX_Equip_Star_QTrailandmove(Clone)") == null
            && equipQuality.CompareTo(4U) >= 0)
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(parentSprite, "FX_Equip_Star_QTrailandmove", Vector3.zero, new Vector3(1f, 1f, 1f), 0, -1, true);
        }
    }

    //装备排序，佩戴的装备在第一位
    List<EquipListInfo> SortDressEquip(ulong uEquipGuid)
    {
        List<EquipListInfo> m_list = EquipSystemMgr.GetInstance().GetExistEquipList();
        int count = m_list.Count;
        for (int i = 1; i < count; i++)
        {
            for (int j = 0; j < count - i; j++)
            {
                bool bExchange = false;
                // The worn item scores 1 and all others 0, so it moves ahead of everything.
                int iIndex1 = Convert.ToBoolean(m_list[j + 1].equip_Guid == uEquipGuid) ? 1 : 0;
                int iIndex2 = Convert.ToBoolean(m_list[j].equip_Guid == uEquipGuid) ? 1 : 0;
                if (iIndex1 > iIndex2)
                {
                    bExchange = true;
                }
                else if (iIndex1 == iIndex2)
                {
                    // Next, items with equip_eposition above 0 go ahead of those with 0; for
                    // example a grade 1 item with position 2 moves ahead of a grade 3 item with
                    // position 0.
                    if (m_list[j].equip_eposition == 0 && m_list[j + 1].equip_eposition > 0)
                    {
                        {
                            bExchange = true;
                        }
                    }
                    else if ((m_list[j].equip_eposition > 0 && m_list[j + 1].equip_eposition == 0) == false)
                    {
                        Equip_Info info = StandardDataScript.GetInstance().GetEquipInfoByID(m_list[j].equip_ItemID);
                        Equip_Info info2 = StandardDataScript.GetInstance().GetEquipInfoByID(m_list[j + 1].equip_ItemID);
                        if (info.grade < info2.grade)
                        {
                            bExchange = true;
                        }
                        else if (info.grade == info2.grade)
                        {
                            if (m_list[j].equip_inten_Lv < m_list[j + 1].equip_inten_Lv)
                            {
                                bExchange = true;
                            }
                        }
                    }
                }
                if (bExchange)
                {
                    EquipListInfo temp = m_list[j + 1];
                    m_list[j + 1] = m_list[j];
                    m_list[j] = temp;
                }
            }
        }
        return m_list;
    }

    //装备位置显示设置
    void SetEquipPos(byte bPos)
    {
        // Position values not in the switch leave the label text as it was.
        switch((EPlayPosition)bPos)
        {
            case EPlayPosition.postion_c:
                _Equip_Pos.GetComponent<UILabel>().text = "中锋";
                break;
            case EPlayPosition.postion_pf:
                _Equip_Pos.GetComponent<UILabel>().text = "大前锋";
                break;
            case EPlayPosition.postion_pg:
                _Equip_Pos.GetComponent<UILabel>().text = "控球后卫";
                break;
            case EPlayPosition.postion_sf:
                _Equip_Pos.GetComponent<UILabel>().text = "小前锋";
                break;
            case EPlayPosition.postion_sg:
                _Equip_Pos.GetComponent<UILabel>().text = "得分后卫";
                break;
            default:
                break;
        }
    }

    void SetDressEquip()
    {
    }

    void SetReplaceEquip(uint uCurItemID)
    {
    }

    #region 更换界面
    /// <summary>
    /// Moves the entry found for uCurItemID to index 0 and leaves the rest in order.
    /// </summary>
    List<EquipListInfo> ReplaceEquipSort(uint uCurItemID)
    {
        EquipListInfo info = EquipSystemMgr.GetInstance().FindExistEquipInfo(uCurItemID);
        List<EquipListInfo> m_list = EquipSystemMgr.GetInstance().GetExistEquipList();
        m_list.Remove(info);
        m_list.Insert(0, info);

        return m_list;
    }
    #endregion

    #region 更换装备弹框
    private delegate void CallbackShowUI(Transform obj);
    /// <summary>
    /// Opens the info popup only when the row has a non-zero item ID and the manager's record for
    /// its guid carries that same ID.
    /// </summary>
    IEnumerator OnShowPromptBox_UI()
    {
        uint uEquipItemID = selectedListItem.GetComponent<CommonListItemUI>().equipInfo.equip_ItemID;
        ulong itemGuid = selectedListItem.GetComponent<CommonListItemUI>().equipInfo.equip_Guid;
        if (uEquipItemID == 0)
        {
            Debug.Log("获得装备ID失败");
            yield break;
        }
        EquipListInfo info = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(itemGuid);
        if (info.equip_ItemID != uEquipItemID)
        {
            Debug.Log("获得装备信息失败");
            yield break;
        }
        CallbackShowUI callback = new CallbackShowUI(CallbackShowEquipInfo);
        // The callback runs with the popup's transform and sets which of its buttons show.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipInfoUI", info, callback, null, null, null);
    }

    /// <summary>
    /// Fixed layout: bytes 0 to 3 hold a 32-bit marker, 4 to 5 the body length, 6 to 7 the message
    /// ID, then the old guid, the new guid and the position byte.
    /// </summary>
    void SendDressEquipInfo(ulong uOldItemID, ulong uNewItemID)
    {
        NetBitStream stream = new NetBitStream();
        byte[] Request_netdatas = new byte[1024];
        Request_netdatas.Initialize();
        BitConverter.GetBytes((uint)0x12345678).CopyTo(Request_netdatas, 0);
        int startIndex = 0;
        startIndex += 6;
        BitConverter.GetBytes((short)C2GSMsgID.REQ_Dress_Equip).CopyTo(Request_netdatas, startIndex);
        startIndex += 2;
        BitConverter.GetBytes(uOldItemID).CopyTo(Request_netdatas, startIndex);
        startIndex += 8;
        BitConverter.GetBytes(uNewItemID).CopyTo(Request_netdatas, startIndex);
        startIndex += 8;
        Request_netdatas[startIndex] = _bPos;
        startIndex += 1;
        // Body length counts bytes after the first four: 6+2+8+8+1 gives 25 bytes in all, so 21 is
        // written at offset 4 and put in BodyLength.
        if (startIndex >= 4)
            BitConverter.GetBytes((ushort)(startIndex - 4)).CopyTo(Request_netdatas, 4);
        else
            return;
        stream.BYTES = Request_netdatas;
        stream.BodyLength = startIndex - 4;
        NetWorkManager.GetInstance().SendToGameServer(stream);
    }

    void OnChangeTeamInfoPage()
    {
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("TeamInfoUI", null, null, null, null, null);
    }   
    #endregion

    #region 接口

   

    /// <summary>
    /// Registers Hide with the page manager's hide event, so when pages are hidden this page is
    /// torn down too.
    /// </summary>
    public void Show(object param = null)
    {
        this.gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();

        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        MainWindowManager.GetInstance().noMainBtnPage = false;
        RoleManager.getInstance().SetBackPageType(BackToPage.EquipDressUI);

        commonList = transform.FindChild("Middle/List/ScrollView").GetComponent<CommonList>();
    }
    /// <summary>
    /// Unsubscribes before Destroy, so the event holds no reference to the destroyed page.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        MainWindowManager.GetInstance().noMainBtnPage = true;
        this.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Btn_Black goes back to the team info page; other names are only logged.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        Debug.Log("点击了对象  " + btnName);
        if (btnName == "Btn_Black")
        {
            OnChangeTeamInfoPage();
            
        }
          
    }
    void CallbackShowEquipInfo(Transform obj)
    {
        obj.GetComponent<EquipInfoUI>().ShowBtn(false,true);
    }
    #endregion 
}
