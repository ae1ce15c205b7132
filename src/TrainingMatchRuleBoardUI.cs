using UnityEngine;

/// <summary>
/// Show and Hide are empty, so calling them changes nothing yet.
/// </summary>
public class TrainingMatchRuleBoardUI : UIRootControl
{


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(object param = null)
    {
    }

    public void Hide()
    {
    }
}
