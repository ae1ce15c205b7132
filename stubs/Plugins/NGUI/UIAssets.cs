// Stand-in for NGUI's art holders (UIAtlas with its UISpriteData, UIFont). The sprites and glyphs
// are art the repo does not hold: an atlas answers each sprite name it is asked for with a blank
// sprite entry of that name, kept from then on.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public int width = 0;
	public int height = 0;
}

public class UIAtlas : MonoBehaviour
{
	readonly Dictionary<string, UISpriteData> mSprites = new Dictionary<string, UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		name = name ?? string.Empty;
		if (!mSprites.TryGetValue(name, out UISpriteData sd)) mSprites[name] = sd = new UISpriteData();
		return sd;
	}
}

public class UIFont : MonoBehaviour
{
}
