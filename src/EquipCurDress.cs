/*
 * Drives the equipment slots of a player's outfit panel: it finds the cuff, jersey and shoe slot
 * sprites, shows either a loaded equipment icon or an add placeholder, and reacts to slot clicks.
 * The three slot transforms are static, so every instance shares them, and only SetDefaltEquipIcon
 * assigns them, so it must run before SetCurEquipIcon or SetCurEquipIconEffect touch a slot. A
 * click either opens EquipInfoUI for the item already worn in that slot or opens EquipDressUI to
 * pick one. The click state is kept in fields because the open callbacks receive only the new
 * window's Transform.
 */
using UnityEngine;
using System.Collections;

public class EquipCurDress : UIRootControl {
    /// <summary>
    /// Callback signature handed to DataManager.OpenFunctionUI; it receives the Transform of the
    /// window that was opened.
    /// </summary>
    private delegate void CallbackShowUI(Transform obj);
  
    /// <summary>
    /// Guid of the item found by IsPosDressEquip for the clicked slot; 0 means the slot is empty.
    /// </summary>
    private ulong   uItemID;
    /// <summary>
    /// Position remembered in ButtonClick so CallbackShowEquipDressUI can pass it on once the
    /// window exists.
    /// </summary>
    private byte    bPos;
    private static  Transform _EquipCuff    = null;
    private static  Transform _EquipJersey  = null;
    private static  Transform _EquipShoes   = null;
    private Equip_Type _EquipType;
    private bool    isLoading   =    false;
    /// <summary>
    /// Slot type remembered alongside bPos for the same callback.
    /// </summary>
    private Equip_Type willEquipType;

    void Start()
    {
    }

