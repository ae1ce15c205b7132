/*
 * Shows a popup with one friend's details: name, level, VIP rank, login state, combat power, and
 * five team-member portraits with quality-coloured frames. Show subscribes Hide to the page-hide
 * event, activates the object, reads the friend's FRIEND_INFO from FriendManager and fills the
 * labels and slots. Button clicks for challenge, message and delete are handed to the FriendListUI
 * found under the UI root. Delete first opens a confirmation prompt tagged 1, and
 * PromptBoxResponse acts on the answer. Hide unsubscribes and destroys the object, so each box
 * lasts for a single Show.
 */
using UnityEngine;
using Games.GlobeDefine;

public class FriendDetailInfoBoxUI : UIRootControl 
{
	public UILabel Lb_FriendName;
	public UILabel Lb_Level;
	public UILabel Lb_Vip;
	public UILabel Lb_LoginState;
	public UILabel Lb_TeamStrength;
	
	public UISprite Sp_PlayerIcon_1;
	public UISprite Sp_PlayerBG_1;
	public UILabel Lb_PlayerName_1;
	public UILabel Lb_PlayerLevel_1;
	
	public UISprite Sp_PlayerIcon_2;
	public UISprite Sp_PlayerBG_2;
	public UILabel Lb_PlayerName_2;
	public UILabel Lb_PlayerLevel_2;
	
	public UISprite Sp_PlayerIcon_3;
	public UISprite Sp_PlayerBG_3;
	public UILabel Lb_PlayerName_3;
	public UILabel Lb_PlayerLevel_3;
	
	public UISprite Sp_PlayerIcon_4;
	public UISprite Sp_PlayerBG_4;
	public UILabel Lb_PlayerName_4;
	public UILabel Lb_PlayerLevel_4;
	
	public UISprite Sp_PlayerIcon_5;
	public UISprite Sp_PlayerBG_5;
	public UILabel Lb_PlayerName_5;
	public UILabel Lb_PlayerLevel_5;
	
	public GameObject Btn_Close;
	public GameObject Btn_Delete;
	public GameObject Btn_Send;
	public GameObject Btn_Challenge;
	
	/// <summary>
	/// Set by Show, then passed by the button and prompt handlers to FriendListUI so it knows which
	/// friend to act on.
	/// </summary>
	private ulong m_FriendId;
	
	private bool bInit = false;
	
