/*
 * Shows a paged browser of equipment suit cards, five position filter buttons and a row of
 * material counts. Init caches child transforms and the buttons' starting positions, scales and
 * sprites. It then starts coroutines that load the card and item prefabs and fill the card grid
 * and the material row. Each page is a clone of the SuitGroup template, placed 880 units apart in
 * the scroll grid. Cards are cached per equipment id and reparented rather than rebuilt when the
 * filter changes. Show subscribes Hide to the page manager's hide event, and Hide unsubscribes and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuitInfoUI : UIRootControl
{
	private Transform trans_suitGroup;
	private Transform trans_grid;
	/// <summary>
	/// Card transforms keyed by equipment id, filled by ShowSuit; ClearGrid parks them under this
	/// object so destroying a page does not destroy them.
	/// </summary>
	private Dictionary<uint, Transform> equipTransformDic;
	private DataManager _dataManager;
	private GameObject equipCardPrefab;

	/// <summary>
	/// These five arrays are indexed by slot, not by button; slot 0 is the front slot, and
	/// SetPosButtonState rotates buttons through the slots.
	/// </summary>
	private GameObject[] ButtonList = new GameObject[5];
	private Vector3[] ButtonPosList = new Vector3[5];
	private Vector3[] ButtonScaleList = new Vector3[5];
	private Color[] BtnTextColorList = new Color[5];
	private string[] BtnBgSpriteNameList = new string[5];
	/// <summary>
	/// Duration of each iTween move and scale, in seconds.
	/// </summary>
	private float moveTime = 1.0f;

	/// <summary>
	/// Runs every frame to show an arrow only when there is a page in that direction.
	/// </summary>
	void Update()
	{
		UIPanel sp = transform.FindChild("Cards/ScrollView").GetComponent<UIPanel>();
		GameObject btnLeft = transform.FindChild("Cards/Sp_Arrow_Left").gameObject;
		GameObject btnRight = transform.FindChild("Cards/Sp_Arrow_Right").gameObject;
		btnLeft.gameObject.SetActive(true);
		btnRight.gameObject.SetActive(true);
		// Left arrow hides with one page or fewer, or when the offset is under 5, a small
		// tolerance near the first page.
		if (trans_grid.childCount <= 1 || sp.clipOffset.x < 5f)
		{
			btnLeft.SetActive(false);
		}
		// Right arrow hides once the offset reaches the last page's start; with 3 pages and an
		// 880-wide view that is an offset of 1760 or more.
		if (trans_grid.childCount <= 1 || sp.clipOffset.x >= sp.GetViewSize().x * (trans_grid.childCount - 1))
		{
			btnRight.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the object before Init so the coroutines Init starts can run, then hides the other
	/// pages and registers Hide.
	/// </summary>
	public void Show(object param = null)
	{
		gameObject.SetActive(true);
		Init();

		UIPageManager.GetInstance().HideUiPages();
		UIPageManager.GetInstance().OnUIPageHide += Hide;
	}

	public void Init()
	{
		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		trans_grid = transform.FindChild("Cards/ScrollView/Grid");
		trans_suitGroup = transform.FindChild("SuitGroup");
		equipTransformDic = new Dictionary<uint, Transform>();

		ButtonList[0] = transform.FindChild("PosButtonList/Btn_All").gameObject;
		ButtonList[1] = transform.FindChild("PosButtonList/Btn_Cuff").gameObject;
		ButtonList[2] = transform.FindChild("PosButtonList/Btn_PoloShirt").gameObject;
		ButtonList[3] = transform.FindChild("PosButtonList/Btn_Shoes").gameObject;
		ButtonList[4] = transform.FindChild("PosButtonList/Btn_HeadBand").gameObject;

		// Captures the initial layout before any SetPosButtonState call moves the buttons, since
		// every later rotation targets these values.
		ButtonPosList[0] = ButtonList[0].transform.position;
		ButtonPosList[1] = ButtonList[1].transform.position;
		ButtonPosList[2] = ButtonList[2].transform.position;
		ButtonPosList[3] = ButtonList[3].transform.position;
		ButtonPosList[4] = ButtonList[4].transform.position;

		ButtonScaleList[0] = ButtonList[0].transform.localScale;
		ButtonScaleList[1] = ButtonList[1].transform.localScale;
		ButtonScaleList[2] = ButtonList[2].transform.localScale;
		ButtonScaleList[3] = ButtonList[3].transform.localScale;
		ButtonScaleList[4] = ButtonList[4].transform.localScale;

		// Slot 0 gets black label text and the other slots white.
		BtnTextColorList[0] = new Color(0, 0, 0);
		BtnTextColorList[1] = new Color(1, 1, 1);
		BtnTextColorList[2] = new Color(1, 1, 1);
		BtnTextColorList[3] = new Color(1, 1, 1);
		BtnTextColorList[4] = new Color(1, 1, 1);

		BtnBgSpriteNameList[0] = ButtonList[0].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[1] = ButtonList[1].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[2] = ButtonList[2].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[3] = ButtonList[3].GetComponent<UISprite>().spriteName;
		BtnBgSpriteNameList[4] = ButtonList[4].GetComponent<UISprite>().spriteName;

		// Both coroutines load different bundles and run side by side; the card grid and the
		// material row do not depend on each other.
		StartCoroutine(ShowSuitGroup());
		StartCoroutine(ShowElements());
		SetLabel();

		float[] scale = UnityHelp.GetFitScreenScale();
		transform.FindChild("Cards").localScale = new Vector3(scale[0], scale[1], scale[2]);
	}

	void SetLabel()
	{
		transform.FindChild("PosButtonList/Btn_All/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2085);
		transform.FindChild("PosButtonList/Btn_HeadBand/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32004);
		transform.FindChild("PosButtonList/Btn_Shoes/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32003);
		transform.FindChild("PosButtonList/Btn_PoloShirt/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32002);
		transform.FindChild("PosButtonList/Btn_Cuff/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(32001);
		transform.FindChild("Btn_ToStore/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2094);
		transform.FindChild("Sp_Title/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2093);
	}

	/// <summary>
	/// 显示所有套装
	/// </summary>
	IEnumerator ShowSuitGroup()
	{
		// 加载装备卡牌资源
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("EquipCardUI"))
		{
			// Loads the card bundle only if it is not cached yet, and waits for it before the
			// prefab is fetched.
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("EquipCardUI", "sceneUI/MainUI/EquipCardUI.unity3d", false));
		}
		// Clears the old pages first so the childCount-based positions below start again from
		// zero.
		ClearGrid();
		List<Equip_Suit_Info> equipSuitInfoList = StandardDataScript.GetInstance().GetEquipSuitInfo();
		equipCardPrefab = AssetsManager.GetInstance().GetUIObject("EquipCardUI");
		foreach (Equip_Suit_Info suit in equipSuitInfoList)
		{
			// One page per suit; after parenting, childCount - 1 is this page's index, so pages
			// sit at x = 0, 880, 1760 and so on.
			Transform suitGroup = Instantiate(trans_suitGroup) as Transform;
			suitGroup.parent = trans_grid;
			suitGroup.localPosition = new Vector3((trans_grid.childCount - 1) * 880, 0, 0);
			suitGroup.localScale = Vector3.one;
			suitGroup.gameObject.SetActive(true);
			foreach (string equipId in suit.need_equip_id)
			{
				// Suit data stores ids as strings; uint.Parse throws on anything that is not a
				// non-negative integer.
				uint id = uint.Parse(equipId);
				ShowSuit(id, suitGroup);
			}
		}

		// Scrolls back to the first page after the grid is rebuilt.
		transform.FindChild("Cards/ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// 按部位显示套装
	/// </summary>
	IEnumerator ShowSuitByType(Equip_Type type)
	{
		// 加载装备卡牌资源
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("EquipCardUI"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("EquipCardUI", "sceneUI/MainUI/EquipCardUI.unity3d", false));
		}
		ClearGrid();
		List<Equip_Info> equipInfoList = StandardDataScript.GetInstance().GetEquipInfoListByEquipType(type);
		// Starts one page and fills it up to four cards; the fifth matching item opens a new page,
		// so nine items give pages of 4, 4 and 1.
		Transform suitGroup = Instantiate(trans_suitGroup) as Transform;
		suitGroup.parent = trans_grid;
		suitGroup.localPosition = new Vector3((trans_grid.childCount - 1) * 880, 0, 0);
		suitGroup.localScale = Vector3.one;
		suitGroup.gameObject.SetActive(true);
		foreach (Equip_Info suit in equipInfoList)
		{
			// Only equipment that belongs to a suit is listed.
			if (suit.suit_id > 0)
			{
				if (suitGroup.childCount < 4)
				{
					ShowSuit(suit.equiq_id, suitGroup);
				}
				else
				{
					suitGroup = Instantiate(trans_suitGroup) as Transform;
					suitGroup.parent = trans_grid;
					suitGroup.localPosition = new Vector3((trans_grid.childCount - 1) * 880, 0, 0);
					suitGroup.localScale = Vector3.one;
					suitGroup.gameObject.SetActive(true);
					ShowSuit(suit.equiq_id, suitGroup);
				}
			}
		}

		// Only the first page can be left empty, when no item matched, and it is removed so no
		// blank page scrolls.
		if (suitGroup.childCount <= 0)
		{
			Destroy(suitGroup.gameObject);
		}

		transform.FindChild("Cards/ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}


	/// <summary>
	/// Places a card at x = (childCount - 1) * 220 - 330 after parenting, giving slots -330, -110,
	/// 110 and 330. It reuses a cached card if there is one, otherwise it builds one.
	/// </summary>
	void ShowSuit(uint id, Transform parent)
	{
		if (equipTransformDic.ContainsKey(id))
		{
			equipTransformDic[id].gameObject.SetActive(true);
			equipTransformDic[id].parent = parent;
			// A fifth card in a page would land at 550, so ShowSuitByType caps each page at four.
			equipTransformDic[id].transform.localPosition = new Vector3((parent.childCount - 1) * 220 - 330, 0, 0);
			equipTransformDic[id].transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
		}
		else
		{
			Item_Base_Info item_Base_Info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(id);
			Equip_Info equip_Info = StandardDataScript.GetInstance().GetEquipInfoByID(id);
			EquipListInfo equipInfo = new EquipListInfo();
			equipInfo.equip_ItemID = item_Base_Info.item_id;
			equipInfo.equip_quility = item_Base_Info.item_quality;
			equipInfo.equip_eposition = 0;
			equipInfo.equip_icon = item_Base_Info.icon_id;
			equipInfo.equip_inten_Lv = equip_Info.equip_base_lv;
			equipInfo.equip_name = item_Base_Info.item_name;

			GameObject card = Instantiate(equipCardPrefab) as GameObject;
			card.transform.parent = parent;
			card.transform.localPosition = new Vector3((parent.childCount - 1) * 220 - 330, 0, 0);
			card.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
			// Routing the card's clicks to this control makes them arrive in ButtonClick under the
			// name "Card".
			card.GetComponent<UIButtonControl>().uiRootControl = this;
			card.name = "Card";
			card.GetComponent<EquipCardUI>().Show(equipInfo);
			// Cached by id, so a later listing of the same id moves this card instead of creating
			// a second one.
			equipTransformDic.Add(id, card.transform);
		}
	}

	/// <summary>
	/// Parks every cached card inactive under this object, then destroys the pages.
	/// </summary>
	void ClearGrid()
	{
		foreach (KeyValuePair<uint, Transform> kv in equipTransformDic)
		{
			kv.Value.gameObject.SetActive(false);
			kv.Value.parent = this.transform;
		}
		for (int i = 0; i < trans_grid.childCount; i++)
		{
			// Detaching first keeps any remaining children out of the page's destruction.
			trans_grid.GetChild(i).DetachChildren();
			Destroy(trans_grid.GetChild(i).gameObject);
		}
		// Destroy takes effect only at frame end, so this detach makes childCount zero at once for
		// the page positions that follow.
		trans_grid.DetachChildren();
	}


	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		switch (btnName)
		{
			case "Btn_All":
				// The number passed is the button's array index plus one, so the pressed button
				// rotates into the front slot.
				SetPosButtonState(1);
				StartCoroutine(ShowSuitGroup());
				trans_grid.gameObject.SetActive(false);
				trans_grid.gameObject.SetActive(true);
				break;
			case "Btn_Cuff":
				SetPosButtonState(2);
				StartCoroutine(ShowSuitByType(Equip_Type.equip_cuff));
				break;
			case "Btn_PoloShirt":
				SetPosButtonState(3);
				StartCoroutine(ShowSuitByType(Equip_Type.equip_jersey));
				break;
			case "Btn_Shoes":
				SetPosButtonState(4);
				StartCoroutine(ShowSuitByType(Equip_Type.equip_shoes));
				break;
			case "Btn_HeadBand":
				SetPosButtonState(5);
				StartCoroutine(ShowSuitByType(Equip_Type.equip_headwear));
				break;
			case "Btn_ToStore":

				this._dataManager.OpenFunctionUI("EquipCityUI", 3);
				break;
			case "Card":

				// Opens the suit compound screen with the clicked card's equipment data, then
				// hides this screen.
				this._dataManager.OpenFunctionUI("SuitCompoundUI", gameobjcet.GetComponent<EquipCardUI>().equipListInfo);
				this.transform.gameObject.SetActive(false);
				for (int i = 0; i < ButtonList.Length; i++)
				{
					// Disables dynamic resource loading on every position button while this screen
					// is hidden.
					ButtonList[i].GetComponent<DynamicLoadResources>().enabled = false;
				}
				break;
			case "Btn_Back":
				_dataManager.OpenFunctionUI("EquipSystemUI");
				break;
		}
	}

	/// <summary>
	/// Button (pos + i - 1) % 5 moves to slot i; for pos 3, PoloShirt takes slot 0 and All wraps
	/// round to slot 3.
	/// </summary>
	private void SetPosButtonState(int pos)
	{
		for (int i = 0; i < 5; i++)
		{
			iTween.MoveTo(ButtonList[(pos + i - 1) % 5], ButtonPosList[i], moveTime);
			iTween.ScaleTo(ButtonList[(pos + i - 1) % 5], ButtonScaleList[i], moveTime);
			ButtonList[(pos + i - 1) % 5].transform.FindChild("Label").GetComponent<UILabel>().color = BtnTextColorList[i];
			ButtonList[(pos + i - 1) % 5].GetComponent<UISprite>().spriteName = BtnBgSpriteNameList[i];
		}
	}

	delegate void CallbackShowUI(Transform obj);
	void CallbackShowShopUI(Transform obj)
	{
		// Sets the shop's goods type to 3, the same value Btn_ToStore passes when it opens the
		// store.
		obj.GetComponent<ShoppingCityUI>().SetCurGoodsType(3);
	}


	public void Hide()
	{
		// Unsubscribes before destroying, so the page manager's event stops calling Hide on this
		// object.
		UIPageManager.GetInstance().OnUIPageHide -= Hide;
		Destroy(gameObject);
	}

	/// <summary>
	/// 更新材料数量
	/// </summary>
	public void Reset()
	{
		// Refreshes the counts for material ids 10105 to 10108, finding each entry by the id-based
		// name that ShowElements gives it.
		MainWindowManager.GetInstance().noMainBtnPage = true;
		for (uint i = 10105; i <= 10108; i++)
		{
			transform.FindChild("Material/" + i + "/Lb_Num").GetComponent<UILabel>().text =
				EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(i).ToString();
		}
	}

	IEnumerator ShowElements()
	{
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
		{
			// Loads the item bundle only if it is not already cached.
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
		}
		UIGrid grid = transform.FindChild("Material").GetComponent<UIGrid>();
		GameObject tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
		// Builds four entries, one for each id from 10105 to 10108 inclusive.
		for (uint i = 10105; i <= 10108; i++)
		{
			Item_Base_Info info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(i);
			PromptGoodsInfoStruct goosInfoStruct = new PromptGoodsInfoStruct();
			goosInfoStruct.goods_type = info.item_type;
			goosInfoStruct.goods_id = i;
			goosInfoStruct.goods_num = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(i);

			Transform ItemGoodsUI = Instantiate(tempItemGoodsUI.transform) as Transform;
			// Named by its id so Reset can find this entry again by path.
			ItemGoodsUI.name = i.ToString();
			ItemGoodsUI.parent = grid.transform;
			ItemGoodsUI.gameObject.SetActive(true);
			// The transform is reset after SetGoodsInfo, so the values below are the ones that
			// remain.
			ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(goosInfoStruct, true, grid.transform, true, true);
			ItemGoodsUI.localPosition = Vector3.zero;
			ItemGoodsUI.localRotation = Quaternion.Euler(Vector3.zero);
			ItemGoodsUI.localScale = Vector3.one;
			ItemGoodsUI.FindChild("Lb_Name").GetComponent<UILabel>().text = info.item_name;
		}

		// Lets the UIGrid lay out the new entries.
		grid.repositionNow = true;
	}

	/// <summary>
	/// Fills one material entry with its name, a background sprite chosen by item quality, its icon
	/// and its current count.
	/// </summary>
	private void SetElementInfo(uint id, Transform elemTrans)
	{
		Item_Base_Info item_Base_Info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(id);
		elemTrans.FindChild("Lb_Name").GetComponent<UILabel>().text = item_Base_Info.item_name;
		UISprite sp_BG = elemTrans.Find("Sp_BG").GetComponent<UISprite>();
		AssetsManager.GetInstance().SetUIAtlas(sp_BG, "ItemIcon01Atlas", "bg_goods_" + item_Base_Info.item_quality);
		// The icon is loaded in a separate Task and may appear after this method returns.
		new Task(_dataManager.LoadImgAndSetInSprite(item_Base_Info.icon_id, elemTrans.FindChild("Sp_Icon").GetComponent<UISprite>()));
		int num = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(id);
		elemTrans.FindChild("Lb_Num").GetComponent<UILabel>().text = num.ToString();
	}
}
