/*
 * Drives one training-match entry in a list. SetItemInfo takes a static Daily_Train_Info row and
 * uses the server clock to decide whether the activity is always on, open now, or gated by days.
 * It then fills the title, description, count label, artwork and the three difficulty buttons.
 * UpdateItemInfo later rewrites only the count label from a server GC_GET_PVE_INFO record, relying
 * on the clientConfigInfo and activity_open_state that SetItemInfo left behind. ShowAnimation
 * slides and fades the labels and buttons, and ButtonClick turns a press on Btn_1 to Btn_3 into a
 * challenge request through TrainingMatchManager.
 */
using UnityEngine;
using System;
public class TrainingMatchItem : UIRootControl {
    DataManager commonDataManager;
    Transform matchNameTransform;//比赛名称
    Transform matchCountTransform;//剩余场次
    Transform matchDescTransform;//比赛描述
    UISprite bgSprite;
    UISprite roleSprite;
    Transform BtnGroup;

    /// <summary>
    /// Set by SetItemInfo and read by UpdateItemInfo, ButtonClick and
    /// GetDifficultyIndexByActivityIdAndDifficultyId, so SetItemInfo must run before any of them.
    /// </summary>
    public Daily_Train_Info clientConfigInfo;//客户端配置信息(静态数据)Daily_Train
    public GC_GET_PVE_INFO serverConfigInfo;//服务器配置信息(玩家获取信息)
    /// <summary>
    /// For open types 2 and 3, SetItemInfo only ever sets this to 1, on a matching day; otherwise
    /// it keeps its prior value, which is 2 on a fresh item.
    /// </summary>
    public int activity_open_state = 2;//0.常驻,1.实时开启,2.时间条件开启
    /// <summary>
    /// Holds only the first entry of the type_amount list; only the values 1 and 2 select a text
    /// for the count label.
    /// </summary>
    int activity_open_time_week = 0;//记录开启周一还是周二
    public TrainingMatchItem() { }
    void Awake() {
        InitUI();
    }
    void InitUI() {
        // The scene manager is found by object name, so a scene without an object called
        // _SceneManager carrying DataManager throws here.
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        // FindChild paths must match the prefab hierarchy; a missing child leaves the field null
        // and the later GetComponent calls throw.
        matchNameTransform = transform.FindChild("Lb_MatchName");
        matchCountTransform = transform.FindChild("Lb_MatchCount");
        matchDescTransform = transform.FindChild("Lb_MatchDesc");
        bgSprite = transform.FindChild("BG").GetComponent<UISprite>();
        roleSprite = transform.FindChild("Sp_Role").GetComponent<UISprite>();
        BtnGroup = transform.FindChild("BtnGroup");
    }

