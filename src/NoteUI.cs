/*
 * Shows a short on-screen notice. ShowNoteUIByErrorID turns a tip id into text, fills its
 * placeholders and passes it to ShowNoteUIByMsg. That method activates the object, sets the label
 * and replays any position or alpha tween, then OnShowFinished destroys the object when
 * auto-destroy was asked for. Awake must have found the label before either show method runs.
 */
using UnityEngine;

public class NoteUI : MonoBehaviour
{
	short m_ErrorNo;
	string ErrorText;
	UILabel m_Text;
	
	/// <summary>
	/// 自动销毁
	/// </summary>
	bool bAutoDestroy = false;
	
	private void Awake()
	{
		m_Text=transform.FindChild("WindowsBg/TextBoxBg/Label").GetComponent<UILabel>();
	}

	public void ShowNoteUIByErrorID(short errorNum,string[] paramArr=null,float holdTime=2.0f,bool isAutoDestroy=true, bool isColored = false)
	{
        m_ErrorNo = errorNum;
        string errorMsg = UnityHelp.GetTipsStringById(errorNum);
        if (paramArr != null && paramArr.Length > 0)
        {
            // The template is cut at its first '\0' before formatting, so "Need {0}\0x" with {"5"}
            // becomes "Need 5".
            errorMsg = string.Format(PublicFunction.GetInstance().RemoveZero(errorMsg), paramArr);
        }
        ShowNoteUIByMsg(errorMsg, holdTime, isAutoDestroy,isColored);

	}

	/// <summary>
	/// Shows the note UI by message.
	/// </summary>
	/// <param name="errorMsg">Error message.</param>
	/// <param name="holdTime">Hold time.</param>
	/// <param name="isAutoDestroy">If set to <c>true</c> is auto destroy.</param>
    public void ShowNoteUIByMsg(string errorMsg, float holdTime = 2.0f, bool isAutoDestroy = true, bool isColored = false)
	{

	    if (isColored == false)
	    {
            // Uncoloured text gets the [000000] colour tag in front.
            errorMsg = "[000000]" + errorMsg;
	    }

		gameObject.SetActive(true);

		m_Text.text = errorMsg;
		
		bAutoDestroy=isAutoDestroy;
		
		if(transform.GetComponent<TweenPosition>()!=null)
		{		
		 transform.GetComponent<TweenPosition>().ResetToBeginning();			 
		 transform.GetComponent<TweenPosition>().PlayForward();
		}

		if(transform.GetComponent<TweenAlpha>()!=null)
		{
		transform.GetComponent<TweenAlpha>().ResetToBeginning();	
	    transform.GetComponent<TweenAlpha>().PlayForward();
		// With a TweenAlpha the notice ends when the fade finishes and holdTime is not used;
		// otherwise OnShowFinished fires holdTime seconds later.
		EventDelegate.Add(transform.GetComponent<TweenAlpha>().onFinished,OnShowFinished);
		}
		else
		{
		   Invoke("OnShowFinished",holdTime);
		}
	}

	/// <summary>
	/// 当显示结束后
	/// </summary>
	void OnShowFinished()
	{
		if(bAutoDestroy)
		{
			Destroy(gameObject);
		}

	}
}
