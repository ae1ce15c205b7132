/*
 * Shows one chip-list row: its name, icon, and held-versus-needed counts drawn as digit sprites,
 * plus a compound button or a not-collected marker. SetScrapType and SetChipInfo must run first,
 * because SetChipInfo finds the digit and button sprites and loads the row's data from ChipMgr and
 * StandardDataScript. Each frame, Update does two things: it checks ChipMgr's compound-success
 * flag against this row's guid, and it sets the row's alpha and scale from the scroll position.
 * After a successful compound, a card or equipment animation plays inside a CompoundPanel. A
 * delayed coroutine then refreshes the counts, removes the animated object and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerChipListItemUI : UIRootControl {

	public  UISprite 				    Sp_NameBg;
	
	public  UISprite 					Sp_ChipIcon;
	public 	UILabel						Lb_ChipName;
	public  UILabel 					Lb_HandChipCount;

	/// <summary>
	/// Item ID passed to SetChipInfo; zero or less means the row is left without data.
	/// </summary>
	private int 						m_ChipID;
	/// <summary>
	/// Guid used both to match ChipMgr's success report and to send the compound request.
	/// </summary>
	private long 						m_ChipGuid;
    /// <summary>
    /// ID of the item the compound produces; it drives the card or equipment shown in the success
    /// animation.
    /// </summary>
    private uint                        m_CompoundTargetID;

	/// <summary>
	/// Count held and count needed per compound, both filled from the chip info in SetChipInfo;
	/// ReSetChipNumInfo casts them to int when splitting them into digits.
	/// </summary>
	private float 						m_HandNum;
    private float                       m_NeedNum;
    
	/// <summary>
	/// Digit sprites found by path in SetChipInfo; every method that touches them needs SetChipInfo
	/// to have run first.
	/// </summary>
	private UISprite 										Sp_Handx10;
	private UISprite 										Sp_Handx1;

	private UISprite 										Sp_Need10;
	private UISprite 										Sp_Need1;
	private UISprite 										Sp_ToCompound;
    private UISprite                                        Sp_unCollected;

    public CALLBACK                                         callBack;

    /// <summary>
    /// Slot index of this row in the list, compared in SetChipListItemPos with the slot currently
    /// at the view's top.
    /// </summary>
    int                                                     m_listOrder;
    
    /// <summary>
    /// Parent-of-parent y from the previous and current frame; the row's look is only recomputed
    /// when they differ.
    /// </summary>
    float                                                   viewLastYPos;
    float                                                   viewCurYPos;
    /// <summary>
    /// Card or icon object created by the success animation and destroyed by DestroyCompoundObject;
    /// both scrap types share this field.
    /// </summary>
    GameObject compoundObject;

	void Update()
	{
		// Only the row whose guid matches consumes the flag, so other rows leave it set for the
		// matching row to find.
		if(ChipMgr.GetInstance().bCompoundSuccess == true)
        {
            if(ChipMgr.GetInstance().iCompoundScrapGuid == m_ChipGuid)
            {
                ChipMgr.GetInstance().bCompoundSuccess = false;
                ChipMgr.GetInstance().iCompoundScrapGuid = 0;

                // The counts are lowered here, but the labels are only redrawn after the
                // animation, when DestroyCompoundObject calls ReSetChipNumInfo.
                m_HandNum = m_HandNum - m_NeedNum;

                BeginComSucAnimation();
            }


        }

        // Runs every frame, but does real work only when the scroll position has changed.
        SetChipListItemPos();
	}

    public int iChipID 
    {
        get
        {
            return m_ChipID;
        }
    }

    public float fHandNum
    {
        get
        {
            return m_HandNum;
        }
        set
        {
            m_HandNum = value;
        }
    }

    public float fNeedNum
    {
        get
        {
            return m_NeedNum;
        }
        set
        {
            m_NeedNum = value;
        }
    }

    public long lChipGuid
    {
        get
        {
            return m_ChipGuid;
        }
    }

    SCRAPTYPE m_ScrapType;

    /// <summary>
    /// Must be called before SetChipInfo, because GetScrapBaseInfo looks up the chip by this type.
    /// </summary>
    public void SetScrapType(SCRAPTYPE scrapType)
    {
        m_ScrapType = scrapType;
    }

	public void SetChipInfo(int ChipID)
	{
		Sp_Handx10 		= this.transform.FindChild("CompoundSchedule/Sp_HandX10").GetComponent<UISprite>();
		Sp_Handx1 		= this.transform.FindChild("CompoundSchedule/Sp_HandX1").GetComponent<UISprite>();

		Sp_Need10 		= this.transform.FindChild("CompoundSchedule/Sp_Needx10").GetComponent<UISprite>();
		Sp_Need1 		= this.transform.FindChild("CompoundSchedule/Sp_Needx1").GetComponent<UISprite>();

        Sp_ToCompound   = this.transform.FindChild("Btn_Compound/Btn_ToCompound").GetComponent<UISprite>();
        Sp_unCollected  = this.transform.FindChild("Btn_Compound/Btn_unCollected").GetComponent<UISprite>();

		m_ChipID = ChipID;

		// The sprite references above are found even for an invalid ID, so ReSetChipNumInfo can
		// still run without null sprites.
		if (m_ChipID <= 0)
        {
            return;
        }
		m_ChipID = ChipID;
		if(m_ChipID > 0)
		{
			CHIP_INFO  chipinfo  = ChipMgr.GetInstance().GetScrapBaseInfo(m_ScrapType, m_ChipID);

            Item_Base_Info chipBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID((uint)ChipID);

            m_ChipGuid = chipinfo.iScrapGuid;
            m_CompoundTargetID = chipinfo.compound_target_id;
			// 品质控制品牌颜色
			Lb_ChipName.text 					= PublicFunction.GetInstance().GetColorNameByQuality(chipBaseInfo.item_name, chipBaseInfo.item_quality);

            Sp_NameBg.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            // Higher quality picks a lower-numbered background, e.g. quality 2 gives "LvBg05".
            Sp_NameBg.spriteName = "LvBg0" + (7 - chipBaseInfo.item_quality).ToString();

            resource_image_info resourceInfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(chipBaseInfo.icon_id);      
 
			// If no asset bundle exists for the image, the coroutine loads it and then sets the icon.
			if(!AssetsManager.GetInstance().IsExistAssetBundle(resourceInfo.iMageName))
			{
                StartCoroutine(LoadRoleHeadAtlas(resourceInfo, chipBaseInfo.icon_id));
            }
			else
			{
                Sp_ChipIcon.atlas = AtlasManager.GetInstance().GetAtlas(resourceInfo.iMageName);
				Sp_ChipIcon.spriteName = chipBaseInfo.icon_id.ToString();
            }


            m_HandNum = chipinfo.iScrapNum;
            m_NeedNum = chipinfo.consume_fragment;

	        ReSetChipNumInfo();
		}
	}

    /// <summary>
    /// Redraws the counts and the button state from m_HandNum and m_NeedNum. The held figure is
    /// capped at the needed figure: with 30 held and 23 needed it shows 23 in white; with 7 held
    /// and 23 needed it shows 7 in red. Two-digit values are split into tens and units sprites, so
    /// 23 sets the units sprite to "3" and the tens sprite to "2". It is called after setup and
    /// after each compound.
    /// </summary>
    public void ReSetChipNumInfo()
    {
        Lb_HandChipCount.text = m_HandNum.ToString();

        // Having enough pieces turns the held digits white and shows the compound button; too few
        // turns them red and shows the not-collected sprite.
        if (m_HandNum >= m_NeedNum)
        {
            Sp_Handx10.color = Color.white;
            Sp_Handx1.color = Color.white;

            Sp_ToCompound.gameObject.SetActive(true);
            Sp_unCollected.gameObject.SetActive(false);
        }
        else
        {
            Sp_Handx10.color = Color.red;
            Sp_Handx1.color = Color.red;

            Sp_ToCompound.gameObject.SetActive(false);
            Sp_unCollected.gameObject.SetActive(true);
        }

        if (m_HandNum >= m_NeedNum)
        {
            if (m_NeedNum >= 10)
            {
                Sp_Handx10.gameObject.SetActive(true);

                Sp_Handx1.spriteName = ((int)m_NeedNum % 10).ToString();
                Sp_Handx10.spriteName = ((int)m_NeedNum / 10).ToString();
            }
            else
            {
                Sp_Handx10.gameObject.SetActive(false);
                Sp_Handx1.spriteName = m_NeedNum.ToString();
            }

        }
        else
        {
            if (m_HandNum >= 10)
            {
                Sp_Handx10.gameObject.SetActive(true);

                Sp_Handx1.spriteName = ((int)m_HandNum % 10).ToString();
                Sp_Handx10.spriteName = ((int)m_HandNum / 10).ToString();
            }
            else
            {
                Sp_Handx10.gameObject.SetActive(false);
                Sp_Handx1.spriteName = m_HandNum.ToString();
            }
        }

        // For a single-digit need, the unit sprite is hidden and the digit is written to
        // Sp_Need10.
        if (m_NeedNum >= 10)
        {
            Sp_Need1.gameObject.SetActive(true);

            Sp_Need1.spriteName = ((int)m_NeedNum % 10).ToString();
            Sp_Need10.spriteName = ((int)m_NeedNum / 10).ToString();
        }
        else
        {
            Sp_Need1.gameObject.SetActive(false);

            Sp_Need10.spriteName = m_NeedNum.ToString();
        }

        // A row with nothing left asks its parent UIGrid to re-layout and removes itself; Unity
        // destroys the object at the end of the frame.
        if (m_HandNum <= 0)
        {
            transform.parent.GetComponent<UIGrid>().repositionNow = true;

            Destroy(gameObject);
        }
    }

	// 加载英雄头像图集
	IEnumerator LoadRoleHeadAtlas(resource_image_info head_image, uint head_img_id)
	{
		// The bundle is checked again, since it may have been loaded between the caller's check
		// and this coroutine starting. With an image_id of zero the icon is left unset.
		if(head_image.image_id > 0 && AssetsManager.GetInstance().IsExistAssetBundle(head_image.iMageName) == false)
		{
			// The bundle load is skipped when the atlas is already registered, and the icon is
			// assigned straight away.
			if (!AssetsManager.GetInstance().IsExistUIAtlas(head_image.iMageName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(head_image.iMageName, head_image.path, false));
            }

            Sp_ChipIcon.atlas = AtlasManager.GetInstance().GetAtlas(head_image.iMageName);
            Sp_ChipIcon.spriteName = head_img_id.ToString();
        }
    }

	/// <summary>
	/// The compound request only sends the scrap type and guid. The row changes when Update sees
	/// ChipMgr's success flag with this guid.
	/// </summary>
	public override void ButtonClick (string btnName,GameObject gameobjcet)
	{
        if (btnName == "Btn_ToCompound")
        {
            ChipMgr.GetInstance().SendComScrapPack(m_ScrapType, m_ChipGuid);
            Debug.Log("点击了合成按钮,碎片ID为：" + m_ChipGuid);
        }

        if (btnName == "PlayerChip_Icon")
        {

            Debug.Log("点击了球员碎片ICON,其ID为：" + m_ChipID);
        }
	}

    public void SetListItemOrder(int value)
    {
        m_listOrder = value;
    }

    /// <summary>
    /// Highlights the rows near the top of the scrolled view. E.g. for a player list with the view
    /// at y 368, curValue is round((368-168)/100) = 2, so rows in slots 2 to 6 are in range.
    /// </summary>
    private void SetChipListItemPos()
    {
        viewLastYPos = viewCurYPos;
        viewCurYPos = transform.parent.parent.localPosition.y;

        if (viewLastYPos != viewCurYPos)
        {
            // The y offset differs between equipment lists and other lists.
            int startValue = m_ScrapType == SCRAPTYPE.SCRAPTYPE_EQUIP ? -33 : 168;
            float curValue = Mathf.Round((viewCurYPos - startValue) / 100.0f);

            // A row in range only tweens when it is exactly at half alpha or half scale, so the
            // tween starts once rather than restarting each scroll frame.
            if (m_listOrder - curValue < 5 && m_listOrder >= curValue)
            {
                // The exact float comparison works because the out-of-range branch sets exactly
                // 0.5.
                if (GetComponent<UISprite>().alpha == 0.5f)
                {
                    TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
                    ta.from = 0.5f;
                    ta.to = 1.0f;
                    ta.duration = 0.7f;
                    ta.enabled = true;
                    ta.ResetToBeginning();
                    ta.PlayForward();
                }

                if (transform.localScale.x == 0.5f)
                {
                    TweenScale ts = gameObject.GetComponent<TweenScale>();
                    ts.from = new Vector3(0.5f, 0.5f, 1.0f);
                    ts.to = new Vector3(1.0f, 1.0f, 1.0f);
                    ts.duration = 0.7f;
                    ts.enabled = true;
                    ts.ResetToBeginning();
                    ts.PlayForward();
                }
            }
            else
            {
                // Rows out of range snap to half alpha and half scale with no tween, which also
                // readies them for the fade-in check above.
                GetComponent<UISprite>().alpha = 0.5f;

                transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Shows the CompoundPanel under the matching list UI root. Player chips load the card prefab
    /// before animating. Equipment builds its icon and starts the start effect straight away,
    /// passing PlayCompoundEndEffect as a CALLBACK to PlayEffect.
    /// </summary>
    private void BeginComSucAnimation()
    {
        if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_PLAYER)
        {
            // Find returns null when the named child is absent, and .gameObject then throws.
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI(Clone)").FindChild("CompoundPanel").gameObject;

            compoundPanel.SetActive(true);

            StartCoroutine(LoadCardPrefabRes());
        }
        else if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI(Clone)").FindChild("CompoundPanel").gameObject;

            compoundPanel.SetActive(true);

            PlayEquipComAnimation();

            CALLBACK callBack = new CALLBACK(PlayCompoundEndEffect);

            GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(compoundPanel.transform, "FX_Cart_Combing_Start", new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f), 0.0f, 2, true, string.Empty, true, null, callBack);
        }
    }

    /// <summary>
    /// Plays the end effect on the same panel as the start effect, at z offset 5.
    /// </summary>
    private void PlayCompoundEndEffect()
    {
        if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_PLAYER)
        {
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI(Clone)/CompoundPanel").gameObject;

            GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(compoundPanel.transform, "FX_Cart_Combing_End", new Vector3(0.0f, 0.0f, 5.0f), new Vector3(1.0f, 1.0f, 1.0f), 0.0f, 2, true, string.Empty);
        }
        else if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI(Clone)/CompoundPanel").gameObject;

            GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(compoundPanel.transform, "FX_Cart_Combing_End", new Vector3(0.0f, 0.0f, 5.0f), new Vector3(1.0f, 1.0f, 1.0f), 0.0f, 2, true, string.Empty);
        }
    }

    private IEnumerator LoadCardPrefabRes()
    {
        // The SelectCard bundle is loaded only the first time; after that it is taken from
        // AssetsManager.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d"));
        }

        // Runs after any load has finished, so GetUIObject below can find the asset.
        PlayCardComAnimation();

        yield break;
    }

    /// <summary>
    /// Starts the card effect first, then builds the card from the SelectCard asset. On a null
    /// asset it logs and returns, and no card or cleanup is scheduled.
    /// </summary>
    private void PlayCardComAnimation()
    {
        GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI(Clone)/CompoundPanel").gameObject;

        CALLBACK callBack = new CALLBACK(PlayCompoundEndEffect);

        GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(compoundPanel.transform, "FX_Cart_Combing_Start", new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f), 0.0f, 2, true, string.Empty, true, null, callBack);

        GameObject diskObject = AssetsManager.GetInstance().GetUIObject("SelectCard");

        if (diskObject == null)
        {
            Debug.Log("加载SelectCard失败");

            return;
        }

        compoundObject = Instantiate(diskObject.gameObject, new Vector3(0f, 0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 1.0f)) as GameObject;

        compoundObject.transform.localScale = new Vector3(0.0015625f, 0.0015625f, 0.003125f);

        compoundObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // CardBackface is disabled, and WhiteMask is given a 2 s delay and a 0.3 s fade on its
        // TweenAlpha.
        compoundObject.transform.GetComponent<CardBackface>().enabled = false;

        compoundObject.transform.FindChild("WhiteMask").GetComponent<UISprite>().alpha = 1.0f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().delay = 2.0f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().duration = 0.3f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().enabled = true;
        compoundObject.transform.FindChild("WhiteMask").gameObject.SetActive(true);
       
        // An added UIPanel gives the card its own render queue and depth within the CompoundPanel.
        UIPanel panel = compoundObject.AddComponent<UIPanel>();
        panel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.startingRenderQueue = 2990;
        panel.depth = 8;

        // A kinematic body without gravity is not moved by physics.
        Rigidbody body = compoundObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;

        PlayerInfo playerInfo = new PlayerInfo();
		
		playerInfo.PlayerModelID = m_CompoundTargetID;

		// The card's contents come from the compound target's model ID.
		GameObject.Find("_SceneManager").GetComponent<DataManager>().SetCardInfoByModelId(compoundObject.transform, playerInfo.PlayerModelID, 1, 0);

        compoundObject.transform.parent = compoundPanel.transform;

        TweenAlpha alpha = compoundObject.GetComponent<TweenAlpha>();
        AnimationCurve aniCurve = new AnimationCurve();
        aniCurve.AddKey(new Keyframe(0.0f, 0.0f));
        aniCurve.AddKey(new Keyframe(1.0f, 1.0f));
        // Fades in over 1 s along a linear 0-to-1 curve, while the scale tween grows it from 0 to
        // 0.7 and the position tween raises it 50 units.
        alpha.animationCurve = aniCurve;
        alpha.duration = 1.0f;
        alpha.delay = 0.0f;
        alpha.enabled = true;

        TweenScale scale = compoundObject.GetComponent<TweenScale>();
        scale.from = new Vector3(0.0f, 0.0f, 1.0f);
        scale.to = new Vector3(0.7f, 0.7f, 1.0f);
        scale.delay = 0.0f;
        scale.duration = 1.0f;
        scale.enabled = true;
        scale.PlayForward();

        // Cleanup hangs off the end of the scale tween, not the alpha or position tween.
        EventDelegate.Add(scale.onFinished, OnCardScaleFinished);

        TweenPosition position = compoundObject.GetComponent<TweenPosition>();
        position.from = compoundObject.transform.position;
        position.to = compoundObject.transform.position + new Vector3(0.0f, 50.0f, 0.0f);
        position.duration = 1.0f;
        position.delay = 0.0f;
        position.enabled = true;
        position.PlayForward();
    }

    /// <summary>
    /// Builds a 90×90 sprite of the compound target's icon at depth 25 under
    /// Equip_UI/CompoundPanel. It starts invisible and fades in over 0.3 s after a 2 s delay; the
    /// end of that fade starts cleanup.
    /// </summary>
    private void PlayEquipComAnimation()
    {
        compoundObject = new GameObject();

        UISprite sprite = compoundObject.AddComponent<UISprite>();

        Item_Base_Info chipBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(m_CompoundTargetID);

        resource_image_info resourceInfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(chipBaseInfo.icon_id);

        sprite.atlas = AtlasManager.GetInstance().GetAtlas(resourceInfo.iMageName);
        // The sprite name comes from the resource image_id, while the atlas comes from the
        // resource's image name.
        sprite.spriteName = resourceInfo.image_id.ToString();

        sprite.depth = 25;
        sprite.width = 90;
        sprite.height = 90;

        compoundObject.transform.parent = GameObject.Find("Equip_UI/CompoundPanel").transform;
      
        compoundObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
 
        sprite.alpha = 0.0f;

        TweenAlpha alpha = compoundObject.AddComponent<TweenAlpha>();
        AnimationCurve aniCurve = new AnimationCurve();
        aniCurve.AddKey(new Keyframe(0.0f, 0.0f));
        aniCurve.AddKey(new Keyframe(1.0f, 1.0f));
        alpha.animationCurve = aniCurve;
        alpha.duration = 0.3f;
        alpha.delay = 2.0f;
        alpha.from = 0.0f;
        alpha.to = 1.0f;
        alpha.enabled = true;

        EventDelegate.Add(alpha.onFinished, OnCardScaleFinished);
    }

    /// <summary>
    /// Called by both the card scale tween and the equipment alpha tween when they finish.
    /// </summary>
    private void OnCardScaleFinished()
    {
        StartCoroutine(DestroyCompoundObject());
    }

    IEnumerator DestroyCompoundObject()
    {
        // Leaves the finished animation on screen for 3 s before the counts change.
        yield return new WaitForSeconds(3.0f);

        if (compoundObject != null)
        {
            // The counts are refreshed only when an animated object exists. If the count has
            // dropped to zero, the row is destroyed only at the end of the frame, so the panel
            // below is still hidden.
            ReSetChipNumInfo();

            Destroy(compoundObject);
        }

        // The panel is hidden whatever happened to compoundObject, under the list root that
        // matches the scrap type.
        if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_PLAYER)
        {
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("PlayerChooseListUI(Clone)/CompoundPanel").gameObject;

            compoundPanel.gameObject.SetActive(false);
        }
        else if (m_ScrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject compoundPanel = NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI(Clone)/CompoundPanel").gameObject;

            compoundPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Signature of the callback built from PlayCompoundEndEffect and passed to
    /// DataManager.PlayEffect.
    /// </summary>
    public delegate void CALLBACK();
}
