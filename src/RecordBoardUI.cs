/*
 * Shows the player's challenge records. Each Show sends a record request behind a blocking layer.
 * Update waits for ChallengeManager to flag the response and removes the layer. It then either
 * shows a note for an empty list, or loads the row prefab bundle and builds one row per record.
 * Hide destroys the rows, so the next open rebuilds them.
 */
using UnityEngine;
using System.Collections;

public class RecordBoardUI : UIRootControl 
{  //挑战记录UI

    public UIGrid grid;
    public UIScrollView scrollView; 
    
    private void Update()
    {
        if( ChallengeManager.GetInstance().isGetRecordInfo == true )
        {
            ChallengeManager.GetInstance().isGetRecordInfo = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            // An empty list builds no rows and shows a tip message instead.
            if (ChallengeManager.GetInstance().recordList.Count > 0)
            {
                StartCoroutine(LoadRecordListItem());                
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(18017));
            }
            
        }
    }

    public void Show(object param = null)
    {
        UISprite maskSprite = transform.FindChild("BG/Mask").GetComponent<UISprite>();
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, delegate()
        {
            maskSprite.alpha = 0.95f;
            transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18003);
            // Unlike the rank board, a request is sent on every open, because Hide discards the
            // previous rows.
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform); 
            ChallengeManager.GetInstance().SendRequestRecordInfo();
        }, maskSprite);
     
    }

    private void Hide()
    {
        // Destroy only takes effect at the end of the frame, so childCount does not shrink during
        // the loop and every child is visited.
        for (int i = 0; i < grid.transform.childCount;i++ )
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        // Detaching empties the grid at once, so rows still waiting to be destroyed are not mixed
        // with rows built on the next open.
        grid.transform.DetachChildren();
        gameObject.SetActive(false);
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Mask":
            case "Sp_Close_Btn":
            UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, delegate()
            {
                Hide();
            },transform.FindChild("BG/Mask").GetComponent<UISprite>());
            break;
        }
    }

    IEnumerator LoadRecordListItem()
    {
         if (!AssetsManager.GetInstance().IsExistUIObjectAsset("RecordListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("RecordListItemUI", "sceneUI/MainUI/RecordListItemUI.unity3d"));
        }
        ShowRecord();
    }

    private void ShowRecord()
    {
        GameObject gObj_item = AssetsManager.GetInstance().GetUIObject("RecordListItemUI");
        if (gObj_item == null)
        {
            Debug.Log("RecordListItemUI 加载失败");
            return;
        }
        Transform newitem;
        // Walks the list from its end, so the last record is instantiated and added to the grid
        // first.
        for (int i = ChallengeManager.GetInstance().recordList.Count-1;i>=0;i--)
        {
            newitem = Instantiate(gObj_item.transform) as Transform;
            newitem.parent = grid.transform;
            newitem.localPosition = Vector3.zero;
            newitem.localScale = Vector3.one;
            newitem.gameObject.SetActive(true);
            newitem.GetComponent<RecordListItemUI>().Show(ChallengeManager.GetInstance().recordList[i]);
        }
        grid.repositionNow = true;
        // Reset on every build, since each open starts from an empty grid.
        scrollView.ResetPosition();
    }
}
