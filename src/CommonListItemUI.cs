/*
 * Fills one reusable list row with game data and wires its buttons. Every public Show method first
 * calls ShowBase, which records the panel's y position and hides Select_Btn and Normal_Btn.
 * ShowBase then turns buttons back on from the eBUTTON_TYPE bits in Custom_Pattern. The Show
 * method then switches on its own content group and writes labels, sprites and icons read from
 * singletons such as RoleManager, StandardDataScript and ChipMgr, with icons loading through
 * coroutines started on this component. ShowBase never switches a content group off, and the
 * public id and info fields keep the last data shown.
 */
using UnityEngine;

/// <summary>
/// The row root must carry UIButtonControl, UIToggle, UISprite, TweenAlpha and TweenScale wherever
/// the matching paths run, since ShowBase, ShowSubstitutePlayerPropAdd and ShowDragEffect fetch
/// these from this GameObject and use them without null checks.
/// </summary>
public class CommonListItemUI : MonoBehaviour
{
    public enum eLIST_TYPE		/// <summary>
                /// 道具类型，对应不同的列表
                /// </summary>
    {
        eLIST_COMMON = 0,
        eLIST_PLAYER,
        eLIST_GADGET,
        eLIST_CHIP,
        eLIST_FRIEND,
    };

    public enum eBUTTON_TYPE		/// <summary>
                    /// 按钮类型
                    /// </summary>
    {
        /// <summary>
        /// Single-bit flags. ShowBase tests each bit on its own with &amp;, so a combined value
        /// triggers every matching branch, in the order NORMAL, NONE, SELECT, DISABLE, ICON, SELF.
        /// </summary>
        eBTN_NONE = 0x0001,
        eBTN_DISABLE = 0x0002,
        eBTN_NORMAL = 0x0004,
        eBTN_SELECT = 0x0008,
        eBTN_ICON = 0x0010,
        eBTN_SELF = 0x0020,
        /// <summary>
        /// The names below are the flag sets that the list screens use, built from the flags above
        /// by what each screen handles: a row picked by tapping it (Self_Btn) is SELF, a row whose
        /// tap only counts while its toggle is on adds SELECT, a row with a text button is NORMAL.
        /// </summary>
        eBTN_TOGGLE = eBTN_SELECT | eBTN_SELF,         //多选（出售、分解列表）
        /// <summary>
        /// Same value as eBTN_TOGGLE and eBTN_SEL (0x0028), so ShowBase treats all three alike and
        /// no code reading the flags can tell them apart.
        /// </summary>
        eBTN_SINGLE = eBTN_SELECT | eBTN_SELF,         //单选（换人列表）
        eBTN_SEL = eBTN_SELECT | eBTN_SELF,            //选择（复活列表）
        /// <summary>
        /// 0x0021: the NONE bit hides Normal_Btn, while SELF still wires the row root and Self_Btn
        /// to the caller's UIRootControl.
        /// </summary>
        eBTN_HIDE = eBTN_NONE | eBTN_SELF,             //隐藏按钮，点整行选择（升级列表）
        eBTN_DESC = eBTN_SELF,                         //点整行穿戴（装备穿戴列表）
        /// <summary>
        /// 0x0024: Normal_Btn is shown with button_text, and both it and the row root are wired to
        /// the same UIRootControl.
        /// </summary>
        eBTN_EQUIPMENT = eBTN_NORMAL | eBTN_SELF,      //强化按钮，点整行选择（装备列表）
        eBTN_ENCOURAGE = eBTN_NORMAL,                  //鼓励按钮（好友列表）
        /// <summary>
        /// DISABLE alone shows Normal_Btn with button_text in black on the btn_disable sprite, with
        /// its UIRootControl cleared and UIButtonScale turned off.
        /// </summary>
        eBTN_ENCOURAGE_DEL = eBTN_DISABLE,             //已鼓励（好友列表）
        /// <summary>
        /// Same value as eBTN_DESC (0x0020).
        /// </summary>
        BUTTON_PlAYER_STRENTH = eBTN_SELF,             //点整行强化（进化选择列表）
    };

    /// <summary>
    /// Passed by value to every Show method. button_type and button_text drive ShowBase, while
    /// Info_Text and Info_Num are optional extras where null means leave the part out.
    /// </summary>
    public struct Custom_Pattern	//自定义界面组
    {
        public eBUTTON_TYPE button_type;
        public string button_text;
        public eLIST_TYPE list_type;	/// <summary>
                                        /// 备用
                                        /// </summary>
        public object Info_Text;
        /// <summary>
        /// ShowPlayer and ShowSubstitutePlayerPropAdd print its ToString in the Num label.
        /// ShowGadget only checks it for null, to choose the progress bar and level label.
        /// </summary>
        public object Info_Num;

    };

    /// <summary>
    /// ShowPlayer and ShowSubstitutePlayerPropAdd assign this even when the id is 0; in that case
    /// nothing else on the row is filled.
    /// </summary>
    public ulong playerID = 0;
    /// <summary>
    /// chipID, chipGuid, scrapType and compoundTargetID are written only by ShowChip, and only for
    /// an id above 0, so an id of 0 leaves the previous chip's values in place.
    /// </summary>
    public uint chipID = 0;
    public SCRAPTYPE scrapType = 0;
    public long chipGuid = 0;
    public uint compoundTargetID = 0;
    public bool isShowDragEffect = false;

    /// <summary>
    /// Set by ShowGadget before ShowBase runs.
    /// </summary>
    public EquipListInfo equipInfo = null;
    public FRIEND_BASE_INFO friendInfo = null;
    /// <summary>
    /// ShowEvent writes this as its last step, so during a ShowEvent call it still holds the event
    /// the row showed before; the FRIEND_ENCOURAGE_TREATED branch relies on that.
    /// </summary>
    public EVENT_INFO eventInfo = null;
    public BagListUI.MergedBagitem goodsInfo = null;

