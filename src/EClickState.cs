/// <summary>
/// Whether the clickable zone of the current guide step has been clicked.
/// </summary>
public enum EClickState
{
	Reset = 0,
	HasClick = 1
}
