/*
 * Drives one selection card: SetCardImg fills the artwork, unlock badge, stars, description and
 * role image from the static select table, while SetCardCostInfo pairs that table row with the
 * server selection data and lays out the price box. Awake caches the child widgets that both
 * methods use. Its flag makes repeat calls return at once. For diamond-priced types 3 and 4, the
 * price setup starts a one-second repeating updateHadTime. That timer counts down the free and
 * activity times held on select_Info, and when the activity time ends it calls the SelectionUI
 * stored by SetCardImg, so SetCardImg must have run by then.
 */
using UnityEngine;
using System.Collections;

public class SelectionPlayerItem : MonoBehaviour {
	private SelectionUI rootControl;
	private UIButtonControl buttonControl;

	private UISprite cardBgSprite;
	private UISprite cardFgSprite;
	private UISprite cardFgLimitType;
	private UILabel cardFgLimitValue;

	private UILabel label_activityTime;
	private UILabel label_curPrice;
	private UILabel label_prevPrice;
	private GameObject go_curPrice;
	private GameObject go_prevPrice;
	private UISprite priceIconSprite;
	private UISprite priceBgSprite;
	public int seleMoneyType = 0; //选将金钱类型:1金币2钻石3幸运值
	private UILabel label_descNum;

	private bool bAwake = false;
	/// <summary>
	/// Guards setDiamondAndMoney so that calling SetCardCostInfo more than once still starts only
	/// one updateHadTime timer.
	/// </summary>
	private bool hasSetInvokeRepeat = false;

	public uint selectPlayerID;
	public SelectPlayer_Info select_Info;
	public SelectPlayer_Info local_select_info;     

	/// <summary>
	/// Local positions for the star children Sp_star_1 to Sp_star_5 on the normal star background;
	/// entry i-1 belongs to Sp_star_i.
	/// </summary>
	private Vector3[] normalStarPosArr =       new Vector3[]{new Vector3(-8.71f,  56.3f, 0), new Vector3(10.3f , 28.28f, 0), new Vector3(19.6f ,  -3.08f, 0), new Vector3(21.44f,-34.46f, 0), new Vector3(14.2f ,-65.7f, 0)};

	/// <summary>
	/// Four positions used instead when select_type is 2, which also swaps in the top star
	/// background.
	/// </summary>
	private Vector3[] topStarPosArr =          new Vector3[]{new Vector3(-12.5f, 51.13f, 0), new Vector3(11.3f , 20.3f , 0), new Vector3(23.3f ,  -16.2f, 0), new Vector3(23.9f , -53.9f, 0)};

	void Awake()
	{
		// Later calls return here, so the child lookups run once; every path below must exist in
		// the prefab, since GetComponent is called straight on the FindChild result.
		if (bAwake) {
			return;
		}
		bAwake = true;

		label_activityTime = transform.FindChild ("Sp_cardBg/bg_actTime/Label_actTime").GetComponent<UILabel> ();
		cardBgSprite = transform.FindChild ("Sp_cardBg").GetComponent<UISprite> ();
		cardFgSprite = transform.FindChild ("Sp_cardBg/Sp_cardFrontBg").GetComponent<UISprite> ();
		cardFgLimitType = transform.FindChild ("Sp_cardBg/Sp_cardFrontBgLimitType").GetComponent<UISprite> ();
		cardFgLimitValue = transform.FindChild ("Sp_cardBg/Lb_cardFrontBgLimitValue").GetComponent<UILabel> ();

		Transform priceBox = transform.FindChild ("GO_priceBox");
		go_curPrice = priceBox.FindChild ("GO_curPrice").gameObject;
		label_curPrice = go_curPrice.transform.FindChild ("Label").GetComponent<UILabel> ();
		go_prevPrice = priceBox.FindChild ("GO_prevPrice").gameObject;
		label_prevPrice = go_prevPrice.transform.FindChild ("Label").GetComponent<UILabel> ();
		priceIconSprite = go_curPrice.transform.FindChild ("Sp_priceIcon").GetComponent<UISprite> ();
		// The icon atlas is set once here; setDiamondAndMoney only swaps spriteName and size on
		// it.
		priceIconSprite.atlas = AssetsManager.GetInstance().GetUIAtlas ("NAtlas", string.Empty);

		priceBgSprite = go_curPrice.GetComponent<UISprite> ();
		label_descNum = priceBox.FindChild ("Label_descNum").GetComponent<UILabel> ();
		UILabel label_luckyValue = transform.FindChild ("Sp_cardBg/Bg_giveLuckyValue/Lb_value").GetComponent<UILabel> ();

		buttonControl = GetComponent<UIButtonControl> ();
	}

