/*
 * Shows a buyable level-up plan: a list of diamond rewards unlocked by group level, plus a buy
 * panel with the cost, the VIP requirement and a profit percentage. The static isBought and
 * receivedRewardDic are filled from the server by GetInitPlanInfo and cleared by Reset, so they
 * outlive any one window; Init, GetGridOffset and IsShow read them. Show must run first: it binds
 * the buy and claim reply handlers, then the Init coroutine builds the list and sets cost. Buying
 * and claiming each send a request and open a block layer. The reply handlers only update state
 * and raise isReceivedMsg, and Update closes the block layer and reports analytics on the next
 * frame.
 */
using UnityEngine;
using System;
using System.Collections;
using DataTable;
using System.Collections.Generic;

public class GrowUpPlanUI : UIRootControl
{
    /// <summary>
    /// Both prompts in ButtonClick (VIP too low, not enough diamonds) use this tag, and
    /// PromptBoxResponse matches on it to open recharge.
    /// </summary>
    private const short RechargePromptTag = 11;

    PlanRewardListItem selectedItem;
    GameObject buyLayer;

    private bool isReceivedMsg;
    private uint cost;

    /// <summary>
    /// Static, so purchase state survives closing and reopening the window; set by GetInitPlanInfo
    /// or a successful OnBuyPlan, cleared by Reset and at the start of GetInitPlanInfo.
    /// </summary>
    static bool isBought = false;
    /// <summary>
    /// Both key and value are the 1-based reward index already claimed; Dictionary.Add throws if
    /// the same index is added twice.
    /// </summary>
    static Dictionary<int, int> receivedRewardDic = new Dictionary<int, int>();

    private bool isConsumePlan = false;

