using UnityEngine;

/// <summary>
/// Toggles the assigned menu object on each click, so a second click hides what the first one
/// showed.
/// </summary>
public class ClickMenuButton : MonoBehaviour {
	public GameObject MenuButton;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick()
    {
		if(!MenuButton.activeSelf)
        {
			MenuButton.SetActive(true);
		}
		else{
			MenuButton.SetActive(false);
		}
	}
}