	/// <summary>
	/// Needs Awake's cached widgets. Both data rows are read before setDiamondAndMoney because it
	/// takes prices from local_select_info and free counts and timers from select_Info. The button
	/// control is then given rootCon with bSendObject on.
	/// </summary>
	public void SetCardCostInfo(UIRootControl rootCon, uint selectId)
	{
		go_curPrice.SetActive (true);

		select_Info = SelectionDataManager.GetInstance ().GetSelectionDataBySelectId (selectId);
		local_select_info = StandardDataScript.GetInstance ().GetSelectInfoBySelectId ((int)selectId);

		// Type 5 hides the description line; updateHadTime only zeroes the price while this label
		// is active.
		if (local_select_info.select_type == 5) {
			label_descNum.gameObject.SetActive(false);
		} else {
			label_descNum.gameObject.SetActive(true);
		}

		setDiamondAndMoney ();

		selectPlayerID = selectId;
		buttonControl.bSendObject = true;
		buttonControl.uiRootControl = rootCon;
	}

	/// <summary>
	/// Also stores rootCon in rootControl, which updateHadTime later calls when the activity time
	/// runs out.
	/// </summary>
	public void SetCardImg(SelectionUI rootCon, uint selectId)
	{
		rootControl = rootCon;
		local_select_info = StandardDataScript.GetInstance ().GetSelectInfoBySelectId ((int)selectId);
		selectPlayerID = selectId;

		resource_image_info resImgInfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(local_select_info.select_img_id);
		cardBgSprite.atlas = AtlasManager.GetInstance().GetAtlas(resImgInfo.iMageName);
		// Sprite names join the image id and a suffix, e.g. image id 12 gives "12_bg" and "12_fg",
		// both in the atlas named by the resource row.
		cardBgSprite.spriteName = local_select_info.select_img_id + "_bg";
		cardFgSprite.atlas = AtlasManager.GetInstance().GetAtlas(resImgInfo.iMageName);
		cardFgSprite.spriteName = local_select_info.select_img_id + "_fg";

		// Only requirement values 1 and 2 fill the badge; 0 clears its atlas and text, and any
		// other nonzero value leaves it as it was.
		if (local_select_info.open_requirement != 0) {
			if (local_select_info.open_requirement == 1) {
				// vip限制
				AssetsManager.GetInstance().SetUIAtlas(cardFgLimitType, "NAtlas", "vip" + local_select_info.requirement_value, true);
				cardFgLimitValue.text = "[5cddff]+[-]";
				cardFgLimitType.transform.localPosition = new Vector3(40.4f, -168, 0);
				cardFgLimitValue.transform.localPosition = new Vector3(105, -161.7f, 0);
			} else if (local_select_info.open_requirement == 2) {
				// 等级限制
				AssetsManager.GetInstance().SetUIAtlas (cardFgLimitType, "NAtlas", "Lv_00", true);
				cardFgLimitValue.text = UnityHelp.COLORString_DarkYellow + local_select_info.requirement_value + "+[-]";
				cardFgLimitType.transform.localPosition = new Vector3(44.4f, -168, 0);
				cardFgLimitValue.transform.localPosition = new Vector3(107, -166.5f, 0);
			}
		} else {
			cardFgLimitType.atlas = null;
			cardFgLimitValue.text = string.Empty;
		}

		// A positive reward_luck shows its value; zero or less hides the whole lucky-value
		// background, and nothing in this class shows it again.
		if (local_select_info.reward_luck > 0) {
			UILabel label_luckyValue = transform.FindChild("Sp_cardBg/Bg_giveLuckyValue/Lb_value").GetComponent<UILabel>();
			label_luckyValue.text = local_select_info.reward_luck.ToString();
		} else {
			transform.FindChild ("Sp_cardBg/Bg_giveLuckyValue").gameObject.SetActive (false);
		}

		//set star img
		UISprite starSprite = transform.FindChild ("Sp_cardBg/Sp_starBg").GetComponent<UISprite> ();
		// Type 2 uses the top background with four stars; every other type uses the normal
		// background with five.
		if (local_select_info.select_type == 2) {
			AssetsManager.GetInstance ().SetUIAtlas (starSprite, "SelectUIAtlas", "top_star_bg", true);
			starSprite.transform.localPosition = new Vector3(67.71f, 0.65f, 0);
			starSprite.transform.eulerAngles = new Vector3(0, 0, -2.1f);

			for (int i = 1; i <= 4; i++) {
				Transform starTransform = transform.FindChild ("Sp_cardBg/Sp_starBg/" + "Sp_star_" + i);
				starTransform.localPosition = topStarPosArr[i-1];
				starTransform.gameObject.SetActive(true);
			}
		} else {
			AssetsManager.GetInstance ().SetUIAtlas (starSprite, "SelectUIAtlas", "normal_star_bg", true);
			starSprite.transform.localPosition = new Vector3(66.7f, 0.47f, 0);
			starSprite.transform.eulerAngles = new Vector3(0, 0, 6.3f);

			for (int i = 1; i <= 5; i++) {
				Transform starTransform = transform.FindChild ("Sp_cardBg/Sp_starBg/" + "Sp_star_" + i);
				starTransform.localPosition = normalStarPosArr[i-1];
				starTransform.gameObject.SetActive(true);
			}
		}

		// Zeros are stripped before splitting on the full-width comma, and the two description
		// labels take parts 0 and 1, so the text must yield at least two parts.
		string[] strArr = PublicFunction.GetInstance ().GetSplitStr (PublicFunction.GetInstance ().RemoveZero (local_select_info.select_describe), '，');
		UILabel label_1 = transform.FindChild ("Sp_cardBg/Label_cardDesc_1").GetComponent<UILabel> ();
		label_1.text = strArr [0];
		UILabel label_2 = transform.FindChild ("Sp_cardBg/Label_cardDesc_2").GetComponent<UILabel> ();
		label_2.text = strArr [1];

		//设置领取六将时间
		if (local_select_info.select_type == 4 && local_select_info.open_time != 0) {
			// Shown only for type 4 with a nonzero open_time; updateHadTime fills the label inside
			// it.
			transform.FindChild("Sp_cardBg/bg_actTime").gameObject.SetActive(true);
		}

		// The role image may need a bundle load first, so it is set in a coroutine after the rest
		// of the card.
		StartCoroutine (SetCardRoleImg (local_select_info));
	}