    /*
     * check unity ui and set icon
     * 设置装备界面的图标
     * */
    public void SetCurEquipIcon(uint uIconID, Equip_Type Equiptype)
    {
        // An image_id of 0 from the lookup means no image is registered for uIconID, so the slot
        // keeps whatever it shows now.
        if (StandardDataScript.GetInstance().GetResourceImagePathByImageID(uIconID).image_id == 0)
        {
            return;
        }
        Debug.Log("设置当前装备图标 " + Equiptype.ToString());
        
        switch (Equiptype)
        {
            case Equip_Type.equip_cuff:
                // 手腕
                StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(uIconID, _EquipCuff.GetComponent<UISprite>(), "", false));
                
                break;
            case Equip_Type.equip_jersey:
                // 球衣

                StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(uIconID, _EquipJersey.GetComponent<UISprite>(), "", false));
                
                
                break;
            case Equip_Type.equip_shoes:
                // 鞋子
                StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(uIconID, _EquipShoes.GetComponent<UISprite>(), "", false));

                break;
      
            default:
                Debug.Log("未指定装备类型");
                break;
        }
    }


    /*
     * 设置 装备界面的图标， 设置为默认值（添加）
     * */
    public  void SetDefaltEquipIcon(Equip_Type Equiptype)
    {
        // Clearing uItemID marks no item as selected for this panel.
        uItemID             =   0;
        Debug.Log("设置装备的默认图标 ");

        string name=this.transform.name;
     
        // Slot sprites are looked up under the parent on every call and stored in the static
        // fields the other methods read; a missing path leaves that field null.
        _EquipCuff   = transform.parent.Find("Player_Item/Itrm_01/Sprite");
        _EquipJersey = transform.parent.Find("Player_Item/Itrm_02/Sprite");
        _EquipShoes  = transform.parent.Find("Player_Item/Itrm_03/Sprite");

        switch (Equiptype)
        {
            case Equip_Type.equip_cuff:
                // 手腕

                this.DeleteCurEquipIconEffect(_EquipCuff);
               
                _EquipCuff.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                _EquipCuff.GetComponent<UISprite>().spriteName = "pro_Add";
                break;
            case Equip_Type.equip_jersey:
                // 球衣
                this.DeleteCurEquipIconEffect(_EquipJersey);
            
                _EquipJersey.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                _EquipJersey.GetComponent<UISprite>().spriteName = "pro_Add";
                break;
            case Equip_Type.equip_shoes:
                // 鞋子
                this.DeleteCurEquipIconEffect(_EquipShoes);
  
                _EquipShoes.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                _EquipShoes.GetComponent<UISprite>().spriteName = "pro_Add";
                break;
            default:
                Debug.Log("未指定装备类型");
                break;
        }
    }


    /// <summary>
    /// Never yields a value, so it runs to its end within the StartCoroutine call; either failed
    /// check stops it with yield break.
    /// </summary>
    IEnumerator OnShowPromptBox_UI(ulong uItemID)
    {
        if (0 == uItemID)
        {
            Debug.Log("获得装备ID失败");
            yield break;
        }
        EquipListInfo info = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(uItemID);
        // A returned record whose guid differs from the requested one is treated as not found.
        if (info.equip_Guid != uItemID)
        {
            Debug.Log("获得装备信息失败");
            yield break;
        }

        CallbackShowUI callback = new CallbackShowUI(CallbackShowEquipInfo);
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipInfoUI", info, callback);
    }

    /*
     * 按下当前装备界面的图标事件处理
     * false 为（添加）， true为（展示装备信息）
     * */
    private bool IsPosDressEquip(string btnName)
    {
        // Reset first so a name matched by no branch below returns false with uItemID 0. The
        // mapping is Itrm_01 headwear, Itrm_04 cuff, Itrm_02 jersey, Itrm_05 shoes, for the
        // position currently chosen in RoleManager; for example Itrm_02 with a jersey worn returns
        // true with _EquipType set to jersey.
        this.uItemID = 0;

        if ("Itrm_01" == btnName)
        {
           this.uItemID = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(), Equip_Type.equip_headwear);
           _EquipType   = Equip_Type.equip_headwear;
           if (0 != uItemID)
           {
                return true;
           }
        }

        if ("Itrm_04" == btnName)
        {
            this.uItemID = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(), Equip_Type.equip_cuff);
            _EquipType   = Equip_Type.equip_cuff;
            if (0 != uItemID)
            {
                return true;
            }
        }

        if ("Itrm_02" == btnName)
        {
            this.uItemID = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(), Equip_Type.equip_jersey);
            _EquipType   = Equip_Type.equip_jersey;
            if (0 != uItemID)
            {
                return true;
            }
        }

        if ("Itrm_05" == btnName)
        {
            this.uItemID = EquipSystemMgr.GetInstance().FindExistEquipGuidByPosAndType((byte)RoleManager.getInstance().GetCurrentChoosePos(), Equip_Type.equip_shoes);
            _EquipType   = Equip_Type.equip_shoes;
            if (0 != uItemID)
            {
                return true;
            }
        }
        return false;
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        Debug.Log("当前点击了---装备图标： " + btnName);

        // A worn slot opens the item's info; an empty slot goes on to the dress picker.
        if (IsPosDressEquip(btnName))
        {
            StartCoroutine(OnShowPromptBox_UI(uItemID));
        }
        else
        {
            // The guide advances on every empty-slot click, including Itrm_03 and Itrm_06, which
            // return below before any window opens.
            GuideDataManager.GetInstance().ClickTriggerNextGuide();

            // A name matching none of these keeps bPos and willEquipType from an earlier click.
            if ("Itrm_01" == btnName)
            {
                bPos = (byte)RoleManager.getInstance().GetCurrentChoosePos();
                willEquipType = Equip_Type.equip_headwear;
            }

            if ("Itrm_04" == btnName)
            {
                bPos = (byte)RoleManager.getInstance().GetCurrentChoosePos();
                willEquipType = Equip_Type.equip_cuff;
            }

            if ("Itrm_02" == btnName)
            {
                bPos = (byte)RoleManager.getInstance().GetCurrentChoosePos();
                willEquipType = Equip_Type.equip_jersey;
            }

            if ("Itrm_05" == btnName)
            {
                bPos = (byte)RoleManager.getInstance().GetCurrentChoosePos();
                willEquipType = Equip_Type.equip_shoes;
            }

            
            if ((btnName == "Itrm_03") || (btnName == "Itrm_06"))//暂时不显示鞋子，背景图以后
            {
                return;            
            }

            CallbackShowUI callback = new CallbackShowUI(CallbackShowEquipDressUI);           
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipDressUI",null, callback);
        }
    }

    private void CallbackShowEquipDressUI(Transform obj)
    {
        // Reads the position and type stored by ButtonClick, since the callback itself carries
        // only the Transform.
        obj.GetComponent<EquipDressUI>().OnEquipDressUIShow(0, willEquipType, bPos, false);
    }

    private void CallbackShowEquipInfo(Transform obj)
    {
        obj.GetComponent<EquipInfoUI>().ShowBtn(true, true);
    }
   
    /*
     * 设置装备图标特效
     * */
    public void SetCurEquipIconEffect(byte EquipQuality, Equip_Type Equiptype)
    {
        // An unrecognised type falls back to the cuff sprite, so _EquipCuff must already be set
        // even then.
        Transform parentSprite = _EquipCuff.transform;
        switch (Equiptype)
        {
            case Equip_Type.equip_cuff:
                    // 手腕
                parentSprite = _EquipCuff.transform;
                break;
            case Equip_Type.equip_jersey:
                    // 球衣
                parentSprite = _EquipJersey.transform;
                break;
            case Equip_Type.equip_shoes:
                    // 鞋子
                parentSprite = _EquipShoes.transform;
                break;    
            default:
                Debug.Log("未指定装备类型");
                break;
        }

        // Only qualities at or above wash_purple get the trail; lower qualities leave the slot
        // unchanged.
        if (EquipQuality >= (byte)wash_color.wash_purple)
        {
            // 加图标拖尾
            GameObject go = AssetsManager.GetInstance().GetObject("FX_Equip_Star_QTrailandmove", "") as GameObject;
            // Unity names the copy with a "(Clone)" suffix, which is the exact name
            // DeleteCurEquipIconEffect searches for.
            GameObject _title = GameObject.Instantiate(go.gameObject, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
            _title.transform.parent     = parentSprite;
            _title.transform.localScale = new Vector3(0.95f, 0.95f, 1);
            // Position is reset after parenting so the effect sits centred on the slot sprite.
            _title.transform.localPosition = new Vector3(0, 0, 0);
            _title.SetActive(true);            
        }

    }
    /// <summary>
    /// Each call destroys one trail, the first child with the clone name; a null slot is skipped.
    /// </summary>
    public void DeleteCurEquipIconEffect(Transform parentSprite)
    {
        if(parentSprite != null)
        if (parentSprite.FindChild("FX_Equip_Star_QTrailandmove(Clone)"))
        {
            Destroy(parentSprite.FindChild("FX_Equip_Star_QTrailandmove(Clone)").gameObject);
        }
      
    }

    private void HidePage()
    {
       NGUITools.GetRoot(this.gameObject).transform.Find("TeamInfoUI").GetComponent<TeamInfoUI>().Hide();//隐藏二级
    }


    /*
     * 删除两个装备图标的特效，当隐藏战斗界面的时候，需要吧隐藏
     * */
    public void DeleteAllEquipIconEffects()
    {
        // Null slots are skipped, so this can run before SetDefaltEquipIcon has found the sprites.
        this.DeleteCurEquipIconEffect(_EquipCuff);
        this.DeleteCurEquipIconEffect(_EquipJersey);
        this.DeleteCurEquipIconEffect(_EquipShoes);
    }
}
