using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public static class LocalisationManager
{
    // Chinese, as the menu's fixed labels are.
    public static void Initialise()
    {
        LanguageManager.Instance.ChangeLanguage("zh-CHS");
    }

    // Each Text under the object whose name is a key gets that key's text.
    public static void Initialise(GameObject root)
    {
        Text[] texts = root.transform.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            string value = LanguageManager.Instance.GetTextValue(texts[i].name);
            if (value != null)
            {
                texts[i].text = value;
            }
        }
    }
}
