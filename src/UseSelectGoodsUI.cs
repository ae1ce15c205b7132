/*
 * Dialog in which the player picks a set number of goods offered by a choice item, then sends the
 * picks to the game server. Show parses a "guid|itemid" parameter, and Start then runs CreateView.
 * CreateView loads the ItemGoodsUI bundle if needed and builds one UseSelectItem per '|'-separated
 * option of the item's choice config. Each option click comes back through Control, which toggles
 * the option's id in SelectList and updates which check boxes are offered. The send button checks
 * the count, packs the guid and ids into a byte message, opens a block layer and closes the
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UseSelectGoodsUI : UIRootControl 
{


     private Transform tfModel; 
     private Transform grid; 
     private Transform label;
     private Transform labelBtn;
     private ulong itemguid;
     private uint itemid;
     /// <summary>
     /// Number of options that must be picked, copied from the choice config in CreateView; it
     /// stays 0 until then.
     /// </summary>
     private ushort choosNum;
     private List<uint> SelectList;
    void Awake() 
    {
        SelectList = new List<uint>();
        grid = transform.Find("Body/touch_rect/Grid"); 
        tfModel = transform.Find("Body/touch_rect/item_model");
        label = transform.Find("Header/Label"); 
        labelBtn = transform.Find("Body/btn_send/label"); 
	}   
       
	// Use this for initialization
	void Start ()
	{ 
        labelBtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11000);
		StartCoroutine(CreateView());
    }

	
	// Update is called once per frame
	void Update () 
    {
	}

    private IEnumerator LoadAwardListUI()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(
                AssetsManager.LoadAssetBundle(
                    "ItemGoodsUI",
                    "sceneUI/MainUI/ItemGoodsUI.unity3d",
                    false
                )
            );
        }
    }

    private IEnumerator CreateView() 
    {
        // ItemGoodsUI must be loaded before the options are built, since each UseSelectItem
        // instantiates it to draw its icon.
        yield return StartCoroutine(LoadAwardListUI());

        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemid);

        if (itemBaseInfo.item_id > 0) {

            // The item's use_result_value indexes the choice config; a missing item or choice
            // config (id 0) leaves the grid empty.
            item_select_info info = StandardDataScript.GetInstance().GetItemChooseInfoByIndex((ushort)itemBaseInfo.use_result_value);

            if (info.choose_id > 0) {
                label.GetComponent<UILabel>().text = itemBaseInfo.item_name;

                string[] str = info.choose_item.Split('|');

                choosNum = info.choose_num;

                for (int i = 0; i < str.Length; i++)
                {
                    Transform tf = Instantiate(tfModel) as Transform;
                    tf.gameObject.SetActive(true);
                    tf.parent = grid;
                    tf.localScale = Vector3.one;
                    tf.localPosition = Vector3.zero;
                    tf.GetComponent<UseSelectItem>().setSendObj(transform);
                    tf.GetComponent<UseSelectItem>().StepValue(str[i]);

                }

                grid.GetComponent<UIGrid>().repositionNow =true; 
            }

            yield return null;
        }    
    }


    // 初始化
    public void Show(object param = null)
    {

        // param must be a string like "guid|itemid"; both fields are parsed before the object is
        // activated, so CreateView, started from Start, sees itemid.
        string str = (string)param;
        string[] strSplit = str.Split('|');
        itemguid = ulong.Parse(strSplit[0]);
        itemid = uint.Parse(strSplit[1]);        
        gameObject.SetActive(true);
    }

    // 关闭按钮
    private void Hide()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns false only when the item has a choice config and fewer than choose_num options are
    /// picked; a missing config counts as satisfied.
    /// </summary>
    public bool Check() 
    {

        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemid);

        if (itemBaseInfo.item_id > 0) {

            item_select_info info = StandardDataScript.GetInstance().GetItemChooseInfoByIndex((ushort)itemBaseInfo.use_result_value);

            if (info.choose_id > 0)
            {

                if (SelectList.Count < info.choose_num) 
                {
                    return false;
                }

            }
        }

        return true;
    }

    private void setGridState() {

        bool bl = false;
        // Below the limit, unpicked options show their check box; once the limit is reached they
        // are hidden so no more can be picked. Picked options are skipped so they can still be
        // unpicked. With choosNum 2, the second pick hides the rest, and removing one shows them
        // again.
        if (SelectList.Count < choosNum) 
        {
            bl = true;        
        }

        foreach (Transform item in grid.transform)
        {
            // iteminfo has the form "type,id,num"; the id at index 1 is the value that SelectList
            // holds.
            string str = item.GetComponent<UseSelectItem>().iteminfo;

            string[] strSplit = str.Split(',');

            uint itemid = uint.Parse(strSplit[1]);
          
            if (!SelectList.Contains(itemid))
            {
                item.GetComponent<UseSelectItem>().setButton(bl);
            }
        }

    }
  
    /// <summary>
    /// Works as a toggle: a second call with the same id removes it.
    /// </summary>
    public void Control(uint step) {

        if (SelectList.Contains(step))
        {
            SelectList.Remove(step);
        }
        else {
            SelectList.Add(step);
        }

        setGridState();
    }

    /// <summary>
    /// Returns true when sending must be blocked, after showing note 208 for no picks or note 209
    /// for too few.
    /// </summary>
    private bool CheckCondition()
    {
        if (SelectList.Count == 0) 
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(208), transform);
            return true;
        }

        if (SelectList.Count < choosNum)
        {               
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(209), transform);   
            return true;
        }

        return false;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Close":
                Hide();
                break;

            case "btn_send":
                if (CheckCondition())
                {
                    return;
                }

                SendSelectIteminfo();

                break;   
            default:
                break;
        }
    }

    private void SendSelectIteminfo() {

        // Message layout: the guid in 8 bytes at offset 0, the pick count at offset 8, then each
        // picked id in 4 bytes from offset 10 on; three picks give 10 + 3 * 4 = 22 bytes.
        // CheckCondition has already rejected an empty selection.
        int len =10+ SelectList.Count*4;
        byte[] _byte = new byte[len];
        int index = 0;

        System.BitConverter.GetBytes(itemguid).CopyTo(_byte, index);
        index += sizeof(ulong);

        System.BitConverter.GetBytes(SelectList.Count).CopyTo(_byte, index);
        index += sizeof(ushort);

        for (int i = 0; i < SelectList.Count; ++i)
        {
            System.BitConverter.GetBytes(SelectList[i]).CopyTo(_byte, index);
            index += sizeof(uint);
        }
       
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_USE_ITEM_SELECT_P, _byte);

        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);

        Hide();
        
    
    }
}
