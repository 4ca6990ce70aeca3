using UnityEngine;
using System.Text;
using GooglePlayGames.BasicApi.SavedGame;

// What is asked for while signed out is flagged and done after the sign-in.
public static class GooglePGSHelper
{
    public static bool ShowLeaderboardAfterLogin;
    public static bool SaveAfterLogin;

    public static void Initialise()
    {
        Social.localUser.Authenticate(OnAuthenticated);
    }

    static void OnAuthenticated(bool success)
    {
        UIManager uiManager = Object.FindObjectOfType<UIManager>();
        uiManager.ShowSignInButton(!success);
        if (success && ShowLeaderboardAfterLogin)
        {
            ShowLeaderboardAfterLogin = false;
            uiManager.ShowLeaderboard();
        }
        if (success && SaveAfterLogin)
        {
            SaveAfterLogin = false;
            CloudSynchronise(false);
        }
    }

    // The menu only writes the progress; it never asks to load it.
    public static void CloudSynchronise(bool load)
    {
        string progress = CrystalsManager.GetCrystalsCount() + ";" + CrystalsManager.GetExperienceCount();
        SavedGameClient.CommitUpdate(Encoding.UTF8.GetBytes(progress));
    }
}
