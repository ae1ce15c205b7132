/*
 * A popup for choosing the club's next legend mission. Show plays a scale-in animation and only
 * then registers the page, fills its texts and builds one row per mission. Clicking a row's button
 * for a mission other than the current next one blocks input and sends a set-next-mission request.
 * Update polls the club data manager's reply flag. On success it restyles the rows and shows a
 * note naming the new mission; otherwise it shows the error note.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ClubLegendMissionSelectUI : UIRootControl {

    private DataManager commonDataManager;

    private ClubDataManager clubDataManager;

    private Transform MissionSelectItemPrefab;
    private List<Transform> instanceList;

    public void Show(object param = null) {

        this.clubDataManager = ClubDataManager.GetInstance();

        // Registration and row building wait for the scale-in animation to finish.
        EventDelegate.Callback animationCallBack = () =>
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLegendMissionSelectUI);
            InitUI();
            transform.Find("BG/Mask").GetComponent<UISprite>().alpha = 0.95f;
        };

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, animationCallBack, null, UnityHelp.GetFitScreenScale(),2);
    }

    private void InitUI() {

        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2366);

        transform.FindChild("BG/Sp_TopBg/Label_Tip").GetComponent<UILabel>().text
            = "[d2a138]" + UnityHelp.GetTipsStringById(2358) + "[-]";

        MissionSelectItemPrefab = transform.FindChild("ClubLegendMissionSelectItem");

        StartCoroutine(CreateSelectItems());
    }

    IEnumerator CreateSelectItems() {

        this.instanceList = new List<Transform>();
        Transform grid = transform.FindChild("Sp_MissionList/Scroll View/Grid");

        int index = 0;

        // Rows follow the order of the legend list. The index is increased before use, so the
        // first row is numbered 1.
        foreach (guild_legend_info info in StandardDataScript.GetInstance().GetClubLegendInfoList()) {

            Transform itemInstance = GameObject.Instantiate(MissionSelectItemPrefab) as Transform;

            itemInstance.parent = grid;
            itemInstance.name = "ClubLegendMissionSelectItem";
            itemInstance.localScale = Vector3.one;
            itemInstance.localPosition = Vector3.zero;
            itemInstance.gameObject.SetActive(true);

            index++;

            itemInstance.GetComponent<ClubLegendMissionSelectItem>().SetItemInfo(info, index);

            instanceList.Add(itemInstance);
        }

        // Reposition lays out the grid once every row has been added.
        grid.GetComponent<UIGrid>().Reposition();

        yield return null;
    }

    public void Hide() {

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionSelectUI);

        // Hide only unregisters and plays the scale-out animation; it does not destroy the popup.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, null);
    }

    public override void ButtonClick(string btnName) {
        base.ButtonClick(btnName);

        switch (btnName) {

            case "Btn_Close":

                this.Hide();
                break;

            case "Mask":

                this.Hide();
                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet) {
        base.ButtonClick(btnName, gameobjcet);
        switch (btnName) {

            case "Btn":

                // "Btn" is a child of the row, so the row component sits on its parent.
                ClubLegendMissionSelectItem item = gameobjcet.transform.parent.GetComponent<ClubLegendMissionSelectItem>();

                // Clicking the row that is already the next mission sends nothing.
                if (item.guildLegendInfo.challenge_game_id != this.clubDataManager.clubLegend_nextMissionId) {

                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    this.clubDataManager.RequestClubLegendSetNextMission(this.clubDataManager.GetMyClubInfo().club_guid, item.guildLegendInfo.challenge_game_id);
                }
                break;
        }
    }

    void Update() {

        if (this.clubDataManager.bClubLegendSetNextMissionMsgReturn) {
            this.clubDataManager.bClubLegendSetNextMissionMsgReturn = false;

            commonDataManager.CloseBlocklayer();

            if (this.clubDataManager.clubLegend_setNextMissionMsgErrorId == 0) {

                // Two passes in one loop: every open row is reset to OPEN_NOT_SELECT, then the row
                // matching the new next mission id is marked OPEN_SELECTED.
                foreach (Transform instance in instanceList) {

                    ClubLegendMissionSelectItem item = instance.GetComponent<ClubLegendMissionSelectItem>();

                    if (item.curItemStatus != ClubDataManager.ClubLegendMissionSelectItemStatus.NOT_OPEN) {
                        item.SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_NOT_SELECT);
                    }

                    if (item.guildLegendInfo.challenge_game_id == this.clubDataManager.clubLegend_nextMissionId) {
                        item.SetItemStatus(ClubDataManager.ClubLegendMissionSelectItemStatus.OPEN_SELECTED);
                    }
                }

                // The note names the new next mission, read from the chapter table by its id cast
                // to short.
                Local_ChapterSmallDescription legendInfo = StandardDataScript.GetInstance()
                                                            .GetChapterSmallDescriptionFormId((short)this.clubDataManager.clubLegend_nextMissionId);

                UnityHelp.ShowNoteUIByMsg(this, string.Format(UnityHelp.GetTipsStringById(2378), legendInfo.game_name));

            } else {
                // Any nonzero error id is passed to the note as a short.
                UnityHelp.ShowNoteUIByErrorID(this, (short)this.clubDataManager.clubLegend_setNextMissionMsgErrorId);
            }
        }
    }
}
