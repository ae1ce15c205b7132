/*
 * One reward row of the rank reward list. initView stores the gift id and rank text right after
 * the row is created. Start runs later and fills the label, then adds one ItemGoodsUI icon per
 * goods item of that gift to the grid.
 */
using UnityEngine;

public class WGCListUI : UIRootControl 
{
    private Transform tfGrid;
    private Transform tfName;
    private uint giftid;
    private string name;
    public uint GiftID
    {
        get { return giftid; }
        set { giftid = value; }
    }
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    private GameObject tempItemGoodsUI;

    void Awake() 
    {
        tfGrid = transform.Find("ScrollView/Grid");
        tfName = transform.Find("Label");
    }

    // Use this for initialization
    void Start()
    {
        CreateView();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CreateView()
    {

        StartCoroutine(LoadAwardListUI());
    }

    /// <summary>
    /// The id arrives as a ushort from the reward config and is widened to uint.
    /// </summary>
    public void initView(ushort id, string tmp)
    {
        GiftID = id;
        Name = tmp;
    }

    private System.Collections.IEnumerator LoadAwardListUI()
    {
        // Takes the ItemGoodsUI template that WGCAwardUI loads before it creates rows.
        tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);
        Gift_reward_info gift = StandardDataScript.GetInstance().GetGiftRewardById(GiftID);
        tfName.GetComponent<UILabel>().text = Name;
        System.Collections.Generic.List<PromptGoodsInfoStruct> itemInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(GiftID);
        for (int i = 0; i < itemInfoList.Count; ++i) {
            Transform ItemGoodsUI = Instantiate(tempItemGoodsUI.transform) as Transform;
            ItemGoodsUI.parent = tfGrid.transform;
            ItemGoodsUI.gameObject.SetActive(true);
            ItemGoodsUI.localPosition = Vector3.zero;
            ItemGoodsUI.localRotation = Quaternion.Euler(Vector3.zero);
            ItemGoodsUI.localScale = Vector3.one;
            ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(
                itemInfoList[i], 
                true,
                NGUITools.GetRoot(gameObject).transform,
                true,
				true
                );
        
        }
        // repositionNow makes UIGrid lay out the icons on its next update instead of at once.
        tfGrid.GetComponent<UIGrid>().repositionNow = true;  
        yield return null;
    }

}
