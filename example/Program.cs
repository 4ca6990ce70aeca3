/*
 * Builds the menu scene once, then runs it from typed lines. Each line is split into words for
 * Run, and a status line follows it with the active screen, the open single screens, crystals,
 * experience and the menu camera's position. Run does one of four things: answers the pending
 * sign-in, reports a finished video ad, advances frames with or without Escape held, or reaches a
 * static field or method, or a method of the scene's component of a named type, by reflection.
 * MenuScene.Build creates the objects by name path and returns the MenuManager before any frame
 * has run.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start (README.md): Unity's part in loading and running the menu scene, driven by typed commands.
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // Application.Quit raises quitting. The loop then stops reading once the status of the
        // command that quit is printed.
        Application.quitting += delegate { quit = true; };
        MenuManager menu = MenuScene.Build();
        // The first pass runs one frame before any input, so components get Awake, OnEnable and
        // Start first. The loop also ends when ReadLine gives null at the end of input.
        for (string line = "frames 1"; line != null; line = quit ? null : Console.ReadLine())
        {
            // Runs of spaces give no empty words. A blank line gives none at all, and Run then
            // only releases the keys.
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            string singleScreens = "";
            menu.singleScreens.ForEach(screen => singleScreens += " " + screen.name);
            Console.WriteLine("[screen: " + (menu.activeUiScreen == null ? "none" : menu.activeUiScreen.name) + " | single:" + singleScreens
                + " | crystals: " + CrystalsManager.GetCrystalsCount() + " | experience: " + CrystalsManager.GetExperienceCount()
                + " | camera: " + Object.FindObjectOfType<CameraMenu>().transform.position + "]");
        }
    }

    static void Run(string[] words)
    {
        // A key is held only for the command that set it: "escape 3" holds Escape for its three
        // frames, and the next command releases it.
        Input.held.Clear();
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "signin")
        {
            Social.localUser.Answer(words[1] == "yes");
        }
        else if (words[0] == "ad")
        {
            Object.FindObjectOfType<AdManager>().OnVideoAdFinished();
        }
        else if (words[0] == "frames" || words[0] == "escape")
        {
            if (words[0] == "escape")
            {
                Input.held.Add(KeyCode.Escape);
            }
            // The count defaults to 1. A count of 0 or less runs no frame.
            for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
            {
                Engine.Frame();
            }
        }
        else
        {
            // Type.Member args: a method of the scene's component of that type (a click), a static method or field.
            Type type = typeof(MenuManager).Assembly.GetType(words[0].Remove(words[0].LastIndexOf('.')));
            string name = words[0].Substring(words[0].LastIndexOf('.') + 1);
            // A field of that name wins over a method. It is set as static from the next word,
            // with enums parsed by member name.
            FieldInfo field = type.GetField(name);
            if (field != null)
            {
                field.SetValue(null, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, words[1]) : Convert.ChangeType(words[1], field.FieldType));
                return;
            }
            MethodInfo method = type.GetMethod(name);
            object[] args = new object[method.GetParameters().Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Words after the member fill the parameters in order, each converted to its type,
                // so the example above passes the int 5.
                args[i] = Convert.ChangeType(words[i + 1], method.GetParameters()[i].ParameterType);
            }
            // A static method runs with no target. Otherwise FindObjectOfType, built for the
            // runtime type, picks the first such component on an active object, as a click would.
            method.Invoke(method.IsStatic ? null : typeof(Object).GetMethod("FindObjectOfType").MakeGenericMethod(type).Invoke(null, new object[] { false }), args);
        }
    }
}

// Unity's part in loading the menu scene: the objects the scripts find by path and the fields the scene sets.
public static class MenuScene
{
    public static MenuManager Build()
    {
        // The screens and panels hang under this root, so the scripts' path lookups from the
        // MenuManager's transform start here.
        GameObject root = new GameObject("MenuManager");
        Transform menu = root.transform;
        root.AddComponent<AudioSource>();
        new GameObject("EventSystem");
        new GameObject("AdManager").AddComponent<AdManager>();
        Make(menu, "MenuUI").AddComponent<UIScreen>().screenType = UIScreen.UIScreenType.MenuMainUI;
        Make(menu, "LoginUI").AddComponent<UIScreen>().screenType = UIScreen.UIScreenType.MenuLoginUI;
        UIScreenSettings settingsScreen = Make(menu, "SettingsUI").AddComponent<UIScreenSettings>();
        settingsScreen.screenType = UIScreen.UIScreenType.MenuSettingsUI;
        settingsScreen.signInButton = Make(menu, "SettingsUI/btnSignIn");
        // The crystal shop's offer at child index 1 is the ShopElem that the menu keeps.
        string offers = "ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/";
        string buttons = "MenuUI/AdaptivePanel/";
        string settings = "SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/";
        // Make reuses existing segments, so both ShopElem paths share one object. Creation order
        // sets sibling order: ShopElem0 is child 0, ShopElem child 1, ShopElem2 child 2.
        foreach (string path in new string[] { offers + "ShopElem0", offers + "ShopElem/ShopItemPanel", offers + "ShopElem/PricePanel",
            offers + "ShopElem2", offers + "ShopElem3", buttons + "ButtonMoreGames", buttons + "UpperButtonsPanel/btnSupport",
            buttons + "UpperButtonsPanel/btnLeaderboard", buttons + "LowerButtonsPanel/btnMultiplayer", settings + "Lower", settings + "Upper",
            "LevelSelectUI/AdaptivePanel/LevelSelectPanel/LevelScrollGrid/Content/LevelRow_4/btnComingSoon" })
        {
            Make(menu, path);
        }
        foreach (string path in new string[] { buttons + "LowerButtonsPanel/btnArmory/ArmoryText", buttons + "LowerButtonsPanel/btnSingleplayer/SingleplayerText",
            "ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2/PricePanel/PriceText" })
        {
            Make(menu, path).AddComponent<Text>();
        }

        // Added last, and every field is set before any frame runs, since Awake is only sent by
        // Engine.Frame.
        MenuManager manager = root.AddComponent<MenuManager>();
        manager.getCrystalsPanel = Panel<UISingleScreenBase>(menu, "ShopsUI/GetCrystalsUI", "GetCrystalsTitle");
        manager.getExpPanel = Panel<UISingleScreenExpShop>(menu, "ShopsUI/GetExpUi", "GetExpTitle");
        manager.myClientDepricatedPanel = Panel<UISingleScreenBase>(menu, "ClientDepricatedUI", "ClientDepricatedText");
        manager.serverDepricatedPanel = Panel<UISingleScreenBase>(menu, "ServerDepricatedUI", "ServerDepricatedText");

        GameObject armory = new GameObject("Armory");
        armory.AddComponent<ArmoryManager>().experienceText = Make(armory.transform, "ExpText").AddComponent<Text>();
        CameraMenu cameraMenu = new GameObject("MenuCamera").AddComponent<CameraMenu>();
        cameraMenu.armoryCameraPosition = Make(armory.transform, "CameraPoint").transform;
        cameraMenu.armoryCameraPosition.position = new Vector3(20f, 2f, 5f);
        cameraMenu.menuCamOffset = new Vector3(0f, 2f, -6f);
        cameraMenu.menuCamRotationAngles = new Vector3(10f, 0f, 0f);

        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(1f, 0f, 2f);
        // The player's CameraPoint child, found by name in CameraFollow.FindPlayer.
        Make(player.transform, "CameraPoint").transform.position = new Vector3(1f, 3f, -2f);
        return manager;
    }

    /// <summary>
    /// Walks the slash-separated path from parent, reusing a child of each name and creating the
    /// missing ones, and returns the last object. For example, "SettingsUI/btnSignIn" creates only
    /// btnSignIn once SettingsUI exists.
    /// </summary>
    static GameObject Make(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.parent = parent;
            }
            parent = child;
        }
        return parent.gameObject;
    }

    /// <summary>
    /// Each panel starts inactive and gets a Text child named by its key, the name that
    /// LocalisationManager.Initialise(GameObject) looks up.
    /// </summary>
    static T Panel<T>(Transform menu, string path, string textKey) where T : UISingleScreenBase, new()
    {
        GameObject panel = Make(menu, path);
        panel.SetActive(false);
        Make(panel.transform, textKey).AddComponent<Text>();
        return panel.AddComponent<T>();
    }
}
