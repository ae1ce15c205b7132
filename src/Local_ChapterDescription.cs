/// <summary>
/// Holds one chapter's id, number and name strings, request_tema_lv, three reward strings and an
/// image id.
/// </summary>
public struct Local_ChapterDescription
{
	public short chapter_id;
	
	public string chapter_num;
	
	public string chapter_name;
	
	public short request_tema_lv;
	
	public string reward_1;
	
	public string reward_2;
	
	public string reward_3;
	
	public uint chapter_img_id;
}
