/*
 * Fills one row of the mission selection list. SetItemInfo writes the name with a 1-based index
 * and starts a coroutine that loads and attaches the head icon. It sums the strength of the NPC
 * team's five positions to show an expected range, then sets a status from the passed and next
 * mission ids. SetItemStatus restyles the status text and select button. The selection page calls
 * it again after the server confirms a change, and reads curItemStatus and guildLegendInfo from
 * here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ClubLegendMissionSelectItem : UIRootControl {

    private ClubDataManager clubDataManager;
    public guild_legend_info guildLegendInfo;
    private Local_ChapterSmallDescription gameInfo;
    public ClubDataManager.ClubLegendMissionSelectItemStatus curItemStatus;

    private UILabel statusLabel;
    private Transform selectBtn;


    void Awake() {

        InitUI();
    }

    private void InitUI() {

        clubDataManager = ClubDataManager.GetInstance();
        statusLabel = this.transform.FindChild("Status").GetComponent<UILabel>();
        selectBtn = this.transform.FindChild("Btn");
    }

    public void SetItemInfo(guild_legend_info info, int sortIndex) {
        this.guildLegendInfo = info;

        // The chapter table is keyed by the mission id cast to short.
        gameInfo = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId((short)info.challenge_game_id);
               
        StartCoroutine(SetHeadIcon());

        // Tip 2370 is used as a format string whose {0} slot takes the row's index.
        transform.FindChild("MissionName").GetComponent<UILabel>().text =
            string.Format(UnityHelp.GetTipsStringById(2370), sortIndex.ToString()) + "  " + gameInfo.game_name;

        transform.FindChild("Strength/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2359);

        NPCTeamInformation npcTeamInfo = StandardDataScript.GetInstance().GetNpcteamFormId((int)this.guildLegendInfo.npc_team_id);
        // The five position ids of the NPC team are summed for strength.
        int[] npcIds = new int[] { npcTeamInfo.pg_id, npcTeamInfo.sg_id, npcTeamInfo.sf_id, npcTeamInfo.pf_id, npcTeamInfo.c_id };
        int totalStrength = 0;
        for (int i = 0; i < npcIds.Length; i++) {
            NPCPlayerInfo playerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcIds[i]);
            totalStrength += playerInfo.strength;
        }
        // Shows 70% to 130% of the summed strength. Example: 1000 gives "700 - 1300". Float
        // formatting can show decimals, as with 1001 giving 700.7.
        transform.FindChild("Strength/Value").GetComponent<UILabel>().text =
            UnityHelp.COLORString_Green + (totalStrength * 0.7f) + " - " + (totalStrength * 1.3f) + "[-]";

        // A mission is open when its id is at most the passed id plus one. Example: with passed id
        // 3, mission 4 is open and mission 5 is locked. There is no special case for the final
        // mission here.
        if (info.challenge_game_id > (clubDataManager.clubLegend_curPassedMostLastMissionId + 1)) {
            SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus.NOT_OPEN);
        }
        else {
            if (info.challenge_game_id == clubDataManager.clubLegend_nextMissionId) {
                SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_SELECTED);
            }
            else {
                SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_NOT_SELECT);
            }
        }
    }

    /// <summary>
    /// Loads the icon asset bundle only when it is not already present, then places the icon 386
    /// units left of the row.
    /// </summary>
    IEnumerator SetHeadIcon() {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")) {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
        goodsInfo.goods_id = guildLegendInfo.head_id;
        goodsInfo.goods_type = (int)ITEM_CATEGORY.HEAD_ICON;
        goodsInfo.goods_num = 1;

        GameObject GoodsPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);

        Transform headInstance = GameObject.Instantiate(GoodsPrefab.transform) as Transform;

        headInstance.parent = this.transform;
        headInstance.localScale = Vector3.one;
        headInstance.localPosition = new Vector3(-386, 0, 0);

        headInstance.gameObject.SetActive(true);

        headInstance.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo, false, null);

        yield return null;
    }

    public void SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus status) {

        curItemStatus = status;

        if (status == ClubDataManager.ClubLegendMissionSelectItemStatus.NOT_OPEN) {
            // The locked text names the mission just before this one, found by id minus one.
            Local_ChapterSmallDescription preChapterInfo = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId((short)(this.guildLegendInfo.challenge_game_id - 1));
            statusLabel.text = UnityHelp.COLORString_GRAY + string.Format(UnityHelp.GetTipsStringById(2361),preChapterInfo.game_name);
            AssetsManager.GetInstance().SetUIAtlas(selectBtn.GetComponent<UISprite>(), "NAtlas", "pro_Lock03", true);
            // A disabled collider keeps the locked row's button from reaching the "Btn" click
            // handler.
            selectBtn.GetComponent<BoxCollider>().enabled = false;

        }
        else if (status == ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_NOT_SELECT) {
            statusLabel.text = String.Empty;
            AssetsManager.GetInstance().SetUIAtlas(selectBtn.GetComponent<UISprite>(), "NAtlas", "pro_Win26", true);
            selectBtn.GetComponent<BoxCollider>().enabled = true;
            selectBtn.FindChild("Sp_Check_Icon").gameObject.SetActive(false);
        }
        else if (status == ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_SELECTED) {
            statusLabel.text = UnityHelp.COLORString_Green + UnityHelp.GetTipsStringById(2360) + "[-]";
            AssetsManager.GetInstance().SetUIAtlas(selectBtn.GetComponent<UISprite>(), "NAtlas", "pro_Win26", true);
            selectBtn.GetComponent<BoxCollider>().enabled = true;
            selectBtn.FindChild("Sp_Check_Icon").gameObject.SetActive(true);
        }
    }
}
