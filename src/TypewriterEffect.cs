/*
 * Reveals a UILabel's text one character at a time. Update extends the shown substring at
 * charsPerSecond, timed with RealTime, and pauses four times longer after sentence punctuation
 * when isBreakLineDelay is set. It jumps over colour tags so that they appear whole. Once all the
 * text is shown, the component disables itself and invokes OnTypeWriterFXComplete.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a label will make it's content appear as if the text is being typed out.
/// </summary>

[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/Examples/Typewriter Effect")]
public class TypewriterEffect : MonoBehaviour
{
    public delegate void TypeWriterFXComplete();
    public TypeWriterFXComplete OnTypeWriterFXComplete;

    public int charsPerSecond = 20;
    public bool isBreakLineDelay = true;
    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;

    void Start()
    {
        mLabel = GetComponent<UILabel>() as UILabel;
        // A top-left pivot keeps the typed text anchored while its length grows.
        mLabel.pivot = UIWidget.Pivot.TopLeft;
        mText = mLabel.text;
    }

    void OnEnable()
    {
        if (mLabel != null) mText = mLabel.text;
        // Re-enabling starts again from the first character, using the label's current text.
        mOffset = 0;
    }

    public void SetCharsSpeed(int speed)
    {
        charsPerSecond = speed;
    }
    // Current chars with color
    string colorString;
    bool beginRecordColor = false;//标示是否开始记录颜色
    // 显示的字符串
    string showString;

    void Update()
    {
        if (mText != null)
        {
            if (mOffset < mText.Length)
            {
                //RealTime.time表达式是获取程序运行多长时间 
                if (mNextChar <= RealTime.time)
                {
                    ////设置每秒跳出多字
                    charsPerSecond = Mathf.Max(1, charsPerSecond);

                    //平均一个跳出文字的频率
                    float delay = 1f / charsPerSecond;
                    char ch = mText[mOffset];

                    if (isBreakLineDelay)
                    {
                        //如果第N位的文本为（.\n!?） 则等待4个频率的时间才显示后一个文字
                        if (ch == '.' || ch == '\n' || ch == '!' || ch == '?')
                        {
                            // At 20 characters per second the normal gap is 0.05 s, and after such
                            // a character it is 0.2 s.
                            delay *= 4f;
                        }
                    }
                    //如果第N位的符号为[ 草[]是自定义的锚符
                    //[]在这个锚点操作是为了给文本加颜色
                    if (ch == '[')
                    {
                        //[]长度为7个
                        //主要目的：颜色字体不添加在显示的文字中
                        //将颜色符跳过 访问记录该颜色。
                        if (mOffset + 7 < mText.Length && mText[mOffset + 7] == ']')
                        {
                            // Jumps to the closing bracket of an 8-character tag such as [ff0000];
                            // the ++mOffset below then includes it, so the whole tag is added in
                            // one step.
                            mOffset += 7;
                        }
                        else if (mOffset + 2 < mText.Length && mText[mOffset + 2] == ']')
                        {
                            // Does the same for a 3-character tag such as [-].
                            mOffset += 2;
                        }
                    }
                    mNextChar = RealTime.time + delay;

                    //赋值当前显示的字体
                    //Substring 0到(*)个字体
                    mLabel.text = mText.Substring(0, ++mOffset);
                }
            }
            else
            {
                //更新状态
                this.enabled = false;
                if (OnTypeWriterFXComplete != null)
                {
                    OnTypeWriterFXComplete();
                }
            }
        }
    }
}
