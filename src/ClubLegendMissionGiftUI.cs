/*
 * A popup that previews the rewards of a club legend mission: a first row for the pass gift, then
 * one row for each rank reward entry of that mission. Show unboxes the mission id and, once the
 * scale-in animation finishes, registers the window, runs InitUI and dims the mask. InitUI sets
 * the title and tip, finds the row template and starts a coroutine that ensures the ItemGoodsUI
 * bundle is loaded. The coroutine clones the template for each row, fills its goods through
 * SetGiftItems, and repositions the outer grid at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClubLegendMissionGiftUI : UIRootControl
{
	DataManager commonDataManager;				// 公共数据
	ClubDataManager clubDataManager;			// 工会数据
	
	/// <summary>
	/// A child row used as the template; each reward row is a clone of it.
	/// </summary>
	Transform GiftPreviewPrefab;				// 礼品预览预制体
	
	uint missionId;								// 关卡id
	
	public void Show (object param = null)
    {
		// The unboxing cast requires a boxed uint; null or another type throws.
		missionId = (uint)param;
		
		clubDataManager = ClubDataManager.GetInstance() as ClubDataManager;
		
		// 弹出框动画回调
		EventDelegate.Callback callback = 
				delegate () {
					UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLegendMissionGiftUI);
					// 初始化界面
					InitUI();
					
					// The mask is dimmed to 0.95 alpha only after the window has finished scaling
					// in.
					this.transform.Find ("BG/Mask").GetComponent<UISprite>().alpha = 0.95f;
				};
		
		// 播放弹出框动画
		UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, callback, null, UnityHelp.GetFitScreenScale());
	}
	
	// 初始化界面
	private void InitUI()
	{
		// 公共数据
		commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager>();
		
		// 标题
		transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
		
		// 提示
		transform.FindChild("BG/Sp_TopBg/Label_Tip").GetComponent<UILabel>().text = "[d2a138]" + UnityHelp.GetTipsStringById(2367) + "[-]";
		
		GiftPreviewPrefab = transform.FindChild("ClubLegendMissionGiftItem");

		StartCoroutine(CreateSelectItems ());
	}
	
	//  创建item
	private IEnumerator CreateSelectItems()
    {
        if(!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        Transform grid = transform.FindChild("List/Scroll View/Grid");
		
		// 通关礼品
		Transform item = Instantiate(GiftPreviewPrefab) as Transform;
		// The first row holds the pass gift; it is parented to the list grid with scale and
		// position reset before being activated.
		item.parent = grid;
		item.localScale = Vector3.one;
		item.localPosition = Vector3.zero;
		item.gameObject.SetActive(true);
		
		// 商业联赛信息
		guild_legend_info legendInfo = StandardDataScript.GetInstance().GetClubLegendInfoByMissionId(missionId);
		
		// 礼品信息
		List<PromptGoodsInfoStruct> goodsInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(legendInfo.pass_gift_id);
		
		// 设置名称
		item.FindChild("GiftName").GetComponent<UILabel>().text = "[3a2806]" + UnityHelp.GetTipsStringById(2368) + "[-]";
		// 设置物品
		SetGiftItems(item, goodsInfoList);
		
		// 找到当前赛季的排名奖励列表
		List<guild_rank_info> rankInfoList = StandardDataScript.GetInstance().GetClubLegendRankRewardInfoList((ushort)missionId);
		
		// 各种排名对应的奖励
		foreach(guild_rank_info iter in rankInfoList)
		{
			// 创建
			Transform itemRank = Instantiate(GiftPreviewPrefab) as Transform;
			itemRank.parent = grid;
			itemRank.localScale = Vector3.one;
			itemRank.localPosition = Vector3.zero;
			itemRank.gameObject.SetActive(true);
			
			// 礼品信息
			List<PromptGoodsInfoStruct> goodsInfoListRank = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(iter.reward_gift_id);
			
			// Rank rows are titled with the rank_details text from the rank table instead of a tip
			// string.
			itemRank.FindChild("GiftName").GetComponent<UILabel>().text = "[3a2806]" + iter.rank_details + "[-]";
			
			SetGiftItems(itemRank, goodsInfoListRank);
		}
		
		// The outer grid is repositioned once, after the pass row and every rank row have been
		// added.
		grid.GetComponent<UIGrid>().Reposition();

        yield return null;
    }
	
	// 设置礼品列表
	private void SetGiftItems(Transform item, List<PromptGoodsInfoStruct> goodsInfoList)
	{
		// Relies on the ItemGoodsUI bundle already being loaded, which the coroutine ensures
		// before any row is filled.
		GameObject goodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
		
		Transform goodsList = item.FindChild("Scroll View/Grid");
		
		foreach (var info in goodsInfoList)
        {
            // Entries with goods_id 0 are skipped, so a gift list of three entries with one zero
            // id shows two icons.
            if (info.goods_id != 0)
            {
                Transform goods = Instantiate(goodsUIPre.transform) as Transform;

                goods.parent = goodsList;
                goods.localScale = Vector3.one;
                goods.localPosition = Vector3.zero;
                goods.gameObject.SetActive(true);

                goods.GetComponent<ItemGoodsUI>().SetGoodsInfo(info, true, null, true, true);
			}
		}
		
		// Each row's inner grid is repositioned after its own goods are added, separately from the
		// outer list grid.
		goodsList.GetComponent<UIGrid>().Reposition();
	}
	
	public void Hide ()
    {
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionGiftUI);
        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
	}
	
	public override void ButtonClick(string btnName)
    {
		base.ButtonClick(btnName);
        switch (btnName)
        {
			// 关闭界面按钮
			case "Btn_Close":
			// The close button and a tap on the mask both close the window.
			case "Mask":
				Hide();
			break;
        }
	}
}
