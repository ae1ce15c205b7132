/*
 * Switches a card's background sprite depth as the card turns about Y, so the backface draws at
 * one depth while facing away and at another otherwise.
 */
using UnityEngine;

public class PVPCardBackface : MonoBehaviour
{
	public int forewardFaceDepth;

	public int backfaceDepth;

	private float lastAngle;

	private UISprite backfaceSprite;

	public bool canChangeDepth = true;

	public string relativePath;

	private void Start()
	{
		backfaceSprite = transform.FindChild(relativePath + "Card_Bg").GetComponent<UISprite>();
	}

	private void Update()
	{
		if (lastAngle != transform.eulerAngles.y && canChangeDepth)
		{
			// Yaw from 90 to 270 means the card faces away; lastAngle is updated only in this
			// branch.
			if (transform.eulerAngles.y >= 90f && transform.eulerAngles.y <= 270f)
			{
				lastAngle = transform.eulerAngles.y;
				backfaceSprite.depth = backfaceDepth;
			}
			else
			{
				backfaceSprite.depth = forewardFaceDepth;
			}
		}
	}
}
