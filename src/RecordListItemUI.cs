/*
 * Fills one challenge record row with result and rank-change icons, the opponent's level and name,
 * and how long ago the match was. The replay button stores the match file in StandardDataScript.
 * It then switches to the loading scene with PVPScene as the target.
 */
using UnityEngine;

public class RecordListItemUI : UIRootControl 
{
    public UISprite sp_result;
    public UISprite sp_RankChanged;
    public UILabel lb_RankChanged;
    public UILabel lb_Lv;
    public UILabel lb_name;
    public UILabel lb_time;

    ChallengeManager.RecordInfo recordInfo;

    public void Show(ChallengeManager.RecordInfo info)
    {
        recordInfo = info;
        // Any value other than 1 is shown as a loss. The colours use NGUI's [rrggbb]...[-] markup.
        if (recordInfo.result == 1)   //1挑战赢 0挑战输
        {
            sp_result.spriteName = "winicon";
            sp_RankChanged.spriteName = "uparrow";
            lb_RankChanged.text = "[98ea20]" + recordInfo.rank_changed.ToString() + "[-]";
        }
        else
        {
            sp_result.spriteName = "loseicon";
            sp_RankChanged.spriteName = "downarrow";
            lb_RankChanged.text = "[e12f0c]" + recordInfo.rank_changed.ToString() + "[-]";
        }

        if ((RoleManager.getInstance().GetCurTeamID()) == recordInfo.atk_team_id)  //如果自己是攻击方则显示被攻击方的信息
        {
            lb_Lv.text = recordInfo.def_team_lv.ToString();
            lb_name.text = recordInfo.def_team_name;
        }                                                               
        else
        {
            lb_Lv.text = recordInfo.atk_team_lv.ToString();
            lb_name.text = recordInfo.atk_team_name;
        }


        lb_time.text = GetMatchTimeString((int)recordInfo.matchTime);
    }

    public override void ButtonClick(string btnName)
    {
        switch(btnName)
        {
             case "Sp_Replay_Btn":
             StandardDataScript.GetInstance().isLoadWarText = true;
             StandardDataScript.GetInstance().WarTextPath = recordInfo.match_file_name;
             StandardDataScript.GetInstance().AutoToShowUI = MainSceneUI.Challenge_UI;
             LoadingSenceName.GetInstance().SetLoadName("PVPScene");
             Application.LoadLevel("LoadingSence");
            break;
        }
    }

    // 获取距当前时间的差值字符串
    private string GetMatchTimeString(int time)
    {
        // Elapsed seconds between the current game time and the match time. They are split into
        // days, hours, minutes and seconds, and only the largest nonzero unit is shown. For 90061
        // seconds: 1 day leaves 3661, which gives 1 hour and leaves 61, which gives 1 minute and 1
        // second. The day branch then returns 1 with tip 18014.
        int nTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) - time;

        int n1Minute = 60;
        int n1Hour = n1Minute * 60;
        int n1Day = n1Hour * 24;

        int iDay = nTime / n1Day;
        int iHour = (nTime - (iDay * n1Day)) / n1Hour;
        int iMinute = (nTime - (iDay * n1Day) - (iHour * n1Hour)) / n1Minute;
        int iSecond = nTime - (iDay * n1Day) - (iHour * n1Hour) - (iMinute * n1Minute);

        // Eight or more whole days collapse into the fixed text "1" plus tip 18015. Exactly 7 days
        // still shows 7 with tip 18014.
        if (iDay > 7)
        {
            return "1" + UnityHelp.GetTipsStringById(18015);
        }
        else if (iDay >= 1)
        {
            return string.Format("{0}" + UnityHelp.GetTipsStringById(18014), iDay);
        }
        else if (iHour >= 1)
        {
            return string.Format("{0}" + UnityHelp.GetTipsStringById(18013), iHour);
        }
        else if (iMinute >= 1)
        {
            return string.Format("{0}" + UnityHelp.GetTipsStringById(18012), iMinute);
        }
        else if (iSecond >= 1)
        {
            return string.Format("{0}" + UnityHelp.GetTipsStringById(18011), iSecond);
        }
        // Reached when the difference is zero or negative, because integer division then leaves no
        // positive part.
        return string.Empty;
    }
}
