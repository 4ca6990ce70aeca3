/*
 * Drives the main menu scene: on Awake it initialises the crystal, cloud-save, localisation and
 * lookup helpers, seeds the starter unlocks in PlayerPrefs, and hides or restyles a set of menu
 * entries by hierarchy path. Start then waits two frames before disconnecting from the network,
 * opening the main menu screen and showing any stored version-mismatch notice. While the component
 * is enabled it listens for finished video ads, which grant one crystal, and for crystal-count
 * changes, which close the get-crystals shop. Escape handling, shop panels, sharing, leaderboard
 * and cloud-save entry points all route screen changes through the inherited ChangeMode and
 * single-screen stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using SmartLocalization;

public class MenuManager : UIManager 
{
    /// <summary>
    /// Shown by ShowVersionProblemsInfo when the stored mismatch code is 1; the next panel is shown
    /// for code 2.
    /// </summary>
    public UISingleScreenBase myClientDepricatedPanel;
    public UISingleScreenBase serverDepricatedPanel;
    public UISingleScreenBase exitDialogPanel;
    public UISingleScreenBase getCrystalsPanel;
    public UISingleScreenBase getExpPanel;
    public UISingleScreenBase updateDialogPanel;

    protected GameObject EventSystem;
    protected int _levelsUnlocked;
    protected int targetUnlocked;
    protected int currentModelPrice;
    protected AdManager adManager;

    public string startState = "menu";
    /// <summary>
    /// Set by every constructor call, so it holds the most recently constructed MenuManager.
    /// </summary>
    private static MenuManager instance;
    public static string MidState
    {
        get
        {
            return "UI";
        }
    }
    public static string EndState
    {
        get
        {
            return "GameEnd";
        }
    }

    public MenuManager() {
        instance = this;
    }
    void Awake()
    {
        // Logs every descendant's name before any other setup, so the log shows the hierarchy as
        // loaded.
        OnShowChild(transform);
        Time.timeScale = 1f;
        Application.targetFrameRate = 60;
        CrystalsManager.Initialise();
        GooglePGSHelper.Initialise();
        LocalisationManager.Initialise();
        ObjectFinder.Initialise();
        FindComponents();
        UnlockStartContent();
        // Toggling the EventSystem off and back on disables and re-enables its components after
        // the managers above have been set up.
        EventSystem.SetActive(false);
        EventSystem.SetActive(true);
        BeardedManStudios.Network.Networking.Disconnect();
        //关闭入口
        transform.Find("MenuUI/AdaptivePanel/ButtonMoreGames").gameObject.SetActive(false);//更多游戏
        transform.Find("MenuUI/AdaptivePanel/UpperButtonsPanel/btnSupport").gameObject.SetActive(false);
        transform.Find("MenuUI/AdaptivePanel/UpperButtonsPanel/btnLeaderboard").gameObject.SetActive(false);//排行榜
        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnMultiplayer").gameObject.SetActive(false);//多人
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(0).gameObject.SetActive(false);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(2).gameObject.SetActive(false);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(3).gameObject.SetActive(false);
        // The content is shrunk to a quarter width and a third height, and the item and price
        // panels below are scaled up threefold so they stay readable inside it.
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content").localScale = new Vector3(0.25f, 0.33f, 1f);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/ShopElem/ShopItemPanel").localScale = new Vector3(3f, 3f, 1f);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/ShopElem/PricePanel").localScale = new Vector3(3f, 3f, 1f);
        transform.Find("LevelSelectUI/AdaptivePanel/LevelSelectPanel/LevelScrollGrid/Content/LevelRow_4/btnComingSoon").gameObject.SetActive(false);
        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower").gameObject.SetActive(false);
        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Upper").localScale = new Vector3(1f, 0.7f, 1f);
        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnArmory/ArmoryText").GetComponent<UnityEngine.UI.Text>().text = "军械库";
        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnSingleplayer/SingleplayerText").GetComponent<UnityEngine.UI.Text>().text = "开始游戏";
    }

    void Start()
    {
        Time.timeScale = 1f;
        // Time.timeScale is reset here as well as in Awake, since StartUI yields frames and
        // depends on time running.
        StartCoroutine(StartUI());
    }
    public void Rate()
    {

    }

    public void ShowMoreGames()
    {
        
    }

    public void ShowAd(string type)
    {
    }

    /// <summary>
    /// Fades the image's CanvasGroup from opaque towards transparent over one second; for example,
    /// after 0.25 s alpha is (1 - 0.25) / 1 = 0.75. The image needs a CanvasGroup component.
    /// </summary>
    protected IEnumerator ShowFlashEffect(Image image)
    {
        CanvasGroup imageGroup = image.GetComponent<CanvasGroup>();
        float showTime = 0f;
        float maxShowTime = 1f;
        while (showTime < maxShowTime)
        {
            imageGroup.alpha = (maxShowTime - showTime) / maxShowTime;
            showTime += Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// Forwards to the first screen of type MenuSettingsUI and stops there; if none exists the call
    /// does nothing.
    /// </summary>
    public override void ShowSignInButton(bool show)
    {
        for (int i = 0; i < uiScreens.Length; i++)
        {
            if (uiScreens[i].screenType == UIScreen.UIScreenType.MenuSettingsUI)
            {
                
                uiScreens[i].GetComponent<UIScreenSettings>().ShowSignInButton(show);
                return;
            }
        }
    }
    /// <summary>
    /// Handler for CrystalsManager.OnChangeCrystalsCount: any positive change closes the
    /// get-crystals shop, and an exception while closing is logged instead of propagating to the
    /// event raiser. Zero or negative changes are ignored.
    /// </summary>
    public void ShowNotification(int changeCount)
    {
        if (changeCount > 0)
        {
            try
            {
                HideGetCrystalsScreen();
            }
            catch
            {
                Debug.Log("Mode change after purchasing failed");
            }
        }
    }

    void ShowUpdateScreen()
    {
    }

    /// <summary>
    /// Moving the exp panel to sibling index 0 draws it beneath its siblings, so the crystals panel
    /// renders on top; ShowGetExpScreen does the reverse.
    /// </summary>
    public void ShowGetCrystalsScreen()
    {
        if (!getCrystalsPanel.ScreenActivated)
        {
            getCrystalsPanel.Localize();
            getCrystalsPanel.ActivateScreen();
        }
        getExpPanel.transform.SetSiblingIndex(0);
    }

    public void HideGetCrystalsScreen()
    {
        if (getCrystalsPanel.ScreenActivated)
        {
            getCrystalsPanel.DeactivateScreen();
        }
    }

    public void ShowGetExpScreen()
    {
        if (!getExpPanel.ScreenActivated)
        {
            getExpPanel.Localize();
            getExpPanel.ActivateScreen();
        }
        getCrystalsPanel.transform.SetSiblingIndex(0);
        // Overwrites the price label after activation, so this text replaces whatever Localize
        // set.
        transform.Find("ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2/PricePanel/PriceText").GetComponent<Text>().text = "1000";
    }
    /// <summary>
    /// Two yielded frames let other components finish their own Start before the menu screen is
    /// opened.
    /// </summary>
    IEnumerator StartUI()
    {       
        yield return null;
        yield return null;
        BeardedManStudios.Network.Networking.Disconnect();
        ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        ShowVersionProblemsInfo();
    }

    /// <summary>
    /// Reads a one-shot code from PlayerPrefs: 0 means nothing to show, 1 and 2 select a panel. Any
    /// other nonzero value shows no panel but is still cleared, so a notice appears at most once
    /// per stored code.
    /// </summary>
    void ShowVersionProblemsInfo()
    {     
        int problemType = PlayerPrefs.GetInt("ClientsVersionsMismatch", 0);

        if (problemType == 0)
        {
            return;
        }
        else if (problemType == 1)
        {
            LocalisationManager.Initialise(myClientDepricatedPanel.gameObject);
            myClientDepricatedPanel.ActivateScreen();
        }               
        else if (problemType == 2)
        {
            LocalisationManager.Initialise(serverDepricatedPanel.gameObject);
            serverDepricatedPanel.ActivateScreen();
        }
        PlayerPrefs.SetInt("ClientsVersionsMismatch", 0);
        PlayerPrefs.Save();         
    }

    public void Exit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Subscribed to AdManager.onVideoAdShowFinished while enabled; each finished ad adds one
    /// crystal.
    /// </summary>
    public void videoAdSuccess()
    {
        CrystalsManager.ChangeCrystalsCount(1);
    }
    public void videoAdFail()
    {
        
    }
    public void videoAdSkipped()
    {
        
    }
    /// <summary>
    /// Sends a plain-text share intent through the current Android activity; on other platforms
    /// nothing happens.
    /// </summary>
    public void Share()
    {
        if (Application.platform == RuntimePlatform.Android)
        {  
            string messageText = LanguageManager.Instance.GetTextValue("ShareMessageText");
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), messageText);
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("startActivity", intentObject);
        }
    }
	
	/// <summary>
	/// When the user is not signed in, the flag is set before switching to the login screen so the
	/// leaderboard can be opened once login completes.
	/// </summary>
	public override void ShowLeaderboard(){
		if(UnityEngine.Social.Active.localUser.authenticated){
			UnityEngine.Social.ShowLeaderboardUI();
		}else{
			GooglePGSHelper.ShowLeaderboardAfterLogin = true;
			ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
		}
	}

    /// <summary>
    /// Same pattern as ShowLeaderboard: sync now if signed in, otherwise remember the request and
    /// go to login.
    /// </summary>
    public void SaveGameInCloud(){
        if(UnityEngine.Social.localUser.authenticated){

			Debug.Log("PGS Sync Call MenuManager");
            GooglePGSHelper.CloudSynchronise(false);
            ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        }else{
			GooglePGSHelper.SaveAfterLogin = true;
            ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
        }
    }

    public void ShowGPLoginDialog(){
        ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
    }

    /// <summary>
    /// Each key is set to 1 only when it reads 0, so existing progress is kept; "game_level" + 1
    /// becomes the key "game_level1". The wpUnl + 20 and + 30 reads use the default of 0 when the
    /// key is missing.
    /// </summary>
    void UnlockStartContent()//init the first level and armory item
    {
        if (PlayerPrefs.GetInt("game_level" + 1, 0) == 0)
        {
            PlayerPrefs.SetInt("game_level" + 1, 1);
        }
        if(PlayerPrefs.GetInt("game_level" + 0,0) == 0)
        {
            PlayerPrefs.SetInt("game_level" + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.plUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.plUnl + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.drUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.drUnl + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.wpUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.wpUnl + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.wpUnl + 20) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.wpUnl + 20, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.wpUnl + 30) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.wpUnl + 30, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.mwUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.mwUnl + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.mtUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.mtUnl + 0, 1);
        }
        if (PlayerPrefs.GetInt(ArmoryManager.peUnl + 0, 0) == 0)
        {
            PlayerPrefs.SetInt(ArmoryManager.peUnl + 0, 1);
        }
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
	/// disabled menu.
	/// </summary>
	private void OnEnable()
	{
		eventsSubscribe();
		BeardedManStudios.Network.Networking.Disconnect();
	}

	private void OnDisable()
	{
		eventsUnSubscribe();
		// Also stops StartUI and any escape cooldown coroutine still running.
		StopAllCoroutines();
	}

	private void eventsSubscribe()
	{
        AdManager.onVideoAdShowFinished  += videoAdSuccess;
        CrystalsManager.OnChangeCrystalsCount += ShowNotification;
	}

	private void eventsUnSubscribe()
	{
        AdManager.onVideoAdShowFinished -= videoAdSuccess;
		CrystalsManager.OnChangeCrystalsCount -= ShowNotification;
	}

    void Update()
    {
        // Input.GetKey is true on every frame the key is held, so escapeCooldown and the coroutine
        // started below gate repeated handling.
        if (Input.GetKey(KeyCode.Escape) && !escapeCooldown)
        {
            if (singleScreens.Count > 0)
            {
                CloseLastSingleScreen();
            }
            else if(activeUiScreen.screenType == defaultScreen)
            {
            AndroidJavaClass ilBridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
            AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            ilBridge.CallStatic("exit",currentActivity);
            }
            else
            {
                GoToDefaultScreen();
            }
            StartCoroutine(EscapeCooldownCor());
        }
    }
	void OnApplicationQuit()
	{
		
	}
	public void OnApplicationPause(bool paused) 
    {

    }
	/// <summary>
	/// Called from Awake after the managers are initialised; the EventSystem found here is toggled
	/// right after.
	/// </summary>
	protected override void FindComponents()
	{
		base.FindComponents ();
		EventSystem = GameObject.Find("EventSystem");
		adManager = FindObjectOfType<AdManager>();
        clickSource = GetComponent<AudioSource> ();
	}
    /// <summary>
    /// Recurses depth first, so each child is logged before its own children and before its next
    /// sibling.
    /// </summary>
    public void OnShowChild(Transform parent)
    {
        for (int i = 0; i < parent.childCount;i++ )
        {
            Debug.Log("父对象的名字是" + parent.name + "子对象的名字是" + parent.GetChild(i).name);
            OnShowChild(parent.GetChild(i));
        }
    }
	/// <summary>
	/// Returns the instance recorded by the constructor, constructing a new MenuManager only if
	/// none has been recorded.
	/// </summary>
	public static MenuManager getInstance(){
		if(instance == null){ 
			instance = new MenuManager();
		}
		return instance;
	}

    /// <summary>
    /// Shows a toast and then adds 20 crystals, which can in turn close the get-crystals shop
    /// through ShowNotification.
    /// </summary>
    public void getFreeDiamond()
    {
        Debug.Log("获取免费水晶");
        toastText("恭喜获得20水晶！");
        CrystalsManager.ChangeCrystalsCount(20);
    }

    public void getMaxLevel() {
        Debug.Log("获取最大等级");
        // The check is strict: with exactly 1000 crystals the shop is shown instead. With 1500,
        // 1000 are spent, experience is set to the maximum, the armory selection is refreshed if
        // an ArmoryManager is found, and the exp shop is reinitialised.
        if (CrystalsManager.GetCrystalsCount() > 1000)
        {
            CrystalsManager.ChangeCrystalsCount(-1000);
            CrystalsManager.SetExperienceCount(ExperienceVisualizer.GetMaxExpCount(), true);           
            ArmoryManager armoryManager = ObjectFinder.GetArmorymanager();

            if (armoryManager != null)
            {
                armoryManager.ReselectItem();
            }
            UISingleScreenExpShop.ReinitializePanel();
        }
        else
        {            
            ShowGetCrystalsScreen();           
        }
    }
    /// <summary>
    /// Android toasts must be created on the UI thread, so the message is built and shown inside
    /// runOnUiThread; str is converted with ToString before it is passed to Java.
    /// </summary>
    void toastText(object str)
    {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
               
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext"); 
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
       { 
           AndroidJavaObject message = new AndroidJavaObject("java.lang.String", str.ToString());
           Toast.CallStatic<AndroidJavaObject>("makeText", context, message, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
       }));

    }
}
