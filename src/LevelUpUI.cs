/*
 * Shows the team level-up window for a given level, filling its labels from that level's row in
 * the team level-up table. Each of the three explanation rows is shown only when its text is
 * non-empty, and the window scales in. Show saves the screen that opened it. A button click closes
 * the window through DataManager, then passes the button name to that saved screen's
 * LevelUpResponse. Hide clears the global level-up flag and destroys the window.
 */
using UnityEngine;

/// <summary>
/// 球队升级界面：显示新等级、体力/精力上限、奖励钻石和本级开放说明（TeamLvUpInfo.dat）。
/// 按钮把点击交给打开者的 LevelUpResponse，并关闭本界面。
/// </summary>
public class LevelUpUI : UIRootControl
{
    /// <summary>
    /// Set by Show; it receives the button name when the window is closed.
    /// </summary>
    private UIRootControl uiRootControl;
    private uint curLevel;

    public void Show(UIRootControl _uiRootControl, uint _curLevel)
    {
        uiRootControl = _uiRootControl;
        curLevel = _curLevel;
        gameObject.SetActive(true);

        // The level is cast to int to look up the level-up row; the labels below read that row
        // directly.
        TeamLevelUpInfo info = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)curLevel);
        transform.FindChild("Content/Lb_Level").GetComponent<UILabel>().text = curLevel.ToString();
        transform.FindChild("Content/Lb_Physical").GetComponent<UILabel>().text = info.stamina_toplimit.ToString();
        transform.FindChild("Content/Lb_Energy").GetComponent<UILabel>().text = info.energy_toplimit.ToString();
        transform.FindChild("Content/Lb_Diamond").GetComponent<UILabel>().text = info.reward_diamond.ToString();
        SetExplain(1, info.explain_1);
        SetExplain(2, info.explain_2);
        SetExplain(3, info.explain_3);

        UnityHelp.PlayWindowScaleInAniamtion(gameObject);
    }

    private void SetExplain(int index, string text)
    {
        Transform explain = transform.FindChild("Content/Explain_" + index);
        // Null text counts as empty, and other text goes through RemoveZero first.
        string str = text == null ? string.Empty : PublicFunction.GetInstance().RemoveZero(text);
        // The row is hidden when its cleaned text is empty, so levels with fewer explanations show
        // fewer rows.
        explain.gameObject.SetActive(str != string.Empty);
        explain.FindChild("Label").GetComponent<UILabel>().text = str;
    }

    public void Hide()
    {
        // The global level-up flag is cleared before the window is destroyed.
        GlobalSetting.isRoleLeveluping = false;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        // The opener is copied to a local before CloseLevelUpUI runs, so the callback uses the
        // screen saved in Show whatever closing does to this window.
        UIRootControl root = uiRootControl;
        GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseLevelUpUI();
        if (root != null)
        {
            root.LevelUpResponse(btnName);
        }
    }
}
