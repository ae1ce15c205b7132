/*
 * Shows one intimacy gift. Awake caches the scene DataManager, and SetItemInfo uses it to load the
 * icon, so SetItemInfo must not run before Awake. SetItemInfo also sets the quality background,
 * the owned count and the intimacy gain.
 */
using UnityEngine;

public class IntimacyGiftItem : UIRootControl
{
	private DataManager commonDataManager;
	[HideInInspector]
	public PromptGoodsInfoStruct goodsInfo;
	[HideInInspector]
	public Item_Base_Info itemBaseInfo;

	void Awake()
	{
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}

	void Update()
	{
	
	}

	public void SetItemInfo(PromptGoodsInfoStruct _goodsInfo, Item_Base_Info _itemBaseInfo)
	{
		goodsInfo = _goodsInfo;
		itemBaseInfo = _itemBaseInfo;

		AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + _itemBaseInfo.item_quality);
		
		UISprite iconSprite = transform.FindChild("Sp_Head").GetComponent<UISprite>();
		Task task = new Task(commonDataManager.LoadImgAndSetInSprite(_itemBaseInfo.icon_id, iconSprite, string.Empty));
		task.Finished += delegate(bool manual) {
			iconSprite.width = 80;
			iconSprite.height = 80;
		};
		
		transform.FindChild("Lb_Num").GetComponent<UILabel>().text = _goodsInfo.goods_num.ToString();
		// goods_price is shown as the gain: tip text 2119 followed by a green " +N", so a price of
		// 30 shows " +30".
		transform.FindChild("Label_IntimacyValue").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2119) + UnityHelp.COLORString_Green + " +" + _goodsInfo.goods_price + "[-]";
	}
}
