/*
 * A settings page shown in place of another page. OpenSetting hides the page that asked for it and
 * shows this one. Closing goes through a BlackLoading transition: the first close shuts the
 * credits panel if it is open, and a later close hides and destroys this page and reactivates the
 * requesting page. The sliders write straight into SoundController volumes. The top menu is hidden
 * while this page is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPage : PageBase
{
    static string currentKey = "None";
    static long currentValue = 0;
    static string currentType = "";
    public Button btnSwitchAccount;
    public GameObject BackupOptions;
    public GameObject Credit;

    [SerializeField]
    PageBase _requestPage;
    [SerializeField]
    GameObject _buttonRestore;
    [SerializeField]
    Slider musicSlider;
    [SerializeField]
    Slider soundSlider;
    void Start()
    {
        musicSlider.onValueChanged.AddListener(OnMusicSliderValueChange);
        soundSlider.onValueChanged.AddListener(OnSoundSliderValueChange);
        btnSwitchAccount.onClick.AddListener(OnBtnSwitchAccountClick);
    }

    void OnEnable()
    {
        // Listeners from Start are already attached here, so syncing the sliders writes the
        // current volumes straight back.
        musicSlider.value = SoundController.BackgroundSoundVolume;
        soundSlider.value = SoundController.SoundVolume;
        TopMenu.Instance.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        TopMenu.Instance.gameObject.SetActive(true);
    }

    public void OpenSetting(PageBase requestPage)
    {
        _requestPage = requestPage;
        _requestPage.gameObject.SetActive(false);
        Show();
    }

    public void ButtonCreditClick()
    {
        Debug.Log("Button credit clicked");
        BlackLoading.Instance.Loading(() =>
        {
            Credit.SetActive(true);
        });

    }

    public void OnButtonCloseClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            // Closing takes two steps when credits are open: the first close only shuts the
            // credits.
            if (Credit.activeInHierarchy)
            {
                Credit.SetActive(false);
            }
            else
            {
                Hide();
                // _requestPage must have been set, by OpenSetting or in the inspector, before the
                // page is closed.
                _requestPage.gameObject.SetActive(true);
                Destroy(gameObject);
            }
        });
    }

    public override void OnBackButtonClick()
    {
        OnButtonCloseClick();
    }

    public void ButtonSaveClick()
    {
        CloudData.Instance.SaveUserGameData();
    }

    public void ButtonRestoreClick()
    {
        CloudData.Instance.LoadUserGameData();
    }

    public void ButtonGiftCodeClick()
    {
        PageManager.Instance.GiftCodePage.GetComponent<GiftCodePage>().Show();
    }

    public void ButtonLeaderboardClick()
    {
        
    }

    public void ButtonAchivementClick()
    {
        
    }

    public void OnOffBloom()
    {
        // Flips the bloom effect on the main camera on each click.
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = !Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled;
    }

    public void ButtonPolicy()
    {
        Application.OpenURL("https://policy.example/privacy");
    }

    public void ButtonDiscord()
    {
        Application.OpenURL("https://discord.gg/example");
    }

    public void OnMusicSliderValueChange(float value)
    {
        SoundController.BackgroundSoundVolume = value;
    }

    public void OnSoundSliderValueChange(float value)
    {
        SoundController.SoundVolume = value;
    }

    void OnBtnSwitchAccountClick()
    {
        // Clears the login flag and five saved PlayerPrefs keys before the switch-account UI
        // opens.
        DataBanHao.Instance.IsLogining = false;
        PlayerPrefs.DeleteKey("CheckWhichDayKeyQuest");
        PlayerPrefs.DeleteKey("DailyQuestRefreshCountKey");
        PlayerPrefs.DeleteKey("CheckWhichDayKeyGiftKey");
        PlayerPrefs.DeleteKey("TodayBuyGiftCountKey");
        PlayerPrefs.DeleteKey("IsLoginingKey");
        // Opens the child named SwitchAccount under the object tagged SwitchAccount; it throws if
        // either is missing.
        GameObject.FindGameObjectWithTag("SwitchAccount").transform.Find("SwitchAccount").gameObject.SetActive(true);
        SwitchAccountBack();
        // Calls a static Java method through the Android bridge, so this only works on Android
        // builds.
        new AndroidJavaClass("com.example.unitycontact.UnityContact").CallStatic("GetAnti");
    }

    /// <summary>
    /// Same close logic as OnButtonCloseClick, but with no tap sound and no loading transition.
    /// </summary>
    void SwitchAccountBack()
    {
        if (Credit.activeInHierarchy)
        {
            Credit.SetActive(false);
        }
        else
        {
            Hide();
            _requestPage.gameObject.SetActive(true);
            Destroy(gameObject);
        }
    }
}
