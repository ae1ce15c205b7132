using UnityEngine;

/// <summary>
/// Only ever hides the assigned menu object; clicking again when it is already hidden changes
/// nothing.
/// </summary>
public class CloseMenu : MonoBehaviour {
	public GameObject MenuButton;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick()
	{
		MenuButton.SetActive(false);
	}
}
