/*
 * Decides which special packs to offer and passes them to a SpecialPackPanel. StartShowPack first
 * initialises the panel with a callback. It then requests the starter, daily hero, shadow lady and
 * premium hello packs in that order. Each request except premium hello is gated by an availability
 * property that reads ownership from PrefData or pack data from GameData. When hasButton is set,
 * Init (run from Awake) and UpdateAvaiablePacksButton show or hide the shortcut buttons and wire
 * their handlers. Each handler plays a tap sound and requests its pack again. The back key is
 * passed to the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialPackManager : MonoBehaviour
{
    [SerializeField] private SpecialPackPanel specialPackPanel;

    // Temporary UI button
    [SerializeField] private Button dailyHeroPackBtn;
    [SerializeField] private Button shadowLadyPackBtn;
    [SerializeField] private Button starterPackBtn;
    [SerializeField] private Button premiumPackBtn;
    [SerializeField] private bool hasButton = true;
    
    public void StartShowPack(System.Action callback = null)
    {
        specialPackPanel.InitPack(callback);
        ShowStarterPack();
        ShowDailyHeroPack();
        ShowShadowLadyPack();
        // The premium hello pack is requested with no availability check here.
        specialPackPanel.ShowPremiumHelloPack();
    }

    public void UpdateAvaiablePacksButton()
    {
        // Without buttons there is nothing to toggle, so the method exits before touching any
        // button.
        if (!hasButton)
        {
            return;
        }
        // The daily hero button is hidden here in every case. Only the shadow lady button follows
        // its availability.
        dailyHeroPackBtn.gameObject.SetActive(false);
        shadowLadyPackBtn.gameObject.SetActive(IsShadowLadyPackAvailable);

        if (starterPackBtn.gameObject.activeSelf)
        {
            // The listener is removed before it is added, so repeated calls leave exactly one
            // handler.
            starterPackBtn.onClick.RemoveListener(OnClickStarterPackButton);
            starterPackBtn.onClick.AddListener(OnClickStarterPackButton);
        }

        if (dailyHeroPackBtn.gameObject.activeSelf)
        {
            dailyHeroPackBtn.onClick.RemoveListener(OnClickDailyHeroPackBtn);
            dailyHeroPackBtn.onClick.AddListener(OnClickDailyHeroPackBtn);
        }

        if (shadowLadyPackBtn.gameObject.activeSelf)
        {
            shadowLadyPackBtn.onClick.RemoveListener(OnClickShadowLadyPackBtn);
            shadowLadyPackBtn.onClick.AddListener(OnClickShadowLadyPackBtn);
        }
    }

    public void Init()
    {
        // Init stops when buttons are turned off or no premium button is assigned.
        if (!hasButton || premiumPackBtn == null)
        {
            return;
        }
        premiumPackBtn.gameObject.SetActive(IsPremiumPackAvailble);
        if (premiumPackBtn.gameObject.activeSelf)
        {
            premiumPackBtn.onClick.RemoveListener(OnClickPremiumPackButton);
            premiumPackBtn.onClick.AddListener(OnClickPremiumPackButton);
        }
    }

    private void OnEnable()
    {
        Debug.Log("========= Enable special");
    }

    private void OnDisable()
    {
        Debug.Log("========= Disable special");
    }

    private void Awake()
    {
        Debug.Log("========= Awake special");
        Init();
    }

    public void ShowDailyHeroPack()
    {
        if (!IsDailyPackAvailable)
        {
            Debug.Log("[SpecialPack] No available pack today!");
            // The daily button is hidden here only when hasButton is false and the button is
            // assigned.
            if (!hasButton && dailyHeroPackBtn)
            {
                dailyHeroPackBtn.gameObject.SetActive(false);
            }
            return;
        }

        // The method returns quietly when GameData or its SpecialIconData is missing.
        if (SingletonBind<GameData>.Instance == null ||
            SingletonBind<GameData>.Instance.SpecialIconData == null)
        {
            return;
        }

        HeroPackData todayPack = SingletonBind<GameData>.Instance.SpecialPackData.GetDailyPack();

        // A missing pack, key or panel logs which part is absent, and then the method stops.
        if (todayPack == null || todayPack.key == null || specialPackPanel == null)
        {
            if (todayPack == null)
            {
                Debug.LogError("Todaypack null roi ban oi :(");
            }
            else if (todayPack.key == null)
            {
                Debug.LogError("Todaypack key null roi ban oi :(");
            }

            if (specialPackPanel == null)
            {
                Debug.LogError("specialPackPanel null roi ban oi :(");
            }
            return;
        }

        // The pack key selects one of three panel methods. A key that matches none of them shows
        // nothing.
        if (todayPack.key.Equals("com.overdrive.shadowreaperpack") && specialPackPanel)
        {
            specialPackPanel.ShowShadowReaperPack();
        }
        if (todayPack.key.Equals("com.overdrive.lightbringerpack") && specialPackPanel)
        {
            specialPackPanel.ShowLightBringerPack();
        }
        if (todayPack.key.Equals("com.overdrive.samuraipack") && specialPackPanel)
        {
            specialPackPanel.ShowSamuraiPack();
        }
    }

    public void ShowShadowLadyPack()
    {
        if (IsShadowLadyPackAvailable)
        {
            specialPackPanel.ShowShadowLadyPack();
        }
    }

    public void ShowStarterPack()
    {
        if (IsStarterPackAvailable)
        {
            specialPackPanel.ShowStarterPack();
        }
    }

    public void ShowPremiumPack()
    {
        if (IsPremiumPackAvailble)
        {
            specialPackPanel.ShowPremiumPack();
        }
    }

    public bool IsShadowLadyPackAvailable
    {
        get
        {
            // The shadow lady check is passed its product key.
            return SingletonBind<GameData>.Instance.SpecialPackData.IsShadowLadyPackAvailable("com.overdrive.shadowladypack");
        }
    }

    public bool IsDailyPackAvailable
    {
        get
        {
            // A daily pack counts as available whenever GetDailyPack returns any pack.
            return SingletonBind<GameData>.Instance.SpecialPackData.GetDailyPack() != null;
        }
    }

    public bool IsStarterPackAvailable
    {
        get
        {
            // The starter and premium packs are offered until PrefData marks the product as owned.
            return !(PrefData.IsOwnedPack("com.overdrive.startedpack"));
        }
    }

    public bool IsPremiumPackAvailble
    {
        get
        {
            return !(PrefData.IsOwnedPack("PremiumPack"));
        }
    }

    public bool OnBackButtonClick()
    {
        // The return value is whatever the panel's own back handling returns.
        return specialPackPanel.OnBackButtonClick();
    }

    private void OnClickStarterPackButton()
    {
        // Each button handler plays the tap sound first, and then calls the same gated show method
        // used by StartShowPack.
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        ShowStarterPack();
    }


    private void OnClickPremiumPackButton()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        ShowPremiumPack();
    }

    private void OnClickDailyHeroPackBtn()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        ShowDailyHeroPack();
    }

    private void OnClickShadowLadyPackBtn()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        ShowShadowLadyPack();
    }
}
