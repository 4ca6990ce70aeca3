using UnityEngine;
using UnityEngine.UI;

public class ArmoryManager : MonoBehaviour
{
    // Prefixes of the PlayerPrefs unlock keys, followed by the item's index.
    public const string plUnl = "plUnl";
    public const string drUnl = "drUnl";
    public const string wpUnl = "wpUnl";
    public const string mwUnl = "mwUnl";
    public const string mtUnl = "mtUnl";
    public const string peUnl = "peUnl";

    public Text experienceText;

    // Selects the current item again, redrawing the experience shown.
    public void ReselectItem()
    {
        experienceText.text = CrystalsManager.GetExperienceCount().ToString();
    }
}
