/*
 * Sets a head icon's frame and portrait. The quality number, cast to PLAYERQUALITYCOLOR, picks one
 * NAtlas frame sprite for Sp_Icon_BG, and the image id is loaded into Sp_Icon by a DataManager
 * coroutine.
 */
using UnityEngine;

public class HeadIconUI : MonoBehaviour {


	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Show(int quality, uint imageId)
    {
        UISprite bg = transform.FindChild("Sp_Icon_BG").GetComponent<UISprite>();
        // Each listed quality maps to its own pro_Win sprite. Any other value, including integers
        // outside the enum, falls to pro_Win20.
        switch ((PLAYERQUALITYCOLOR)quality)
        {
            case PLAYERQUALITYCOLOR.card_Blue:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win17");
                break;
            case PLAYERQUALITYCOLOR.card_Gold:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win19");
                break;
            case PLAYERQUALITYCOLOR.card_Green:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win16");
                break;
            case PLAYERQUALITYCOLOR.card_Grey:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win15");
                break;
            case PLAYERQUALITYCOLOR.card_Purple:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win18");
                break;
            case PLAYERQUALITYCOLOR.card_Red:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win21");
                break;
            case PLAYERQUALITYCOLOR.card_Polar:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win14");
                break;
            default:
                AssetsManager.GetInstance().SetUIAtlas(bg, "NAtlas", "pro_Win20");
                break;
        }

        UISprite icon = transform.FindChild("Sp_Icon").GetComponent<UISprite>();
        // The loading coroutine runs on this component, so it stops if this object is deactivated
        // or destroyed before the image arrives.
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(imageId, icon));
    }

    
}
