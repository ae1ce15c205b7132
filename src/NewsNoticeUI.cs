/*
 * A news notice window that lists NewsNoticeManager.newsDataList. Awake caches the item prefab,
 * grid and scroll view from fixed paths. Show sets the close button text, and once the scale-in
 * animation's callback runs, it builds one item per news entry in a coroutine. The table is then
 * repositioned and scrolled to the top. Hide removes the window from the open-UI list and plays
 * the scale-out animation.
 */
using DataTable;
using System.Collections;
using UnityEngine;

public class NewsNoticeUI : UIRootControl
{
    private Transform NewsItemPrefab;
    private Transform itemGrid;

    private UIScrollView scrollView;
    private Transform[] itemsArr;

    private int curClickIndex = -1;
    private int lastClickIndex = -1;

    void Awake() 
    {
        Transform body = this.transform.FindChild("Body/ScrollView");

        NewsItemPrefab = body.FindChild("NewsItem");
        itemGrid = body.FindChild("Grid");

        scrollView = body.GetComponent<UIScrollView>();

        InitLabel();
    }

    void InitLabel() 
    {
        this.transform.FindChild("Header/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(29000);
    }

    private void Update()
    {
    }

    public void Show(object param = null) 
    {
        // param is used as the close button text. A non-string param leaves the label null.
        this.transform.FindChild("Body/Btn_Close/Label").GetComponent<UILabel>().text = param as string;

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, () =>
        {
            this.transform.FindChild("Mask").GetComponent<UISprite>().alpha = 1f;

            // Items are built inside the animation callback rather than during Show itself.
            Task task = new Task(CreateItems(), autoStart: true);
            task.Finished += CallbackRepositionAfterCreateItems;
        });
    }

    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.NewsNoticeUI);
        ClearItems();
        
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_Close":
                Hide();
                break;
        }
    }

    private IEnumerator CreateItems()
    {
        int newsDataCount = NewsNoticeManager.GetInstance().newsDataList.Count;
        itemsArr = new Transform[newsDataCount];
        for (int i = 0; i < newsDataCount; ++i)
        {
            GC_Notice_Data newsData = NewsNoticeManager.GetInstance().newsDataList[i];

            Transform item = Instantiate(NewsItemPrefab) as Transform;
            item.parent = itemGrid;
            item.name = "NewsItem";
            item.localScale = Vector3.one;

            // A title 12 characters or shorter gets a 400-pixel header, and each extra character
            // adds 20. For example, a 15-character title gives 3 × 20 + 400 = 460.
            int titleCountDiff = UnityHelp.SubStringWithoutColor(newsData.notice_title).Length - 12;
            item.FindChild("Title").GetComponent<UISprite>().width = titleCountDiff > 0 ? titleCountDiff * 20 + 400 : 400;
            item.FindChild("Title/Label").GetComponent<UILabel>().text = newsData.notice_title;
            
            UILabel content = item.FindChild("Content").GetComponent<UILabel>();
            // The content is wrapped in a dark-yellow colour prefix and closed with NGUI's "[-]"
            // tag.
            content.text = UnityHelp.COLORString_DarkYellow + newsData.notice_content + "[-]";
            content.width = 480;

            item.gameObject.SetActive(true);

            itemsArr[i] = item;
        }

        yield return null;
    }

    public void CallbackRepositionAfterCreateItems(bool manual)
    {
        // The grid is laid out immediately, and the scrollbar value of 0 shows the top of the
        // list.
        itemGrid.GetComponent<UITable>().Reposition();
        this.transform.FindChild("Body/ScrollBar").GetComponent<UIScrollBar>().value = 0f;
    }

    private void ClearItems() 
    {

    }
}
