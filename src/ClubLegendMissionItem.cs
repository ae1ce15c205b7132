/*
 * Draws one mission marker on the legend map and picks its look from the club's progress. Awake
 * caches the child widgets and the club data manager. SetItemInfo then looks up the mission's
 * table row and compares its id with the highest passed mission id and the selected mission id.
 * The result is one of three statuses, which SetCurMissionStatus applies to the name label, marker
 * sprite, progress fill, percent label and direction marker. The chosen status stays in the public
 * missionStatus field. SetItemInfo reads the fields Awake fills, so the object must be active
 * before it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClubLegendMissionItem : UIRootControl {

    private ClubDataManager clubDataManager;

    public uint missionId;
    private guild_legend_info clubLegendMissionInfo;
    public ClubDataManager.ClubLegendMissionStatus missionStatus;

    private Transform totalProgressFlag;
    private UILabel missionName;
    private Transform directFlag;
    private Transform curProgressFlag;
    private UILabel curProgress;

    void Awake() {

        InitUI();
    }

    private void InitUI() {

        // Each child must exist under these names; FindChild returns null for a missing child, and
        // the GetComponent calls that follow would then throw.
        totalProgressFlag = this.transform.FindChild("TotalProgressFlag");
        missionName = this.transform.FindChild("Label_MissionName").GetComponent<UILabel>();
        directFlag = this.transform.FindChild("DirectFlag");
        curProgressFlag = this.transform.FindChild("CurProgressFlag");
        curProgress = this.transform.FindChild("Value_CurProgress").GetComponent<UILabel>();

        clubDataManager = ClubDataManager.GetInstance();
    }

    /// <summary>
    /// Stores the id, then fetches both the mission's own table row and the full legend list. The
    /// row is used for the name and pass value, and the list only to find the final mission id.
    /// </summary>
    public void SetItemInfo(uint _missionId) {

        missionId = _missionId;
        clubLegendMissionInfo = StandardDataScript.GetInstance().GetClubLegendInfoByMissionId(missionId);

        List<guild_legend_info> legendInfos = StandardDataScript.GetInstance().GetClubLegendInfoList();

        // The last entry of the legend list counts as the final mission. While it has not been
        // passed, the mission just after the highest passed one is also open. Example: passed id 3
        // and last id 10 opens missions up to 4, and mission 5 is NOT_OPEN. Once the final id is
        // passed, only missions up to the passed id are open. An empty list makes the Count - 1
        // index throw.
        if (clubDataManager.clubLegend_curPassedMostLastMissionId < legendInfos[legendInfos.Count - 1].challenge_game_id) {

            if (missionId <= (clubDataManager.clubLegend_curPassedMostLastMissionId + 1)) {

                // Among open missions, the one the club has selected gets CUR_SELECT in place of
                // OPEN.
                if (missionId == clubDataManager.clubLegend_curSelectMissionId) {
                    SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.CUR_SELECT);
                }
                else {
                    SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.OPEN);
                }
            }
            else {
                SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.NOT_OPEN);
            }
        }
        else {

            if (missionId <= clubDataManager.clubLegend_curPassedMostLastMissionId) {

                if (missionId == clubDataManager.clubLegend_curSelectMissionId) {
                    SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.CUR_SELECT);
                }
                else {
                    SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.OPEN);
                }
            }
            else {
                SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus.NOT_OPEN);
            }
        }
    }

    /// <summary>
    /// Every branch sets the same label properties and the visibility of all three extra widgets,
    /// so a reused marker is fully restyled. A status outside the three handled values only updates
    /// missionStatus and the name text.
    /// </summary>
    private void SetCurMissionStatus(ClubDataManager.ClubLegendMissionStatus _status) {

        missionStatus = _status;

        missionName.text = clubLegendMissionInfo.challenge_game_name;

        if (_status == ClubDataManager.ClubLegendMissionStatus.OPEN) {

            AssetsManager.GetInstance().SetUIAtlas(totalProgressFlag.GetComponent<UISprite>(), "ClubMainUIAtlas", "ml_dot", true);

            missionName.DynamicFontType = GameFont.CustomFontType.Arial;
            missionName.effectStyle = UILabel.Effect.Outline;
            // Unity Color takes channels from 0 to 1, so byte values are divided by 255.
            missionName.effectColor = new Color(45.0f / 255.0f, 50.0f / 255.0f, 93.0f / 255.0f);
            missionName.color = new Color(91.0f / 255.0f, 223.0f / 255.0f, 17.0f / 255.0f);
            missionName.fontSize = 13;
            missionName.transform.localPosition = new Vector3(0, -13.5f, 0);

            curProgressFlag.gameObject.SetActive(false);
            curProgress.gameObject.SetActive(false);

            directFlag.gameObject.SetActive(false);
        }
        else if (_status == ClubDataManager.ClubLegendMissionStatus.CUR_SELECT) {

            AssetsManager.GetInstance().SetUIAtlas(totalProgressFlag.GetComponent<UISprite>(), "ClubMainUIAtlas", "ml_current", true);

            missionName.DynamicFontType = GameFont.CustomFontType.Arial;
            missionName.effectStyle = UILabel.Effect.Outline;
            missionName.effectColor = new Color(16.0f / 255.0f, 180.0f / 255.0f, 12.0f / 255.0f);
            missionName.color = Color.white;
            missionName.fontSize = 16;
            // The selected marker's name sits lower and larger than on open or locked markers.
            missionName.transform.localPosition = new Vector3(0, -31f, 0);

            curProgressFlag.gameObject.SetActive(true);
            AssetsManager.GetInstance().SetUIAtlas(curProgressFlag.GetComponent<UISprite>(), "ClubMainUIAtlas", "ml_current_full", true);
            // Progress is the club's total score over the mission's pass value, clamped at 1.
            // Example: score 450 with pass value 600 gives 0.75, which means a fill of 0.75 and
            // "75%". A score of 900 gives 1.5, clamped to a full fill and "100%".
            float progress = ((float)RoleManager.getInstance().ClubLegendTotalScore * 1.0f) / (float)clubLegendMissionInfo.pass_value;
            if (progress > 1f) {
                progress = 1f;
            }
            curProgressFlag.GetComponent<UISprite>().fillAmount = progress;

            curProgress.gameObject.SetActive(true);

            curProgress.DynamicFontType = GameFont.CustomFontType.Arial;
            curProgress.effectStyle = UILabel.Effect.Outline;
            curProgress.effectColor = new Color(16.0f / 255.0f, 180.0f / 255.0f, 12.0f / 255.0f);
            curProgress.color = Color.white;
            // The int cast truncates, so 0.999 shows as "99%".
            curProgress.text = ((int)(progress * 100)) + "%";

            directFlag.gameObject.SetActive(true);
        }
        else if (_status == ClubDataManager.ClubLegendMissionStatus.NOT_OPEN) {

            AssetsManager.GetInstance().SetUIAtlas(totalProgressFlag.GetComponent<UISprite>(), "ClubMainUIAtlas", "ml_star", true);

            missionName.DynamicFontType = GameFont.CustomFontType.SimHei;
            missionName.effectStyle = UILabel.Effect.Outline;
            missionName.effectColor = new Color(63.0f / 255.0f, 73.0f / 255.0f, 86.0f / 255.0f);
            missionName.color = new Color(43.0f / 255.0f, 33.0f / 255.0f, 62.0f / 255.0f);
            missionName.fontSize = 13;
            missionName.transform.localPosition = new Vector3(0, -13.5f, 0);

            curProgressFlag.gameObject.SetActive(false);
            curProgress.gameObject.SetActive(false);

            directFlag.gameObject.SetActive(false);
        }
    }
}
