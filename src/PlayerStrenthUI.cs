/*
 * Drives the hero star-upgrade (evolve) screen: the player picks one of five team slots, the left
 * card shows the hero at its current star and the right card previews it one star higher, and the
 * centre lists the resource and duplicate-card costs. Show restores the last selection, and
 * clickSelectLeftBtn and setData refresh the two cards and the costs from RoleManager and
 * StandardDataScript data. Pressing Btn_Access runs a chain of checks and then sends an evolve
 * request packet. The network handler only sets flags, and Update reacts to them by closing the
 * block layer and playing a chained effect sequence that ends in EffectCallback, which reloads the
 * data. Hide unsubscribes and destroys the object, so selection state lives in
 * PlayerStrenthManager between openings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class PlayerStrenthUI : UIRootControl {

    /// <summary>
    /// Fills the static captions from the tips table; Show calls it on every opening, before any
    /// data is set.
    /// </summary>
    public void Init() {

        //顶部标题
        transform.Find("header/Sp_Title").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById(11021);

        // The four navigation buttons on the left; each label text is looked up by a tips id.
        Transform BtnList = transform.Find ("Windows_Bg/BtnList");
        BtnList.Find ("Btn_PlayerAcces/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (11023);
        BtnList.Find ("Btn_PlayerUp/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (11022);
        BtnList.Find ("Btn_StarPlayer/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (2112);
        BtnList.Find ("Btn_PlayerRespawn/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (2288);

        // The left and right cards share the same three caption ids because both bottoms show the
        // same fields for different star levels.
        Transform PlayerStrenthInfoBox = transform.Find ("Windows_Bg/PlayerStrenthInfoBox");
        PlayerStrenthInfoBox.Find ("Btn_Access/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (1019);
        PlayerStrenthInfoBox.Find ("UnlockSkill/Label_UnlockSkill").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16011);

        PlayerStrenthInfoBox.Find ("LeftCard/Bottom/Label_StarLv").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16012);
        PlayerStrenthInfoBox.Find ("LeftCard/Bottom/Label_Strength").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16013);
        PlayerStrenthInfoBox.Find ("LeftCard/Bottom/Label_Property").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16014);

        PlayerStrenthInfoBox.Find ("RightCard/Bottom/Label_StarLv").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16012);
        PlayerStrenthInfoBox.Find ("RightCard/Bottom/Label_Strength").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16013);
        PlayerStrenthInfoBox.Find ("RightCard/Bottom/Label_Property").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (16014);

        PlayerStrenthInfoBox.Find ("RightCard/GO_Tip/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (31006);
        // The tip under the right card is built by joining three separate tips strings, with no
        // separator between them.
        PlayerStrenthInfoBox.Find ("RightCard/GO_Tip/Label_1").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById (31007) + UnityHelp.GetTipsStringById (31008) + UnityHelp.GetTipsStringById (31009);

    }

    /// <summary>
    /// Found once in Awake from the "_SceneManager" object and used for effects, image loading, the
    /// block layer and opening other screens.
    /// </summary>
    private DataManager dataManager;
    /// <summary>
    /// Five slot objects named PlayerBox_1 to PlayerBox_5, stored at indices 0 to 4, so a 1-based
    /// slot index n maps to PlayerBoxes[n - 1].
    /// </summary>
    private GameObject[] PlayerBoxes;
    private Transform PlayerBoxesParent;
    private Transform PlayerStrenthInfoBox;
    /// <summary>
    /// The 1-based slot currently highlighted; 0 means no slot has been selected on this instance
    /// yet.
    /// </summary>
    private int selectIndex;
    private GameObject GO_GoldCoin;
    private GameObject GO_Diamond;
    private GameObject GO_StrengthBooks;
    /// <summary>
    /// The last values shown in the header. 0 is treated as "not shown yet", so the first refresh
    /// does not play the value-change animation.
    /// </summary>
    private uint lastCoin;
    private uint lastDiamond;
    private uint lastStrengthBooks;
    /// <summary>
    /// Cached by SetItemCostInfo and read by the Btn_Access checks; they are only meaningful while
    /// the matching cost is above zero.
    /// </summary>
    private bool isEvolveEnough;
    private bool isCardEnough;
    private GameObject GO_LeftCard;
    private GameObject GO_RightCard;
    private GameObject GO_ItemOne;
    private GameObject GO_ItemTwo;
    /// <summary>
    /// True from the start of playerEvolveEffect until EffectCallback runs. While it is set,
    /// Btn_Access is refused and changing the slot cuts the effect short.
    /// </summary>
    private bool isPlayingEvolveEffect;

    private PlayerInfo playerInfo;
    private PlayerInfoBase playerbase;
    /// <summary>
    /// Evolve table rows for the current star (set in SetLeftCardData) and for the next star (set
    /// in SetRightCardData); the cost display and the Btn_Access checks read them.
    /// </summary>
    private Player_Evolve_info playerEvoinfoBefore;
    private Player_Evolve_info playerEvoinfoAfter;
    /// <summary>
    /// The hero being shown; 0 means nothing is selected or the selected hero is already at its
    /// star limit.
    /// </summary>
    private ulong clickPlayerID;
    /// <summary>
    /// Holds the next step of the effect chain: PlayStarFlyEffect first, then EffectCallback.
    /// </summary>
    public CALLBACK callBack;
    public delegate void CALLBACK ();

    /// <summary>
    /// Caches the transforms that the other methods use. The paths must match the prefab, or
    /// FindChild returns null and later calls throw.
    /// </summary>
    private void Awake()
    {
        this.dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        this.PlayerStrenthInfoBox = transform.FindChild("Windows_Bg/PlayerStrenthInfoBox");
        this.PlayerBoxesParent = transform.FindChild("Windows_Bg/Bg_Box");
        // The slot count is fixed at five here and in SetLeftSelectBtnList's loop, matching the
        // five Btn_Universal cases in ButtonClick.
        this.PlayerBoxes = new GameObject[5];
        for (int i = 0; i < this.PlayerBoxes.Length; i++)
        {
            this.PlayerBoxes[i] = this.PlayerBoxesParent.FindChild("PlayerBox_" + (i + 1)).gameObject;
        }
        this.GO_ItemOne = this.PlayerStrenthInfoBox.FindChild("CenterCost/ItemOne").gameObject;
        this.GO_ItemTwo = this.PlayerStrenthInfoBox.FindChild("CenterCost/ItemTwo").gameObject;
        this.GO_LeftCard = this.PlayerStrenthInfoBox.FindChild("LeftCard").gameObject;
        this.GO_RightCard = this.PlayerStrenthInfoBox.FindChild("RightCard").gameObject;
        this.GO_GoldCoin = base.transform.FindChild("header/MoneyInfo/PayUI_money").gameObject;
        this.GO_Diamond = base.transform.FindChild("header/MoneyInfo/PayUI_diamond").gameObject;
        this.GO_StrengthBooks = base.transform.FindChild("header/MoneyInfo/PayUI_soul").gameObject;
    }

    /// <summary>
    /// Entry animation, started once from Update. The panels slide down, then the buttons fade in
    /// one after another, offset by 0.1 seconds each from 0.7 to 1.1 seconds.
    /// </summary>
    private void AddTweenAnimation()
    {
        // Base offset for every delay below; raising it postpones the whole sequence together.
        float delay = 0f;

        //左侧5个按钮向下偏移
		TweenPosition tweenPosition = this.PlayerBoxesParent.gameObject.AddComponent<TweenPosition>();
		// Slides the slot column from y 672 down to y -32 in 0.4 seconds, keeping its current x.
		tweenPosition.from = new Vector3(this.PlayerBoxesParent.localPosition.x, 672f, 0f);
		tweenPosition.to = new Vector3(this.PlayerBoxesParent.localPosition.x, -32f, 0f);
		tweenPosition.delay = delay;
		tweenPosition.duration = 0.4f;
		tweenPosition.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        tweenPosition.PlayForward();

        //右侧区域向下偏移
		TweenPosition tweenPosition2 = this.PlayerStrenthInfoBox.gameObject.AddComponent<TweenPosition>();
		// The info panel starts 0.1 seconds later and moves from y 672 to y 24.63 in 0.5 seconds.
		tweenPosition2.from = new Vector3(0f, 672f, 0f);
		tweenPosition2.to = new Vector3(0f, 24.63f, 0f);
        tweenPosition2.delay = (delay + 0.1f);
		tweenPosition2.duration = 0.5f;
		// Custom curve with a small bounce: it reaches the target at 70% of the time, eases back
		// to 95% at 85%, and settles at 100% at the end.
		AnimationCurve animationCurve = new AnimationCurve();
		animationCurve.AddKey(new Keyframe(0f, 0f));
		animationCurve.AddKey(new Keyframe(0.7f, 1f));
		animationCurve.AddKey(new Keyframe(0.85f, 0.95f));
		animationCurve.AddKey(new Keyframe(1f, 1f));
		tweenPosition2.animationCurve = animationCurve;
        tweenPosition2.PlayForward();
        // When the panel tween ends, both UIAnchor components are destroyed, so the anchors cannot
        // move the panels away from their tweened positions.
        EventDelegate.Add(tweenPosition2.onFinished, OnAnimationFinishRemoveUIAnchorComponent);

        //培养按钮
        TweenAlpha tweenAlpha_PlayerTrain = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerUp").gameObject.AddComponent<TweenAlpha>();
		tweenAlpha_PlayerTrain.from = 0f;
		tweenAlpha_PlayerTrain.to = 1f;
		tweenAlpha_PlayerTrain.delay = (delay + 0.7f);
		tweenAlpha_PlayerTrain.duration = 0.5f;
        tweenAlpha_PlayerTrain.PlayForward();

        //进入按钮
        TweenAlpha tweenAlpha_Join = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerAcces").gameObject.AddComponent<TweenAlpha>();
		tweenAlpha_Join.from = 0f;
		tweenAlpha_Join.to = 1f;
		tweenAlpha_Join.delay = (delay + 0.8f);
		tweenAlpha_Join.duration = 0.5f;
        tweenAlpha_Join.PlayForward();

        //升星英雄按钮
        TweenAlpha tweenAlpha_StarPlayer = transform.FindChild("Windows_Bg/BtnList/Btn_StarPlayer").gameObject.AddComponent<TweenAlpha>();
		tweenAlpha_StarPlayer.from = 0f;
		tweenAlpha_StarPlayer.to = 1f;
		tweenAlpha_StarPlayer.delay = (delay + 0.9f);
		tweenAlpha_StarPlayer.duration = 0.5f;
        tweenAlpha_StarPlayer.PlayForward();

        //复活侠士按钮
        TweenAlpha tweenAlpha_PlayerRespawn = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerRespawn").gameObject.AddComponent<TweenAlpha>();
		tweenAlpha_PlayerRespawn.from = 0f;
		tweenAlpha_PlayerRespawn.to = 1f;
		tweenAlpha_PlayerRespawn.delay = (delay + 1f);
		tweenAlpha_PlayerRespawn.duration = 0.5f;
        tweenAlpha_PlayerRespawn.PlayForward();

        //替换按钮
        TweenAlpha tweenAlpha_Change = this.PlayerStrenthInfoBox.FindChild("Btn_Change").gameObject.AddComponent<TweenAlpha>();
		tweenAlpha_Change.from = 0f;
		tweenAlpha_Change.to = 1f;
		tweenAlpha_Change.delay = (delay + 1f);
		tweenAlpha_Change.duration = 0.5f;
        tweenAlpha_Change.PlayForward();

        //特化按钮
        TweenAlpha TweenAlpha_LeftCardAccess = this.PlayerStrenthInfoBox.FindChild("Btn_Access").gameObject.AddComponent<TweenAlpha>();
		TweenAlpha_LeftCardAccess.from = 0f;
		TweenAlpha_LeftCardAccess.to = 1f;
		TweenAlpha_LeftCardAccess.delay = (delay + 1.1f);
		TweenAlpha_LeftCardAccess.duration = 0.5f;
        TweenAlpha_LeftCardAccess.PlayForward();

        //右侧英雄提示语
        TweenAlpha TweenAlpha_RightCardTips = this.PlayerStrenthInfoBox.FindChild("RightCard/GO_Tip").gameObject.AddComponent<TweenAlpha>();
		TweenAlpha_RightCardTips.from = 0f;
		TweenAlpha_RightCardTips.to = 1f;
		TweenAlpha_RightCardTips.delay = (delay + 0.7f);
		TweenAlpha_RightCardTips.duration = 0.5f;
        TweenAlpha_RightCardTips.PlayForward();
		
        //未选择英雄+号
        TweenAlpha TweenAlpha_addSprite = this.PlayerStrenthInfoBox.FindChild("LeftCard/LeftBox/Frame/font_addCard").gameObject.AddComponent<TweenAlpha>();
		// The "+" marker starts almost transparent, at 0.02, and keeps pulsing to full opacity
		// with PingPong, because this tween never stops.
		TweenAlpha_addSprite.from = 0.020f;
		TweenAlpha_addSprite.to = 1f;
		TweenAlpha_addSprite.delay = (delay + 0.7f);
		TweenAlpha_addSprite.duration = 1f;
		TweenAlpha_addSprite.style = UITweener.Style.PingPong;
        TweenAlpha_addSprite.PlayForward();

    }

    /// <summary>
    /// Called once, by the info panel tween's onFinished.
    /// </summary>
    private void OnAnimationFinishRemoveUIAnchorComponent()
    {
        Destroy(this.PlayerBoxesParent.GetComponent<UIAnchor>());
        Destroy(this.PlayerStrenthInfoBox.GetComponent<UIAnchor>());
    }

    /// <summary>
    /// Loads the hero with the given id into both cards and the cost area. An id of 0, or a hero
    /// whose star equals or exceeds evolve_limit, puts the screen in the empty "choose a hero"
    /// state.
    /// </summary>
    public void setData(ulong playerID)
    {
        this.clickPlayerID = playerID;
        PlayerInfo tempPlayerInfo = RoleManager.getInstance().GetPlayerInfoById (this.clickPlayerID);

        // For example, evolve_limit 7 with PlayerStar 7 gives 0, so the hero counts as fully
        // upgraded and the selection is cleared.
        if(StandardDataScript.GetInstance().GetPlayerBaseInfoByID(tempPlayerInfo.PlayerModelID).evolve_limit - tempPlayerInfo.PlayerStar <= 0)
        {
            this.clickPlayerID = 0;
        }

		// With a hero selected, the change button uses a different caption, the upgrade button is
		// shown and the "+" marker is hidden; the else branch reverses all three.
		if(this.clickPlayerID != 0)
		{
			this.PlayerStrenthInfoBox.FindChild ("Btn_Change/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById(11024);
			this.PlayerStrenthInfoBox.FindChild ("Btn_Access").gameObject.SetActive (true);
			this.PlayerStrenthInfoBox.FindChild ("LeftCard/LeftBox/Frame/font_addCard").gameObject.SetActive (false);

			this.playerInfo = RoleManager.getInstance().GetPlayerInfoById(playerID);
			this.playerbase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(this.playerInfo.PlayerModelID);

			// Remembered in the manager so that Show can restore this hero the next time the
			// screen opens.
			PlayerStrenthManager.GetInstance().lastSelectPlayerId =  playerID;  
		}
		else
		{
			this.PlayerStrenthInfoBox.FindChild ("Btn_Change/Label").GetComponent<UILabel> ().text = UnityHelp.GetTipsStringById(11005);
			this.PlayerStrenthInfoBox.FindChild ("Btn_Access").gameObject.SetActive (false);
			this.PlayerStrenthInfoBox.FindChild ("LeftCard/LeftBox/Frame/font_addCard").gameObject.SetActive (true);
		}

		// The order matters: SetRightCardData sets playerEvoinfoAfter, which SetItemCostInfo reads
		// for the costs.
		this.SetLeftCardData ();
        this.SetRightCardData();
        this.SetItemCostInfo();
    }

    /// <summary>
    /// Redraws all five slot buttons from team positions 1 to 5: frame, level, quality background,
    /// head image and star sprite.
    /// </summary>
    private void SetLeftSelectBtnList()
    {
        for (int i = 0; i < 5; i++)
        {
            //设置左侧5个选择按钮数据
            PlayerInfo data = RoleManager.getInstance().GetTeamPlayerInfoByPos((short)(i + 1));
            PlayerInfoBase tempBaseData = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(data.PlayerModelID);
            
            // Every slot is given the unselected "pro_Win24" sprite; the width and height are not
            // changed here.
            UISprite mySprite = this.PlayerBoxes[i].GetComponent<UISprite>();
            mySprite.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            mySprite.spriteName = "pro_Win24";
            //等级
            UILabel PlayerLvLabel = this.PlayerBoxes[i].transform.FindChild("GO_PlayerLvInfo/Label_PlayerLv").GetComponent<UILabel>();
            PlayerLvLabel.text = data.PlayerLv.ToString();
            //头像
            PublicFunction.SetHeadIconBg(this.PlayerBoxes[i].transform.FindChild("Sp_PlayerImgFrame"), (EPLAYERQUALITY)tempBaseData.quality);
            UISprite PlayerHeadIconSprite = this.PlayerBoxes[i].transform.FindChild("Sp_PlayerImgFrame/Sp_PlayerImg").GetComponent<UISprite>();
            // The head image loads in a coroutine, so the sprite may stay empty for a few frames.
            base.StartCoroutine(this.dataManager.LoadImgAndSetInSprite(tempBaseData.head_img_id, PlayerHeadIconSprite));
            //星级
            UISprite PlayerStarSprite = this.PlayerBoxes[i].transform.FindChild("Sp_PlayerImgFrame/Sp_Star/Sp_StarNum").GetComponent<UISprite>();
            // The star sprite name is "N_" plus the star count, for example "N_3" for three stars.
            AssetsManager.GetInstance().SetUIAtlas(PlayerStarSprite, "NAtlas", "N_"+data.PlayerStar);    
        }
    }

    /// <summary>
    /// Handles a click on slot index (1 to 5). The star-limit check comes before the same-slot
    /// check, so clicking a fully upgraded hero always shows the notice and never changes the
    /// selection.
    /// </summary>
    private void clickSelectLeftBtn(int index)
    {
        //英雄升星上限判断
        PlayerInfo data = RoleManager.getInstance().GetTeamPlayerInfoByPos((short)index);
        if(StandardDataScript.GetInstance().GetPlayerBaseInfoByID(data.PlayerModelID).evolve_limit - data.PlayerStar <= 0)
        {
			UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(17054));
            return;
        }

        // Clicking the slot that is already selected does nothing, so effects and guides are not
        // triggered again.
        if (this.selectIndex == index)
        {
            return;
        }

        // Ends a running evolve effect first, so EffectCallback refreshes the old hero before the
        // selection changes.
        this.EndEvolveEffect(); //提前结束进化效果
        GuideDataManager.GetInstance().ClickTriggerNextGuide();  

        //取消选择
        if (this.selectIndex != 0)
        {
            // Returns the previously selected box to the unselected sprite at the 98×98 size,
            // using the slot index stored in PlayerStrenthManager.
            UISprite PreMySprite = this.PlayerBoxes[PlayerStrenthManager.GetInstance().selectIndex - 1].GetComponent<UISprite>();
            PreMySprite.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            PreMySprite.spriteName = "pro_Win24";
            PreMySprite.width = 98;
            PreMySprite.height = 98;
        }
        

        // The index is stored both locally and in the manager; Show reads the manager's copy to
        // restore the selection.
        this.selectIndex = index;
        PlayerStrenthManager.GetInstance().selectIndex = index;

        // The chosen box gets the "pro_Win25" sprite and grows to 104×104.
        UISprite CurMySprite = this.PlayerBoxes[this.selectIndex - 1].GetComponent<UISprite>();
        CurMySprite.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
        CurMySprite.spriteName = "pro_Win25";
        CurMySprite.width = 104;
        CurMySprite.height = 104;
        
        // setData reloads both cards and the costs for the hero now in that slot.
        this.setData(RoleManager.getInstance().GetTeamPlayerInfoByPos((short)this.selectIndex).PlayerID);
    }

    /// <summary>
    /// Shows the hero at its current star on the left card, or hides every card element when
    /// clickPlayerID is 0.
    /// </summary>
    private void SetLeftCardData()
    {
        if(clickPlayerID != 0)
        {
			GO_LeftCard.transform.FindChild("Card1").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Label_Property").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Label_StarLv").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Label_Strength").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Value_Property").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Value_StarLv").gameObject.SetActive(true);
			GO_LeftCard.transform.FindChild("Bottom/Value_Strength").gameObject.SetActive(true);


			// The evolve row for the current star; its data also feeds the evolve_lv limit check
			// in Btn_Access.
			this.playerEvoinfoBefore = StandardDataScript.GetInstance().GetPlayerEvolve_Info(this.playerInfo.PlayerStar);
			Transform tempTrans_LeftCard = GO_LeftCard.transform.FindChild("Card1");
			dataManager.SetCardInfoByModelId(tempTrans_LeftCard, this.playerInfo.PlayerModelID, this.playerInfo.PlayerLv, this.playerInfo.PlayerStar);

			//设置显示左卡片下方的信息
			UISprite StarLvSprite = GO_LeftCard.transform.FindChild("Bottom/Value_StarLv/Sp_StarNum").GetComponent<UISprite>();
			AssetsManager.GetInstance().SetUIAtlas(StarLvSprite, "NAtlas", "N_"+playerInfo.PlayerStar, false);
			UILabel StrengthLabel = GO_LeftCard.transform.FindChild("Bottom/Value_Strength").GetComponent<UILabel>();
			StrengthLabel.text = RoleManager.getInstance().GetPlayerStrength(clickPlayerID, playerInfo.PlayerLv, playerInfo.PlayerStar).ToString();
			UILabel PropertyLabel = GO_LeftCard.transform.FindChild("Bottom/Value_Property").GetComponent<UILabel>();
			// reward_base_attribute is shown as a percentage by appending "%" to the raw value.
			PropertyLabel.text = this.playerEvoinfoBefore.reward_base_attribute + "%";
		}
        else
        {
			GO_LeftCard.transform.FindChild("Card1").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Label_Property").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Label_StarLv").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Label_Strength").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Value_Property").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Value_StarLv").gameObject.SetActive(false);
			GO_LeftCard.transform.FindChild("Bottom/Value_Strength").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the preview at the next star on the right card, makes the star being gained pulse, and
    /// shows the skill that the new star unlocks.
    /// </summary>
    private void SetRightCardData()
    {
        if (clickPlayerID != 0)
        {
			GO_RightCard.transform.FindChild("Card2").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Sp_RightCardIcon").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Label_Property").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Label_StarLv").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Label_Strength").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Value_Property").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Value_StarLv").gameObject.SetActive(true);
			GO_RightCard.transform.FindChild("Bottom/Value_Strength").gameObject.SetActive(true);


			// The next star is the current star plus one, capped at 7: 3 becomes 4, and 7 stays 7.
			ushort afterEvolveStarLv = this.playerInfo.PlayerStar;
			if (this.playerInfo.PlayerStar < 7)
			{
				afterEvolveStarLv += 1;
			}
			this.playerEvoinfoAfter = StandardDataScript.GetInstance().GetPlayerEvolve_Info(afterEvolveStarLv);
			Transform tempTrans = GO_RightCard.transform.FindChild("Card2");
			dataManager.SetCardInfoByModelId(tempTrans, this.playerInfo.PlayerModelID, this.playerInfo.PlayerLv, afterEvolveStarLv);
			// Goes through Star_1 to Star_7. Only the star equal to the new level pulses, with
			// alpha from 0 to 0.7 in PingPong, and only while that level is below 7. Any other
			// star's TweenAlpha is destroyed, so a pulse left from an earlier hero does not
			// remain.
			for (int i = 1; i <= 7; i++)
			{
				Transform tempStarTrans = tempTrans.FindChild("StarList/Star_" + i);
				TweenAlpha starTween = tempStarTrans.GetComponent<TweenAlpha>();
				if(starTween != null)
				{
					// An existing tween is reset and reused. The else branch adds a new one only
					// when this star is the one that should pulse.
					if ((i == afterEvolveStarLv) && (afterEvolveStarLv < 7))
					{
						starTween.from = 0.0f;
						starTween.to = 0.7f;
						starTween.duration = 1f;
						starTween.style = UITweener.Style.PingPong;
						starTween.ResetToBeginning();
						starTween.PlayForward();
					}
					else
					{
						GameObject.Destroy(starTween);
					}
				}else{
					if ((i == afterEvolveStarLv) && (afterEvolveStarLv < 7))
					{
						starTween = tempStarTrans.gameObject.AddComponent<TweenAlpha>();
						starTween.from = 0.0f;
						starTween.to = 0.7f;
						starTween.duration = 1f;
						starTween.style = UITweener.Style.PingPong;
						starTween.ResetToBeginning();
						starTween.PlayForward();
					}
				}
			}
			//设置显示右卡片下方的信息
			UISprite StarLvSprite = GO_RightCard.transform.FindChild("Bottom/Value_StarLv/Sp_StarNum").GetComponent<UISprite>();
			AssetsManager.GetInstance().SetUIAtlas(StarLvSprite, "NAtlas", "N_"+afterEvolveStarLv, false);
			UILabel StrengthLabel = GO_RightCard.transform.FindChild("Bottom/Value_Strength").GetComponent<UILabel>();
			StrengthLabel.text = RoleManager.getInstance().GetPlayerStrength(clickPlayerID, this.playerInfo.PlayerLv, afterEvolveStarLv).ToString();
			UILabel PropertyLabel = GO_RightCard.transform.FindChild("Bottom/Value_Property").GetComponent<UILabel>();
			PropertyLabel.text = this.playerEvoinfoAfter.reward_base_attribute + "%";

			//设置解锁的技能数据
			UILabel UnlockSkillLabel = this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Value_UnlockSkill").GetComponent<UILabel>();
			// The skill array is indexed by the new star level minus one. For example, upgrading
			// from 3 to 4 stars reads index 3. A skill_id of 0 there means this star unlocks no
			// skill, and the skill row is hidden.
			SkillBaseInfo[] skillArray = RoleManager.getInstance().GetPlayerSkillBaseInfoByPlayerModelID(this.playerInfo.PlayerModelID);
			int skillCount = skillArray.Length;
			int tempStarLv = afterEvolveStarLv - 1;
			if ((afterEvolveStarLv >= 1) && (skillArray[tempStarLv].skill_id != 0))
			{
				this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Label_UnlockSkill").gameObject.SetActive(true);
				this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Value_UnlockSkill").gameObject.SetActive(true);
				UnlockSkillLabel.text = skillArray[tempStarLv].skill_name;
			}
			else
			{
				this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Label_UnlockSkill").gameObject.SetActive(false);
				this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Value_UnlockSkill").gameObject.SetActive(false);
				UnlockSkillLabel.text = string.Empty;
			}
        }
        else
        {
			GO_RightCard.transform.FindChild("Card2").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Sp_RightCardIcon").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Label_Property").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Label_StarLv").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Label_Strength").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Value_Property").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Value_StarLv").gameObject.SetActive(false);
			GO_RightCard.transform.FindChild("Bottom/Value_Strength").gameObject.SetActive(false);

			//隐藏解锁的技能数据
			this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Label_UnlockSkill").gameObject.SetActive(false);
			this.PlayerStrenthInfoBox.FindChild("UnlockSkill/Value_UnlockSkill").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the centre cost area. ItemOne is the resource returned by getPlayerEvolve, compared
    /// with consume_soul. ItemTwo is the number of duplicate heroes, compared with
    /// consume_player_num. The button shows the gold cost. The amount labels turn light green when
    /// enough is available and red when not.
    /// </summary>
    private void SetItemCostInfo()
    {
        // The OR stops evaluating at clickPlayerID == 0, so playerEvoinfoAfter is not read when no
        // hero is selected.
        if (clickPlayerID == 0 || this.playerEvoinfoAfter.consume_soul <= 0)
        {
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Name").gameObject.SetActive(false);
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Num").gameObject.SetActive(false);
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Sp_Item").GetComponent<UISprite>().atlas = null;
        }
        else
        {
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Name").gameObject.SetActive(true);
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Num").gameObject.SetActive(true);
            base.StartCoroutine(this.dataManager.LoadImgAndSetInSprite(6011, this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Sp_Item").GetComponent<UISprite>()));
            uint playerEvolve = RoleManager.getInstance().getPlayerEvolve();
            UILabel numLabel = this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Num").GetComponent<UILabel>();
            numLabel.text = playerEvolve + "/" + this.playerEvoinfoAfter.consume_soul.ToString();
            // For example, 40 held against a cost of 50 shows "40/50" in red and sets
            // isEvolveEnough to false.
            this.isEvolveEnough = (this.playerEvoinfoAfter.consume_soul <= playerEvolve);
            numLabel.color = (this.isEvolveEnough ? UnityHelp.COLOR_LIGHT_GREEN : UnityHelp.COLOR_RED);
            Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(10002);
            // Both the name text and the colour index depend on table data: the colour comes from
            // QualityColorArray at the item quality minus one.
            this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[itemInfo.item_quality - 1] + UnityHelp.GetTipsStringById(25014);
        }
        // Layout: without a card cost, ItemOne is centred and ItemTwo is hidden. With a card cost,
        // ItemOne moves up to y 66.2 and ItemTwo shows below it.
        if ((this.clickPlayerID == 0) || (this.playerEvoinfoAfter.consume_player_num <= 0))
        {
            // With no hero selected, neither branch runs, so the layout stays as it was.
            if (this.clickPlayerID != 0)
            {
                this.GO_ItemOne.transform.localPosition = Vector3.zero;
                this.GO_ItemTwo.transform.gameObject.SetActive(false);
            }
        }
        else
        {
            this.GO_ItemOne.transform.localPosition = new Vector3(0f, 66.2f, 0f);
            this.GO_ItemTwo.transform.gameObject.SetActive(true);
            PublicFunction.SetHeadIconBg(this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Sp_ItemQualityFrame"), (EPLAYERQUALITY)this.playerbase.quality);
            base.StartCoroutine(this.dataManager.LoadImgAndSetInSprite(this.playerbase.head_img_id, this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Sp_Item").GetComponent<UISprite>()));
            this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Name").gameObject.SetActive(true);
            this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Num").gameObject.SetActive(true);
            // The count of usable duplicates, worked out by GetConsumePlayerNum.
            uint sameModelPlayerNum = this.GetConsumePlayerNum();
            UILabel numLabel2 = this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Num").GetComponent<UILabel>();
            numLabel2.text = sameModelPlayerNum + "/" + this.playerEvoinfoAfter.consume_player_num.ToString();
            this.isCardEnough = (this.playerEvoinfoAfter.consume_player_num <= sameModelPlayerNum);
            numLabel2.color = (this.isCardEnough ? UnityHelp.COLOR_LIGHT_GREEN : UnityHelp.COLOR_RED);
            this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[this.playerbase.quality - 1] + this.playerbase.player_name;
        }
        
        if (clickPlayerID == 0)
        {
            this.PlayerStrenthInfoBox.FindChild("Btn_Access/Pro_Pay/Label").GetComponent<UILabel>().text = "0";
        }
        else
        {      
            // Gold cost is consume_base_gold × min(quality, 6) × 0.5. For example, 1000 with
            // quality 4 gives 2000, and with quality 8 (capped to 6) gives 3000. Btn_Access checks
            // gold with the same formula.
            this.PlayerStrenthInfoBox.FindChild("Btn_Access/Pro_Pay/Label").GetComponent<UILabel>().text = ((long)this.playerEvoinfoAfter.consume_base_gold * ((playerbase.quality>6)?6:playerbase.quality) * 0.5f).ToString();
                               
        }
    }

    /// <summary>
    /// Counts heroes of the same model that can be consumed. When the selected hero is not in the
    /// team, not training and not a substitute, one is subtracted so the result leaves it out. For
    /// example, a count of 3 for a benched hero gives 2.
    /// </summary>
    private uint GetConsumePlayerNum()
    {
        uint SameModelUnitNum = RoleManager.getInstance().GetSameModelPlayerNum(this.playerInfo.PlayerModelID, false, false, false, true);
        // The check for a count above zero keeps the unsigned decrement from wrapping around below
        // zero.
        if (SameModelUnitNum > 0)
        {
            if ((!RoleManager.getInstance().GetTeamPlayerByID(this.playerInfo.PlayerID).bInTeam) && (!PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(this.playerInfo.PlayerID)) && (!RoleManager.getInstance().GetTeamPlayerByID(this.playerInfo.PlayerID).bSubstitutePlayer))
            {
                SameModelUnitNum--;
            }
        }
        return SameModelUnitNum;
    }

    #region NET
    /// <summary>
    /// Show subscribes and Hide unsubscribes. The two must stay paired, or a destroyed screen would
    /// still receive evolve replies.
    /// </summary>
    private void AddEvent() {
      NetWorkManager.GetInstance().OnEvolve += (NetWorkManager.GC_PLAYER_EVOLVE_P_EVENT)net_OnEvolve; 
        
    }

    private void CleanEvent() {
      NetWorkManager.GetInstance().OnEvolve -= (NetWorkManager.GC_PLAYER_EVOLVE_P_EVENT)net_OnEvolve; 
        
    }
    #region net_OnEvolve 
    /// <summary>
    /// The last parsed reply; Update reads its ErrorNo when it shows the error notice.
    /// </summary>
    private CG_PLAYER_EVOLVE cg_player_evolve;
    /// <summary>
    /// Flags set by the network handler and consumed by Update, which does all the UI work outside
    /// the handler.
    /// </summary>
    private bool bm_GC_PlayerLVUPError = false;
    private bool bUpdatePageData = false;
    
    /// <summary>
    /// Parses the evolve reply. Bytes 0 to 3 hold the error number. On success, bytes 4 to 11 hold
    /// the hero id and bytes 12 to 13 hold the new star level, which is written into the team data
    /// before the page-update flag is set.
    /// </summary>
    void net_OnEvolve(byte[] bytes) {
      cg_player_evolve = new CG_PLAYER_EVOLVE();
      int offset = 0;
      cg_player_evolve.ErrorNo = System.BitConverter.ToUInt32(bytes, offset);
      offset += 4;
      // On failure, only the error flag is set, and the reply is not read past its first four
      // bytes.
      if (cg_player_evolve.ErrorNo != (int)ERROR_ID.ERROR_SUCCESS) {
        bm_GC_PlayerLVUPError = true;
        return;
      }

      cg_player_evolve.PlayerID = System.BitConverter.ToUInt64(bytes, offset);
      offset += 8;
      cg_player_evolve.PlayerLvEvolve = System.BitConverter.ToUInt16(bytes, offset);
      offset += 2;
        
      TeamPlayerInfo teamInfo = new TeamPlayerInfo();
      teamInfo = RoleManager.getInstance().GetTeamPlayerByID(cg_player_evolve.PlayerID);
      // The star is stored as a byte, so only the low 8 bits of the 16-bit value are kept.
      teamInfo.player.PlayerStar = (byte)cg_player_evolve.PlayerLvEvolve;
      RoleManager.getInstance().UpdateTeamPlayer(teamInfo);

      bUpdatePageData = true;
    }
    #endregion


    #region sendPlayeEvolvePacket
    /// <summary>
    /// Builds the evolve request in a 1024-byte buffer. Bytes 0 to 3 hold the client extension id,
    /// bytes 4 to 5 the body length, bytes 6 to 7 the message id, and bytes 8 to 15 the hero id.
    /// </summary>
    private void sendPlayeEvolvePacket(ulong playerID) {
        
        NetBitStream pBitStream = new NetBitStream();
        byte[] pBytes = new byte[1024];
        pBytes.Initialize();

        System.BitConverter.GetBytes((int)ClientExtDefine.CLIENT_EXT_ID).CopyTo(pBytes, 0);

        int offset = 0;
        // Skips the four-byte extension id and the two-byte length field, which is filled in once
        // the body size is known.
        offset += 6;
      
        System.BitConverter.GetBytes((short)MSG_ID.MSG_ID_CG_PLAYER_EVOLVE_P).CopyTo(pBytes, offset);
        offset += 2;
        System.BitConverter.GetBytes((ulong)playerID).CopyTo(pBytes, offset);
        offset += 8;
      
        // At this point offset is 16, so the length written at byte 4 is 16 − 4 = 12, covering the
        // length field, the message id and the hero id.
        if (offset >= 4) {
            System.BitConverter.GetBytes((ushort)(offset - 4)).CopyTo(pBytes, 4);
        }
        else {
            return;
        }

        pBitStream.BYTES = pBytes;
        // BodyLength gets the same value of 12 that is written into the header.
        pBitStream.BodyLength = offset - 4;
        NetWorkManager.GetInstance().SendToGameServer(pBitStream);
    }
    #endregion
    #endregion
    /// <summary>
    /// Runs each frame: refreshes the header money when RoleManager flags a change, handles the
    /// evolve reply flags, and starts the entry animation once.
    /// </summary>
    void Update() {
        if (RoleManager.getInstance().isRefreshPlayerInfo) {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            this.UpdateMoneyInfo();
        }

        // On an error reply, the block layer opened by Btn_Access is closed, and the server error
        // number is shown as a notice.
        if (bm_GC_PlayerLVUPError == true) {
            bm_GC_PlayerLVUPError = false;
            this.dataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, (short)cg_player_evolve.ErrorNo);
        }
        // On success, the block layer is closed and the effect chain starts; that chain refreshes
        // the cards when it finishes.
        if (this.bUpdatePageData == true) {            this.bUpdatePageData = false;
            this.dataManager.CloseBlocklayer();
            this.playerEvolveEffect();       
        }
        // Pressing F1 plays the evolve effect without sending a request.
        if(Input.GetKeyDown(KeyCode.F1))
        {
            this.playerEvolveEffect();
        }
        // The entry tween waits until both UIAnchor components are disabled, so the tweens start
        // from the anchored layout. bAddTweenAnimation ensures it runs only once.
        if(!bAddTweenAnimation && !this.PlayerBoxesParent.GetComponent<UIAnchor>().enabled && !this.PlayerStrenthInfoBox.GetComponent<UIAnchor>().enabled)
        {
            bAddTweenAnimation = true;
            AddTweenAnimation();
        }
    }

    private bool bAddTweenAnimation = false;

    /// <summary>
    /// Loads the "sfx_evolve" asset bundle only if the clip is not already available, then plays
    /// the sound one second later, after the effects have started.
    /// </summary>
    private IEnumerator LodadAndPlaySoundEffect()
    {
        if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_evolve"))
        {
            yield return base.StartCoroutine(AssetsManager.LoadAssetBundle("sfx_evolve", "sound/sfx_evolve.unity3d", false));
        }
        dataManager.DelayDoSomething(()=>{
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_evolve");
        }, 1f);
    }

    #region effect

    /// <summary>
    /// Starts the success animation. Three effects play on the left card, the centre and the right
    /// card. The right card's effect calls PlayStarFlyEffect, which in turn calls EffectCallback,
    /// so the data refresh happens only at the end of the chain.
    /// </summary>
    private void playerEvolveEffect()
    {
        this.isPlayingEvolveEffect = true;
        this.callBack = PlayStarFlyEffect;
        dataManager.PlayEffect(this.GO_LeftCard.transform, "FX_PlayerStrength_Start", Vector3.zero, Vector3.one * 208f, 0.1f, 1.1f, true, string.Empty, true, null, null, -1);
        dataManager.PlayEffect(this.PlayerStrenthInfoBox, "FX_PlayerStrength_Middle", new Vector3(-89.5f, 52.63f, 0f), Vector3.one * 320f, 0.4f, 1f, true, string.Empty, true, null, null, -1);
        // The cost labels are hidden 1.2 seconds in, while the effects play. EndEvolveEffect
        // cancels this call if the chain is cut short.
        base.Invoke("HideItemCost", 1.2f);
        dataManager.PlayEffect(this.GO_RightCard.transform, "FX_PlayerStrength_End", new Vector3(0f, 0f, 5f), Vector3.one * 320f, 1.2f, 2f, true, string.Empty, true, null, this.callBack, -1);
        StartCoroutine(LodadAndPlaySoundEffect());
    }

    /// <summary>
    /// Second step of the chain: plays three star-fly effects at the star slot one above
    /// playerInfo.PlayerStar. Only the third effect carries the callback to EffectCallback.
    /// </summary>
    private void PlayStarFlyEffect()
    {
        this.callBack = EffectCallback;    
		// The slot name is built from the star count. For example, PlayerStar 2 targets "Star_3".
		Vector3 StarPosition = this.GO_RightCard.transform.FindChild("Card2/StarList/Star_" + (this.playerInfo.PlayerStar + 1)).localPosition;
		this.dataManager.PlayEffect(this.GO_RightCard.transform.FindChild("Card2/StarList"), "FX_PlayerStrength_StarFly_" + 1, StarPosition, Vector3.one * 320f, 0f, 2f, true, string.Empty, true, null, null, -1);
		this.dataManager.PlayEffect(this.GO_RightCard.transform.FindChild("Card2/StarList"), "FX_PlayerStrength_StarFly_" + 2, StarPosition, Vector3.one * 320f, 0f, 2f, true, string.Empty, true, null, null, -1);
		this.dataManager.PlayEffect(this.GO_RightCard.transform.FindChild("Card2/StarList"), "FX_PlayerStrength_StarFly_" + 3, StarPosition, Vector3.one * 320f, 0f, 2f, true, string.Empty, true, null, this.callBack, -1);
    }

    /// <summary>
    /// Last step of the chain, also called directly by EndEvolveEffect. It refreshes money and hero
    /// data, redraws the cards, shows the success notice and the slot list, and clears
    /// isPlayingEvolveEffect.
    /// </summary>
    private void EffectCallback()
    {
        this.UpdateMoneyInfo();
        this.playerInfo = RoleManager.getInstance().GetPlayerInfoById(this.clickPlayerID);
        this.playerbase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(this.playerInfo.PlayerModelID);

        //此时对于人员的数值影响已经发生
        setData(clickPlayerID);
        // The name and the new star count are wrapped in the quality colour tag and closed with
        // "[-]", then passed as the two arguments of the success message.
        string ColorPlayerName = UnityHelp.QualityColorArray[this.playerbase.quality - 1] + this.playerbase.player_name + "[-]";
        string ColorPlayerStarLv = UnityHelp.QualityColorArray[this.playerbase.quality - 1] + this.playerInfo.PlayerStar.ToString() + "[-]";
        UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_EQUIPMENT_EVOLVE_SUCCESS, new string[] { ColorPlayerName, ColorPlayerStarLv });

        this.SetLeftSelectBtnList();
        this.isPlayingEvolveEffect = false;
    }

    /// <summary>
    /// Cuts a running effect short: cancels the pending HideItemCost, destroys the effects and runs
    /// the final callback at once, so the data still refreshes.
    /// </summary>
    private void EndEvolveEffect()
    {
        if (this.isPlayingEvolveEffect)
        {
            base.CancelInvoke("HideItemCost");
            this.dataManager.DestroyAllEffects();
            this.EffectCallback();
        }
    }

    /// <summary>
    /// Clears both cost items by hiding their labels and removing the sprite atlases. setData turns
    /// them back on when the costs are redrawn.
    /// </summary>
    private void HideItemCost()
    {
        this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Name").gameObject.SetActive(false);
        this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Label_Num").gameObject.SetActive(false);
        this.GO_ItemOne.transform.FindChild("Sp_ItemBg/Sp_Item").GetComponent<UISprite>().atlas = null;
        this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Sp_Item").GetComponent<UISprite>().atlas = null;
        this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Sp_ItemQualityFrame").GetComponent<UISprite>().atlas = null;
        this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Name").gameObject.SetActive(false);
        this.GO_ItemTwo.transform.FindChild("Sp_ItemBg/Label_Num").gameObject.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Dispatches by button name. Btn_PlayerAcces does nothing, the five Btn_Universal buttons
    /// select slots 1 to 5, and Btn_Access runs the evolve request.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_PlayerAcces":
                break;
            case "Btn_PlayerUp":
                this.dataManager.OpenFunctionUI("PlayerUpUI", null, null, null, null, null);
                break;
            // The star screen is refused while the group level is below 25.
            case "Btn_StarPlayer":
				if(RoleManager.getInstance().GetGroupLv() < 25)
				{
					UnityHelp.ShowNoteUIByErrorID (this, (int)ERROR_ID.ERROR_OPEN_BY_LV);
					return;
				}
				StarPlayerDataManager.GetInstance().lastGameSceneUI = GameSceneUI.PlayerStrengthUI;
                dataManager.OpenFunctionUI("StarPlayerUI", null, null, null, null, null);
                break;
            case "Btn_PlayerRespawn":
                this.dataManager.OpenFunctionUI("PlayerRespawnUI", null, null, null, null, null);
                break;
            case "Btn_Add_money"://打开购买金币界面
            	this.dataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
                break;
            case "Btn_Add_diamond"://打开充值界面
                this.dataManager.OpenFunctionUI("Recharge_UI", null, null, null, null, null);
                break;
            case "Btn_Add_soul":
                UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_UNOPEN);
                break;
            case "Btn_Universal_1":
                this.clickSelectLeftBtn (1);
                break;
            case "Btn_Universal_2":
                this.clickSelectLeftBtn (2);
                break;
            case "Btn_Universal_3":
                this.clickSelectLeftBtn (3);
                break;
            case "Btn_Universal_4":
                this.clickSelectLeftBtn (4);
                break;
            case "Btn_Universal_5":
                this.clickSelectLeftBtn (5);
                break;
			case "font_addCard":
				this.dataManager.OpenFunctionUI("PlayerEvolveChooseUI", null, null, null, null, null);
				break;
			// The checks run in this order: hero level, effect still playing, gold, the
			// getPlayerEvolve resource, duplicate cards, then star limit. Only when all of them
			// pass is the block layer opened and the request sent; Update closes the layer when
			// the reply arrives.
			case "Btn_Access":
				if(this.playerInfo.PlayerLv < this.playerEvoinfoAfter.need_player_lv)
				{
					string temp = UnityHelp.GetTipsStringById(17053);
					UnityHelp.ShowNoteUIByMsg(this,string.Format(PublicFunction.GetInstance().RemoveZero(temp),this.playerEvoinfoAfter.need_player_lv));
					return;
				}
				if(this.isPlayingEvolveEffect == true)
				{
					UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(17055));
					return;
				}
				// Gold is compared as a float against the same min(quality, 6) × 0.5 formula shown
				// on the button. A shortfall opens a confirm box that PromptBoxResponse handles.
				float curCoin = (float)RoleManager.getInstance().GetPlayerMoney();
				ulong needGold = this.playerEvoinfoAfter.consume_base_gold;
				if (curCoin < (long)needGold * ((playerbase.quality>6)?6:playerbase.quality) * 0.5f)
				{
					UnityHelp.ShowPromptBoxByErrorID(this,(int)ERROR_ID.ERROR_TRUN_TAB_COIN_ENOUGH,(int)ERROR_ID.ERROR_TRUN_TAB_COIN_ENOUGH,null,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE, 
					                                 -1, -1, UnityHelp.GetTipsStringById(19001),UnityHelp.GetTipsStringById(119));
					return;
				}
				// The cached "enough" flags are checked only when their cost is above zero, so a
				// flag left over from another hero does not block a free cost.
				if (this.playerEvoinfoAfter.consume_soul > 0 && !this.isEvolveEnough)
				{
					UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_CONSUME_LESS_SOUL);
					return;
				}
				if (this.playerEvoinfoAfter.consume_player_num > 0 && !this.isCardEnough)
				{
					// For the notice, playerInfo and playerbase are reloaded from the manager's
					// last selected id, and the hero's name is formatted in its quality colour.
					this.playerInfo = RoleManager.getInstance().GetPlayerInfoById(PlayerStrenthManager.GetInstance().lastSelectPlayerId);
					this.playerbase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(this.playerInfo.PlayerModelID);
					string[] ColorPlayerName = new string[] { UnityHelp.QualityColorArray[this.playerbase.quality - 1] + this.playerbase.player_name + "[-]" };
					UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_CONSUME_LESS_CARD, ColorPlayerName);
					return;
				}
				// A second limit check, using the evolve_lv of the current star row; setData has
				// already cleared any hero at evolve_limit.
				if (this.playerbase.evolve_limit - this.playerEvoinfoBefore.evolve_lv <= 0)
				{
					UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_EVOLVE_IS_OVERFLOW);
					return;
				}
				this.dataManager.OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, string.Empty, 1f);
				GuideDataManager.GetInstance().ClickTriggerNextGuide();
				this.sendPlayeEvolvePacket(this.clickPlayerID);
				break;
            case "Btn_Change":
                this.dataManager.OpenFunctionUI("PlayerEvolveChooseUI", null, null, null, null, null);
                break;
            case "Card1":
            {
                PlayerInfo tempPlayerInfo1 = RoleManager.getInstance().GetPlayerRealDataByID(clickPlayerID);
                this.dataManager.OpenFunctionUI("PlayerDetailInfoUI", tempPlayerInfo1, null, null, null, null);
                break;
            }
            // Opens the detail view at the next star, capped at 7, matching the right card
            // preview.
            case "Card2":
            {
                byte tempStrenthLv = RoleManager.getInstance().GetPlayerInfoById(clickPlayerID).PlayerStar;
                if (tempStrenthLv < 7)
                {
                    tempStrenthLv+=1;
                }
                PlayerInfo tempPlayerInfo2 = RoleManager.getInstance().GetPlayerRealDataByIDAndStarLv(clickPlayerID, tempStrenthLv);
                this.dataManager.OpenFunctionUI("PlayerDetailInfoUI", tempPlayerInfo2, null, null, null, null);
                break;
            }
        }
    }

    /// <summary>
    /// Runs the base check first; a click on Btn_Train always shows a notice.
    /// </summary>
    public override void ButtonClickCheck(string btnName)
    {
        base.ButtonClickCheck(btnName);
        switch (btnName)
        {
            case "Btn_Train":
                UnityHelp.ShowNoteUIByErrorID(this, (int)ERROR_ID.ERROR_TRAIN_CONSUME_LESS_BOOKS);
                break;
        }
    }

    /// <summary>
    /// Handles confirm boxes: confirming the gold shortage box raised by Btn_Access opens the gold
    /// purchase screen, and confirming the ERROR_BOOKS_ENOUGH box opens recharge.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (msgTag)
        {
            case (int)ERROR_ID.ERROR_BOOKS_ENOUGH:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI", 1, null, null, null, null);
                        break;
                }
                break;
            case (int)ERROR_ID.ERROR_TRUN_TAB_COIN_ENOUGH:       //跳转金币不足
            switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Redraws the three header amounts. Each one animates only when its previous value was not 0
    /// and has changed. Values of 10,000,000 or more are shown divided by 10,000 with a suffix from
    /// the tips table; for example, 12,345,678 shows as 1234 followed by that suffix.
    /// </summary>
    private void UpdateMoneyInfo()
    {
        uint curCoin = RoleManager.getInstance().GetPlayerMoney();
        if (lastCoin != 0 && lastCoin != curCoin)
        {
            UnityHelp.PlayValueChangeAnimation(this.GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        string CurCoinText = string.Empty;
        if (curCoin >= 10000000)
        {
            CurCoinText = (int)(curCoin / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            CurCoinText = curCoin.ToString();
        }
        this.GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = CurCoinText;
        lastCoin = curCoin;


        //当前钻石
        uint curDiamond = RoleManager.getInstance().GetPlayerDiamond();
        if (lastDiamond != 0 && lastDiamond != curDiamond)
        {
            UnityHelp.PlayValueChangeAnimation(this.GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        string CurDiamondText = string.Empty;
        if (curDiamond >= 10000000)
        {
            CurDiamondText = (int)(curDiamond / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            CurDiamondText = curDiamond.ToString();
        }
        this.GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = CurDiamondText;
        lastDiamond = curDiamond;

        //当前英雄魂
        uint curPlayerEvolve = RoleManager.getInstance().getPlayerEvolve();
        if (lastStrengthBooks != 0 && lastStrengthBooks != curPlayerEvolve)
        {
            UnityHelp.PlayValueChangeAnimation(this.GO_StrengthBooks.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        string CurEvolveBooksText = string.Empty;
        if (curPlayerEvolve >= 10000000)
        {
            CurEvolveBooksText = (int)(curPlayerEvolve / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            CurEvolveBooksText = curPlayerEvolve.ToString();
        }
        this.GO_StrengthBooks.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = CurEvolveBooksText;
        lastStrengthBooks = curPlayerEvolve;
    }

	/// <summary>
	/// Opens the screen: hides other pages, subscribes Hide to the page-hide event, sets up
	/// captions, events, slots and money, then restores the previous selection from
	/// PlayerStrenthManager.
	/// </summary>
	public void Show(object param = null)
	{
		UIPageManager.GetInstance().HideUiPages();
		UIPageManager.GetInstance().OnUIPageHide += this.Hide;
		base.gameObject.SetActive(true);
		this.Init();
		this.AddEvent();
		this.SetLeftSelectBtnList();
		this.UpdateMoneyInfo();
        // Starts from no selection; the branches below either restore the last hero or call
        // setData(0) for the empty state.
        this.clickPlayerID = 0;
        if(PlayerStrenthManager.GetInstance().lastSelectPlayerId != 0)
        {
            // The previous hero is restored only if it still stands at the same team slot;
            // otherwise the screen opens empty.
            if(PlayerStrenthManager.GetInstance().lastSelectPlayerId == RoleManager.getInstance().GetTeamPlayerInfoByPos((short)PlayerStrenthManager.GetInstance().selectIndex).PlayerID)
            {
                this.clickPlayerID = PlayerStrenthManager.GetInstance().lastSelectPlayerId;
                // clickSelectLeftBtn applies the slot highlight and then calls setData; for a player
                // at the star limit it does neither, and the screen opens empty.
                this.clickSelectLeftBtn(PlayerStrenthManager.GetInstance().selectIndex);
                // selectIndex is still 0 here only when clickSelectLeftBtn returned early, so the
                // empty state is drawn directly.
                if (this.selectIndex == 0)
                {
                    this.clickPlayerID = 0;
                    this.setData(this.clickPlayerID);
                }
            }
            else
            {
                this.setData(this.clickPlayerID);
            }
        }
        else
        {
            this.setData(this.clickPlayerID);
        }
	}

	/// <summary>
	/// Undoes Show in reverse: unsubscribes from both events, hides the object, unloads this
	/// screen's atlas and destroys the object, so no per-instance state carries over to the next
	/// Show.
	/// </summary>
	public void Hide()
	{
		UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
		this.CleanEvent();
		base.gameObject.SetActive(false);
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("PlayerStrengthUIAtlas");
		Destroy(gameObject);
	}
}
