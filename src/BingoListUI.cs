/*
 * One row of the bingo reward list, showing a gift's name, its goods and a claim button. The
 * owning panel calls initView with the bingo count and gift id right after instantiating the row.
 * That happens before Start, whose coroutine loads the goods-item prefab and reads GiftID. The
 * panel later drives the button through setBtnstate and setBtnLabel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BingoListUI : UIRootControl { 
	
	Transform tfGrid;
	
	Transform tfName;
	
	Transform tfBtn;
	
	Transform tfBtnLabel;
	
	GameObject tempItemGoodsUI;

	uint giftid;
	
	/// <summary>
	/// Bingo count this row stands for; it is the key sent when claiming.
	/// </summary>
	ushort giftkey;
	
	public uint GiftID{
		get{return giftid;}
		set{giftid = value;}
	}
	
	public ushort GiftKey{
		get{return giftkey;}
		set{giftkey = value;}
	}
	
	void Awake(){
		tfGrid = transform.Find("ScrollView/Grid");
		tfName = transform.Find("Sp_BG/name");
		tfBtn = transform.Find ("Btn_Receive");
		tfBtnLabel = tfBtn.Find ("Label");
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadAwardListUI());
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Must run before Start, since LoadAwardListUI reads GiftID.
	/// </summary>
	public void initView(ushort keyD, uint id){
		GiftKey = keyD;
		GiftID = id;
	}
	
	IEnumerator LoadAwardListUI() {
		 
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")) {
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
		}
		
		tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
		
		Gift_reward_info gift = StandardDataScript.GetInstance().GetGiftRewardById(GiftID);
		tfName.GetComponent<UILabel>().text = gift.gift_name;
		List<PromptGoodsInfoStruct> itemInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(GiftID);
		for (int i = 0; i < itemInfoList.Count; ++i) {
			Transform ItemGoodsUI = Instantiate(tempItemGoodsUI.transform) as Transform;
			ItemGoodsUI.parent = tfGrid.transform;
			ItemGoodsUI.gameObject.SetActive(true);
			// Items all start at the origin; setting repositionNow below lets UIGrid lay them out.
			ItemGoodsUI.localPosition = Vector3.zero;
			ItemGoodsUI.localRotation = Quaternion.Euler(Vector3.zero);
			ItemGoodsUI.localScale = Vector3.one;
			ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfoList[i],true,NGUITools.GetRoot(gameObject).transform);
		}
		tfGrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	public override void ButtonClick(string name, GameObject gameObject) {
		
		switch (name) {
		case "Btn_Receive":
			// Only the request is sent here; the reply goes to the handler registered for bingo
			// rewards, which refreshes this row.
			sendReward(GiftKey);
			break;
		default:
			break;

		}
	}
	
	void sendReward(ushort id = 100){
		if( id<0 ){
			return;
		}
		byte[] buffer = new byte[sizeof(ushort)];
		int index = 0;
		System.BitConverter.GetBytes(id).CopyTo(buffer, index);
		index += sizeof(ushort);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_REWARD_P, buffer);
	}
	
	public void setBtnstate( bool bl ){
		
		// Turning off the collider stops a disabled button from receiving clicks, in addition to
		// swapping its sprite.
		tfBtn.GetComponent<BoxCollider>().enabled=bl;
		if( bl ){
			tfBtn.GetComponent<UISprite>().spriteName = "btn_Normal_02";
		}else{
			tfBtn.GetComponent<UISprite>().spriteName = "btn_disable";
		}
		
	}
	
	public void setBtnLabel( bool bl ){
		if(bl){
			tfBtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(62);
		}else{
			tfBtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
		}
	}

}
