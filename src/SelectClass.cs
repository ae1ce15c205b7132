/*
 * Resets a set of child slots for reuse. Init disables each slot's Animator, clears the atlas of
 * five named sprites and empties its name label, then hides the parent's Btn_Continue, Btn_Quit
 * and Card objects.
 */
using System;
using UnityEngine;

public class SelectClass : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}


    public void Init()
    {
        // The last child is excluded. With 5 children, indices 0 to 3 are reset and index 4 is
        // left as it is.
        int childCount = this.transform.childCount - 1;
        for (int i = 0 ; i < childCount; ++i)
        {
            transform.GetChild(i).GetComponent<Animator>().enabled = false;
            transform.GetChild(i).FindChild("HoldCardFlag").GetComponent<UISprite>().atlas = null;
            transform.GetChild(i).FindChild("MatchPos").GetComponent<UISprite>().atlas = null;
            transform.GetChild(i).FindChild("num0").GetComponent<UISprite>().atlas = null;
            transform.GetChild(i).FindChild("num1").GetComponent<UISprite>().atlas = null;
            transform.GetChild(i).FindChild("Photo").GetComponent<UISprite>().atlas = null;
            transform.GetChild(i).FindChild("PlayerName").GetComponent<UILabel>().text = String.Empty;
        
        }
        

        this.transform.parent.Find("Btn_Continue").gameObject.SetActive(false);
        this.transform.parent.Find("Btn_Quit").gameObject.SetActive(false);
        this.transform.parent.Find("Card").gameObject.SetActive(false);
    }
}
