/*
 * Shows a five-tab ranking board on top of RankingListManager. Show clears the manager's lists,
 * builds the tab-to-category and category-to-page maps, requests page 0 of the first category and
 * blocks input. Update polls the manager's flags each frame; it unblocks input and refills the
 * CommonList once a page has arrived. Switching tabs clears that category's cached rows and page
 * counter before requesting again, and a trailing addMore row asks for the next page when tapped.
 * Tapping a normal row opens a player info panel, and Hide unsubscribes, unloads the atlas and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingListUI : UIRootControl
{
    RankingListManager managerIns;
    CommonList commonList;

    Dictionary<string, PlayerRankInfoType> btn_type_dic;
    /// <summary>
    /// The next page number to request for each category; Update increments it after each non-empty
    /// page.
    /// </summary>
    Dictionary<PlayerRankInfoType, short> numDic;

    /// <summary>
    /// The order matches the button names Btn_0 to Btn_4 in InitBtn, and the first entry is the
    /// default category.
    /// </summary>
    PlayerRankInfoType[] typeArray = new PlayerRankInfoType[]{PlayerRankInfoType.RANK_LV, PlayerRankInfoType.RANK_STRENGTH, PlayerRankInfoType.RANK_CAPTERGAME, PlayerRankInfoType.RANK_PEAKROAD, PlayerRankInfoType.RANK_CHALLENGEGAME};

    /// <summary>
    /// CommonList callback that fills one row. The addMore marker row hides the info block and
    /// shows a shorter, 60-high clickable prompt instead.
    /// </summary>
    void SetItem(Transform item, object data)
    {
        RankingListManager.PlayerInfo info = (RankingListManager.PlayerInfo)data;
        if (!info.addMore)
        {
            item.GetComponent<UIButtonScale>().enabled = false;
            item.FindChild("Info").gameObject.SetActive(true);
            item.FindChild("BG").GetComponent<UISprite>().height = 80;
            item.FindChild("AddMore").gameObject.SetActive(false);

            //排行榜为当前用户本身时显示选中效果
            if (info.id == RoleManager.getInstance().GetCurTeamID())
            {
                item.FindChild("Info/SelfFlag").gameObject.SetActive(true);
            }
            else
            {
                item.FindChild("Info/SelfFlag").gameObject.SetActive(false);
            }

            //排行榜顺序设置
            string rank = info.rank.ToString();
            // Top ranks use framed sprites named after the rank; for example, rank 2 selects
            // Frame_2 and rank_2. Other ranks show the number in a label.
            if (info.rank <= 3)
            {
                item.FindChild("Info/Top3").gameObject.SetActive(true);
                item.FindChild("Info/RankIcon").gameObject.SetActive(false);
                item.FindChild("Info/Top3").GetComponent<UISprite>().spriteName = "Frame_" + rank;
                item.FindChild("Info/Top3/Icon").GetComponent<UISprite>().spriteName = "rank_" + rank;
            }
            else
            {
                item.FindChild("Info/Top3").gameObject.SetActive(false);
                item.FindChild("Info/RankIcon").gameObject.SetActive(true);
                item.FindChild("Info/RankIcon/Label").GetComponent<UILabel>().text = rank;
            }

            //等级设置
            item.FindChild("Info/Lv/Num").GetComponent<UILabel>().text = info.level.ToString();

            //球队名称设置
            item.FindChild("Info/TeamName").GetComponent<UILabel>().text = info.name;

            // The category is read from the manager when drawing, not from the row, so every row
            // takes the layout of the currently selected tab.
            switch (managerIns.curInfoType)
            {
                case PlayerRankInfoType.RANK_LV:
                    {
                        item.FindChild("Info/Content/TeamStrenth").gameObject.SetActive(true);
                        item.FindChild("Info/Content/TeamStrenth/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26019);
                        item.FindChild("Info/Content/TeamStrenth/Num").GetComponent<UILabel>().text = info.otherValue.ToString();
                        break;
                    }
                case PlayerRankInfoType.RANK_STRENGTH:
                case PlayerRankInfoType.RANK_CHALLENGEGAME:
                    {
                        item.FindChild("Info/Content/TeamStrenth").gameObject.SetActive(true);
                        item.FindChild("Info/Content/TeamStrenth/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26019);
                        item.FindChild("Info/Content/TeamStrenth/Num").GetComponent<UILabel>().text = info.otherValue.ToString();
                        break;
                    }
                case PlayerRankInfoType.RANK_CAPTERGAME:
                    {
                        item.FindChild("Info/Content/StoryProgress").gameObject.SetActive(true);
                        item.FindChild("Info/Content/StoryProgress/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26022);
                        item.FindChild("Info/Content/StoryProgress/Num").GetComponent<UILabel>().text = info.otherValue.ToString();

                        //得到关卡名字
                        short chapterId = (short)(info.chapterNum % 10000);
                        Local_ChapterSmallDescription smallData = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId(chapterId);
                        if (smallData != null && smallData.game_id > 0)
                        {
                            UILabel nameLabel = item.FindChild("Info/Content/StoryProgress/Name").GetComponent<UILabel>();
                            // Names longer than five characters are cut to five and followed by an
                            // ellipsis.
                            if (smallData.game_name.Length > 5)
                            {
                                nameLabel.text = smallData.game_name.Substring(0, 5) + "...";
                            }
                            else
                            {
                                nameLabel.text = smallData.game_name;
                            }
                        }
                        break;
                    }
                case PlayerRankInfoType.RANK_PEAKROAD:
                    {
                        item.FindChild("Info/Content/PeakRoad").gameObject.SetActive(true);
                        // The value is formatted into the text with ID 26020 before it is shown.
                        string tmp = string.Format(UnityHelp.GetTipsStringById(26020), info.otherValue);
                        item.FindChild("Info/Content/PeakRoad/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26023);
                        item.FindChild("Info/Content/PeakRoad/Num").GetComponent<UILabel>().text = tmp;
                        break;
                    }
                default:
                    break;
            }
        }
        else
        {
            item.FindChild("AddMore").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26021);
            item.FindChild("Info").gameObject.SetActive(false);
            item.FindChild("BG").GetComponent<UISprite>().height = 60;
            item.FindChild("AddMore").gameObject.SetActive(true);
            item.GetComponent<UIButtonScale>().enabled = true;
        }
    }
    void OnClickItem(Transform item, object data, string btnName)
    {
        RankingListManager.PlayerInfo info = (RankingListManager.PlayerInfo)data;
        if (info.addMore)
        {
            // Disables the row's collider and blocks the screen until the reply arrives; the page
            // requested is the category's counter in numDic.
            item.GetComponent<Collider>().enabled = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
            managerIns.RequestRankingListInfo(numDic[managerIns.curInfoType], (short)managerIns.curInfoType);
        }
        else
        {
            ShowPlayerInfo(info);
        }
    }

    void ShowPlayerInfo(RankingListManager.PlayerInfo info)
    {
        GameObject obj = AssetsManager.GetInstance().GetUIObject("PlayerInfoUI");
        if (obj == null)
        {
            Debug.Log("加载好友信息界面失败");
            return;
        }

        Transform uiObj = Instantiate(obj.transform) as Transform;
        uiObj.parent = transform;
        uiObj.localPosition = Vector3.zero;
        uiObj.localScale = new Vector3(1, 1, 1);

        ChallengeManager.PlayerInfo playerInfo = new ChallengeManager.PlayerInfo();
        playerInfo.id = info.id;
        playerInfo.name = info.name;
        playerInfo.vipLevel = info.vipLevel;
        playerInfo.level = info.level;
        playerInfo.rank = info.rank;
        playerInfo.strenth = info.strenth;
        // Only the challenge category copies chapterNum into npc_flag; all others pass 0.
        if (managerIns.curInfoType == PlayerRankInfoType.RANK_CHALLENGEGAME)
        {
            playerInfo.npc_flag = info.chapterNum;
        }
        else
        {
            playerInfo.npc_flag = 0;
        }
        playerInfo.member = info.member;

        uiObj.GetComponent<PlayerInfoUI>().Show(playerInfo);
    }

    public override void ButtonClick(string btnName)
    {
        // Ignores unknown button names and the tab that is already active.
        if (btn_type_dic.ContainsKey(btnName) && managerIns.curInfoType != btn_type_dic[btnName])
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);

            managerIns.curInfoType = btn_type_dic[btnName];
            UISprite titleSprite = transform.FindChild("Self/Other/Title").GetComponent<UISprite>();
            switch (managerIns.curInfoType)
            {
                case PlayerRankInfoType.RANK_LV:
                    titleSprite.spriteName = "MyLevel";
                    break;
                case PlayerRankInfoType.RANK_STRENGTH:
                    titleSprite.spriteName = "MyStrenth";
                    break;
                case PlayerRankInfoType.RANK_CAPTERGAME:
                    titleSprite.spriteName = "MyProgress";
                    break;
                case PlayerRankInfoType.RANK_PEAKROAD:
                    titleSprite.spriteName = "MyJourney";
                    break;
                case PlayerRankInfoType.RANK_CHALLENGEGAME:
                    titleSprite.spriteName = "MyHonor";
                    break;
                default:
                    break;
            }

            // Resets all five tabs to the normal sprite with clicks enabled, then marks the chosen
            // tab and disables its collider so it cannot be pressed again.
            for (int i = 0; i < 5; i++)
            {
                Transform btn = transform.FindChild("BtnGroup/Btn_" + i);
                btn.GetComponent<UISprite>().spriteName = "btn_Normal_07";
                btn.GetComponent<Collider>().enabled = true;
            }
            Transform target = transform.FindChild("BtnGroup/" + btnName);
            {
                target.GetComponent<UISprite>().spriteName = "btn_Normal_06";
                target.GetComponent<Collider>().enabled = false;
            }

            // Restarts the category from page 0 and drops its cached rows, so the reply does not
            // append onto an older list.
            if (managerIns.listDic.ContainsKey(managerIns.curInfoType))
            {
                numDic[managerIns.curInfoType] = 0;
                managerIns.listDic[managerIns.curInfoType].Clear();
            }

            managerIns.RequestRankingListInfo(numDic[managerIns.curInfoType], (short)managerIns.curInfoType);
        }
    }
    /// <summary>
    /// Loads the PlayerInfoUI bundle only if it is not already present, so ShowPlayerInfo can fetch
    /// it; if it is still missing, ShowPlayerInfo logs and returns.
    /// </summary>
    IEnumerator LoadPlayerInfoUI()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("PlayerInfoUI"))
        {
            string path = "sceneUI/MainUI/PlayerInfoUI.unity3d";
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("PlayerInfoUI", path, false));
        }
    }

    void Update()
    {
        // Any reply, successful or not, removes the blocking layer opened before the request.
        if (managerIns.isReceivedMsg)
        {
            managerIns.isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
        }

        if (managerIns.isGetRankingListInfo)
        {
            managerIns.isGetRankingListInfo = false;
            SetSelfInfo();
            // Indexing relies on the category's list existing, which GetRankingListInfo creates on
            // a successful reply.
            int count = managerIns.listDic[managerIns.curInfoType].Count;
            // An empty result shows note 26025 and leaves the page counter unchanged.
            if (count <= 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, 26025, null, transform, 2f, true, false);
                return;
            }
            numDic[managerIns.curInfoType]++;

            // The whole list is rebuilt from the manager's accumulated rows each time, plus a
            // trailing addMore row when more pages may exist.
            commonList.Clear();
            for (int i = 0; i < count; ++i)
            {
                commonList.AddData(managerIns.listDic[managerIns.curInfoType][i]);
            }
            if (!managerIns.isGetAll)
            {
                RankingListManager.PlayerInfo dataAddMore = new RankingListManager.PlayerInfo();
                dataAddMore.addMore = true;
                commonList.AddData(dataAddMore);
            }
            if (count > 10)
            {
                commonList.Init(SetItem, OnClickItem, count - 15);
            }
            else
            {
                commonList.Init(SetItem, OnClickItem, 0);
            }
        }
    }

    public void SetSelfInfo()
    {
        // A rank above 500, or zero, shows the text with ID 26024 instead of a number.
        if (managerIns.rank > 500 || managerIns.rank <= 0)
        {
            transform.FindChild("Self/Rank/Value").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26024);
        }
        else
        {
            transform.FindChild("Self/Rank/Value").GetComponent<UILabel>().text = managerIns.rank.ToString();
        }

        // The category decides between the formatted value label and the story progress label.
        if (managerIns.curInfoType == PlayerRankInfoType.RANK_PEAKROAD)
        {
            transform.FindChild("Self/Other/StoryProgress").gameObject.SetActive(false);
            Transform addTransfrom = transform.FindChild("Self/Other/Value");
            addTransfrom.gameObject.SetActive(true);
            string tmp = string.Format(UnityHelp.GetTipsStringById(26020), managerIns.value);
            addTransfrom.GetComponent<UILabel>().text = tmp;
        }
        else if (managerIns.curInfoType == PlayerRankInfoType.RANK_CAPTERGAME)
        {
            transform.FindChild("Self/Other/Value").gameObject.SetActive(false);
            Transform storyTransfrom = transform.FindChild("Self/Other/StoryProgress");
            storyTransfrom.gameObject.SetActive(true);
            storyTransfrom.FindChild("Label").GetComponent<UILabel>().text = managerIns.value.ToString();
        }
        else
        {
            transform.FindChild("Self/Other/StoryProgress").gameObject.SetActive(false);
            Transform addTransfrom = transform.FindChild("Self/Other/Value");
            addTransfrom.gameObject.SetActive(true);
            addTransfrom.GetComponent<UILabel>().text = managerIns.value.ToString();
        }
    }

    public void Show(object param = null)
    {
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18002);
        transform.FindChild("BG/Label/Note").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26026);

        //匹配屏幕大小
        float screenRatio = (float)(Screen.width) / (float)(Screen.height);
        // Screens near 4:3, with a ratio within 0.1 of 1.333 (1024x768 gives 1.333), get a row
        // template scaled to 0.9 and shifted 30 units right.
        if (Mathf.Abs(screenRatio - 1.333f) < 0.1f)
        {
            Transform itemTransfrom = transform.FindChild("ScrollView/Item");
            itemTransfrom.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            itemTransfrom.localPosition = new Vector3(itemTransfrom.localPosition.x + 30f, itemTransfrom.localPosition.y, 0f);
        }

        UIPageManager.GetInstance().HideUiPages();
        // Subscribes Hide so that a page-hide event closes this screen; Hide removes the
        // subscription.
        UIPageManager.GetInstance().OnUIPageHide += Hide;

        managerIns = RankingListManager.GetInstance();
        // Clears cached rows from an earlier opening; InitBtn then resets the category to the
        // first tab.
        managerIns.listDic.Clear();

        InitBtn();

        // The reply is handled later, in Update, by which time commonList below has been assigned.
        managerIns.RequestRankingListInfo(0, (short)managerIns.curInfoType);
        commonList = transform.FindChild("ScrollView").GetComponent<CommonList>();
        
        gameObject.SetActive(true);
        StartCoroutine(LoadPlayerInfoUI());

        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
    }

    public void Hide()
    {
        // Drops the cached rows so the next opening starts empty.
        managerIns.listDic.Clear();

        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        
        gameObject.SetActive(false);
        // Releases the atlas before the screen object is destroyed.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RankingListUIAtlas");
        Destroy(gameObject);
    }

    void InitBtn()
    {
        // Rebuilt on each Show, so the page counters restart at 0 for every category.
        btn_type_dic = new Dictionary<string, PlayerRankInfoType>();
        numDic = new Dictionary<PlayerRankInfoType, short>();
        managerIns.curInfoType = typeArray[0];

        for (int i = 0; i < 5; i++)
        {
            string key = "Btn_" + i;
            UILabel label = transform.FindChild("BtnGroup/" + key + "/Label").GetComponent<UILabel>();
            // Label text IDs per category; the strength tab reuses 26019, which SetItem also shows
            // as the row label.
            switch (typeArray[i])
            {
                case PlayerRankInfoType.RANK_LV:
                    label.text = UnityHelp.GetTipsStringById(26018);
                    break;
                case PlayerRankInfoType.RANK_STRENGTH:
                    label.text = UnityHelp.GetTipsStringById(26019);
                    break;
                case PlayerRankInfoType.RANK_CAPTERGAME:
                    label.text = UnityHelp.GetTipsStringById(12036);
                    break;
                case PlayerRankInfoType.RANK_PEAKROAD:
                    label.text = UnityHelp.GetTipsStringById(12037);
                    break;
                case PlayerRankInfoType.RANK_CHALLENGEGAME:
                    label.text = UnityHelp.GetTipsStringById(18000);
                    break;
                default:
                    break;
            }
            btn_type_dic.Add(key, typeArray[i]);
            numDic.Add(typeArray[i], 0);
        }
    }
}
