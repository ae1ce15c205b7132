/// <summary>
/// One checkpoint talk line: who speaks, on which side (talk_type), and the text.
/// </summary>
public struct Talk_checkpoint
{
	public uint talk_player_id;

	public uint talk_type;

	public string talk_content;
}
