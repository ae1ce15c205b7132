/*
 * A popup that shows one star-count reward tier of a chapter and lets the player claim it. Show
 * activates the popup, finds the DataManager, caches widgets and sets fixed texts; it must run
 * before SetRewardInfo, which uses those widgets. SetRewardInfo reads the tier's threshold and
 * reward string from the chapter table. It works out the button state from the chapter's star
 * total and the server's received flag, parses the rewards, and spawns goods icons in a coroutine.
 * A click on Btn_Receive blocks input and sends a war request in ForChapterStarReward_5 mode; Mask
 * and Btn_Close close the popup through DataManager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class ChapterStarRewardUI : UIRootControl {
	
	DataManager commonDataManager;
	UILabel tipTxt;  
	Transform goodsContainer;
	Transform receiveBtn;
	uint chapterId;
	
	/// <summary>
	/// State codes read by SetReceiveBtnState: 1 not enough stars, 2 claimable, 3 already claimed.
	/// </summary>
	int ReceiveBtnType;
	ChapterStarRewardType rewardType;

	public void Show(object param = null){
		this.gameObject.SetActive(true);
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		InitUI();
		Init();
	}
	void InitUI(){
		tipTxt = transform.FindChild("Sp_bg/Lb_Text1").GetComponent<UILabel>();
		goodsContainer = transform.FindChild("Sp_bg/Sp_Goods");
		receiveBtn = transform.FindChild("Btn_Receive");
	}
	public void Init(){
		// Texts come from the tips table by id; [000000]...[-] is NGUI colour markup that makes
		// them black.
		transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById (24010);
		transform.FindChild("Btn_Receive/Lb_PromptBox_Determine").GetComponent<UILabel>().text = "[000000]" + UnityHelp.GetTipsStringById(12027) + "[-]";
		transform.FindChild("Sp_bg/Lb_Text2").GetComponent<UILabel>().text = "[000000]" + UnityHelp.GetTipsStringById(24012) + "[-]";
	}

	public void Hide(){
		commonDataManager.CloseFunctionUI("ChapterStarRewardUI");
	}
	public override void ButtonClick(string btnName){
		base.ButtonClick(btnName);
		switch(btnName){
		case "Mask":
		case "Btn_Close":
			this.Hide();			
			break;
		case "Btn_Receive":
			GuideDataManager.GetInstance().ClickTriggerNextGuide();
			// Covers the UI root with a block layer before the request is sent.
			commonDataManager.OpenBlocklayer (NGUITools.GetRoot (gameObject).transform);
			// Sends chapterId and chapterId * 6, so chapter 3 sends 3 and 18.
			UnityHelp.SendWar(chapterId, chapterId * 6, (int)WarModeType.ForChapterStarReward_5, rewardType); //service 领奖回调那里有解锁
			break;
		}
	}

	public void SetRewardInfo(short chapterID, ChapterInfor serverChapterInfo, ChapterStarRewardType _rewardType){
		this.chapterId = (uint)chapterID;
		this.rewardType = _rewardType;
		// 界面显示信息从querychapterinfo 协议 获取了服务器标记的领取状态
        // 读表获取相应物品信息
        Local_ChapterDescription tmpChapterInfo =  StandardDataScript.GetInstance().GetChapterDescriptionFormId(chapterID);
        int chapterPassStarCnt = RoleManager.getInstance().GetChapterPassStarByChapterId((uint)chapterID); 

        // Stays empty if _rewardType matches no case, so no goods are shown.
        string[] rewards = new string[] { };
        string tmpTipTxt = UnityHelp.GetTipsStringById(24011);
        switch (_rewardType)
        {
            case ChapterStarRewardType.StarReward_18:
                tmpTipTxt = UnityHelp.GetTipsStringById(24011);
                tipTxt.text = string.Format(PublicFunction.GetInstance().RemoveZero(tmpTipTxt), 18);
                rewards = PublicFunction.GetInstance().GetSplitStr(tmpChapterInfo.reward_3, '|');
                // With 14 stars, the 18 tier is state 1 while the 12 tier is state 2 unless
                // bReceive12 is 1.
                if (chapterPassStarCnt >= 18)
                {
                    if (serverChapterInfo.bReceive18 == 1) // 已领取
                        ReceiveBtnType = 3;
                    else
                        ReceiveBtnType = 2;  // 可以领取
                }
                else // 不可领
                    ReceiveBtnType = 1;
                break;
            case ChapterStarRewardType.StarReward_12:
                tmpTipTxt = UnityHelp.GetTipsStringById(24011);
                tipTxt.text = string.Format(PublicFunction.GetInstance().RemoveZero(tmpTipTxt), 12);
                rewards = PublicFunction.GetInstance().GetSplitStr(tmpChapterInfo.reward_2, '|');

                if (chapterPassStarCnt >= 12)
                {
                    if (serverChapterInfo.bReceive12 == 1) // 已领取
                        ReceiveBtnType = 3;
                    else
                        ReceiveBtnType = 2;  // 可以领取
                }
                else // 不可领
                    ReceiveBtnType = 1;
                break;
            case ChapterStarRewardType.StarReward_6:
                // Chapter 1's first tier needs 9 stars instead of 6, yet still uses reward_1 and
                // bReceive6.
                if (chapterId == 1)
                {
                    tmpTipTxt = UnityHelp.GetTipsStringById(24011);
                    tipTxt.text = string.Format(PublicFunction.GetInstance().RemoveZero(tmpTipTxt), 9);
                    rewards = PublicFunction.GetInstance().GetSplitStr(tmpChapterInfo.reward_1, '|');

                    if (chapterPassStarCnt >= 9)
                    {
                        if (serverChapterInfo.bReceive6 == 1) // 已领取
                            ReceiveBtnType = 3;
                        else
                            ReceiveBtnType = 2;  // 可以领取
                    }
                    else // 不可领
                        ReceiveBtnType = 1;
                }
                else
                {
                    tmpTipTxt = UnityHelp.GetTipsStringById(24011);
                    tipTxt.text = string.Format(PublicFunction.GetInstance().RemoveZero(tmpTipTxt), 6);
                    rewards = PublicFunction.GetInstance().GetSplitStr(tmpChapterInfo.reward_1, '|');

                    if (chapterPassStarCnt >= 6)
                    {
                        if (serverChapterInfo.bReceive6 == 1) // 已领取
                            ReceiveBtnType = 3;
                        else
                            ReceiveBtnType = 2;  // 可以领取
                    }
                    else // 不可领
                        ReceiveBtnType = 1;
                }
                break;
        }
        List<PromptGoodsInfoStruct> goodsInfoList = new List<PromptGoodsInfoStruct>();
        // Entries are split on '|' and each is read as "type,id,num", so "1,1001,5" gives type 1,
        // id 1001, count 5. Empty entries are skipped, and a field that is not a number makes
        // Parse throw.
        for (int i = 0, j = rewards.Length; i < j; i++)
        {
            if (rewards[i] != string.Empty)
            {
                PromptGoodsInfoStruct tmpStructe = new PromptGoodsInfoStruct();
                String[] itemInfos = PublicFunction.GetInstance().GetSplitStr(rewards[i], ',');
                tmpStructe.goods_type = int.Parse(itemInfos[0]);
                tmpStructe.goods_id = uint.Parse(itemInfos[1]);
                tmpStructe.goods_num = int.Parse(itemInfos[2]);
                goodsInfoList.Add(tmpStructe);
            }
        }
        StartCoroutine(ShowGoods(goodsInfoList));
        SetReceiveBtnState(ReceiveBtnType);
	}
	
	IEnumerator ShowGoods(List<PromptGoodsInfoStruct> goodsInfoList){
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            // Loads the ItemGoodsUI bundle only when its UI asset is not already available.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        GameObject goodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        if (goodsUIPre == null)
        {
            Debug.Log("ItemGoodsUI 加载失败");
        }


		// Icons sit 140 apart starting at -140 (-140, 0, 140, ...); items with a count of zero or
		// less take no slot.
		int startPos = -140; 
		foreach(PromptGoodsInfoStruct goods in goodsInfoList){
			if(goods.goods_num <= 0)
				continue;
			Transform ins_goosUIPre = Instantiate(goodsUIPre.transform) as Transform;
			ins_goosUIPre.parent = goodsContainer;
			ins_goosUIPre.localPosition = new Vector3(startPos, 10, 0);
			ins_goosUIPre.localScale = Vector3.one;
			ins_goosUIPre.gameObject.SetActive(true);
			ins_goosUIPre.GetComponent<ItemGoodsUI>().SetGoodsInfo(goods, true, transform);
			startPos += 140;
		}
	}
	
	void SetReceiveBtnState(int btnState){
		switch(btnState){
		// Greys out the button and clears its controller so clicks do nothing.
		case 1: 
			receiveBtn.GetComponent<UISprite>().spriteName = "btn_disable";
			receiveBtn.FindChild("Lb_PromptBox_Determine").GetComponent<UILabel>().text = "[000000]" +  UnityHelp.GetTipsStringById(12027) + "[-]";
			receiveBtn.GetComponent<UIButtonControl>().uiRootControl = null;
			break;
		case 2:
			// Only restores click routing; the sprite and label keep their current look.
			receiveBtn.GetComponent<UIButtonControl>().uiRootControl = this;
			break;
		case 3:
			// Clearing the atlas hides the button sprite and leaves only the coloured tip text.
			receiveBtn.GetComponent<UISprite>().atlas = null; 
			receiveBtn.FindChild("Lb_PromptBox_Determine").GetComponent<UILabel>().text = "[eeaa00]" + UnityHelp.GetTipsStringById(62) + "[-]";
			receiveBtn.GetComponent<UIButtonControl>().uiRootControl = null;
			break;
		}
	}

}
