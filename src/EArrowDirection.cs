/// <summary>
/// Corner from which the guide arrow points at its target, read from the arrow_direction column of
/// the guide table. The client does not fix the numbers; they follow the order of GuideController.
/// </summary>
public enum EArrowDirection
{
	LeftTop = 1,
	RightTop = 2,
	LeftBottom = 3,
	RightBottom = 4
}
