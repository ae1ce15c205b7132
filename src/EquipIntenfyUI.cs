/*
 * Runs the equipment intensify screen. Init fills the labels, price and coin count for one item
 * from EquipSystemMgr, RoleManager and StandardDataScript, and the two intensify buttons send a
 * network request once Check passes. EquipSystemMgr counts the pending results. Update takes one
 * result at a time, plays the success popup and refreshes the labels and price. The shared
 * isPlayingQHBJEff flag holds back the next result until the popup's scale and alpha tweens
 * finish, and isSendEquipIntensifyMsg blocks new requests until no results remain. Show registers
 * Hide with UIPageManager, and Hide removes the listeners added in Start and Show before
 * destroying the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EquipIntenfyUI : UIRootControl {
    DataManager commonDataManager;
    /// <summary>
    /// Guid of the item on screen. Init sets it, and Update's refresh, Check and the outgoing
    /// message all read it, so Init must run before either button can work.
    /// </summary>
    ulong uEquitItemGuid;
    public Transform _Equip_Name,
    _Equip_Inten_Strong,
    _Equip_Inten_Lv,
    _Equip_Inten_Next_Lv,
    _Equip_Icon,
    _Equip_Icon_Bg,
    _Equip_Desc,
    _Equip_Glod,
    _Equip_Attribute_1,
    _Equip_Attribute_Name_1,
    _Equip_Attribute_Value_1,
    _Equip_Attribute_Next_Value_1,
    _Equip_Attribute_2,
    _Equip_Attribute_Name_2,
    _Equip_Attribute_Value_2,
    _Equip_Attribute_Next_Value_2,
    _Equip_Attribute_3,
    _Equip_Attribute_Name_3,
    _Equip_Attribute_Value_3,
    _Equip_Attribute_Next_Value_3,
    _Equip_Attribute_4,
    _Equip_Attribute_Name_4,
    _Success_Flash,
    _Success_PopUp,
    _Intensify_Btn;
    public UILabel _Equip_Attribute_Add_Value_1,
    _Equip_Attribute_Add_Value_2,
    _Equip_Attribute_Add_Value_3,
    _Equip_Attribute_Add_Value_4;
    /// <summary>
    /// Add-value labels of the rows shown last. SetEquipIntenAtrr rebuilds the list and
    /// OnUpdataEquipIntenAtrr replays it, so each label placed here needs both a TweenPosition and
    /// a TweenAlpha.
    /// </summary>
    List<UILabel> attribute_Add_Value_List = new List<UILabel>();
    public UILabel lb_coin;
    public Transform _Equip_Attribute_Value_4, _Equip_Attribute_Next_Value_4, _Intensify_Ten_Btn;
    Transform Last_Lv;
    /// <summary>
    /// Gold needed for the next level, recomputed in Init and after each result; Check compares the
    /// player's money against it.
    /// </summary>
    uint cost;
    public EquipIntenfyUI() { }
    delegate void AnimateQHBJDelegate(Transform obj);

    /// <summary>
    /// Maps a position in Inten_Info_List to the first, second, third or fourth row of labels.
    /// </summary>
    private enum IntenArrtPro {
        eInten_Arrt_1 = 0,
        eInten_Arrt_2,
        eInten_Arrt_3,
        eInten_Arrt_4,
        eInten_Arrt_max,
    }

    /// <summary>
    /// Static, so every instance shares it. SetEquipIntenAtrr fills and clears it within one call,
    /// which leaves it empty between calls.
    /// </summary>
    static List<Inten_Info> Inten_Info_List = new List<Inten_Info>();

    private struct Inten_Info {
        public string Inten_Name;
        public float Inten_CurValue;
        public float Inten_NextValue;
    }

    delegate void CallbackShowUI(Transform obj);
    Transform _Equip_Inten_Info;
    /// <summary>
    /// Cached by Init and OnUpdataEquipIntenAtrr for the limit guard in SendMessageToEquipInten.
    /// </summary>
    ushort _Equip_Cur_Inten_Lv;
    ushort _Equip_Inten_Top_Limited;
    /// <summary>
    /// Set when a request goes out and cleared only by AnimFinished, 0.2 s after a popup ends with
    /// no results left. While it is set, clicks on either intensify button are counted instead of
    /// sending.
    /// </summary>
    bool isSendEquipIntensifyMsg;          //发送强化消息发送了
    /// <summary>
    /// Reset in OnAlphaEffectFinished, so the warning appears from the third blocked click after
    /// each popup.
    /// </summary>
    int btnClickCount;                     //按钮点击的累计次数
    // Use this for initialization
    void Start() {
        _Equip_Inten_Info = transform.Find("Equip/EquipIntenInfo");
        // These handlers chain the popup: the end of the scale tween starts the alpha tween, and
        // the end of the alpha tween releases the next result. Hide removes both.
        EventDelegate.Add(_Success_PopUp.GetComponent<TweenScale>().onFinished, OnScaleEffectFinished);
        EventDelegate.Add(_Success_PopUp.GetComponent<TweenAlpha>().onFinished, OnAlphaEffectFinished);
    }
    // Update is called once per frame  
    void Update() {
        // Closing the block layer here undoes the one opened by SendMessageToEquipInten once the
        // manager raises this flag.
        if (EquipSystemMgr.GetInstance().IsEquipIntenDataFinish) {
            EquipSystemMgr.GetInstance().IsEquipIntenDataFinish = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
        }
        // Handles one result per frame and only while no popup is playing. ShowEffect sets the
        // flag again, so later results wait for OnAlphaEffectFinished.
        if (EquipSystemMgr.GetInstance().GetEquipIntenDataCount() > 0 && !EquipSystemMgr.GetInstance().isPlayingQHBJEff) {
            ushort iQHLevel = 0;
            EquipSystemMgr.GetInstance().SetEquipIntenData(ref iQHLevel);
            // A level above 1 shows the alternate popup. For example, 3 shows Sp_SuperIntensify
            // with sprite pro_EquipUp_Level3, while 1 shows Sp_Intensify with pro_EquipUp_Level1.
            if (iQHLevel > 1) {
                ShowEffect(true, iQHLevel);
            }
            else {
                ShowEffect(false, iQHLevel);
            }

            // Uses the guid stored by Init to reread the item after this result.
            OnUpdataEquipIntenAtrr(uEquitItemGuid);
        }

        if (RoleManager.getInstance().isRefreshPlayerInfo) {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            uint playerCoinCount = RoleManager.getInstance().GetPlayerMoney();
            // From ten million up, the count is divided by 10000 and tip 1018 is appended. For
            // example, 12,345,678 shows as 1234 followed by that text, while 9,999,999 is printed
            // whole.
            if (playerCoinCount >= 10000000u)
            {
                lb_coin.text = (int)(playerCoinCount / 10000) + UnityHelp.GetTipsStringById(1018);
            }
            else
            {
                lb_coin.text = playerCoinCount.ToString();
            }
        }

        //保证特效显示在Mask最前面
        LzParticleRenderQueue[] lziparticleList = _Equip_Icon.GetComponentsInChildren<LzParticleRenderQueue>();
        // Runs every frame, so effects added later under the icon are also raised. Queues already
        // at or above 3350 are left unchanged.
        foreach (var lziparticle in lziparticleList) {
            if (lziparticle.renderQueue < 3350) {
                lziparticle.ChangeRenderQueueByMaterial(3350);
            }
        }
    }
    /// <summary>
    /// 加载声音
    /// </summary>
    /// <returns></returns>
    IEnumerator LodadAndPlaySoundEffect()
    {
        // Loads the bundle only when the clip is not present yet. The coroutine waits for the load
        // before playing, so the sound never starts ahead of it.
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_intensify"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_intensify", "sound/sfx_intensify.unity3d"));
        }
        // A zero delay hands playback to DataManager rather than playing inline.
        commonDataManager.DelayDoSomething(delegate() { UnityHelp.PlaySound(transform, "sfx_intensify"); }, 0.0f);
    }
    private void ShowEffect(bool isTen, int levelUpNum) {
        // This flag holds back Update; OnAlphaEffectFinished or the Btn_Black handler clears it.
        EquipSystemMgr.GetInstance().isPlayingQHBJEff = true;
        if (!_Success_PopUp.gameObject.activeSelf) {
            _Success_PopUp.gameObject.SetActive(true);
        }

        _Success_PopUp.GetComponent<UISprite>().alpha = 255;
        _Success_PopUp.FindChild("Sp_Intensify").gameObject.SetActive(!isTen);
        _Success_PopUp.FindChild("Sp_SuperIntensify").gameObject.SetActive(isTen);
        // The sprite name is built from the level number, so the atlas needs a pro_EquipUp_Level
        // sprite for each level that can be returned.
        _Success_PopUp.FindChild("Sp_LevelUP/Sp_LevelUp_Value").GetComponent<UISprite>().spriteName = "pro_EquipUp_Level" + levelUpNum;

        // Restarts the scale tween from its beginning so a second result replays the popup; its
        // finish leads to OnScaleEffectFinished.
        _Success_PopUp.GetComponent<TweenScale>().ResetToBeginning();
        _Success_PopUp.GetComponent<TweenScale>().tweenFactor = -1;
        _Success_PopUp.GetComponent<TweenScale>().PlayForward();

        commonDataManager.PlayEffect(_Equip_Icon.transform, "FX_EquipIntensify_YellowCircle", Vector3.zero, Vector3.one * 2f, 0f, 1f, true, string.Empty, true, null, null, -1);
        StartCoroutine(LodadAndPlaySoundEffect());
    }
    /// <summary>
    /// Static helper that pops a target in and floats it away. The target grows from zero to its
    /// own scale in 0.3 s, then rises while fading out over 0.8 s.
    /// </summary>
    public static void AnimateQHBJEffect(Transform target) {
        if (target != null) {
            // Reuses tweens already on the target and adds only the missing ones.
            TweenScale tempTween_Scale = target.GetComponent<TweenScale>();
            if (tempTween_Scale == null) {
                tempTween_Scale = target.gameObject.AddComponent<TweenScale>();
            }
            Vector3 tempOriginScale = target.transform.localScale;

            // Scale starts at zero. The curve value 2 at 0.8 carries the lerp past the target, to
            // about twice the original scale, before it ends at the original scale at 1.
            target.transform.localScale = new Vector3(0, 0, 0);
            tempTween_Scale.from = new Vector3(0, 0, 1);
            tempTween_Scale.to = tempOriginScale;
            tempTween_Scale.duration = 0.3f;

            AnimationCurve tempCurve = new AnimationCurve();
            tempCurve.AddKey(new Keyframe(0, 0));
            tempCurve.AddKey(new Keyframe(0.8f, 2));
            tempCurve.AddKey(new Keyframe(1, 1));

            tempTween_Scale.animationCurve = tempCurve;

            tempTween_Scale.PlayForward();

            TweenPosition tempTween_Posi = target.GetComponent<TweenPosition>();
            if (tempTween_Posi == null) {
                tempTween_Posi = target.gameObject.AddComponent<TweenPosition>();
            }

            Vector3 tempOriginPosi = target.transform.localPosition;

            tempTween_Posi.from = tempOriginPosi;
            // The rise is half the original x scale times 100; a scale x of 1 rises 50 units. The
            // 0.3 s delay starts the move when the pop ends.
            tempTween_Posi.to = tempOriginPosi +
                new Vector3(0, tempOriginScale.x / 2f * 100f, 0);
            tempTween_Posi.duration = 0.8f;
            tempTween_Posi.delay = 0.3f;

            tempTween_Posi.PlayForward();

            TweenAlpha tempTween_Alpha = target.GetComponent<TweenAlpha>();
            if (tempTween_Alpha == null) {
                tempTween_Alpha = target.gameObject.AddComponent<TweenAlpha>();
            }
            // The fade shares the move's 0.3 s delay and 0.8 s duration, so the target is fully
            // transparent when it stops.
            tempTween_Alpha.from = 1;
            tempTween_Alpha.to = 0;
            tempTween_Alpha.duration = 0.8f;
            tempTween_Alpha.delay = 0.3f;
            tempTween_Alpha.PlayForward();
        }
    }

    /// <summary>
    /// Stores the guid and DataManager that Update, ShowEffect and Check rely on, so it must be
    /// called before the screen is used.
    /// </summary>
    public void Init(ulong uItemGuid, byte bPos) {
        uEquitItemGuid = uItemGuid;
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        // Hides all four rows; SetEquipIntenAtrr turns on only the rows whose attribute id is
        // non-zero.
        SetEquipAtrrClear();

        EquipListInfo eInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(uItemGuid);

        //装备名称
        string tempStr = " ";
        // Wraps the name in NGUI colour tags chosen by quality. An unlisted quality leaves the
        // single space.
        switch ((EPLAYERQUALITY)eInfo.equip_quility) {
            case EPLAYERQUALITY.eplayerquality_gray: tempStr = "[ffffff]" + eInfo.equip_name + "[-]"; break;
            case EPLAYERQUALITY.eplayerquality_green: tempStr = "[2bc92c]" + eInfo.equip_name + "[-]"; break;
            case EPLAYERQUALITY.eplayerquality_blue: tempStr = "[657dff]" + eInfo.equip_name + "[-]"; break;
            case EPLAYERQUALITY.eplayerquality_purple: tempStr = "[d75aff]" + eInfo.equip_name + "[-]"; break;
            case EPLAYERQUALITY.eplayerquality_gold: tempStr = "[ffb500]" + eInfo.equip_name + "[-]"; break;
            case EPLAYERQUALITY.eplayerquality_red: tempStr = "[fe0000]" + eInfo.equip_name + "[-]"; break;
            default:
                break;
        }
        _Equip_Name.GetComponent<UILabel>().text = tempStr;

        //Icon
        StartCoroutine(commonDataManager.LoadImgAndSetInSprite(eInfo.equip_icon, _Equip_Icon.GetComponent<UISprite>(), string.Empty, false));
        //研制Icon背景底图

        AssetsManager.GetInstance().SetUIAtlas(_Equip_Icon_Bg.GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + eInfo.equip_quility, true);
        //套装 固定属性特效
        if (eInfo.suit_id > 0) {
            // The star effect plays only for items with a non-zero suit_id.
            commonDataManager.PlayEffect(_Equip_Icon.transform, "FX_SmallStar", new Vector3(0, 0, 0), new Vector3(100, 100, 1), 0f, -1f, true, string.Empty, false, null, null, -1);
        }
        //装备位置描述
        SetEquipPos(bPos);

        //获得强化上限
        uint groupGrace = RoleManager.getInstance().GetGroupLv();
        // The cap comes from the team table row for the player's group level, not from the item.
        ushort topLimitedLv = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)groupGrace).equip_lv_toplimit;
        _Equip_Inten_Strong.GetComponent<UILabel>().text = topLimitedLv.ToString();

        _Equip_Inten_Lv.GetComponent<UILabel>().text = eInfo.equip_inten_Lv.ToString();
        // The next-level label is the current level plus one, even at the cap.
        _Equip_Inten_Next_Lv.GetComponent<UILabel>().text = (eInfo.equip_inten_Lv + 1).ToString();

        _Equip_Cur_Inten_Lv = eInfo.equip_inten_Lv;
        _Equip_Inten_Top_Limited = topLimitedLv;
        //更新属性的提升数值
        SetEquipIntenAtrr(eInfo);

        // Next level's table price scaled by quality. Quality is 1-based, so quality 1 reads
        // CostScaleByQuality[0]; a table cost of 1000 with scale 1.5 gives 1500.
        uint totalCost = StandardDataScript.GetInstance().GetEquipIntenCost((ushort)(eInfo.equip_inten_Lv + 1));
        cost = System.Convert.ToUInt32(totalCost *
            EquipSystemMgr.GetInstance().CostScaleByQuality[eInfo.equip_quility - 1]);
        _Equip_Glod.GetComponent<UILabel>().text = cost.ToString();

        //更新金币数量
        uint playerCoinCount = RoleManager.getInstance().GetPlayerMoney();
        if (playerCoinCount >= 10000000u)
        {
            lb_coin.text = (int)(playerCoinCount / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            lb_coin.text = playerCoinCount.ToString();
        }

        Transform sp_LevelUp_Value = _Success_PopUp.FindChild("Sp_LevelUP/Sp_LevelUp_Value");
        // Offsets are added to the current position rather than set outright, shifting the level
        // digit sprite per language each time Init runs.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese)
        {
            sp_LevelUp_Value.localPosition = new Vector3(sp_LevelUp_Value.localPosition.x + 60, sp_LevelUp_Value.localPosition.y, sp_LevelUp_Value.localPosition.z);
        }
        else if (GlobalSetting.game_Language == GameLanguage.Thai)
        {
            sp_LevelUp_Value.localPosition = new Vector3(sp_LevelUp_Value.localPosition.x - 30, sp_LevelUp_Value.localPosition.y, sp_LevelUp_Value.localPosition.z);
        }
    }

    //显示flag
    private void ShowLastFlag(uint uIntenLv, uint uTopLimit) {
        // Shows the last-level sprite at a fixed spot once the level reaches the cap, and hides it
        // otherwise.
        Last_Lv = transform.Find("Equip/LastLv_Sprite");
        if (uIntenLv >= uTopLimit) {
            Last_Lv.gameObject.SetActive(true);
            Last_Lv.localPosition = new Vector3(315, 95, 0);
            if (Last_Lv != null) {
                Last_Lv.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("EquipListUIAtlas");
                Last_Lv.GetComponent<UISprite>().spriteName = "pro_LastLv";
            }
        }
        else {
            Last_Lv.gameObject.SetActive(false);
        }
    }
    //初始化强化属性
    private void SetEquipIntenAtrr(EquipListInfo eInfo) {
        // Each value grows linearly: base plus level times the per-level step, so the shown gain
        // equals the step. With base 10, step 2.5 and level 3, it shows 17.5 now, 20.0 next and
        // "+2.5".
        Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(eInfo.equip_ItemID);
        // Cleared first so the list holds only the add-value labels of the item now shown.
        attribute_Add_Value_List.Clear();
        if (equipInfo.attribute_1_id != 0)
        {
            _Equip_Attribute_1.gameObject.SetActive(true);
            Inten_Info tempInfo = new Inten_Info();
            tempInfo.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(equipInfo.attribute_1_id);
            tempInfo.Inten_CurValue = equipInfo.attribute_1_value_base + eInfo.equip_inten_Lv * equipInfo.attribute_1_value_intensity;
            tempInfo.Inten_NextValue = equipInfo.attribute_1_value_base + (eInfo.equip_inten_Lv + 1) * equipInfo.attribute_1_value_intensity;

            Inten_Info_List.Add(tempInfo);
            _Equip_Attribute_Add_Value_1.text = "+" + (tempInfo.Inten_NextValue - tempInfo.Inten_CurValue).ToString("f1");

            attribute_Add_Value_List.Add(_Equip_Attribute_Add_Value_1);
        }
        if (equipInfo.attribute_2_id != 0)
        {
            _Equip_Attribute_2.gameObject.SetActive(true);
            Inten_Info tempInfo = new Inten_Info();
            tempInfo.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(equipInfo.attribute_2_id);
            tempInfo.Inten_CurValue = equipInfo.attribute_2_value_base + eInfo.equip_inten_Lv * equipInfo.attribute_2_value_intensity;
            tempInfo.Inten_NextValue = equipInfo.attribute_2_value_base + (eInfo.equip_inten_Lv + 1) * equipInfo.attribute_2_value_intensity;

            Inten_Info_List.Add(tempInfo);
            _Equip_Attribute_Add_Value_2.text = "+" + (tempInfo.Inten_NextValue - tempInfo.Inten_CurValue).ToString("f1");

            attribute_Add_Value_List.Add(_Equip_Attribute_Add_Value_2);
        }
        if (equipInfo.attribute_3_id != 0)
        {
            _Equip_Attribute_3.gameObject.SetActive(true);
            Inten_Info tempInfo = new Inten_Info();
            tempInfo.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(equipInfo.attribute_3_id);
            tempInfo.Inten_CurValue = equipInfo.attribute_3_value_base + eInfo.equip_inten_Lv * equipInfo.attribute_3_value_intensity;
            tempInfo.Inten_NextValue = equipInfo.attribute_3_value_base + (eInfo.equip_inten_Lv + 1) * equipInfo.attribute_3_value_intensity;

            Inten_Info_List.Add(tempInfo);
            _Equip_Attribute_Add_Value_3.text = "+" + (tempInfo.Inten_NextValue - tempInfo.Inten_CurValue).ToString("f1");

            attribute_Add_Value_List.Add(_Equip_Attribute_Add_Value_3);
        }
        if (equipInfo.attribute_4_id != 0)
        {
            _Equip_Attribute_4.gameObject.SetActive(true);
            Inten_Info tempInfo = new Inten_Info();
            tempInfo.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(equipInfo.attribute_4_id);
            tempInfo.Inten_CurValue = equipInfo.attribute_4_value_base + eInfo.equip_inten_Lv * equipInfo.attribute_4_value_intensity;
            tempInfo.Inten_NextValue = equipInfo.attribute_4_value_base + (eInfo.equip_inten_Lv + 1) * equipInfo.attribute_4_value_intensity;

            Inten_Info_List.Add(tempInfo);
            _Equip_Attribute_Add_Value_4.text = "+" + (tempInfo.Inten_NextValue - tempInfo.Inten_CurValue).ToString("f1");

            attribute_Add_Value_List.Add(_Equip_Attribute_Add_Value_4);
        }

        // Rows are filled by position in the list, which follows the non-zero ids in attribute 1
        // to 4 order.
        for (int iIndex = 0; iIndex < Inten_Info_List.Count; iIndex++) {
            Inten_Info tempSingleInfo = Inten_Info_List[iIndex];
            switch ((IntenArrtPro)iIndex) {
                case IntenArrtPro.eInten_Arrt_1:
                    {
                        _Equip_Attribute_Name_1.GetComponent<UILabel>().text = tempSingleInfo.Inten_Name + ":";
                        _Equip_Attribute_Value_1.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_CurValue.ToString("f1");
                        _Equip_Attribute_Next_Value_1.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_NextValue.ToString("f1");
                    }
                    break;
                case IntenArrtPro.eInten_Arrt_2:
                    {
                        _Equip_Attribute_Name_2.GetComponent<UILabel>().text = tempSingleInfo.Inten_Name + ":";
                        _Equip_Attribute_Value_2.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_CurValue.ToString("f1");
                        _Equip_Attribute_Next_Value_2.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_NextValue.ToString("f1");
                    }
                    break;
                case IntenArrtPro.eInten_Arrt_3:
                    {
                        _Equip_Attribute_Name_3.GetComponent<UILabel>().text = tempSingleInfo.Inten_Name + ":";
                        _Equip_Attribute_Value_3.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_CurValue.ToString("f1");
                        _Equip_Attribute_Next_Value_3.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_NextValue.ToString("f1");
                    }
                    break;
                case IntenArrtPro.eInten_Arrt_4:
                    {
                        _Equip_Attribute_Name_4.GetComponent<UILabel>().text = tempSingleInfo.Inten_Name + ":";
                        _Equip_Attribute_Value_4.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_CurValue.ToString("f1");
                        _Equip_Attribute_Next_Value_4.GetComponent<UILabel>().text = "+" + tempSingleInfo.Inten_NextValue.ToString("f1");
                    }
                    break;
                default:
                    break;
            }
        }
        // Clears the shared static list so the next call starts empty.
        Inten_Info_List.Clear();
    }

    //清除原先属性
    private void SetEquipAtrrClear() {
        _Equip_Attribute_1.gameObject.SetActive(false);
        _Equip_Attribute_2.gameObject.SetActive(false);
        _Equip_Attribute_3.gameObject.SetActive(false);
        _Equip_Attribute_4.gameObject.SetActive(false);
    }
    //设置装备位描述
    void SetEquipPos(byte bPos) {
        // Known positions map to tips 14029 to 14033; any other value blanks the label.
        switch ((EPlayPosition)bPos) {
            case EPlayPosition.postion_c: _Equip_Desc.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14029); break;
            case EPlayPosition.postion_pf: _Equip_Desc.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14030); break;
            case EPlayPosition.postion_pg: _Equip_Desc.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14031); break;
            case EPlayPosition.postion_sf: _Equip_Desc.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14032); break;
            case EPlayPosition.postion_sg: _Equip_Desc.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14033); break;
            default:
                _Equip_Desc.GetComponent<UILabel>().text = string.Empty;
                break;
        }
    }

    //强化之后更新属性显示 
    void OnUpdataEquipIntenAtrr(ulong uEquipItemGuiD) {
        // Rereads the item after a result and repeats Init's level, attribute and price steps,
        // without the name, icon or coin label.
        EquipListInfo eListInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(uEquipItemGuiD);
        //获得强化上限
        uint groupGrace = RoleManager.getInstance().GetGroupLv();
        ushort topLimitedLv = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)groupGrace).equip_lv_toplimit;
        _Equip_Inten_Strong.GetComponent<UILabel>().text = topLimitedLv.ToString();
        _Equip_Cur_Inten_Lv = eListInfo.equip_inten_Lv;
        _Equip_Inten_Top_Limited = topLimitedLv;
        _Equip_Inten_Lv.GetComponent<UILabel>().text = eListInfo.equip_inten_Lv.ToString();
        _Equip_Inten_Next_Lv.GetComponent<UILabel>().text = (eListInfo.equip_inten_Lv + 1).ToString();

        // Replays the add-value tweens of the labels recorded by the previous SetEquipIntenAtrr
        // call, before that list is rebuilt below.
        foreach (var item in attribute_Add_Value_List) {
            item.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            item.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();

            item.gameObject.GetComponent<TweenPosition>().PlayForward();
            item.gameObject.GetComponent<TweenAlpha>().PlayForward();
        }
        SetEquipIntenAtrr(eListInfo);
        //下次强化的价格
        uint totalCost = StandardDataScript.GetInstance().GetEquipIntenCost((ushort)(eListInfo.equip_inten_Lv + 1));

        // Same price formula as Init, now for the level after the new one.
        cost = System.Convert.ToUInt32(totalCost *
            EquipSystemMgr.GetInstance().CostScaleByQuality[eListInfo.equip_quility - 1]);
        //设置新价格显示
        _Equip_Glod.GetComponent<UILabel>().text = cost.ToString();
    }

    //hide 方法
    void Hide() {
        // Unity defers Destroy to the end of the frame, so the atlas unload after it still runs.
        EventDelegate.Remove(_Success_PopUp.GetComponent<TweenScale>().onFinished, OnScaleEffectFinished);
        EventDelegate.Remove(_Success_PopUp.GetComponent<TweenAlpha>().onFinished, OnAlphaEffectFinished);
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        Destroy(this.transform.gameObject);
        //卸载ui图集
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("EquipIntensifyUIAtlas");
    }
    //show 方法
    public void Show(object param = null) {
        // Label texts are reloaded from the tip table on each Show. Subscribing Hide lets the page
        // manager's hide event close this screen.
        ResetLabel();
        //添加hide 监听事件
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        this.transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示文本
    /// </summary>
    private void ResetLabel() {
        transform.FindChild("Bg/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14093);
        transform.FindChild("Equip/EquipIntenInfo/TextClass/Intensify_Level/StrengthLastLv_Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14094);
        transform.FindChild("Equip/EquipIntenInfo/TextClass/Intensify_Level/StrengthLv_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14095);
        transform.FindChild("Equip/EquipIntenInfo/TextClass/Consume/Consum_Hint/ConsumptionLv_Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14092);
        transform.FindChild("Equip/EquipIntenInfo/TextClass/Consume/Consum_Value/Inten_Gold_Cast_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14097);
        transform.FindChild("Equip/Btn_Strength/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14027);
        transform.FindChild("Equip/Btn_StrengthX10/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14096);
    }

    //发送装备强化消息--根据强化类型
    void SendMessageToEquipInten(Strength BtnType) {
        // Guard uses the level and cap cached by Init or the last refresh.
        if (_Equip_Cur_Inten_Lv >= _Equip_Inten_Top_Limited) {
            UnityEngine.Debug.Log("当前等级大于等于上限等级 不能继续强化");
            return;
        }
        // Layout: a 4-byte constant at offset 0, a 2-byte length at 4, the message id at 6, the
        // 8-byte guid at 8 and the strength type from 16. index ends at 17, so 13 goes into the
        // length field and BodyLength.
        NetBitStream sbs = new NetBitStream();
        byte[] byTemp = new byte[1024];
        byTemp.Initialize();
        //写入服务器要求发送的数据
        BitConverter.GetBytes(0x12345678).CopyTo(byTemp, 0);
        int index = 0;
        index += 6;
        BitConverter.GetBytes((short)404).CopyTo(byTemp, index); index += 2; //消息ID
        BitConverter.GetBytes(uEquitItemGuid).CopyTo(byTemp, index); index += 8;  //装备Guid
        BitConverter.GetBytes((short)(byte)BtnType).CopyTo(byTemp, index); index++; //强化类型

        if (index >= 4) {
            BitConverter.GetBytes((ushort)(index - 4)).CopyTo(byTemp, 4);
        } else {
            return;
        }
        sbs.BYTES = byTemp;
        sbs.BodyLength = (index - 4);
        NetWorkManager.GetInstance().SendToGameServer(sbs);
        // Blocks input until Update sees IsEquipIntenDataFinish and closes the layer.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
    }
    /// <summary>
    /// Checks money first, then the level cap. The money prompt carries tag 12, which
    /// PromptBoxResponse handles.
    /// </summary>
    bool Check() {
        // 检测金币是否足够
        if (RoleManager.getInstance().GetPlayerMoney() < cost) {
            UnityHelp.ShowPromptBoxByErrorID(this, 12, errorID: 12, paramArr: null,
             uiParent: null, boxType: PROMPTBOXTYPE.DETERMINE_AND_CANCLE, boxWidth: -1, boxHeight: -1,
             okBtnName: UnityHelp.GetTipsStringById(19001), cancelBtnName: UnityHelp.GetTipsStringById(119));
            return false;
        }
        //检测是否已经是强化上限  若已经是则提示不能继续强化
        EquipListInfo eListInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(uEquitItemGuid);
        //获得强化上限        
        uint groupGrace = RoleManager.getInstance().GetGroupLv();
        ushort topLimitedLv = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)groupGrace).equip_lv_toplimit;
        // Reads the item's level fresh instead of using the cached value.
        if (eListInfo.equip_inten_Lv >= topLimitedLv) {
            UnityHelp.ShowNoteUIByErrorID(this, 46);            
            return false;
        }
        return true;
    }
    //重写 按钮响应事件
    public override void ButtonClick(string btnName, GameObject gameobjcet) {
        UnityEngine.Debug.Log("装备强化界面 点击了 " + btnName);
        if (btnName == "Btn_Strength") {
            // While a round is running, clicks are only counted; the third and later blocked
            // clicks show tip 45.
            if (isSendEquipIntensifyMsg) {
                btnClickCount++;
                if (btnClickCount >= 3) {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(45));
                }
                return;
            }
            // The flag is set only after Check passes, so a failed check leaves the buttons
            // usable.
            if (Check()) {
                isSendEquipIntensifyMsg = true;
                SendMessageToEquipInten(Strength.Strength_NORMAL);
            }
        } else if (btnName == "Btn_StrengthX10") {
            if (isSendEquipIntensifyMsg) {
                btnClickCount++;
                if (btnClickCount >= 3) {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(45));
                }
                return;
            }
            if (Check()) {
                isSendEquipIntensifyMsg = true;
                SendMessageToEquipInten(Strength.Strength_TEN);
            }
        } else if (btnName == "Btn_Black") {
            SetEquipAtrrClear();
            // Drains pending results without playing effects so none are left behind when the
            // screen closes.
            while (EquipSystemMgr.GetInstance().GetEquipIntenDataCount() > 0) {
                ushort iQHLevel = 0;  //强化等级 1/2/3
                EquipSystemMgr.GetInstance().SetEquipIntenData(ref iQHLevel);
                //判断是否暴击
                if (iQHLevel > 1) {
                    UnityEngine.Debug.Log("装备强化暴击 :" + iQHLevel);
                }
            }
            BackToPage uIPageType = RoleManager.getInstance().GetBackPageType();
            // Only these three pages close this screen; any other value keeps it open.
            switch (uIPageType) {
                case BackToPage.TeamInfoAllShow: {
                        commonDataManager.OpenFunctionUI("TeamInfoUI");
                        Hide();
                        break;
                    }
                case BackToPage.EquipSystemUI: {
                        NGUITools.GetRoot(gameObject).transform.Find("EquipSystemUI").GetComponent<EquipSystemUI>().UpdateEquipItemData();
                        Hide();
                        break;
                    }
                case BackToPage.EquipDressUI: {
                        NGUITools.GetRoot(gameObject).transform.Find("EquipDressUI").GetComponent<EquipDressUI>().UpdateListItem();
                        Hide();
                        break;
                    }
                default:
                    break;
            }
            // Cleared so a popup that was cut short cannot hold back the next intensify screen's
            // Update.
            EquipSystemMgr.GetInstance().isPlayingQHBJEff = false;
        }
        else if (btnName == "Btn_Add_money")
        {
            commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
            UnityEngine.Debug.Log("EquipIntenfyUI:点击了增加金币");
        }
    }
    /// <summary>
    /// Refreshes the item list when EquipSystemUI is on page 0, otherwise its sale list, then
    /// destroys this screen.
    /// </summary>
    private void CallbackShowEquipSystemUI(Transform obj) {
        if (obj.GetComponent<EquipSystemUI>().GetCurPage() == 0) {
            obj.GetComponent<EquipSystemUI>().SetEquipItemData();
        } else {
            obj.GetComponent<EquipSystemUI>().SetEquipSaleItemData(0);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Tag 12 comes from Check's money prompt; confirming opens the gold purchase screen.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag) {
        base.PromptBoxResponse(msgTag, resultTag);
        switch (msgTag) {
            case 12:
                switch (resultTag) {
                    case PROMPTBOXTAG.DETERMINE:
                        commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Removes effect instances found by their "(Clone)" child names under the icon and info panel,
    /// each only if present.
    /// </summary>
    private void DeleteAllEffects() {
        if (_Equip_Icon.FindChild("FX_SmallStar(Clone)") != null) {
            Destroy(_Equip_Icon.FindChild("FX_SmallStar(Clone)").gameObject);
        }
        if (_Equip_Icon.FindChild("FX_Equip_Level(Clone)") != null) {
            Destroy(_Equip_Icon.FindChild("FX_Equip_Level(Clone)").gameObject);
        }
        if (_Equip_Icon.FindChild("FX_Equip_LevelEnd_BJ(Clone)") != null) {
            Destroy(_Equip_Icon.FindChild("FX_Equip_LevelEnd_BJ(Clone)").gameObject);
        }
        if (_Equip_Inten_Info.FindChild("Equi_Level_end_QHBJ(Clone)") != null) {
            Destroy(_Equip_Inten_Info.FindChild("Equi_Level_end_QHBJ(Clone)").gameObject);
        }
    }

    //缩放动画结束
    void OnScaleEffectFinished() {
        //字体缩放结束后播放透明度动画
        _Success_PopUp.GetComponent<TweenAlpha>().ResetToBeginning();
        // Restarts the alpha tween from its beginning, as ShowEffect does for the scale tween.
        _Success_PopUp.GetComponent<TweenAlpha>().tweenFactor = -1;
        _Success_PopUp.GetComponent<TweenAlpha>().PlayForward();
    }

    //透明度动画结束
    void OnAlphaEffectFinished() {
        // Releases the next queued result. The round ends only when none remain, 0.2 s later.
        EquipSystemMgr.GetInstance().isPlayingQHBJEff = false;
        btnClickCount = 0;
        if (EquipSystemMgr.GetInstance().GetEquipIntenDataCount() <= 0) {
            // Invoke looks up the method by name, so renaming AnimFinished stops this call without
            // a compile error.
            Invoke("AnimFinished", 0.2f);
        }

        //更新金币数量
        uint playerCoinCount = RoleManager.getInstance().GetPlayerMoney();
        // The coin label is redrawn at the end of each popup, in the same format as Update.
        if (playerCoinCount >= 10000000u)
        {
            lb_coin.text = (int)(playerCoinCount / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            lb_coin.text = playerCoinCount.ToString();
        }
    }

    /// <summary>
    /// Clearing the flag re-enables both intensify buttons.
    /// </summary>
    void AnimFinished()
    {
        isSendEquipIntensifyMsg = false;
    }
}