    void Update()
    {
        // Checked every frame so the buy panel hides as soon as OnBuyPlan marks the plan bought,
        // without reopening the window.
        if(isBought && buyLayer.activeSelf)
        {
            buyLayer.SetActive(false);
        }

        if (isReceivedMsg)
        {
            // Cleared first so each reply flagged by OnReceived or OnBuyPlan is handled exactly
            // once, whether the server reported success or not.
            isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();

            // The claimed item's goods_num is reported as a reward only when its goods id is
            // 30001.
            if (selectedItem != null && selectedItem.goosInfoStruct.goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(selectedItem.goosInfoStruct.goods_num,TalkingDataPlug.Reward.GrowUpPlan);
            }

            // Set only by a successful OnBuyPlan and cleared here, so each purchase is reported
            // once.
            if (isConsumePlan)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.GrowUpPlan.ToString(), 1, 1000f);
                isConsumePlan = false;
            }

        }
    }


    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        UnityHelp.PlaySound(NGUITools.GetRoot(base.gameObject).transform, "sfx_button_1");
        switch (btnName)
        {
            case "Btn_Buy":
                PlanInfo planInfo = StandardDataScript.GetInstance().GetPlanInfo();
                // The VIP level is checked before diamonds. cost stays 0 until Init assigns it, so
                // until then the diamond check passes for any balance.
                if (RoleManager.getInstance().GetVipLV() < planInfo.vip_level)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, RechargePromptTag, 26027, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1,
                                                     UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                }
                else
                {
                    if (RoleManager.getInstance().GetPlayerDiamond() < cost)
                    {
                        UnityHelp.ShowPromptBoxByErrorID(this, RechargePromptTag, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1,
                                                         UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                    }
                    else
                    {
                        SendBuyPlanMsg();
                    }
                }
                break;

            case "Bt_GetAward":
                selectedItem = gameObject.GetComponent<PlanRewardListItem>();
                SendReceiveMsg();
                break;

            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (msgTag)
        {
            case RechargePromptTag:
                // Only confirm acts: it opens the recharge UI, hides the OprViewUI found under the
                // UI root and closes this window; cancel does nothing.
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(FunctionUIType.Recharge_UI.ToString(), 1, null, null, null, null);
                    NGUITools.GetRoot(gameObject).transform.Find("OprViewUI").GetComponent<OprViewUI>().Hide();
                    Hide();
                }
                break;
        }
    }

    public void Show(object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());
        // This runs before the line below, which reads buyLayer, and before Update, which also
        // dereferences it.
        buyLayer = transform.FindChild("BuyLayer/Hide").gameObject;

        if (isBought && buyLayer.activeSelf) { buyLayer.SetActive(false); }

        // These are assignments, so they replace any handlers bound earlier, and only the most
        // recently shown window receives the replies.
        NetWorkManager.GetInstance().OnReceivedPlanReward = OnReceived;
        NetWorkManager.GetInstance().OnBuyPlan = OnBuyPlan;

        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26000);
        transform.FindChild("ScrollView/Grid/RewardlItem/LevelBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26002);
        transform.FindChild("BuyLayer/Hide/Btn_Buy/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26003);
        gameObject.SetActive(true);

        StartCoroutine(Init());
    }

    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation
            (
                gameObject,
                () =>
                {
                    gameObject.SetActive(false);
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GrowUpPlanUIAtlas");
                    GameObject.Destroy(gameObject);
                }, null, UnityHelp.GetFitScreenScale()
            );
    }

    IEnumerator Init()
    {
        // The reward items depend on the ItemGoodsUI asset, so its bundle is loaded, and awaited,
        // only when it is not yet cached.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));

        PlanInfo planInfo = StandardDataScript.GetInstance().GetPlanInfo();
        transform.FindChild("BuyLayer/Hide/VIP/Value").GetComponent<UILabel>().text = planInfo.vip_level.ToString();
        transform.FindChild("BuyLayer/Hide/VIP/Value").gameObject.SetActive(false);

        UnityHelp.SetVipIcon(planInfo.vip_level, transform.FindChild("BuyLayer/Hide/VIP/Sprite").GetComponent<UISprite>());
        Transform _vipIcon = transform.FindChild("BuyLayer/Hide/VIP/Sprite");
        // VIP levels above 9 place the icon at x 0 and lower levels at x 8, with y fixed at 4.
        _vipIcon.localPosition = new Vector3(planInfo.vip_level > 9 ? 0 : 8, 4, 0);
        _vipIcon.localRotation = Quaternion.Euler(Vector3.zero);
        _vipIcon.localScale = Vector3.one;
        _vipIcon.GetComponent<UISprite>().width = 70;
        _vipIcon.GetComponent<UISprite>().height = 34;

        // This is the only place cost is set; ButtonClick compares it with the player's diamonds.
        cost = planInfo.plan_cost;

        uint totalDiamond = 0;
        Transform grid = transform.FindChild("ScrollView/Grid");
        // The offset is computed before any items are created, from the plan table and the claimed
        // set alone.
        grid.localPosition = new Vector3(0, GetGridOffset(), 0);
        for (int i = 0; i < planInfo.diamondArray.Length; i++)
        {
            // Entries with zero diamonds get no list item and add nothing to totalDiamond, but
            // they still use up an index, so reward numbers stay i + 1.
            if (planInfo.diamondArray[i] > 0)
            {
                // Yields between items so that building the list is spread over frames.
                yield return new WaitForSeconds(0.0005f);

                Transform item = Instantiate(transform.FindChild("ScrollView/Grid/RewardlItem")) as Transform;
                item.parent = grid;
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
                item.gameObject.SetActive(true);

                // The last argument to Show is false (not claimable) while the group level is
                // below the entry's level. Once the level is reached it is true, unless the plan
                // is bought and this 1-based index is already in receivedRewardDic; that item is
                // marked received instead.
                if (RoleManager.getInstance().GetGroupLv() < planInfo.levelArray[i])
                {
                    item.GetComponent<PlanRewardListItem>().Show(i + 1, planInfo.levelArray[i], planInfo.diamondArray[i], false, this);
                }
                else
                {
                    if (isBought && receivedRewardDic.ContainsKey(i + 1))
                    {
                        item.GetComponent<PlanRewardListItem>().Show(i + 1, planInfo.levelArray[i], planInfo.diamondArray[i], false, this);
                        item.GetComponent<PlanRewardListItem>().SetReceived();
                    }
                    else
                    {
                        item.GetComponent<PlanRewardListItem>().Show(i + 1, planInfo.levelArray[i], planInfo.diamondArray[i], true, this);
                    }
                }

                totalDiamond += planInfo.diamondArray[i];
            }
        }
        // One reposition after the loop lays out every new child of the grid.
        transform.FindChild("ScrollView/Grid").GetComponent<UIGrid>().repositionNow = true;

        transform.FindChild("BuyLayer/Hide/Btn_Buy/Cost/Value").GetComponent<UILabel>().text = planInfo.plan_cost.ToString();

        float fProfit = (float)totalDiamond / planInfo.plan_cost;
        // The ratio is multiplied by 100 before rounding to a whole percent. For example, 2500/1000
        // gives 2.5, so 250% is shown. If plan_cost is 0, the float division
        // gives infinity or NaN.
        int iProfit = (int)System.Math.Round(fProfit * 100, 0, System.MidpointRounding.AwayFromZero);
        transform.FindChild("BuyLayer/Hide/Profit/Label").GetComponent<UILabel>().text = iProfit.ToString() + "%";
        transform.FindChild("BuyLayer/Hide/VIP/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26007);

        // totalDiamond is the sum of all positive entries; for example, 500 + 800 + 1200 gives
        // 2500.
        ShowRewardDiamond(totalDiamond);
    }

    /// <summary>
    /// Returns the grid's y so the first unclaimed reward is in view. It starts at 165 and adds 140
    /// for each entry claimed while bought. At the first other entry, if fewer than 3 entries
    /// remain from it, it goes back 140 per remaining entry. For example, with 5 entries and 4
    /// claimed, i = 4 gives 725 - 140 = 585. If the plan is not bought and there are at least 3
    /// entries, it returns 165 at once.
    /// </summary>
    private float GetGridOffset()
    {
        PlanInfo planInfo = StandardDataScript.GetInstance().GetPlanInfo();

        float iPosition = 165;
        for (int i = 0; i < planInfo.diamondArray.Length; i++)
        {
            if ((!isBought || !receivedRewardDic.ContainsKey(i + 1)))
            {
                int remainTemp = planInfo.diamondArray.Length - i;
                if (remainTemp < 3)
                {
                    return iPosition - 140 * remainTemp;
                }
                return iPosition;
            }
            iPosition += 140;
        }
        return 165;
    }

    /// <summary>
    /// Writes the digits least significant first into Num_0 to Num_4 and hides the unused slots.
    /// Each shown digit moves the group 8.5 to the right. For 2500, Num_0 to Num_3 show 0, 0, 5, 2,
    /// Num_4 is hidden, and x = 160 + 4 × 8.5 = 194. A value of 0 hides all five slots, and digits
    /// beyond the fifth are not shown.
    /// </summary>
    private void ShowRewardDiamond(uint num)
    {
        Vector3 _pos = new Vector3(160, -67, 0);
        Transform tempTransform = transform.FindChild("BuyLayer/Hide/Reward");

        for (int i = 0; i < 5; i++)
        {
            if (num > 0)
            {
                tempTransform.FindChild("Num_" + i).GetComponent<UISprite>().GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                tempTransform.FindChild("Num_" + i).GetComponent<UISprite>().spriteName = "Num_Blue_" + num % 10;
                num /= 10;
                tempTransform.FindChild("Num_" + i).gameObject.SetActive(true);
                _pos.x += 8.5f;
            }
            else
            {
                tempTransform.FindChild("Num_" + i).gameObject.SetActive(false);
            }
        }
        tempTransform.localPosition = _pos;
    }

    public static bool IsShow()
    {
        bool iShow = false;
        PlanInfo planInfo = StandardDataScript.GetInstance().GetPlanInfo();
        // Scans from the end for the last entry with diamonds and returns true only if that
        // 1-based index is unclaimed. The loop stops before index 0, so if only index 0 (or no
        // entry) has diamonds, it returns false. It does not read isBought.
        for (int i = planInfo.diamondArray.Length - 1; i > 0; i--)
        {
            if (planInfo.diamondArray[i] > 0)
            {
                iShow = !receivedRewardDic.ContainsKey(i + 1);
                break;
            }
        }
        return iShow;
    }

    /// <summary>
    /// The buffer starts with a 4-byte record count. Each 84-byte record is 12 skipped bytes, a
    /// 4-byte plan id and a 64-byte UTF-8 text of claimed indices. Only the record whose id matches
    /// the current plan is read; it marks the plan bought and stops the scan. If no record matches,
    /// the plan stays not bought with no claims.
    /// </summary>
    public static void GetInitPlanInfo(byte[] buffer)
    {
        receivedRewardDic.Clear();
        isBought = false;

        int offset = 0;
        int num = BitConverter.ToInt32(buffer, offset); offset += sizeof(int);

        for (int i = 0; i < num; i++)
        {
            offset += sizeof(uint) + sizeof(uint) + sizeof(uint);
            uint planID = BitConverter.ToUInt32(buffer, offset); offset += sizeof(uint);
            if (planID == StandardDataScript.GetInstance().GetPlanInfo().plan_id)
            {
                byte[] content = new byte[64];
                Buffer.BlockCopy(buffer, offset, content, 0, 64);
                string value = System.Text.Encoding.UTF8.GetString(content);
                // RemoveZero is applied to the 64-byte padded field before it is compared with
                // empty; empty means the plan is bought with nothing claimed yet.
                value = PublicFunction.GetInstance().RemoveZero(value);
                if (value != string.Empty)
                {
                    // For example, "1|3" records indices 1 and 3. int.Parse throws on a
                    // non-numeric part, and Add throws on a repeated index.
                    string[] rewards = value.Split('|');
                    foreach (string item in rewards)
                    {
                        int index = int.Parse(item);
                        receivedRewardDic.Add(index, index);
                    }
                }
                isBought = true;
                break;
            }
            // Skips the 64-byte text of a record that does not match, so offset lands on the next
            // record's start.
            offset += 64;
        }
    }

    private void SendReceiveMsg()
    {
        //发送领取成长计划礼包的消息
        //前4个字节是计划ID|后4个字节是奖励索引
        byte[] byteData = new byte[8];
        int offset = 0;
        BitConverter.GetBytes(StandardDataScript.GetInstance().GetPlanInfo().plan_id).CopyTo(byteData, offset); offset += sizeof(uint);
        BitConverter.GetBytes(selectedItem.rewardIndex).CopyTo(byteData, offset);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_GROWUP_REWARD_P, byteData);
        Debug.Log("发送领取成长计划奖品的消息至服务器");

        // The block layer stays open until Update closes it when OnReceived raises isReceivedMsg.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);
    }

    /// <summary>
    /// The flag is raised before the result is read, so Update closes the block layer even on
    /// failure. A result of 0 means success: the item is marked claimed and its index is added to
    /// the static set, and Add throws if that index is already present.
    /// </summary>
    public void OnReceived(byte[] buffer)
    {
        isReceivedMsg = true;
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset);
        if (result == 0)
        {
            selectedItem.isReceived = true;
            receivedRewardDic.Add(selectedItem.rewardIndex, selectedItem.rewardIndex);
        }
    }

    private void SendBuyPlanMsg()
    {
        // The request is only the 4-byte plan id; cost and VIP were already checked locally in
        // ButtonClick.
        byte[] byteData = new byte[4];
        BitConverter.GetBytes(StandardDataScript.GetInstance().GetPlanInfo().plan_id).CopyTo(byteData, 0);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BUY_GROWUP_REWARD_P, byteData);
        Debug.Log("发送购买成长计划消息到服务器");

        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);
    }

    /// <summary>
    /// A result of 0 sets isBought, which Update uses to hide the buy panel, and isConsumePlan,
    /// which Update uses to report the purchase. Any other result only closes the block layer.
    /// </summary>
    public void OnBuyPlan(byte[] buffer)
    {
        isReceivedMsg = true;
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset);
        if (result == 0)
        {
            isBought = true;

            isConsumePlan = true;
        }
    }

    /// <summary>
    /// 清空缓存
    /// </summary>
    public static void Reset()
    {
        receivedRewardDic.Clear();
        isBought = false;
    }
}
