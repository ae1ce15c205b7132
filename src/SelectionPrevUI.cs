/*
 * Pops up a preview of the players in one selection pack. Show takes a SelectPlayer_Info, plays
 * the scale-in animation and, once it finishes, caches the grid and starts CreatePlayerItems. That
 * coroutine loads the ItemGoodsUI bundle if needed, clears the grid, titles the window with the
 * select name and adds one goods item per player model id, ordered by quality. The close button or
 * the mask empties the grid and plays the scale-out animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SelectionPrevUI : UIRootControl {
	private UIGrid itemsGrid;

	private SelectPlayer_Info selectPlayerInfo;

	private static Dictionary<string, int> tm;

	public void Show(object param = null)
	{
		// param must be a SelectPlayer_Info, or the cast throws.
		selectPlayerInfo = (SelectPlayer_Info)param;

		EventDelegate.Callback callback = delegate() {
			transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.6f;
			InitUI ();
			StartCoroutine (CreatePlayerItems ());
		};
		UnityHelp.PlayWindowScaleInAniamtion (gameObject, callback, null, null, 2);
	}

	public void Hide()
	{
		// Hide relies on itemsGrid, which is set only in Show's animation callback.
		for (var i = 0; i < itemsGrid.transform.childCount; i++) {
			Destroy(itemsGrid.transform.GetChild(i).gameObject);
		}
		// Destroy takes effect at the end of the frame, so detaching empties the grid now and a
		// later rebuild or Reposition does not count the dying items.
		itemsGrid.transform.DetachChildren();
		
		UnityHelp.PlayWindowScaleOutAnimation(gameObject, null, null, null);
	}

	private void InitUI()
	{
		itemsGrid = transform.FindChild ("CenterInfoBox/ScrollView/Grid").GetComponent<UIGrid> ();
	}

	IEnumerator CreatePlayerItems()
	{
		if (!AssetsManager.GetInstance ().IsExistUIObjectAsset ("ItemGoodsUI")) {
			yield return StartCoroutine (AssetsManager.LoadAssetBundle ("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
		}

		for (var i = 0; i < itemsGrid.transform.childCount; i++) {
			Destroy(itemsGrid.transform.GetChild(i).gameObject);
		}
		itemsGrid.transform.DetachChildren();

		transform.FindChild("CenterInfoBox/Bg_Title").GetComponent<UISprite>().color = UnityHelp.COLOR_RED;
		transform.FindChild("CenterInfoBox/Bg_Title/Label_Title").GetComponent<UILabel>().text = UnityHelp.COLORString_RED + selectPlayerInfo.select_name + "[-]";

		List<uint> selectPackPlayerModelIdList = StandardDataScript.GetInstance().GetSelectPackIdListByPackId(selectPlayerInfo.select_pack_id);
		selectPackPlayerModelIdList = SortModelIdList(selectPackPlayerModelIdList);

		GameObject goodsUIPre = AssetsManager.GetInstance ().GetUIObject ("ItemGoodsUI", string.Empty);
		if (goodsUIPre == null) {
			Debug.Log("ItemGoodsUI 加载失败");
		}

		foreach (uint goodsId in selectPackPlayerModelIdList) {
			Transform ins_goosUIPre = Instantiate (goodsUIPre.transform) as Transform;
			ins_goosUIPre.parent = itemsGrid.transform;
			ins_goosUIPre.localPosition = Vector3.zero;
			ins_goosUIPre.localScale = Vector3.one;
			ins_goosUIPre.gameObject.SetActive (true);

			// Each pack entry becomes a single goods item of type 8 that carries the player model
			// id.
			PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
			goods.goods_id = goodsId;
			goods.goods_num = 1;
			goods.goods_type = 8;
			ins_goosUIPre.GetComponent<ItemGoodsUI>().SetGoodsInfo(goods, true, transform, true, false);
		}

		// Runs after all items are parented, so the grid lays out the full set at once.
		itemsGrid.Reposition ();

		yield return null;
	}
	
	public override void ButtonClick (string btnName)
	{
		base.ButtonClick (btnName);

		switch (btnName) {
			case "Btn_Close":
			case "Mask":
				Hide();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Bubble sort in place by descending quality, swapping only on a strict less-than, so equal
	/// qualities keep their table order; e.g. qualities 3,5,5,4 end as 5,5,4,3. It returns the same
	/// list it was given.
	/// </summary>
	private List<uint> SortModelIdList(List<uint> srcList)
	{
		for (int i = 1; i < srcList.Count; i++) {
			for (int j = 0; j < srcList.Count - i; j++) {
				PlayerInfoBase playerInfo = StandardDataScript.GetInstance ().GetPlayerBaseInfoByID (srcList[j]);
				PlayerInfoBase playerInfo2 = StandardDataScript.GetInstance ().GetPlayerBaseInfoByID (srcList[j+1]);

				if (playerInfo.quality < playerInfo2.quality) {
					uint temp = srcList [j];
					srcList [j] = srcList [j + 1];
					srcList [j + 1] = temp;
				}
			}
		}
		
		return srcList;
	}
}
