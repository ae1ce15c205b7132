/// <summary>
/// One row of ResourceImageInfo.dat: an image id and where the image is found (path, name).
/// </summary>
public struct resource_image_info
{
	public uint image_id;

	public string path;

	public string iMageName;

	public resource_image_info(uint image_id, string path, string iMageName)
	{
		this.image_id = image_id;
		this.path = path;
		this.iMageName = iMageName;
	}
}
