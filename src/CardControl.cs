using UnityEngine;

/// <summary>
/// 关卡界面翻牌控制。CheckPointUI 只声明了这个字段，没有调用它的任何成员。
/// </summary>
public class CardControl : MonoBehaviour
{
}
