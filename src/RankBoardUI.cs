/*
 * Shows a paged list of player ranks. Show requests the first page behind a blocking layer. Update
 * watches for the response flag on the shared ChallengeManager, removes the layer and starts a
 * coroutine. That coroutine loads the row prefab bundle if it is missing and appends one row per
 * entry. A "get more" entry stays last in the grid and requests the next page, with m_rangeID
 * counting the requests sent.
 */
using UnityEngine;
using System.Collections;

public class RankBoardUI : UIRootControl 
{  
    DataManager commonDataManager;
    
    public UIGrid grid;
    public UIScrollView scrollView;
    /// <summary>
    /// Index of the next page to request; 0 means nothing has been requested yet. Each request
    /// sends the current value and then increments it.
    /// </summary>
    short m_rangeID;

    private void Update()
    {
        // Polled every frame. Clearing the flag before loading means each server response builds
        // its rows only once.
        if(ChallengeManager.GetInstance().isGetRankInfo == true)
        {
            ChallengeManager.GetInstance().isGetRankInfo = false;
            commonDataManager.CloseBlocklayer();
            StartCoroutine(LoadRankListItem());
        }    
    }

    /// <summary>
    /// 玩家排行榜登场显示
    /// </summary>
    /// <param name="param"></param>
    public void Show(object param = null)
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        UISprite maskSprite = transform.FindChild("BG/Mask").GetComponent<UISprite>();
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, delegate()
        {
            maskSprite.alpha = 0.95f;
            transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18002);

            // Only the first open sends a request. Hide does not clear the rows, so reopening the
            // board keeps the pages already loaded.
            if(0 == m_rangeID)
            {
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform); 
                ChallengeManager.GetInstance().SendRequestRankInfo(m_rangeID++);
            }
        }, maskSprite);       
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator LoadRankListItem()
    {     
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("RankListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("RankListItemUI", "sceneUI/MainUI/RankListItemUI.unity3d"));
        }
        ShowRank();
    }

    public void ShowRank()
    {
        GameObject gObj_item = AssetsManager.GetInstance().GetUIObject("RankListItemUI");
        if (gObj_item == null)
        {
            Debug.Log("RankListItemUI 加载失败");
            return;
        }
        Transform newitem;

        // The get-more entry is cloned and the original destroyed. The clone can then be re-added
        // after the new rows, which keeps it at the end of the grid.
        Transform getmore_Transform = Instantiate(grid.transform.FindChild("Sp_GetMore")) as Transform;
        getmore_Transform.name = "Sp_GetMore";
        Destroy(grid.transform.FindChild("Sp_GetMore").gameObject); 

        foreach (ChallengeManager.PlayerInfo playerinfo in ChallengeManager.GetInstance().rankList)
        {
            newitem = Instantiate(gObj_item.transform) as Transform;
            newitem.parent = grid.transform;
            newitem.localPosition = Vector3.zero;
            newitem.localScale = Vector3.one;
            newitem.gameObject.SetActive(true);
            newitem.GetComponent<RankListItemUI>().Init(playerinfo, transform.parent);
        }
        grid.repositionNow = true;

        // A value of 1 means only page 0 has been requested, so the scroll position is reset for
        // the first page only.
        if(m_rangeID == 1)
            scrollView.ResetPosition();

        // Pages 0 to 19 can be requested. After the request for page 19 the counter is 20, so the
        // get-more entry is no longer added.
        if(m_rangeID < 20)
        {
            getmore_Transform.parent = grid.transform;
            getmore_Transform.localPosition = Vector3.zero;
            getmore_Transform.localScale = Vector3.one;
            getmore_Transform.gameObject.SetActive(true);
            getmore_Transform.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch(btnName)
        {
            case "Mask":
            case "Sp_Close_Btn":
                UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, delegate()
                {
                    Hide();
                }, transform.FindChild("BG/Mask").GetComponent<UISprite>());
                break;
             case "Sp_GetMore":
                // Here gameObject is the clicked button, because the parameter hides the
                // component's own. Its collider stays off until the next page adds a fresh clone,
                // which blocks duplicate requests.
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform); 
                ChallengeManager.GetInstance().SendRequestRankInfo(m_rangeID++);
                gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
        }
    }
}