    public void SetItemInfo(Daily_Train_Info info) {
        this.clientConfigInfo = info;
        // The value is used as seconds since the Unix epoch; adding it to 1970-01-01 gives a
        // DateTime without time-zone conversion, used only for its weekday and day of month.
        int key = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);//服务器时间
        DateTime dt = new DateTime(1970,1,1);
        dt = dt.AddSeconds(key);
        // type_amount is a '|'-separated list of numbers, e.g. "1|3"; every entry must parse as an
        // integer or Convert.ToInt32 throws in the gated cases.
        string[] split = PublicFunction.GetInstance().GetSplitStr(info.type_amount,'|');
        switch (info.open_type) {
            case 0:
                activity_open_state = 0;
                break;
            case 1:
                activity_open_state = 1;
                break;
            // Weekday gating compares entries with DayOfWeek, where Sunday is 0 and Monday is 1,
            // so "1|3" opens the item on Monday and Wednesday.
            case 2:
                activity_open_time_week = Convert.ToInt32(split[0]);//1:周一 2:周二
                for (int i = 0; i < split.Length; i++) {
                    if (Convert.ToInt32(split[i]) == (int)dt.DayOfWeek) {
                        activity_open_state = 1;
                        break;
                    }
                }
                break;
            // Day-of-month gating: an entry of 15 opens the item on the 15th; the loop keeps
            // scanning after a match, which does not change the result.
            case 3:
                for (int i = 0; i < split.Length; i++) {
                    if (Convert.ToInt32(split[i]) == dt.Day) {
                        activity_open_state = 1;
                    }
                }
                break;
        }
        // Sprite names append the activity id modulo 1000 to a literal zero, e.g. 1001 % 1000 = 1
        // gives "col01" and "girl01"; an id ending in 10 would give "col010".
        AssetsManager.GetInstance().SetUIAtlas(bgSprite, "TrainingMatchUIAtlas", "col0" + info.activities_id % 1000);
        AssetsManager.GetInstance().SetUIAtlas(roleSprite, "TrainingMatchUIAtlas", "girl0" + info.activities_id % 1000, true);
        UILabel matchNameLabel = matchNameTransform.GetComponent<UILabel>();
        // Open and time-gated items show their own title, tip id activities_id + 17021 (1001 gives
        // 18022), in a narrower label; always-on items get the generic tip 2024 across the wider
        // label.
        if (activity_open_state == 1 || activity_open_state == 2) {
            matchNameLabel.width = 195;
            matchNameLabel.text = UnityHelp.GetTipsStringById((short)(info.activities_id + 17021));
        }else{
            matchNameLabel.width = 386;
            matchNameLabel.text = UnityHelp.GetTipsStringById(2024);
        }
        // Chooses the second half of the description: activity 1001 uses tip 1004, 1002 uses 1039,
        // and every other id falls back to 1005; the text is shown after tip 18025.
        short id = 0;
        if (info.activities_id == 1001) {
            id = 1004;
        } else if (info.activities_id == 1002) {
            id = 1039;
        } else {
            id = 1005;
        }
        if (activity_open_state == 1 || activity_open_state == 2) {
            matchDescTransform.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18025) + UnityHelp.GetTipsStringById(id);
        } else {
            matchDescTransform.GetComponent<UILabel>().text = string.Empty;           
        }        
        // Until UpdateItemInfo runs, an open item shows a fixed 3 as the remaining count against
        // the configured activities_times.
        if (activity_open_state == 1) {//实时开启
            matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(18026) + "[-]" + UnityHelp.COLORString_Green + " 3/" + info.activities_times + "[-]";
        } else if(activity_open_state == 2){//时间开启
            // Only the first weekday entry matters here: 1 shows tip 2030 and 2 shows tip 2029.
            // Any other value leaves the label text as it was.
            if (activity_open_time_week == 1) {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2030);
            } else if (activity_open_time_week == 2) {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2029);
            }
        } else {//长驻
            matchCountTransform.GetComponent<UILabel>().text = string.Empty;
        }
        // SetBtnInfo reads entries 0 to 2 of this array, so each activity needs at least three
        // difficulty rows.
        SetBtnInfo(StandardDataScript.GetInstance().GetDifficultyInfoArrByActivityID(info.activities_id));
    }

    /// <summary>
    /// Refreshes only the count label. The record passed in is expected to belong to this item's
    /// activity, such as one returned by GetPVEInfoByActivityId.
    /// </summary>
    public void UpdateItemInfo(GC_GET_PVE_INFO info) {
        this.serverConfigInfo = info;
        if (activity_open_state == 1) {
            // Remaining count is configured times minus times used, e.g. 5 - 2 = 3 shows " 3/5" in
            // green; when the difference is 0 the same text turns red.
            uint surplus = clientConfigInfo.activities_times - info.Activities_times;
            if (surplus > 0) {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(18026) + "[-]" + UnityHelp.COLORString_Green + " " + surplus + "/" + clientConfigInfo.activities_times + "[-]";
            } else {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(18026) + "[-]" + UnityHelp.COLORString_RED + " " + surplus + "/" + clientConfigInfo.activities_times + "[-]";
            }
        } else if (activity_open_state == 2) {//时间开启
            if (activity_open_time_week == 1) {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2030);
            } else if (activity_open_time_week == 2) {
                matchCountTransform.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2029);
            }
        } else {//长驻
            matchCountTransform.GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// With isFadeIn true, the title slides left and the description and count labels fade out,
    /// while the buttons slide left and fade in one after another. With false, each movement and
    /// fade runs the other way. An existing tween component is reused when present, and
    /// ResetToBeginning before PlayForward restarts it from the newly set from value.
    /// </summary>
    public void ShowAnimation(bool isFadeIn) {
        TweenPosition tweenPosition = matchNameTransform.GetComponent<TweenPosition>();
        if (tweenPosition == null) {
            tweenPosition = matchNameTransform.gameObject.AddComponent<TweenPosition>();
        }
        // Labels start at once when fading in and wait 0.22 seconds when fading out; every tween
        // here lasts 0.1 seconds.
        tweenPosition.delay = isFadeIn ? 0.00f : 0.22f;
        tweenPosition.duration = 0.1f;
        // The from point is the current local position, so each call moves the title relative to
        // wherever the previous tween left it.
        Vector3 position = matchNameTransform.localPosition;
        tweenPosition.from = new Vector3(position.x, position.y, 0);
        // The title moves 768 * 0.5 - 80 = 304 units, left on fade-in and right on fade-out.
        tweenPosition.to = new Vector3(isFadeIn ? (position.x - (768.0f*0.5f - 80f)): (position.x + (768.0f * 0.5f - 80f)), position.y, 0);
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        // The description and count labels shift 20 units right while their alpha goes from 1 to 0
        // on fade-in, and reverse both on fade-out.
        TweenPosition tweenPosition1 = matchDescTransform.GetComponent<TweenPosition>();
        if (tweenPosition1 == null) {
            tweenPosition1 = matchDescTransform.gameObject.AddComponent<TweenPosition>();
        }
        tweenPosition1.delay = isFadeIn ? 0.00f : 0.22f;
        tweenPosition1.duration = 0.1f;
        Vector3 position1 = matchDescTransform.localPosition;
        tweenPosition1.from = new Vector3(position1.x, position1.y, 0);
        tweenPosition1.to = new Vector3(isFadeIn ? (position1.x + 20.0f) : (position1.x - 20.0f), position1.y, 0);
        tweenPosition1.ResetToBeginning();
        tweenPosition1.PlayForward();

        TweenAlpha tweenAlpha3 = matchDescTransform.GetComponent<TweenAlpha>();
        if (tweenAlpha3 == null) {
            tweenAlpha3 = matchDescTransform.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha3.delay = isFadeIn ? 0.00f : 0.22f;
        tweenAlpha3.duration = 0.1f;
        tweenAlpha3.from = isFadeIn ? 1 : 0;
        tweenAlpha3.to = isFadeIn ? 0 : 1;
        tweenAlpha3.ResetToBeginning();
        tweenAlpha3.PlayForward();

        TweenPosition tweenPosition2 = matchCountTransform.GetComponent<TweenPosition>();
        if (tweenPosition2 == null) {
            tweenPosition2 = matchCountTransform.gameObject.AddComponent<TweenPosition>();
        }
        tweenPosition2.delay = isFadeIn ? 0.00f : 0.22f;
        tweenPosition2.duration = 0.1f;
        Vector3 position2 = matchCountTransform.localPosition;
        tweenPosition2.from = new Vector3(position2.x, position2.y, 0);
        tweenPosition2.to = new Vector3(isFadeIn ? (position2.x + 20.0f) : (position2.x - 20.0f), position2.y, 0);
        tweenPosition2.ResetToBeginning();
        tweenPosition2.PlayForward();

        TweenAlpha tweenAlpha4 = matchCountTransform.GetComponent<TweenAlpha>();
        if (tweenAlpha4 == null) {
            tweenAlpha4 = matchCountTransform.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha4.delay = isFadeIn ? 0.00f : 0.22f;
        tweenAlpha4.duration = 0.1f;
        tweenAlpha4.from = isFadeIn ? 1 : 0;
        tweenAlpha4.to = isFadeIn ? 0 : 1;
        tweenAlpha4.ResetToBeginning();
        tweenAlpha4.PlayForward();

        Transform btn_1 = BtnGroup.FindChild("Btn_1");
        TweenPosition tweenPosition3 = btn_1.GetComponent<TweenPosition>();
        if (tweenPosition3 == null) {
            tweenPosition3 = btn_1.gameObject.AddComponent<TweenPosition>();
        }
        // Button delays are staggered. On fade-in, Btn_1, Btn_2 and Btn_3 start at 0.12, 0.22 and
        // 0.32 seconds; on fade-out the order reverses at 0.20, 0.10 and 0.00.
        tweenPosition3.delay = isFadeIn ? 0.12f : 0.20f;
        tweenPosition3.duration = 0.1f;
        Vector3 position3 = btn_1.localPosition;
        tweenPosition3.from = new Vector3(position3.x, position3.y, 0);
        tweenPosition3.to = new Vector3(isFadeIn ? position3.x - 20.0f : position3.x + 20.0f, position3.y, 0);
        tweenPosition3.ResetToBeginning();
        tweenPosition3.PlayForward();

        TweenAlpha tweenAlpha5 = btn_1.GetComponent<TweenAlpha>();
        if (tweenAlpha5 == null) {
            tweenAlpha5 = btn_1.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha5.delay = isFadeIn ? 0.12f : 0.20f;
        tweenAlpha5.duration = 0.1f;
        tweenAlpha5.from = isFadeIn ? 0 : 1;
        tweenAlpha5.to = isFadeIn ? 1 : 0;
        tweenAlpha5.ResetToBeginning();
        tweenAlpha5.PlayForward();

        Transform btn_2 = BtnGroup.FindChild("Btn_2");
        TweenPosition tweenPosition4 = btn_2.GetComponent<TweenPosition>();
        if (tweenPosition4 == null) {
            tweenPosition4 = btn_2.gameObject.AddComponent<TweenPosition>();
        }
        tweenPosition4.delay = isFadeIn ? 0.22f : 0.10f;
        tweenPosition4.duration = 0.1f;
        Vector3 position4 = btn_2.localPosition;
        tweenPosition4.from = new Vector3(position4.x, position4.y, 0);
        tweenPosition4.to = new Vector3(isFadeIn ? position4.x - 20.0f : position4.x + 20.0f, position4.y, 0);
        tweenPosition4.ResetToBeginning();
        tweenPosition4.PlayForward();

        TweenAlpha tweenAlpha6 = btn_2.GetComponent<TweenAlpha>();
        if (tweenAlpha6 == null) {
            tweenAlpha6 = btn_2.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha6.delay = isFadeIn ? 0.22f : 0.10f;
        tweenAlpha6.duration = 0.1f;
        tweenAlpha6.from = isFadeIn ? 0 : 1;
        tweenAlpha6.to = isFadeIn ? 1 : 0;
        tweenAlpha6.ResetToBeginning();
        tweenAlpha6.PlayForward();

        Transform btn_3 = BtnGroup.FindChild("Btn_3");
        TweenPosition tweenPosition5 = btn_3.GetComponent<TweenPosition>();
        if (tweenPosition5 == null) {
            tweenPosition5 = btn_3.gameObject.AddComponent<TweenPosition>();
        }
        tweenPosition5.delay = isFadeIn ? 0.32f : 0.00f;
        tweenPosition5.duration = 0.1f;
        Vector3 position5 = btn_3.localPosition;
        tweenPosition5.from = new Vector3(position5.x, position5.y, 0);
        tweenPosition5.to = new Vector3(isFadeIn ? position5.x - 20.0f : position5.x + 20.0f, position5.y, 0);
        tweenPosition5.ResetToBeginning();
        tweenPosition5.PlayForward();

        TweenAlpha tweenAlpha7 = btn_3.GetComponent<TweenAlpha>();
        if (tweenAlpha7 == null) {
            tweenAlpha7 = btn_3.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha7.delay = isFadeIn ? 0.32f : 0.00f;
        tweenAlpha7.duration = 0.1f;
        tweenAlpha7.from = isFadeIn ? 0 : 1;
        tweenAlpha7.to = isFadeIn ? 1 : 0;
        tweenAlpha7.ResetToBeginning();
        tweenAlpha7.PlayForward();
    }

    /// <summary>
    /// Button j pairs with the difficulty row whose difficulty_id is j + 100, so Btn_1 takes 101,
    /// Btn_2 takes 102 and Btn_3 takes 103. activities_require picks the check: 1 compares group
    /// level with difficulty_amount and 2 compares team strength. A met requirement sets the
    /// difficulty label and sprite, while an unmet one shows the lock. Any other requirement value
    /// leaves the button as the prefab had it.
    /// </summary>
    void SetBtnInfo(Difficulty_Info[] difficultyInfoArr) {
        for (int j = 1; j <= 3; j++) {//j:按钮索引
            Transform btnTransform = BtnGroup.FindChild("Btn_" + j);
            UISprite buttSprite = btnTransform.GetComponent<UISprite>();
            for (int i = 0; i < 3; i++) {//i:difficultyInfoArr索引
                Difficulty_Info difficultyInfo = difficultyInfoArr[i];
                if ((j + 100 == difficultyInfo.difficulty_id)) {
                    switch (difficultyInfo.activities_require) {
                        case 1:
                            if (RoleManager.getInstance().GetGroupLv() >= difficultyInfo.difficulty_amount) {
                                switch (difficultyInfo.difficulty_id) {
                                    case 101:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18027) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_easy", true);
                                        break;
                                    case 102:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18028) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_nor", true);
                                        break;
                                    case 103:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18029) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_hard", true);
                                        break;
                                }
                            } else {//强制设置不可点击
                                AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_null", true);
                                btnTransform.FindChild("GO_Lock").gameObject.SetActive(true);
                                btnTransform.GetComponent<UIButtonControl>().uiRootControl = null;
                                // Tip 2018 passes through RemoveZero and serves as a format
                                // string, with difficulty_amount as argument {0}; a required level
                                // of 20 puts "20" there.
                                btnTransform.FindChild("GO_Lock/Label_LvLimit").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(2018)),new string[]{difficultyInfo.difficulty_amount.ToString()}) + "[-]";
                            }
                            break;
                        case 2:
                            if (RoleManager.getInstance().GetTeamStrength() >= difficultyInfo.difficulty_amount) {
                                switch (difficultyInfo.difficulty_id) {
                                    case 101:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18027) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_easy", true);
                                        break;
                                    case 102:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18028) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_nor", true);
                                        break;
                                    case 103:
                                        btnTransform.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(18029) + "[-]";
                                        AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_hard", true);
                                        break;
                                }
                            } else {
                                AssetsManager.GetInstance().SetUIAtlas(buttSprite, "TrainingMatchUIAtlas", "lv_null",true);
                                btnTransform.GetComponent<UIButtonControl>().uiRootControl = null;
                                btnTransform.FindChild("GO_Lock").gameObject.SetActive(true);
                                // The team-strength lock text appends difficulty_amount directly
                                // to tip 15001 instead of formatting it.
                                btnTransform.FindChild("GO_Lock/Label_LvLimit").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + UnityHelp.GetTipsStringById(15001) + difficultyInfo.difficulty_amount.ToString() + "[-]";
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each press first opens a blocking layer with tip 136 under this item's UI root, then sends
    /// the challenge request. The reply is handled later by TrainingMatchManager.OnChallengePVE,
    /// which sets isPVEChallengeInfo.
    /// </summary>
    public override void ButtonClick(string btnName) {
        base.ButtonClick(btnName);
        switch (btnName) {
            case "Btn_1":
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform,UnityHelp.GetTipsStringById(136));
                TrainingMatchManager.GetInstance().RequestChallengePVEByDifficultyIndex(GetDifficultyIndexByActivityIdAndDifficultyId(clientConfigInfo.activities_id, 101));
                break;
            case "Btn_2":
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform,UnityHelp.GetTipsStringById(136));
                TrainingMatchManager.GetInstance().RequestChallengePVEByDifficultyIndex(GetDifficultyIndexByActivityIdAndDifficultyId(clientConfigInfo.activities_id, 102));
                break;
            case "Btn_3":
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform,UnityHelp.GetTipsStringById(136));
                TrainingMatchManager.GetInstance().RequestChallengePVEByDifficultyIndex(GetDifficultyIndexByActivityIdAndDifficultyId(clientConfigInfo.activities_id, 103));
                break;
        }
    }
    /// <summary>
    /// The rows are fetched for clientConfigInfo.activities_id, which is also what every
    /// ButtonClick caller passes. When no row matches, 0 is returned and still sent as the
    /// challenge index.
    /// </summary>
    uint GetDifficultyIndexByActivityIdAndDifficultyId(uint activities_id, uint difficulty_id) {
        Difficulty_Info[] difficultyInfoArr = StandardDataScript.GetInstance().GetDifficultyInfoArrByActivityID(clientConfigInfo.activities_id);
        for (int i = 0; i < difficultyInfoArr.Length; i++) {
            if (difficultyInfoArr[i].activities_id == activities_id && difficultyInfoArr[i].difficulty_id == difficulty_id) {
                return difficultyInfoArr[i].index;
            }
        }
        return 0;
    }
}
