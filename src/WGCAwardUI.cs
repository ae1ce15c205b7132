/*
 * Shows the rank reward list. Start launches a coroutine that loads the ItemGoodsUI and WGCListUI
 * bundles if they are missing, creates one WGCListUI row per reward config entry with its gift id
 * and rank text, and places a description label after the last row. Show registers Hide with
 * UIPageManager, so closing pages together also closes this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WGCAwardUI : UIRootControl 
{ 

    private Transform ScrollView; 
    private Transform tfDsc; 

     
    private void Init() {
   
        ScrollView = transform.Find("Scroll_View");
        tfDsc = transform.Find("Scroll_View/itemDSC");
        transform.Find("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
                                      
      
    }
    void Awake() 
    {
        Init();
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
    /// ItemGoodsUI is loaded here as well because each row instantiates it for its gift icons in
    /// its own Start.
    /// </summary>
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

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("WGCListUI"))
        {
            yield return StartCoroutine(
                AssetsManager.LoadAssetBundle(
                    "WGCListUI",
                    "sceneUI/MainUI/WGCListUI.unity3d",
                    false
                )
            );
        }

        GameObject listObj = AssetsManager.GetInstance().GetUIObject("WGCListUI", string.Empty);
           
     
        List<wgc_rank_reward_data_Info> lst = StandardDataScript.GetInstance().GetWGCRankRewardDataInfo();

        int i = 0;
        foreach (wgc_rank_reward_data_Info info in lst)
        {
            Transform listItem = Instantiate(listObj.transform) as Transform;
            listItem.gameObject.SetActive(true);
            listItem.parent = ScrollView.transform;
            listItem.localScale = Vector3.one;
            // Rows are stacked 165 units apart, going down from y = 0.
            listItem.localPosition = new Vector3(0, -165*i, 0);
            listItem.GetComponent<WGCListUI>().initView(info.gift_id, info.rank_details);
            i++;
        }

        tfDsc.localScale = Vector3.one;
        tfDsc.gameObject.SetActive(true);
        // The description sits 60 units above the slot after the last row; with 3 rows that is y =
        // -165 * 3 + 60 = -435.
        tfDsc.localPosition = new Vector3(-290, -165 * i + 60, 0);
        // The [000000] and [-] tags are NGUI color markup that wrap the whole text in black.
        string viewdsc = "[000000]"+
            UnityHelp.GetTipsStringById(2309) + "\n\n"
            + UnityHelp.GetTipsStringById(2310) + "\n"
            + UnityHelp.GetTipsStringById(2311)+"\n[-]";
        tfDsc.GetComponent<UILabel>().text = viewdsc;
        // The collider and scroll position are reset after all content is placed, so the scroll
        // view covers the full list.
        tfDsc.GetComponent<UILabel>().ResizeCollider();
        ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

   

    // 初始化
    public void Show(object param = null)
    {

        UIPageManager.GetInstance().OnUIPageHide += Hide;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Sp_CloseBtn":
                Hide();
                break;
            // Mask clicks are ignored; only the close button closes the list.
            case "Mask":
            default:
                break;
        }
    }

    
}
