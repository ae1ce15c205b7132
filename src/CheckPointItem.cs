/*
 * Drives one checkpoint row of a chapter list. Awake caches the row's labels, sprites and star and
 * reward transforms by fixed child paths. SetCheckPointItemData then fills them from
 * smallChapterDesc and chapterinfor, which must be assigned before that call. setState picks the
 * button sprite, size and background from a WARTYPE, and isBtnEnabled, decided while filling data,
 * controls the button collider. changeChallengeNum and resetPassNum later update the attempt
 * counter and state, and SetWinCondition and SetWinWillReward fill the TextBox detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckPointItem : MonoBehaviour {
	public Local_ChapterSmallDescription smallChapterDesc; 
	public ChapterInfor chapterinfor;
	public int this_index;
	public short game_id;
	//data
	public WARTYPE curType = WARTYPE.WARTYPE_NULL;
	public bool isShowDesc = false;
	//ui
	private UILabel Name;
	private UISprite itemBg;
	private Transform extractCardFlag;
	private UISprite Btn_Universal;
	private bool isBtnEnabled = false;
	private Transform[] curPassStarList;

	private Transform TextBox;
	private UILabel Label_WinCondition;
	private bool bHasAdapteWinConditionPos = false;
	private Transform[] nextPassStarList;
	private UILabel Label_Power_Value;
	private UILabel Label_Challenge_Value;
	private UILabel Label_EXP_Value;
	private UILabel Label_Coin_Value;
	private UILabel Label_content;
	private UISprite Sprite_Content_BlackBg;
	private Transform[] RewardGoods;

	/// <summary>
	/// FindChild returns null for a missing path, so a renamed child breaks the chained
	/// GetComponent calls here. The star and reward lookups just store null and fail only when
	/// later activated.
	/// </summary>
	void Awake(){
		Name = transform.FindChild("Name").GetComponent<UILabel>();
		itemBg = transform.FindChild("ItemBg").GetComponent<UISprite>();
		extractCardFlag = transform.FindChild ("Sp_SelectCardFlag");
		itemBg.atlas = AtlasManager.GetInstance().GetAtlas("TournamenUIAtlas");
		Btn_Universal = transform.FindChild("Btn").GetComponent<UISprite>();
		Btn_Universal.atlas = AtlasManager.GetInstance().GetAtlas("TournamenUIAtlas");

		TextBox = transform.FindChild("TextBox");
		Label_WinCondition = TextBox.FindChild("Bg_Black/GO_WinCondition/Label_WinDesc").GetComponent<UILabel>();
		Label_Power_Value = TextBox.FindChild("Bg_White/Bg_Physical/Value").GetComponent<UILabel>();
		Label_Challenge_Value = TextBox.FindChild("Bg_White/Bg_ChallengeNum/Value").GetComponent<UILabel>();
		Label_EXP_Value = TextBox.FindChild("Bg_White/Bg_Exp/Value").GetComponent<UILabel>();
		Label_Coin_Value = TextBox.FindChild("Bg_White/Bg_Money/Value").GetComponent<UILabel>();
		Label_content = TextBox.FindChild("Bg_Black/Content").GetComponent<UILabel>();
		Sprite_Content_BlackBg = TextBox.FindChild("Bg_Black").GetComponent<UISprite>();
		
		// Three slots, matching the three-star cap that setStar, SetWinCondition and resetPassNum
		// work with.
		curPassStarList = new Transform[3];
		curPassStarList[0] = transform.FindChild("Star1_get");
		curPassStarList[1] = transform.FindChild("Star2_get");
		curPassStarList[2] = transform.FindChild("Star3_get");

		nextPassStarList = new Transform[3];
		nextPassStarList[0] = TextBox.FindChild("Bg_Black/GO_WinCondition/Star_1");
		nextPassStarList[1] = TextBox.FindChild("Bg_Black/GO_WinCondition/Star_2");
		nextPassStarList[2] = TextBox.FindChild("Bg_Black/GO_WinCondition/Star_3");

		// Four slots; SetWinWillReward never shows more goods than this.
		RewardGoods = new Transform[4];
		RewardGoods[0] = TextBox.FindChild("Bg_Black/GO_GoodsReward/Sp_Goods_1");
		RewardGoods[1] = TextBox.FindChild("Bg_Black/GO_GoodsReward/Sp_Goods_2");
		RewardGoods[2] = TextBox.FindChild("Bg_Black/GO_GoodsReward/Sp_Goods_3");
		RewardGoods[3] = TextBox.FindChild("Bg_Black/GO_GoodsReward/Sp_Goods_4");
	}

	public void SetCheckPointItemData(){
		// The collider is switched off and the panel hidden first, so a row whose smallChapterDesc
		// is null stays inert.
		curType = WARTYPE.WARTYPE_NULL;
		Btn_Universal.transform.GetComponent<BoxCollider>().enabled = false;
		TextBox.gameObject.SetActive(false);
		if (null != smallChapterDesc) {
			Name.text = this_index + "." + smallChapterDesc.game_name;
			Label_Power_Value.text = smallChapterDesc.consume_stamina.ToString();

			// An iChallengeNum of -1 is shown as no attempts and no stars, in the PVE state.
			if(chapterinfor.iChallengeNum == -1){
				if(smallChapterDesc.time_limit == 0){ //无限次
					Label_Challenge_Value.text = UnityHelp.GetTipsStringById(1031);
				}else{
					Label_Challenge_Value.text = "0/" + smallChapterDesc.time_limit.ToString();
				}
				setState(WARTYPE.WARTYPE_PVE);
				setStar(0);
			}else{
				// Writes 0 back into the shared chapterinfor, so SetWinCondition and resetPassNum
				// see 0 rather than -1.
				if(chapterinfor.iStar == -1){
					chapterinfor.iStar = 0;
				}
				if(smallChapterDesc.time_limit == 0){ //无限次
					Label_Challenge_Value.text = UnityHelp.GetTipsStringById(1031);
					if(chapterinfor.iStar < 3){
						 setState(WARTYPE.WARTYPE_PVE);
					}else{
						setState(WARTYPE.WARTYPE_SPECIAL);
					}
				}else{
					Label_Challenge_Value.text = " 0/" + smallChapterDesc.time_limit.ToString();
					UnityEngine.Debug.LogWarning(smallChapterDesc.game_id + " 次数:" + chapterinfor.iChallengeNum);
					if(chapterinfor.iStar < 3){
						setState(WARTYPE.WARTYPE_PVE);
					}else{
						setState(WARTYPE.WARTYPE_SPECIAL);
					}

					// With time_limit 5: a count of 3 shows "3 / 5" and keeps the state, a count
					// of 5 shows "5 / 5" and switches to RESET, and 0 or anything above 5 keeps
					// the " 0/5" text.
					if(chapterinfor.iChallengeNum > 0 && chapterinfor.iChallengeNum < smallChapterDesc.time_limit){
						Label_Challenge_Value.text = chapterinfor.iChallengeNum.ToString() + " / " + smallChapterDesc.time_limit.ToString();
					}else if(chapterinfor.iChallengeNum == smallChapterDesc.time_limit){
						Label_Challenge_Value.text =  smallChapterDesc.time_limit.ToString() + " / " + smallChapterDesc.time_limit.ToString();
						setState(WARTYPE.WARTYPE_RESET);
					}
				}
				setStar(chapterinfor.iStar);
			}

			// Shown EXP scales with group level, e.g. reward_exp 10 at level 12 gives 120.
			Label_EXP_Value.text = ( smallChapterDesc.reward_exp * RoleManager.getInstance().GetGroupLv() ).ToString() ;
			Label_Coin_Value.text = smallChapterDesc.reward_gold.ToString();
			Label_content.text = smallChapterDesc.game_describe;
			// The earlier setState calls ran with the old isBtnEnabled value, so each branch calls
			// setState(curType) again to apply the new collider and background choice. The first
			// game of big chapter 1 is enabled without an unlock check.
			if(smallChapterDesc.game_id == StandardDataScript.GetInstance().GetGameInfoListByBigChapterId(1)[0].game_id){
				isBtnEnabled = true;
				setState(curType);
			}
			else if(CanCurItemChallenge(smallChapterDesc.game_id)){
				isBtnEnabled = true;
				setState(curType);
			}else{
				isBtnEnabled = false;
				setState(curType);
			}
		}
	}

	/// <summary>
	/// With time_limit 3, num 2 shows "2 / 3" and returns false, while num 4 shows "3 / 3",
	/// switches to RESET and returns true. A null description or a time_limit of 0 changes nothing.
	/// </summary>
	public bool changeChallengeNum(short num){ //是否是满次
		if(smallChapterDesc != null && smallChapterDesc.time_limit != 0){
			if(num < smallChapterDesc.time_limit){
				Label_Challenge_Value.text = num + " / " + smallChapterDesc.time_limit.ToString();
				return false;
			}else{
				Label_Challenge_Value.text = smallChapterDesc.time_limit.ToString() + " / " + smallChapterDesc.time_limit.ToString();
				setState(WARTYPE.WARTYPE_RESET); //重置
				return true;
			}

		}
		return false;
	}

	private void setStar(int num){
		// num 2 shows the first two stars and hides the third; values above 3 show all three, and
		// 0 or less shows none.
		for(int i = 0; i < 3; i++){
			if(i < num){
				curPassStarList[i].gameObject.SetActive(true);
			}else{
				curPassStarList[i].gameObject.SetActive(false);
			}
		}
	}

	public void setState(WARTYPE type){
		curType = type;
		// The collider follows isBtnEnabled before the switch, so the chapter-1 SPECIAL branch
		// below can still turn it off.
		Btn_Universal.transform.GetComponent<BoxCollider>().enabled = isBtnEnabled;
		// Depends on smallChapterDesc, so setState must not be called before that field is set.
		if(smallChapterDesc.is_end == 1 && smallChapterDesc.chapter_id >= 2){
			extractCardFlag.gameObject.SetActive(true);
		}else{
			extractCardFlag.gameObject.SetActive(false);
		}

		switch(type){
			case WARTYPE.WARTYPE_PVE:{ //通用
					Btn_Universal.width = 98;
					Btn_Universal.height = 49;
					if(isBtnEnabled){
						if(smallChapterDesc.is_end == 1 && smallChapterDesc.chapter_id >= 2){
							itemBg.spriteName = "btn_bg_03";
						}else{
							itemBg.spriteName = "btn_bg_02";
						}
						Btn_Universal.spriteName = "pro_Challenge01";
					}else{
						itemBg.spriteName = "btn_bg_04";
						Btn_Universal.spriteName = "pro_Challenge02";
					}
				}break;
			case WARTYPE.WARTYPE_RESET:{
					Btn_Universal.spriteName = "pro_Reset01";
					Btn_Universal.width = 96;
					Btn_Universal.height = 47;
					itemBg.spriteName = "btn_bg_03";
				}break;
			case WARTYPE.WARTYPE_SPECIAL:{ //扫荡
					Btn_Universal.spriteName = "pro_Strafe01";
					Btn_Universal.width = 95;
					Btn_Universal.height = 50;

					if(smallChapterDesc.is_end == 1 && smallChapterDesc.chapter_id >= 2){
						itemBg.spriteName = "btn_bg_03";
					}else if(smallChapterDesc.chapter_id == 1){
						itemBg.spriteName = "btn_bg_06";
						Btn_Universal.spriteName = "ico_pass";
						Btn_Universal.width = 118;
						Btn_Universal.height = 65;
						Btn_Universal.GetComponent<BoxCollider>().enabled = false;
						// The button is disabled here, and the background's own BoxCollider is
						// recentred and resized to 505 by 60.
						BoxCollider bc = itemBg.GetComponent<BoxCollider>();
						bc.center = Vector3.zero;
						bc.size = new Vector3(505.0f, 60.0f, 0.0f);
					}else{
						itemBg.spriteName = "btn_bg_02";
					}
				}break;
			case WARTYPE.WARTYPE_RECEIVE:{ //领取奖励 宝箱
					// The button is shrunk to 1×1 with no sprite, but its collider still follows
					// isBtnEnabled.
					Btn_Universal.width = 1;
					Btn_Universal.height = 1;
					itemBg.spriteName = "bg_reward_item";
					Btn_Universal.spriteName = string.Empty;
				}break;
			// Any other value, including WARTYPE_NULL, only updates the collider and the card
			// flag.
			default:break;
		}
	}

	public void SetWinCondition(){
		//根据当前关卡星级显示 隐藏下一关
		int curStar = chapterinfor.iStar;
		int nextStar = 0;
		// Shows one star more than earned, capped at three: curStar 1 lights two target stars.
		// Stars are only ever activated here, never hidden.
		if(curStar <= 2){
			nextStar = curStar + 1;
		}else{
			nextStar = curStar;
		}

		for(int i = 0;i<nextStar;i++){
			nextPassStarList[i].gameObject.SetActive(true);
		}
		
		short value = 0;
		switch(curStar){
			case 0:
				Label_WinCondition.text = UnityHelp.GetTipsStringById(1009); //消灭全部敌人
				break;
			case 1:{
				// Integer halving, so an achieve_vuale of 7 gives a one-star target of 3.
				value = smallChapterDesc.achieve_vuale;
				value /= 2;
			}break;
			case 2:
			case 3:{
				value = smallChapterDesc.achieve_vuale;
			}break;
		}
		if(curStar > 0){
			Label_WinCondition.text = smallChapterDesc.achieve_describe + value;
			if(smallChapterDesc.achieve_type == 4){
				Label_WinCondition.text = smallChapterDesc.achieve_describe + value + "%";
			}
		}
		// The shift is applied once per instance: with nextStar 2 the label moves 35 units left,
		// and repeat calls leave it where it is.
		if(!bHasAdapteWinConditionPos){
			bHasAdapteWinConditionPos = true;
			Label_WinCondition.transform.localPosition -= new Vector3(35,0,0) * (3-nextStar);
		}
	}
	
	public void SetWinWillReward(){
		// reward_item is split into goods on '|' and ','. goods_type is forced to 1 for each shown
		// entry before it goes to ItemGoodsUI.
		List<PromptGoodsInfoStruct> goods = UnityHelp.GetGoodsListFromString(smallChapterDesc.reward_item,'|',',');
		int nCnt = goods.Count>4? 4 : goods.Count;
		if(nCnt >0){
			for(int i=0;i<nCnt;++i){
				RewardGoods[i].gameObject.SetActive(true);
				goods[i].goods_type = 1;
				RewardGoods[i].GetComponent<ItemGoodsUI>().SetGoodsInfo(goods[i],true);
			}
		}else{
			// With no goods, the reward caption is hidden and the four slots keep their current
			// active state.
			TextBox.FindChild("Bg_Black/GO_GoodsReward/Label").gameObject.SetActive(false);
		}
	}

	public void resetPassNum(){ //重置挑战次数
		// Games without a limit are left untouched. Otherwise the shared chapterinfor counter is
		// cleared, and the row returns to SPECIAL at three stars or to PVE below that.
		if(smallChapterDesc.time_limit != 0){
			chapterinfor.iChallengeNum = 0;
			Label_Challenge_Value.text = " 0/ " + smallChapterDesc.time_limit.ToString();
			if(chapterinfor.iStar == 3){
				setState(WARTYPE.WARTYPE_SPECIAL);
			}else{
				setState(WARTYPE.WARTYPE_PVE);
			}
		}
	}

	private bool CanCurItemChallenge(short gameid){ //当前小关id
		// Unlocked when any record in the role's chapter list matches the unlock_requirement of
		// this item's description and has at least one star. The description lookup uses the
		// game_id field.
		List<ChapterInfor> CList = RoleManager.getInstance().m_ChapterInfor;
		foreach(ChapterInfor item in CList){
			if(item.uGameID == StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId(game_id).unlock_requirement 
			   && item.iStar > 0)
				return true;
		}
		return false;
	}

	private bool CanCurItemGetReward(){
		return false;
	}

}
