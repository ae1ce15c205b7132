/*
 * Builds the challenge rules panel and then scales it in. The panel shows the reward tier for the
 * current rank with its gift items, and rule text assembled from six tips. It also shows a table
 * of every tier's rewards, which is built only on the first open. Opening adds the panel to
 * UIPageManager's list of shown UIs, and Hide removes it.
 */
using UnityEngine;

public class RuleBoardUI : UIRootControl 
{
    public Transform trans_hint;

    public void Show(object param = null)
    {
        InitUI();
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, transform.FindChild("BG/Mask").GetComponent<UISprite>());
    }

    private void InitUI()
    {
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31026);
        //当前排名信息
        ChallengeRankInfo rankInfo = StandardDataScript.GetInstance().GetChallengeRankInfoByRank(ChallengeManager.GetInstance().currentRank);
        // The goods item template is fetched once and cloned for every reward item in both
        // sections.
        GameObject gObj_item = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        Transform trans_currentReward = transform.FindChild("ScrollView/AwardRule");

        //未挑战过
        if (rankInfo.challenge_rank == 0)
        {
            trans_hint.gameObject.SetActive(false);
        }
        else
        {
            trans_hint.gameObject.SetActive(true);
            // The daily reward gift for the player's tier supplies the items listed in the hint.
            Gift_reward_info giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(rankInfo.daily_reward_gift_id);
            //排名
            string rank = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(18009)), rankInfo.rank_details);
            trans_hint.FindChild("Lb_Hint").GetComponent<UILabel>().text = rank;//显示奖励档次

            Transform trans_grid = trans_hint.FindChild("Grid");
            // Old items are detached before their deferred destruction, so the grid repositioned
            // below contains only the new items.
            for (int c = trans_grid.childCount - 1; c >= 0; c--)
            {
                Transform oldItem = trans_grid.GetChild(c);
                oldItem.parent = null;
                Destroy(oldItem.gameObject);
            }
            //显示排名奖励
            AddItem(giftInfo.reward_item1_id, giftInfo.reward_item1_num, giftInfo.reward_item1_type, trans_grid, gObj_item.transform);
            AddItem(giftInfo.reward_item2_id, giftInfo.reward_item2_num, giftInfo.reward_item2_type, trans_grid, gObj_item.transform);
            AddItem(giftInfo.reward_item3_id, giftInfo.reward_item3_num, giftInfo.reward_item3_type, trans_grid, gObj_item.transform);
            AddItem(giftInfo.reward_item4_id, giftInfo.reward_item4_num, giftInfo.reward_item4_type, trans_grid, gObj_item.transform);
            AddItem(giftInfo.reward_item5_id, giftInfo.reward_item5_num, giftInfo.reward_item5_type, trans_grid, gObj_item.transform);
            AddItem(giftInfo.reward_item6_id, giftInfo.reward_item6_num, giftInfo.reward_item6_type, trans_grid, gObj_item.transform);
            trans_grid.GetComponent<UIGrid>().repositionNow = true;
        }

        transform.FindChild("ScrollView/Rule/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31026);
        string info = string.Empty;
        // Appends tips 31029 through 31034, six strings, each followed by a newline.
        for(short i = 31029; i <= 31034; i++)
        {
            info += UnityHelp.GetTipsStringById(i)+'\n';
        }
        transform.FindChild("ScrollView/Rule/Lb_Content").GetComponent<UILabel>().text = info;
       
        // This check runs before the title is set, so it only passes on the first build.
        if (trans_currentReward.FindChild("Lb_Title").GetComponent<UILabel>().text == string.Empty)  //(未初始化)标题为空时初始化
        {
            trans_currentReward.FindChild("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31035);
            trans_currentReward.FindChild("Lb_Hint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31036);
            // Award serves as the row template. Its position is the origin from which every cloned
            // row and the NoAward row are offset.
            Transform trans_Award = trans_currentReward.FindChild("Award");
            //获取所有排名信息
            System.Collections.Generic.List<ChallengeRankInfo> rankInfoList = StandardDataScript.GetInstance().GetChallengeRankInfo();

            int index = 0;
            // Every tier except the last gets a cloned Award row, each 120 units below the
            // previous one. With four tiers, the rows sit at offsets 0, -120 and -240.
            for (int i = 0; i < rankInfoList.Count-1; i++)
            {
                // The clone is parented to AwardRule alongside Award and is activated explicitly
                // below.
                Transform newitem = Instantiate(trans_Award) as Transform;
                newitem.parent = trans_currentReward;
                newitem.localScale = Vector3.one;
                newitem.localPosition = new Vector3(trans_Award.localPosition.x, trans_Award.localPosition.y - 120 * index, trans_Award.localPosition.z);
                Transform trans_grid = newitem.FindChild("Grid");
                newitem.FindChild("Lb_Rank").GetComponent<UILabel>().text = rankInfoList[i].rank_details;
                Gift_reward_info giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(rankInfoList[i].daily_reward_gift_id);
                AddItem(giftInfo.reward_item1_id, giftInfo.reward_item1_num, giftInfo.reward_item1_type, trans_grid, gObj_item.transform);
                AddItem(giftInfo.reward_item2_id, giftInfo.reward_item2_num, giftInfo.reward_item2_type, trans_grid, gObj_item.transform);
                AddItem(giftInfo.reward_item3_id, giftInfo.reward_item3_num, giftInfo.reward_item3_type, trans_grid, gObj_item.transform);
                AddItem(giftInfo.reward_item4_id, giftInfo.reward_item4_num, giftInfo.reward_item4_type, trans_grid, gObj_item.transform);
                AddItem(giftInfo.reward_item5_id, giftInfo.reward_item5_num, giftInfo.reward_item5_type, trans_grid, gObj_item.transform);
                AddItem(giftInfo.reward_item6_id, giftInfo.reward_item6_num, giftInfo.reward_item6_type, trans_grid, gObj_item.transform);
                trans_grid.GetComponent<UIGrid>().repositionNow = true;
                newitem.gameObject.SetActive(true);

                index++;
            }
            
            // index now equals the number of cloned rows, so the NoAward row lands one step below
            // the last one. With four tiers it sits at offset -360.
            trans_currentReward.FindChild("NoAward").localPosition = new Vector3(trans_Award.localPosition.x, trans_Award.localPosition.y - 120 * index, trans_Award.localPosition.z);
            // The last tier is shown as its top_rank followed by "+", with tip 31038 in place of
            // reward items.
            trans_currentReward.FindChild("NoAward/Lb_Rank").GetComponent<UILabel>().text = rankInfoList[rankInfoList.Count - 1].top_rank + "+";
            trans_currentReward.FindChild("NoAward/Lb_Content").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31038);
        }
        // Paired with the Remove in Hide.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ChallengeRuleDescUI);

        // The scroll view returns to its start on every open.
        transform.FindChild("ScrollView").GetComponent<UIScrollView>().ResetPosition();
    }

    private void AddItem(uint itemId, uint num, byte type, Transform trans_grid, Transform trans_itemGoodsUI)
    {
        // A zero id or zero count marks an empty slot and creates nothing.
        if (itemId > 0 && num > 0)
        {
            Transform newItem = Instantiate(trans_itemGoodsUI) as Transform;
            newItem.parent = trans_grid;
            newItem.gameObject.SetActive(true);
            newItem.localPosition = Vector3.zero;
            newItem.localRotation = Quaternion.Euler(Vector3.zero);
            newItem.localScale = Vector3.one;

            PromptGoodsInfoStruct itemGoodsInfo = new PromptGoodsInfoStruct();
            itemGoodsInfo.goods_id = itemId;
            itemGoodsInfo.goods_num = (int)num;
            itemGoodsInfo.goods_type = type;
            newItem.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemGoodsInfo);
        }
    }

    /// <summary>
    /// Unregisters the panel before deactivating it. No built content is destroyed, so the reward
    /// table survives to the next open.
    /// </summary>
    private void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ChallengeRuleDescUI);
        gameObject.SetActive(false);
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
            UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, delegate()
            {
                Hide();
            }, transform.FindChild("BG/Mask").GetComponent<UISprite>());
            break;
        }
    }
}
