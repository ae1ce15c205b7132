/*
 * Lazily created singleton holding the scene name that the loading screen opens next; it starts as
 * "Login" until SetLoadName replaces it.
 */
using UnityEngine;

public class LoadingSenceName
{

    private static LoadingSenceName m_instance = null;

    public static LoadingSenceName GetInstance() {
        if (m_instance == null) {
            m_instance = new LoadingSenceName();
        }
        return m_instance;
    }

    private string LoadName;

    public LoadingSenceName() {
        LoadName = "Login";
    }

    public void SetLoadName(string str) {
        LoadName = str;
    }

    public string GetLoadName() {
        return LoadName;
    }

}