    //保存item的原始y坐标
    private float base_y = float.MinValue;
    // Normal_Btn sprite name as first seen, used to restore it on reused event rows.
    private string normalBtnSprite = null;
    /// <summary>
    /// Turns true on the first ShowDragEffect pass that finds base_y recorded, and nothing clears
    /// it. Only that pass re-reads base_y; later ShowBase calls still overwrite base_y directly.
    /// </summary>
    private bool reset_base_y = false;

    //显示一个球员
    public void ShowPlayer(ulong id,Custom_Pattern customPattern,UIRootControl uiRootControl = null,string numSprite = null)
    {
		// ShowBase must run first: it hides Normal_Btn and Select_Btn before the flags decide
		// which of them to show.
		ShowBase(customPattern,uiRootControl);
        
		// Only the Player group is switched on. Icon is written below but not re-enabled, so a row
		// whose Icon was hidden by ShowFriend, ShowEvent or ShowGoods keeps it hidden.
		transform.FindChild("Player").gameObject.SetActive(true);
        playerID = id;

		// With an id of 0 the Player group shows whatever text and sprites it already held.
		if(playerID > 0)
		{
            //选手信息赋值
			TeamPlayerInfo teamP = RoleManager.getInstance().GetTeamPlayerByID(playerID);
			// teamP is the team entry from RoleManager and teamBaseP the base record keyed by its
			// PlayerModelID; both are used without null checks.
			PlayerInfoBase teamBaseP = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamP.player.PlayerModelID);

            // Sp_Icon_BG lives under Icon, outside the Player group.
            UISprite named_bg = transform.FindChild("Icon/Sp_Icon_BG").GetComponent<UISprite>();
            UILabel namel = transform.FindChild("Player/Character/Lb_Name").GetComponent<UILabel>();

			//名字转色、底框颜色
			switch((PLAYERQUALITYCOLOR)teamBaseP.quality)
			{
			// Each quality picks a frame sprite in NAtlas and wraps the name in an NGUI
			// [rrggbb]...[-] colour tag.
			case PLAYERQUALITYCOLOR.card_Blue:
				AssetsManager.GetInstance().SetUIAtlas(named_bg,"NAtlas","pro_Win17",false);
				namel.text = "[2fccf0]" + teamBaseP.player_name + "[-]";
				break;
			case PLAYERQUALITYCOLOR.card_Gold:
				AssetsManager.GetInstance().SetUIAtlas(named_bg,"NAtlas","pro_Win19",false);
				namel.text = "[ffc119]" + teamBaseP.player_name + "[-]";
				break;
			case PLAYERQUALITYCOLOR.card_Green:
				AssetsManager.GetInstance().SetUIAtlas(named_bg,"NAtlas","pro_Win16",false);
				namel.text = "[98ea20]" + teamBaseP.player_name + "[-]";
				break;
			case PLAYERQUALITYCOLOR.card_Grey:
				AssetsManager.GetInstance().SetUIAtlas(named_bg,"NAtlas","pro_Win15",false);
				namel.text = "[ffffff]" + teamBaseP.player_name + "[-]";
				break;
			case PLAYERQUALITYCOLOR.card_Purple:
				AssetsManager.GetInstance().SetUIAtlas(named_bg,"NAtlas","pro_Win18",false);
				namel.text = "[d75fe6]" + teamBaseP.player_name + "[-]";
				break;
			case PLAYERQUALITYCOLOR.card_Red:
            case PLAYERQUALITYCOLOR.card_Polar:
                AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win21", false);
                namel.text = "[e12f0c]" + teamBaseP.player_name + "[-]";
				break;
            // An unlisted quality sets a frame but leaves Lb_Name's text as it was.
            default:
                AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win20", false);
                break;
			}

            //等级信息赋值
            transform.FindChild("Player/Character/Lb_Level").GetComponent<UILabel>().text = teamP.player.PlayerLv.ToString();

            // All eight Star_ objects are hidden first, so a reused row drops the stars of its
            // previous player. The loop below can turn back on only Star_0 to Star_6.
            for (int i = 0; i < 8; i++)
            {
                transform.FindChild("Player/Character/Sp_Level/Star_" + i).gameObject.SetActive(false);
            }

            // Qualities 0 to 2 show no stars. Otherwise star i is shown when i <= quality, drawn
            // full when i < PlayerStar, and drawn at 0.3 alpha otherwise. For example, quality 4
            // with PlayerStar 2 shows Star_0 to Star_4, with Star_0 and Star_1 full and the other
            // three dimmed.
            if (teamBaseP.quality > 2)
            {
                for (int i = 0; i < 7; i++)
                {
                    UISprite levelSp = transform.FindChild("Player/Character/Sp_Level/Star_" + i).GetComponent<UISprite>();
                    if (i <= teamBaseP.quality)
                    {
                        levelSp.gameObject.SetActive(true);
                    }
                    if (i < teamP.player.PlayerStar)
                    {
                        levelSp.alpha = 1.0f;
                    }
                    else
                    {
                        levelSp.alpha = 0.3f;
                    }
                }
            }

            //足额状态赋值
            if (customPattern.Info_Num != null)
            {
                // Information is switched on here and in the Lb_Text branch but never off in this
                // method. With both values null it keeps its previous state while Num and Lb_Text
                // are hidden.
                transform.FindChild("Player/Information").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Num").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Num/Lb_Num").GetComponent<UILabel>().text = "[ffc119]" + customPattern.Info_Num.ToString() + "[-]";
            }
            else
            {
                transform.FindChild("Player/Information/Num").gameObject.SetActive(false);
            }

