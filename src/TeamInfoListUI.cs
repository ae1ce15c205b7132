/*
 * Runs a team screen with two panels: five main-player cards, each with a change button, and a
 * bench of substitute boxes with a relationship bar. Show calls Init to look up the child
 * transforms and wire the drag handlers, then either animates the main panel in or opens straight
 * onto the substitute panel. The swap button flips curUIType between 1 and 2, slides one panel out
 * and slides the other in. iTween drives card and button UIAnchor offsets by calling per-slot
 * update methods found by name. The relationship position and the substitute-change result live on
 * RoleManager; FixedUpdate polls the result, and Hide unsubscribes and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ButtonClick overrides the base class hook and receives the clicked object's name, which picks
/// the action.
/// </summary>
public class TeamInfoListUI : UIRootControl
{
	#region Common Data & Variables

    /// <summary>
    /// Found on the "_SceneManager" object in Init; used to open other screens, play and destroy
    /// effects, and close the block layer.
    /// </summary>
    DataManager commonDataManager;
    /// <summary>
    /// Cached RoleManager singleton. It stays null until Init runs, which is why FixedUpdate checks
    /// it before use.
    /// </summary>
    RoleManager _roleMa;

    /// <summary>
    /// 1 means the main player panel is shown and 2 means the substitute panel; Show sets it from
    /// its parameter and the swap button flips it.
    /// </summary>
    private int curUIType; //»¬¶¯µ×²¿TabSize4¸öÑ¡Ïî˳£ø£,1=ÏÔÊ¾Ö÷³¡ÇòÔ±UI£¬2=ÏÔÊ¾±ýÇòÔ±UI
	#endregion

    #region Function UI

	#region 摄泵牧悼黄(Main Player UI)
	/// <summary>
	/// Label on the swap button; its text switches between tip 2017 (main panel shown) and tip
	/// 14010 (substitute panel shown).
	/// </summary>
	Transform label_btnSwapMainSubstitute;
	/// <summary>
	/// Set by Show when it opens directly on the substitute panel, so the main cards never played
	/// their entry tween; ShowMainPlayerUI then waits 0.15s before sliding them in.
	/// UndoUITweenAnimation clears it.
	/// </summary>
	bool bUndoMainPlayerUIAnimation;
	Transform mainPlayerUI;
	/// <summary>
	/// Both arrays hold five slots in the order PG, SG, SF, PF, C; this index matches every
	/// per-slot float array and the digit suffix of the update methods.
	/// </summary>
	Transform[] cardTrans;
	Transform[] btnTrans;
	
	/// <summary>
	/// Card anchor X offsets for the entry tween, where value 1 maps to the start array and value 0
	/// to the end array; the arrays are symmetric around slot 2.
	/// </summary>
	float[] cardStartXArray = new float[]{-0.45f,-0.25f,0,0.25f,0.45f};
	float[] cardEndXArray = new float[]{-0.4f,-0.2f,0,0.2f,0.4f};
	
	/// <summary>
	/// Outer cards start and end higher than the centre card, so the row forms a shallow arc.
	/// </summary>
	float[] cardStartYArray = new float[]{0.15f,0.11f,0.07f,0.11f,0.15f};
	float[] cardEndYArray = new float[]{0.08f,0.04f,0,0.04f,0.08f};
		
	/// <summary>
	/// Outer cards 0 and 4 start first and the centre card starts last at 0.3s, so the cards arrive
	/// from the outside in.
	/// </summary>
	float[] cardTweenDelayArray = new float[]{0f,0.15f,0.3f,0.15f,0f};
	
	/// <summary>
	/// Start and end X are equal, so the buttons move only vertically.
	/// </summary>
	float[] btnStartXArray = new float[]{-0.4f,-0.2f,0,0.2f,0.4f};//¸Ä£¿
	float[] btnEndXArray = new float[]{-0.4f,-0.2f,0,0.2f,0.4f};//¸Ä£¿
	
	float[] btnStartYArray = new float[]{-0.24f,-0.28f,-0.32f, -0.28f,-0.24f};//¸Ä£¿
	float[] btnEndYArray = new float[]{-0.19f,-0.23f,-0.27f,-0.23f,-0.19f};//¸Ä£¿
	
	/// <summary>
	/// Every button waits 0.5s, by which point every card tween has ended (the longest is 0.3s
	/// delay plus 0.2s time).
	/// </summary>
	float[] btnTweenDelayArray = new float[]{0.5f,0.5f,0.5f,0.5f,0.5f};//¸Ä£¿
	
	#endregion
	
	#region 备攫球员悼黄(Sub Player UI)
	/// <summary>
	/// Bench size for the highest team level, read from the last level-up entry; it sets how many
	/// box transforms are looked up.
	/// </summary>
	int substituteTotalNum;
    Transform sustitutePlayerUI;
	Transform[] substitutePlayerBoxs;
	//»¬¶¯¶¯»­Ïà¹Ø
    private Vector2 moveVector;
	/// <summary>
	/// Passed to OpenFunctionUI when a filled bench box opens PlayerDetailInfoUI.
	/// </summary>
	delegate void CallbackShowUI(Transform obj);
	#endregion
	
	/// <summary>
	/// Y offsets that park the cards and buttons near the top of the anchor range while the
	/// substitute panel is shown; value 1 in the second set of update methods maps to these.
	/// </summary>
	float[] cardHideYArray = new float[]{0.95f,0.91f,0.87f,0.91f,0.95f};
	float[] btnHideYArray = new float[]{0.68f,0.64f,0.6f,0.64f,0.68f};

    #endregion

    #region Control Methods
    /// <summary>
    /// Empty constructor; all setup happens in Init.
    /// </summary>
    public TeamInfoListUI()
    {
    }

    /// <summary>
    /// Must run before any other method here, since they all use the transforms and managers it
    /// fills in; Show calls it on every open.
    /// </summary>
    public void Init()
    {
        #region Init Data
        
        //Common
        commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager> ();
        _roleMa = RoleManager.getInstance();

		#endregion

		#region Init UI Var
		// Title and strength caption come from tip IDs 15000 and 15001.
		Transform strengthUI = transform.FindChild("Sp_Title/Sp_Strength");
		transform.FindChild("Sp_Title/Sp_Title_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15000);
		strengthUI.FindChild("Label_Name").GetComponent<UILabel>().text =  UnityHelp.GetTipsStringById(15001);
		
		#region 摄泵(Main Player)
        mainPlayerUI = transform.FindChild("RoleCardList");
		
		// Card order here fixes the slot index used by the offset arrays and the update methods.
		cardTrans = new Transform[5];
		cardTrans[0] = mainPlayerUI.FindChild("RoleCard_PG");
		cardTrans[1] = mainPlayerUI.FindChild("RoleCard_SG");
		cardTrans[2] = mainPlayerUI.FindChild("RoleCard_SF");
		cardTrans[3] = mainPlayerUI.FindChild("RoleCard_PF");
		cardTrans[4] = mainPlayerUI.FindChild("RoleCard_C");
		

		
		// Change buttons use the same slot order as the cards.
		btnTrans = new Transform[5];
		btnTrans[0] = mainPlayerUI.FindChild("Sp_ChangePG");
		btnTrans[1] = mainPlayerUI.FindChild("Sp_ChangeSG");
		btnTrans[2] = mainPlayerUI.FindChild("Sp_ChangeSF");
		btnTrans[3] = mainPlayerUI.FindChild("Sp_ChangePF");
		btnTrans[4] = mainPlayerUI.FindChild("Sp_ChangeC");
		
		#endregion

		#region 备攫球员(Sub Player)
		sustitutePlayerUI = transform.FindChild ("SubstituteCardList");
		
		// Uses the last level-up entry as the largest bench size; an empty list would make the
		// index -1 and throw.
		List<TeamLevelUpInfo> teamLvUpList = StandardDataScript.GetInstance().GetTeamLvUpList();
		substituteTotalNum = teamLvUpList[teamLvUpList.Count - 1].substitute_num;
		substitutePlayerBoxs = new Transform[substituteTotalNum];
		Transform gridTrans = sustitutePlayerUI.FindChild ("Bg_Chair/Grid");
		for(int i=0;i<substituteTotalNum;i++)
		{
			// Box names are 1-based, so slot i maps to "SubstitutePlayerBox_" followed by i+1.
			substitutePlayerBoxs[i] = gridTrans.FindChild ("SubstitutePlayerBox_" + (i+1));
		}
		
		#region ß÷ó¥ØÜ
		
		label_btnSwapMainSubstitute = transform.FindChild("Btn_SwapMainSubstitute/Label");
		// Dragging the relationship bar background steps through the five positions: onDrag
		// records the delta and onDragEnd acts on it.
		GameObject bgObj = sustitutePlayerUI.FindChild ("RelationshipFXBar/Bg").gameObject;
		//_OnDrag òÅÈ˵«½
		UIEventListener.Get(bgObj).onDrag = _OnDragBg;
		//_OnDragEnd òÅÈ˵«½
		UIEventListener.Get(bgObj).onDragEnd = _OnDragBgEnd;
        #endregion
        #endregion

		#endregion
	}
    
    /// <summary>
    /// param is null or a boxed int UI type; any other boxed type makes the (int) cast throw.
    /// </summary>
    public void Show(object param = null)
    {
        Init();
        //---------------Base begin---------------
        gameObject.SetActive(true);
        // Other pages are hidden first, then Hide is subscribed so a global page hide also closes
        // this screen; Hide removes that subscription.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        //---------------Base end---------------

		{

			//-----------------------------------
			
			//Common UI
			transform.FindChild("Sp_Title/Sp_Strength/Label_Value").GetComponent<UILabel>().text 
                = RoleManager.getInstance().GetTeamStrength().ToString();
			
			#region 摄泵牧悼黄(Main Player UI
			// No param means the main panel (1); otherwise the caller picks the panel.
			curUIType = (param == null ? 1 : (int)param);
			
			label_btnSwapMainSubstitute.GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK 
                + UnityHelp.GetTipsStringById(2017) + "[-]";
			if(curUIType == 1)//ÏÔÊ¾Ö÷³¡ÇòÔ±UI
			{
				// The coroutine only starts the tweens, so the main panel begins animating at
				// once.
				StartCoroutine(AddUITweenAnimation());
			}
			else
			{
				// The main cards skip their entry tween here, so the flag makes a later
				// ShowMainPlayerUI add its 0.15s delay.
				bUndoMainPlayerUIAnimation = true;
				// A delay of 0f is not 0.01f, so the substitute panel snaps into place with tween
				// time 0.
				ShowSubstitutePlayerUI(0f);
			}
			#endregion

			//FX
			commonDataManager.PlayEffect(mainPlayerUI,"FX_TeamList_Bg",Vector3.zero,Vector3.one,0f,-1f,false,"FX_TeamList_Bg");
		}
    }
    
	/// <summary>
	/// Starts every entry tween before its only yield, so the whole setup happens in the first
	/// frame. Each card runs an iTween value from 1 to 0 that calls UpdateCardAnchorValue plus the
	/// slot digit on this object.
	/// </summary>
	IEnumerator AddUITweenAnimation()
	{
		mainPlayerUI.gameObject.SetActive(true);
		for(int i=0; i<5; i++)
		{
			cardTrans[i].gameObject.SetActive(true);
			iTween.ValueTo (cardTrans[i].gameObject, iTween.Hash("from",1,
			                                                     "to",0,
			                                                     "time",0.2f,"delay",cardTweenDelayArray[i],
			                                                     "easeType",iTween.EaseType.easeOutCubic,
			                                                     "onupdate","UpdateCardAnchorValue"+i,
			                                                     "onupdatetarget",gameObject));
			#region Êó·öÕ£
			// Alpha fades from 0 to 1 in 0.03s and scale shrinks from 1.7 to 0.58 in 0.2s, both
			// with the card's slot delay, so each card appears and shrinks while it moves.
			TweenAlpha cardAlphaTweener = cardTrans[i].GetComponent<TweenAlpha>();
			
			cardAlphaTweener.from = 0.0f;
			cardAlphaTweener.to = 1.0f;
			cardAlphaTweener.delay = cardTweenDelayArray[i];
			cardAlphaTweener.duration = 0.03f;
			cardAlphaTweener.ResetToBeginning();
			cardAlphaTweener.PlayForward();
			
			TweenScale cardScaleTweener = cardTrans[i].GetComponent<TweenScale>();
			
			cardScaleTweener.from = Vector3.one*1.7f;
			cardScaleTweener.to = Vector3.one*0.58f;
			cardScaleTweener.delay = cardTweenDelayArray[i];
			cardScaleTweener.duration = 0.2f;
			cardScaleTweener.ResetToBeginning();
			cardScaleTweener.PlayForward();
			
			// The finish handler is added only to card 4's scale tween, and it creates effects on
			// all five cards.
			if(i==4)
			{
				EventDelegate.Add(cardScaleTweener.onFinished, 
				                  delegate(){
					for(int j=0; j<5; j++)
					{
						cardTrans[j].GetComponent<RoleInfoScript>().CreateEffects();
					}
				});
			}
			#endregion
		}

		for(int i=0; i<5; i++)
		{
			btnTrans[i].gameObject.SetActive(true);
			// Buttons use a linear ease and the shared 0.5s delay, unlike the cubic ease on the
			// cards.
			iTween.ValueTo (btnTrans[i].gameObject, iTween.Hash("from",1,
			                                                    "to",0,
			                                                    "time",0.2f,"delay",btnTweenDelayArray[i],
			                                                    "easeType",iTween.EaseType.linear,
			                                                    "onupdate","UpdateBtnAnchorValue"+i,
			                                                    "onupdatetarget",gameObject,"onupdateparams",i));
			// Every change button gets the same caption, tip 15002.
			btnTrans[i].FindChild("Label").GetComponent<UILabel>().text 
                = UnityHelp.GetTipsStringById(15002);
			#region Êó·öÕ£
			// Button fade takes 0.2s, matching the position tween.
			TweenAlpha cardAlphaTweener = btnTrans[i].GetComponent<TweenAlpha>();
			
			cardAlphaTweener.from = 0.0f;
			cardAlphaTweener.to = 1.0f;
			cardAlphaTweener.delay = btnTweenDelayArray[i];
			cardAlphaTweener.duration = 0.2f;
			cardAlphaTweener.ResetToBeginning();
			cardAlphaTweener.PlayForward();
			#endregion
		}

		yield return null;
	}
	
	/// <summary>
	/// Puts cards and buttons straight into their final state, the same state the entry tween ends
	/// in, with no animation, then clears bUndoMainPlayerUIAnimation.
	/// </summary>
	IEnumerator UndoUITweenAnimation()
	{
		for(int i=0; i<5; i++)
		{
			cardTrans[i].gameObject.SetActive(true);
			cardTrans[i].GetComponent<UIAnchor>().enabled = true;
			cardTrans[i].GetComponent<UIAnchor>().relativeOffset = new Vector3(cardEndXArray[i],cardEndYArray[i],0);
			cardTrans[i].GetComponent<UISprite>().alpha = 1;
			// 0.58 matches the end scale of the entry scale tween.
			cardTrans[i].localScale = Vector3.one*0.58f;
			cardTrans[i].GetComponent<RoleInfoScript>().CreateEffects();
		}

		for(int i=0; i<5; i++)
		{
			btnTrans[i].gameObject.SetActive(true);
			btnTrans[i].GetComponent<UIAnchor>().enabled = true;
			btnTrans[i].GetComponent<UIAnchor>().relativeOffset = new Vector3(btnEndXArray[i],btnEndYArray[i],0);
			btnTrans[i].GetComponent<UISprite>().alpha = 1;
			btnTrans[i].FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15002);
		}
		bUndoMainPlayerUIAnimation = false;

		yield return new WaitForEndOfFrame();
	}

	#region òòäò(Method)
	#region Card
	/// <summary>
	/// Linear blend between the start offset (value 1) and the end offset (value 0). Slot 0 at
	/// value 0.5 gives X = (-0.45 - -0.4)*0.5 + -0.4 = -0.425 and Y = (0.15-0.08)*0.5 + 0.08 =
	/// 0.115. There is one method per slot because iTween finds the callback by name.
	/// </summary>
	void UpdateCardAnchorValue0(float value)
	{
		int i = 0;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((cardStartXArray[i]-cardEndXArray[i])*value + cardEndXArray[i],(cardStartYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchorValue1(float value)
	{
		int i = 1;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((cardStartXArray[i]-cardEndXArray[i])*value + cardEndXArray[i],(cardStartYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchorValue2(float value)
	{
		int i = 2;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((cardStartXArray[i]-cardEndXArray[i])*value + cardEndXArray[i],(cardStartYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchorValue3(float value)
	{
		int i = 3;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((cardStartXArray[i]-cardEndXArray[i])*value + cardEndXArray[i],(cardStartYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchorValue4(float value)
	{
		int i = 4;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((cardStartXArray[i]-cardEndXArray[i])*value + cardEndXArray[i],(cardStartYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	#endregion
	
	#region Button
	/// <summary>
	/// Same blend for buttons; X stays fixed since start equals end. Slot 2 moves Y from -0.32 at
	/// value 1 to -0.27 at value 0.
	/// </summary>
	void UpdateBtnAnchorValue0(float value)
	{
		int i = 0;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((btnStartXArray[i]-btnEndXArray[i])*value + btnEndXArray[i],(btnStartYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchorValue1(float value)
	{
		int i = 1;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((btnStartXArray[i]-btnEndXArray[i])*value + btnEndXArray[i],(btnStartYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchorValue2(float value)
	{
		int i = 2;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((btnStartXArray[i]-btnEndXArray[i])*value + btnEndXArray[i],(btnStartYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchorValue3(float value)
	{
		int i = 3;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((btnStartXArray[i]-btnEndXArray[i])*value + btnEndXArray[i],(btnStartYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchorValue4(float value)
	{
		int i = 4;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2((btnStartXArray[i]-btnEndXArray[i])*value + btnEndXArray[i],(btnStartYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	#endregion
	#endregion

    /// <summary>
    /// Removes this page from the shown list, unsubscribes, destroys effects and then destroys the
    /// object, so an instance cannot be shown again after Hide.
    /// </summary>
    public void Hide()
    {
        //-------------Base------------
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.TeamListInfoUI);

        UIPageManager.GetInstance().OnUIPageHide -= Hide;

        //ÏûÃðËùÓÐ×Ô¶¨ÒåÌØÐ§
        commonDataManager.DestroyAllEffects();
        
        gameObject.SetActive(false);

		Destroy(gameObject);
        //-----------------------------
    }

    //Dispatch button click event
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        
        Debug.Log(btnName);

        switch (btnName)
        {
            #region Main Player
            // The clicked card must carry a RoleInfoScript; its prevUI and Pos are stored on
            // RoleManager before TeamInfoUI opens and reads them.
            case "RoleCard_PG":
            case "RoleCard_SG":
            case "RoleCard_SF":
            case "RoleCard_PF":
            case "RoleCard_C":
                {
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
					RoleManager.getInstance().SetBackPageType(gameobjcet.GetComponent<RoleInfoScript>().prevUI);
					RoleManager.getInstance().SetCurrentChoosePos((short)gameobjcet.GetComponent<RoleInfoScript>().Pos);

					commonDataManager.OpenFunctionUI("TeamInfoUI");
                }
                break;
                
            // Same bookkeeping as a card click. The chosen position is then read back to find that
            // player's ID, which PlayerChangeListUI receives.
            case "Sp_ChangePG":
            case "Sp_ChangeSG":
            case "Sp_ChangeSF":
            case "Sp_ChangePF":
            case "Sp_ChangeC":
                {
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
						
					RoleManager.getInstance().SetBackPageType(gameobjcet.GetComponent<RoleInfoScript>().prevUI);
					RoleManager.getInstance().SetCurrentChoosePos((short)gameobjcet.GetComponent<RoleInfoScript>().Pos);
					ulong playerId = RoleManager.getInstance().GetPlayerInfoByPos(RoleManager.getInstance().GetCurrentChoosePos()).PlayerID;
					commonDataManager.OpenFunctionUI("PlayerChangeListUI",playerId);
                }
                break;    
            #endregion

			#region ³ïéÈÀ¸
			case "Btn_Back":
				commonDataManager.OpenFunctionUI("MainWindowUI");
				break;

			case "Btn_SwapMainSubstitute":
				if(curUIType == 1)//ÏÔÊ¾Ö÷³¡ÇòÔ±UI
				{
					curUIType = 2;//»»ÒÑ±ýÇòÔ±UI
					HideMainPlayerUI();
					// 0.01f is the value that keeps the 0.5s slide; any other value makes the
					// panel appear instantly.
					ShowSubstitutePlayerUI(0.01f);
				}
				else
				{
					curUIType = 1;//»»³É³¡ÇòÔ±UI
					HideSubstitutePlayerUI();
					ShowMainPlayerUI();
				}
				break;
			#endregion
			

			#region 备攫球员悼黄
			// The button's parent is the SubstitutePlayerBox. Locked boxes ignore clicks; an empty
			// box (playerId 0) opens the change list only when RoleManager reports a spare player
			// and otherwise shows error 155; a filled box opens that player's details.
			case "Btn_Universal":
				SubstitutePlayerBox box = gameobjcet.transform.parent.GetComponent<SubstitutePlayerBox>();
				if(box.bUnlock)
				{
					RoleManager.getInstance().SetCurChooseSubstitutePos((short)box.posIndex);

					if(box.playerId == 0)
					{
						if(RoleManager.getInstance().IsHaveNotTeamOrSubstitutePlayer())
						{
							commonDataManager.OpenFunctionUI("SubstitutePlayerChangeListUI",box.playerId);
						}
						else
						{
							UnityHelp.ShowNoteUIByErrorID(this,155);
						}
					}
					else
					{
						CallbackShowUI callbackFunc = CallbackShowSubstitutePlayerDetailUI;
						commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", RoleManager.getInstance().GetPlayerRealDataByID(box.playerId), callbackFunc);
					}
				}
				break;

			// Steps the relationship position forward through 1..5 and wraps 5 back to 1.
			case "Sp_RightBtn":
				if(_roleMa.curPosShowBenchMainPlayerRelation < 5)
				{
					_roleMa.curPosShowBenchMainPlayerRelation++;
				}
				else
				{
                    _roleMa.curPosShowBenchMainPlayerRelation = 1;
				}
				SetSubsitituteRelationshipInfoByPos(_roleMa.curPosShowBenchMainPlayerRelation);
				break;

			// Steps backward and wraps 1 to 5.
			case "Sp_LeftBtn":
				if(_roleMa.curPosShowBenchMainPlayerRelation > 1)
				{
					_roleMa.curPosShowBenchMainPlayerRelation--;
				}
				else
				{
					_roleMa.curPosShowBenchMainPlayerRelation = 5;
				}
				SetSubsitituteRelationshipInfoByPos(_roleMa.curPosShowBenchMainPlayerRelation);
				break;

			case "Btn_SubstitutePropAdd":
				commonDataManager.OpenFunctionUI("SubstitutePropertyAddUI");
				break;
			#endregion
        }



    }

	#region Main Player UI
	/// <summary>
	/// Places each card and button at its parked Y, then tweens the second set of update methods
	/// from 1 to 0 over 0.5s so they drop into place. Each card's oncomplete passes its own index
	/// to CreateCardEffects.
	/// </summary>
	void ShowMainPlayerUI()
	{
		mainPlayerUI.gameObject.SetActive(true);
		
		label_btnSwapMainSubstitute.GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2017) + "[-]";
		
		float delayTime = 0f;
		// The extra 0.15s is used only when the entry tween was skipped.
		if(bUndoMainPlayerUIAnimation)
		{
			delayTime = 0.15f;
		}

		for(int i=0; i<5; i++)
		{
			cardTrans[i].GetComponent<UIAnchor>().relativeOffset = new Vector2(cardEndXArray[i],cardHideYArray[i]);
			cardTrans[i].gameObject.SetActive(true);
			cardTrans[i].GetComponent<UIAnchor>().enabled = true;
			iTween.ValueTo (cardTrans[i].gameObject, iTween.Hash("from",1,
			                                                     "to",0,
			                                                     "time",0.5f,"delay",delayTime,
			                                                     "easeType",iTween.EaseType.easeOutCubic,
			                                                     "onupdate","UpdateCardAnchor2Value"+i,
			                                                     "onupdatetarget",gameObject,
			                                                     "oncomplete", "CreateCardEffects",
			                                                     "oncompletetarget", gameObject,
			                                                     "oncompleteparams",i));
		}
		
		for(int i=0; i<5; i++)
		{
			btnTrans[i].GetComponent<UIAnchor>().relativeOffset = new Vector2(btnEndXArray[i],btnHideYArray[i]);
			btnTrans[i].gameObject.SetActive(true);
			btnTrans[i].GetComponent<UIAnchor>().enabled = true;
			iTween.ValueTo (btnTrans[i].gameObject, iTween.Hash("from",1,
			                                                    "to",0,
			                                                    "time",0.5f,"delay",delayTime,
			                                                    "easeType",iTween.EaseType.easeOutCubic,
			                                                    "onupdate","UpdateBtnAnchor2Value"+i,
			                                                    "onupdatetarget",gameObject,"onupdateparams",i));
			btnTrans[i].FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15002);
		}
		
		// Turns the background effect back on after HideMainPlayerUI turned it off.
		GameObject fxObj = mainPlayerUI.FindChild("FX_TeamList_Bg").gameObject;
		if(fxObj != null)
		{
			fxObj.SetActive(true);
		}
	}
	
	/// <summary>
	/// value is the slot index passed through iTween's oncompleteparams.
	/// </summary>
	void CreateCardEffects(int value)
	{
		cardTrans[value].GetComponent<RoleInfoScript>().CreateEffects();
	}
	
	#region CreateMainPlayerCardRoot()
	/// <summary>
	/// X stays at the end offset and only Y blends, between the end (value 0) and the parked offset
	/// (value 1). Slot 0 at value 0.5 gives Y = (0.95-0.08)*0.5 + 0.08 = 0.515.
	/// </summary>
	void UpdateCardAnchor2Value0(float value)
	{
		int i = 0;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(cardEndXArray[i],(cardHideYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchor2Value1(float value)
	{
		int i = 1;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(cardEndXArray[i],(cardHideYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchor2Value2(float value)
	{
		int i = 2;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(cardEndXArray[i],(cardHideYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchor2Value3(float value)
	{
		int i = 3;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(cardEndXArray[i],(cardHideYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	void UpdateCardAnchor2Value4(float value)
	{
		int i = 4;
		UIAnchor anchor = cardTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(cardEndXArray[i],(cardHideYArray[i]-cardEndYArray[i])*value + cardEndYArray[i]);
	}
	#endregion
	
	#region ó┤è×әß÷ó¥ØÜ
	/// <summary>
	/// Same vertical-only blend for buttons; slot 2 runs from Y 0.6 at value 1 to -0.27 at value 0.
	/// </summary>
	void UpdateBtnAnchor2Value0(float value)
	{
		int i = 0;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(btnEndXArray[i],(btnHideYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchor2Value1(float value)
	{
		int i = 1;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(btnEndXArray[i],(btnHideYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchor2Value2(float value)
	{
		int i = 2;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(btnEndXArray[i],(btnHideYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchor2Value3(float value)
	{
		int i = 3;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(btnEndXArray[i],(btnHideYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	void UpdateBtnAnchor2Value4(float value)
	{
		int i = 4;
		UIAnchor anchor = btnTrans[i].GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(btnEndXArray[i],(btnHideYArray[i]-btnEndYArray[i])*value + btnEndYArray[i]);
	}
	#endregion
	
	/// <summary>
	/// Turns off every card and button anchor so they do not override positions, then slides the
	/// whole main panel from y 600 down to 0 over 0.5s. It reuses an existing TweenPosition or adds
	/// one.
	/// </summary>
	void PosTweenMainPlayer(bool manual = true)
	{
		for(int i=0; i<5; i++)
		{
			cardTrans[i].GetComponent<UIAnchor>().enabled = false;
		}
		
		for(int i=0; i<5; i++)
		{
			btnTrans[i].GetComponent<UIAnchor>().enabled = false;
		}
		
		TweenPosition tweener = mainPlayerUI.GetComponent<TweenPosition>();
		if(tweener == null)
		{
			tweener = mainPlayerUI.gameObject.AddComponent<TweenPosition>();
		}
		
		tweener.to = Vector3.zero;
		tweener.from = new Vector3(0,600,0);
		tweener.style = UITweener.Style.Once;
		tweener.delay = 0;
		tweener.duration = 0.5f;
		tweener.method = UITweener.Method.EaseOut;
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}

	/// <summary>
	/// Reverses the drop by tweening 0 to 1, which parks the cards and buttons at the hide offsets.
	/// They stay active but out of view, and the background effect is turned off.
	/// </summary>
	void HideMainPlayerUI()
	{
		for(int i=0; i<5; i++)
		{
			cardTrans[i].gameObject.SetActive(true);
			cardTrans[i].GetComponent<UIAnchor>().enabled = true;
			iTween.ValueTo (cardTrans[i].gameObject, iTween.Hash("from", 0,
			                                                     "to", 1,
			                                                     "time",0.5f,"delay", 0,
			                                                     "easeType",iTween.EaseType.easeOutCubic,
			                                                     "onupdate","UpdateCardAnchor2Value"+i,
			                                                     "onupdatetarget",gameObject));
		}
		
		for(int i=0; i<5; i++)
		{
			btnTrans[i].gameObject.SetActive(true);
			btnTrans[i].GetComponent<UIAnchor>().enabled = true;
			iTween.ValueTo (btnTrans[i].gameObject, iTween.Hash("from",  0,
			                                                    "to",  1,
			                                                    "time",0.5f,"delay", 0,
			                                                    "easeType",iTween.EaseType.easeOutCubic,
			                                                    "onupdate","UpdateBtnAnchor2Value"+i,
			                                                    "onupdatetarget",gameObject,"onupdateparams",i));
		}
		
		GameObject fxObj = mainPlayerUI.FindChild("FX_TeamList_Bg").gameObject;
		if(fxObj != null)
		{
			fxObj.SetActive(false);
		}
	}
	#endregion
	
	#region Substitute Player UI
	//ö È»÷ûýêÅöÇò
	void ShowSubstitutePlayerUI(float delayTime = 0.01f)
	{
        // Refreshes the bench data before the panel becomes visible and switches the swap label to
        // tip 14010.
        sustitutePlayerUI.gameObject.SetActive(true);
        
		SetSubstitutePlayerBoxList();
		
		label_btnSwapMainSubstitute.GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(14010) + "[-]";
		
		float tweenTime = 0.5f;
		
		// An exact compare against the default value. Any other delay, such as the 0f used by Show
		// and FixedUpdate, makes the move instant and forces full alpha on the main cards and
		// buttons, in case their fade-in never ran.
		if(delayTime != 0.01f)
		{
			tweenTime = 0;
			for(int i=0; i<5; i++)
			{
				cardTrans[i].GetComponent<UISprite>().alpha = 1;
				btnTrans[i].GetComponent<UISprite>().alpha = 1;
			}
		}
		
		// Reuses or adds a TweenPosition and slides the panel up from y -600 to 0.
		TweenPosition tweener = sustitutePlayerUI.GetComponent<TweenPosition>();
		if(tweener == null)
		{
			tweener = sustitutePlayerUI.gameObject.AddComponent<TweenPosition>();
		}
		tweener.from = new Vector3(0,-600,0);
		tweener.to = Vector3.zero;
		tweener.style = UITweener.Style.Once;
		tweener.delay = delayTime;
		tweener.duration = tweenTime;
		tweener.method = UITweener.Method.EaseOut;
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
	
	/// <summary>
	/// Boxes below the current level's substitute_num are unlocked; the rest are locked and empty.
	/// For example, with a largest bench of 7 and a current bench of 4, boxes 1-4 unlock and 5-7
	/// lock. Each unlocked box is first cleared, then filled with the first substitute whose
	/// SubstitutePosNo equals i+1 and whose PlayerID is not 0.
	/// </summary>
	void SetSubstitutePlayerBoxList()
	{
        TeamLevelUpInfo tli = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv());
		List<TeamPlayerInfo> substitutePlayerInfoList = RoleManager.getInstance().GetSubstitutePlayerList();
        
		for(int i=0; i<substituteTotalNum;i++)
		{
			if(i<tli.substitute_num)
			{
				substitutePlayerBoxs[i].GetComponent<SubstitutePlayerBox>().SetPlayerBoxInfo((short)(i+1),true,0);
				foreach(TeamPlayerInfo info in substitutePlayerInfoList)
				{
					if(info.SubstitutePosNo == (i+1) && info.player.PlayerID != 0)
					{
						substitutePlayerBoxs[i].GetComponent<SubstitutePlayerBox>().SetPlayerBoxInfo((short)(i+1), true, info.player.PlayerID);
						break;
					}
				}
			}
			else
			{
				substitutePlayerBoxs[i].GetComponent<SubstitutePlayerBox>().SetPlayerBoxInfo((short)(i+1), false, 0);
			}
		}
		
		// Also refreshes the relationship bar for the stored position and the property bonus text.
		SetSubsitituteRelationshipInfoByPos(_roleMa.curPosShowBenchMainPlayerRelation);
		SetSubstitutePropertyAddDescInfo();
	}
	
	/// <summary>
	/// posId is a main position 1..5. Shows that player's quality-coloured name and up to as many
	/// relationship rows as the grid has children.
	/// </summary>
	void SetSubsitituteRelationshipInfoByPos(short posId)
	{
        sustitutePlayerUI.FindChild ("RelationshipFXBar/Title").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(11034) + "[-]";

        PlayerInfo subsitutePlayerInfo = _roleMa.GetTeamPlayerInfoByPos(posId);

        PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(subsitutePlayerInfo.PlayerModelID);
        
        // For these three languages the name label is turned 90 degrees, made single-line and
        // shrunk to fit 220 by 28. Other languages keep the label as laid out and pass line length
        // 1 to the line-breaking helper. quality is 1-based, since it indexes QualityColorArray at
        // quality-1.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
        {
            Transform trans = sustitutePlayerUI.FindChild("RelationshipFXBar/Name");
            UILabel label = trans.GetComponent<UILabel>();
            label.overflowMethod = UILabel.Overflow.ShrinkContent;
            label.pivot = UIWidget.Pivot.Center;
            label.fontSize = 24;
            label.maxLineCount = 1;
            label.width = 220;
            label.height = 28;
            trans.localPosition = new Vector3(-335.5f, -6.5f, 0);
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
            
			trans.GetComponent<UILabel>().text = UnityHelp.QualityColorArray[playerInfoBase.quality-1] + playerInfoBase.player_name + "[-]";
        }
        else
        {
            sustitutePlayerUI.FindChild ("RelationshipFXBar/Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[playerInfoBase.quality-1] + UnityHelp.BreakStringIntoLinesByLength(playerInfoBase.player_name, 1) + "[-]";
        }

		PlayerNexusTextInfo[] playerNexusArray = RoleManager.getInstance().GetPlayerNexusByPlayerID(subsitutePlayerInfo.PlayerModelID);

        // activeNum starts at the entry count and loses one for each unnamed entry. Grid child i
        // shows entry i, so the grid needs at least as many children as entries.
        int length = playerNexusArray.Length;
        int activeNum = length;
        for(int i=0; i<length; i++)
        {
            Transform nexusTrans = sustitutePlayerUI.FindChild ("RelationshipFXBar/ItemGrid").GetChild(i);
            if(playerNexusArray[i].NexusName==null)
            {
                nexusTrans.gameObject.SetActive(false);
                activeNum--;
            }
            else
            {
                // Inactive relationships show a lock icon, and their name is shifted 5 units left.
                nexusTrans.FindChild("Sp_LockIcon").gameObject.SetActive(!playerNexusArray[i].bActiveFlag);
                if(playerNexusArray[i].bActiveFlag)
                {
                    nexusTrans.FindChild("Label_Name").localPosition = new Vector3(0,0,0);
                }
                else
                {
                    nexusTrans.FindChild("Label_Name").localPosition = new Vector3(-5,0,0);
                }
                nexusTrans.FindChild("Label_Name").GetComponent<UILabel>().text 
                    = playerNexusArray[i].NexusName;
                nexusTrans.FindChild("Label_Nexus").GetComponent<UILabel>().text 
                    = playerNexusArray[i].PlayerNexusText;
                nexusTrans.gameObject.SetActive(true);
            }
        }

        Transform nexusGrid = sustitutePlayerUI.FindChild ("RelationshipFXBar/ItemGrid");
        // Grid children past the entry count are hidden so rows from a previous position do not
        // remain.
        for(int i=length; i<nexusGrid.childCount; i++)
        {
            nexusGrid.GetChild(i).gameObject.SetActive(false);
        }

        // If no entry has a name, the tip 11035 message replaces the list.
        if(activeNum==0)
        {
            sustitutePlayerUI.FindChild("RelationshipFXBar/NoRelationship").gameObject.SetActive(true);
            sustitutePlayerUI.FindChild("RelationshipFXBar/NoRelationship").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + UnityHelp.GetTipsStringById(11035) + "[-]";
        }
        else
        {
            sustitutePlayerUI.FindChild("RelationshipFXBar/NoRelationship").gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// The factor is shown as a percentage: 0.5 becomes "50%".
	/// </summary>
	void SetSubstitutePropertyAddDescInfo()
	{
		float factor = RoleManager.getInstance().SubstitutePlayersPropAddFactor;
		
		sustitutePlayerUI.FindChild("Bg_Chair/SubstituteDesc").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2345);
		Transform btnTrans = sustitutePlayerUI.FindChild("Btn_SubstitutePropAdd");
		btnTrans.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2348) + "[-]";
		btnTrans.FindChild("Value").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + factor*100 + "%[-]";
	}
	
	//ó´ë¾»ü¡¤¿êÅöÇò¡¤ÎÔ¼Î÷¡¥ó¥Å÷É«¡¦
	void CallbackShowSubstitutePlayerDetailUI(Transform trans)
	{
        // Invoked through CallbackShowUI once PlayerDetailInfoUI is opened from a filled bench
        // box.
        trans.GetComponent<PlayerDetailInfoUI>().CallbackShowSubstitutePlayerDetailUI();
	}
	
	/// <summary>
	/// Slides the substitute panel from 0 down to y -600; the panel stays active.
	/// </summary>
	void HideSubstitutePlayerUI()
	{
		TweenPosition tweener = sustitutePlayerUI.GetComponent<TweenPosition>();
		if(tweener == null)
		{
			tweener = sustitutePlayerUI.gameObject.AddComponent<TweenPosition>();
		}
		tweener.from = new Vector3(0,0,0);
		tweener.to = new Vector3(0,-600,0);
		tweener.style = UITweener.Style.Once;
		tweener.delay = 0;
		tweener.duration = 0.5f;
		tweener.method = UITweener.Method.EaseOut;
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
	#endregion

	#region ó┐óèóÀØÑ(Update)
	
	/// <summary>
	/// UpdateáÝýêÅöÇòÉ¹úÓ¾«¸ª»»ýëÀ£ë÷¶
	/// </summary>
	void FixedUpdate()
	{
		//From:涓娓璇锋眰杩斿洖澶勭悊骞挎挱
		if(_roleMa != null && _roleMa.bGetSubstitutePlayerChangeMsgReturn)
		{
			// The flag is cleared first so each reply is handled once. The block layer is closed
			// either way. Error 0 rebuilds the bench instantly with delay 0f; any other ID is
			// shown as a note.
			_roleMa.bGetSubstitutePlayerChangeMsgReturn = false;
			commonDataManager.CloseBlocklayer();
			
			if(_roleMa.m_changeSubstitutePlayerErrorId == 0)
			{
				ShowSubstitutePlayerUI(0f);
			}
			else
			{
                UnityHelp.ShowNoteUIByErrorID(this, (short)_roleMa.m_changeSubstitutePlayerErrorId);
			}
		}
	}
	#endregion

	#region ß÷ó¥Øä½úÇ(Touch Event)
	void _OnDragBg(GameObject go, Vector2 delta)
	{
		// Holds only the most recent delta, so the swipe direction comes from the final drag
		// movement.
		moveVector = delta;
	}

	void _OnDragBgEnd(GameObject go)
	{
		Debug.Log ("move vector.x: " + moveVector.x);
		// A final delta of 1 or more to the right steps forward and -1 or less steps back, with
		// the same wrap as the arrow buttons; smaller movements do nothing.
		if(moveVector.x >= 1f)
        {
			if(_roleMa.curPosShowBenchMainPlayerRelation < 5)
			{
                _roleMa.curPosShowBenchMainPlayerRelation++;
			}
			else
			{
                _roleMa.curPosShowBenchMainPlayerRelation = 1;
			}
			SetSubsitituteRelationshipInfoByPos(_roleMa.curPosShowBenchMainPlayerRelation);
        }
        else if(moveVector.x <= -1f)
        {
			if(_roleMa.curPosShowBenchMainPlayerRelation > 1)
			{
                _roleMa.curPosShowBenchMainPlayerRelation--;
			}
			else
			{
                _roleMa.curPosShowBenchMainPlayerRelation = 5;
			}
			SetSubsitituteRelationshipInfoByPos(_roleMa.curPosShowBenchMainPlayerRelation);
        }
	}
	#endregion

	#endregion
}
