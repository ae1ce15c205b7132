/*
 * Shows the bingo reward table as a scrollable list and lets the player claim rewards one at a
 * time or all at once. Awake builds a map from bingo count to gift from the static tables. Start
 * then loads the row prefab in a coroutine and fills the list. Show must have supplied the BingoUI
 * transform by then, because button states and the claimable count are read from it. Claims go out
 * as a two-byte key. The server reply lands in OnReward, which stores the granted keys and raises
 * a flag that Update turns into refreshed buttons, a goods prompt and a new count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BingoAwardUI : UIRootControl { 
	
	/// <summary>
	/// Transform passed to Show; its BingoUI supplies the completed-bingo list and the claimable
	/// count.
	/// </summary>
	Transform senobj;
	
	private DataManager _dataManager;
	private NetWorkManager _netManager;
	private RoleManager _roleMgr;
	
	Transform TFscroll_view;
	
	/// <summary>
	/// Set by OnReward and cleared by Update, so each reply refreshes the UI once.
	/// </summary>
	bool isRecive = false;
	
	/// <summary>
	/// Reward keys granted by the latest server reply, read by showDialog.
	/// </summary>
	List<ushort> list_reward;
	/// <summary>
	/// Keyed by bingo count and valued by gift id; LoadAwardListUI names each row after its key.
	/// </summary>
	Dictionary<ushort,uint> dic_bingo;
	
	Transform awardLabel;
	Transform awardNum;
	Transform BGLabel;
	Transform btnAllLabel;
	
	void init(){
		_netManager = NetWorkManager.GetInstance ();
		_dataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager> ();
		_roleMgr=RoleManager.getInstance();
		
		TFscroll_view = transform.Find ("Scroll_View");
		awardLabel = transform.Find("AwardNum/Label");
		awardNum = transform.Find("AwardNum/num");
		BGLabel = transform.Find("BG/Label");
		btnAllLabel = transform.Find("Sp_ReceiveAll/Label");
		
		awardLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2217);
		BGLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
		btnAllLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24003);
		
		// Assigning replaces any earlier handler, so only the panel that ran init last receives
		// bingo replies.
		_netManager.OnBingoRewardInfo = OnReward;
		list_reward = new List<ushort>();
		dic_bingo = new Dictionary<ushort,uint>();
		
		getGiftRewardId();
	}

	void getGiftRewardId(){
		List<bingo_reward_info> list = StandardDataScript.GetInstance().GetBingoRewardList();
		foreach( bingo_reward_info info in list ){
			Gift_reward_info giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(info.gift_id);
			// Dictionary.Add throws if two table rows share a bingo_num, so each count must appear
			// once.
			dic_bingo.Add(info.bingo_num,giftInfo.gift_id);
		}
	}
	
	void setAwardNum(){
		uint num = senobj.GetComponent<BingoUI>().CheckReward();
		awardNum.GetComponent<UILabel>().text = num.ToString();
	}
	
	void CreateView(){
		StartCoroutine (LoadAwardListUI ());
	}
	
	void Awake(){
		init ();
	}
	
	// Use this for initialization
	void Start () {
		CreateView();
	}
	
	// Update is called once per frame
	void Update () {
		
		if( isRecive ){
			isRecive = false;
			setBtnState();
			showDialog();
			setAwardNum();
		}
	}
	
	public override void ButtonClick(string btnName, GameObject gameObject) {
		switch (btnName) {
		case "Sp_ReceiveAll"://一键领取
			// The receive-all button sends the fixed key 100 rather than a row's bingo count.
			sendReward(100);
			break;
		case "Sp_CloseBtn":
			Hide ();
			break;
		default:
			break;
		}
	}
	
	void Hide() {
			gameObject.SetActive (false);
			// Destroy takes effect at the end of the frame; deactivating first hides the panel at
			// once.
			Destroy (gameObject);
	}
	
	public void Show(object param = null) {
		
		senobj = param as Transform;
		
		gameObject.SetActive (true);
	}
	
	IEnumerator LoadAwardListUI() {
		 
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BingoListUI")) {
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("BingoListUI", "sceneUI/MainUI/BingoListUI.unity3d"));
		}
		
		
		GameObject listObj = AssetsManager.GetInstance().GetUIObject("BingoListUI");
		int i = 0;
		foreach( KeyValuePair<ushort,uint> value in dic_bingo ){
			Transform listItem = Instantiate(listObj.transform) as Transform;
			listItem.gameObject.SetActive(true);
			listItem.name = value.Key.ToString();
			listItem.parent = TFscroll_view.transform;
			// Rows stack downward 165 units apart, so row i=2 sits at y=-330.
			listItem.localPosition = new Vector3(0f, -165f*i, 0f);
			listItem.localScale = Vector3.one;
			listItem.GetComponent<BingoListUI>().initView(value.Key,value.Value);
			i++;
		}
		// Resetting after every row exists lets the scroll view measure the full content.
		TFscroll_view.GetComponent<UIScrollView>().ResetPosition();
		setBtnState();
		setAwardNum();
	}
	
	private void OnReward(byte[] buffer)
	{
		int index = 0;
		// The reply is a uint32 status, a uint16 count, then that many uint16 reward keys, read in
		// the host's byte order, and a nonzero status drops it. For example, status 0, count 2 and
		// keys 3 and 5 fill eight bytes and add 3 and 5 to both lists.
		uint success = System.BitConverter.ToUInt32(buffer, index);
		index += sizeof(uint);
		if (success != 0)
			return;
		list_reward.Clear ();
		ushort num = System.BitConverter.ToUInt16(buffer, index);
		index += sizeof(ushort);
		ushort gift_key = 0;
		for (int i = 0; i < num; i++)
		{
			gift_key = System.BitConverter.ToUInt16(buffer, index);
			list_reward.Add(gift_key);
			// Recorded on the role as well, so getBingoRewardByType reports these rows as claimed.
			_roleMgr.m_bingoinfo.bingo_Reward.Add(gift_key);
			index += sizeof(ushort);
		}
		// UI changes wait for Update, which runs on the frame loop.
		isRecive = true;
	}
	
	private void showDialog(){
		
		List<PromptGoodsInfoStruct> list = new List<PromptGoodsInfoStruct>();
		// Merges the goods of every granted gift into a single prompt.
		foreach( ushort key in list_reward ){
			bingo_reward_info binfo = StandardDataScript.GetInstance().GetBingoRewardKey(key);
			List<PromptGoodsInfoStruct> listTemp = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(binfo.gift_id);
			list.AddRange(listTemp);
		}
		UnityHelp.ShowPromptBoxByGoods(this,0,list);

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
	
	void setBtnState(){
		
		List<bingo_reward_info> list =	StandardDataScript.GetInstance().GetBingoRewardList();
		List<int> listBingo = senobj.GetComponent<BingoUI>().list_Bingo;
		foreach( bingo_reward_info info in list ){
			// A row is claimable only when its bingo count is within the completed bingos and it
			// is not yet claimed: with 3 completed, row 5 stays disabled. Find depends on rows
			// being named by bingo_num.
			if( info.bingo_num > listBingo.Count || _roleMgr.getBingoRewardByType(info.bingo_num) ){
				TFscroll_view.Find(info.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnstate(false);
			}else{
				TFscroll_view.Find(info.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnstate(true);
			}
			if( _roleMgr.getBingoRewardByType(info.bingo_num) ){
				TFscroll_view.Find(info.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnLabel(true);
			}else{
				TFscroll_view.Find(info.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnLabel(false);
			}
		}

		
	}
	
}
