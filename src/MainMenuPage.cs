/*
 * The title page. Both start buttons play a tap sound and run the black loading screen. The
 * loading then hides this page and opens the zone page, or the first intro while the tutorial is
 * unfinished. Showing this page hides the shared menu background, and hiding it shows the
 * background again, so the two never appear together. Each enable picks the background from the
 * last chapter played.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPage : PageBase
{
    public List<AccelerationLayer> Layers;
    public Vector3 _oldMousePosition = Vector3.zero;
    [SerializeField]
    private RectTransform _txtTabToStart;
    [SerializeField]
    private RectTransform _tabToStartButton;
    [SerializeField] private Image backgroundImg;
    [SerializeField] private Sprite[] backgrounds;
    [SerializeField] private Button btnPlayGame;
    [SerializeField] private Button tapToPlay;
    [SerializeField] private ExitPage exitPage;
    [SerializeField] private GameObject moreGamePrefab;
    
    private Vector3 _curAcceleration;
    private Vector3 _oldAcceleration;

    public override void Awake()
    {
        // Both buttons share one start path.
        btnPlayGame.onClick.AddListener(OnButtonStartClick);
        tapToPlay.onClick.AddListener(OnButtonStartClick);
    }

    private void OnDestroy()
    {
    }

    void Start()
    {
        // The title first shows without Show, so its back key is registered here.
        BackButtonController.AddBack(GetComponent<BackButtonEvent>());
        ShowAnimation();
    }
    
    private void OnEnable()
    {
        // The index is clamped to the array. For example, chapter 7 with five sprites picks the
        // last sprite, and a negative value picks the first.
        backgroundImg.sprite = backgrounds[Mathf.Clamp(PrefData.LastChapterIndexPlayed, 0, backgrounds.Length - 1)];
    }

    private void ShowAnimation()
    {
    }

    private void OnButtonStartClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // The page changes only after the loading screen reports it is done.
        BlackLoading.Instance.Loading(() => { OnLoadingDone(); });
    }

    void OnLoadingDone()
    {
        // Hide is called in both branches before the next page is shown, which restores the menu
        // background.
        if (PrefData.FinishTutorial)
        {
            Hide();
            PageManager.Instance.ZonePage.Show();
        }
        else
        {
            Hide();
            PageManager.Instance.Intro1.gameObject.SetActive(true);
        }
    }

    void SetAntiIndulgence()
    {
        // An object named SwitchAccount just hides itself. Any other object hands the start
        // handler to the anti-indulgence SDK as its load callback.
        if(this.gameObject.name == "SwitchAccount")
        {
            this.gameObject.SetActive(false);
        } 
        else
        {
            AntiIndulgence_SDK.Instance.OnLoad(OnButtonStartClick);
        }
    }

    void Update()
    {
    }
      
    public override void Show(Action callback = null)
    {
        base.Show();
        PageManager.Instance.BackgroundMenu.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
        PageManager.Instance.BackgroundMenu.SetActive(true);
    }

    public void OnButtonStart2Click()
    {
    }

    public void OnButtonRateClick()
    {
        // Opens the Google Play listing for this app's own identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    /// <summary>
    /// The back key shows the more-games page until its download has been clicked, and the exit
    /// page after that. The more-games page destroys itself on Hide, so each showing is a new one.
    /// </summary>
    public override void OnBackButtonClick()
    {
        if (!PrefData.MoreGameClicked)
        {
            // Each instance is parented to this page, and the controller flag marks the more-games
            // page as open.
            Instantiate(moreGamePrefab, transform);
            BackButtonController.Instance.MoreGame = true;
        }
        else
        {
            exitPage.Show();
        }
    }
}
