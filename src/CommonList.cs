/*
 * Data is added with AddData; Init then destroys the old rows and clones the hidden "Item"
 * template once per entry. Rows are spaced downward by a height taken from itemHeight, else from
 * the template widget, else a fallback of 120. Init also records the list's own y, so GetOffset
 * can turn later scrolling back into a row number. Row clicks reach ButtonClick, which climbs
 * parents until it finds a row, stores that row's index as curIndex and calls the click callback.
 * curItem and curData read and write through that index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通用滚动列表：挂在 ScrollView 上，以子物体 "Item" 为模板，为每条数据克隆一行（放在子物体 "Grid" 下，按行高纵向排列），
/// 由调用者的 SetListItemFunc 填充每行。行上的按钮把 uiRootControl 设为本列表，点击时本列表找到所在行，
/// 记下 curItem / curData 后调用 OnClickItem。
/// </summary>
public class CommonList : UIRootControl
{
    public delegate void Delegate_SetListItemFunc(Transform item, object data);
    public delegate void Delegate_OnClickItem(Transform item, object data, string btnName);

    /// <summary>
    /// 行高；为 0 时取模板 UIWidget 的高度
    /// </summary>
    public float itemHeight = 0;

    private List<System.Object> dataList = new List<System.Object>();
    private List<Transform> itemList = new List<Transform>();
    private Delegate_SetListItemFunc setItemFunc;
    private Delegate_OnClickItem onClickItemFunc;
    private Transform container;
    private int curIndex = -1;
    private float initLocalY = 0;

    /// <summary>
    /// 最后一次点击的行
    /// </summary>
    public Transform curItem
    {
        // Returns null before any click and after Clear, because curIndex is then -1.
        get { return (curIndex >= 0 && curIndex < itemList.Count) ? itemList[curIndex] : null; }
    }

    /// <summary>
    /// 最后一次点击的行的数据；赋值时替换列表中的这条数据
    /// </summary>
    public object curData
    {
        get { return (curIndex >= 0 && curIndex < dataList.Count) ? dataList[curIndex] : null; }
        set
        {
            // Setting curData before any row has been clicked does nothing.
            if (curIndex >= 0 && curIndex < dataList.Count)
                dataList[curIndex] = value;
        }
    }

    public void AddData(object data)
    {
        dataList.Add(data);
    }

    public List<System.Object> GetDataList()
    {
        return dataList;
    }

    public bool isEmpty()
    {
        return dataList.Count == 0;
    }

    /// <summary>
    /// 清空数据和已创建的行
    /// </summary>
    public void Clear()
    {
        dataList.Clear();
        DestroyItems();
        curIndex = -1;
    }

    /// <summary>
    /// 按当前数据重建所有行，并滚动到第 offset 行
    /// </summary>
    public void Init(Delegate_SetListItemFunc setItem, Delegate_OnClickItem onClickItem, int offset = 0)
    {
        setItemFunc = setItem;
        onClickItemFunc = onClickItem;
        DestroyItems();

        Transform template = transform.FindChild("Item");
        // Without a template no rows are built, but the callbacks are already stored and the old
        // rows are already gone.
        if (template == null)
            return;
        template.gameObject.SetActive(false);

        if (container == null)
        {
            container = transform.FindChild("Grid");
            if (container == null)
            {
                // A missing "Grid" is created at the template's position, so row 0 lands where the
                // template sat.
                container = new GameObject("Grid").transform;
                container.parent = transform;
                container.localPosition = template.localPosition;
                container.localScale = Vector3.one;
            }
        }

        float height = GetItemHeight(template);
        for (int i = 0; i < dataList.Count; i++)
        {
            Transform item = Instantiate(template) as Transform;
            item.name = "Item" + i;
            item.parent = container;
            // Example: with a height of 120, row 3 sits at y = -360 inside the container.
            item.localPosition = new Vector3(0, -height * i, 0);
            item.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            itemList.Add(item);
            if (setItemFunc != null)
                setItemFunc(item, dataList[i]);
        }

        SetOffset(offset, height, template);
    }

    /// <summary>
    /// 当前滚动到的行号（顶部第一行）：列表本身被拖动的距离加上初始化时的行偏移，除以行高
    /// </summary>
    public int GetOffset()
    {
        Transform template = transform.FindChild("Item");
        if (template == null || container == null)
            return 0;
        float height = GetItemHeight(template);
        // The sum of two parts: how far the list object has moved since Init, and how far the
        // container sits above the template. Example: height 120, list moved up 250, container
        // unchanged gives 250 / 120 = 2.08, which truncates to row 2.
        float scrolled = (transform.localPosition.y - initLocalY) + (container.localPosition.y - template.localPosition.y);
        int offset = (int)(scrolled / height);
        // The result stays between 0 and the last row; an empty list gives 0.
        return Mathf.Clamp(offset, 0, Mathf.Max(dataList.Count - 1, 0));
    }

    private void SetOffset(int offset, float height, Transform template)
    {
        initLocalY = transform.localPosition.y;
        // An out-of-range offset falls back to the top, and so does any offset on an empty list.
        if (offset < 0 || offset >= dataList.Count)
            offset = 0;
        // Raising the container by height * offset brings row offset to the template's position;
        // offset 2 with height 120 lifts it by 240.
        container.localPosition = new Vector3(template.localPosition.x, template.localPosition.y + height * offset, template.localPosition.z);
    }

    private float GetItemHeight(Transform template)
    {
        if (itemHeight > 0)
            return itemHeight;
        UIWidget widget = template.GetComponent<UIWidget>();
        if (widget != null && widget.height > 0)
            return widget.height;
        return 120f;
    }

    private void DestroyItems()
    {
        foreach (Transform item in itemList)
        {
            if (item != null)
            {
                // Rows are detached first because Destroy only takes effect at the end of the
                // frame; until then they would still count as children of the container.
                item.parent = null;
                Destroy(item.gameObject);
            }
        }
        itemList.Clear();
    }

    /// <summary>
    /// 行上按钮的点击：找到所在行后交给 OnClickItem
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        Transform t = gameobjcet.transform;
        // The click can come from any nested child of a row. A click from outside the rows climbs
        // past the root and is ignored.
        while (t != null && !itemList.Contains(t))
        {
            t = t.parent;
        }
        if (t == null)
            return;
        curIndex = itemList.IndexOf(t);
        if (onClickItemFunc != null)
            onClickItemFunc(t, dataList[curIndex], btnName);
    }
}
