/*
 * A single card in the team member list, which toggles its selection on click and reports the
 * change to PosTrainingMgr. Awake runs Init, which caches the child objects named "SelectedBox",
 * "Name" and "HeadImage". SetCardInfo must then supply the card id and the root control before
 * clicks are handled. ResetCardItem clears only the local highlight and does not touch the
 * manager's selection list.
 */
using UnityEngine;

/// <summary>
/// 代表界面队员列表中的某一张卡片
/// </summary>
public class ChooseCardItem : MonoBehaviour
{
    private PosTrainingMgr m_TrainDataManager;
    private bool m_bSelected;
    private GameObject m_icon;
    private UILabel m_cardName;
    private UISprite m_cardImage;
    private ulong m_cardId;
	private int m_cardQuality;

	private UIRootControl parentUIRootControl;

    public bool BSelected
    {
        get
        {
            return m_bSelected;
        }
        set
        {
            m_bSelected = value;
        }
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_TrainDataManager = PosTrainingMgr.GetInstance();    
        m_bSelected = false;
        m_icon = transform.Find("SelectedBox").gameObject;
        m_cardName = transform.Find("Name").GetComponent<UILabel>();
        m_cardImage = transform.Find("HeadImage").GetComponent<UISprite>();
    }
	
	public void OnClick()
	{
		// A click is refused when the special position's level is already at or above the group
		// level. In that case only a prompt is shown, and the selection and the manager are left
		// unchanged. The prompt uses parentUIRootControl, which is null until SetCardInfo runs.
		if (m_TrainDataManager.GetPosInfoByID((byte)m_TrainDataManager.GetSpecialPos()).level >= RoleManager.getInstance().GetGroupLv())
		{
			UnityHelp.ShowPromptBoxByErrorID(parentUIRootControl, 1038, 1038, null, null, 
		                                                   PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1, 
		                                                   UnityHelp.GetTipsStringById(1024),
		                                                   UnityHelp.GetTipsStringById(119), string.Empty, 0);
			return;
		}
	    // Each click toggles the card. Selecting shows the box, adds the id and advances the
	    // guide. Deselecting only hides the box and removes the id.
	    if (false == m_bSelected)
	    {
	        m_icon.SetActive(true);
	        m_bSelected = true;
	        m_TrainDataManager.AddSelectedPlayer(m_cardId);
            GuideDataManager.GetInstance().ClickTriggerNextGuide();
	    }
	    else
	    {
	        m_icon.SetActive(false);
	        m_bSelected = false;
	        m_TrainDataManager.DelSelectedPlayer(m_cardId);
	    }

		// These steps run after either branch: the card becomes the current one, growth and level
		// are recomputed, and isClick is set.
		m_TrainDataManager.m_curSelectCardId = m_cardId;
		m_TrainDataManager.GetGrowExpAndLevel();
		m_TrainDataManager.isClick = true;
	}

    /// <summary>
    /// 重置被选中状态，在刷新界面（更换当前操作的目标位置）时会用到
    /// </summary>
    public void ResetCardItem()
    {
        // The manager's selected list is not changed here, so the caller must keep it consistent.
        m_icon.SetActive(false);
        m_bSelected = false;
    }

    public void SetCardInfo(ulong cardPlayerId, UIRootControl rootControl)
    {
        m_cardId = cardPlayerId;
		parentUIRootControl = rootControl;

        // An id of 0 stores the id but leaves the name, image and quality as they were. A fresh
        // card keeps quality 0.
        if (cardPlayerId > 0)
        {
            TeamPlayerInfo tempTeamPlayer = RoleManager.getInstance().GetTeamPlayerByID(cardPlayerId);
            PlayerInfoBase basePlayer = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(tempTeamPlayer.player.PlayerModelID);
			m_cardQuality = basePlayer.quality;
            m_cardName.text = PublicFunction.GetInstance().GetColorNameByQuality(basePlayer.player_name, basePlayer.quality);
            // The head image loads in a coroutine on this component, so the sprite is filled in
            // later. The scene manager object is looked up by name on every call.
            StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(basePlayer.head_img_id, m_cardImage, string.Empty, false));
        }
    }

	public int GetCardQuality()
	{
		return m_cardQuality;
	}
}
