/*
 * Shows a temple entrance popup. It plays a scale-in animation, fills the dialogue and button text
 * from tips strings, and lists items from the black-market table whose shop_type is 3 and rarity
 * at least 6. Go opens DailyActivityUI with argument 5 and destroys the popup. Close plays a
 * scale-out, then unloads the atlas and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TempleEntranceUI : UIRootControl
{
	public void Show(object param = null)
	{
		// After the scale-in finishes, this closes the block layer and makes the background mask
		// fully opaque.
		EventDelegate.Callback cb = delegate() {
			GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
			transform.Find("BG/Mask").GetComponent<UISprite>().alpha =1.0f;
		};
		UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, cb, null, UnityHelp.GetFitScreenScale(), 2);

		StartCoroutine(Init());
	}

	public override void ButtonClick (string btnName)
	{
		switch (btnName) {
		case "Btn_Close":
			UnityHelp.PlayWindowScaleOutAnimation(this.gameObject, delegate() {
				this.gameObject.SetActive(false);

				AssetsManager.GetInstance().UnloadUIAtlas("TempleUIAtlas");
				Destroy(this.gameObject);
			}, null, UnityHelp.GetFitScreenScale());
			break;
		case "Btn_Go":
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI ("DailyActivityUI", 5);
			Destroy(this.gameObject);
			break;
		}
	}

	IEnumerator Init()
	{
		UILabel label = transform.FindChild ("Sp_NPC/Sp_DialogueBox/Lb_Dialogue").GetComponent<UILabel> ();
		label.text = UnityHelp.GetTipsStringById(2069);
		UILabel label2 = transform.FindChild ("Btn_Go/Label").GetComponent<UILabel> ();
		label2.text = UnityHelp.GetTipsStringById(2070);

		// The ItemGoodsUI bundle must be loaded before any AddItem call, because each item is
		// cloned from that asset.
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset ("ItemGoodsUI")) {
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
		}

		List<MysteriousShopInfo> itemList = StandardDataScript.GetInstance ().GetBlackMarketInfo ();
		List<MysteriousShopInfo> tmpList = new List<MysteriousShopInfo> ();

		foreach (MysteriousShopInfo item in itemList) {
			if(item.shop_type == 3 && item.goods_rarity >= 6)
			{
				tmpList.Add(item);
			}
		}

		// With three or more candidates, three are shown using the indices get_rand_number writes
		// into tmpArr for the range 0 to Count-1. With fewer, all candidates are shown in table
		// order, and none at all when the list is empty.
		if(tmpList.Count >= 3)
		{
			int[] tmpArr = new int[3];

			PublicFunction.GetInstance().get_rand_number(tmpArr, 0, tmpList.Count-1);

			for (int i = 0; i < 3; i++) {
				Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance ().GetItemBaseInfoByItemID (tmpList [tmpArr[i]].item_id);
				AddItem(itemBaseInfo.item_type, tmpList [tmpArr[i]].item_id, tmpList [tmpArr[i]].item_num);
			}
		}
		else
		{
			for (int i = 0; i < tmpList.Count; i++) {
				Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance ().GetItemBaseInfoByItemID (tmpList [i].item_id);
				AddItem(itemBaseInfo.item_type, tmpList [i].item_id, tmpList [i].item_num);
			}
		}
	}
	//生成道具
	void AddItem(byte item_type, uint item_id, uint item_num)
	{
		UIGrid grid = transform.FindChild ("Grid").GetComponent<UIGrid> ();
		GameObject obj = AssetsManager.GetInstance().GetUIObject ("ItemGoodsUI");
		Transform itempe = Instantiate (obj.transform) as Transform;
		itempe.parent = grid.transform;
		itempe.gameObject.SetActive (true);
		
		itempe.localPosition = Vector3.zero;
		itempe.GetComponent<BoxCollider>().size = new Vector3(100, 100, 0);
		itempe.localRotation = Quaternion.Euler (Vector3.zero);
		itempe.localScale = Vector3.one;
		
		grid.repositionNow = true;
		PromptGoodsInfoStruct itempStruct = new PromptGoodsInfoStruct ();
		itempStruct.goods_type = item_type;
		itempStruct.goods_id = item_id;
		itempStruct.goods_num = (int)item_num;
		
		bool isClos = true;
		
		itempe.GetComponent<ItemGoodsUI> ().SetGoodsInfo (itempStruct,isClos,null);
	}
}
