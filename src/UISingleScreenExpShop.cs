using UnityEngine;

public class UISingleScreenExpShop : UISingleScreenBase
{
    // The max-level offer is shown only while the experience is below the maximum.
    public static void ReinitializePanel()
    {
        UISingleScreenExpShop shop = FindObjectOfType<UISingleScreenExpShop>(true);
        bool belowMax = CrystalsManager.GetExperienceCount() < ExperienceVisualizer.GetMaxExpCount();
        shop.transform.Find("AdaptivePanel/Content/Animation/ExpBonusButton2").gameObject.SetActive(belowMax);
    }
}
