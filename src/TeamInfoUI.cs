/*
 * Drives a team screen that shows one of five roster positions at a time, with a carousel of five
 * position buttons, a role card showing strength and a quality frame, a property panel and four
 * equipment slots. Awake caches the scene DataManager and the starting position, scale and sprite
 * of each button. Show fills the localized captions through Init and registers Hide with the page
 * manager. Selection goes through RoleManager: OnEnable, and the swipe handler in
 * UIDragScrollViewNew, raise its bIniButtonPos flag, and the next Update refreshes the equipment
 * list and calls SetSelectRoleInfo, which rotates the buttons and redraws card, properties and
 * equipment for the chosen position. Button clicks either use the same path or open other pages
 * through DataManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamInfoUI : UIRootControl
{
	/// <summary>
	/// Button objects in fixed order PG, SG, SF, PF, C, so index i holds the button for position
	/// i+1; SetPosButtonState rotates them across the slots recorded in the arrays below.
	/// </summary>
	private GameObject[] ButtonList = new GameObject[5];
	/// <summary>
	/// World positions of the five buttons as laid out when Awake runs; these act as fixed slots,
	/// and slot 0 is where the button of the selected position is moved.
	/// </summary>
	private Vector3[] ButtonPosList = new Vector3[5];
	private Vector3[] ButtonScaleList = new Vector3[5]; 
	/// <summary>
	/// Label tint per slot, set in Awake: black for slot 0 and white for the other four, which is
	/// what marks the selected position.
	/// </summary>
	private Color[] BtnTextColorList = new Color[5]; 
	/// <summary>
	/// Background sprite names per slot, copied from the buttons' starting sprites, so a button
	/// moved into a slot takes on that slot's look.
	/// </summary>
	private string[] BtnBgSpriteNameList = new string[5];
	private DataManager commonDataManager;
	private GameObject m_RoleCard;
	private UILabel m_RoleStrenth; 
	private GameObject m_RoleDetailInfo;
	private List<GameObject> m_RoleEquipBoxList;
	private GameObject m_CardSlideView;
	/// <summary>
	/// Position (1 to 5) currently displayed; ButtonClick and the strength page callback read the
	/// player through this value.
	/// </summary>
	private short curShowPos;
	public delegate void CallbackModifyEffParam(Transform effTrans);
	/// <summary>
	/// Duration in seconds of the iTween move and scale used when the buttons rotate.
	/// </summary>
	private float moveTime = 1f;
	private float[] m_detailInfoYPos = {-80,40,160,211};
 
    
	
	/// <summary>
	/// Fills the static captions of the title, the detail panel and the power box with tip strings
	/// looked up by id; Show calls it each time the page is displayed.
	/// </summary>
	public void Init()
	{
		//title  
		transform.Find("Sp_Title/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11006);
		Transform detailInfo = transform.FindChild("Windows_Bg/Scroll View");
		detailInfo.Find("Player_Property/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11007);
		detailInfo.Find("Player_Relationship/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11008);
		detailInfo.Find("Player_Skill/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11009);
		//玩家属性
		Transform proInfo = detailInfo.Find("Player_Property");
		proInfo.Find("AttackInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11018);
		proInfo.Find("DefenceInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11019);
		proInfo.Find("SkillInfo/LabelText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11020);
		Transform container = detailInfo.FindChild("Player_Property/Container");
		container.Find("LabelDunk").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11010);
		container.Find("LabelTwoPoint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11011);
		container.Find("LabelThreePoint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11012);
		container.Find("LabelBlock").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11013);
		container.Find("LabelDisturb").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11014);
		container.Find("LabelSteal").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11015);
		container.Find("LabelControl").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11016);
		container.Find("LabelRebound").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11017);
		 
		transform.Find("Windows_Bg/Sp_PlayerPower/Bg/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16013);
	}

	void Awake ()
	{
	    
		// Requires a GameObject named _SceneManager carrying a DataManager; every page opening and
		// effect call in this class goes through it.
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		m_RoleCard = transform.FindChild("Windows_Bg/RoleCard").gameObject;
		m_RoleStrenth = transform.FindChild("Windows_Bg/Sp_PlayerPower/Label").GetComponent<UILabel>();
		m_RoleDetailInfo = transform.FindChild("Windows_Bg/Scroll View").gameObject;
		m_CardSlideView = transform.FindChild("Windows_Bg/PosButtonList").gameObject;
		    
		// Collects every child under Player_Item, in hierarchy order.
		m_RoleEquipBoxList = new List<GameObject> ();
		Transform equip_Root = transform.FindChild("Windows_Bg/Player_Item");
		int equip_num = equip_Root.childCount;
		for (int i = 0; i < equip_num; ++i) {
			m_RoleEquipBoxList.Add (equip_Root.GetChild(i).gameObject);
		}
		//Button init
		ButtonList[0] = transform.FindChild("Windows_Bg/PosButtonList/Btn_PG").gameObject;
	    ButtonList[1] = transform.FindChild("Windows_Bg/PosButtonList/Btn_SG").gameObject;
	    ButtonList[2] = transform.FindChild("Windows_Bg/PosButtonList/Btn_SF").gameObject;
	    ButtonList[3] = transform.FindChild("Windows_Bg/PosButtonList/Btn_PF").gameObject;
	    ButtonList[4] = transform.FindChild("Windows_Bg/PosButtonList/Btn_C").gameObject;
		//Position recoder
		ButtonPosList[0] = ButtonList[0].transform.position;
	    // Positions, scales and sprites are captured only after all five buttons are found and
	    // before any rotation has moved them, so the slots reflect the starting layout.
	    ButtonPosList[1] = ButtonList[1].transform.position;
	    ButtonPosList[2] = ButtonList[2].transform.position;
	    ButtonPosList[3] = ButtonList[3].transform.position;
	    ButtonPosList[4] = ButtonList[4].transform.position;
	    //Scale recoder
	    ButtonScaleList[0] = ButtonList[0].transform.localScale;
		ButtonScaleList[1] = ButtonList[1].transform.localScale;
		ButtonScaleList[2] = ButtonList[2].transform.localScale;
		ButtonScaleList[3] = ButtonList[3].transform.localScale;
		ButtonScaleList[4] = ButtonList[4].transform.localScale;
		//color parameter
		BtnTextColorList[0] = new Color(0f, 0f, 0f);
		BtnTextColorList[1] = new Color(1f, 1f, 1f);
		BtnTextColorList[2] = new Color(1f, 1f, 1f);
		BtnTextColorList[3] = new Color(1f, 1f, 1f);
		BtnTextColorList[4] = new Color(1f, 1f, 1f);
		//string type parameter
		BtnBgSpriteNameList[0] = ButtonList[0].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[1] = ButtonList[1].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[2] = ButtonList[2].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[3] = ButtonList[3].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[4] = ButtonList[4].GetComponent<UISprite>().spriteName;
	    
	}

    /// <summary>
    /// Particle system of the card frame effect, assigned inside the callback built in
    /// SetRoleCardInfo.
    /// </summary>
    ParticleSystem kuang = null;
	/// <summary>
	/// Frame tints indexed by player quality minus one; only quality 4 and above reaches this
	/// table, so quality 4 uses the fourth entry.
	/// </summary>
	Color[] effectFrameColors = {
		        new Color (141f/255f,141f/255f,141f/255f,66f/255f),
		        new Color (70f/255f,150f/255f,0f/255f,120f/255f),
		        new Color (3f/255f,0f/255f,249f/255f,120f/255f),
		        new Color (113f/255f,0f/255f,147f/255f,120f/255f),
		        new Color (193f/255f,98f/255f,35f/255f,160f/255f),
		        new Color (255f/255f,0f/255f,0f/255f,143f/255f),
		        new Color (209f/255f,98f/255f,35f/255f,120f/255f)
	};
		
	/// <summary>
	/// Registers this page as the back target and raises the refresh flag, so the first Update
	/// after enabling draws the stored position.
	/// </summary>
	void OnEnable()
	{
		RoleManager.getInstance().SetBackPageType(BackToPage.TeamInfoUI);
	    RoleManager.getInstance().bIniButtonPos = true;
	}

	void Update()
	{
	    // The flag is cleared before the redraw, so each raise of it, from OnEnable or a swipe,
	    // leads to one refresh on the following frame.
	    if (RoleManager.getInstance().bIniButtonPos)
	    {
	        // Runs ahead of SetSelectRoleInfo, whose SetDressedEquip then queries EquipSystemMgr
	        // for the items worn at the chosen position.
	        EquipSystemMgr.GetInstance().GetExistEquipList();
	        RoleManager.getInstance().bIniButtonPos = false;
	        SetSelectRoleInfo(RoleManager.getInstance().GetCurrentChoosePos());
	    }
	}

	/// <summary>
	/// Activates and labels the page and hides other pages; param is not read.
	/// </summary>
	public void Show( object param = null)
	{
		gameObject.SetActive(true);
		Init();
		UIPageManager.GetInstance().HideUiPages();
		// Paired with the unsubscribe in Hide, so a later page-hide event closes this page.
		UIPageManager.GetInstance().OnUIPageHide += Hide;
 
		// Shifts the broadcast UI anchor down while this page is open; Hide restores it to 0, 0.
		UnityHelp.SetBroadcastUIAnchor(0f,-0.08f);
	}

	/// <summary>
	/// Undoes Show, clears the equipment icon effects and destroys the page object, so this
	/// instance cannot be shown again afterwards.
	/// </summary>
	public void Hide()
	{
		UIPageManager.GetInstance().OnUIPageHide -= Hide;
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.TeamInfoUI);
		transform.FindChild("Windows_Bg/Player_Item").GetComponent<EquipCurDress>().DeleteAllEquipIconEffects();
        UnityHelp.SetBroadcastUIAnchor(0f, 0f);
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
 
	/// <summary>
	/// Routes clicks by object name; the five position buttons map to positions 1 to 5, and the
	/// train and strength buttons act on the player at curShowPos, fetched before the switch.
	/// </summary>
	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerInfoByPos(curShowPos);
		Debug.Log(btnName);
		switch(btnName)
		{
			case "Btn_Back":

				commonDataManager.OpenFunctionUI("TeamInfoListUI",null, null, null, null, null);
				break;
			case "Btn_PG":
				SetSelectRoleInfo(1);
				break;
			case "Btn_SG":
				SetSelectRoleInfo(2);
				break;
			case "Btn_SF":
				SetSelectRoleInfo(3);
				break;
			case "Btn_PF":
				SetSelectRoleInfo(4);
				break;
			case "Btn_C":
				SetSelectRoleInfo(5);
				break;
			case "RoleCard":
				// Reads the player through RoleManager's stored position rather than curShowPos;
				// SetSelectRoleInfo sets both to the same value.
				ulong PlayerID = RoleManager.getInstance().GetPlayerInfoByPos(RoleManager.getInstance().GetCurrentChoosePos()).PlayerID;
				
				// This callback hides this page once the change list page has been opened.
				CallbackShowUI callbackToChangListUI = CallbackShowPlayerChangeListUI;
				commonDataManager.OpenFunctionUI("PlayerChangeListUI",(object)PlayerID, callbackToChangListUI, null, null, null);
				break;
			case "Btn_TrainPlayer":
				// Below level 100 the level-up page opens; at 100 or more the note for error id 58
				// is shown instead.
				if(playerInfo.PlayerLv < 100)
				{
					commonDataManager.OpenFunctionUI("PlayerUpUI",(object)playerInfo.PlayerID, null, null, null, null);
				}
				else
				{
					UnityHelp.ShowNoteUIByErrorID(this, 58);
				}
				break;
			case "Btn_StrengthPlayer":
				// A group level under 7 blocks the strength page with a tip and returns at once.
				if(RoleManager.getInstance().GetGroupLv() < 7)
				{
					UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(107));
					return;
				}
				// The player is capped when the star count reaches 7 or the model's evolve_limit;
				// for example evolve_limit 5 with star 5 gives 0 and shows error id 79.
				if(playerInfo.PlayerStar >= 7 
					||StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.PlayerModelID).evolve_limit - playerInfo.PlayerStar <= 0)
				{
					UnityHelp.ShowNoteUIByErrorID(this, 79);
				}
				else
				{
					CallbackShowUI callbackToStrenthUI = CallbackShowPlayerStrenthUI;
					// Hands the position and player id to PlayerStrenthManager before the page
					// opens; the callback then passes the id again through setData.
					PlayerStrenthManager.GetInstance().selectIndex = RoleManager.getInstance().GetCurrentChoosePos();
					PlayerStrenthManager.GetInstance().lastSelectPlayerId = RoleManager.getInstance().GetPlayerInfoByPos(RoleManager.getInstance().GetCurrentChoosePos()).PlayerID;
					commonDataManager.OpenFunctionUI("PlayerStrenthUI",null, callbackToStrenthUI, null, null, null);
				}
				break;
		}
	}


	/// <summary>
	/// Signature of the callbacks given to OpenFunctionUI, which receive the transform of the
	/// opened page.
	/// </summary>
	delegate void CallbackShowUI(Transform obj);
	void CallbackShowPlayerChangeListUI(Transform obj)
	{
		Hide();
	}
	/// <summary>
	/// Reads curShowPos at callback time to pass the player id to the opened strength page.
	/// </summary>
	void CallbackShowPlayerStrenthUI(Transform obj)
	{
		PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerInfoByPos(curShowPos);
		obj.GetComponent<PlayerStrenthUI>().setData(playerInfo.PlayerID);
	}
	/// <summary>
	/// Central redraw for a position 1 to 5. RoleManager's choice is set first because
	/// SetDressedEquip reads it back, and curShowPos is set before the card and properties redraw.
	/// The property panel gets the player's full data looked up by id, while the card uses the
	/// roster entry.
	/// </summary>
	void SetSelectRoleInfo(short pos)
	{
		RoleManager.getInstance().SetCurrentChoosePos(pos);
		SetPosButtonState(pos);
		curShowPos = pos;
		SetRoleCardInfo(pos);
        PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerRealDataByID(RoleManager.getInstance().GetPlayerInfoByPos(pos).PlayerID);
        transform.FindChild("Windows_Bg/Scroll View").GetComponent<PlayerPro>().ChangePlayer(playerInfo);

		SetDressedEquip();
	}
	/// <summary>
	/// Fills four slots (Itrm_01 headwear, Itrm_02 jersey, Itrm_04 cuff, Itrm_05 shoes) for the
	/// current position with the same steps. A nonzero equip_icon means the slot is worn: the level
	/// badge shows, the icon loads in a coroutine at 80 by 80, and the background takes the quality
	/// sprite. Zero shows a placeholder sprite from TeamUIAtlas at its own size and clears the
	/// background atlas.
	/// </summary>
	void SetDressedEquip()
	{
		Transform equipContainer = transform.FindChild("Windows_Bg/Player_Item");
		
		UISprite headwearSprite = equipContainer.FindChild("Itrm_01/Sprite").GetComponent<UISprite>();
		UISprite headwearBg = equipContainer.FindChild("Itrm_01/Bg").GetComponent<UISprite>();
		
		// The current position is cast to byte for the lookup, and the returned guid then selects
		// the equipment record.
		ulong guid = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(),Equip_Type.equip_headwear);
		EquipListInfo equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(guid);
		uint equipIcon = equipInfo.equip_icon;
		if(equipIcon > 0)
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_01/Lv").gameObject.SetActive(true);
			transform.FindChild("Windows_Bg/Player_Item/Itrm_01/Lv/Lb_Lv").GetComponent<UILabel>().text = equipInfo.equip_inten_Lv.ToString();
			// The icon loads through a coroutine on this component, so loading stops if the page
			// object is destroyed first.
			StartCoroutine(commonDataManager.LoadImgAndSetInSprite(equipIcon, headwearSprite, string.Empty, false));
			headwearSprite.width = 80;
			headwearSprite.height = 80;
			AssetsManager.GetInstance().SetUIAtlas(headwearBg, "ItemIcon01Atlas", "bg_equip_" + equipInfo.equip_quility);
		}
		else
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_01/Lv").gameObject.SetActive(false);
			headwearSprite.atlas = AtlasManager.GetInstance().GetAtlas("TeamUIAtlas");
			headwearSprite.spriteName = "pro_toudai";
			headwearSprite.width = 48;
			headwearSprite.height = 40;
			// Clearing the atlas leaves an empty slot without a quality background.
			headwearBg.atlas = null;
		}
		// Called whether or not the slot is worn, so a star effect left on this icon from an
		// earlier selection is switched off when suit_id is 0.
		ShowSuitIconEffect(equipInfo.suit_id,headwearSprite.transform);
		UISprite jerseySprite = equipContainer.FindChild("Itrm_02/Sprite").GetComponent<UISprite>();
		UISprite jerseyBg = equipContainer.FindChild("Itrm_02/Bg").GetComponent<UISprite>();

		guid = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(),Equip_Type.equip_jersey);
		equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(guid);
		equipIcon = equipInfo.equip_icon;
		if(equipIcon > 0)
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_02/Lv").gameObject.SetActive(true);
			transform.FindChild("Windows_Bg/Player_Item/Itrm_02/Lv/Lb_Lv").GetComponent<UILabel>().text = equipInfo.equip_inten_Lv.ToString();
			StartCoroutine(commonDataManager.LoadImgAndSetInSprite(equipIcon, jerseySprite, string.Empty, false));
			jerseySprite.width = 80;
			jerseySprite.height = 80;
			AssetsManager.GetInstance().SetUIAtlas(jerseyBg, "ItemIcon01Atlas", "bg_equip_" + equipInfo.equip_quility);
		}
		else
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_02/Lv").gameObject.SetActive(false);
			jerseySprite.atlas = AtlasManager.GetInstance().GetAtlas("TeamUIAtlas");
			jerseySprite.spriteName = "pro_yifu";
			jerseySprite.width = 38;
			jerseySprite.height = 56;
			jerseyBg.atlas = null;
		}
		ShowSuitIconEffect(equipInfo.suit_id,jerseySprite.transform);
		UISprite handwearSprite = equipContainer.FindChild("Itrm_04/Sprite").GetComponent<UISprite>();
		UISprite handwearBg = equipContainer.FindChild("Itrm_04/Bg").GetComponent<UISprite>();

		guid = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(),Equip_Type.equip_cuff);
		equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(guid);
		equipIcon = equipInfo.equip_icon;
		if(equipIcon > 0)
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_04/Lv").gameObject.SetActive(true);
			transform.FindChild("Windows_Bg/Player_Item/Itrm_04/Lv/Lb_Lv").GetComponent<UILabel>().text = equipInfo.equip_inten_Lv.ToString();
			StartCoroutine(commonDataManager.LoadImgAndSetInSprite(equipIcon, handwearSprite, string.Empty, false));
			handwearSprite.width = 80;
			handwearSprite.height = 80;
			AssetsManager.GetInstance().SetUIAtlas(handwearBg, "ItemIcon01Atlas", "bg_equip_" + equipInfo.equip_quility);
		}
		else
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_04/Lv").gameObject.SetActive(false);
			handwearSprite.atlas = AtlasManager.GetInstance().GetAtlas("TeamUIAtlas");;
			handwearSprite.spriteName = "pro_huwan";
			handwearSprite.width = 44;
			handwearSprite.height = 34;
			handwearBg.atlas = null;
		}
		ShowSuitIconEffect(equipInfo.suit_id,handwearSprite.transform);
		UISprite shoesSprite = equipContainer.FindChild("Itrm_05/Sprite").GetComponent<UISprite>();
		UISprite shoesBg = equipContainer.FindChild("Itrm_05/Bg").GetComponent<UISprite>();

		guid = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(),Equip_Type.equip_shoes);
		equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(guid);
		equipIcon = equipInfo.equip_icon;
		if(equipIcon > 0)
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_05/Lv").gameObject.SetActive(true);
			transform.FindChild("Windows_Bg/Player_Item/Itrm_05/Lv/Lb_Lv").GetComponent<UILabel>().text = equipInfo.equip_inten_Lv.ToString();
			StartCoroutine(commonDataManager.LoadImgAndSetInSprite(equipIcon, shoesSprite, string.Empty, false));
			shoesSprite.width = 80;
			shoesSprite.height = 80;
			AssetsManager.GetInstance().SetUIAtlas(shoesBg, "ItemIcon01Atlas", "bg_equip_" + equipInfo.equip_quility);
		}
		else
		{
			transform.FindChild("Windows_Bg/Player_Item/Itrm_05/Lv").gameObject.SetActive(false);
			shoesSprite.atlas = AtlasManager.GetInstance().GetAtlas("TeamUIAtlas");
			shoesSprite.spriteName = "pro_xiezi";
			shoesSprite.width = 64;
			shoesSprite.height = 26;
			shoesBg.atlas = null;
		}
		ShowSuitIconEffect(equipInfo.suit_id,shoesSprite.transform);
	}
    /// <summary>
    /// 显示套装特效
    /// </summary>
    /// <param name="suitId">是否有套装属性</param>
    void ShowSuitIconEffect(uint suitId,Transform icon)
    {
        // A nonzero suit id shows the FX_SmallStar effect on the icon; it is created once through
        // PlayEffect and afterwards only toggled, found again by child name.
        if (suitId > 0)
        {
            if (icon.FindChild("FX_SmallStar") == null)
            {
                commonDataManager.PlayEffect(icon, "FX_SmallStar", new Vector3(0f, 0f, 0f), new Vector3(100f, 100f, 1f), 0.3f, -1f, true, "FX_SmallStar");
            }
            else
            {
                icon.FindChild("FX_SmallStar").gameObject.SetActive(true);
            }
        }
        else
        {
            if(icon.FindChild("FX_SmallStar")!=null)
                icon.FindChild("FX_SmallStar").gameObject.SetActive(false);
        }
    }
	/// <summary>
	/// Rotates the carousel so the button for pos lands in slot 0 and the others follow in order;
	/// button index (pos+i-1)%5 goes to slot i, tweening position and scale and taking that slot's
	/// text colour and sprite. For pos 3 the slots get SF, PF, C, PG, SG. pos must be 1 to 5.
	/// </summary>
	void SetPosButtonState(int pos)
	{
		for(int i = 0; i<5;i++)
		{
			iTween.MoveTo(ButtonList[(pos+i -1)%5], ButtonPosList[i], moveTime);
			iTween.ScaleTo(ButtonList[(pos+i -1)%5], ButtonScaleList[i], moveTime);
			ButtonList[(pos+i -1)%5].transform.FindChild("Btn_NameChinease").GetComponent<UISprite>().color =BtnTextColorList[i];
			ButtonList[(pos+i -1)%5].GetComponent<UISprite>().spriteName = BtnBgSpriteNameList[i];
		}
	
	}
 
	/// <summary>
	/// Shows the strength figure and the card for the player at pos, then sets the card frame by
	/// base quality: 4 or more plays FX_TeamList_CardFireFrame tinted through a callback, lower
	/// destroys any frame effect by name.
	/// </summary>
	void SetRoleCardInfo(short pos)
	{
		RoleManager roleManager = RoleManager.getInstance();
		PlayerInfo playerInfo = roleManager.GetPlayerInfoByPos(pos);
		
		int strength = RoleManager.getInstance().GetPlayerStrength(playerInfo.PlayerID, playerInfo.PlayerLv, playerInfo.PlayerStar);
		m_RoleStrenth.text = strength.ToString();
		
		
		commonDataManager.SetCardInfoByModelId(m_RoleCard.transform, playerInfo.PlayerModelID, playerInfo.PlayerLv, playerInfo.PlayerStar);
 
        PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.PlayerModelID);
        if (playerInfoBase.quality >= 4)
        {
            // Runs on the created effect; picks the tint by quality (quality 5 uses
            // effectFrameColors[4]) and sets the particle start size to 2.
            CallbackModifyEffParam callback = delegate(Transform trans)
            {
                kuang = trans.FindChild("kuang").GetComponent<ParticleSystem>();
                kuang.startColor = effectFrameColors[playerInfoBase.quality - 1];
                kuang.startSize = 2;
             };
               
	          commonDataManager.PlayEffect(m_RoleCard.transform, "FX_TeamList_CardFireFrame", Vector3.zero, Vector3.one * 1.43f, 0, -1, false,string.Empty,false,callback);
            
			
        }
        else
        {
            // Removes a frame left from an earlier selection of higher quality.
            commonDataManager.DestroyEffectsByName("FX_TeamList_CardFireFrame");
        }
		 
	} 
}
