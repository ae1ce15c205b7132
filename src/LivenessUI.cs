/*
 * Shows the daily liveness panel: a points progress bar, one list row per liveness activity and
 * reward boxes that can be claimed at set point levels. Show registers two network callbacks and
 * requests the data. The callbacks only parse buffers and set fields or flags, and Update builds
 * or refreshes the UI on the following frame. The static rewardDic holds ids of rewards already
 * claimed. It is shared with the static helpers that fill it at startup, report whether a
 * claimable box exists, or clear it. A box's sprite name records its state, and the click handler
 * reads it back to decide between claiming and previewing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LivenessActivityListIterm : MonoBehaviour
{
    public liveness_source_info livenessSourceInfo;
    public void Show(int index, liveness_source_info sourceInfo, LivenessUI.LivenessCompletion completionInfo)
    {
        livenessSourceInfo = sourceInfo;
        string describe = string.Format(sourceInfo.liveness_action_describe, sourceInfo.complete_frequency);
        // Rows are numbered from 1 with two digits up to 9, e.g. index 3 gives "04" and index 9
        // gives "10".
        if (index < 9)
            transform.FindChild("describe").GetComponent<UILabel>().text = "0" + (index + 1).ToString() + " " + describe;
        else
            transform.FindChild("describe").GetComponent<UILabel>().text = (index + 1).ToString() + " " + describe;

        transform.FindChild("value").GetComponent<UILabel>().text = "+" + sourceInfo.liveness_value.ToString();
        UIProgressBar progress = transform.FindChild("Exp").GetComponent<UIProgressBar>();
        // Fill ratio is completions over required count, e.g. 2 of 5 gives 0.4.
        progress.value = (float)completionInfo.num / (float)sourceInfo.complete_frequency;
        if (progress.value == 0)
        {
            progress.transform.FindChild("Exp").gameObject.SetActive(false);
        }
        else if (progress.value >= 0.2f)
        {
            Transform flare = transform.FindChild("Exp/Flare");
            flare.gameObject.SetActive(true);
            // The flare moves right by 225 per unit of progress beyond 0.2, e.g. 0.4 moves it 45
            // units from where it currently sits.
            flare.localPosition = new Vector3(flare.localPosition.x + 225 * (progress.value - 0.2f), flare.localPosition.y, flare.localPosition.z);
        }
        transform.FindChild("Exp/Label").GetComponent<UILabel>().text = completionInfo.num.ToString() + "/" + sourceInfo.complete_frequency.ToString();
        gameObject.SetActive(true);
        // Status 1 marks a finished activity: the button is greyed, its label changed and its
        // collider disabled so it can't be clicked.
        if (completionInfo.status == 1)
        {
            UILabel label = transform.FindChild("Btn_Go/Label").GetComponent<UILabel>();
            label.color = Color.gray;
            label.text = UnityHelp.GetTipsStringById(26006);
            transform.FindChild("Btn_Go").GetComponent<DynamicLoadResources>().enabled = false;
            transform.FindChild("Btn_Go").GetComponent<UISprite>().spriteName = "btn_disable";
            transform.FindChild("Btn_Go").GetComponent<UISprite>().color = new Color32(49, 49, 49, 255);
            transform.FindChild("Btn_Go").GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            transform.FindChild("Btn_Go/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26005);
            transform.FindChild("Btn_Go").GetComponent<UISprite>().spriteName = "btn_Normal_02";
            // Other states route the button's clicks with this row as the container, which
            // LivenessUI.ButtonClick reads back for the row's button_chaining.
            transform.FindChild("Btn_Go").GetComponent<UIButtonControl>().SetContainerObj(gameObject);
        }
    }
}
public class LivenessUI : UIRootControl
{
    bool isGetLivenessInfo = false;
    uint livenessValue = 0;
    uint rewardID = 0;
    /// <summary>
    /// One activity's progress, parsed from an "id,num,status" entry of the server's completion
    /// string.
    /// </summary>
    public struct LivenessCompletion
    {
        public uint id;
        public int num;
        public int status;
    };
    /// <summary>
    /// Box sprites are indexed by the reward's position in the reward table; the "_3" set marks a
    /// claimed box and the "_2" set a claimable one.
    /// </summary>
    readonly string[] emptyBoxSprite = { "Box_Gray_3", "Box_Blue_3", "Box_Gold_3" };
    readonly string[] openBoxSprite = { "Box_Gray_2", "Box_Blue_2", "Box_Gold_2" };
    /// <summary>
    /// Static so claimed ids survive between openings of the panel and can be read by IsShowVFX
    /// without an instance.
    /// </summary>
    static Dictionary<uint, uint> rewardDic = new Dictionary<uint, uint>();
    Dictionary<uint, LivenessCompletion> livenessCompletionDic;
    DataManager _dataManager;
    bool isReceivedMsg = false;
    void ShowUI(bool isShow)
    {
        transform.FindChild("Progress").gameObject.SetActive(isShow);
    }
    void Update()
    {
        // Set by either network callback; closes the block layer opened when the request was sent.
        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            (GameObject.Find("_SceneManager").GetComponent<DataManager>()).CloseBlocklayer();
        }
        if (isGetLivenessInfo)
        {
            isGetLivenessInfo = false;
            ShowUI(true);
            UIProgressBar progress = transform.FindChild("Progress/Exp").GetComponent<UIProgressBar>();
            // Points are shown on a 100 scale, e.g. 56 gives 0.56.
            progress.value = (float)livenessValue / 100;
            if (progress.value > 0)
            {
                progress.transform.FindChild("Exp").gameObject.SetActive(true);
            }
            if (progress.value >= 0.14f)
            {
                Transform flare = transform.FindChild("Progress/Exp/Flare");
                flare.gameObject.SetActive(true);
                // Moves the flare 560 units per unit of progress beyond 0.14, e.g. 0.56 moves it
                // about 235 units.
                flare.localPosition = new Vector3(flare.localPosition.x + 560 * (progress.value - 0.14f), flare.localPosition.y, flare.localPosition.z);
            }
            transform.FindChild("Progress/value/Lb_Num").GetComponent<UILabel>().text = livenessValue.ToString();
            List<liveness_source_info> sourceInfoList = StandardDataScript.GetInstance().GetLivenessSourceInfo();
            // Rows follow liveness_source_info's own ordering; GetGridOffset's scroll offset
            // assumes the same order.
            sourceInfoList.Sort();
            transform.FindChild("ScrollView/Grid").localPosition = new Vector3(0, GetGridOffset(), 0);
            for (int i = 0; i < sourceInfoList.Count; i++)
            {
                // Each row is a clone of the template row under the grid; activities with no
                // server entry get a zero-progress, unfinished completion.
                Transform iterm = Instantiate(transform.FindChild("ScrollView/Grid/LivenessListItem")) as Transform;
                iterm.parent = transform.FindChild("ScrollView/Grid");
                iterm.localPosition = Vector3.zero;
                iterm.localScale = Vector3.one;
                if (livenessCompletionDic.ContainsKey(sourceInfoList[i].liveness_action_id))
                {
                    iterm.GetComponent<LivenessActivityListIterm>().Show(i, sourceInfoList[i], livenessCompletionDic[sourceInfoList[i].liveness_action_id]);
                }
                else
                {
                    LivenessCompletion completion = new LivenessCompletion();
                    completion.id = sourceInfoList[i].liveness_action_id;
                    completion.num = 0;
                    completion.status = 0;
                    iterm.GetComponent<LivenessActivityListIterm>().Show(i, sourceInfoList[i], completion);
                }
                transform.FindChild("ScrollView/Grid").GetComponent<UIGrid>().repositionNow = true;
            }
            List<liveness_reward_info> rewardInfoList = StandardDataScript.GetInstance().GetLivenessRewardInfo();
            for (int i = 0; i < rewardInfoList.Count; i++)
            {
                uint reward_id = rewardInfoList[i].reward_id;
                Transform sprite = transform.FindChild("Progress/Exp/Reward_" + reward_id);
                if (sprite != null)
                {
                    sprite.FindChild("Sprite/Label").GetComponent<UILabel>().text = rewardInfoList[i].liveness_value.ToString() + UnityHelp.GetTipsStringById(2182); 
                    // Claimed rewards get the empty-box sprite; unclaimed ones whose threshold is
                    // reached get the open sprite plus a spark effect; the rest keep their default
                    // sprite.
                    if (rewardDic.ContainsKey(reward_id))
                    {
                        UISprite sp = sprite.GetComponent<UISprite>();
                            sp.spriteName = emptyBoxSprite[i];
                            sp.width = sp.atlas.GetSprite(emptyBoxSprite[i]).width;
                            sp.height = sp.atlas.GetSprite(emptyBoxSprite[i]).height;
                    }
                    else if (livenessValue >= rewardInfoList[i].liveness_value)
                    {
                        UISprite sp = sprite.GetComponent<UISprite>();
                        sp.spriteName = openBoxSprite[i];
                        sp.width = sp.atlas.GetSprite(emptyBoxSprite[i]).width;
                        sp.height = sp.atlas.GetSprite(emptyBoxSprite[i]).height;
                        _dataManager.PlayEffect(sprite, "FX_ManyStarSpark", new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0, -1, true);
                    }
                }
            }
        }
        // Set by OnReceived after a successful claim; showing it here keeps UI work inside Update.
        if (rewardID > 0)
        {
            ShowReward(rewardID);
            rewardID = 0;
        }

        // Every frame, any particle render queue below 3120 is raised to 3120, which also catches
        // effects spawned after the panel opened.
        LzParticleRenderQueue[] c = transform.GetComponentsInChildren<LzParticleRenderQueue>();
        for (int i = 0; i < c.Length; i++)
        {
            if ( c[i].renderQueue < 3120)
            {
                c[i].ChangeRenderQueueByMaterial(3120);
            }
        }
    }

    /// <summary>
    /// Scroll offset: starts at 80 and adds 90 for each leading finished activity, stopping at the
    /// first unfinished or missing one and never counting the last three entries. E.g. with the
    /// first two finished and the third not, it returns 260.
    /// </summary>
    float GetGridOffset()
    {
        float pos = 80;
        List<liveness_source_info> sourceInfoList = StandardDataScript.GetInstance().GetLivenessSourceInfo();
        for (int i = 0; i < sourceInfoList.Count; i++)
        {
            if (livenessCompletionDic.ContainsKey(sourceInfoList[i].liveness_action_id))
            {
                if (livenessCompletionDic[sourceInfoList[i].liveness_action_id].status == 1 && i < sourceInfoList.Count - 3)
                {
                    pos += 90;
                }
                else
                    return pos;
            }
            else
                return pos;
        }
        return pos;
    }

    public void Show(object param = null)
    {
        // Must be set before Update can reach its reward-box spark effect or before any Btn_Go
        // click.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        // The caller passes the parent Transform as param; anything else yields a null parent.
        transform.parent = param as Transform;
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale(), 2);
        NetWorkManager.GetInstance().OnGetLivenessInfo = OnGetLivenessInfo;
        NetWorkManager.GetInstance().OnReceivedLivenessReward = OnReceived;
        // A fresh dictionary on each Show, since LoadLivenessInfo adds to it with Add.
        livenessCompletionDic = new Dictionary<uint, LivenessCompletion>();
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2180);
        transform.FindChild("BG/Tips").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2181);
        transform.FindChild("Progress/value/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2183);
        SendRequestLivenessInfoMsg();
        // The progress area stays hidden until the info response arrives and Update shows it.
        ShowUI(false);
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                Clear();
                UnityHelp.PlayWindowScaleOutAnimation(this.gameObject, null, null, UnityHelp.GetFitScreenScale());
                break;
            case "Reward_1":
                // Reward_n compares against openBoxSprite[n-1], so it relies on reward n sitting
                // at index n-1 of the reward table. An open box sends a claim and any other sprite
                // only previews the contents.
                if (gameObject.GetComponent<UISprite>().spriteName == openBoxSprite[0])
                {
                    SendReceiveMsg(1);
                }
                else
                {
                    ShowReward(1, false);
                }
                break;
            case "Reward_2":
                if (gameObject.GetComponent<UISprite>().spriteName == openBoxSprite[1])
                {
                    SendReceiveMsg(2);
                }
                else
                {
                    ShowReward(2, false);
                }
                break;
            case "Reward_3":
                if (gameObject.GetComponent<UISprite>().spriteName == openBoxSprite[2])
                {
                    SendReceiveMsg(3);
                }
                else
                {
                    ShowReward(3, false);
                }
                break;
            case "Btn_Go":
                {
                    // gameObject here is the list row registered through SetContainerObj, and its
                    // button_chaining selects the destination screen.
                    ushort type = gameObject.GetComponent<LivenessActivityListIterm>().livenessSourceInfo.button_chaining;
                    GoToCompleteActivity(type);
                    break;
                }
        }
    }
    /// <summary>
    /// Looks up the reward row by id, then builds the goods list from reward_item ('|' between
    /// items, ',' inside one), adding diamonds as a separate goods entry when present. With
    /// isReceived it reports the diamonds, shows a confirm prompt, removes the spark clone and
    /// switches the box to its empty sprite. Otherwise it only previews with a close-only prompt.
    /// </summary>
    void ShowReward(uint rewardId, bool isReceived = true)
    {
        List<liveness_reward_info> rewardInfoList = StandardDataScript.GetInstance().GetLivenessRewardInfo();
        for (int i = 0; i < rewardInfoList.Count; i++)
        {
            if (rewardInfoList[i].reward_id == rewardId)
            {

                List<PromptGoodsInfoStruct> goodsList = UnityHelp.GetGoodsListFromString(rewardInfoList[i].reward_item, '|', ',');
                if (rewardInfoList[i].reward_diamond > 0)
                {
                    PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                    goods.goods_type = 3;
                    goods.goods_id = 30001;
                    goods.goods_num = (int)rewardInfoList[i].reward_diamond;
                    goodsList.Add(goods);

                    if (isReceived)
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(goods.goods_num, TalkingDataPlug.Reward.LivenessReward);
                    }
                }
                if (isReceived)
                {

                    UnityHelp.ShowPromptBoxByGoods(this, 0, goodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);
                    Transform ob = transform.FindChild("Progress/Exp/Reward_" + rewardId);
                    if (ob.FindChild("FX_ManyStarSpark(Clone)") != null)
                        Destroy(ob.FindChild("FX_ManyStarSpark(Clone)").gameObject);
                    ob.GetComponent<UISprite>().spriteName = emptyBoxSprite[i];
                }
                else
                {
                    UnityHelp.ShowPromptBoxByGoods(this, 0, goodsList, null, PROMPTBOXTYPE.ONLY_CLOSE, UnityHelp.GetTipsStringById(24012), 0);
                }
                break;
            }
		}
    }

    void SendReceiveMsg(uint id)
    {
        byte[] buff = new byte[sizeof(uint)];
        int offset = 0;
        // The payload is the 4-byte id in BitConverter's machine byte order.
        System.BitConverter.GetBytes(id).CopyTo(buff, offset);
        offset += sizeof(uint);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_LIVENESS_REWARD_P, buff);
        // Blocks the UI until OnReceived sets isReceivedMsg and Update closes the layer.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(139));
        Debug.Log("发送领取活跃度奖励的消息至服务器");
    }
    public void OnReceived(byte[] buffer)
    {
        isReceivedMsg = true;
        int offset = 0;
        // Response layout: a 4-byte result, then on result 0 the 4-byte claimed reward id.
        uint result = System.BitConverter.ToUInt32(buffer, offset);
        offset += sizeof(uint);
        if (result == 0)
        {
            rewardID = System.BitConverter.ToUInt32(buffer, offset);
            // Recording the id here makes Update and ShowReward treat the box as claimed.
            rewardDic.Add(rewardID, rewardID);
        }

        MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;

    }
    void SendRequestLivenessInfoMsg()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_LIVENESS_INFO_P, null);
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136));
        Debug.Log("发送请求活跃度信息的消息到服务器");
    }
    public void OnGetLivenessInfo(byte[] buffer)
    {
        MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;

        isReceivedMsg = true;
        int offset = 0;
        // Info layout: a 4-byte point total, a 256-byte completion string and a 256-byte
        // claimed-reward string, each with zero padding stripped.
        livenessValue = System.BitConverter.ToUInt32(buffer, offset);
        offset += sizeof(uint);
        byte[] completion = new byte[256];
        System.Buffer.BlockCopy(buffer, offset, completion, 0, 256);
        string json = System.Text.Encoding.UTF8.GetString(completion);
        json = PublicFunction.GetInstance().RemoveZero(json);
        offset += 256;
        completion.Initialize();
        // This copy overwrites the whole 256-byte buffer, so nothing from the first string
        // remains.
        System.Buffer.BlockCopy(buffer, offset, completion, 0, 256);
        string rewordString = System.Text.Encoding.UTF8.GetString(completion);
        rewordString = PublicFunction.GetInstance().RemoveZero(rewordString);
        LoadLivenessInfo(json, rewordString);
        isGetLivenessInfo = true;

    }
    /// <summary>
    /// Completion format is "id,num,status" entries joined by '|', e.g. "3,2,0|5,1,1" gives two
    /// entries. Reward format is ids joined by '|'. rewardDic is always cleared, so an empty reward
    /// string leaves no claimed ids.
    /// </summary>
    void LoadLivenessInfo(string strCompletion, string strReward)
    {
        if (strCompletion != string.Empty)
        {
            string[] arr = strCompletion.Split('|');
            foreach (string str in arr)
            {
                LivenessCompletion completion = new LivenessCompletion();
                string[] item = str.Split(',');
                completion.id = uint.Parse(item[0]);
                completion.num = int.Parse(item[1]);
                completion.status = int.Parse(item[2]);
                livenessCompletionDic.Add(completion.id, completion);
            }
        }
        rewardDic.Clear();
        if (strReward != string.Empty)
        {
            string[] arrReward = strReward.Split('|');
            foreach (string str in arrReward)
            {
                uint rewardId = uint.Parse(str);
                rewardDic.Add(rewardId, rewardId);
            }
        }
    }
    /// <summary>
    /// Reads only the claimed-reward string at offset 260, past the 4-byte total and the 256-byte
    /// completion block. Unlike LoadLivenessInfo, it clears rewardDic only when that string is
    /// non-empty.
    /// </summary>
    public static void OnGetInitLivenessReward(byte[] buffer)
    {
        int offset = 260;
        byte[] reward = new byte[256];
        reward.Initialize();
        System.Buffer.BlockCopy(buffer, offset, reward, 0, 256);
        string strReward = System.Text.Encoding.UTF8.GetString(reward);
        strReward = PublicFunction.GetInstance().RemoveZero(strReward);
        if (strReward != string.Empty)
        {
            rewardDic.Clear();

            string[] arrReward = strReward.Split('|');
            foreach (string str in arrReward)
            {
                uint rewardId = uint.Parse(str);
                rewardDic.Add(rewardId, rewardId);
            }
        }
    }
    /// <summary>
    /// True when any unclaimed reward's threshold is at or below the player's current liveness from
    /// RoleManager.
    /// </summary>
    public static bool IsShowVFX()
    {
        List<liveness_reward_info> rewardInfoList = StandardDataScript.GetInstance().GetLivenessRewardInfo();
        for (int i = 0; i < rewardInfoList.Count; i++)
        {
            uint reward_id = rewardInfoList[i].reward_id;
            if (!rewardDic.ContainsKey(reward_id))
            {
                if (RoleManager.getInstance().GetCurLiveness() >= rewardInfoList[i].liveness_value)
                {
                    return true;
                }
            }
          
        }
        return false;
    }
    void GoToCompleteActivity(ushort type)
    {
        switch ((LivenessTaskUI)type)
        {
            case LivenessTaskUI.Chapter_UI:
                _dataManager.OpenFunctionUI("ChapterUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.ToPeak_UI:
                _dataManager.OpenFunctionUI("ToPeakUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Challenge_UI:
                _dataManager.OpenFunctionUI("ChallengeUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Friend_UI:
                _dataManager.OpenFunctionUI("FriendListUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Equip_UI:
                _dataManager.OpenFunctionUI("EquipSystemUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Buy_Coin_UI:
                _dataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
                break;
            // The buy window reads its type from MainBuyManager in Show, so the type is set before
            // opening it.
            case LivenessTaskUI.Buy_Energy_UI:
                MainBuyManager.GetInstance().SetBuyType(moneyType.ENERGY);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Buy_Physical_UI:
                MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.Selection_UI:
                _dataManager.OpenFunctionUI("SelectionUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.PlayerUp_UI:
                _dataManager.OpenFunctionUI("PlayerUpUI", null, null, null, null, null);
                break;
            case LivenessTaskUI.PosTraining_UI:
                _dataManager.OpenFunctionUI("PosTraining", null, null, null, null, null);
                break;
            case LivenessTaskUI.ShootTraining_UI:
                _dataManager.OpenFunctionUI("DailyActivityUI",2, null, null, null, null);
                break;
			case LivenessTaskUI.LoginGift_UI:
				GameObject root = NGUITools.GetRoot(gameObject);
				_dataManager.OpenFunctionUI ("MonthlySignInUI", root.transform.FindChild ("MainWindowUI"), null, null, null, null);
				break;
        }
        // Runs for every value, including unmatched ones, so the panel is always torn down after a
        // Btn_Go click.
        Clear();
        Destroy(gameObject);
    }
    /// <summary>
    /// Destroys the particle objects, then unloads unused assets and the named UI atlas.
    /// </summary>
    void Clear()
    {
        LzParticleRenderQueue[] deviceList = transform.GetComponentsInChildren<LzParticleRenderQueue>();
        foreach (LzParticleRenderQueue child in deviceList)
        {
            Destroy(child.gameObject);
        }

        Resources.UnloadUnusedAssets();
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ColorBGAtlas");
    }

    /// <summary>
    /// Static, so it can clear claimed ids without an open panel.
    /// </summary>
    public static void Reset()
    {
        rewardDic.Clear();
    }
}
