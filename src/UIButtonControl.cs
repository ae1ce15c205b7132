using UnityEngine;

/// <summary>
/// 按钮事件控制器，可直接挂载在GameObject上
/// 配合UIManager.cs和UIRootConrol.cs使用
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Controller")]
public class UIButtonControl : MonoBehaviour
{
	/// <summary>
	/// 点击按钮后，触发的事件在此脚本中执行
	/// </summary>
	public UIRootControl uiRootControl;
	
	/// <summary>
	/// 是否向上层传递当前对象 
	/// </summary>
	public bool bSendObject = false;
	
	/// <summary>
	/// 按钮是否可点击
	/// </summary>
	private bool bOnClickAble = false;
	
	/// <summary>
	/// 输出按钮所在卡槽池的对象
	/// </summary>
    private GameObject containerObj;
	
	/// <summary>
	/// 设置按钮所属的卡槽池（退化为分类管理）
	/// </summary>
	/// <param name='obj'>
	/// 卡槽池对象对应的UnityObj
	/// </param>
	public void SetContainerObj(GameObject obj)
	{
		containerObj = obj;
	}
	
	/// <summary>
	/// 监听是否处初始化状态
	/// </summary>
	public void Awake()
	{
		// Clicks are accepted once the component has woken.
		bOnClickAble = true;
	}
	
	/// <summary>
	/// 初始重置
	/// </summary>
	public void OnDestroy()
	{
		bOnClickAble = true;
	}

	/// <summary>
	/// 按钮点击
	/// </summary>
	private void OnClick()
	{
		if (null == uiRootControl)
		{
			Debug.LogWarning("no uiRootControl!");
			return;
		}
		
		//控制按钮的响应为每0.33秒只能点击一次
		if (bOnClickAble)
		{
			//禁止按钮可点击
			bOnClickAble = false;
			//0.33秒后复位按钮可点击状态
		    Invoke("Timer", 0.33f);
		    
		    if (bSendObject)
			{
				// With no container set, the button's own object is passed up.
				if (null == containerObj)
				{
					uiRootControl.ButtonClick(transform.name, this.gameObject);
				}
				else
				{
					uiRootControl.ButtonClick(transform.name, containerObj);
				}
			}
		    else
		    {
		    	uiRootControl.ButtonClick(transform.name);
		    }
		}
		//如果按钮不可点击，则执行
		else
		{
		    if (bSendObject)
			{
				if (null == containerObj)
				{
					uiRootControl.ButtonClickCheck(transform.name, this.gameObject);
				}
				else
				{
					uiRootControl.ButtonClickCheck(transform.name, containerObj);
				}
			}
		    else
		    {
		    	uiRootControl.ButtonClickCheck(transform.name);
		    }
		}
	}
	
	/// <summary>
	/// 按钮可点击复位计时器
	/// </summary>
	public void Timer()
	{
		bOnClickAble = true;
	}

	/// <summary>
	/// Event handler that's triggered when the touch event occurs.
	/// </summary>
	private void OnPress(bool pressed)
	{
		if (null == uiRootControl)
		{
			Debug.LogWarning("no uiRootControl!");
			return;
		}
		
		// Press events pass containerObj even when bSendObject is false, and it may be null.
		uiRootControl.ButtonPressEvent(transform.name, pressed, containerObj);
	}

	/// <summary>
	/// Event handler triggered when the mouse drags over the collider.
	/// </summary>
	private void OnDrag()
	{
	}
}
