/*
 * On click, opens the player change list for the player at the currently chosen position, passing
 * a callback that hides TeamInfoUI once that list has opened.
 */
using UnityEngine;

public class ShowPlayerChangeList : MonoBehaviour
{
    GameObject PlayerChangeListUI;
    private ulong m_CurentPlayerID = 0;

    private void Awake()
    {
    }

    private void OnClick()
    {
        m_CurentPlayerID = RoleManager.getInstance().GetPlayerInfoByPos(RoleManager.getInstance().GetCurrentChoosePos()).PlayerID;
        CallbackShowUI psd = new CallbackShowUI(CallbackShowPlayerChangeListUI);
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerChangeListUI", m_CurentPlayerID, psd);
    }

    private delegate void CallbackShowUI(Transform obj);

    private void CallbackShowPlayerChangeListUI(Transform obj)
    {
        // TeamInfoUI is found by its clone name directly under this object's NGUI root.
        Transform teamInfoUI = NGUITools.GetRoot(this.gameObject).transform.FindChild("TeamInfoUI(Clone)");
        teamInfoUI.GetComponent<TeamInfoUI>().Hide();

    }

}
