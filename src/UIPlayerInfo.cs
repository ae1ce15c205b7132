/*
 * Keeps the player status bar in step with RoleManager. Update redraws only when
 * RoleManager.isRefreshPlayerInfo is set and clears the flag first; Awake sets the flag so that
 * the first frame draws. Each redraw writes the labels, the team-exp bar and the team-strength
 * number sprites, and plays a change animation on a value label when its value differs from the
 * one drawn last.
 */
using UnityEngine;

public class UIPlayerInfo : MonoBehaviour
{
    public UILabel lbMoney;
    public UILabel lbPower;
    public UILabel lbTeamName;
    public UILabel lbEnergy;
    public UILabel lbTreasure;
    public UILabel lbVipLv;
    public UILabel lbTeamLv;
    public UIProgressBar pbTeamExp;
    public Transform teamValueParent;

    //上次玩家的信息数据
    private uint lastMoney;
    private uint lastDiamond;
    private uint lastEnergy;
    private uint lastPower;


    private RoleManager roleManagerIns;
    //初始化
    void Awake()
    {
        roleManagerIns = RoleManager.getInstance();
        roleManagerIns.isRefreshPlayerInfo = true;
    }

	void Update () 
    {

        if (roleManagerIns.isRefreshPlayerInfo)
        { 
            roleManagerIns.isRefreshPlayerInfo = false;
            RefreshPlayerInfo();

        }
	}

    //刷新玩家基本信息数据
    void RefreshPlayerInfo() {
        //刷新UIPlayerInfo界面
        lbTeamName.text = RoleManager.getInstance().GetCurTeamName();
        uint tmpValue = RoleManager.getInstance().GetPlayerDiamond();
        if (lastDiamond != 0 && lastDiamond != tmpValue)
        {
            UnityHelp.PlayValueChangeAnimation(lbTreasure);
        }

        // Amounts of 10,000,000 and above are shown in units of 10,000 plus tip 1018, so
        // 12,345,678 becomes 1234 followed by that suffix.
        if (tmpValue >= 10000000)
        {
            lbTreasure.text = ((int)(tmpValue / 10000)).ToString() +
                              UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            lbTreasure.text = tmpValue.ToString();
        }

        lastDiamond = tmpValue;
        tmpValue = RoleManager.getInstance().GetPlayerMoney();


        if (lastMoney != 0 && lastMoney != tmpValue)
        {
            UnityHelp.PlayValueChangeAnimation(lbMoney);
        }
        if (tmpValue >= 10000000)
        {
            lbMoney.text = ((int)(tmpValue / 10000)).ToString() +
                UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            lbMoney.text = tmpValue.ToString();
        }

        lastMoney = tmpValue;

        tmpValue = RoleManager.getInstance().GetPlayerPhy();
        if (lastPower != 0 && lastPower != tmpValue)
        {
            UnityHelp.PlayValueChangeAnimation(lbPower);
            
        }
        lbPower.text = tmpValue.ToString();
        lastPower = tmpValue;

        tmpValue = RoleManager.getInstance().GetPlayerEnergy();
        if (lastEnergy != 0 && lastEnergy != tmpValue)
        {
            UnityHelp.PlayValueChangeAnimation(lbEnergy);
        }
        lbEnergy.text = tmpValue.ToString();
        lastEnergy = tmpValue;
        lbTeamLv.text = RoleManager.getInstance().GetGroupLv().ToString();
        lbVipLv.text = RoleManager.getInstance().GetVipLV().ToString();
        UnityHelp.SetVipIcon(
            RoleManager.getInstance().GetVipLV(),
            transform.FindChild("NameAndLevel/Sp_VipBg").GetComponent<UISprite>()
        );

        uint curExp = RoleManager.getInstance().GetGroupExp();
        uint reqExp = StandardDataScript.GetInstance().GetTeamLvUpFormId(
            (int)RoleManager.getInstance().GetGroupLv()).exp_required;
        // A required exp of 0 leaves the bar at its previous value instead of dividing by zero.
        if (reqExp != 0)
        {
            pbTeamExp.value = (float)curExp * 1f / (float)reqExp;
        }

        // Destroy takes effect only at the end of the frame, so DetachChildren empties the parent
        // at once before the new digit sprites are created.
        for (int i = 0; i < teamValueParent.childCount; ++i) {
            Destroy(teamValueParent.GetChild(i).gameObject);
        }
        teamValueParent.DetachChildren();

        UnityHelp.CreateNumSpriteByValue(
            teamValueParent,
            "NAtlas",
            "teamValue_",
            RoleManager.getInstance().GetTeamStrength(),
            "N_",
            25,
            25,
            7,
            0f,
            16f
        );
    }
}
