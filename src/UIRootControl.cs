using UnityEngine;
/// <summary>
/// 用于控制Button， 某界面若用到Button，需从此脚本继承
/// </summary>
public class UIRootControl : MonoBehaviour
{
    /// <summary>
    /// 按钮的响应
    /// </summary>
    /// <param name='btnName'>
    /// 按钮名
    /// </param>
    public virtual void ButtonClick(string btnName)
    {		
    }
    
    /// <summary>
    /// Every hook here is empty, so a screen only reacts to the events it overrides.
    /// </summary>
    public virtual void ButtonClick(string btnName, GameObject gameobjcet)
    {		
    }
    
    /// <summary>
    /// 按钮重复点击的响应
    /// </summary>
    /// <param name='btnName'>
    /// 按钮名
    /// </param>
    public virtual void ButtonClickCheck(string btnName)
    {		
    }
    
    public virtual void ButtonClickCheck(string btnName, GameObject gameobjcet)
    {		
    }

	public virtual void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
	}
	
	public virtual void MatchResultResponse(string buttonName)
	{
	}
	
	public virtual void LevelUpResponse(string buttonName)
	{
	}
	
	/// <summary>
	/// 按钮长按的响应
	/// </summary>
	/// <param name='name'>
	/// 按钮名
	/// </param>
	/// <param name='bPressed'>
	/// 真为一直按住，假为松开 
	/// </param>
	public virtual void ButtonPressEvent(string name, bool bPressed, GameObject go = null)
	{
	}
}
