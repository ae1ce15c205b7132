/*
 * Runs one full-screen page whose single scrolling list switches among four modes: browsing the
 * roster, picking players to sell, picking players to break down, and combining player fragments.
 * ShowList rebuilds the rows for a mode, SetItem fills each row, and OnClickItem and ButtonClick
 * change the selection held in SelectPlayerList and SpecialPlayerList. Sale and breakdown requests
 * go to the game server as hand-built byte packets. Their replies, and ChipMgr's combine results,
 * only set flags or fields; Update checks these each frame to close the blocking layer, show
 * rewards and reload the list. Show must run first because it subscribes the network handlers,
 * finds the DataManager and calls Init; Hide removes those subscriptions and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PlayerChooseListUI : UIRootControl
{
    //data
    DataManager _dataManager;
    
    public Transform BtnPlayerList;
    public Transform BtnPlayerSale;
    public Transform BtnPlayerChip;
    public Transform BtnPlayerResolve;
    public Transform BtnToSale;

    public UILabel LbPlayerCount;
    public UILabel LbSelectedCount;
    public UILabel LbTotalPrice;
    public UILabel LbSoulJadeCount;
    public UILabel LbMoney;
    public UILabel LbTitle;
    public UILabel LbBlackMarket;
    public UILabel LbPlayerNum;
    public UILabel LbSelectedPlayerNum;
    public UILabel LbSaleTotalPrice;
    public UILabel LbResolveNote;

    /// <summary>
    /// Running sum of the sale prices of the rows ticked in the sale mode.
    /// SetSelectPlayerTotalPrice keeps it and ShowList resets it to 0 on every rebuild.
    /// </summary>
    private int m_SelectPlayerTotalPrice;
   
    private Color enableButtonColor = Color.grey;
    /// <summary>
    /// Holds the current ePLAYER_CHOOSE_OPER value as an int. SetItem, OnClickItem and
    /// ResetByListType all branch on it, and only ShowList changes it.
    /// </summary>
    private int ListType;
    /// <summary>
    /// IDs of the players ticked in the sale or breakdown mode, in the order they were ticked; both
    /// outgoing packets write this list as it stands.
    /// </summary>
    private List<ulong> SelectPlayerList;
    /// <summary>
    /// Ticked players whose quality reaches the mode's threshold, purple or above for sale and
    /// orange or above for breakdown. Any entry here routes the send through a confirmation prompt.
    /// </summary>
    private List<ulong> SpecialPlayerList;
    /// <summary>
    /// One fragment entry from the breakdown reply: a player model ID and the amount gained for it.
    /// </summary>
    private struct Scrap_Player
    {
        public uint playerModelID; // 碎片球员ID
        public uint playerNum;
    }
    /// <summary>
    /// Rewards parsed from the breakdown reply, one count per reward kind plus the fragment
    /// entries.
    /// </summary>
    private struct ResolvedScrap
    {
        public int goldNum;           // 金币数量
        public int evolveItemNum;     // 进化道具数量
        public int soulItemNum;       // 魂玉数量
        public int accelerateCardNum; // 加速卡数量
        public int playerNum;         // 碎片球员数量
        public List<Scrap_Player> scrapPlayerList;
    }
    /// <summary>
    /// OnGetPlayerResolve fills this from the server reply, and Update reads it when
    /// isResolveSuccess is set to build the reward prompt. Init creates its scrapPlayerList.
    /// </summary>
    private ResolvedScrap resolvedScrap;

    /// <summary>
    /// Makes Init run once per instance, so the selection lists and the CommonList reference are
    /// created only once.
    /// </summary>
    private bool bInit = false;
    /// <summary>
    /// Set by both network reply handlers. Update clears it and closes the blocking layer that was
    /// opened when the request went out.
    /// </summary>
    bool isReceivedMsg = false;

    /// <summary>
    /// The row clicked last. The combine flow reads its chipGuid, scrapType and compoundTargetID
    /// until DestroyCompoundObject sets it back to null.
    /// </summary>
    private CommonListItemUI selectedListItem;
    //合成相关
    private GameObject compoundObject;

    //出售球员相关
    bool isSaleSuccess = false;
    /// <summary>
    /// This flag and isSaleSuccess are set by the reply handlers and consumed in Update, where the
    /// UI work for each reply is done.
    /// </summary>
    bool isResolveSuccess = false;

    public delegate void CALLBACK();
    
    public CALLBACK callBack;

    /// <summary>
    /// The scrolling list under Windows_Bg/List/ScrollView, found by Init. It stores the row data
    /// and calls SetItem to fill rows and OnClickItem for clicks.
    /// </summary>
    CommonList commonList;

    /// <summary>
    /// Fills one row from its data entry. CommonList calls it for each row, and Update calls it
    /// again to redraw the current row. In the three player modes the data is a SelectPlayerInfo;
    /// in the fragment mode it is a GC_SCRAP_LIST. The row's own BoxCollider is switched off each
    /// time the row is filled.
    /// </summary>
    void SetItem(Transform item, System.Object data)
    {
        (item.GetComponent<BoxCollider>() as Collider).enabled = false;
        switch (ListType)
        {
            case (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER:
            case (int)ePLAYER_CHOOSE_OPER.SALE_PLAYER:
            case (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER:
                SelectPlayerInfo sInfo = (SelectPlayerInfo)data;
                TeamPlayerInfo playerInfo = sInfo.playerInfo;
                PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.player.PlayerModelID);
                CommonListItemUI.Custom_Pattern pattern = new CommonListItemUI.Custom_Pattern();
                //默认所有球员按钮都附带半身像按钮
                pattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
                pattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_PLAYER;
                // Only the roster mode adds a normal button, labelled with tip 14009; OnClickItem
                // answers it by opening PlayerUpUI for that player.
                if (ListType == (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER)
                {
                    pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
                    pattern.button_text = UnityHelp.GetTipsStringById(14009);
                    item.GetComponent<CommonListItemUI>().ShowPlayer(playerInfo.player.PlayerID, pattern, commonList);
                }
                else if (ListType == (int)ePLAYER_CHOOSE_OPER.SALE_PLAYER)
                {
                    bool isTraining = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(playerInfo.player.PlayerID);
                    // A player can be ticked for sale only when it is not in the team, not
                    // training and not a substitute. Such rows show the sale price and get a
                    // toggle; a team or training player instead gets a highlighted note (tip 42 or
                    // 43) and no toggle.
                    if (!playerInfo.bInTeam && !isTraining && !playerInfo.bSubstitutePlayer)
                    {
                        pattern.Info_Num = baseInfo.player_Sale_Price;
                        pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_TOGGLE;
                    }
                    else if(playerInfo.bInTeam)
                    {
                        pattern.Info_Text = "[ffb500]" + UnityHelp.GetTipsStringById(42) + "[-]";
                    }
                    else if(isTraining)
                    {
                        pattern.Info_Text = "[ffb500]" + UnityHelp.GetTipsStringById(43) + "[-]";
                    }
                    item.GetComponent<CommonListItemUI>().ShowPlayer(playerInfo.player.PlayerID, pattern, commonList);
                    // The toggle is set from isSelected in both branches on every fill, so the
                    // check mark follows the row's data entry and not whatever the row showed
                    // before.
                    if (sInfo.isSelected)
                    {
                        item.GetComponent<UIToggle>().value = true;
                    }
                    else
                    {
                        item.GetComponent<UIToggle>().value = false;
                    }
                }
                else if (ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER)
                {
                    bool isTraining = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(playerInfo.player.PlayerID);
                    if (!playerInfo.bInTeam && !isTraining && !playerInfo.bSubstitutePlayer)
                    {
                        // Breakdown rows show the soul amount from the base table. The toggle is
                        // added only while enableSelect is true, and that flag is turned off once
                        // 10 players are ticked.
                        pattern.Info_Num = baseInfo.exchange_soul_num;
                        if (sInfo.enableSelect)
                        {
                            pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_TOGGLE;
                        }
                        else
                        {
                            pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_NONE;
                        }
                        // While nothing is ticked, each eligible purple row shows Btn_Resolve
                        // labelled 14007. ButtonClick reads that label to decide whether to run
                        // the auto-pick or the send.
                        if (baseInfo.quality == (int)tagPlayerQuality.PLAYER_QUALITY_PURPLE && SelectPlayerList.Count == 0)
                        {
                            transform.FindChild("Btn_Resolve").gameObject.SetActive(true);
                            transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
                        }
                    }
                    else if (playerInfo.bInTeam)
                    {
                        pattern.Info_Text = "[ffb500]" + UnityHelp.GetTipsStringById(14011) + "[-]";
                    }
                    else if (isTraining)
                    {
                        pattern.Info_Text = "[ffb500]" + UnityHelp.GetTipsStringById(14016) + "[-]";
                    }
                    item.GetComponent<CommonListItemUI>().ShowPlayer(playerInfo.player.PlayerID, pattern, commonList, "pro_Fragment");
                    if (sInfo.isSelected)
                    {
                        item.GetComponent<UIToggle>().value = true;
                    }
                    else
                    {
                        item.GetComponent<UIToggle>().value = false;
                    }
                }

                break;
            case (int)ePLAYER_CHOOSE_OPER.LIST_CHIP:
                GC_SCRAP_LIST chipInfo = (GC_SCRAP_LIST) data;
                CommonListItemUI.Custom_Pattern chipPattern = new CommonListItemUI.Custom_Pattern();
                chipPattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_CHIP;
                CHIP_INFO players_scrapInfo =
                    ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_PLAYER, chipInfo.iScrapID);

                // A fragment can be combined only once the owned count reaches consume_fragment.
                // For example, with 25 owned and 30 needed the button is disabled and labelled
                // 14018; with 30 owned it is a normal button labelled 14017.
                if (players_scrapInfo.iScrapNum < players_scrapInfo.consume_fragment)
                {
                      chipPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_DISABLE;
                      chipPattern.button_text = UnityHelp.GetTipsStringById(14018);
                }
                else
                {
                    chipPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
                    chipPattern.button_text = UnityHelp.GetTipsStringById(14017);
                }

                item.GetComponent<CommonListItemUI>().ShowChip((uint)chipInfo.iScrapID, SCRAPTYPE.SCRAPTYPE_PLAYER, chipPattern, commonList);
                break;
        }
    }

    /// <summary>
    /// Handles a button inside a row, with btnName telling which one. The row's CommonListItemUI is
    /// stored in selectedListItem first, because the combine flow in Update and the animation
    /// methods read it later.
    /// </summary>
    void OnClickItem(Transform item, System.Object data, string btnName)
    {
        selectedListItem = item.GetComponent<CommonListItemUI>();
        switch (btnName)
        {
            case "Normal_Btn":
                if (ListType == (int) ePLAYER_CHOOSE_OPER.LIST_PLAYER)
                {
                    SelectPlayerInfo sInfo = (SelectPlayerInfo) data;
                   _dataManager.OpenFunctionUI("PlayerUpUI",sInfo.playerInfo.player.PlayerID,null,null,null,null);
                }
                else if (ListType == (int) ePLAYER_CHOOSE_OPER.LIST_CHIP)
                {
                    //发送合成碎片包
                    SCRAPTYPE scrapType = selectedListItem.scrapType;
                    // The combine request carries the row's scrap type and chip GUID and is sent
                    // under a blocking layer. The result comes back through ChipMgr flags that
                    // Update polls and matches against this same chipGuid.
                    long chipGuid = selectedListItem.chipGuid;
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    ChipMgr.GetInstance().SendComScrapPack(scrapType, chipGuid);
                    Debug.Log("点击了合成按钮,碎片ID为：" + chipGuid);
                }
                break;
            case "Self_Btn":
                // Toggle clicks count only while the row's UIToggle is enabled. The code then sets
                // the toggle value itself from the current state rather than relying on the click.
                if (item.GetComponent<UIToggle>().enabled)
                {
                    if (ListType == (int) ePLAYER_CHOOSE_OPER.SALE_PLAYER)
                    {
                        SelectPlayerInfo sInfo = (SelectPlayerInfo) data;
                        ulong tempID = item.GetComponent<CommonListItemUI>().playerID;
                        TeamPlayerInfo teamPlayerInfo = RoleManager.getInstance().GetTeamPlayerByID(tempID);
                        PlayerInfoBase playerInfo =
                            StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfo.player.PlayerModelID);
                        uint price = playerInfo.player_Sale_Price;
                        // In the sale mode, purple quality or above marks a player as special, so
                        // selling it needs a confirmation in CheckSaleList.
                        bool quality = playerInfo.quality >= (int) tagPlayerQuality.PLAYER_QUALITY_PURPLE ? true : false;
                        // An unticked row becomes ticked. Its ID goes into SelectPlayerList, its
                        // price is added to the total, and the count label and the sale button
                        // follow the new count.
                        if (!item.GetComponent<UIToggle>().value)
                        {
                            sInfo.isSelected = true;
                            // curData receives the changed entry so the list's stored data matches
                            // what the row now shows.
                            commonList.curData = sInfo;
                            item.GetComponent<UIToggle>().value = true;
                            int num = AddSelectPlayerList(tempID);
                            SetSelectPlayerTotalPrice(price, true);
                            if (quality)
                            {
                                AddSpecialPlayerList(tempID);
                            }
                            LbSelectedCount.text = "[ffc119]" + num + "[-]";
                            // The sale button is visible only while at least one player is ticked.
                            SetToSaleButtonActive(num > 0);
                        }
                        else
                        {
                            sInfo.isSelected = false;
                            commonList.curData = sInfo;
                            item.GetComponent<UIToggle>().value = false;
                            int num = RemoveSelectPlayerList(tempID);
                            SetSelectPlayerTotalPrice(price, false);
                            if (quality)
                            {
                                RemoveSpecialPlayerList(tempID);
                            }
                            LbSelectedCount.text = "[ffc119]" + num + "[-]";
                            SetToSaleButtonActive(num > 0);
                        }
                    }
                    else if (ListType == (int) ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER)
                    {
                        SelectPlayerInfo sInfo = (SelectPlayerInfo) data;
                        ulong tempID = item.GetComponent<CommonListItemUI>().playerID;
                        TeamPlayerInfo teamPlayerInfo = RoleManager.getInstance().GetTeamPlayerByID(tempID);
                        PlayerInfoBase playerInfo =
                            StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfo.player.PlayerModelID);
                        // In the breakdown mode the special threshold is orange quality, not
                        // purple as in the sale mode.
                        bool quality = playerInfo.quality >= (int) tagPlayerQuality.PLAYER_QUALITY_ORANGE ? true : false;
                        int num;
                        if (!item.GetComponent<UIToggle>().value)
                        {
                            sInfo.isSelected = true;
                            commonList.curData = sInfo;
                            item.GetComponent<UIToggle>().value = true;
                            num = AddSelectPlayerList(teamPlayerInfo.player.PlayerID);
                            if (quality)
                            {
                                AddSpecialPlayerList(teamPlayerInfo.player.PlayerID);
                            }
                            // Breakdown is capped at 10 players. When the tenth is ticked, every
                            // row still selectable but unticked loses enableSelect, and the list
                            // is re-initialised at its current offset so SetItem redraws those
                            // rows without toggles.
                            if (num >= 10)
                            {
                                List<System.Object> allData = commonList.GetDataList();
                                for (int i = 0; i < allData.Count; i++)
                                {
                                    sInfo = (SelectPlayerInfo) allData[i];
                                    if (sInfo.enableSelect && !sInfo.isSelected)
                                    {
                                        sInfo.enableSelect = false;
                                        allData[i] = sInfo;
                                    }
                                }
                                commonList.Init(new CommonList.Delegate_SetListItemFunc(SetItem),
                                    new CommonList.Delegate_OnClickItem(OnClickItem), commonList.GetOffset());
                            }
                        }
                        else
                        {
                            sInfo.isSelected = false;
                            commonList.curData = sInfo;
                            item.GetComponent<UIToggle>().value = false;
                            num = RemoveSelectPlayerList(teamPlayerInfo.player.PlayerID);
                            if (quality)
                            {
                                RemoveSpecialPlayerList(teamPlayerInfo.player.PlayerID);
                            }
                            // Going from 10 back to 9 ticked makes every row whose player is not
                            // in the team selectable again and reloads at the same offset. A drop
                            // to 8 or fewer needs nothing, because no row was disabled at that
                            // point.
                            if (num == 9)
                            {
                                List<System.Object> allData = commonList.GetDataList();
                                for (int i = 0; i < allData.Count; i++)
                                {
                                    sInfo = (SelectPlayerInfo) allData[i];
                                    if (!sInfo.playerInfo.bInTeam)
                                    {
                                        sInfo.enableSelect = true;
                                        allData[i] = sInfo;
                                    }
                                }
                                commonList.Init(new CommonList.Delegate_SetListItemFunc(SetItem),
                                    new CommonList.Delegate_OnClickItem(OnClickItem), commonList.GetOffset());
                            }
                        }
                        // With at least one player ticked, Btn_Resolve is labelled 14008, which
                        // ButtonClick treats as the send command.
                        if (num > 0)
                        {
                            transform.FindChild("Btn_Resolve").gameObject.SetActive(true);
                            transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14008);
                        }
                        else
                        {
                            // With nothing ticked, the button returns to auto-pick (14007) if any
                            // row holds a purple player not in the team and not training;
                            // otherwise it is hidden. The loop hides it on each row that doesn't
                            // match and stops at the first row that does.
                            List<System.Object> allData = commonList.GetDataList();
                            for (int i = 0; i < allData.Count; i++)
                            {
                                sInfo = (SelectPlayerInfo) allData[i];
                                playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(sInfo.playerInfo.player.PlayerModelID);
                                bool isTraining = PlayerUpgradeManager.GetInstance()
                                    .IsPlayerTrainingByPlayerID(sInfo.playerInfo.player.PlayerID);
                                if(! sInfo.playerInfo.bInTeam && !isTraining&& playerInfo.quality == (int)tagPlayerQuality.PLAYER_QUALITY_PURPLE)
                                {
                                    transform.FindChild("Btn_Resolve").gameObject.SetActive(true);
                                    transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
                                    break;
                                }
                                transform.FindChild("Btn_Resolve").gameObject.SetActive(false);
                            }
                        }
                    }
                }
                break;
            case "Icon":
                // The portrait button opens PlayerDetailInfoUI with the player's full data looked
                // up in RoleManager by the row's player ID.
                PlayerInfo sInfo1 = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
                _dataManager.OpenFunctionUI("PlayerDetailInfoUI",sInfo1, null);
                break;
        }
    }

    /// <summary>
    /// Runs every frame and turns state set elsewhere into UI changes: ChipMgr's error and combine
    /// flags, this page's reply flags, and RoleManager's refresh flags. Each flag is reset as it is
    /// handled, so its work happens once per set.
    /// </summary>
    void Update()
    {
        // A nonzero ChipMgr error closes the blocking layer and is cleared at the end of this
        // block, so each error is shown only once.
        if (ChipMgr.GetInstance().errorID != 0)
        {
            _dataManager.CloseBlocklayer();
            // A CardFull error gets a prompt with confirm, cancel and middle buttons, two of them
            // labelled with tips 1020 and 1021; any other error gets a short note.
            if ((TipNum) ChipMgr.GetInstance().errorID == TipNum.CardFull)
            {
                STTipsText tipText = StandardDataScript.GetInstance()
                    .GetTipsById((short) ChipMgr.GetInstance().errorID);
                UnityHelp.ShowPromptBoxByErrorID(this, tipText.tips_id, tipText.tips_id, null, null,
                    PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020),
                    UnityHelp.GetTipsStringById(1021), string.Empty);
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short) ChipMgr.GetInstance().errorID, null, transform);
            }
            ChipMgr.GetInstance().errorID = 0;
        }

        // The && keeps selectedListItem from being read unless a combine success is pending. The
        // GUID check lets the animation run only for the fragment this page asked to combine.
        if (ChipMgr.GetInstance().bCompoundSuccess &&
            ChipMgr.GetInstance().iCompoundScrapGuid == this.selectedListItem.chipGuid)
        {
            _dataManager.CloseBlocklayer();
            ChipMgr.GetInstance().bCompoundSuccess = false;
            ChipMgr.GetInstance().iCompoundScrapGuid = 0L;
            BeginComSucAnimation();
        }

        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            _dataManager.CloseBlocklayer();
        }

        // After a sale the note with tip 25 appears and the sale button hides. ShowList then
        // reloads the sale list at the current scroll offset, which also clears the selection and
        // the total.
        if (isSaleSuccess)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25));
            SetToSaleButtonActive(false);
            isSaleSuccess = false;
            StartCoroutine(ShowList(2, commonList.GetOffset()));
        }

        // Builds the reward prompt from the breakdown reply. Each currency or item amount is
        // listed only when above zero, followed by one entry per fragment player. The prompt's tag
        // is WAR_END_GAIN_GOODS, so PromptBoxResponse reloads the breakdown list when it is
        // confirmed or closed.
        if (isResolveSuccess)
        {
            transform.FindChild("Btn_Resolve").gameObject.SetActive(false);
            isResolveSuccess = false;
            StartCoroutine(LodadAndPlayResolveSoundEffect());
            List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
            if (resolvedScrap.goldNum > 0)
            {
                PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
                itemInfo.goods_id = 40001;
                itemInfo.goods_num = resolvedScrap.goldNum;
                itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_MONEY;
                itemList.Add(itemInfo);
            }
            if (resolvedScrap.soulItemNum > 0)
            {
                PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
                itemInfo.goods_id = 120001;
                itemInfo.goods_num = resolvedScrap.soulItemNum;
                itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_SOUL;
                itemList.Add(itemInfo);
            }
            if (resolvedScrap.evolveItemNum > 0)
            {
                PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
                itemInfo.goods_id = 10002;
                itemInfo.goods_num = resolvedScrap.evolveItemNum;
                itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_ITEM;
                itemList.Add(itemInfo);
            }
            if (resolvedScrap.accelerateCardNum > 0)
            {
                PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
                itemInfo.goods_id = 10001;
                itemInfo.goods_num = resolvedScrap.accelerateCardNum;
                itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_ITEM;
                itemList.Add(itemInfo);
            }
            foreach (var v in resolvedScrap.scrapPlayerList)
            {
                PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
                itemInfo.goods_id = v.playerModelID;
                itemInfo.goods_num = (int)v.playerNum;
                itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_ATHLETE;
                itemList.Add(itemInfo);
            }
            UnityHelp.ShowPromptBoxByGoods(this, (int)PROMT_BOX_DESTORY_PLAYER.WAR_END_GAIN_GOODS, itemList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
        }

        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            uint money = RoleManager.getInstance().GetPlayerMoney();
            // Money of 10,000,000 or more is shown in units of 10,000 followed by tip 1018. For
            // example, 12,345,678 shows 1234 plus that tip, while 9,999,999 is shown in full.
            if (money >= 10000000)
            {
                LbMoney.text = ((int)(money / 10000)) + UnityHelp.GetTipsStringById(1018);
            } else
            {
                LbMoney.text = "" + money;
            }
            LbSoulJadeCount.text = "" + RoleManager.getInstance().getPlayerSoul();
        }
        // Redraws only the current row. Its entry is refreshed from RoleManager by player ID,
        // stored back as curData and passed to SetItem together with curItem.
        if (RoleManager.getInstance().bLockRefreshPlayerList)
        {
            RoleManager.getInstance().bLockRefreshPlayerList = false;
            SelectPlayerInfo sInfo = (SelectPlayerInfo)commonList.curData;
            sInfo.playerInfo = RoleManager.getInstance().GetTeamPlayerByID(sInfo.playerInfo.player.PlayerID);
            commonList.curData = sInfo;
            SetItem(commonList.curItem, sInfo);
        }
    }

    /// <summary>
    /// Returns the page to a neutral state: all four tab highlights off, all four tab colliders on,
    /// and every mode-specific widget hidden, Btn_Resolve included. ShowList calls it before
    /// rebuilding, so ResetByListType and the list build only have to show what the new mode uses.
    /// </summary>
    private void ResetButtonState()
    {
        BtnPlayerList.parent.transform.FindChild("button_light_playerlist").gameObject.SetActive(false);
        BtnPlayerSale.parent.transform.FindChild("button_light_playersale").gameObject.SetActive(false);
        BtnPlayerChip.parent.transform.FindChild("button_light_playerchip").gameObject.SetActive(false);
        BtnPlayerResolve.parent.FindChild("button_light_playerresolve").gameObject.SetActive(false);
        BtnPlayerList.gameObject.GetComponent<BoxCollider>().enabled = true;
        BtnPlayerSale.gameObject.GetComponent<BoxCollider>().enabled = true;
        BtnPlayerChip.gameObject.GetComponent<BoxCollider>().enabled = true;
        BtnPlayerResolve.gameObject.GetComponent<BoxCollider>().enabled = true;
        transform.FindChild("PlayerCount").gameObject.SetActive(false);
        transform.FindChild("PlayerSelected").gameObject.SetActive(false);
        transform.FindChild("PlayerTotalPrice").gameObject.SetActive(false);
        transform.FindChild("SoulCount/SoulJadeCount").gameObject.SetActive(false);
        transform.FindChild("PayUI_money").gameObject.SetActive(false);
        transform.FindChild("Btn_ToSale").gameObject.SetActive(false);
        transform.FindChild("PlayerResolveNote").gameObject.SetActive(false);
        transform.FindChild("Btn_Resolve").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows what the current mode needs once ShowList has filled the list. The active tab's
    /// collider is switched off so it can't be clicked again and its highlight is shown. Every mode
    /// sets the Windows_Bg panel to start at render queue 2980.
    /// </summary>
    public void ResetByListType()
    {
        switch (ListType)
        {
            case (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER:
                BtnPlayerList.gameObject.GetComponent<UISprite>().color = Color.white;
                BtnPlayerList.gameObject.GetComponent<BoxCollider>().enabled = false;
                BtnPlayerList.parent.transform.FindChild("button_light_playerlist").gameObject.SetActive(true);
                transform.FindChild("PlayerCount").gameObject.SetActive(true);
                // The roster count is the number of rows now in the list against a fixed 100; for
                // example, 37 rows show "37/100".
                LbPlayerCount.text = "[ffc119]" + commonList.GetDataList().Count + "/" + 100 + "[-]";
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().startingRenderQueue = 2980;
                LbTitle.text = UnityHelp.GetTipsStringById(14001);
                break;
            case (int)ePLAYER_CHOOSE_OPER.SALE_PLAYER:
                BtnPlayerSale.gameObject.GetComponent<UISprite>().color = Color.white;
                BtnPlayerSale.gameObject.GetComponent<BoxCollider>().enabled = false;
                BtnPlayerSale.parent.transform.FindChild("button_light_playersale").gameObject.SetActive(true);
                // Turns the sale button's collider back on, since SendPlayerSaleInfoPack turns it
                // off when a sale is sent.
                BtnToSale.GetComponent<BoxCollider>().enabled = true;
                transform.FindChild("PlayerSelected").gameObject.SetActive(true);
                transform.FindChild("PlayerTotalPrice").gameObject.SetActive(true);
                transform.FindChild("Btn_ToSale").gameObject.SetActive(false);
                // Both labels read values that ShowList has just reset, so they show 0 after every
                // reload.
                LbSelectedCount.text = "[ffc119]" + SelectPlayerList.Count + "[-]";
                LbTotalPrice.text = "[ffc119]" + m_SelectPlayerTotalPrice + "[-]";
                transform.FindChild("PayUI_money").gameObject.SetActive(true);
                LbTitle.text = UnityHelp.GetTipsStringById(14002);
                uint money = RoleManager.getInstance().GetPlayerMoney();
                if (money >= 10000000)
                {
                    LbMoney.text = ((int)(money / 10000)) + UnityHelp.GetTipsStringById(1018);
                }
                else
                {
                    LbMoney.text = "" + money;
                }
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().startingRenderQueue = 2980;
                break;
            case (int)ePLAYER_CHOOSE_OPER.LIST_CHIP:
                //界面
                BtnPlayerChip.gameObject.GetComponent<UISprite>().color = Color.white;
                BtnPlayerChip.gameObject.GetComponent<BoxCollider>().enabled = false;
                BtnPlayerChip.parent.transform.FindChild("button_light_playerchip").gameObject.SetActive(true);
                LbTitle.text = UnityHelp.GetTipsStringById(14003);
                LbSoulJadeCount.text = "" + RoleManager.getInstance().getPlayerSoul();
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().startingRenderQueue = 2980;
                break;
            case (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER:
                //界面
                BtnPlayerResolve.gameObject.GetComponent<BoxCollider>().enabled = false;
                // Turns the Btn_Resolve collider back on, since SendPlayerResolveInfoPack turns it
                // off when a breakdown is sent.
                transform.FindChild("Btn_Resolve").GetComponent<BoxCollider>().enabled = true;
                BtnPlayerResolve.parent.transform.FindChild("button_light_playerresolve").gameObject.SetActive(true);
                transform.FindChild("PlayerResolveNote").gameObject.SetActive(true);
                transform.FindChild("SoulCount/SoulJadeCount").gameObject.SetActive(true);
                LbTitle.text = UnityHelp.GetTipsStringById(14004);
                LbSoulJadeCount.text = "" + RoleManager.getInstance().getPlayerSoul();
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
                transform.FindChild("Windows_Bg").GetComponent<UIPanel>().startingRenderQueue = 2980;
                break;
        }
    }

    /// <summary>
    /// Sets the fixed texts of the tabs, buttons and captions from the tips table. Show calls it
    /// once, and ResetByListType later replaces the title for each mode.
    /// </summary>
    void ResetLabel()
    {
        BtnPlayerList.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14001);
        BtnPlayerSale.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14002);
        BtnPlayerChip.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14003);
        BtnPlayerResolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14004);
        BtnToSale.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14006);
        LbTitle.text = UnityHelp.GetTipsStringById(14001);
        LbBlackMarket.text = UnityHelp.GetTipsStringById(14005);
        LbPlayerNum.text = UnityHelp.GetTipsStringById(14013);
        LbSelectedPlayerNum.text = UnityHelp.GetTipsStringById(14014);
        LbSaleTotalPrice.text = UnityHelp.GetTipsStringById(14015);
        LbResolveNote.text = UnityHelp.GetTipsStringById(14012);
    }

    //外部调用
    public void Show(object param = null)
    {
        // Hides the other pages and subscribes Hide and both reply handlers; Hide removes exactly
        // these subscriptions.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        NetWorkManager.GetInstance().OnGetPlayerSell += OnGetPlayerSell;
        NetWorkManager.GetInstance().OnGetPlayerResolve += OnGetPlayerResolve;

        // _dataManager and Init must be in place before ShowList starts, because the list build
        // uses the selection lists, commonList and the blocking layer.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        gameObject.SetActive(true);
        MainWindowManager.GetInstance().noMainBtnPage = true;
        Init();
        // A given param must be a boxed int holding an ePLAYER_CHOOSE_OPER value; with no param
        // the roster mode opens.
        int listType = param == null ? (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER : (int)param;
        ResetLabel();
        StartCoroutine(ShowList(listType));
    }

    /// <summary>
    /// Undoes every subscription made in Show and then destroys the object, so the page manager and
    /// network manager no longer hold this page.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        NetWorkManager.GetInstance().OnGetPlayerSell -= OnGetPlayerSell;
        NetWorkManager.GetInstance().OnGetPlayerResolve -= OnGetPlayerResolve;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    //添加、移除选中球员列表
    public int AddSelectPlayerList(ulong playerId)
    {
        // Adds without checking for duplicates and returns the new count, which callers use for
        // the labels, the sale button and the 10-player breakdown cap.
        SelectPlayerList.Add(playerId);
        return SelectPlayerList.Count;
    }

    public int RemoveSelectPlayerList(ulong playerId)
    {
        // Removes only the first matching ID and leaves the list unchanged if the ID is absent.
        // The returned count is the size after removal.
        SelectPlayerList.Remove(playerId);
        return SelectPlayerList.Count;
    }

    public int AddSpecialPlayerList(ulong playerId)
    {
        // Works the same way for the special list. Only whether that list is empty matters, in
        // CheckSaleList and CheckResolveList.
        SpecialPlayerList.Add(playerId);
        return SpecialPlayerList.Count;
    }

    public int RemoveSpecialPlayerList(ulong playerId)
    {
        SpecialPlayerList.Remove(playerId);
        return SpecialPlayerList.Count;
    }
    
    //初始化方法
    void Init()
    {
        // Later calls return at once, so calling Show again on the same instance keeps the
        // existing lists.
        if (bInit == true)
        {
            return;
        }
        // The lists start empty. ResolvedScrap needs its own fragment list because
        // OnGetPlayerResolve clears and refills it on every reply.
        SelectPlayerList = new List<ulong>();
        SpecialPlayerList = new List<ulong>();
        resolvedScrap = new ResolvedScrap();
        resolvedScrap.scrapPlayerList = new List<Scrap_Player>();

        bInit = true;
        // commonList must be found here before ShowList runs, since ShowList clears and fills it.
        commonList = transform.FindChild("Windows_Bg/List/ScrollView").GetComponent<CommonList>();

    }

    //公用Button
    public override void ButtonClick(string btnName)
    {
        // Handles the page's own buttons. Tab buttons reach their mode only through ShowList,
        // which resets the selection each time.
        switch (btnName)
        {
            case "Btn_Back":
                //回到主菜单
                _dataManager.OpenFunctionUI("MainWindowUI", null);
                break;
            case "Btn_PlayerList":
                StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.LIST_PLAYER));
                break;
            case "Btn_PlayerSale":
                // The sale mode needs team level 13 or more, and then at least one player not in
                // the team. The first such player found opens the list; otherwise tip 10031 is
                // shown.
                if(RoleManager.getInstance().GetGroupLv() < 13)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(109));
                    return;
                }
                foreach (TeamPlayerInfo teamPlayerInfo in RoleManager.getInstance().m_AllRole)
                {
                    if (!teamPlayerInfo.bInTeam)
                    {
                        StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.SALE_PLAYER));
                        return;
                    }
                }
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(10031));
                break;
            case "Btn_PlayerChip":
                //显示球员碎片列表
                if (ChipMgr.GetInstance().GetAthleteScrapList().Count > 0)
                {
                    // The fragment mode opens only when ChipMgr holds at least one athlete
                    // fragment; otherwise note 10017 is shown.
                    StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.LIST_CHIP));
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 10017, null, transform, 4);
                }
               
                break;
            case "Btn_ToSale":
                CheckSaleList();
                break;
            case "Btn_PlayerResolve":
                // The breakdown mode needs one player not in the team, otherwise tip 10032.
                // ShowList filters further, so the list can still come up empty and then shows
                // note 10018.
                foreach (TeamPlayerInfo teamPlayerInfo in RoleManager.getInstance().m_AllRole)
                {
                    if (!teamPlayerInfo.bInTeam)
                    {
                        StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER));
                        return;
                    }
                }
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(10032));
                break;
            case "Btn_Resolve":
                // Btn_Resolve does two jobs, told apart by its label text. With tip 14008 it
                // starts the send through CheckResolveList; with anything else it auto-picks
                // players.
                if (transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text == UnityHelp.GetTipsStringById(14008))
                {
                    CheckResolveList();
                }
                else
                {
                    // Auto-pick walks the rows in order and ticks each purple player not in the
                    // team and not training until 10 are ticked. Every row after that point, of
                    // any kind, loses enableSelect. For example, with 12 eligible purple rows the
                    // first 10 are ticked and the last 2 cannot be chosen. The list is then
                    // re-initialised and the label set to 14008, so the next click sends.
                    List<System.Object> allData = commonList.GetDataList();
                    int offset = 0;
                    for (int i = 0; i < allData.Count; i++)
                    {
                        SelectPlayerInfo sInfo = (SelectPlayerInfo)allData[i];
                        PlayerInfoBase playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(sInfo.playerInfo.player.PlayerModelID);
                        bool isTraining = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(sInfo.playerInfo.player.PlayerID);
                        if (!sInfo.playerInfo.bInTeam && !isTraining && playerInfo.quality == (int)tagPlayerQuality.PLAYER_QUALITY_PURPLE && SelectPlayerList.Count < 10)
                        {
                            if (offset == 0)
                            {
                                offset = i;
                            }
                            sInfo.isSelected = true;
                            allData[i] = sInfo;
                            AddSelectPlayerList(sInfo.playerInfo.player.PlayerID);
                        } else if (SelectPlayerList.Count >= 10)
                        {
                            sInfo.enableSelect = false;
                            allData[i] = sInfo;
                        }
                    }
                    commonList.Init(new CommonList.Delegate_SetListItemFunc(SetItem), new CommonList.Delegate_OnClickItem(OnClickItem), offset);
                    transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14008);
                }
                break;
            case "Btn_BlackMarket":
                _dataManager.OpenFunctionUI("DailyActivityUI", 1, null);
                break;
        }
    }

    //点击增加按钮
    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        // This overload only handles the add-money button, which opens BuyGoldCoinUI.
        if (btnName == "Btn_Add_money")
        {
            _dataManager.OpenFunctionUI("BuyGoldCoinUI", null);
            Debug.Log("PlayerChooseListUI:点击了增加金币");
        }
    }

    public void SetToSaleButtonActive(bool b_Value)
    {
        BtnToSale.gameObject.SetActive(b_Value);
    }

    public void SetSelectPlayerTotalPrice(uint volume, bool isAdd)
    {
        // Adds or subtracts the price as an int and redraws the label. For example, ticking
        // players priced 500 and 300 gives 800, and unticking the 500 one leaves 300.
        m_SelectPlayerTotalPrice = isAdd ? m_SelectPlayerTotalPrice + (int)volume : m_SelectPlayerTotalPrice - (int)volume;
        LbTotalPrice.text = "[ffc119]" + m_SelectPlayerTotalPrice + "[-]";
    }

    private void CheckSaleList()
    {
        // If any ticked player is special, a confirm/cancel prompt tagged SALE_PLAYER appears and
        // PromptBoxResponse sends on confirm; otherwise the packet goes out at once.
        if (SpecialPlayerList.Count > 0)
        {
            UnityHelp.ShowPromptBoxByErrorID(this, (int)PROMT_BOX_SALE_SELECT_TOO_MANY_ATHLETE.SALE_PLAYER, TisplayID.BROWSE_TIPS_WORD_24, null, null,
                PROMPTBOXTYPE.DETERMINE_AND_CANCLE);
        }else
        {
            SendPlayerSaleInfoPack();
        }
    }

    private void CheckResolveList()
    {
        // Same rule for breakdown: special players trigger a prompt tagged RESOLVE_PLAYER, and
        // otherwise the packet is sent directly.
        if (SpecialPlayerList.Count > 0)
        {
            UnityHelp.ShowPromptBoxByErrorID(this, (int)PROMT_BOX_RESOLVE_SELECT_TOO_MANY_ATHLETE.RESOLVE_PLAYER, TisplayID.BROWSE_TIPS_WORD_97, null, null,
                PROMPTBOXTYPE.DETERMINE_AND_CANCLE);
        }
        else
        {
            SendPlayerResolveInfoPack();
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        
        // Routes prompt answers by the tag given when each prompt was opened. Answers not handled
        // here, such as cancel on the two confirmations, change nothing.
        if(msgTag == (int)PROMT_BOX_SALE_SELECT_TOO_MANY_ATHLETE.SALE_PLAYER && resultTag == PROMPTBOXTAG.DETERMINE)
        {
            SendPlayerSaleInfoPack();
        }
        else if (msgTag == (int)PROMT_BOX_RESOLVE_SELECT_TOO_MANY_ATHLETE.RESOLVE_PLAYER && resultTag == PROMPTBOXTAG.DETERMINE)
        {
            SendPlayerResolveInfoPack();
        }
        else if(msgTag == (int)PROMT_BOX_DESTORY_PLAYER.WAR_END_GAIN_GOODS && (resultTag == PROMPTBOXTAG.DETERMINE || resultTag == PROMPTBOXTAG.CLOSE))
        {
            StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER));
        }
        else if (msgTag == 74)
        {
            // For tag 74, confirm opens PosTraining, cancel opens the sale list and the middle
            // button opens the breakdown list.
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    _dataManager.OpenFunctionUI("PosTraining", null);
                    break;
                case PROMPTBOXTAG.CANCLE:
                    StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.SALE_PLAYER));
                    break;
                case PROMPTBOXTAG.MIDDLE:
                    StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER));
                    break;
            }
        }
    }

    /// <summary>
    /// 发送出售请求球员信息包
    /// </summary>
    private void SendPlayerSaleInfoPack()
    {
        // Builds the sale packet by hand in a 1024-byte buffer: a fixed 4-byte serial, a 2-byte
        // length at offset 4, the 2-byte opcode, a 4-byte count and then each 8-byte player ID,
        // all in BitConverter's machine byte order.
        NetBitStream m_NetBitStream = new NetBitStream();
        byte[] buf = new byte[1024];
        buf.Initialize();
        //序列号 被废弃,故写死
        BitConverter.GetBytes((uint)0x12345678).CopyTo(buf, 0);
        //长度
        int length = 0;
        // Writing starts at offset 6, past the serial and the length field, which is filled in
        // once the total size is known.
        length += 6;
        //消息opcode
        BitConverter.GetBytes((ushort)GLOBAL_OPCODE.CG_SELL_PLAYER).CopyTo(buf, length);
        length += 2;
        //需求数量
        int tempPlayerSaleCount = SelectPlayerList.Count;
        BitConverter.GetBytes(tempPlayerSaleCount).CopyTo(buf, length);
        length += 4;
        foreach (ulong tempID in SelectPlayerList)
        {
            BitConverter.GetBytes(tempID).CopyTo(buf, length);
            length += 8;
        }
        //记录长度
        if (length >= 4)
            BitConverter.GetBytes((ushort)(length - 4)).CopyTo(buf, 4);
        else
            return;

        // The stored length leaves out the first 4 bytes. For 3 players the write ends at 6 + 2 +
        // 4 + 24 = 36, so 32 goes into the length field and into BodyLength.
        m_NetBitStream.BYTES = buf;
        m_NetBitStream.BodyLength = length - 4;
        NetWorkManager.GetInstance().SendToGameServer(m_NetBitStream);
        Debug.Log("发送出售球员的消息包至服务器");
        // The sale button stops taking clicks and a blocking layer covers the page until the
        // reply. Update closes the layer, and ResetByListType re-enables the button when the list
        // is reloaded.
        BtnToSale.GetComponent<BoxCollider>().enabled = false;
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty,1f,100);
    }
    private void OnGetPlayerSell(byte[] buffer)
    {
        // The reply buffer is not read; receiving it is enough for Update to show the sale note
        // and reload the list.
        isSaleSuccess = true;
        isReceivedMsg = true;
    }

    //发送分解球员信息包
    private void SendPlayerResolveInfoPack()
    {
        // Sends only when something is ticked; with an empty selection nothing happens, not even
        // the blocking layer.
        if (SelectPlayerList.Count > 0)
        {
            _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty,1f,100);
            // The layout is 1 byte of scrap type, a 4-byte count, then 8 bytes per player ID. For
            // 2 players that is 5 + 16 = 21 bytes; the opcode is passed to SendToGameServer
            // separately.
            byte[] buffer = new byte[5 + 8 * SelectPlayerList.Count];
            int iLength = 0;
            buffer[iLength] = (byte)tagScrapType.SCRAPTYPE_PLAYER;
            iLength = iLength + 1;
            BitConverter.GetBytes(SelectPlayerList.Count).CopyTo(buffer, iLength);
            iLength = iLength + 4;

            for (int i = 0; i < SelectPlayerList.Count; i++)
            {
                BitConverter.GetBytes(SelectPlayerList[i]).CopyTo(buffer, iLength);
                iLength = iLength + 8;
            }

            NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_DEC_SCRAP_P, buffer);
            Debug.Log("发送分解球员的消息包至服务器");

            // Btn_Resolve stops taking clicks until ResetByListType turns its collider back on at
            // the next breakdown list rebuild.
            transform.FindChild("Btn_Resolve").GetComponent<BoxCollider>().enabled = false;
        }

    }

    private void OnGetPlayerResolve(byte[] buffer)
    {
        // isReceivedMsg is set before parsing, so the blocking layer closes even when the reply
        // carries an error code.
        isReceivedMsg = true;
        int index = 0;
        // The reply starts with a 4-byte error code, then a 1-byte scrap type, five 4-byte counts
        // and playerNum pairs of a 4-byte model ID and a 4-byte amount. A nonzero error leaves
        // resolvedScrap and isResolveSuccess untouched.
        uint errorID = BitConverter.ToUInt32(buffer, index);
        index += sizeof(UInt32);
        if (errorID == 0)
        {
            byte scrapType = buffer[index];
            index++;
            resolvedScrap.goldNum = BitConverter.ToInt32(buffer, index);
            index += sizeof(Int32);
            resolvedScrap.evolveItemNum = BitConverter.ToInt32(buffer, index);
            index += sizeof(Int32);
            resolvedScrap.soulItemNum = BitConverter.ToInt32(buffer, index);
            index += sizeof(Int32);
            resolvedScrap.accelerateCardNum = BitConverter.ToInt32(buffer, index);
            index += sizeof(Int32);
            resolvedScrap.playerNum = BitConverter.ToInt32(buffer, index);
            index += sizeof(Int32);
            // The fragment list is cleared first so a second breakdown shows only its own rewards.
            // With playerNum 2, the fragment data after the header is 2 × 8 = 16 bytes.
            resolvedScrap.scrapPlayerList.Clear();
            for(int i = 0; i < resolvedScrap.playerNum; i++)
            {
                Scrap_Player player = new Scrap_Player();
                player.playerModelID = BitConverter.ToUInt32(buffer, index);
                index += sizeof(UInt32);
                player.playerNum = BitConverter.ToUInt32(buffer, index);
                index += sizeof(UInt32);
                resolvedScrap.scrapPlayerList.Add(player);
            }
            isResolveSuccess = true;
        }
    }

    /// <summary>
    /// Loads the PlayerList_Label bundle only when it isn't already present, then opens the sale
    /// confirmation page.
    /// </summary>
    IEnumerator LoadLabelItemRes()
    {
        //加载出售Label资源
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("PlayerList_Label"))
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("PlayerList_Label", "sceneUI/MainUI/PlayerList_Label.unity3d", false));
        //显示出售确认列表
        ShowPlayerSaleDel();
    }

    private delegate void CallbackShowUI(Transform obj);
    private void ShowPlayerSaleDel()
    {
        // PlayerSaleUI opens with a callback, so the selection is handed over only once that
        // page's transform exists.
        CallbackShowUI callBackDel = new CallbackShowUI(CallbackShowPlayerSaleUI);
        _dataManager.OpenFunctionUI("PlayerSaleUI", null, callBackDel);
    }

    private void CallbackShowPlayerSaleUI(Transform uiTransform)
    {
        // Passes both selection lists and the running total to PlayerSaleUI, then hides and
        // destroys this page.
        uiTransform.GetComponent<PlayerSaleUI>().SetSelectInfo(this.SelectPlayerList, this.SpecialPlayerList, this.m_SelectPlayerTotalPrice);
        Hide();
    }

    //对球员列表进行排序
    public List<TeamPlayerInfo> ToSortPlayerList(List<TeamPlayerInfo> PlayerList, bool isSortByQualityReverse = false)
    {
        //排列顺序（已上阵 > 替补 > 卡牌品质 > 卡牌等级 > 卡牌模版ID）
        for (int i = 1; i < PlayerList.Count; i++)
        {
            // A bubble sort over adjacent pairs that works in place on the list passed in, which
            // is also the list returned. ShowList passes RoleManager's m_AllRole, so that list
            // itself ends up in this order: in-team players first, then substitutes, then by
            // quality, then higher level, then lower template ID.
            for (int j = 0; j < PlayerList.Count - i; j++)
            {
                int sortField1;
                int sortField2;
                // The in-team and substitute flags are read fresh from RoleManager by player ID,
                // and quality and template ID come from the base table by model ID.
                TeamPlayerInfo tempPlayer1 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[j].player.PlayerID);
                PlayerInfoBase tempBasePlayer1 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[j].player.PlayerModelID);
                TeamPlayerInfo tempPlayer2 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[j + 1].player.PlayerID);
                PlayerInfoBase tempBasePlayer2 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[j + 1].player.PlayerModelID);
                sortField1 = tempPlayer1.bInTeam ? 1 : 0;
                sortField2 = tempPlayer2.bInTeam ? 1 : 0;
                if (sortField1 < sortField2)
                {
                    TeamPlayerInfo Temp = PlayerList[j];
                    PlayerList[j] = PlayerList[j + 1];
                    PlayerList[j + 1] = Temp;
                }
                else if (sortField1 == sortField2)
                {
                    sortField1 = tempPlayer1.bSubstitutePlayer ? 1 : 0;
                    sortField2 = tempPlayer2.bSubstitutePlayer ? 1 : 0;
                    if (sortField1 < sortField2)
                    {
                        TeamPlayerInfo Temp = PlayerList[j];
                        PlayerList[j] = PlayerList[j + 1];
                        PlayerList[j + 1] = Temp;
                    }
                    else if (sortField1 == sortField2)
                    {
                        sortField1 = tempBasePlayer1.quality;
                        sortField2 = tempBasePlayer2.quality;
                        // Quality sorts high to low by default and low to high when
                        // isSortByQualityReverse is set. ShowList uses the reverse order for sale
                        // and breakdown, so the lowest-quality spare players come first.
                        if (isSortByQualityReverse ? sortField1 > sortField2 : sortField1 < sortField2)
                        {
                            TeamPlayerInfo Temp = PlayerList[j];
                            PlayerList[j] = PlayerList[j + 1];
                            PlayerList[j + 1] = Temp;
                        }
                        else if (sortField1 == sortField2)
                        {
                            // At equal quality the higher level comes first; at equal level the
                            // smaller template ID does. For example, two spare purple players at
                            // levels 5 and 3 end up with level 5 first.
                            sortField1 = tempPlayer1.player.PlayerLv;
                            sortField2 = tempPlayer2.player.PlayerLv;
                            if (sortField1 < sortField2)
                            {
                                TeamPlayerInfo Temp = PlayerList[j];
                                PlayerList[j] = PlayerList[j + 1];
                                PlayerList[j + 1] = Temp;
                            }
                            else if (sortField1 == sortField2)
                            {
                                sortField1 = (int)tempBasePlayer1.player_id;
                                sortField2 = (int)tempBasePlayer2.player_id;
                                if (sortField1 > sortField2)
                                {
                                    TeamPlayerInfo Temp = PlayerList[j];
                                    PlayerList[j] = PlayerList[j + 1];
                                    PlayerList[j + 1] = Temp;
                                }
                            }
                        }
                    }
                }  
            }
        }
        return PlayerList;
    }

    public List<GC_SCRAP_LIST> ToSortChipList(List<GC_SCRAP_LIST> chipList)
    {
        // Also an in-place bubble sort. Fragments that can already be combined (owned count at
        // least consume_fragment) come before those that can't. Within each group, higher item
        // quality comes first, then the larger owned count. For example, a ready fragment of any
        // quality precedes a higher-quality one that isn't ready.
        for (int i = 1; i < chipList.Count; i++)
        {
            for (int j = 0; j < chipList.Count - i; j++)
            {
                CHIP_INFO chipInfo1 = ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_PLAYER, chipList[j].iScrapID);
                CHIP_INFO chipInfo2 = ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_PLAYER, chipList[j + 1].iScrapID);
                if (chipInfo1.iScrapNum >= chipInfo1.consume_fragment && chipInfo2.iScrapNum < chipInfo2.consume_fragment)
                {
                    continue;
                }
                if (chipInfo1.iScrapNum < chipInfo1.consume_fragment && chipInfo2.iScrapNum >= chipInfo2.consume_fragment)
                {
                    GC_SCRAP_LIST chipInfo = chipList[j];
                    chipList[j] = chipList[j + 1];
                    chipList[j + 1] = chipInfo;
                    continue;
                }
                Item_Base_Info itemInfo1 = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(chipInfo1.fragment_id);
                Item_Base_Info itemInfo2 = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(chipInfo2.fragment_id);
                if (itemInfo1.item_quality < itemInfo2.item_quality)
                {
                    //需要交换
                    GC_SCRAP_LIST chipInfo = chipList[j];
                    chipList[j] = chipList[j + 1];
                    chipList[j + 1] = chipInfo;
                }
                else if (itemInfo1.item_quality == itemInfo2.item_quality)
                {
                    if (chipInfo1.iScrapNum < chipInfo2.iScrapNum)
                    {
                        //需要交换
                        GC_SCRAP_LIST chipInfo = chipList[j];
                        chipList[j] = chipList[j + 1];
                        chipList[j + 1] = chipInfo;
                    }
                }
            }
        }
        return chipList;
    }

    /// <summary>
    /// Rebuilds the page for one mode as a coroutine. The caller's offset is passed to
    /// CommonList.Init, so reloads keep the scroll position. It registers the mode's page in
    /// CurShowUIList, resets state, waits for the row prefab if needed, adds the rows, and finally
    /// lays out the widgets.
    /// </summary>
    public IEnumerator ShowList(int i_ListType, int offset = 0)
    {
        //清除服务端缓存的显示UI的列表，防止引导时加载引导对象
        UIPageManager.GetInstance().CurShowUIList.Clear();
        //添加当前页面到服务端缓存的显示UI的列表
        if ((int)ePLAYER_CHOOSE_OPER.LIST_PLAYER == i_ListType)
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerChooseListUI);
        }
        else if ((int)ePLAYER_CHOOSE_OPER.SALE_PLAYER == i_ListType)
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerSaleListUI);
        }
        else if ((int)ePLAYER_CHOOSE_OPER.LIST_CHIP == i_ListType)
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerFragmentListUI);
        }
        else if ((int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER == i_ListType)
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerResolveListUI);
        }
        // Every mode switch or reload clears the ticked and special players, the total and all
        // rows, so a selection never carries over between lists.
        SelectPlayerList.Clear();
        SpecialPlayerList.Clear();
        commonList.Clear();
        m_SelectPlayerTotalPrice = 0;
        ListType = i_ListType;
        // This must come before the rows are built, because the breakdown build may show
        // Btn_Resolve again after this hides it.
        ResetButtonState();
       
        // Waits for the row template bundle only when it is missing, so everything after this line
        // may run in a later frame.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
       
        switch (ListType)
        {
            case (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER:
            case (int)ePLAYER_CHOOSE_OPER.SALE_PLAYER:
            case (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER:
                if (RoleManager.getInstance().m_AllRole.Count > 0)
                {
                    //界面3.0改版球员卡牌列表排序
                    List<TeamPlayerInfo> TeamPlayerList;
                    if (ListType == (int)ePLAYER_CHOOSE_OPER.LIST_PLAYER)
                    {
                        TeamPlayerList = ToSortPlayerList(RoleManager.getInstance().m_AllRole);
                    } else
                    {
                        TeamPlayerList = ToSortPlayerList(RoleManager.getInstance().m_AllRole,true);
                    }
                    Dictionary<ulong, ulong> selectedPlayerDic = new Dictionary<ulong, ulong>();

                    if (i_ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER)
                    {
                        foreach (ulong temp in SelectPlayerList)
                        {
                            selectedPlayerDic.Add(temp, temp);
                        }
                    }
                    foreach (TeamPlayerInfo temp in TeamPlayerList)
                    {
                        if (i_ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER && selectedPlayerDic.ContainsKey(temp.player.PlayerID))
                        {
                            Debug.LogError("已删除球员已经忽略！");
                            continue;
                        }
                        // Entries with player ID 0 are logged and skipped.
                        if (temp.player.PlayerID <= 0)
                        {
                            Debug.LogError("球员列表存在ID为0的球员数据，已经忽略！");
                            continue;
                        }
                        PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(temp.player.PlayerModelID);
                        bool isTraining = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(temp.player.PlayerID);
                        // Players whose model is missing from the base table (player_id below 0)
                        // are logged and skipped.
                        if (baseInfo.player_id < 0)
                        {
                            Debug.LogError("基础数据表中没有这个球员，已经忽略！");
                            continue;
                        }
                        // The sale and breakdown lists leave out players who are training, in the
                        // team, substitutes or locked.
                        if ((ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER || ListType == (int)ePLAYER_CHOOSE_OPER.SALE_PLAYER) && (isTraining || temp.bInTeam || temp.bSubstitutePlayer || temp.bLock))
                        {
                            continue;
                        }
                        SelectPlayerInfo selectPlayerInfo = new SelectPlayerInfo();
                        if (ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER)
                        {
                            // Breakdown also requires purple quality or above, level 1 and zero
                            // stars. For example, a purple player at level 1 with no stars is
                            // listed, while the same player at level 2 or with one star is
                            // skipped.
                            if (baseInfo.quality < (int) tagPlayerQuality.PLAYER_QUALITY_PURPLE ||
                                temp.player.PlayerLv > 1 || temp.player.PlayerStar > 0)
                            {
                                continue;
                            }
                            // Listing a purple player shows Btn_Resolve labelled 14007, the
                            // auto-pick command.
                            if(!temp.bInTeam && !isTraining && baseInfo.quality == (int)tagPlayerQuality.PLAYER_QUALITY_PURPLE)
                            {
                                transform.FindChild("Btn_Resolve").gameObject.SetActive(true);
                                transform.FindChild("Btn_Resolve/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
                            }
                            selectPlayerInfo.enableSelect = true;
                        }
                        selectPlayerInfo.isSelected = false;
                        selectPlayerInfo.playerInfo = temp;
                        commonList.AddData(selectPlayerInfo);
                    }
                    // An empty breakdown list shows note 10018; the page stays open with no rows.
                    if(commonList.isEmpty() && i_ListType == (int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10018, null, transform, 4);
                    }
                    
                }
                break;

            case (int)ePLAYER_CHOOSE_OPER.LIST_CHIP:
                // The fragment mode lists ChipMgr's athlete fragments after ToSortChipList has
                // reordered them, skipping any with a scrap ID of 0 or below. No fragment data
                // shows note 10017.
                if(ChipMgr.GetInstance().GetAthleteScrapList().Count > 0)
                {
                    List<GC_SCRAP_LIST> ChipList = ToSortChipList(ChipMgr.GetInstance().GetAthleteScrapList());
                    foreach (GC_SCRAP_LIST temp in ChipList)
                    {
                        if (temp.iScrapID <= 0)
                        {
                            Debug.LogError("球员碎片列表存在ID为0的球员数据，已经忽略！");
                            continue;
                        }
                        commonList.AddData(temp);
                    }
                } else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 10017, null, transform, 4);
                }
                break;
        }
        if(!commonList.isEmpty())
        {
            // A single template row named "Item" is created from the loaded prefab the first time
            // and left under the list, so later reloads reuse it.
            if (commonList.transform.FindChild("Item") == null)
            {
                GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI");
                if (listItemPre == null)
                {
                    Debug.Log("CommonListItemUI 加载失败");
                }
                Transform listItem = GameObject.Instantiate(listItemPre.transform) as Transform;
                listItem.name = "Item";
                listItem.parent = commonList.transform;
                listItem.localPosition = UnityEngine.Vector3.zero;
                listItem.localScale = UnityEngine.Vector3.one;
            }

            commonList.Init(new CommonList.Delegate_SetListItemFunc(SetItem), new CommonList.Delegate_OnClickItem(OnClickItem), offset);
            
        }
        // Runs last because the roster count label reads the rows that were just added.
        ResetByListType();
	}

    #region 合成相关

    /// <summary>
    /// Starts the combine animation after Update sees a matching success. Player fragments show the
    /// CompoundPanel under PlayerChooseListUI and load the card prefab before animating. Equipment
    /// fragments use EquipSystemUI's CompoundPanel and an item icon, and their start effect calls
    /// PlayCompoundEndEffect when it finishes.
    /// </summary>
    void BeginComSucAnimation()
    {
        if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_PLAYER)
        {
            GameObject parentObj =
                NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI").FindChild("CompoundPanel").gameObject;
            parentObj.SetActive(true);
            StartCoroutine(LoadCardPrefabRes());
           
        }
        else if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject compoundPanel =
                NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI").FindChild("CompoundPanel").gameObject;
            compoundPanel.SetActive(true);
            PlayEquipComAnimation();
            StartCoroutine(LodadAndPlaySoundEffect());
            CALLBACK playCompoundEndCallback = new CALLBACK(PlayCompoundEndEffect);
            _dataManager.PlayEffect(compoundPanel.transform,"FX_Cart_Combing_Start",new Vector3(0,0,0),new Vector3(1,1,1),0f,2f,true ,string.Empty,true,null,playCompoundEndCallback);
        }
    }

    /// <summary>
    /// Plays the closing effect on the same panel chosen in BeginComSucAnimation, placed 5 units
    /// forward on z.
    /// </summary>
    void PlayCompoundEndEffect()
    {
        if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_PLAYER)
        {
            GameObject compoundPanel =
                NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI").FindChild("CompoundPanel").gameObject;
            _dataManager.PlayEffect(compoundPanel.transform, "FX_Cart_Combing_End", new Vector3(0, 0, 5), new Vector3(1, 1, 1), 0.0f, 2f);
        }
        else if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject compoundPanel =
                NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI").FindChild("CompoundPanel").gameObject;
            _dataManager.PlayEffect(compoundPanel.transform, "FX_Cart_Combing_End", new Vector3(0, 0, 5), new Vector3(1, 1, 1), 0.0f, 2f);
        }
    }

    /// <summary>
    /// Loads the SelectCard bundle only if missing, then plays the card animation and the combine
    /// sound.
    /// </summary>
    IEnumerator LoadCardPrefabRes()
    {
        //加载卡牌资源
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d", false));
        //播放合成播片动画
        PlayCardComAnimation();
        StartCoroutine(LodadAndPlaySoundEffect());
    }

    /// <summary>
    /// Builds the card that appears during a player-fragment combine. The start effect is launched
    /// first with PlayCompoundEndEffect as its end callback. If the SelectCard prefab isn't
    /// available, only the effects play and no card is made.
    /// </summary>
    void PlayCardComAnimation()
    {
        GameObject compoundPanel =
            NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI").FindChild("CompoundPanel").gameObject;
        CALLBACK playCompoundEnd = new CALLBACK(PlayCompoundEndEffect);
        _dataManager.PlayEffect(compoundPanel.transform,"FX_Cart_Combing_Start",new Vector3(0,0,0),new Vector3(1,1,1),0f,2f,true ,string.Empty,true,null,playCompoundEnd);
        //合成球员卡播片
        GameObject cardCompoundPre = AssetsManager.GetInstance().GetUIObject("SelectCard");
        if (cardCompoundPre == null)
        {
            Debug.Log("加载SelectCard失败");
            return;
        }

        compoundObject = UnityEngine.Object.Instantiate(cardCompoundPre.gameObject, new Vector3(0, 0, 0), new Quaternion(0f, 0f, 0f, 1f)) as GameObject;

        compoundObject.transform.localScale = new UnityEngine.Vector3(0.0015625f, 0.0015625f, 0.003125f);
        compoundObject.transform.localPosition = new UnityEngine.Vector3(0,0,0);
        compoundObject.transform.GetComponent<CardBackface>().enabled = false;
        // The white mask starts fully opaque and fades out over 0.3 s after a 2 s delay,
        // uncovering the card.
        compoundObject.transform.FindChild("WhiteMask").GetComponent<UISprite>().alpha = 1;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().delay = 2;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().duration = 0.3f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().enabled = true;
        compoundObject.transform.FindChild("WhiteMask").gameObject.SetActive(true);

        // The card sits under a new parent with its own UIPanel starting at render queue 3060,
        // above the 2980 used by Windows_Bg, plus a kinematic rigidbody without gravity.
        GameObject parent = new GameObject();
		var panel = parent.AddComponent<UIPanel> ();
		panel.renderQueue = UIPanel.RenderQueue.StartAt;
		panel.startingRenderQueue = 3060;
        panel.depth = 8;

        Rigidbody rbody = parent.AddComponent<Rigidbody>();
        rbody.isKinematic = true;
        rbody.useGravity = false;
        PlayerInfo tempPInfo = new PlayerInfo();
        tempPInfo.PlayerModelID = selectedListItem.compoundTargetID;
        // The card face is set from the row's compoundTargetID, the model the fragment combines
        // into.
        _dataManager.SetCardInfoByModelId(compoundObject.transform, tempPInfo.PlayerModelID);

        parent.transform.parent = compoundPanel.transform;
        parent.transform.localScale = UnityEngine.Vector3.one;
        parent.transform.localPosition = UnityEngine.Vector3.zero;

        compoundObject.transform.parent = parent.transform;

        //先透明化
        TweenAlpha tAlpha = compoundObject.GetComponent<TweenAlpha>();
        // The card fades from transparent to opaque over 1 s along a straight 0-to-1 curve.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(new Keyframe(0, 0));
        curve.AddKey(new Keyframe(1, 1));
        tAlpha.animationCurve = curve;
        tAlpha.duration = 1f;
        tAlpha.delay = 0f;
        tAlpha.enabled = true;

        //动画放大
        TweenScale tScale = compoundObject.GetComponent<TweenScale>();
        // The card grows from zero to 0.7 scale over 1 s. When the scale tween finishes it calls
        // OnCardScaleFinished, which starts the cleanup.
        tScale.from = new Vector3(0f, 0f, 1);
        tScale.to = new Vector3(0.7f, 0.7f, 1);
        tScale.delay = 0f;
        tScale.duration = 1f;
        tScale.enabled = true;
        tScale.PlayForward();
        EventDelegate.Add(tScale.onFinished, OnCardScaleFinished);
        //缩放过程中向上移动
        TweenPosition tPos = compoundObject.GetComponent<TweenPosition>();
        // During the same second the card rises 50 units in world position from where it was
        // created.
        tPos.from = compoundObject.transform.position;
        tPos.to = compoundObject.transform.position + new Vector3(0, 50, 0);
        tPos.duration = 1f;
        tPos.delay = 0f;
        tPos.enabled = true;
        tPos.PlayForward();
    }

    /// <summary>
    /// Builds the icon for an equipment combine: a 90 by 90 sprite at depth 25 from the item's
    /// image data, parented to this page's CompoundPanel. It starts invisible and fades in over 0.3
    /// s after a 2 s delay, and the end of that fade starts the same cleanup as the card.
    /// </summary>
    void PlayEquipComAnimation()
    {
        compoundObject = new GameObject();
        UISprite  itemSpriteTemp = compoundObject.AddComponent<UISprite>();
        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(selectedListItem.compoundTargetID);
        resource_image_info imageInfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(itemInfo.icon_id);
        itemSpriteTemp.atlas = AtlasManager.GetInstance().GetAtlas(imageInfo.iMageName);
        itemSpriteTemp.spriteName = imageInfo.image_id.ToString();
        itemSpriteTemp.depth = 25;
        itemSpriteTemp.width = 90;
        itemSpriteTemp.height = 90;
        compoundObject.transform.parent = transform.FindChild("CompoundPanel").transform;
        compoundObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        itemSpriteTemp.alpha = 0f;
        //动画放大
        TweenAlpha tAlpha = compoundObject.AddComponent<TweenAlpha>();
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(new Keyframe(0, 0));
        curve.AddKey(new Keyframe(1, 1));
        tAlpha.animationCurve = curve;
        tAlpha.duration = 0.3f;
        tAlpha.delay = 2f;
        tAlpha.from = 0f;
        tAlpha.to = 1;
        tAlpha.enabled = true;
        EventDelegate.Add(tAlpha.onFinished, OnCardScaleFinished);
    }
    void OnCardScaleFinished()
    {
        // Both animations end here, and cleanup runs as a coroutine so it can wait.
        StartCoroutine(DestroyCompoundObject());
    }
    IEnumerator DestroyCompoundObject()
    {
        // After 3 s, if the animation object still exists, the fragment list is reloaded at its
        // offset to show the new counts and the object is destroyed. The panel is then hidden and
        // a prompt lists one unit of the target as an athlete award. selectedListItem is cleared
        // only at the end because the prompt reads its compoundTargetID.
        yield return new WaitForSeconds(3);
        if (compoundObject != null)
        {
            ReSetChipNumInfo();
            UnityEngine.Object.Destroy(compoundObject);
        }

        GameObject compoundPanel =
            NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI").FindChild("CompoundPanel").gameObject;
        compoundPanel.SetActive(false);
        //弹出获得提示
        List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
        PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
        itemInfo.goods_id = selectedListItem.compoundTargetID;
        itemInfo.goods_num = 1;
        itemInfo.goods_type = (int)tagAwardType.AWARD_TYPE_ATHLETE;
        itemList.Add(itemInfo);
        UnityHelp.ShowPromptBoxByGoods(this, 0, itemList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
        selectedListItem = null;
    }

    
    public void ReSetChipNumInfo()
    {
        // Reloads the fragment list at the current scroll offset; this also clears any selection
        // state held by the page.
        StartCoroutine(ShowList((int)ePLAYER_CHOOSE_OPER.LIST_CHIP, commonList.GetOffset()));
    }

    /// <summary>
    /// Loads the breakdown sound bundle only if the clip is missing, then plays it at once on the
    /// UI root.
    /// </summary>
    IEnumerator LodadAndPlayResolveSoundEffect()
    {
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_decompose"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_decompose", "sound/sfx_decompose.unity3d", false));
        }
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_decompose");
    }

    /// <summary>
    /// Loads the combine sound bundle only if the clip is missing, then plays it on the UI root
    /// after a 0.5 s delay handled by DataManager.
    /// </summary>
    IEnumerator LodadAndPlaySoundEffect()
    {
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_compose"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_compose", "sound/sfx_compose.unity3d", false));
        }
        _dataManager.DelayDoSomething(() => UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_compose"), 0.5f);
    }
    #endregion
}