            if (customPattern.Info_Text != null)
            {
                transform.FindChild("Player/Information").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Lb_Text").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Lb_Text").GetComponent<UILabel>().text = customPattern.Info_Text.ToString();
            }
            else
            {
                transform.FindChild("Player/Information/Lb_Text").gameObject.SetActive(false);
            }
			
			//赋值职责
			UISprite Sp_Position = transform.FindChild("Player/Position/Sp_Position").GetComponent<UISprite>();
			// Only five positions are mapped; any other value leaves Sp_Position's sprite as it
			// was.
			switch(teamBaseP.position)
			{
			case (int)Position.dianwei:
				AssetsManager.GetInstance().SetUIAtlas(Sp_Position,"NAtlas","pro_Pg2",false);
				break;
			case (int)Position.shaowei:
				AssetsManager.GetInstance().SetUIAtlas(Sp_Position,"NAtlas","pro_Sg2",false);
				break;
			case (int)Position.zhongfeng:
				AssetsManager.GetInstance().SetUIAtlas(Sp_Position,"NAtlas","pro_Sf2",false);
				break;
			case (int)Position.qianfeng:
				AssetsManager.GetInstance().SetUIAtlas(Sp_Position,"NAtlas","pro_Pf2",false);
				break;
			case (int)Position.queqian:
				AssetsManager.GetInstance().SetUIAtlas(Sp_Position,"NAtlas","pro_C2",false);
				break;
			}

			//赋值出阵状态


			if(teamP.bInTeam)
			{
				// bInTeam is tested before bSubstitutePlayer, so a player flagged as both gets tip
				// 14010.
				transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14010);
                transform.FindChild("Player/Main_Force").gameObject.SetActive(true);
                //翻译为越南语、泰语或英语时标题主角编组向左转动90度
                if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
                {
                    // For these three languages the label is turned -90 degrees about z and
                    // allowed to resize freely; no branch turns it back for other languages.
                    transform.FindChild("Player/Main_Force/Label").localRotation = Quaternion.Euler(new Vector3(0, 0, -90.0f));
                    transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                }

            }
            else if(teamP.bSubstitutePlayer)
			{
				transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2017);

                transform.FindChild("Player/Main_Force").gameObject.SetActive(true);
                if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
                {
                    transform.FindChild("Player/Main_Force/Label").localRotation = Quaternion.Euler(new Vector3(0, 0, -90.0f));
                    transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                }
            }
            else
            {
				transform.FindChild("Player/Main_Force").gameObject.SetActive(false);
			}
			
            // Replaces the Num sprite even when Num has just been hidden.
            if (numSprite != null)
            {
                transform.FindChild("Player/Information/Num").GetComponent<UISprite>().spriteName = numSprite;
            }

			//赋值头像
			UISprite actor = transform.FindChild("Icon/Sp_Icon").GetComponent<UISprite>();

			// The head image loads through a coroutine on this component, so Unity stops it if
			// this row's GameObject is deactivated or destroyed first. _SceneManager is looked up
			// by name on every call.
			StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(teamBaseP.head_img_id, actor));

			//锁定状态赋值
			transform.FindChild("Player/LockState").gameObject.SetActive(teamP.bLock);
		}
    }

    /// <summary>
    /// Builds the same layout from the same lookups as ShowPlayer, with three differences: the row
    /// root becomes the container of its own UIButtonControl, BG is widened to 837, and the
    /// GradeAndFactor block replaces the Info_Text line. ShowPlayer touches neither BG width nor
    /// GradeAndFactor, so a reused row keeps both.
    /// </summary>
    public void ShowSubstitutePlayerPropAdd(ulong id, Custom_Pattern customPattern, UIRootControl uiRootControl = null, string numSprite = null)
    {
        ShowBase(customPattern, uiRootControl);
        // This runs whatever the flags are; ShowBase makes the same call only when SELECT is set.
        transform.GetComponent<UIButtonControl>().SetContainerObj(this.gameObject);
        transform.FindChild("BG").GetComponent<UISprite>().width = 837;
        transform.FindChild("Player").gameObject.SetActive(true);
        playerID = id;

        if (playerID > 0)
        {
            //选手信息赋值
            TeamPlayerInfo teamP = RoleManager.getInstance().GetTeamPlayerByID(playerID);
            PlayerInfoBase teamBaseP = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamP.player.PlayerModelID);

            UISprite named_bg = transform.FindChild("Icon/Sp_Icon_BG").GetComponent<UISprite>();
            UILabel namel = transform.FindChild("Player/Character/Lb_Name").GetComponent<UILabel>();

            //名字转色、底框颜色
            switch ((PLAYERQUALITYCOLOR)teamBaseP.quality)
            {
                case PLAYERQUALITYCOLOR.card_Blue:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win17", false);
                    namel.text = "[2fccf0]" + teamBaseP.player_name + "[-]";
                    break;
                case PLAYERQUALITYCOLOR.card_Gold:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win19", false);
                    namel.text = "[ffc119]" + teamBaseP.player_name + "[-]";
                    break;
                case PLAYERQUALITYCOLOR.card_Green:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win16", false);
                    namel.text = "[98ea20]" + teamBaseP.player_name + "[-]";
                    break;
                case PLAYERQUALITYCOLOR.card_Grey:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win15", false);
                    namel.text = "[ffffff]" + teamBaseP.player_name + "[-]";
                    break;
                case PLAYERQUALITYCOLOR.card_Purple:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win18", false);
                    namel.text = "[d75fe6]" + teamBaseP.player_name + "[-]";
                    break;
                case PLAYERQUALITYCOLOR.card_Red:
                case PLAYERQUALITYCOLOR.card_Polar:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win21", false);
                    namel.text = "[e12f0c]" + teamBaseP.player_name + "[-]";
                    break;
                default:
                    AssetsManager.GetInstance().SetUIAtlas(named_bg, "NAtlas", "pro_Win20", false);
                    break;
            }

            //等级信息赋值
            transform.FindChild("Player/Character/Lb_Level").GetComponent<UILabel>().text = teamP.player.PlayerLv.ToString();

            for (int i = 0; i < 8; i++)
            {
                transform.FindChild("Player/Character/Sp_Level/Star_" + i).gameObject.SetActive(false);
            }

            // Same star rule as ShowPlayer: above quality 2, Star_0 up to Star_quality are shown
            // (at most Star_6), full below PlayerStar and dimmed from there on.
            if (teamBaseP.quality > 2)
            {
                for (int i = 0; i < 7; i++)
                {
                    UISprite levelSp = transform.FindChild("Player/Character/Sp_Level/Star_" + i).GetComponent<UISprite>();
                    if (i <= teamBaseP.quality)
                    {
                        levelSp.gameObject.SetActive(true);
                    }
                    if (i < teamP.player.PlayerStar)
                    {
                        levelSp.alpha = 1.0f;
                    }
                    else
                    {
                        levelSp.alpha = 0.3f;
                    }
                }
            }

            //足额状态赋值
            if (customPattern.Info_Num != null)
            {
                transform.FindChild("Player/Information").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Num").gameObject.SetActive(true);
                transform.FindChild("Player/Information/Num/Lb_Num").GetComponent<UILabel>().text = "[ffc119]" + customPattern.Info_Num.ToString() + "[-]";
            }
            else
            {
                transform.FindChild("Player/Information/Num").gameObject.SetActive(false);
            }

            // GradeAndFactor must exist under Player. The grade comes from the base record and the
            // factor from RoleManager for this team entry; each is wrapped in
            // UnityHelp.COLORString_DarkYellow and a closing [-] tag.
            Transform gradeAndFactorObj = transform.FindChild("Player/GradeAndFactor");
            gradeAndFactorObj.gameObject.SetActive(true);
            gradeAndFactorObj.FindChild("Label_Grade").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2349);
            gradeAndFactorObj.FindChild("Value_Grade").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + teamBaseP.grade + "[-]";

            gradeAndFactorObj.FindChild("Label_Factor").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2350);
            gradeAndFactorObj.FindChild("Value_Factor").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + RoleManager.getInstance().GetSubstitutePlayerPropAddFactorByPlayerId(teamP) + "[-]";

            //赋值职责
            UISprite Sp_Position = transform.FindChild("Player/Position/Sp_Position").GetComponent<UISprite>();
            switch (teamBaseP.position)
            {
                case (int)Position.dianwei:
                    AssetsManager.GetInstance().SetUIAtlas(Sp_Position, "NAtlas", "pro_Pg2", false);
                    break;
                case (int)Position.shaowei:
                    AssetsManager.GetInstance().SetUIAtlas(Sp_Position, "NAtlas", "pro_Sg2", false);
                    break;
                case (int)Position.zhongfeng:
                    AssetsManager.GetInstance().SetUIAtlas(Sp_Position, "NAtlas", "pro_Sf2", false);
                    break;
                case (int)Position.qianfeng:
                    AssetsManager.GetInstance().SetUIAtlas(Sp_Position, "NAtlas", "pro_Pf2", false);
                    break;
                case (int)Position.queqian:
                    AssetsManager.GetInstance().SetUIAtlas(Sp_Position, "NAtlas", "pro_C2", false);
                    break;
            }

            // As in ShowPlayer, the in-team tip wins over the substitute tip.
            if (teamP.bInTeam)
            {
                transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14010);
                transform.FindChild("Player/Main_Force").gameObject.SetActive(true);

                if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
                {
                    transform.FindChild("Player/Main_Force/Label").localRotation = Quaternion.Euler(new Vector3(0, 0, -90.0f));
                    transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                }

            }
            else if (teamP.bSubstitutePlayer)
            {
                transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2017);
                transform.FindChild("Player/Main_Force").gameObject.SetActive(true);

                if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
                {
                    transform.FindChild("Player/Main_Force/Label").localRotation = Quaternion.Euler(new Vector3(0, 0, -90.0f));
                    transform.FindChild("Player/Main_Force/Label").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                }

            }
            else
            {
                transform.FindChild("Player/Main_Force").gameObject.SetActive(false);
            }

            // As in ShowPlayer, replaces Num's sprite even when Num was hidden.
            if (numSprite != null)
            {
                transform.FindChild("Player/Information/Num").GetComponent<UISprite>().spriteName = numSprite;
            }

            //赋值头像
            UISprite actor = transform.FindChild("Icon/Sp_Icon").GetComponent<UISprite>();

            // Same asynchronous head image load as ShowPlayer, tied to this component's lifetime.
            StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(teamBaseP.head_img_id, actor));

            //锁定状态赋值
            transform.FindChild("Player/LockState").gameObject.SetActive(teamP.bLock);
        }
    }

    //显示芯片
    public void ShowChip(uint id,SCRAPTYPE type,Custom_Pattern customPattern,UIRootControl uiRootControl = null)
    {
		// ShowBase runs even when id is 0, which leaves only the button setup and an active Chip
		// group.
		ShowBase(customPattern,uiRootControl);

        transform.FindChild("Chip").gameObject.SetActive(true);
        if (id > 0)
        {
			// The fragment record is looked up by scrap type and id, and the item record by id
			// alone; neither is null-checked.
			CHIP_INFO chipInfo = ChipMgr.GetInstance().GetScrapBaseInfo(type,(int)id);
			Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(id);

            chipID = id;
			chipGuid = chipInfo.iScrapGuid;
			scrapType = type;
			compoundTargetID = chipInfo.compound_target_id;

            //信息赋值
            UISprite Sp_Icon_bg = transform.FindChild("Icon/Sp_Icon_BG").GetComponent<UISprite>();
            // The sprite name counts down as quality rises: item_quality 3 gives "LvBg04", and 5
            // gives "LvBg02".
            Sp_Icon_bg.spriteName = "LvBg0" + (7 - itemInfo.item_quality);
            Sp_Icon_bg.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            UILabel Lb_Name = transform.FindChild("Chip/Lb_Name").GetComponent<UILabel>();
			Lb_Name.text = PublicFunction.GetInstance().GetColorNameByQuality(itemInfo.item_name, itemInfo.item_quality);

            UISprite Sp_Icon = transform.FindChild("Icon/Sp_Icon").GetComponent<UISprite>();
			StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(itemInfo.icon_id, Sp_Icon));
            // SetHeadIconBg writes to the same Sp_Icon_BG after the two lines above, so where both
            // set the same property, this call's value stands.
            PublicFunction.SetHeadIconBg(transform.Find("Icon/Sp_Icon_BG"), (EPLAYERQUALITY)itemInfo.item_quality);

			// The label prints the current count inside a colour tag, followed by "/" and the
			// target, for example 12/30.
			int currentNum = chipInfo.iScrapNum;
			int targetNum = chipInfo.consume_fragment;

			transform.FindChild("Chip/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14034);
			transform.FindChild("Chip/Lb_Progress").GetComponent<UILabel>().text = "[ffc119]" + currentNum + "[-]" + "/" + targetNum;
			// Float division of current by needed: 12 of 30 fills 0.4. A consume_fragment of 0
			// gives float infinity, or NaN when the count is also 0, rather than an exception.
			transform.FindChild("Chip/Pb_Progress").GetComponent<UIProgressBar>().value = (float)currentNum / chipInfo.consume_fragment;
        }
    }

    //显示装备
    public void ShowGadget(EquipListInfo info,Custom_Pattern customPattern,UIRootControl uiRootControl = null)
    {
		// equipInfo is stored before ShowBase, so it is already current when the row is wired.
		equipInfo = info;
		
		ShowBase(customPattern,uiRootControl);

		// The frame name is built from quality: equip_quility 3 gives "bg_equip_3" in
		// ItemIcon01Atlas.
		AssetsManager.GetInstance().SetUIAtlas(transform.Find("Icon/Sp_Icon_BG").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + equipInfo.equip_quility, true);

        transform.FindChild("Gadget").gameObject.SetActive(true);
        transform.FindChild("Gadget/Second_Info/Level/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14023);

		// Info_Text takes precedence: when it is set, the price line shows and the progress bar
		// branch is skipped, even if Info_Num is set too. Lb_Price and Pb_Progress are switched on
		// here but never off, so a reused row can keep both.
		if(customPattern.Info_Text != null)
		{
            GameObject priceObj = transform.FindChild("Gadget/Second_Info/Lb_Price").gameObject;
            priceObj.SetActive(true);
			// Both sides are object, so this compares references. A caller must pass string.Empty
			// itself to get the sale-price tip followed by equip_sale_price; any other string is
			// printed as given.
			if(customPattern.Info_Text == (System.Object)string.Empty)
			{
				priceObj.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14022) + "  " + info.equip_sale_price;
			}
			else
			{
				priceObj.GetComponent<UILabel>().text = customPattern.Info_Text.ToString();
			}
		}
		else if(customPattern.Info_Num != null)
		{
            GameObject progressObj = transform.FindChild("Gadget/Second_Info/Pb_Progress").gameObject;
            progressObj.SetActive(true);
            
            uint teamLv = RoleManager.getInstance().GetGroupLv();
			// The cap comes from the team level table row for the current group level.
			ushort maxLv = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)teamLv).equip_lv_toplimit;
	
            // Strengthening level over the cap as a float: level 15 with a cap of 60 fills 0.25. A
            // cap of 0 gives infinity or NaN rather than an exception.
            progressObj.GetComponent<UIProgressBar>().value = (float)info.equip_inten_Lv / maxLv;	
		}
		
        // This check is separate from the branch above, so the level number is written whenever
        // Info_Num is set, including when the price line won.
        if (customPattern.Info_Num != null)
        {
            transform.FindChild("Gadget/Second_Info/Level/Lb_Level").GetComponent<UILabel>().text = info.equip_inten_Lv.ToString();
        }
		// The fallback is a single space, so an unlisted quality shows a blank name instead of
		// keeping the previous one.
		string itemName = " ";
		switch((EPLAYERQUALITY)info.equip_quility)
		{
		case EPLAYERQUALITY.eplayerquality_gray :
			itemName = "[ffffff]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_green :
			itemName = "[2bc92c]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_blue :
			itemName = "[657dff]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_purple :
			itemName = "[d75aff]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_gold :
			itemName = "[ffb500]" + info.equip_name + "[-]";
			break;
        case EPLAYERQUALITY.eplayerquality_red:
            itemName = "[fe0000]" + info.equip_name + "[-]";
                break;
		default :
			break;
		}	
			
        transform.FindChild("Gadget/Main_Info/Lb_Name").GetComponent<UILabel>().text = itemName;
        transform.FindChild("Gadget/Main_Info/Lb_Use").GetComponent<UILabel>().text = info.equip_desc;
			
		// Any positive equip_eposition shows Main_Force with tip 14103; 0 or below hides it.
		if(info.equip_eposition > 0)
		{
	        transform.FindChild("Gadget/Main_Force/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14103);
		    transform.FindChild("Gadget/Main_Force").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Gadget/Main_Force").gameObject.SetActive(false);
		}
		
        UISprite Sp_Icon = transform.FindChild("Icon/Sp_Icon").GetComponent<UISprite>();
		StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(info.equip_icon, Sp_Icon));

        // The suit effect is created once, then only toggled on later calls; it is found again by
        // the child name FX_SmallStar under Icon. The equipment table is queried a second time in
        // the else-if below.
        if (StandardDataScript.GetInstance().GetEquipInfoByID(info.equip_ItemID).suit_id > 0)
        {
            if (transform.FindChild("Icon/FX_SmallStar") == null)
            {
                GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(
                  transform.FindChild("Icon"),
                  "FX_SmallStar",
                  new Vector3(0, 0, 00),
                  new Vector3(100, 100, 1),
                  0,  // 删除显示特效时间
                  -1,   //动画播放时间
                  true,   //是否堆栈式播放
                  "FX_SmallStar",//播放动画名字
                  true, //是否删除以后重新加载
                  null,  //控制循环播放参数
                  null,   //按顺序实例化的结点名
                  -1 //需要保留子结点的个数
                );
            }
            else
            {
                transform.FindChild("Icon/FX_SmallStar").gameObject.SetActive(true);
            }
            
        }
        else if(StandardDataScript.GetInstance().GetEquipInfoByID(info.equip_ItemID).suit_id == 0 && transform.FindChild("Icon/FX_SmallStar") != null)
        {
            // Only a suit_id of exactly 0 hides an existing effect. It is deactivated, not
            // destroyed, so the branch above can turn it back on.
            transform.FindChild("Icon/FX_SmallStar").gameObject.SetActive(false);
        }

    }

    //显示好友
    public void ShowFriend(FRIEND_BASE_INFO info,Custom_Pattern customPattern,UIRootControl uiRootControl = null, int rewardValue = 0)
    {
		// friendInfo is stored before ShowBase runs.
		friendInfo = info;
		
		ShowBase(customPattern,uiRootControl);

        // Friend rows hide the shared Icon block, because the Friend group carries its own name,
        // state, level and power labels.
        transform.FindChild("Icon").gameObject.SetActive(false);
        transform.FindChild("Friend").gameObject.SetActive(true);
        transform.FindChild("Friend/Main_Info/Lb_Name").GetComponent<UILabel>().text = info.Name;
        // The login state text comes from FriendManager, worked out from Time_Interval.
        transform.FindChild("Friend/Main_Info/Lb_State").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14035) + ": " + FriendManager.GetInstance().GetPlayerLoginState(info.Time_Interval);
        transform.FindChild("Friend/Main_Info/Level/Lb_Level").GetComponent<UILabel>().text = info.Level.ToString();
        transform.FindChild("Friend/Second_Info/Lb_Power").GetComponent<UILabel>().text = info.CombatPower.ToString();
        transform.FindChild("Friend/Second_Info/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15001);

        // Only a positive reward plays the floating reward text. At 0 or below, Lb_AddReward keeps
        // whatever state it had.
        if (rewardValue > 0)
        {
            Transform addRewardLabel = transform.FindChild("Friend/Main_Info/Lb_AddReward");
            addRewardLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14080) + " + " + rewardValue;
            addRewardLabel.gameObject.SetActive(true);
            // Both tweens are rewound and re-enabled, so the animation replays from its start on
            // every call, even after it has finished.
            addRewardLabel.GetComponent<TweenColor>().ResetToBeginning();
            addRewardLabel.GetComponent<TweenPosition>().ResetToBeginning();
            addRewardLabel.GetComponent<TweenColor>().enabled = true;
            addRewardLabel.GetComponent<TweenPosition>().enabled = true;
        }
    }

    //显示事件
    public void ShowEvent(EVENT_INFO info,Custom_Pattern customPattern,UIRootControl uiRootControl = null,bool isClicked = false)
    {
		// Normal_Btn's sprite name is captured on the first call, before any state below can swap
		// it to btn_disable. It is then restored on every call, together with UIButtonScale,
		// because the greyed states leave the button changed. This runs before ShowBase so that a
		// DISABLE flag can still override it.
		UISprite normalBtnSp = transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>();
		if (normalBtnSprite == null)
		{
			normalBtnSprite = normalBtnSp.spriteName;
		}
		normalBtnSp.spriteName = normalBtnSprite;
		transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = true;
		ShowBase(customPattern,uiRootControl);
		
        // Text colours and the result sprite go back to their defaults first; the greyed states
        // below change them again.
        transform.FindChild("Icon").gameObject.SetActive(false);
        transform.FindChild("Event").gameObject.SetActive(true);
        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.black;
        transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.white;
        transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.white;
        transform.FindChild("Event/MainInfo/Sp_Result").gameObject.SetActive(false);

        transform.FindChild("Event/MainInfo/Title/Lb_Title").GetComponent<UILabel>().text = info.eventTitle;
        transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().text = info.senderName;
        transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().text = "[ffc119]" + info.eventDate + "[-]";
        // UNTREATED states and FRIEND_ENCOURAGE_FEEDBACK only set the button text (FEEDBACK may
        // also play the reward text). ACCEPTED, DECLINED and TREATED states grey the button text,
        // swap in btn_disable, clear Normal_Btn's UIRootControl and stop its UIButtonScale; all of
        // them except FRIEND_APPLY_ACCEPTED also grey the content and date. A reused button is
        // rewired only if a later call passes NORMAL to ShowBase.
        switch(info.eventState)
        {
            case EVENT_STATE.FRIEND_APPLY_UNTREATED:
                transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14074);
                break;
            case EVENT_STATE.FRIEND_APPLY_ACCEPTED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14075);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                break;
            case EVENT_STATE.FRIEND_APPLY_DECLINED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14076);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;
                break;
            case EVENT_STATE.FRIEND_REQUEST_UNTREATED:
                transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11000);
                break;
            case EVENT_STATE.FRIEND_REQUEST_TREATED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14077);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_UNTREATED:
                transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14078);
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_FEEDBACK:
                transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14079);
                // Only a call with isClicked set animates the reward text, and the text is shown
                // only when rewardValue is above 0.
                if (isClicked)
                {
                    Transform addRewardLabel = transform.FindChild("Event/MainInfo/Lb_AddReward");
                    addRewardLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14081) + " + " + info.rewardValue;
                    addRewardLabel.gameObject.SetActive(info.rewardValue > 0);
                    addRewardLabel.GetComponent<TweenColor>().ResetToBeginning();
                    addRewardLabel.GetComponent<TweenPosition>().ResetToBeginning();
                    addRewardLabel.GetComponent<TweenColor>().enabled = true;
                    addRewardLabel.GetComponent<TweenPosition>().enabled = true;
                }

                break;
			case EVENT_STATE.FRIEND_ENCOURAGE_TREATED:

                Transform addRewardLabel2 = transform.FindChild("Event/MainInfo/Lb_AddReward");

                if (isClicked)	
                {		
                    // eventInfo still holds the row's previous event, so tip 14080 is chosen when
                    // the row moves from FEEDBACK to TREATED and 14081 otherwise. A clicked call
                    // therefore needs an earlier ShowEvent on this row, since eventInfo starts out
                    // null.
                    if (eventInfo.eventState == EVENT_STATE.FRIEND_ENCOURAGE_FEEDBACK)		
                    {		
                        addRewardLabel2.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14080) + " + " + info.rewardValue;		
                    }		
                    else		
                    {		
                        addRewardLabel2.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14081) + " + " + info.rewardValue;		
                    }		
                    addRewardLabel2.gameObject.SetActive(info.rewardValue > 0);		
                    addRewardLabel2.GetComponent<TweenColor>().ResetToBeginning();		
                    addRewardLabel2.GetComponent<TweenPosition>().ResetToBeginning();		
                    addRewardLabel2.GetComponent<TweenColor>().enabled = true;		
                    addRewardLabel2.GetComponent<TweenPosition>().enabled = true;
                }
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14082);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;
                break;
			case EVENT_STATE.FRIEND_CHALLENGE_UNTREATED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14074);
                break;
			case EVENT_STATE.FRIEND_CHALLENGE_TREATED:
                // The view record is read on every call, clicked or not, because the result icon
                // below needs challengeRes.
                EVENT_VIEW_INFO friendChallengeInfo = EventManager.GetInstance().GetEventViewInfoById(info.eventId);

                if (isClicked)
                { 
                    string resultStr;
                    // challengeRes 0 selects tip 2109 and the winicon sprite below; any other
                    // value selects tip 2108 and loseicon. Both tips are format strings filled
                    // with senderName.
                    if (friendChallengeInfo.challengeRes == 0)
                    {
                        resultStr = string.Format(UnityHelp.GetTipsStringById(2109), info.senderName);
                    }
                    else
                    {
                        resultStr = string.Format(UnityHelp.GetTipsStringById(2108), info.senderName);
                    }

                    // The note goes to the EventListUI object found under the NGUI root of this
                    // row, not to the uiRootControl passed in.
                    UnityHelp.ShowNoteUIByMsg(NGUITools.GetRoot(gameObject).transform.FindChild("EventListUI").GetComponent<UIRootControl>(), resultStr, null, 2.0f, true, true);

                }
                transform.FindChild("Event/MainInfo/Sp_Result").gameObject.SetActive(true);
                transform.FindChild("Event/MainInfo/Sp_Result").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
                if ((friendChallengeInfo.challengeRes == 0))
                {
                    transform.FindChild("Event/MainInfo/Sp_Result").GetComponent<UISprite>().spriteName = "winicon";
                }
                else
                {
                    transform.FindChild("Event/MainInfo/Sp_Result").GetComponent<UISprite>().spriteName = "loseicon";
                }

			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14106);
			    transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
			    transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;

                break;
			case EVENT_STATE.FRIEND_MESSAGE_UNTREATED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14083);
                break;
			case EVENT_STATE.FRIEND_MESSAGE_TREATED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14077);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;
                break;
			case EVENT_STATE.SYSYTEM_REWARD_UNTREATED:
			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14083);
                break;
			case EVENT_STATE.SYSYTEM_REWARD_ACCEPTED:
 			    transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14077);
		        transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.gray;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
                transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
                transform.FindChild("Event/MainInfo/Lb_Content").GetComponent<UILabel>().color = Color.gray;
                transform.FindChild("Event/Lb_Date").GetComponent<UILabel>().color = Color.gray;
                break;
        }
		
		// Stored only after the switch, so the FRIEND_ENCOURAGE_TREATED branch could compare
		// against the previous state.
		eventInfo = info;
    }
	
	//显示物品
    public void ShowGoods(BagListUI.MergedBagitem info,Custom_Pattern customPattern,UIRootControl uiRootControl = null)
    {
		// goodsInfo is stored before ShowBase. Goods rows hide Icon and draw their icon and frame
		// inside Goods/ItemGoodsUI instead.
		goodsInfo = info;
		ShowBase(customPattern,uiRootControl);
        transform.FindChild("Icon").gameObject.SetActive(false);
        transform.FindChild("Goods").gameObject.SetActive(true);

        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.itemID);
		
		transform.FindChild("Goods/Lb_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(itemBaseInfo.item_name,itemBaseInfo.item_quality);
		transform.FindChild("Goods/ItemGoodsUI/Lb_Num").GetComponent<UILabel>().text = info.num.ToString();
        transform.FindChild("Goods/Descript/Lb_Descript").GetComponent<UILabel>().text = itemBaseInfo.item_describe;

        // The frame sprite is "bg_goods_" followed by the quality, for example "bg_goods_2" for
        // quality 2.
        AssetsManager.GetInstance().SetUIAtlas(transform.Find("Goods/ItemGoodsUI/Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + itemBaseInfo.item_quality, true);

        UISprite icon = transform.FindChild("Goods/ItemGoodsUI/Sp_Item").GetComponent<UISprite>();
		// Loads the goods icon through a coroutine on this component, like the other Show methods.
		StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(itemBaseInfo.icon_id, icon));
    }

    /// <summary>
    /// Resets only some button parts. The row root's UIRootControl, its UIToggle, the Icon collider
    /// and Normal_Btn's sprite, scale and label colour keep whatever an earlier call set, unless a
    /// flag below sets them again.
    /// </summary>
    private void ShowBase(Custom_Pattern customPattern,UIRootControl uiRootControl = null)
    {
        // The grandparent carries the UIPanel that ShowDragEffect measures. Recording its y here,
        // above float.MinValue, is what lets ShowDragEffect act.
        base_y = transform.parent.parent.localPosition.y; 	
		transform.FindChild("Button/Select_Btn").gameObject.SetActive(false);
		transform.FindChild("Button/Normal_Btn").gameObject.SetActive(false);
		// Self_Btn is unwired on every call and rewired only by the SELF flag.
		transform.FindChild("Button/Self_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
		
		// The order of the checks matters. NONE comes after NORMAL, so it hides a button NORMAL
		// just showed, and DISABLE comes after NONE, so it shows the button again. For example,
		// eBTN_HIDE (NONE|SELF) ends with Normal_Btn hidden and only the row and Self_Btn wired.
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_NORMAL) != 0)
		{
			transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = uiRootControl;
            transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().SetContainerObj(this.gameObject);
			transform.FindChild("Button/Normal_Btn").gameObject.SetActive(true);
			transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = customPattern.button_text;
		}
		
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_NONE) != 0)
		{
			transform.FindChild("Button/Normal_Btn").gameObject.SetActive(false);
		}
		
		// SELECT makes the row root the container of its own UIButtonControl and enables its
		// UIToggle; only the SELF bit below sets the root's UIRootControl.
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_SELECT) != 0)
		{
            GetComponent<UIButtonControl>().SetContainerObj(this.gameObject);
			transform.FindChild("Button/Select_Btn").gameObject.SetActive(true);
			transform.GetComponent<UIToggle>().enabled = true;
		}
		
		// DISABLE reuses button_text but sets its own sprite and black label and clears the
		// UIRootControl, so when NORMAL is also set, NORMAL's wiring of Normal_Btn is undone.
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_DISABLE) != 0)
		{
			transform.FindChild("Button/Normal_Btn").gameObject.SetActive(true);
			transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().color = Color.black;
			transform.FindChild("Button/Normal_Btn/Lb_Text").GetComponent<UILabel>().text = customPattern.button_text;
	        transform.FindChild("Button/Normal_Btn").GetComponent<UISprite>().spriteName = "btn_disable";
            transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().uiRootControl = null;
	        transform.FindChild("Button/Normal_Btn").GetComponent<UIButtonScale>().enabled = false;
		}
		
		// ICON enables the Icon collider and wires Icon to the caller; this is the only branch
		// here that touches Icon.
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_ICON) != 0)
		{
			transform.FindChild("Icon").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("Icon").GetComponent<UIButtonControl>().uiRootControl = uiRootControl;
            transform.FindChild("Icon").GetComponent<UIButtonControl>().SetContainerObj(this.gameObject);
		}
	
		// SELF wires both the row root and Self_Btn to the caller's UIRootControl.
		if((customPattern.button_type & eBUTTON_TYPE.eBTN_SELF) != 0)
		{
            transform.GetComponent<UIButtonControl>().uiRootControl = uiRootControl;
			transform.FindChild("Button/Self_Btn").GetComponent<UIButtonControl>().uiRootControl = uiRootControl;
		}
    }
	
    //需要特效UI使用该方法
	private void ShowDragEffect()
	{
        // Does nothing until ShowBase has stored a y; float.MinValue marks that none is stored
        // yet.
        if (base_y > float.MinValue)
		{
            // The first pass re-reads base_y, so the offset below starts at 0 from this pass.
            // Later passes use the y from the most recent ShowBase or first pass.
            if (!reset_base_y)
            {
                base_y = transform.parent.parent.localPosition.y;
                reset_base_y = true;
            }

            // offset_y is how far the panel has moved since base_y; dividing by the parent's x
            // scale puts it in the parent's local units. For example, base_y 0, panel at 100,
            // parent scale 1 and a row at local y -200 give item_y -100.
            float offset_y = transform.parent.parent.localPosition.y - base_y;
            float item_y = transform.localPosition.y + offset_y * (1.0f / transform.parent.localScale.x);

            Vector2 panel_size = transform.parent.parent.GetComponent<UIPanel>().GetViewSize();

            // The row counts as in view from 80 down to 20 below the panel's view height. With a
            // view height of 500 that range is -520 to 80, so the item_y of -100 above is in view.
            if (item_y <= 80 && item_y >= -panel_size.y - 20)
            {
                // The exact float comparison works because the else branch assigns exactly 0.5. A
                // row already at full alpha is left alone instead of replaying the 0.7 second
                // fade-in.
                if (GetComponent<UISprite>().alpha == 0.5f)
		        {
                    TweenAlpha tween_a = gameObject.GetComponent<TweenAlpha>();
                    tween_a.from = 0.5f;
                    tween_a.to = 1.0f;
                    tween_a.duration = 0.7f;
                    tween_a.enabled = true;
                    tween_a.ResetToBeginning();
                    tween_a.PlayForward();
		        }
                // Scale is tested on x only, which matches the 0.5 set below; the tween restarts
                // from half to full size over 0.7 seconds.
                if (transform.localScale.x == 0.5f)
                {
                    TweenScale tween_s = gameObject.GetComponent<TweenScale>();
                    tween_s.from = new Vector3(0.5f, 0.5f, 1.0f);
                    tween_s.to = new Vector3(1.0f, 1.0f, 1.0f);
                    tween_s.duration = 0.7f;
                    tween_s.enabled = true;
                    tween_s.ResetToBeginning();
                    tween_s.PlayForward();
                }
                
            }
            else
            {
                // A row out of view snaps to half alpha and half scale at once, with no tween; the
                // checks above detect that state when the row comes back.
                GetComponent<UISprite>().alpha = 0.5f;
                transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
            }
		}	
	}
}