	/// <summary>
	/// The bInit guard means the body runs at most once per instance, although Show calls this on
	/// every open.
	/// </summary>
	private void Init()
	{
		if(bInit == true)
		{
			return;
		}
		
		bInit = true;
		
	}
    /// <summary>
    /// Casts quality to PLAYERQUALITYCOLOR and sets the matching frame sprite from NAtlas on sp_BG.
    /// </summary>
    private void SetPlayerBGByQuality(short quality, UISprite sp_BG)
    {
        switch ((PLAYERQUALITYCOLOR)quality)
        {
            case PLAYERQUALITYCOLOR.card_Blue:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win17");
                }
                break;
            case PLAYERQUALITYCOLOR.card_Gold:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win19");
                }
                break;
            case PLAYERQUALITYCOLOR.card_Green:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win16");
                }
                break;
            case PLAYERQUALITYCOLOR.card_Grey:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win15");
                }
                break;
            case PLAYERQUALITYCOLOR.card_Purple:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win18");
                }
                break;
            case PLAYERQUALITYCOLOR.card_Red:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win21");
                }
                break;
            // Any quality value outside the six named cases falls through to this sprite instead
            // of leaving the frame unchanged.
            default:
                {
                    AssetsManager.GetInstance().SetUIAtlas(sp_BG, "NAtlas", "pro_Win20");
                }
                break;
        }
    }
	
	public void Show(ulong friendId)
	{
        // From now on, any OnUIPageHide raised by UIPageManager also hides and destroys this box,
        // and Hide removes the subscription again.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
		
		
		// Activation must come before the StartCoroutine calls below, because Unity will not start
		// a coroutine on an inactive GameObject.
		this.gameObject.SetActive(true);
		
		Init();
		
		m_FriendId = friendId;
		
		// friendPlayerInfo is indexed 0 to 4 directly below, so the friend must have at least five
		// entries or Show throws partway through filling the box.
		FRIEND_INFO info = FriendManager.GetInstance().GetFriendInfoById(friendId);
		
		Lb_FriendName.text = info.friendBaseInfo.Name;
		Lb_Level.text = info.friendBaseInfo.Level.ToString();
		Lb_Vip.text = info.friendBaseInfo.VipLevel.ToString();
		// The VIP icon is the UISprite on the VIP label's parent object.
		UnityHelp.SetVipIcon((ushort)info.friendBaseInfo.VipLevel, Lb_Vip.transform.parent.GetComponent<UISprite>());
		// FriendManager turns the raw Time_Interval into the displayed login-state text.
		Lb_LoginState.text = FriendManager.GetInstance().GetPlayerLoginState(info.friendBaseInfo.Time_Interval);
		Lb_TeamStrength.text = info.friendBaseInfo.CombatPower.ToString();


        // Each slot follows the same steps: the model id gives the static PlayerInfoBase, the head
        // image loads asynchronously into the icon, and the frame is set at once from quality. For
        // example, slot 2 reads friendPlayerInfo[1].
        PlayerInfoBase tempInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.friendPlayerInfo[0].playerModelId);

        // The coroutine runs on this component, so the portrait appears only when loading
        // finishes, and destroying the box through Hide stops any load still pending.
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(tempInfo.head_img_id, Sp_PlayerIcon_1, string.Empty));
        SetPlayerBGByQuality(tempInfo.quality, Sp_PlayerBG_1);

        tempInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.friendPlayerInfo[1].playerModelId);

        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(tempInfo.head_img_id, Sp_PlayerIcon_2, string.Empty));
        SetPlayerBGByQuality(tempInfo.quality, Sp_PlayerBG_2);

        tempInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.friendPlayerInfo[2].playerModelId);

        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(tempInfo.head_img_id, Sp_PlayerIcon_3, string.Empty));
        SetPlayerBGByQuality(tempInfo.quality, Sp_PlayerBG_3);

        tempInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.friendPlayerInfo[3].playerModelId);

        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(tempInfo.head_img_id, Sp_PlayerIcon_4, string.Empty));
        SetPlayerBGByQuality(tempInfo.quality, Sp_PlayerBG_4);

        tempInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.friendPlayerInfo[4].playerModelId);

        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(tempInfo.head_img_id, Sp_PlayerIcon_5, string.Empty));
        SetPlayerBGByQuality(tempInfo.quality, Sp_PlayerBG_5);
		
		// Button and title texts are set on every Show, after the data labels.
		ResetLabel();

	}

    /// <summary>
    /// Finds each static label by its child path and fills it with a tip string by id. A renamed
    /// child makes FindChild return null, and the GetComponent call then throws.
    /// </summary>
    private void ResetLabel()
    {
        transform.FindChild("Btn_Del/Btn_Sp_Del/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14049);
        transform.FindChild("Btn_SendMessage/Btn_Sp_SendMessage/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14050);
        transform.FindChild("Btn_Challenge/Btn_Sp_Challenge/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14051);
        transform.FindChild("Top/TeamStrenth/TeamStatus_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15001);
        transform.FindChild("State/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14052);
        transform.FindChild("FriendPlayerList/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15000);
    }
    public void Hide()
    {
        // Unsubscribing before Destroy keeps later page-hide events from calling into a destroyed
        // object.
        UIPageManager.GetInstance().OnUIPageHide -= Hide;

        Destroy(gameObject);
    }
	
	
	
	
	/// <summary>
	/// btnName is the clicked button's name, and names not listed here are ignored.
	/// </summary>
	public override void ButtonClick(string btnName)
	{
		switch(btnName)
		{
		case ("Btn_Sp_Close"):
			{
				Hide();
			}
			break;
		case ("Btn_Sp_Challenge"):
			{
				// Challenge and send-message hand m_FriendId to the list UI and then close this
				// box.
				NGUITools.GetRoot(this.gameObject).transform.FindChild("FriendListUI").GetComponent<FriendListUI>().ChallengeFriend(m_FriendId);

				Hide();
			}
			break;
		case("Btn_Sp_Del"):
			{
				// Nothing is deleted here. The prompt carries msgTag 1, and the user's choice
				// arrives in PromptBoxResponse.
				UnityHelp.ShowPromptBoxByMsg(this, 1,UnityHelp.GetTipsStringById(14053), null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE);
			}
			break;
		case("Btn_Sp_SendMessage"):
			{
				NGUITools.GetRoot(this.gameObject).transform.FindChild("FriendListUI").GetComponent<FriendListUI>().ShowFriendMessageBox(m_FriendId);

				Hide();
			}
			break;
		}
	}
	
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		// Only the delete confirmation uses tag 1. Only DETERMINE acts, while CLOSE and CANCLE
		// leave the box open.
		if(msgTag == 1)
		{
			switch(resultTag)
			{
				case(PROMPTBOXTAG.CLOSE):
				{
				}
				break;
				case(PROMPTBOXTAG.DETERMINE):
				{
					// The friend is removed through FriendListUI before the box destroys itself.
					NGUITools.GetRoot(this.gameObject).transform.FindChild("FriendListUI").GetComponent<FriendListUI>().DelFriend(m_FriendId);

					Hide();
				}
				break;
				case(PROMPTBOXTAG.CANCLE):
				{
				}
				break;

			}
		}
	}
}
