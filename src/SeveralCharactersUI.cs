/*
 * Shows the login data's character list as rows named Character_0, Character_1 and so on, and
 * turns a click on a row into a picked character guid. Both methods work on the same
 * LoginDataManager instance: Show clears the pick and fills the rows, and ButtonClick reads the
 * index back from the clicked button's name to store that row's guid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 多角色选择界面 (Login_UI page "LoginUI_SeveralCharacters"): lists the account's characters
/// of LoginDataManager.charactersList, one row "Character_<i>" each (labels Lb_Name, Lb_Level,
/// Lb_VipLevel), and a click on a row picks that character: its guid goes to
/// LoginDataManager.roleGuidSelectedInSeveralCharactersUI, on which LoginSceneUI logs it in.
/// </summary>
public class SeveralCharactersUI : UIRootControl
{
    private const string ROW_NAME = "Character_";

    public void Show()
    {
        gameObject.SetActive(true);
        LoginDataManager loginData = LoginDataManager.getInstance();
        // Cleared on every Show so that a guid picked on an earlier visit is not read as a new
        // choice; it stays 0 until a row is clicked.
        loginData.roleGuidSelectedInSeveralCharactersUI = 0;

        List<CharacterLoginStruct> characters = loginData.charactersList;
        if (characters == null)
        {
            return;
        }
        for (int i = 0; i < characters.Count; i++)
        {
            // Only rows that exist in the prefab are filled, so with 5 characters and rows
            // Character_0 to Character_3 the fifth character has no row.
            Transform row = transform.Find(ROW_NAME + i);
            if (row == null)
            {
                continue;
            }
            row.gameObject.SetActive(true);
            row.Find("Lb_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().RemoveZero(characters[i].name);
            row.Find("Lb_Level").GetComponent<UILabel>().text = characters[i].level.ToString();
            row.Find("Lb_VipLevel").GetComponent<UILabel>().text = characters[i].vipLevel.ToString();
            UIButtonControl button = row.GetComponent<UIButtonControl>();
            if (button != null)
            {
                button.uiRootControl = this;
            }
        }
    }

    public override void ButtonClick(string btnName)
    {
        if (!btnName.StartsWith(ROW_NAME))
        {
            return;
        }
        int index;
        List<CharacterLoginStruct> characters = LoginDataManager.getInstance().charactersList;
        // Example: "Character_2" gives index 2, which is used only while the list holds at least 3
        // entries; "Character_x" fails TryParse and is ignored.
        if (characters != null && int.TryParse(btnName.Substring(ROW_NAME.Length), out index)
            && index >= 0 && index < characters.Count)
        {
            LoginDataManager.getInstance().roleGuidSelectedInSeveralCharactersUI = characters[index].characterGuid;
        }
    }

    /// <summary>
    /// The clicked object is not needed, because the button name alone carries the row index.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        ButtonClick(btnName);
    }
}
