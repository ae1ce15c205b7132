/*
 * Shows one player's detail popup: localized section and attribute titles, the player's card,
 * stats and power, and buttons that depend on context for closing, benching or swapping a
 * substitute, locking, and opening the strengthen screen. Show plays a scale-in animation, and
 * only in its completion callback does it fill the titles, store the PlayerInfo passed in and
 * build the details, so SetPlayerDetailInfo and the buttons depend on that data. A lock request
 * opens a blocking layer and sends a packet. Update then polls a result code held on RoleManager,
 * closes the layer, reports the outcome and relabels the lock button.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
public class PlayerDetailInfoUI : UIRootControl
{
    /// <summary>
    /// Scene-wide DataManager taken in Awake from the object named _SceneManager; used for blocking
    /// layers, opening other screens and filling the card.
    /// </summary>
    private DataManager commonDataManager;
    private RoleManager roleDataManager;
    /// <summary>
    /// Card child filled by SetPlayerDetailInfo and moved to a fixed spot when the player has no
    /// team entry.
    /// </summary>
    private Transform RoleCard;
    /// <summary>
    /// Player being shown, cast from the Show parameter; its ID, model, level and star fields drive
    /// every lookup and request below.
    /// </summary>
    private PlayerInfo realPlayerInfo;
    /// <summary>
    /// Writes only static localized titles from the tips table and reads no player data, so Show
    /// can call it before realPlayerInfo is assigned.
    /// </summary>
    public void Init()
    {
        transform.Find("TitleBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11006);
        Transform trans_ScrollView = transform.Find("Scroll View");
        //Virtue 个人球员特质属性
        trans_ScrollView.Find("Player_Property/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11007);
        //Nexus 羁绊
        trans_ScrollView.Find("Player_Relationship/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11008);
        //SpecialSkills  特殊技能
        trans_ScrollView.Find("Player_Skill/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11009); 
        Transform trans_AttribuesTitle = trans_ScrollView.Find("Player_Property");
        //进攻
        trans_AttribuesTitle.Find("AttackInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11018);
        //防守
        trans_AttribuesTitle.Find("DefenceInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11019);
        //技巧
        trans_AttribuesTitle.Find("SkillInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11020);
        Transform trans_Attribues = trans_ScrollView.FindChild("Player_Property/Container");
        //扣篮
        trans_Attribues.Find("LabelDunk").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11010);
        //两分球
        trans_Attribues.Find("LabelTwoPoint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11011);
        //三分球
        trans_Attribues.Find("LabelThreePoint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11012);
        //拦截
        trans_Attribues.Find("LabelBlock").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11013);
        //干扰
        trans_Attribues.Find("LabelDisturb").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11014);
        //抢断
        trans_Attribues.Find("LabelSteal").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11015);
        //控球
        trans_Attribues.Find("LabelControl").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11016);
        //篮板
        trans_Attribues.Find("LabelRebound").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11017);
    }
    void Awake()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        roleDataManager = RoleManager.getInstance();
        RoleCard = transform.Find("RoleCard");
    }
    void Update()
    {
        // bGetLockPlayerInfo is held on RoleManager as a pending result: -1 means nothing to
        // handle, 0 means the lock request succeeded, and any other value is an error ID to show.
        if (roleDataManager.bGetLockPlayerInfo != -1)
        {
            // Any result ends the wait, so the blocking layer opened by the lock button is closed
            // first.
            commonDataManager.CloseBlocklayer();
            if (roleDataManager.bGetLockPlayerInfo == 0)
            {
                // Reset before handling so the same result is reported only once.
                roleDataManager.bGetLockPlayerInfo = -1;
                // The new lock state is read back from RoleManager's team data rather than
                // inferred from what was requested.
                bool bLock = RoleManager.getInstance().GetTeamPlayerByID(realPlayerInfo.PlayerID).bLock;
                if (bLock)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2057);
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2058);
                }
                
                UpdateLockBtnState(bLock);
            }
            else
            {
                // The result is shown as an error note, narrowed to short; the reset to -1 follows
                // it.
                UnityHelp.ShowNoteUIByErrorID(this, (short)roleDataManager.bGetLockPlayerInfo);
                roleDataManager.bGetLockPlayerInfo = -1;
            }
        }
    }
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
            case "Btn_DemountSubstitutePlayer":
                // Blocks input while the bench change packet is pending; the popup still closes
                // right away.
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                RoleManager.getInstance().sendBenchPlayerChangePacket(0, RoleManager.getInstance().GetCurChooseSubstitutePos());
                Hide();
                break;
            case "Btn_ChangeSubstitutePlayer":
                // The replacement list opens only when RoleManager reports a candidate; on that
                // path this popup is destroyed outright instead of animated out.
                if (RoleManager.getInstance().IsHaveNotTeamOrSubstitutePlayer())
                {
                    commonDataManager.OpenFunctionUI("SubstitutePlayerChangeListUI", realPlayerInfo.PlayerID);
                    GameObject.Destroy(gameObject);
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 155);
                }
                break;
            case "Btn_LockPlayer":
                {
                    TeamPlayerInfo info = RoleManager.getInstance().GetTeamPlayerByID(realPlayerInfo.PlayerID);
                    // The blocking layer stays up until Update sees the lock result and closes it.
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 320);
                    // Passes the current lock flag; RequestPlayerLockById writes its opposite into
                    // the packet.
                    RequestPlayerLockById(realPlayerInfo.PlayerID, info.bLock);
                }
                break;
            case "Btn_StrengthPlayer":
                // If the strengthen screen is already open, the button only closes this popup.
                if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.PlayerStrengthUI))
                {
                    // Group levels below 7 show tip 107 and stop here.
                    if (RoleManager.getInstance().GetGroupLv() < 7)
                    {
                        UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(107));
                        return;
                    }
                    else if (realPlayerInfo.PlayerStar >= 7 || StandardDataScript.GetInstance().GetPlayerBaseInfoByID(realPlayerInfo.PlayerModelID).evolve_limit - realPlayerInfo.PlayerStar <= 0)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 79);
                        return;
                    }

                    // The callback receives the opened screen's transform so it can hand over the
                    // player ID after opening.
                    CallbackShowUI callBack = CallbackShowPlayerStrenthUI;
                    commonDataManager.OpenFunctionUI("PlayerStrenthUI", null, callBack);
                }
                else
                {
                    Hide();
                }
                break;
            default:
                break;
        }
    }
    delegate void CallbackShowUI(Transform obj);
    /// <summary>
    /// param must be a PlayerInfo, since it is cast without a check; the panel's render queue is
    /// pinned to start at 3052 before the animation starts.
    /// </summary>
    public void Show(object param = null)
    {
        UIPanel panel = transform.GetComponent<UIPanel>();
        panel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.startingRenderQueue = 3052;
        // Everything in this block runs when the scale-in animation completes, so the titles and
        // realPlayerInfo are set only then; SetPlayerDetailInfo comes last because it reads
        // realPlayerInfo.
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, delegate()
        {
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.58f;
            Init();
            realPlayerInfo = (PlayerInfo)param;
            // The scroll bar is reset to the top for each player shown.
            gameObject.transform.FindChild("Scroll").GetComponent<UIScrollBar>().value = 0;
            SetPlayerDetailInfo();
        });
    }
    /// <summary>
    /// 显示SubstitutePlayerDetailUI需要调用的方法
    /// </summary>
    public void CallbackShowSubstitutePlayerDetailUI()
    {
        // The taller background (492) makes room for the demount and change buttons enabled below.
        transform.FindChild("Bg").GetComponent<UISprite>().height = 492;

        Transform trans_demount = transform.FindChild("Btn_DemountSubstitutePlayer");
        trans_demount.gameObject.SetActive(true);
        trans_demount.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(11033) + UnityHelp.COLORString_END; ;

        Transform trans_Change = transform.FindChild("Btn_ChangeSubstitutePlayer");
        trans_Change.gameObject.SetActive(true);
        trans_Change.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(11032) + UnityHelp.COLORString_END;
    }
    public void Hide()
    {
        // Used by every close path except the substitute change, which destroys the object
        // instead.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }
    /// <summary>
    /// Fills the card and stats, then picks a layout by whether the player has a team entry: team
    /// players get a power value and, depending on which screens are open, lock and strengthen
    /// buttons; others lose the power panel and get a shorter background.
    /// </summary>
    private void SetPlayerDetailInfo()
    {
        commonDataManager.SetCardInfoByModelId(RoleCard, realPlayerInfo.PlayerModelID, (int)realPlayerInfo.PlayerLv, (int)realPlayerInfo.PlayerStar);
        transform.FindChild("Scroll View").GetComponent<PlayerPro>().ChangePlayer(realPlayerInfo);
        TeamPlayerInfo teamPlayerInfo = RoleManager.getInstance().GetTeamPlayerByID(realPlayerInfo.PlayerID);
        // A zero model ID from the team lookup counts as no team entry and takes the else branch.
        if (teamPlayerInfo.player.PlayerModelID != 0)
        {
            // Power is computed from the level and star of the shown PlayerInfo, not from the team
            // entry.
            int playerStrength = RoleManager.getInstance().GetPlayerStrength(realPlayerInfo.PlayerID, (uint)realPlayerInfo.PlayerLv, (uint)realPlayerInfo.PlayerStar);
            transform.FindChild("Sp_PlayerPower/Label").GetComponent<UILabel>().text = playerStrength.ToString();
            transform.FindChild("Sp_PlayerPower/Bg/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16013);

            // With the team list screen open, neither the lock nor the strengthen button is shown,
            // and the background keeps its height.
            if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.TeamListInfoUI))
            {
                //当前已打开解雇球员界面和出售球员界面和兑换碎片界面时不显示锁定按钮
                if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.PlayerSaleListUI) && !UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.PlayerResolveListUI))
                {
                    TeamPlayerInfo info = RoleManager.getInstance().GetTeamPlayerByID(realPlayerInfo.PlayerID);
                    Transform trans_lock = transform.FindChild("Btn_LockPlayer");
                    trans_lock.gameObject.SetActive(true);
                    UpdateLockBtnState(info.bLock);
                }

                transform.FindChild("Btn_StrengthPlayer").gameObject.SetActive(true);
                transform.FindChild("Btn_StrengthPlayer/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(1019) + UnityHelp.COLORString_END;

                // 470 is the height for the layout that includes the strengthen button.
                transform.FindChild("Bg").GetComponent<UISprite>().height = 470;
            }
        }
        else
        {
            transform.FindChild("Sp_PlayerPower").gameObject.SetActive(false);
            // Without the power panel, the card moves to a fixed spot and the background shrinks
            // to 424.
            transform.FindChild("RoleCard").localPosition = new Vector3(-222.0f, 21.0f, 0);
            transform.FindChild("Bg").GetComponent<UISprite>().height = 424;
        }
    }
    /// <summary>
    /// The label shows tip 2048 when locked and 2047 when unlocked, each wrapped in the black color
    /// tags.
    /// </summary>
    void UpdateLockBtnState(bool bLock)
    {
        Transform trans_lock = transform.FindChild("Btn_LockPlayer");
        if (bLock)
        {
            trans_lock.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2048) + UnityHelp.COLORString_END;
        }
        else
        {
            trans_lock.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2047) + UnityHelp.COLORString_END;
        }
    }
    /// <summary>
    /// Runs after PlayerStrenthUI opens: hands it the player ID, sets noMainBtnPage, then closes
    /// this popup.
    /// </summary>
    void CallbackShowPlayerStrenthUI(Transform obj)
    {
        obj.GetComponent<PlayerStrenthUI>().setData(realPlayerInfo.PlayerID);
        MainWindowManager.GetInstance().noMainBtnPage = true;
        Hide();
    }

    /// <summary>
    /// The packet body is 9 bytes: the 8-byte player ID in BitConverter's host byte order, followed
    /// by one flag byte.
    /// </summary>
    void RequestPlayerLockById(ulong playerId, bool lockState)
    {
        byte[] bytes = new byte[9];
        int index = 0;
        BitConverter.GetBytes(playerId).CopyTo(bytes, index);
        index += 8;
        // The flag is the opposite of the current lock state: locked sends 0, unlocked sends 1.
        bytes[index] = lockState ? (byte)0 : (byte)1;
        index += 1;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_PLAYER_LOCK_P, bytes);
    }
}
