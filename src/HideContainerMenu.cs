/*
 * Hides the assigned menu object when clicked, if it is active.
 */
using UnityEngine;

public class HideContainerMenu : MonoBehaviour {
    public GameObject ContainerMenu;
    void OnClick()
    {
        if(ContainerMenu != null && ContainerMenu.activeSelf)
            ContainerMenu.SetActive(false);
    }
}
