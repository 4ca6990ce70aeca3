using UnityEngine;

// A dialog or shop; the open ones are in the UIManager's singleScreens, newest last.
public class UISingleScreenBase : MonoBehaviour
{
    public bool ScreenActivated
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void Localize()
    {
        LocalisationManager.Initialise(gameObject);
    }

    public void ActivateScreen()
    {
        gameObject.SetActive(true);
        FindObjectOfType<UIManager>().singleScreens.Add(this);
    }

    public void DeactivateScreen()
    {
        gameObject.SetActive(false);
        FindObjectOfType<UIManager>().singleScreens.Remove(this);
    }
}
