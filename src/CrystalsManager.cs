/*
 * Keeps crystals and experience in static fields, loaded from PlayerPrefs by Initialise. A crystal
 * change is saved at once and announced with its delta. Experience is saved only when save is
 * true.
 */
using UnityEngine;
using System;

public static class CrystalsManager
{
    public static event Action<int> OnChangeCrystalsCount;

    static int crystalsCount;
    static int experienceCount;

    public static void Initialise()
    {
        crystalsCount = PlayerPrefs.GetInt("Crystals", 0);
        experienceCount = PlayerPrefs.GetInt("Experience", 0);
    }

    public static int GetCrystalsCount()
    {
        return crystalsCount;
    }

    public static void ChangeCrystalsCount(int change)
    {
        crystalsCount += change;
        PlayerPrefs.SetInt("Crystals", crystalsCount);
        PlayerPrefs.Save();
        if (OnChangeCrystalsCount != null)
        {
            // Listeners get the delta, not the total: going from -1 by 5 sends 5.
            OnChangeCrystalsCount(change);
        }
    }

    public static int GetExperienceCount()
    {
        return experienceCount;
    }

    public static void SetExperienceCount(int count, bool save)
    {
        experienceCount = count;
        if (save)
        {
            PlayerPrefs.SetInt("Experience", experienceCount);
            PlayerPrefs.Save();
        }
    }
}