	IEnumerator SetCardRoleImg(SelectPlayer_Info localInfo)
	{
		PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance ().GetPlayerBaseInfoByID (localInfo.select_player_img_id);
		resource_image_info resImgInfo = StandardDataScript.GetInstance ().GetResourceImagePathByImageID (playerBaseInfo.card_img_id);
		
		// Waits for the bundle only when the texture is not already loaded, so the atlas lookup
		// below finds it.
		if (!AssetsManager.GetInstance ().IsExistTexture (resImgInfo.iMageName)) {
			yield return StartCoroutine (AssetsManager.LoadAssetBundle (resImgInfo.iMageName, resImgInfo.path, false));
		}
		UISprite roleImg = transform.FindChild("Sp_cardBg/Sp_cardRole").GetComponent<UISprite>();

		roleImg.atlas = AtlasManager.GetInstance().GetAtlas(resImgInfo.iMageName);
		roleImg.spriteName = resImgInfo.iMageName;

		//暂时屏蔽选将拖动，配合新手引导
		if (GuideDataManager.GetInstance ().IsGuideProcessing 
		    && GuideDataManager.GetInstance().ServerBigId < 7) {
			// Nothing in this class turns the drag back on.
			gameObject.GetComponent<UIDragScrollView>().enabled = false;
		}
	}

