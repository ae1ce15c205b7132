/*
 * Lists the open operation events as clickable items, some with a countdown. Show plays the open
 * animation, after which Init builds the items from the event table and starts a tick that repeats
 * every second. Items are named by event ID. pTimeDic maps those names to remaining seconds; tick
 * counts them down on screen, and RemoveObj destroys items whose time has run out. Clicking an
 * item parses its name back to an event ID and opens the window for that event's type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OprViewUI : UIRootControl {

    DataManager _dataManager = null;


    Transform tfGridView = null;
    Transform tfModel = null;

    /// <summary>
    /// Remaining seconds for each timed item, keyed by the item's name, which is its event ID as
    /// text. Only events with both a start and an end time get an entry.
    /// </summary>
    Dictionary<string, int>  pTimeDic = null;

    /// <summary>
    /// 初始化
    /// </summary>
	void Awake () {

        pTimeDic = new Dictionary<string, int>();

        // Needs a scene object named _SceneManager that carries a DataManager, which opens the
        // per-event windows.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        tfGridView = transform.Find("Sp_Body/Scroll View/Grid");
        tfModel = transform.Find("Sp_Body/item_model");

        ResetLabel();
	}

    public void OnDestroy()
    {
        CancelInvoke("tick");//取消循环定时器
        pTimeDic.Clear();
    }

    public void Init()
    {
        CreateView();

        // Repeats every second, starting at once, so the first tick removes one second right after
        // the items are built.
        InvokeRepeating("tick", 0.0f, 1.0f);
    }
    public void tick()
    {
        // An empty dictionary stops the repeat. This call still runs the loop below, which then
        // finds no keys.
        if (pTimeDic.Count == 0)
        {            
            CancelInvoke("tick");//当字典字典数为0时  则关闭定时器            
        }
        
        bool bRemoveObj = false;

        // Only grid children whose names are keys are counted down, so items without a timer are
        // skipped.
        for (int i = 0; i < tfGridView.childCount; i++)
        {
            string sKey = tfGridView.GetChild(i).transform.name;
            if (pTimeDic.ContainsKey(sKey))
            {
                --pTimeDic[sKey];
                if ((Int32)pTimeDic[sKey] > 0)
                {
                    // Formats hours:minutes:seconds with no zero padding, so 3725 seconds shows as
                    // 1:2:5.
                    string sTime = pTimeDic[sKey] / 3600 + ":" + (pTimeDic[sKey] / 60) % 60 + ":" + pTimeDic[sKey] % 60;
                    tfGridView.GetChild(i).transform.Find("sp_timebg/lb_time").GetComponent<UILabel>().text = sTime;
                }
                else
                {
                     // A countdown that reaches 0 is left for RemoveObj, which runs once after
                     // every item has been decremented.
                     bRemoveObj = true;
                }
            }
        }
        if (bRemoveObj)
        {
             RemoveObj(); 
        }
       
    }

    private void ResetLabel(){
        transform.FindChild("Sp_Title/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22037);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="param"></param>
    public void Show(object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, OnOpenAnimationFinished, null, null, 2);
    }

    private void OnOpenAnimationFinished()
    {
        // The mask is made fully opaque only after the window finishes scaling in.
        transform.Find("Mask").GetComponent<UISprite>().alpha = 1.0f;
        Init();
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        // After the scale-out, the window is deactivated, the two atlases its items use are
        // unloaded, and the object is destroyed.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject,
            delegate()
            {
                gameObject.SetActive(false);
                AssetsManager.GetInstance().UnloadUIAtlasbyUIName("OprActUIAtlas");
                AssetsManager.GetInstance().UnloadUIAtlasbyUIName("OprActUIRoleAtlas");
                Destroy(gameObject);
            },null, null);
    }

    public override void ButtonClick(string btnName)
    {
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1");//播放音效
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                Hide();
                break;
            default:
                // Names other than the close names are event IDs, set as item names in CreateView.
                // A name that is not a number makes UInt32.Parse throw. Event types not listed
                // below do nothing.
                uint proEventID = UInt32.Parse(btnName);
                operation_event_info info = StandardDataScript.GetInstance().GetOperationEventInfoById(proEventID);

                if (info.event_type == (uint)OprActTYPE.OprActDscType)
                {
                    _dataManager.OpenFunctionUI("OprActDscUI", UInt32.Parse(btnName));
                }else if (info.event_type == (uint)OprActTYPE.OprActGetRmbRankType)
                {
                    _dataManager.OpenFunctionUI("RechargeActivityUI", info.event_id);
                }
                else if (info.event_type == (uint)OprActTYPE.OprActCostRmbRankType)
                {
                    _dataManager.OpenFunctionUI("ConsumptionActivityUI");
                }
                else if (info.event_type == (uint)OprActTYPE.OprActRechargeTreasureType)
                {
                    _dataManager.OpenFunctionUI("FirstRechargeGiftUI", 3);//打开界面（超值大礼）
                }
                else if (info.event_type == (uint)OprActTYPE.OprActGrouthLevelType)
                {
                    _dataManager.OpenFunctionUI("GrowUpPlanUI");//成长计划
                }
                else if (info.event_type == (uint)OprActTYPE.OprActLineGiftType)
                {
                    _dataManager.OpenFunctionUI("OnlineGiftUI", 13u);//在线有礼
                }
                else if (info.event_type == (uint)OprActTYPE.OprActExchangeType)
                {
                    _dataManager.OpenFunctionUI("ExchangeActivityUI", 14u);//兑换有礼
                }
                else if(info.event_type==(uint)OprActTYPE.OprActChargeRewardType)
                {
                     _dataManager.OpenFunctionUI("DailyChargeRewardUI", 3u);//充值好礼
                }
                else if (info.event_type == (uint)OprActTYPE.OprActConsumptionRewardType)
                {
                    _dataManager.OpenFunctionUI("DailyChargeRewardUI", 4u);
                }
                break;
        }
    }

    public void CreateView()
    {
        // Walks the table from the last entry to the first, so items are created in reverse table
        // order before the grid lays them out.
        List<operation_event_info> L = StandardDataScript.GetInstance().GetOprEventInfoLst();

        System.DateTime beijingtime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        // Current game time in seconds after 1970-01-01, on the same base as each event's start
        // and end.
        System.DateTime startTime = beijingtime.AddSeconds(RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup));
        for (int r = L.Count - 1; r>=0; r--)
        {
            GC_Send_Operation objGCOpenInfo = ActivityCenterDataManager.GetInstance().GetActivityOpenInfoByActivityID(L[r].event_id);
            //成长计划是否开启
            if (objGCOpenInfo.event_id == (uint)OprActID.GrowthPlanACTID && !GrowUpPlanUI.IsShow())
            {
                continue;
            }

            // An entry needs is_open equal to 1 and a nonzero event ID, so an entry with ID 0 is
            // dropped.
            if (objGCOpenInfo.is_open == 1 && objGCOpenInfo.event_id != 0)
            {
                long timeStart = Convert.ToInt64(objGCOpenInfo.start_time);//活动开始时间
                long timeEnd = Convert.ToInt64(objGCOpenInfo.over_time);//活动结束时间

                System.DateTime endTime = beijingtime.AddSeconds(timeEnd);
                System.DateTime oprStart = beijingtime.AddSeconds(timeStart);
                bool bShow = false;
                bool bShowTime = false;

                // End 0 shows the item without a timer. With both end and start set, the item
                // shows only while start <= now < end. An end with start 0 sets bShowTime, but the
                // timer check below also needs a start, so no countdown is added. For start 100,
                // end 200 and now 150, the item shows with 50 seconds left.
                if (timeEnd==0)
                {
                    bShow = true;
                }
                else if (timeEnd != 0)//当活动结束时间不为0时，则，活动在非永久开启状态
                {
                    if (timeStart != 0)//活动为限定时间开启状态
                    {
                        //当前时间大于等于活动开始时间 并且 小于活动结束时间时，则开启活动
                        if (startTime.CompareTo(oprStart) >= 0 && startTime.CompareTo(endTime) < 0 )
                        {
                            bShowTime = true;
                        }
                    }
                    else  //活动永久开启
                    {
                        bShowTime = true;
                    }
                }
                               
                if (bShow || bShowTime)
                {
                    //拷贝模板
                    Transform tf =Instantiate(tfModel) as Transform;
                    tf.parent = tfGridView;
                    tf.localScale = Vector3.one;
                    // Naming the item by event ID links it to pTimeDic and to ButtonClick.
                    tf.name = L[r].event_id.ToString();
                    
                    //活动标题图片
                    string imgId = PublicFunction.GetInstance().RemoveZero(L[r].event_img_id);

                    // Same image ID format as the description window: part 1 is the title
                    // background, and part 0 with "_1" is the role sprite.
                    string[] allID = imgId.Split('|');
                    tf.GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("OprActUIAtlas");
                    tf.GetComponent<UISprite>().spriteName = allID[1];

                    //代言人图片
                    tf.FindChild("sp_role").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("OprActUIRoleAtlas");
                    tf.FindChild("sp_role").GetComponent<UISprite>().spriteName = allID[0] + "_1";

                    //活动名称
                    if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai ||
                       GlobalSetting.game_Language == GameLanguage.English)//越南||泰语||英语
                    {
                        // For Vietnamese, Thai and English, the name stays on one line, shrinks to
                        // fit a 150 by 30 box and turns -90 degrees about z. Other languages go
                        // through BreakStringIntoLinesByLength with length 1.
                        Transform _nameTran = tf.FindChild("sp_textbg/lb_name");
                        UILabel _nameUI = _nameTran.GetComponent<UILabel>();
                        _nameUI.overflowMethod = UILabel.Overflow.ShrinkContent;
                        _nameUI.pivot = UIWidget.Pivot.Center;
                        _nameUI.maxLineCount = 1;
                        _nameUI.width = 150;
                        _nameUI.height = 30;
                        _nameTran.localPosition = Vector3.zero;
                        _nameTran.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                        tf.FindChild("sp_textbg/lb_name").GetComponent<UILabel>().text = L[r].event_name;
                    }
                    else
                    {
                        string sBreakName = UnityHelp.BreakStringIntoLinesByLength(L[r].event_name, 1);
                        tf.FindChild("sp_textbg/lb_name").GetComponent<UILabel>().text = sBreakName;
                    }
                    tf.gameObject.SetActive(true);

                    if (bShowTime && timeStart != 0)
                    {                        
                        tf.Find("sp_timebg").gameObject.SetActive(bShowTime);
                        tf.Find("sp_timebg/lb_title").GetComponent<UILabel>().text = StandardDataScript.GetInstance().GetTipsStringById(29002);

                        // Remaining seconds from now to the end, truncated to int. The key is the
                        // item name, so a repeated event ID in the table makes Dictionary.Add
                        // throw.
                        TimeSpan ts = endTime - startTime;
                        pTimeDic.Add(tf.name, (int)ts.TotalSeconds);//添加计时器到字典                       
                    }
                }
            }
        }

        // Asks the grid to lay out its children again once every item exists.
        tfGridView.GetComponent<UIGrid>().repositionNow = true;
    }

    public void RemoveObj()
    {
        // Unity defers Destroy to the end of the frame, so the child count and indices stay stable
        // while this loop runs.
        for (int k = 0; k < tfGridView.GetChildCount(); k++)
        {
            string sKey = tfGridView.GetChild(k).transform.name;
            if (pTimeDic.ContainsKey(sKey))
            {
                if ((Int32)pTimeDic[sKey] <= 0)
                {
                    Destroy(tfGridView.GetChild(k).gameObject);
                    pTimeDic.Remove(sKey);
                }
            }
        }

        //重新设置背景高度

        tfGridView.GetComponent<UIGrid>().repositionNow = true;
        // Re-lays out the grid to close the gaps left by removed items, then resets the scroll
        // view position.
        transform.Find("Sp_Body/Scroll View").GetComponent<UIScrollView>().ResetPosition();
    }
}
