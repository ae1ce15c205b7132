/*
 * Builds one toggle row per quality from a hidden template and keeps the quality values and the
 * toggles in two lists with matching indexes. On confirm it collects the qualities whose toggles
 * are on. Only when the parent was registered under the name "PosTraining" does it write that list
 * into the parent, together with a flag the parent can poll. SetParentUIScript must be called
 * before confirm, or the result reaches no one. Every close path destroys the window once the
 * scale-out animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 批量选择界面：每个品质一行勾选框，确定后把勾选的品质交给打开它的界面（PosTraining 据此选中同品质的卡片）。
/// </summary>
public class BatchSelectUI : UIRootControl
{
    private UIRootControl parentUIScript;
    private string parentUIName;
    private List<int> qualityList = new List<int>();
    private List<UIToggle> toggleList = new List<UIToggle>();

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, null, 2);
    }

    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () => { Destroy(gameObject); });
    }

    /// <summary>
    /// 以子物体 "Grid/Item" 为模板，为每个品质建一行：文字、颜色、勾选框
    /// </summary>
    public void CreateItems(int[] qualityIndexArray, string[] textArray, Color[] colorArray)
    {
        UIGrid grid = transform.FindChild("Grid").GetComponent<UIGrid>();
        Transform template = transform.FindChild("Grid/Item");
        // The template stays inactive so it never shows as a row; each clone is activated on its
        // own below.
        template.gameObject.SetActive(false);
        qualityList.Clear();
        toggleList.Clear();
        for (int i = 0; i < qualityIndexArray.Length; i++)
        {
            Transform item = Instantiate(template) as Transform;
            item.name = "Item" + i;
            item.parent = grid.transform;
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            UILabel label = item.FindChild("Label").GetComponent<UILabel>();
            label.text = textArray[i];
            label.color = colorArray[i];
            UIToggle toggle = item.GetComponent<UIToggle>();
            toggle.value = false;
            // Index i in qualityList always pairs with index i in toggleList, and the confirm loop
            // relies on that.
            qualityList.Add(qualityIndexArray[i]);
            toggleList.Add(toggle);
        }
        // Asks UIGrid to lay out the new rows on its next update.
        grid.repositionNow = true;
    }

    public void SetParentUIScript(UIRootControl parent, string parentName)
    {
        parentUIScript = parent;
        parentUIName = parentName;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Determine":
                // An empty list is still handed over when nothing is ticked, so the parent sees a
                // selection with no qualities.
                List<int> selected = new List<int>();
                for (int i = 0; i < toggleList.Count; i++)
                {
                    if (toggleList[i].value)
                    {
                        selected.Add(qualityList[i]);
                    }
                }
                // With any other parent name, or with no parent set, the selection is dropped and
                // the window just closes.
                if (parentUIName == "PosTraining" && parentUIScript != null)
                {
                    PosTraining posTraining = (PosTraining)parentUIScript;
                    posTraining.batchSelectQualityList = selected;
                    posTraining.b_isBatchSelected = true;
                }
                Hide();
                break;
            case "Btn_Cancel":
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
        }
    }
}
