using UnityEngine;

/// <summary>
/// Turns the name label toward the main camera every frame.
/// </summary>
public class PlayerNameLabel : MonoBehaviour {
	
	public Transform _UiCamera; 
	
	// Use this for initialization
	void Start () {
		_UiCamera = GameObject.Find("Main Camera").transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Faces the camera found in Start; a scene without "Main Camera" throws there.
		transform.LookAt(_UiCamera);
	}
}
