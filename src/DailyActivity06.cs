/*
 * Runs an honor shop panel. InitActivityData hooks handlers, requests shop info behind a block
 * layer and starts a one-second countdown. Update polls flags on HonorshopMgr and NetWorkManager,
 * clears each one and reacts: it rebuilds the goods, sets the refresh button's cost state, updates
 * the honor label and resets the countdown. After ShowGoods, Update waits until every item icon
 * has an atlas, then PlayAnimation reveals the items one at a time through chained tween
 * callbacks. The refresh button checks limits and honor before asking for a refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyActivity06 : UIRootControl
{
    /// <summary>
    /// Set by ShowGoods; Update keeps checking until every item icon has an atlas, then plays the
    /// reveal animation once.
    /// </summary>
    private bool isRefresh = false;
    /// <summary>
    /// Index of the next item to reveal in the chained animation.
    /// </summary>
    private int refreshIndex;
    private List<Transform> itemList;
    private UILabel lb_time;
    /// <summary>
    /// Refresh cap and refreshes used, copied from the server shop info; both gate the refresh
    /// button.
    /// </summary>
    private uint refreshLimit;
    private uint refreshTimes;
    private DataManager _dataManager;
    private HonorshopMgr _honorshopManager;
    /// <summary>
    /// Seconds until the next scheduled refresh, counted down once a second; SetNextRefreshTime
    /// replaces this 24-hour start value when shop info arrives.
    /// </summary>
    private int restUpdateTime = 24 * 60 * 60;
    /// <summary>
    /// Last displayed honor; 0 means nothing has been shown yet, which suppresses the change
    /// animation.
    /// </summary>
    private uint lastHonor = 0;
    UILabel lb_myHonor;

    void Awake()
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _honorshopManager = HonorshopMgr.GetInstance();
    }

	void Update () 
    {
        // Each flag is set elsewhere and cleared here before acting, so each event is handled
        // once.
        if (_honorshopManager.isReceivedMsg)
        {
            _honorshopManager.isReceivedMsg = false;
            _dataManager.CloseBlocklayer();
        }
        if (_honorshopManager.isGetServerShopInfo)
        {
            _honorshopManager.isGetServerShopInfo = false;
            refreshLimit = _honorshopManager.shopServerInfo.refresh_limit;
            refreshTimes = (uint)_honorshopManager.shopServerInfo.refresh_times;
            int num = StandardDataScript.GetInstance().GetOverallTimeInfoList().Count;
            // Example: with 2 refreshes used, a limit of 5 and four table entries, the cost of the
            // third refresh is shown.
            if (refreshTimes >= refreshLimit || refreshTimes >= num)
			{
                transform.FindChild("Buttons/Btn_Refresh/Pro_Pay").gameObject.SetActive(false);
                transform.FindChild("Buttons/Btn_Refresh").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
            }
            else
            {
                transform.FindChild("Buttons/Btn_Refresh/Pro_Pay").gameObject.SetActive(true);
                transform.FindChild("Buttons/Btn_Refresh").GetComponent<UISprite>().color = UnityHelp.COLOR_WHITE;
                Overall_time_info overall_info = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes((uint)_honorshopManager.shopServerInfo.refresh_times + 1);
                transform.FindChild("Buttons/Btn_Refresh/Pro_Pay/Label").GetComponent<UILabel>().text = "" + overall_info.cost_diamond_refresh;
            }
            UpdateHonorInfo();
            ShowGoods();
            SetNextRefreshTime();
        }
        if (_honorshopManager.isExchanged)
        {
            _honorshopManager.isExchanged = false;
            UpdateHonorInfo();
            // exchangedPos is one-based, so position 1 maps to itemList[0].
            itemList[_honorshopManager.exchangedPos - 1].GetComponent<HonorshopItemUI>().OnExchanged();
        }
        // When the network layer flags that function UIs may update, the shop info is requested
        // again behind a block layer.
        if (NetWorkManager.GetInstance().canReupdateFunctionUI)
        {
            NetWorkManager.GetInstance().canReupdateFunctionUI = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
            _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
            _honorshopManager.RequestHonorshopInfo();
        }

        // Breaking early leaves i below Count, so the reveal waits until every cloned item's icon
        // sprite has an atlas.
        if (isRefresh)
        {
            int i;
            for (i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].FindChild("Icon/ItemGoodsUI/Sp_Item").GetComponent<UISprite>().atlas == null)
                    break;
            }
            if (i == itemList.Count)
            {
                isRefresh = false;
                PlayAnimation();
            }
        }
	}

    public IEnumerator InitActivityData()
    {
        // Handlers are hooked and labels fetched before the prefab bundle is ensured and shop info
        // requested; after that, UpdateNextRefreshTime runs every second.
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;
        _honorshopManager.SetOnMsgFunc();
        SetUILabel();

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        _honorshopManager.RequestHonorshopInfo();
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
        //开始计时
        InvokeRepeating("UpdateNextRefreshTime", 0, 1);
    }

    private void SetUILabel()
    {
        lb_myHonor = transform.FindChild("Top/MoneyInfo/PayUI_Honor/Text_Box/Label").GetComponent<UILabel>();
        lb_time = transform.FindChild("Top/NextRefreshTime/Lb_Time").GetComponent<UILabel>();
        transform.FindChild("Top/NextRefreshTime/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(21000);
        transform.FindChild("Buttons/Btn_GoChallenge/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18030);
        transform.FindChild("Buttons/Btn_Refresh/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11004);
    }

    /// <summary>
    /// Destroys the previous clones, then clones the template once per server good, 150 apart along
    /// x; even items slide in from 10 above and odd ones from 10 below, while panel depth stays 0
    /// until PlayAnimation raises it.
    /// </summary>
    private void ShowGoods()
    {
        if (itemList == null)
        {
            itemList = new List<Transform>();
        }
        else
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                Destroy(itemList[i].gameObject);
            }
            itemList.Clear();
        }
        transform.FindChild("ItemPanel").GetComponent<UIPanel>().depth = 0;

        Transform tmp = transform.FindChild("ItemPanel/Item");
        GameObject itemObj = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        for (int i = 0; i < _honorshopManager.shopServerInfo.goodsList.Length; i++)
        {
            Transform item = Instantiate(tmp) as Transform;
            item.parent = tmp.parent;
            item.localScale = Vector3.one;
            item.localPosition = new Vector3(tmp.localPosition.x + 150 * i, tmp.localPosition.y, tmp.localPosition.z);
            item.GetComponent<HonorshopItemUI>().Show(itemObj.transform, _honorshopManager.shopServerInfo.goodsList[i]);
            TweenPosition tp = item.gameObject.AddComponent<TweenPosition>();
            if (i % 2 == 0)
            {
                tp.from = new Vector3(item.localPosition.x, item.localPosition.y + 10, item.localPosition.z);
            }
            else
            {
                tp.from = new Vector3(item.localPosition.x, item.localPosition.y - 10, item.localPosition.z);
            }
            tp.to = item.localPosition;
            tp.duration = 0.1f;
            itemList.Add(item);
        }
        isRefresh = true;
    }

    /// <summary>
    /// Hides all items and reveals the first; each item's tween finish calls OnAnimFinished again,
    /// so items appear one after another.
    /// </summary>
    private void PlayAnimation()
    {
        transform.FindChild("ItemPanel").GetComponent<UIPanel>().depth = 30;

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].gameObject.SetActive(false);
        }
        
        refreshIndex = 0;
        OnAnimFinished();
    }

    private void OnAnimFinished()
    {
        // The chain ends once refreshIndex reaches the count; an empty list shows nothing.
        if (refreshIndex < itemList.Count)
        {
            itemList[refreshIndex].gameObject.SetActive(true);
            EventDelegate.Add(itemList[refreshIndex].GetComponent<TweenPosition>().onFinished, OnAnimFinished);
            itemList[refreshIndex].GetComponent<TweenPosition>().ResetToBeginning();
            itemList[refreshIndex].GetComponent<TweenPosition>().PlayForward();
            refreshIndex++;
        }
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_GoChallenge":
            case "Btn_Add_Honor":
                _dataManager.OpenFunctionUI("ChallengeUI");
                break;
            case "Btn_Refresh":
                // The cost is for refresh number refreshTimes + 1; limits are checked before
                // honor, and each failure shows a note and sends nothing.
                Overall_time_info cost_info = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(refreshTimes + 1);
                if (refreshTimes >= refreshLimit || refreshTimes >= StandardDataScript.GetInstance().GetOverallTimeInfoList().Count)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 85);
                    break;
                }
                if (RoleManager.getInstance().getPlayerHonor() < cost_info.cost_diamond_refresh)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(10016), null, 2);
                    break;
                }
                _honorshopManager.RequestRefreshHonorShop();
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                break;
            default:
                break;

        }
    }

    private void UpdateHonorInfo()
    {
		uint num = RoleManager.getInstance().getPlayerHonor();
		string tmp = string.Empty;
		// Large values are shown divided by 10,000 with a tips-string suffix; e.g. 12,345,678
		// shows as 1234 followed by that text.
		if (num >= 10000000)
		{
			tmp = (int)(num / 10000) + "" + UnityHelp.GetTipsStringById(1018);
		}
		else
		{
			tmp = num.ToString();
		}

		if(lastHonor!=0 && lastHonor!=num)
		{
			UnityHelp.PlayValueChangeAnimation(lb_myHonor);
		}
        lb_myHonor.text = tmp;
        lastHonor = num;
    }

    /// <summary>
    /// Takes the hour of the game clock counted from 1970-01-01 with no time-zone shift; refreshes
    /// fall at 9, 12, 18 and 21, and after 21 the target is the next day's 9.
    /// </summary>
    private void SetNextRefreshTime()
    {
        int curTime = (int)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        System.DateTime dateTime = new System.DateTime(1970, 1, 1);
        dateTime = dateTime.AddSeconds(curTime);
        int curHour = dateTime.Hour;
        int curMinute = dateTime.Minute;
        int curSecond = dateTime.Second;
        // For 20:30:00 totalTime is 73,800, so the 18–21 branch sets restUpdateTime to 75,600 -
        // 73,800 = 1,800 seconds.
        int totalTime = curHour * 60 * 60 + curMinute * 60 + curSecond;
        if (curHour < 9)//到9点
        {
            restUpdateTime = 9 * 60 * 60 - totalTime;//今天9点与现在的差值

            lb_time.text = "[00cc00]09:00:00";
        }
        else if (curHour >= 9 && curHour < 12)//9点到12点
        {
            restUpdateTime = 12 * 60 * 60 - totalTime;//今天12点与现在的差值

            lb_time.text = "[00cc00]12:00:00";

        }
        else if (curHour >= 12 && curHour < 18)//12点到18点
        {
            restUpdateTime = 18 * 60 * 60 - totalTime;//今天18点与现在的差值

            lb_time.text = "[00cc00]18:00:00";
        }
        else if (curHour >= 18 && curHour < 21)
        {
            restUpdateTime = 21 * 60 * 60 - totalTime;//今天21点与现在的差值

            lb_time.text = "[00cc00]21:00:00";

        }
        else if (curHour >= 21)//晚上21点到24点
        {

            // At 22:00 this gives 118,800 - 79,200 = 39,600 seconds, eleven hours.
            restUpdateTime = (24 + 9) * 60 * 60 - totalTime;//明天9点与现在的差值
            lb_time.text = "[00cc00]09:00:00";
        }
        
    }

    /// <summary>
    /// Called once a second by InvokeRepeating; at zero it asks for fresh shop info unless the game
    /// time equals the last refresh time, and the reply resets the countdown through Update and
    /// SetNextRefreshTime.
    /// </summary>
    private void UpdateNextRefreshTime()
    {
        if (restUpdateTime > 0)
        {
            restUpdateTime--;
        }
        else
        {
            if ((ulong)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) != _honorshopManager.shopServerInfo.last_refresh_time)
            {
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                _honorshopManager.RequestHonorshopInfo();
            }
        }
    }
}
