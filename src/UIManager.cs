/*
 * Base for menu managers. It switches full screens by type and keeps the open single screens in
 * singleScreens, newest last. ChangeMode needs uiScreens filled, as FindComponents does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class UIManager : MonoBehaviour
{
    public UIScreen.UIScreenType defaultScreen = UIScreen.UIScreenType.MenuMainUI;
    public UIScreen[] uiScreens;
    public UIScreen activeUiScreen;
    public List<UISingleScreenBase> singleScreens = new List<UISingleScreenBase>();
    public AudioSource clickSource;

    protected bool escapeCooldown;

    protected virtual void FindComponents()
    {
        uiScreens = GetComponentsInChildren<UIScreen>(true);
    }

    public void ChangeMode(UIScreen.UIScreenType screenType)
    {
        for (int i = 0; i < uiScreens.Length; i++)
        {
            bool active = uiScreens[i].screenType == screenType;
            uiScreens[i].gameObject.SetActive(active);
            if (active)
            {
                // If several screens share the type, the last becomes active. If none matches, all
                // are hidden and activeUiScreen keeps its old value.
                activeUiScreen = uiScreens[i];
            }
        }
    }

    public void GoToDefaultScreen()
    {
        ChangeMode(defaultScreen);
    }

    public void CloseLastSingleScreen()
    {
        // Needs at least one open single screen.
        singleScreens[singleScreens.Count - 1].DeactivateScreen();
    }

    protected IEnumerator EscapeCooldownCor()
    {
        escapeCooldown = true;
        yield return new WaitForSeconds(0.5f);
        // Holds escapeCooldown true for half a second, 30 frames at 1/60 s.
        escapeCooldown = false;
    }

    public abstract void ShowSignInButton(bool show);

    public abstract void ShowLeaderboard();
}
