/*
 * Tests the menu through the scene MenuScene builds, rebuilt for each test by the constructor.
 * Console output is captured in log, and State sums up the menu as one string. Frames runs frames
 * at 1/60 s each with Escape held for all or none, so times become frame counts: the half-second
 * escape cooldown is 30 frames, a one-second wait 60.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The scene, PlayerPrefs and the statics are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    MenuManager menu;
    StringWriter log = new StringWriter();

    public MenuTests()
    {
        // Debug.Log, Android calls and cloud saves all write to the console, so log holds them for
        // assertions.
        Console.SetOut(log);
        // Statics outlive a test, so they are reset here.
        GooglePGSHelper.ShowLeaderboardAfterLogin = GooglePGSHelper.SaveAfterLogin = SettingsManager.enableThirdPersonMode = false;
        Load(3);
    }

    void Load(int frames)
    {
        // Clears objects, coroutines, in-memory PlayerPrefs, the platform and the social user, but
        // not the PlayerPrefs file.
        Engine.Reset();
        menu = MenuScene.Build();
        Frames(frames);
    }

    void Frames(int count, bool escape = false)
    {
        Input.held.Clear();
        if (escape)
        {
            Input.held.Add(KeyCode.Escape);
        }
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    GameObject Find(string path)
    {
        return menu.transform.Find(path).gameObject;
    }

    string State()
    {
        // For example, "MenuUI 1 -1 0" means the main screen, one open single screen, -1 crystals
        // and 0 experience.
        return menu.activeUiScreen.name + " " + menu.singleScreens.Count + " " + CrystalsManager.GetCrystalsCount() + " " + CrystalsManager.GetExperienceCount();
    }

    [Fact]
    public void StartUnlocksKeepingProgressHidesEntriesAndOpensTheMainScreen()
    {
        Load(0);
        PlayerPrefs.SetInt("game_level1", 7);
        Frames(2);
        Assert.Contains("MenuUI子对象的名字是AdaptivePanel", log.ToString());
        // Only the sum is checked: the 7 set before the first frame plus what start-up writes must
        // make 8.
        Assert.Equal(8, PlayerPrefs.GetInt("game_level1") + PlayerPrefs.GetInt("wpUnl30"));
        Assert.False(Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnMultiplayer").activeSelf);
        Assert.True(Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/ShopElem").activeSelf);
        Assert.Equal("开始游戏", Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnSingleplayer/SingleplayerText").GetComponent<Text>().text);
        // Two frames leave no screen chosen. The third opens the main one.
        Assert.Null(menu.activeUiScreen);
        Frames(1);
        Assert.Equal("MenuUI 0 0 0", State());
    }

    [Fact]
    public void VersionFlagShowsItsPanelLocalizedOnceAndIsReset()
    {
        string[] texts = { "", "游戏版本过旧，请更新。", "服务器版本过旧。", "" };
        for (int flag = 0; flag < 4; flag++)
        {
            Load(0);
            PlayerPrefs.SetInt("ClientsVersionsMismatch", flag);
            Frames(3);
            // The -1 default shows the key was written back as 0, not removed.
            Assert.Equal(0, PlayerPrefs.GetInt("ClientsVersionsMismatch", -1));
            // Flags 1 and 2 expect one open panel holding texts[1] or texts[2]. Flags 0 and 3
            // expect none, so the join is empty.
            Assert.Equal(texts[flag], string.Join("", menu.singleScreens.ConvertAll(panel => panel.GetComponentsInChildren<Text>(true)[0].text)));
        }
    }

    [Fact]
    public void CrystalShopOpensLocalizedAndOnlyARiseInCrystalsClosesIt()
    {
        menu.ShowGetCrystalsScreen();
        Assert.Equal("获取水晶", Find("ShopsUI/GetCrystalsUI/GetCrystalsTitle").GetComponent<Text>().text);
        CrystalsManager.ChangeCrystalsCount(-1);
        // A drop to -1 leaves the shop open. The rise to 4 closes it.
        Assert.Equal("MenuUI 1 -1 0", State());
        CrystalsManager.ChangeCrystalsCount(5);
        Assert.Equal("MenuUI 0 4 0", State());
        menu.ShowGetCrystalsScreen();
        menu.HideGetCrystalsScreen();
        Assert.False(menu.getCrystalsPanel.ScreenActivated);
    }

    [Fact]
    public void ExpShopOpensWithTheMaxLevelPrice()
    {
        menu.ShowGetExpScreen();
        Assert.Equal("1000", Find("ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2/PricePanel/PriceText").GetComponent<Text>().text);
        Assert.Equal("MenuUI 1 0 0", State());
    }

    [Fact]
    public void MaxLevelTakes1000CrystalsOnlyFromMoreThan1000()
    {
        CrystalsManager.ChangeCrystalsCount(1000);
        menu.getMaxLevel();
        Assert.True(menu.getCrystalsPanel.ScreenActivated);
        CrystalsManager.ChangeCrystalsCount(1);
        menu.getMaxLevel();
        // 1000 crystals are not enough and open the crystal shop. At 1001, 1000 are taken, leaving
        // 1, and experience becomes GetMaxExpCount's 10000. The rise of 1 also closed the shop, so
        // no single screen is open.
        Assert.Equal("MenuUI 0 1 10000", State());
        // Experience 10000 is not below the maximum, so the max-level offer is hidden.
        Assert.False(Find("ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2").activeSelf);
        Assert.Equal("10000", Object.FindObjectOfType<ArmoryManager>().experienceText.text);
    }

    [Fact]
    public void FreeDiamondAdds20CrystalsWithAToast()
    {
        menu.getFreeDiamond();
        Assert.Equal("MenuUI 0 20 0", State());
        Assert.Contains("String(恭喜获得20水晶！), 0).show()", log.ToString());
    }

    [Fact]
    public void WatchedVideoAdAddsOneCrystal()
    {
        Object.FindObjectOfType<AdManager>().OnVideoAdFinished();
        Assert.Equal("MenuUI 0 1 0", State());
    }

    [Fact]
    public void BackKeyClosesTheNewestSingleScreenThenGoesBackThenExitsOncePerCooldown()
    {
        menu.ChangeMode(UIScreen.UIScreenType.MenuSettingsUI);
        menu.ShowGetExpScreen();
        menu.ShowGetCrystalsScreen();
        Frames(20, true);
        // Escape held for 20 frames, under the 30-frame cooldown, closes only the newest screen,
        // the crystal shop.
        Assert.Equal("SettingsUI 1 0 0", State());
        // Each 40-frame pause outlasts the cooldown, so every single Escape frame does the next
        // step: close the exp shop, go back to the main screen, then exit.
        Frames(40);
        Frames(1, true);
        Assert.Equal("SettingsUI 0 0 0", State());
        Frames(40);
        Frames(1, true);
        Assert.Equal("MenuUI 0 0 0", State());
        Assert.DoesNotContain("ILBridge", log.ToString());
        Frames(40);
        Frames(1, true);
        Assert.Contains("ILBridge.exit(", log.ToString());
    }

    [Fact]
    public void LeaderboardSignedOutWaitsForTheSignIn()
    {
        menu.ShowLeaderboard();
        Assert.Equal("LoginUI 0 0 0", State());
        Social.localUser.Answer(true);
        Assert.False(Find("SettingsUI/btnSignIn").activeSelf);
        menu.ShowLeaderboard();
        // The first line is the leaderboard deferred until sign-in, the second the direct call
        // once signed in.
        Assert.EndsWith("leaderboard shown\nSocial: leaderboard shown\n", log.ToString());
    }

    [Fact]
    public void CloudSaveSignedOutWaitsForTheSignIn()
    {
        CrystalsManager.SetExperienceCount(300, true);
        menu.SaveGameInCloud();
        Assert.Equal("LoginUI 0 0 300", State());
        Assert.DoesNotContain("Cloud save", log.ToString());
        Social.localUser.Answer(true);
        CrystalsManager.ChangeCrystalsCount(8);
        menu.SaveGameInCloud();
        // The 0;300 save is the one deferred until sign-in, in crystals;experience form. The
        // second save sees the 8 new crystals.
        Assert.EndsWith("Cloud save: 0;300\nPGS Sync Call MenuManager\nCloud save: 8;300\n", log.ToString());
        Assert.Equal("MenuUI 0 8 300", State());
    }

    [Fact]
    public void LoginDialogOpensTheLoginScreen()
    {
        menu.ShowGPLoginDialog();
        Assert.Equal("LoginUI 0 0 0", State());
    }

    [Fact]
    public void ShareSendsTheLocalizedMessageOnAndroidOnly()
    {
        menu.Share();
        // Reset sets the platform to LinuxPlayer, so nothing is sent.
        Assert.DoesNotContain("Intent", log.ToString());
        Application.platform = RuntimePlatform.Android;
        menu.Share();
        Assert.Contains("putExtra(EXTRA_TEXT, 快来和我一起玩吧！)", log.ToString());
        Assert.Contains("startActivity(android.content.Intent)", log.ToString());
    }

    [Fact]
    public void ExitQuits()
    {
        bool quit = false;
        Application.quitting += delegate { quit = true; };
        menu.Exit();
        Assert.True(quit);
    }

    [Fact]
    public void MenuCameraLooksForThePlayerOncePerCooldownThenFollowsItsMode()
    {
        Load(0);
        GameObject player = GameObject.Find("Player");
        Transform camera = Object.FindObjectOfType<CameraMenu>().transform;
        player.SetActive(false);
        // The player is inactive for the first frames, so the search finds nothing and waits out
        // its one-second cooldown.
        Frames(2);
        player.SetActive(true);
        Frames(30);
        // 32 frames in, still within 60, the camera has not moved.
        Assert.Equal(0f, camera.position.z);
        Frames(40);
        // Found after the cooldown: player (1, 0, 2) plus menuCamOffset (0, 2, -6) gives (1, 2,
        // -4).
        Assert.Equal(new Vector3(1f, 2f, -4f), camera.position);
        SettingsManager.enableThirdPersonMode = true;
        Frames(300);
        // After 300 frames, third-person mode has brought z to the CameraPoint's -2.
        Assert.Equal(-2f, camera.position.z, 3);
        camera.GetComponent<CameraMenu>().ActivateArmoryCameraMode(true);
        Frames(1);
        Assert.Equal(20f, camera.position.x);
        camera.GetComponent<CameraMenu>().ActivateArmoryCameraMode(false);
        // Leaving armory mode places the camera straight at the player's CameraPoint.
        Assert.Equal(new Vector3(1f, 3f, -2f), camera.position);
    }

    [Fact]
    public void FlashEffectFadesOverOneSecond()
    {
        Image image = new GameObject("Flash").AddComponent<Image>();
        CanvasGroup group = image.gameObject.AddComponent<CanvasGroup>();
        // ShowFlashEffect is a private instance method, so reflection needs NonPublic.
        MethodInfo flash = typeof(MenuManager).GetMethod("ShowFlashEffect", BindingFlags.Instance | BindingFlags.NonPublic);
        menu.StartCoroutine((IEnumerator)flash.Invoke(menu, new object[] { image }));
        Frames(15);
        // 15 frames is 0.25 s, so a linear fade over one second gives 1 - 0.25 = 0.75.
        Assert.Equal(0.75f, group.alpha, 3);
        Frames(60);
        Assert.InRange(group.alpha, 0f, 0.02f);
    }
}