	//定时更新计时
	private void updateHadTime()
	{
		// Runs once a second. The post-decrement formats the current value and then lowers it:
		// free_time 65 shows the text for 65 and stores 64, and after the tick that shows 1 the
		// next one falls to the else branch.
		if (select_Info.countDownTime > 0 && local_select_info.price_now > 0 && select_Info.free_time > 0) {
			string timeStr = PublicFunction.GetInstance ().FormatTimeString (select_Info.free_time--);
			label_descNum.text = "[00ff00]" + timeStr + "[ffffff]" + UnityHelp.GetTipsStringById(110);
		} else if (select_Info.countDownTime > 0 && select_Info.free_time <= 0) {
			// The price is forced to 0 only on the first tick after the free time ends, while the
			// label still differs from tip 111; later ticks just rewrite the same text.
			if (label_descNum.gameObject.activeSelf && label_descNum.text != "[00ff00]" + UnityHelp.GetTipsStringById(111)) {
				label_curPrice.text = 0 + string.Empty;
			}
			label_descNum.text = "[00ff00]" + UnityHelp.GetTipsStringById(111);
		} 

		//六将计时
		if (local_select_info.select_type == 4) {
			if (select_Info.activityRestTime > 0) {
				// Same post-decrement as above: the shown time is the value before this tick's
				// subtraction.
				string actTime = PublicFunction.GetInstance().FormatTimeString(select_Info.activityRestTime--);
				label_activityTime.text = actTime.ToString();

				//到时间后，自动打开限时选将
				if (select_Info.activityRestTime <= 0) {
					// Cancelling stops all of updateHadTime, including the free-time countdown, so
					// this block runs once; input is then blocked while rootControl sends the
					// selection request.
					CancelInvoke("updateHadTime");
					GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
					rootControl.sendSelectPacket();
				}
			}
		}
	}

	//设置价格和所需钱(钻石和金币)的类型
	private void setDiamondAndMoney()
	{
		// A gold price is handled only for types 2 and 6, with no previous price shown; a
		// gold-priced row of any other type leaves the price box and seleMoneyType unchanged.
		if (local_select_info.price_gold > 0) { //有金币价格时，为包含金币价格(金币选将)的选将类型
			if (local_select_info.select_type == 2) { //1金币选将,2幸运星选将
				label_curPrice.text = local_select_info.price_gold.ToString();
				go_curPrice.transform.localPosition = new Vector3(9, 0, 0);
				go_prevPrice.SetActive(false);
				// Shows remaining over daily free uses, with one color tag while some remain and
				// another at zero.
				label_descNum.text = UnityHelp.GetTipsStringById(112) + " " + (select_Info.free_times_everyday > 0 ? "[ffff00]" : "[ff0000]") + select_Info.free_times_everyday.ToString() + " / " + local_select_info.free_times_everyday;
				seleMoneyType = 1;

				priceIconSprite.transform.localPosition = new Vector3(-46, 0, 0);
				priceIconSprite.spriteName = "pro_GameMoney";
				priceIconSprite.width = 39;
				priceIconSprite.height = 39;
				priceBgSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
				priceBgSprite.spriteName = "pro_Win33";
			} else if (local_select_info.select_type == 6) { //幸运将
				label_curPrice.text = local_select_info.price_gold.ToString();
				go_curPrice.transform.localPosition = new Vector3(9, 0, 0);
				go_prevPrice.SetActive(false);
				label_descNum.text = string.Empty;
				seleMoneyType = 3;

				priceIconSprite.transform.localPosition = new Vector3(-46, 0, 0);
				priceIconSprite.spriteName = "icon_lucky";
				priceIconSprite.width = 40;
				priceIconSprite.height = 40;
				priceBgSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
				priceBgSprite.spriteName = "pro_Win33";
			}
		} else { //无金币价格时，为钻石价格的选将类型
			if (local_select_info.select_type == 3 || local_select_info.select_type == 4) { //3免费钻石选将,4六将选将
				// Starts the countdown at most once per card, first tick immediately, then every
				// second.
				if (!hasSetInvokeRepeat) {
					hasSetInvokeRepeat = true;
					InvokeRepeating("updateHadTime", 0.0f, 1.0f);
				}
			} 

			// The diamond layout shows both the base price and the current price, and applies to
			// every type without a gold price.
			label_prevPrice.text = local_select_info.price_base.ToString();
			label_curPrice.text = local_select_info.price_now.ToString();
			go_prevPrice.SetActive(true);
			seleMoneyType = 2;

			priceIconSprite.transform.localPosition = new Vector3(-38, 0, 0);
			priceIconSprite.spriteName = "pro_Diamond";
			priceIconSprite.width = 40;
			priceIconSprite.height = 38;
			priceBgSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
			priceBgSprite.spriteName = "pro_Win34";
		}
	}
}
