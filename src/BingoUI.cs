/*
 * Drives a 5×5 bingo board screen: 25 cells built from a template, twelve lines (five rows, five
 * columns, two diagonals) checked against the role manager's active-cell state, plus a five-reel
 * slot strip that rolls to choose cells. Network callbacks only record results (an error id, a
 * queue of lit cells, a rebuild flag or the role manager's flash flag), and Update applies them to
 * the UI every fifth frame. Button clicks pass through limit, diamond and reward checks. Paid or
 * reset actions then go through a prompt box whose tag PromptBoxResponse maps back to the send.
 * Reel stops chain through iTween callbacks, using the bl flags to stop reels left to right.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Cells are named "0".."24" under grid, while the role manager and the server use 1-based ids.
/// Reels are renamed "0".."4" in Start, and that name is parsed back as an index into bl and
/// refresh_record.
/// </summary>
public class BingoUI: UIRootControl  {
    private Transform tftmp;
    private Transform leftcondition;
    private Transform rightcondition;
    private Transform rightrewardlb;
    private Transform leftbtn;
    private Transform leftbtnNum;
    private Transform rightbtn;
    private Transform rightbtnNum;
    private Transform rightBingoNum;
    private Transform reset;
    private Transform leftbtnTips;
    private Transform leftbtnIcon;
    private Transform leftbtnIconNum;
    private Transform rightbtnIcon;
    private Transform rightbtnIconNum;
    private Transform rightbtnLabel;
    private Transform resetbtnIcon;
    private Transform cityBtnLabel;
	private DataManager _dataManager;
    private NetWorkManager _netManager;
    private RoleManager _roleMgr;
    /// <summary>
    /// One stop flag per reel. HoldAnimationEnd keeps a reel spinning until its flag is true.
    /// OutAnimationStart clears the flag and raises the next reel's flag.
    /// </summary>
    private bool[] bl = new bool[5];
    /// <summary>
    /// Sprite names for the 25 positions, read by cell index and parsed as ints by
    /// FindIndexByHeadId.
    /// </summary>
    private string[] imgQueue;
    /// <summary>
    /// True while light mode is on, when the player picks a cell to light.
    /// </summary>
    private bool isToDuang;
    public bool Duang{
        get{return isToDuang;}
        set{isToDuang = value ;}
    }
    /// <summary>
    /// Set by network callbacks to ask Update for a full rebuild of the board and reels.
    /// </summary>
    private bool newBingoif;
    public bool NewBI{
        get{return newBingoif;}
        set {newBingoif = value;}
    }
    /// <summary>
    /// Non-zero error from the last server reply. Update shows it once, then clears it.
    /// </summary>
    private uint errorId;
    public uint ErrorId { 
        get {return errorId; }
        set { errorId = value; }
    }
    /// <summary>
    /// Line ids 1..12 that are already complete. Its count drives the "n / 12" label and the full
    /// and reward checks.
    /// </summary>
    public List<int> list_Bingo;
    /// <summary>
    /// Lines completed by the latest light, kept only until ShowBingEnd turns their shine off.
    /// </summary>
    private List<int> list_BingoAnimation;
    /// <summary>
    /// Cell ids lit by the server, filled by OnBingoLight and drained in Update.
    /// </summary>
    private Queue<ushort> queue_light;
    private Transform viewIcon1;
    private Transform viewIcon2;
    private Transform viewIcon3;
    private Transform viewIcon4;
    private Transform viewIcon5;
    private Transform tfModel;
    private Transform grid;
    private Transform btnback;
    private Transform btnreset;
    private Transform btnleft;
    private Transform btnright;
    private Transform labelDimond;

    private bool CheckBingo(int i) {
        int random = 0;
        int numplus = 0;
        if (i > 0 && i <= 5) {
            random = (1 + 5 * (i - 1));
            numplus = 1;
        } else if (i > 5 && i <= 10) {
            random = (i - 5);
            numplus = 5;
        } else if((i == 11 ) ){
            random = 1;
            numplus = 6;
        } else if (i == 12){
            random = 5;
            numplus = 4;
        }
        for (int j = 0; j < 5; j++) {
            if (false == _roleMgr.getBingoActiveById(random + j * numplus,false)) {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Uses the same line-to-cell mapping as CheckBingo, but subtracts 1 to reach the 0-based cell
    /// name. It toggles each cell's "shine" child for every line in list_BingoAnimation.
    /// </summary>
    private void showBingo(bool bl) {
        string str = null;
        int num = 0;
        int i = 0 ;
        int random = 0;
        int numplus = 0;
        for (int k = 0; k < list_BingoAnimation.Count; k++) {
            i = list_BingoAnimation[k];
            if (i > 0 && i <= 5) {
                random = (1 + 5 * (i - 1));
                numplus = 1;
            } else if (i > 5 && i <= 10) {
                random = (i - 5);
                numplus = 5;
            } else if ((i == 11)) {
                random = 1;
                numplus = 6;
            } else if (i == 12) {
                random = 5;
                numplus = 4;
            }
            for (int j = 0; j < 5; j++) {
                num = (random + j * numplus) - 1;
                str = num.ToString()+"/shine";
                grid.Find(str).gameObject.SetActive(bl);
            } 
        }
    }

    /// <summary>
    /// Linear search, so each line id is recorded once.
    /// </summary>
    private bool isBingo(int i) {
        for (int k = 0; k < list_Bingo.Count; k++) {
            if (i == list_Bingo[k]) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans all twelve lines and skips those already recorded, so repeated calls add only newly
    /// completed lines. With bl true, new lines are also queued for the shine animation. Initial
    /// loads and rebuilds pass false so they don't flash.
    /// </summary>
    private void GetBingo(bool bl = false) { 
        for (int i = 1; i <= 12; i++) {
            if (isBingo(i)) {
                continue ;
            }
            if (CheckBingo(i)) {
                if(bl == true) {
                    list_BingoAnimation.Add(i);
                }
                list_Bingo.Add(i);
            }            
        }      
    }

    /// <summary>
    /// Picks the image queue row by the role's img_que_id. A row whose index is 0 is treated as
    /// missing and gives 25 empty names, so 25-cell indexing still works. Otherwise the comma list
    /// is split, and later code expects at least 25 entries.
    /// </summary>
    private void getIconQueue() {
        bingo_img_queue mode = StandardDataScript.GetInstance().GetBingoImgQueueInfoByIndex(_roleMgr.m_bingoinfo.img_que_id);
        if (mode.index != 0) {
            imgQueue = mode.img_queue.Split(',');
        } else {
            imgQueue = new string[25];
            for (int i = 0; i < imgQueue.Length; i++) {
                imgQueue[i] = string.Empty;
            }
        }
    }

    /// <summary>
    /// Handlers are assigned with =, so they replace whatever the network manager held. Lists must
    /// exist before getIconQueue and GetBingo run, and imgQueue is loaded here ahead of Start's
    /// sprite setup.
    /// </summary>
    private void initData() {
        _netManager = NetWorkManager.GetInstance();
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _roleMgr = RoleManager.getInstance();
        _netManager.OnBingoLightInfo = OnBingoLight;
        _netManager.OnBingoInfoNew = OnBingoInfoNew;
        _netManager.OnBingoFlashInfoNew = OnBingoFlashNew;
        list_Bingo = new List<int>();
        list_BingoAnimation = new List<int>();
        queue_light = new Queue<ushort>();
        getIconQueue();
        GetBingo(false);            
    }

    /// <summary>
    /// Caches the panel's transforms by hierarchy path. leftbtnIcon and leftbtnIconNum are found
    /// relative to leftbtnTips, so that lookup must stay after it.
    /// </summary>
    private void initView() {
        //左边二级界面
        tftmp = this.transform.Find("gameBg/sp_duang");
        leftcondition = this.transform.Find("gameBg/left/sp_left/Label");
        rightcondition = this.transform.Find("gameBg/right/sp_right/Label");
        rightrewardlb = this.transform.Find("gameBg/right/Icon/Label");                                           
        
        //按钮
        leftbtn = this.transform.Find("gameBg/leftBtn/Label");
        rightbtn = this.transform.Find("gameBg/rightBtn/Label");
        rightBingoNum = this.transform.Find("gameBg/right/sp_icon/lb_condition");
        reset = this.transform.Find("resetBtn/Label");
           
        leftbtnTips = this.transform.Find("gameBg/leftBtn/sp");

        leftbtnIcon = leftbtnTips.Find("Icon");
        leftbtnIconNum = leftbtnIcon.Find("cost");

        rightbtnIcon = this.transform.Find("gameBg/rightBtn/sp/Icon");
        rightbtnIconNum = rightbtnIcon.Find("cost");
        rightbtnLabel = this.transform.Find("gameBg/rightBtn/sp/Label");

        resetbtnIcon = this.transform.Find("resetBtn/sp_tips");
        cityBtnLabel = this.transform.Find("cityBtn/Label");



        viewIcon1 = tftmp.Find("viewIconBg_1/item_view/move");
        viewIcon2 = tftmp.Find("viewIconBg_2/item_view/move");
        viewIcon3 = tftmp.Find("viewIconBg_3/item_view/move");
        viewIcon4 = tftmp.Find("viewIconBg_4/item_view/move");
        viewIcon5 = tftmp.Find("viewIconBg_5/item_view/move");
        tfModel = this.transform.Find("gameBg/item_model");
        grid = this.transform.Find("gameBg/touch_rect/Grid");

        btnback = this.transform.Find("backBtn");
        btnreset = this.transform.Find("resetBtn");
        btnleft = this.transform.Find("gameBg/leftBtn");
        btnright = this.transform.Find("gameBg/rightBtn");

        labelDimond = this.transform.Find("gameBg/PayUI_diamond/Text_Box/Label");
    }
    /// <summary>
    /// Three particle effects are placed at fixed local offsets under this panel.
    /// </summary>
    private void addEffect() {
        _dataManager.PlayEffect(this.transform, "FX_BinGoBig", new Vector3(0, 40f, 0), new Vector3(1f, 1f, 1f));
        _dataManager.PlayEffect(this.transform, "FX_BinGoBox", new Vector3(-275, 30f, 0), new Vector3(1f, 1f, 1f));
        _dataManager.PlayEffect(this.transform, "FX_BinGoSmall", new Vector3(275, -50f, 0), new Vector3(1f, 1f, 1f));
    }
    /// <summary>
    /// initData must run first, because addEffect uses _dataManager and the view setup in Start
    /// needs imgQueue and the lists.
    /// </summary>
    void Awake() {
        initData();
        initView();
        addEffect();
    }

    /// <summary>
    /// Costs come from the table row for the next use (count + 1). For example, after two lights,
    /// row 3's cost_bingo_mark is shown. A non-zero refresh cost shows the cost icon, and zero
    /// shows the free label instead. The reset tip appears only when the next reset costs nothing.
    /// </summary>
    private void setbuttonNum() {
        //设置左侧开关条件的次数
        leftbtnIcon.gameObject.SetActive(true);
        Overall_time_info timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoLightNum + 1);
        leftbtnIconNum.GetComponent<UILabel>().text = timemode.cost_bingo_mark.ToString();
        //设置右侧洗牌条件的费用
        timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeFlashNum + 1);
        if (timemode.cost_bingo_refresh != 0) {
            rightbtnLabel.gameObject.SetActive(false);
            rightbtnIcon.gameObject.SetActive(true);
            rightbtnIconNum.GetComponent<UILabel>().text = timemode.cost_bingo_refresh.ToString();        
        } else {
            rightbtnLabel.gameObject.SetActive(true);
            rightbtnIcon.gameObject.SetActive(false);
        }       
        //重置的刷新提示  
        timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeResetNum + 1);
        
        if (timemode.cost_bingo_reset != 0) {
            resetbtnIcon.gameObject.SetActive(false);
        } else {
            resetbtnIcon.gameObject.SetActive(true);
        }
        //右侧条件
        string temp = string.Format("{0} / [ffde2e]12[-]", list_Bingo.Count ); 
        rightBingoNum.GetComponent<UILabel>().text = temp;
    }
    /// <summary>
    /// Order matters. The reels must be renamed before any reel helper parses tf.name. CreateView
    /// must build the cells before reSetImgIcon finds them by name. setBeginHead and
    /// setAnimationLabel then place each reel at its last refresh result.
    /// </summary>
    void Start () {
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_bingo", true, true, true);
        viewIcon1.name = "0";
        viewIcon2.name = "1";
        viewIcon3.name = "2";
        viewIcon4.name = "3";
        viewIcon5.name = "4";
        //左側二級界面文字設置
        leftcondition.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2174);
        rightcondition.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2175);
        rightrewardlb.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2176);

        //按鈕
        leftbtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2173);
        rightbtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2184);
        reset.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1001);
        rightbtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2185);

        cityBtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(21002);
        setbuttonNum();
        CreateView();
        reSetImgIcon();

        setBeginHead(viewIcon1);
        setBeginHead(viewIcon2);
        setBeginHead(viewIcon3);
        setBeginHead(viewIcon4);
        setBeginHead(viewIcon5);
        setAnimationLabel(viewIcon1, false);
        setAnimationLabel(viewIcon2, false);
        setAnimationLabel(viewIcon3, false);
        setAnimationLabel(viewIcon4, false);
        setAnimationLabel(viewIcon5, false);
        setDimond();
	}

    /// <summary>
    /// Shows the role manager's current diamond count.
    /// </summary>
    private void setDimond() {
        labelDimond.GetComponent<UILabel>().text = _roleMgr.GetPlayerDiamond().ToString();
    }

    /// <summary>
    /// Runs its work only on every fifth frame. Results that callbacks stored between frames are
    /// applied here on Unity's update loop.
    /// </summary>
    void Update() {
        if (Time.frameCount % 5 != 0) {
            return;
        }

        // A flash result has arrived. Raising bl[0] lets reel 0 stop at its next hold cycle, and
        // the others follow through OutAnimationStart. The purchase is recorded against the
        // current flash count rather than count + 1.
        if (true == _roleMgr.bingoFlash.blflash) {// 收到信息转动轮盘
            setDimond();
            _roleMgr.bingoFlash.blflash = false;
            bl[0] = true;
            Overall_time_info timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeFlashNum);          
            if (timemode.cost_bingo_refresh > 0) {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Bingo_Flash.ToString(), 1, timemode.cost_bingo_refresh);
            }
        }
        // Each lit id flips its cell, collects newly completed lines (with shine), then refreshes
        // the costs and the diamond label. A non-zero mark cost is recorded as a purchase.
        while (queue_light.Count != 0) {
            ushort id = queue_light.Dequeue();
            setHeadFinshed(id);
            BinGoActive();
            setbuttonNum();
            setDimond();
            Overall_time_info timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoLightNum);          
            if (timemode.cost_bingo_mark > 0) {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Bingo_Light.ToString(), 1, timemode.cost_bingo_mark);
            }
        }

        // Full rebuild after a reset or refresh reply. Lines are recomputed without shine, and
        // getIconQueue must run before reSetImgIcon and setBeginHead, which read imgQueue.
        if (NewBI == true) {//接到刷新信息
            NewBI = false;
            list_Bingo.Clear();
            list_BingoAnimation.Clear();
            GetBingo();
            getIconQueue();
            reSetImgIcon();
            setbuttonNum();
            setAnimationLabel(viewIcon1, false);
            setAnimationLabel(viewIcon2, false);
            setAnimationLabel(viewIcon3, false);
            setAnimationLabel(viewIcon4, false);
            setAnimationLabel(viewIcon5, false);
            setBeginHead(viewIcon1);
            setBeginHead(viewIcon2);
            setBeginHead(viewIcon3);
            setBeginHead(viewIcon4);
            setBeginHead(viewIcon5);
            setDimond();
            Overall_time_info timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeResetNum);
            if (timemode.cost_bingo_reset > 0) {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Bingo_Reset.ToString(), 1, timemode.cost_bingo_reset);
            }
        }
        // The value is copied and cleared before the note is shown, so each error appears once.
        if (ErrorId != 0) {
            short errorid = (short)ErrorId;
            ErrorId = 0;
            UnityHelp.ShowNoteUIByErrorID(this, errorid);
        }
        // When the daily activity manager raises this flag, the flag is cleared and the panel
        // closes itself.
        if (DailyActivityManager.GetInstance().bFinishShowedUi) {
            DailyActivityManager.GetInstance().bFinishShowedUi = false;
            Hide();
        }
   
    }

    /// <summary>
    /// true leaves light mode: it hides the cell shadows, re-enables every button and restores the
    /// tip and label. false enters light mode: it shades unlit cells and disables all buttons
    /// except the left one, so the player can cancel.
    /// </summary>
    private void SetLightState(bool bl) {
        if (true == bl) {
            Duang = false;
            SetDuangHead(false);
            setButtonState(true);
            leftbtnTips.gameObject.SetActive(true);
            leftbtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2173);
        } else {
            Duang = true;
            SetDuangHead(true);
            setButtonState(false);
            btnleft.GetComponent<BoxCollider>().enabled = true;
            leftbtnTips.gameObject.SetActive(false);
            leftbtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2216);
        }
    }

    /// <summary>
    /// Handles clicks by button name. Left toggles light mode, right starts a flash and reset asks
    /// to rebuild the board. Right and reset run their checks in order: condition, then VIP limit,
    /// then diamonds. A failing check shows its prompt and stops.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {

            case "backBtn":
                _dataManager.OpenFunctionUI("DailyActivityUI", 7);
                break;
            case "leftBtn":

                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_bingo_ligh", false, false, false);
                // Light mode can't be entered once all twelve lines are complete.
                if (Duang == false) {
                    if (CheckConditionFull()) { return; }
                    SetLightState(false);
                } else if (Duang == true) {
                    SetLightState(true);    
                } 
                break;
            case "rightBtn":
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_bingo_ligh", false, false, false);
				if (CheckConditionFull()){return;}
                if (CheckTime(3)) {return ;}   
                if (CheckControl(3)) {return ;}         
                //如果免费次数用完            
                Overall_time_info timemode = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeFlashNum + 1);
                if (timemode.cost_bingo_refresh != 0) {
                    string str = timemode.cost_bingo_refresh.ToString();
                    UnityHelp.ShowPromptBoxByErrorID(this, 2, 2207, new string[] { str });
                    return;
                }
                sendBingoFlash();
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_bingo1", true, true, true); 
                break;
            case "resetBtn":
				// Unclaimed rewards block a reset. Both branches below end in prompt tag 3, and
				// PromptBoxResponse sends the reset on confirm.
				if (CheckReward() != 0) {
					UnityHelp.ShowPromptBoxByErrorID(this,0,2218);
	                return;
	            }
				if (CheckConditionEmpty() ){return ;}
                if (CheckTime(2)) {return ;} 
                if (CheckControl(2)) {return ;}  
                //重制免费条件为0时
                Overall_time_info timemode2 = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeResetNum + 1);
                if (timemode2.cost_bingo_reset != 0) {
                    string str2 = timemode2.cost_bingo_reset.ToString();
                    UnityHelp.ShowPromptBoxByErrorID(this, 3, 2209, new string[] { str2 });
                } else {
                    UnityHelp.ShowPromptBoxByErrorID(this, 3, 2213);                 
                }
                break;
            case "rewardBtn":
                _dataManager.OpenFunctionUI("BingoAwardUI",transform);
                break;
            case "Btn_Add_diamond":
                _dataManager.OpenFunctionUI("Recharge_UI", 1);
                break;
            case "cityBtn":
                _dataManager.OpenFunctionUI("EquipCityUI", 4);
                break;
            // Clicking the mask only cancels light mode.
            case "Mask":
                if (Duang == true) {
                    SetLightState(true);
                }
                break;
        }   
    }


    /// <summary>
    /// Hides other pages and subscribes Hide to the page-hide event. Hide removes the subscription.
    /// </summary>
    public void Show(object param = null) {
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows each cell's head sprite from imgQueue. Lit cells (1-based id i+1) are turned 180°
    /// about Y with the clicked frame and no shadow, and unlit cells face front.
    /// </summary>
    public void reSetImgIcon() {
        Transform tf = null;
        for (int i = 0; i < 25; i++) {
            tf = grid.Find(i.ToString());
            tf.Find("head").GetComponent<UISprite>().spriteName = imgQueue[i];
            if(false == _roleMgr.getBingoActiveById(i+1,false)) {
                tf.localRotation = Quaternion.Euler(0f, 0f, 0f);
                tf.GetComponent<UISprite>().spriteName = "bingbox_normal";
                tf.Find("shadow_1").gameObject.SetActive(true);
            }else {
                tf.localRotation = Quaternion.Euler(0f, 180.0f, 0f);
                tf.GetComponent<UISprite>().spriteName = "bingbox_click";
                tf.Find("shadow_1").gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Clones the template 25 times under the grid, naming the clones "0".."24", and passes each
    /// clone's BingoItem the 0-based index and this transform. repositionNow asks the UIGrid to lay
    /// them out.
    /// </summary>
    public void CreateView() {
        for (uint i = 0; i < 25; i++) {
            Transform tf = Instantiate(tfModel) as Transform;
            tf.name = i.ToString();
            tf.parent = grid;
            tf.localScale = Vector3.one;
            tf.GetComponent<BingoItem>().setBingoID(i);
            tf.GetComponent<BingoItem>().setSendObj(this.transform);
            tf.gameObject.SetActive(true);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Restores the main music, drops the event subscription, unloads both bingo atlases and
    /// destroys the panel.
    /// </summary>
    public void Hide() {
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_main", true, true, true);
        gameObject.SetActive(false);
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        //先釋放先加載的UI圖片
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("BingoUIAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("BingoHeadUIAtlas");
        Destroy(gameObject);
    }
    /// <summary>
    /// First reel phase. The strip starts from the last refresh result and, from local y 0, tweens
    /// 1.75 s to y -400 with easeInExpo, then calls InAnimationEnd on this object.
    /// </summary>
    void moveIn(Transform tf) {
        setHead(tf, false, true);
        tf.localPosition = new Vector3(0f, 0f, 0f);
        Hashtable moveInTween = new Hashtable();
        moveInTween.Add("easeType", iTween.EaseType.easeInExpo);
        moveInTween.Add("islocal", true);
        moveInTween.Add("time", 1.75f);
        moveInTween.Add("oncomplete", "InAnimationEnd");
        moveInTween.Add("oncompleteparams", tf);
        moveInTween.Add("oncompletetarget", this.gameObject);
        moveInTween.Add("position", new Vector3(0f, -400f, 0f));
        iTween.MoveTo(tf.gameObject, moveInTween);
    }

    /// <summary>
    /// Hands the reel over to the repeating hold phase.
    /// </summary>
    void InAnimationEnd(Transform tf) {
         moveHold(tf);
    }

    /// <summary>
    /// One 0.38 s linear pass from y 0 to y -400. Snapping back to 0 each time makes the strip look
    /// like it scrolls continuously.
    /// </summary>
    void moveHold(Transform tf) {
        tf.localPosition = new Vector3(0f, 0f, 0f);
        Hashtable moveInTween = new Hashtable();
        moveInTween.Add("easeType", iTween.EaseType.linear);
        moveInTween.Add("islocal", true);
        moveInTween.Add("time", .38f);
        moveInTween.Add("oncomplete", "HoldAnimationEnd");
        moveInTween.Add("oncompleteparams", tf);
        moveInTween.Add("oncompletetarget", this.gameObject);
        moveInTween.Add("position", new Vector3(0f, -400f, 0f));
        iTween.MoveTo(tf.gameObject, moveInTween);
    }

    /// <summary>
    /// The flag is read by reel index. Until it is true, setHead advances the strip and the hold
    /// repeats. Once it is true, the final result is placed and the reel moves out.
    /// </summary>
    void HoldAnimationEnd(Transform tf) {
        bool Isend = bl[int.Parse(tf.name)];
        setHead(tf, Isend);
        if (Isend) {
            moveOut(tf);
        } else {
            moveHold(tf);
        }
    }

    /// <summary>
    /// Last phase, 0.85 s with easeOutExpo. OutAnimationStart fires at the start and
    /// OutAnimationEnd fires at the end.
    /// </summary>
    void moveOut(Transform tf) {
        tf.localPosition = new Vector3(0f, 0f, 0f);
        Hashtable moveInTween = new Hashtable();
        moveInTween.Add("easeType", iTween.EaseType.easeOutExpo);
        moveInTween.Add("islocal", true);
        moveInTween.Add("time", .85f);
        moveInTween.Add("onstart", "OutAnimationStart");
        moveInTween.Add("onstartparams", tf);
        moveInTween.Add("onstarttarget", this.gameObject);
        moveInTween.Add("oncomplete", "OutAnimationEnd");
        moveInTween.Add("oncompleteparams", tf);
        moveInTween.Add("oncompletetarget", this.gameObject);
        moveInTween.Add("position", new Vector3(0f, -400f, 0f));
        iTween.MoveTo(tf.gameObject, moveInTween);
    }

    /// <summary>
    /// Lights the cell this reel landed on, clears this reel's flag and raises the next one's, so
    /// reel 1 stops after reel 0 and so on. Reel 4 has no successor.
    /// </summary>
    void OutAnimationStart(Transform tf) {
        int id = int.Parse(tf.name);
        int num = _roleMgr.bingoFlash.refresh_record[id];
        setAnimationLabel(tf, false);
        setHeadFinshed(num);
        bl[id] = false;
        if (id + 1 <= 4) {
            bl[id + 1] = true;
        }
    }

    /// <summary>
    /// The label under reel id+1 reads NEW if the refreshed cell is still unlit and USED if it is
    /// already lit. It is hidden when there is no record, or when bl is true (while spinning). The
    /// parameter bl shadows the field.
    /// </summary>
    void setAnimationLabel(Transform tf,bool bl = false) {
        int id = int.Parse(tf.name);
        string path = string.Format("viewIconBg_{0}/state_view/Label", id + 1);
        Transform tfLabel = tftmp.Find(path);
        if (_roleMgr.bingoFlash.refresh_record == null || _roleMgr.bingoFlash.refresh_record.Length == 0) {
            tfLabel.gameObject.SetActive(false);
            return;
        }
        tfLabel.gameObject.SetActive(true);
        int numx = _roleMgr.bingoFlash.refresh_record[id];
        if (false == _roleMgr.getBingoActiveById(numx,false)) {
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_bingo_new", false, false, false);
            tfLabel.GetComponent<UILabel>().text = "[00ff00]NEW[-]";
        } else {
            tfLabel.GetComponent<UILabel>().text = "[ff0000]USED[-]";
        }
        if (bl == true) {
            tfLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Flashes only the lines this call newly found. ShowBingEnd turns the shine off after 1.2 s.
    /// bl true re-enables the buttons.
    /// </summary>
    private void BinGoActive(bool bl = false) {
        GetBingo(true);
        if (list_BingoAnimation.Count != 0) {  
            showBingo(true);
            Invoke("ShowBingEnd", 1.2f);
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_bingo_luck", false, false, false);
        }
        if (bl == true) {
            setButtonState(true);
        }
    }

    /// <summary>
    /// Only the last reel's end finishes a flash. It checks for lines, unlocks the buttons,
    /// refreshes costs and returns to the normal music.
    /// </summary>
    void OutAnimationEnd(Transform tf) {     
        int id = int.Parse(tf.name);
        if (id == 4) {
            BinGoActive(true);
            setbuttonNum();
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_bingo", true, true, true);
        }
    }
    
    /// <summary>
    /// i is 1-based, so cell "i-1" is animated, and only when getBingoActiveById(i, true) returns
    /// false.
    /// </summary>
    public void setHeadFinshed(int i) {
        if (false == _roleMgr.getBingoActiveById(i, true)) {
            string str = (i - 1).ToString();
            Transform tf = grid.Find(str);
            Animation(tf);
        }
        
    }

    /// <summary>
    /// Runs after the flip: it plays the star, swaps in the clicked frame, hides shadow_1 and
    /// refreshes the costs.
    /// </summary>
    void AnimationEnd(Transform tf) {
        Transform tfHead = tf.Find("shadow_1");
        Transform tfStar = tf.Find("star");
        StartCoroutine(setStar(tfStar));
        tf.GetComponent<UISprite>().spriteName = "bingbox_click";
        tfHead.gameObject.SetActive(false);
		setbuttonNum();        
    }

    void StarActiveEnd(Transform tf) {
        tf.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rewinds and starts both tweens on the star. The scale tween's finish hides the star again.
    /// The coroutine yields once only.
    /// </summary>
    IEnumerator setStar(Transform tf) {
        tf.GetComponent<TweenAlpha>().enabled = true;
        tf.GetComponent<TweenAlpha>().ResetToBeginning();
        tf.GetComponent<TweenScale>().enabled = true;
        tf.GetComponent<TweenScale>().ResetToBeginning();
        tf.gameObject.SetActive(true);
        TweenScale twScale = tf.GetComponent<TweenScale>();
        EventDelegate.Add(twScale.onFinished, () => { StarActiveEnd(tf); });
        yield return null;
    }

    /// <summary>
    /// Hides the light-mode shadow, waits 0.3 s, then rotates the cell to 180° about Y over 0.2 s
    /// and calls AnimationEnd.
    /// </summary>
    public void Animation(Transform tf) {  //播放动画
        Transform tfHead = tf.Find("shadow_2");
        tfHead.gameObject.SetActive(false);
        Hashtable moveInTween = new Hashtable();
        moveInTween.Add("easeType", iTween.EaseType.linear);
        moveInTween.Add("islocal", true);
        moveInTween.Add("delay", .3f);
        moveInTween.Add("time", .2f);
        moveInTween.Add("oncomplete", "AnimationEnd");
        moveInTween.Add("oncompleteparams", tf);
        moveInTween.Add("oncompletetarget", this.gameObject);
        moveInTween.Add("rotation", new Vector3(0f, 180.0f, 0f));
        iTween.RotateTo(tf.gameObject, moveInTween);
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_bingo_poker", false, false, false);
    }

    /// <summary>
    /// Position of a head id in imgQueue. 255 means not found.
    /// </summary>
    private int FindIndexByHeadId(int id) {
        for (int i = 0; i < 25; i++) {
            if (id == int.Parse(imgQueue[i])) {
                return i;
            }
        }
        return 255;
    }

    /// <summary>
    /// Reads child "5"'s sprite, finds its position p in imgQueue and fills children 0..5 with
    /// imgQueue[(p+i)%25]. For example, p=22 gives 22,23,24,0,1,2. bl sets child 5 from
    /// m_bingoinfo's record and isEnd sets it from bingoFlash's record. Both records hold 1-based
    /// ids, hence the -1.
    /// </summary>
    void setHead(Transform tf,bool isEnd = false,bool bl = false) { //更改显示的id
        string str = tf.Find((5).ToString()).GetComponent<UISprite>().spriteName;
        int id = FindIndexByHeadId(int.Parse(str));
        int num = 0;
        for (int i = 0; i < 6; i++) {
            string st = i.ToString();
            num = id + i;
            tf.Find(st).GetComponent<UISprite>().spriteName = imgQueue[num%25];
        }
        if(bl == true) {
            if (_roleMgr.m_bingoinfo.refresh_record.Count != 0 && _roleMgr.m_bingoinfo.refresh_record != null) {
                int id_index = int.Parse(tf.name);
                int id_length = _roleMgr.m_bingoinfo.refresh_record[id_index];
                tf.Find("5").GetComponent<UISprite>().spriteName = imgQueue[id_length - 1];
            } else {
                tf.Find("5").GetComponent<UISprite>().spriteName = "0";
            }
        }
        if (isEnd == true) {
            if (_roleMgr.bingoFlash.refresh_record == null || _roleMgr.bingoFlash.refresh_record.Length == 0) {
                tf.Find("5").GetComponent<UISprite>().spriteName = "0";
            }else {
                int id_index = int.Parse(tf.name);
                int id_length = _roleMgr.bingoFlash.refresh_record[id_index];
                tf.Find("5").GetComponent<UISprite>().spriteName = imgQueue[id_length - 1];
            }
        }
    }
    //设置按钮状态
    private void setButtonState(bool ctrl = false){
        btnback.GetComponent<BoxCollider>().enabled = ctrl;
        btnreset.GetComponent<BoxCollider>().enabled = ctrl;
        btnleft.GetComponent<BoxCollider>().enabled = ctrl;
        btnright.GetComponent<BoxCollider>().enabled = ctrl;
    }

    /// <summary>
    /// Shows or hides shadow_2 only on unlit cells, so lit cells never get the shade.
    /// </summary>
    public void SetDuangHead(bool bl) {
        string str;
        for (int i = 0; i < 25; i++) {
            str = i + "/shadow_2";
            if (false == _roleMgr.getBingoActiveById(i+1,false)) {
                grid.Find(str).gameObject.SetActive(bl);   
            }
        }
    }
    //发送信息
    void sendBingoFlash() {
        //左右开关圈禁止
        setButtonState(false);
        moveIn(viewIcon1);
        moveIn(viewIcon2);
        moveIn(viewIcon3);
        moveIn(viewIcon4);
        moveIn(viewIcon5);
        setAnimationLabel(viewIcon1, true);
        setAnimationLabel(viewIcon2, true);
        setAnimationLabel(viewIcon3, true);
        setAnimationLabel(viewIcon4, true);
        setAnimationLabel(viewIcon5, true);
        _roleMgr.bingoFlash.blflash = false;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_FLASH_P);
        Debug.Log("发送刷新bingo消息");
    }

    /// <summary>
    /// Invoked 1.2 s after the shine starts. If light mode is on and all twelve lines are done,
    /// light mode is closed, since nothing is left to light.
    /// </summary>
    void ShowBingEnd() {
        showBingo(false);
        list_BingoAnimation.Clear();
        if (Duang && list_Bingo.Count >= 12) SetLightState(true);
    }

    /// <summary>
    /// icon_id is the 0-based cell name, and the server gets the 1-based id as a 2-byte short in
    /// BitConverter's machine byte order. For example, "7" is sent as 8.
    /// </summary>
    public void SendClickLight(string icon_id) {
        short num =(short)(short.Parse(icon_id) + 1);
        byte[] buf = new byte[2];
        int index = sizeof(short) *0;
        BitConverter.GetBytes(num).CopyTo(buf, index);
        index += sizeof(short);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_LIGHT_P, buf);
    }

    /// <summary>
    /// Reply layout: a 4-byte error, then a 2-byte cell id only on success. The id is queued for
    /// Update.
    /// </summary>
    void OnBingoLight(byte[] buffer) {
        int readIndex = 0;
        ErrorId = BitConverter.ToUInt32(buffer, readIndex);
        readIndex += sizeof(UInt32);
        if (ErrorId != 0) {
            return;
        }
        ushort num = BitConverter.ToUInt16(buffer, readIndex);
        readIndex += sizeof(UInt16);
        queue_light.Enqueue(num);
    }

    /// <summary>
    /// The reset request carries no payload. The reply arrives through OnBingoInfoNew.
    /// </summary>
    void sendResetBingo() {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_CREATE_P);
    }

    /// <summary>
    /// Reads only the 4-byte error. A non-zero error also asks for a rebuild, while success leaves
    /// the reels to Update's blflash check.
    /// </summary>
    void OnBingoFlashNew(byte[] buffer) {
        int readIndex = 0;
        ErrorId = BitConverter.ToUInt32(buffer, readIndex);
        readIndex += sizeof(UInt32);
        if (ErrorId != 0) {
            NewBI = true;
            return;
        }
    }

    /// <summary>
    /// An error forces a rebuild. On success, a 4-byte value follows, and a rebuild is requested
    /// only when it is non-zero.
    /// </summary>
    void OnBingoInfoNew(byte[] buffer) {
        int readIndex = 0;
        ErrorId = BitConverter.ToUInt32(buffer, readIndex);
        readIndex += sizeof(UInt32);
        if (ErrorId != 0) {
            NewBI = true;
            return;
        }
        UInt32 itemdata = BitConverter.ToUInt32(buffer, readIndex);
        readIndex += sizeof(UInt32);
        if (itemdata == 0) { return; }
        NewBI = true;
    }

    /// <summary>
    /// Places a reel at its last result without animation. With record value r, child 5 shows
    /// imgQueue[r-1] and children 0..4 show (r-1+i)%25, so r=24 gives 23,24,0,1,2. With no record,
    /// index 0 is used.
    /// </summary>
    void setBeginHead(Transform tf) {
        int num = 0;
        if (!(_roleMgr.bingoFlash.refresh_record == null || _roleMgr.bingoFlash.refresh_record.Length == 0)) {
            num = _roleMgr.bingoFlash.refresh_record[int.Parse(tf.name)] - 1;
        }
        tf.Find("5").GetComponent<UISprite>().spriteName = imgQueue[num];
        int num1 = 0;
        for (int i = 0; i < 5; i++) {
            string st = i.ToString();
            num1 = num + i;
            tf.Find(st).GetComponent<UISprite>().spriteName = imgQueue[num1%25];
        } 
    }

    /// <summary>
    /// All twelve lines done blocks light and flash.
    /// </summary>
    private bool CheckConditionFull() {
        if (list_Bingo.Count == 12) {
            UnityHelp.ShowPromptBoxByErrorID(this,0,2206);
            return true;
        }
        return false;
    }
	/// <summary>
	/// A board with no active-status entries can't be reset.
	/// </summary>
	private bool CheckConditionEmpty(){
		if (_roleMgr.m_bingoinfo.bingo_active_status.Count == 0){
            UnityHelp.ShowPromptBoxByErrorID(this, 0, 2210);
			return true;
		}
		return false; 
	}
	
	/// <summary>
	/// Counts reward tiers already reached but not yet claimed. For example, with tiers 3, 6 and
	/// 12, seven lines done and tier 3 claimed, the result is 1.
	/// </summary>
	public uint CheckReward() {
		uint num = 0;
		List<bingo_reward_info> list = StandardDataScript.GetInstance().GetBingoRewardList();
		foreach (bingo_reward_info mode in list) {
			if (mode.bingo_num <= list_Bingo.Count) { 
				if ( _roleMgr.getBingoRewardByType(mode.bingo_num) == false) {
					num ++;
				} 
			}
		}
		return num;
	}
	
    /// <summary>
    /// Type 1 is light, 2 is reset and 3 is flash. Each uses the cost of the next use. Other types
    /// leave the cost at 0. Too few diamonds shows the recharge prompt with tag 1.
    /// </summary>
    public bool CheckControl(int type) {
        uint TIMES = 0;
        if (type == 1) {
            TIMES = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoLightNum + 1).cost_bingo_mark;
        }
        if (type == 2) {
            TIMES = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeResetNum + 1).cost_bingo_reset;
        }
        if (type == 3) {
            TIMES = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoFreeFlashNum + 1).cost_bingo_refresh;
        }   
        if (_roleMgr.GetPlayerDiamond() < TIMES) {
            UnityHelp.ShowPromptBoxByErrorID(this, 1, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A use count at or above the VIP level's cap for that type blocks the action with the same
    /// note.
    /// </summary>
    public bool CheckTime(int type) {
        ushort viplv = _roleMgr.GetVipLV();
        Vip_lv_info mode = StandardDataScript.GetInstance().GetVipLvInfoByLv(viplv);
        if (type == 1) {
            if (_roleMgr.BingoLightNum >= mode.bingoMark) {
                UnityHelp.ShowPromptBoxByErrorID(this, 0, 2211);
                return true;
            }
        } else if (type == 2) {
            if (_roleMgr.BingoFreeResetNum >= mode.bingoReset) {
                UnityHelp.ShowPromptBoxByErrorID(this, 0, 2211);
                return true;
            }
        } else if (type == 3) {
            if (_roleMgr.BingoFreeFlashNum >= mode.bingoRefresh) {
                UnityHelp.ShowPromptBoxByErrorID(this, 0, 2211);
                return true;
            }
        } 
        return false;
    }
    /// <summary>
    /// Handles only the confirm answer. Tag 1 opens recharge, 2 sends a paid flash and 3 sends a
    /// reset.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag) {
        switch (resultTag) {
            case PROMPTBOXTAG.DETERMINE:
                if (msgTag == 1) {
                    _dataManager.OpenFunctionUI("Recharge_UI", 1);
                    return ;
                } else if (msgTag == 2) {
                    sendBingoFlash();
                    UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_bingo1", true, true, true);
                    return;
                } else if (msgTag == 3) {
					sendResetBingo();
                    return;
                }
                break;
        }
    }
}
