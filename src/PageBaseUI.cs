/*
 * Base page. Show asks the page manager to hide its pages, subscribes this page's Hide to the
 * manager's hide event and activates the object. Hide unsubscribes, deactivates and destroys the
 * object, so each Show pairs with one Hide.
 */
using UnityEngine;

public class PageBaseUI : UIRootControl {

    /// <summary>
    /// 显示界面，包容逻辑功能只能调此方法，不能调gameObject.SetActive(true);不然反向会隐藏上一界面事件不会触发
    /// </summary>
    /// <param name="param"></param>
    public virtual void Show(object param = null)
    {
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;//换界面时，注册隐藏界面的方法
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 返回界面是否处理激活状态
    /// </summary>
    /// <returns></returns>
    public bool IsShow()
    {
        return gameObject.activeSelf ? true : false;
    }

    /// <summary>
    /// 隐藏界面，包容逻辑功能只能调此方法，不能调gameObject.SetActive(false);不然反向会隐藏上一界面事件不会触发
    /// </summary>
    public virtual void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;//反注册隐藏界面的方法
        gameObject.SetActive(false);
        Object.Destroy(gameObject);//销毁
    }
}
