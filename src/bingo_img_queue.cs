/// <summary>
/// One row of bingoimgqueue.dat: a bingo board's image order (ids separated by ','). Init()
/// clears it before a row is read in.
/// </summary>
public struct bingo_img_queue
{
	public uint index;

	public string img_queue;

	public void Init()
	{
		index = 0;
		img_queue = string.Empty;
	}
}
