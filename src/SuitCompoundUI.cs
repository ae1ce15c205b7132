/*
 * Shows how the equipment passed to Show can be compounded and lets the player send a compound
 * request to the game server. Show stores the target and calls Init. Init builds the card, fills
 * the static formula cache, lists the needed equipment in sorted order as selectable rows, and
 * highlights the default row. The network reply only sets flags in OnCompoundSuit, and Update acts
 * on them: it closes the block layer, then either shows an error or removes the used row, plays
 * the effect and reselects after 14 seconds. selectedEquip, cost and errorNo are shared by these
 * steps.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SuitCompoundUI : UIRootControl
{
    /// <summary>
    /// Signature that PlayEffect expects for its finish callback; ShowEffectCallback is wrapped in
    /// it when the success effect is played.
    /// </summary>
    private delegate void CallbackShowEffect(Transform trans); 

    /// <summary>
    /// One formula row: which needed equipment is turned into the target, the gold it costs and its
    /// materials. index is the value SendCompoundSuit sends to the server.
    /// </summary>
    public struct CompoundEquipInfo
    {
        public struct Element
        {
            public uint id;
            public uint num;
        }

        public uint             index;
        public uint             neededEquipId;
        public uint             cost;
        /// <summary>
        /// GetCompoundInfo always allocates five slots; slots with no parsed entry keep id 0 and
        /// num 0.
        /// </summary>
        public Element[]        elements;
    }

    public struct CompoundInfo
    {
        public uint targetId;
        /// <summary>
        /// Keyed by neededEquipId, so only the first formula row for each needed equipment is kept.
        /// </summary>
        public Dictionary<uint, CompoundEquipInfo> neededEquipDic;
    }

    public struct SelectedEquipInfo
    {
        public uint itemId;
        public ulong guid;      //0表示没有此类装备
        public Transform trans_equip;        //选中的装备
    }

    /// <summary>
    /// Static, so formulas read by one instance stay cached for later ones; GetCompoundInfo only
    /// adds missing keys and never refreshes existing entries.
    /// </summary>
    private static Dictionary<uint, CompoundInfo> compoundInfoDic = new Dictionary<uint, CompoundInfo>();

    private EquipListInfo equipListInfo;
    private DataManager _commonDataManager;
    private SelectedEquipInfo selectedEquip;
    private UIGrid equipGrid;
    private Transform compoundBtn;
    /// <summary>
    /// Gold price of the selected formula, set in ShowElements and compared with the player's money
    /// when Btn_Compound is clicked.
    /// </summary>
    private uint cost;
    /// <summary>
    /// Result code written by OnCompoundSuit; Update treats 0 as success and any other value as a
    /// tips string id.
    /// </summary>
    private uint errorNo = 0;
    /// <summary>
    /// Needed item id to the player's owned copies; the list is empty when none are owned, which
    /// GetSortedEquips turns into a locked placeholder row.
    /// </summary>
    private Dictionary<uint, List<EquipListInfo>> neededEquipInfoDic;
    /// <summary>
    /// Both flags are set in OnCompoundSuit and reset in Update, so a reply is handled once on the
    /// next frame.
    /// </summary>
    private bool isReceivedMsg = false;
    private bool isCompoundSuccess = false;

    void Update()
    {
        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            // Closes the layer opened in SendCompoundSuit, whatever the result.
            _commonDataManager.CloseBlocklayer();
        }

        if (isCompoundSuccess)
        {
            isCompoundSuccess = false;
            if (errorNo == 0)
            {
                // The consumed base equipment row is removed; selectedEquip still holds it until
                // OnCompoundVFXEnd or a click picks another row.
                equipGrid.RemoveChild(selectedEquip.trans_equip);
                Destroy(selectedEquip.trans_equip.gameObject);
                equipGrid.repositionNow = true;
                transform.FindChild("EquipGroup/ScrollView").GetComponent<UIScrollView>().ResetPosition();

                CallbackShowEffect func = new CallbackShowEffect(ShowEffectCallback);
                _commonDataManager.PlayEffect(
                    transform.FindChild("CompoundPanel"), "FX_SuitCompound", new Vector3(-124, -6, 0), new Vector3(1, 1, 1),
                    0, -1, true, "FX_SuitCompound", true, func, null);
                // ClearVFX cancels this pending call if the player leaves or selects another row
                // before the 14 seconds pass.
                Invoke("OnCompoundVFXEnd", 14);
                // Kept disabled while the effect plays; it is only re-enabled when ShowElements
                // runs again through SelectEquip.
                EnableCompoundBtn(false);
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById((short)errorNo), null, 2.0f);
            }
        }
    }

    public void Show(object param = null)
    {
        // A non-EquipListInfo argument makes this cast throw.
        this.equipListInfo = (EquipListInfo)param;
        gameObject.SetActive(true);
        // Recreated before Init because ShowEquips only appends to it.
        neededEquipInfoDic = new Dictionary<uint, List<EquipListInfo>>();
        // Must be set before Init, since ShowElement and the effect code use it.
        _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        Init();

        //设置需要显示右侧页面的界面为true;
        MainWindowManager.GetInstance().noMainBtnPage = false;
    }

    //UI界面初始化
    public void Init()
    {
        transform.FindChild("BG/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2095);
        transform.FindChild("EquipGroup/Lable").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2096);
        transform.FindChild("CompoundPanel/Lb_Hint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2099);
        transform.FindChild("Btn_Compound/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14017);
        // Assigning replaces any earlier handler, so only the most recently initialised screen
        // receives compound replies.
        NetWorkManager.GetInstance().OnCompoundSuit = new NetWorkManager.GC_SYNTHESIS_EQUIP_P(OnCompoundSuit);

        // A null transform tells SetEquipInfo to make the first row it builds the default
        // selection.
        selectedEquip = new SelectedEquipInfo();
        selectedEquip.trans_equip = null;

        equipGrid = transform.FindChild("EquipGroup/ScrollView/Grid").GetComponent<UIGrid>();
        compoundBtn = transform.FindChild("Btn_Compound");
        ShowCard();

        // The cache must be filled before ShowEquips reads it, and rows must exist before they are
        // highlighted.
        GetCompoundInfo();
        ShowEquips();
        HighLightSelectedEquip();
    }

    private void ShowCard()
    {
        // Clones the card template under CardSlot; the name "Card" is what the click handler,
        // ShowEffectCallback and ClearVFX look for, and uiRootControl routes its clicks to this
        // screen.
        GameObject card = AssetsManager.GetInstance().GetUIObject("EquipCardUI");
        GameObject cardClone = Instantiate(card) as GameObject;
        cardClone.transform.parent = transform.FindChild("CompoundPanel/CardSlot");
        cardClone.transform.localPosition = new Vector3(0, 16, 0);
        cardClone.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
        cardClone.GetComponent<UIButtonControl>().uiRootControl = this;
        cardClone.name = "Card";
        cardClone.GetComponent<EquipCardUI>().Show(equipListInfo);
    }

    private void ShowEquips()
    {
        // With no formula, no rows or materials are built; HighLightSelectedEquip then finds no
        // selection and disables the button.
        if (!compoundInfoDic.ContainsKey(equipListInfo.equip_ItemID))
            return;

        CompoundInfo compoundInfo = compoundInfoDic[equipListInfo.equip_ItemID];
        foreach (CompoundEquipInfo equipInfo in compoundInfo.neededEquipDic.Values)
        {
            if (!neededEquipInfoDic.ContainsKey(equipInfo.neededEquipId))
            {
                List<EquipListInfo> equipInfoList = new List<EquipListInfo>();
                neededEquipInfoDic.Add(equipInfo.neededEquipId, equipInfoList);
            }
            // Owned copies are appended per needed id; if the player owns two of item A and none
            // of B, A gets two entries and B an empty list.
            List<EquipListInfo> existEquipInfoList = EquipSystemMgr.GetInstance().FindExistEquipInfoByEquipId(equipInfo.neededEquipId);
            foreach (EquipListInfo e in existEquipInfoList)
            {
                neededEquipInfoDic[equipInfo.neededEquipId].Add(e);
            }
        }

        // Rows are created in sorted order, so the best-ranked entry becomes the default
        // selection.
        List<EquipListInfo> sortedEquips = GetSortedEquips();
        foreach (EquipListInfo info in sortedEquips)
        {
            SetEquipInfo(info);
        }

        equipGrid.repositionNow = true;
        ShowElements();
    }

    public void SetEquipInfo(EquipListInfo info)
    {
        Item_Base_Info baseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.equip_ItemID);
        // The hidden template row is cloned for each entry and the clone is parented beside it.
        Transform equip = transform.FindChild("EquipGroup/ScrollView/Grid/Item");
        Transform itemClone = Instantiate(equip) as Transform;

        UILabel equipName = itemClone.FindChild("Lb_Name").GetComponent<UILabel>();
        UILabel equipInfo = itemClone.FindChild("Lb_Info").GetComponent<UILabel>();
        UILabel equipLv = itemClone.FindChild("Equip/Lv/Label").GetComponent<UILabel>();
        UISprite equipBg = itemClone.Find("Equip/Sp_BG").GetComponent<UISprite>();
        UISprite equipPic = itemClone.Find("Equip/Sp_Icon").GetComponent<UISprite>();

        equipName.text = PublicFunction.GetInstance().GetColorNameByQuality(baseInfo.item_name, baseInfo.item_quality);
        AssetsManager.GetInstance().SetUIAtlas(equipBg, "ItemIcon01Atlas", "bg_equip_" + baseInfo.item_quality, true);
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(baseInfo.icon_id, equipPic));

        // Guid 0 marks a placeholder for equipment the player does not own, so the level shown is
        // the table's base level, not an intensify level.
        if (info.equip_Guid == 0)
        {
            equipInfo.text = "[5a5a5a]" + UnityHelp.GetTipsStringById(2097) + "[-]";   //Note:状态[2097] 未解锁
            equipLv.text = StandardDataScript.GetInstance().GetEquipInfoByID(info.equip_ItemID).equip_base_lv.ToString();
        }
        else if (info.equip_eposition == 0)
        {
            equipInfo.text = UnityHelp.GetTipsStringById(2098);                         //Note:状态[2098] 未装备
            equipLv.text = info.equip_inten_Lv.ToString();
        }
        else if (info.equip_eposition > 0)
        {
            equipInfo.text = "[00ff0c]" + UnityHelp.GetTipsStringById(14103) + "[-]";   //Note:状态[14103] 已装备
            equipLv.text = info.equip_inten_Lv.ToString();
        }

        itemClone.parent = equip.parent;
        itemClone.localPosition = Vector3.zero;
        itemClone.localScale = Vector3.one;
        itemClone.gameObject.SetActive(true);
        // The row name encodes "guid|itemId", for example "0|2001" for a placeholder; SelectEquip
        // parses clicked names back into these two values.
        itemClone.name = info.equip_Guid.ToString() + "|" + info.equip_ItemID;
        if (selectedEquip.trans_equip == null)
        {
            selectedEquip.itemId = info.equip_ItemID;
            selectedEquip.guid = info.equip_Guid;
            selectedEquip.trans_equip = itemClone;
        }
    }

    private void ShowElements()
    {
        // The button is enabled first, and each failed check below disables it again, so it stays
        // enabled only when the base equipment is owned and every material is sufficient.
        EnableCompoundBtn(true);
        Transform tf_elements = transform.Find("CompoundPanel/Elements");
        Item_Base_Info baseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(selectedEquip.itemId);
        UISprite equipBg = tf_elements.Find("Equip/Sp_BG").GetComponent<UISprite>();
        UISprite equipPic = tf_elements.Find("Equip/Sp_Icon").GetComponent<UISprite>();
        tf_elements.Find("Equip/Lb_Name").GetComponent<UILabel>().text = baseInfo.item_name;
        AssetsManager.GetInstance().SetUIAtlas(equipBg, "ItemIcon01Atlas", "bg_equip_" + baseInfo.item_quality, true);
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(baseInfo.icon_id, equipPic));

        if (selectedEquip.guid == 0)
        {
            tf_elements.Find("Equip/Lb_Num").GetComponent<UILabel>().text = "[ff0000]0[-]" + "/1";
            EnableCompoundBtn(false);
            equipBg.color = new Color32(80, 80, 80, 255);
            equipPic.color = new Color32(80, 80, 80, 255);
        } 
        else
        {
            tf_elements.Find("Equip/Lb_Num").GetComponent<UILabel>().text = "1" + "/1";
            equipBg.color = new Color32(255, 255, 255, 255);
            equipPic.color = new Color32(255, 255, 255, 255);
        }

        // selectedEquip.itemId is always a key here because every row comes from this target's
        // neededEquipDic.
        CompoundEquipInfo info = compoundInfoDic[equipListInfo.equip_ItemID].neededEquipDic[selectedEquip.itemId];
        for (int i = 0; i < info.elements.Length; i++)
        {
            // Children Element_0 to Element_4 must exist, one per slot in elements.
            ShowElement(info.elements[i].id, info.elements[i].num, tf_elements.FindChild("Element_" + i));
        }

        // Stored for the money check in ButtonClick.
        cost = info.cost;
        transform.FindChild("Btn_Compound/Money/Label").GetComponent<UILabel>().text = info.cost.ToString();
    }

    private void GetCompoundInfo()
    {
        // Every formula row for the target is read from the standard data tables and merged into
        // the static cache.
        List<Equip_compound_Info> formulaList = StandardDataScript.GetInstance().GetEquipCompoundInfoById(equipListInfo.equip_ItemID);

        foreach (Equip_compound_Info formula in formulaList)
        {

            if (!compoundInfoDic.ContainsKey(formula.compound_target))
            {
                CompoundInfo info = new CompoundInfo();
                info.targetId = formula.compound_target;
                info.neededEquipDic = new Dictionary<uint, CompoundEquipInfo>();
                compoundInfoDic.Add(formula.compound_target, info);
            }

            if (!compoundInfoDic[formula.compound_target].neededEquipDic.ContainsKey(formula.need_epuip_id))
            {
                CompoundEquipInfo equipInfo = new CompoundEquipInfo();
                equipInfo.index = formula.index;
                equipInfo.neededEquipId = formula.need_epuip_id;
                equipInfo.cost = formula.consume_gold;
                equipInfo.elements = new CompoundEquipInfo.Element[5];

                // consume_item holds entries separated by '|', each comma separated with the item
                // id in the second field and the count in the third. "a,3001,2|a,3002,5" gives
                // slot 0 = 3001×2 and slot 1 = 3002×5. Entries with fewer than three fields are
                // skipped, and entries after the fifth are ignored.
                string[] consumes = formula.consume_item.Split('|');
                for (int i = 0; i < consumes.Length && i < 5; i++)
                {
                    string[] tmps = consumes[i].Split(',');
                    if (tmps.Length > 2)
                    {
                        // Convert.ToUInt32 throws on a non-numeric field.
                        equipInfo.elements[i].id = Convert.ToUInt32(tmps[1]);
                        equipInfo.elements[i].num = Convert.ToUInt32(tmps[2]);
                    }
                }
                compoundInfoDic[formula.compound_target].neededEquipDic.Add(equipInfo.neededEquipId, equipInfo);
            }
        }
    }

    //Note:显示材料信息
    private void ShowElement(uint id, uint num, Transform elemTrans)
    {
        Item_Base_Info baseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(id);
        elemTrans.FindChild("Lb_Name").GetComponent<UILabel>().text = baseInfo.item_name;
        UISprite equipBg = elemTrans.Find("Sp_BG").GetComponent<UISprite>();
        UISprite equipPic = elemTrans.FindChild("Sp_Icon").GetComponent<UISprite>();
        AssetsManager.GetInstance().SetUIAtlas(equipBg, "ItemIcon01Atlas", "bg_goods_" + baseInfo.item_quality, true);
        new Task(_commonDataManager.LoadImgAndSetInSprite(baseInfo.icon_id, equipPic), true);

        int count = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(id);
        UILabel nameLabel = elemTrans.FindChild("Lb_Num").GetComponent<UILabel>();
        // For example, 3 owned of 5 needed shows a red "3/5", greys the icon and disables the
        // button.
        if (count < num)
        {
            nameLabel.text = "[ff0000]" + count + "[-]" + "/" + num;
            EnableCompoundBtn(false);
            equipBg.color = new Color32(80, 80, 80, 255);
            equipPic.color = new Color32(80, 80, 80, 255);
        } 
        else
        {
            nameLabel.text = "[36ff00]" + count + "/" + num + "[-]";
            equipBg.color = new Color32(255, 255, 255, 255);
            equipPic.color = new Color32(255, 255, 255, 255);
        }
    }

    //override UIRootControl Method
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Back":
                Hide();
                break;
            case "Btn_Compound":
                // The money prompt uses tag 12, which PromptBoxResponse matches to open the gold
                // shop.
                if (RoleManager.getInstance().GetPlayerMoney() < cost)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, 12, 12, 
                       null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, 
                       UnityHelp.GetTipsStringById(19001),    //Note:温馨提示
                       UnityHelp.GetTipsStringById(119),      //Note:金币不足是否前往购买金币
                       string.Empty);
                }
                else
                {
                    SendCompoundSuit();
                }
                break;
            default: break;
        }
    }

    private void Hide()
    {
        // Returns to SuitInfoUI, found under the same UI root, and destroys this screen; the
        // effect is cleared first.
        ClearVFX();

        SuitInfoUI suitInfoUI = NGUITools.GetRoot(this.gameObject).transform.FindChild("SuitInfoUI").GetComponent<SuitInfoUI>();
        suitInfoUI.gameObject.SetActive(true);
        suitInfoUI.Reset();
        Destroy(this.gameObject);
    }

    //override UIRootControl Method
    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        // Any click other than the card comes from an equipment row, whose name is parsed as
        // "guid|itemId".
        if (btnName == "Card")
        {
            _commonDataManager.OpenFunctionUI("EquipInfoUI", equipListInfo, null, null, null, transform);
        }
        else
        {
            ClearVFX();
            SelectEquip(btnName, gameObject.transform);
        }
    }

    private void HighLightSelectedEquip()
    {
        // All highlights are cleared before the selected one is set, so at most one row is
        // highlighted.
        foreach (Transform trans in equipGrid.GetChildList())
        {
            trans.FindChild("HighLight").gameObject.SetActive(false);
        }

        if (selectedEquip.trans_equip != null)
        {
            selectedEquip.trans_equip.FindChild("HighLight").gameObject.SetActive(true);
        }
        else
        {
            EnableCompoundBtn(false);
        }
    }

    public void SendCompoundSuit()
    {
        // 12-byte request: the 4-byte formula index at offset 0, then the 8-byte equipment guid at
        // offset 4, both in BitConverter's native byte order.
        byte[] sendBuffer = new byte[8+4];
        int pos = 0;

        uint targetId = compoundInfoDic[equipListInfo.equip_ItemID].neededEquipDic[selectedEquip.itemId].index;
        BitConverter.GetBytes(targetId).CopyTo(sendBuffer, pos);
        pos += 4;
        BitConverter.GetBytes(selectedEquip.guid).CopyTo(sendBuffer, pos);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_SYNTHESIS_EQUIP_P, sendBuffer);
        Debug.Log("发送套装合成消息至服务器");
        // Blocks input until Update sees the reply and closes this layer.
        _commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
    }

    public void OnCompoundSuit(byte[] buffer)
    {
        isReceivedMsg = true;
        int pos = 0;
        // The first four bytes of the reply are the result code; a buffer shorter than four bytes
        // makes this throw.
        errorNo = BitConverter.ToUInt32(buffer, pos);
        isCompoundSuccess = true;
    }

    /// <summary>
    /// When disabled, the button is greyed and its collider is turned off so it receives no clicks.
    /// </summary>
    private void EnableCompoundBtn(bool isEnable)
    {
        if (isEnable)
        {
            compoundBtn.GetComponent<UISprite>().color = Color.white;
            compoundBtn.GetComponent<UIButtonColor>().defaultColor = Color.white;
            compoundBtn.GetComponent<Collider>().enabled = true;
        }
        else
        {
            Color32 color = new Color32(107, 107, 107, 255);
            compoundBtn.GetComponent<UISprite>().color = color;
            compoundBtn.GetComponent<UIButtonColor>().defaultColor = color;
            compoundBtn.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Builds one entry per owned copy, or a placeholder per unowned need, then bubble sorts them.
    /// Owned entries come before placeholders, equipped before unequipped, higher grade first, and
    /// on equal grade the higher intensify level. Equal entries are never swapped.
    /// </summary>
    private List<EquipListInfo> GetSortedEquips()
    {
        List<EquipListInfo> list = new List<EquipListInfo>();

        foreach (uint id in neededEquipInfoDic.Keys)
        {
            if (neededEquipInfoDic[id].Count <= 0)
            {
                // Placeholder with guid 0, so SetEquipInfo shows it as locked and ShowElements
                // shows "0/1".
                EquipListInfo info = new EquipListInfo();
                info.equip_Guid = 0;
                info.equip_ItemID = id;
                list.Add(info);
            } 
            else
            {
                list.AddRange(neededEquipInfoDic[id]);
            }
        }

        for (int i = 1; i < list.Count; i++)
        {
            for (int j = 0; j < list.Count - i; j++)
            {
                bool bSwap = false;
                Equip_Info equip1 = StandardDataScript.GetInstance().GetEquipInfoByID(list[j].equip_ItemID);
                Equip_Info equip2 = StandardDataScript.GetInstance().GetEquipInfoByID(list[j+1].equip_ItemID);
                //比较还有没有解锁
                if (list[j].equip_Guid == 0 && list[j + 1].equip_Guid > 0)
                {
                    bSwap = true;
                }
                else if (list[j].equip_Guid == 0 || list[j + 1].equip_Guid != 0)
                {
                    //比较装备位置
                    if (list[j].equip_eposition == 0 && list[j + 1].equip_eposition > 0)
                    {
                        bSwap = true;
                    }
                    else if (list[j].equip_eposition <= 0 || list[j + 1].equip_eposition != 0)
                    {
                        //比较星阶
                        if (equip1.grade < equip2.grade)
                        {
                            bSwap = true;
                        }
                        else if (equip1.grade == equip2.grade)
                        {
                            if (list[j].equip_inten_Lv < list[j + 1].equip_inten_Lv)
                                bSwap = true;
                        }
                    }
                }

                if (bSwap)
                {
                    EquipListInfo info = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = info;
                }
            }
        }

        return list;
    }

    private void SelectEquip(string strId, Transform transEquip)
    {
        string[] ids = strId.Split('|');
        // The name must hold two numeric parts separated by '|', or the parse throws.
        selectedEquip.guid = Convert.ToUInt64(ids[0]);
        selectedEquip.itemId = Convert.ToUInt32(ids[1]);
        selectedEquip.trans_equip = transEquip;

        // Recomputes materials, cost and button state for the new selection before updating the
        // highlight.
        ShowElements();
        HighLightSelectedEquip();
    }

    private void ShowEffectCallback(Transform trans)
    {
        // Runs when PlayEffect calls back with the effect's transform. It locks the card's
        // collider, restarts the slot's rotation tween and copies each element icon into the
        // effect child under pic/iconArray with the same name, so the effect needs a child for
        // every element name.
        Transform cardSlot = transform.FindChild("CompoundPanel/CardSlot");
        cardSlot.FindChild("Card").GetComponent<BoxCollider>().enabled = false;
        cardSlot.GetComponent<TweenRotation>().enabled = true;
        cardSlot.GetComponent<TweenRotation>().ResetToBeginning();

        Transform elements = transform.FindChild("CompoundPanel/Elements");
        for (int i = 0; i < elements.childCount; i++)
        {
            Transform elementTrans = elements.GetChild(i);
            UISprite cloneElementPic = trans.FindChild("pic/iconArray/" + elementTrans.name).GetComponent<UISprite>();
            cloneElementPic.atlas = elementTrans.FindChild("Sp_Icon").GetComponent<UISprite>().atlas;
            cloneElementPic.spriteName = elementTrans.FindChild("Sp_Icon").GetComponent<UISprite>().spriteName;
        }
    }

    private void OnCompoundVFXEnd()
    {
        ClearVFX();
        // The grid child at index 1 becomes the new selection; the null check skips reselection
        // when there is none.
        Transform trans_equip = equipGrid.GetChild(1);
        if (trans_equip != null)
        {
            SelectEquip(trans_equip.name, trans_equip);
        }
        UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(2135), null, 2.0f);
    }

    private void ClearVFX()
    {
        // Undoes the collider lock set in ShowEffectCallback, cancels the pending end call and
        // destroys any effect instance, so it is harmless to call when no effect is playing.
        transform.FindChild("CompoundPanel/CardSlot/Card").GetComponent<BoxCollider>().enabled = true;
        if (IsInvoking("OnCompoundVFXEnd"))
        {
            CancelInvoke("OnCompoundVFXEnd");
        }

        Transform fx_compound = transform.FindChild("CompoundPanel/FX_SuitCompound");
        if (fx_compound != null)
        {
            Destroy(fx_compound.gameObject);
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // Only confirming the tag-12 money prompt opens the gold purchase screen; cancel does
        // nothing.
        if (msgTag == 12 && resultTag == PROMPTBOXTAG.DETERMINE)
        {
            _commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
        }
    }
}
