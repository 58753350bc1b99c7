/*
 * Runs the defense-mode menu, which lists one selectable item per tower from ShopData, tracks a
 * difficulty option shown with its score multiplier, and starts the mode. Start builds the tower
 * list, hands it to ScrollLoop, and reacts to each finished focus by enabling Next and saving the
 * tower only when that tower is unlocked. The difficulty index is static, so it survives the menu
 * being recreated. From Start until OnDestroy, the displayed best score follows the
 * OnDefenseBestKillChanged event.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;

public class DefenseModeGroup : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently awakened instance.
    /// </summary>
    public static DefenseModeGroup Instance;
    /// <summary>
    /// Option and ScoreScale are parallel arrays indexed by CurOptionIndex, so they must stay the
    /// same length.
    /// </summary>
    public static string[] Option = new string[] { "Normal", "HARD" };
    public static float[] ScoreScale = new float[] { 1, 1.5f };

    public Button BtnNext;
    public static int CurOptionIndex, Loop;
    public Text TxtBestScore;
    public Text TxtOption;
    public Text TxtScaleScore;
    public GameObject TowerItemPrefab;
    public List<TowerStartItem> Items;
    public ScrollLoop ScrollLoop;

    [SerializeField] private Button btnEventRotion;

    private void Awake()
    {
        Instance = this;
        // The event button is optional, and without it no listener is added.
        if (btnEventRotion) btnEventRotion.onClick.AddListener(ClickEvent);
    }

    void Start()
    {
        UpdateOntionInfor();
        this.TxtBestScore.text = PrefData.DefenseBestScore.ToString();

        EventDispatcher.AddListener(EventKey.OnDefenseBestKillChanged, OnBestKillChanged);
      
        // The start index is set before InitItems and FocusWithID so the scroll can open on
        // GameController.TowerId.
        ScrollLoop.StartIndex = GameController.TowerId;
        InitItems();
        ScrollLoop.FocusWithID();
        ScrollLoop.OnFocusComplete += OnFocusComplete;
    }

    void OnBestKillChanged()
    {
        this.TxtBestScore.text = PrefData.DefenseBestScore.ToString();
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnDefenseBestKillChanged, OnBestKillChanged);
    }

    void OnFocusComplete()
    {
        if (SingletonBind<GameData>.Instance.IsUnlockedTower(ScrollLoop.CurIndex))
        {
            BtnNext.interactable = true;
            // CurIndex indexes Items directly, so it must stay within the tower count.
            Items[ScrollLoop.CurIndex].OnClick();
            PrefData.CurrentTower = ScrollLoop.CurIndex;
        }
        else
        {
            BtnNext.interactable = false;
        }
    }

    public void InitItems()
    {
        // The prefab instance already in the hierarchy becomes item 0, and count minus one clones
        // are added beside it, giving one item per tower.
        Items.Add(TowerItemPrefab.GetComponent<TowerStartItem>());
        var towers = SingletonFree<GameResources>.Instance.ShopData.Towers;
        int count = towers.Count;
        for (int i = 1; i < count; i++)
        {
            Items.Add(GameObject.Instantiate(TowerItemPrefab, TowerItemPrefab.transform.parent).GetComponent<TowerStartItem>());
        }

        for (int i = 0; i < count; i++)
        {
            // Items are initialised in the order of ShopData.Towers, so item i shows tower i.
            Items[i].Init(towers[i]);
        }

        UpdateItemsState();
        this.ScrollLoop.InitWithStartIndex(0);
    }

    public void UpdateItemsState()
    {
        int count = SingletonFree<GameResources>.Instance.ShopData.Towers.Count;
        for (int i = 0; i < count; i++)
        {
            Items[i].UpdateState();
        }
    }

    public void ButtonNextOptionClick()
    {
        CurOptionIndex++;
        // Moving past the last option wraps back to 0, and ButtonBackOptionClick wraps the other
        // way.
        if (CurOptionIndex >= Option.Length)
        {
            CurOptionIndex = 0;
        }
        UpdateOntionInfor();
    }

    public void ButtonBackOptionClick()
    {
        CurOptionIndex--;
        if (CurOptionIndex < 0)
        {
            CurOptionIndex = Option.Length - 1;
        }
        UpdateOntionInfor();
    }

    public void ButtonPlayClick()
    {
        // The mode switch is passed as the callback of BlackLoading.Loading.
        BlackLoading.Instance.Loading(OnButtonEndlessClick);
    }

    void UpdateOntionInfor()
    {
        Debug.Log("ASDASD:" + I2.Loc.LocalizationManager.GetTranslation(Option[CurOptionIndex]));
        TxtOption.text = I2.Loc.LocalizationManager.GetTranslation(Option[CurOptionIndex]);
        // With index 1 this gives "x1.5 " followed by the translated SCORE word.
        TxtScaleScore.text = string.Format("x{0} " + I2.Loc.LocalizationManager.GetTranslation("SCORE"), ScoreScale[CurOptionIndex]);
    }

    public void OnButtonEndlessClick()
    {
        // Sets Defence mode, then replaces the zone page with the start page.
        GameController.PlayMode = PlayMode.Defence;
        PageManager.Instance.ZonePage.Hide();
        PageManager.Instance.StartPage.Show();
    }

    public void OnButtonBackClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            // Inside the loading callback, this group is hidden and the mode-selection group is
            // shown again.
            this.gameObject.SetActive(false);
            PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(true);
        });
    }

    public void UpdateBestScore()
    {
    }

    public void ButtonLeaderBoardClick()
    {
    }

    private void ClickEvent()
    {
        BlackLoading.Instance.Loading(() =>
        {
            // Opens the event page, raises TopMenu if one exists, and hides the event focus
            // marker.
            ZonePage.Instance.EventPage.Show();
            TopMenu.Instance?.SetAsSibling(true);
            ZonePage.Instance.FocusEventRotation.SetActive(false);
        });
    }
}
