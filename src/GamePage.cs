/*
 * Drives the in-game HUD page: soul count, defence-mode wave and score, the hit flash, the boss
 * health bar and pausing. Awake stores the page in Instance, and Show and Hide set the static
 * IsShowing flag while toggling the top menu and the menu background. The boss bar uses two
 * images: UpdateHpBoss sets the front bar at once, and while IsBossUpdate is set, Update eases the
 * follow bar toward ProgressValueBoss each frame. ShowContent animates the wave label and puts it
 * back at the position captured in Awake.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePage : PageBase
{
    public static GamePage Instance;
    public static bool IsShowing;

    public GameObject HpWarningEffect;
    public GameObject DefenseIngameTopbar;
    public Text TxtWave;
    public Text TxtScore;
    public GameObject SoulBg;
    public Image Notify;
    [Header("HP Bar Player")]
    [SerializeField] private StatusBar playerHPBar;
    public Text TxtSoul;
    public EffectUIController EfxController;
    [Header("HP Bar Boss")]
    public static bool IsBossUpdate;
    public GameObject BossHp;
    public Image ImgHpProgresBoss;
    public Image ImgHpProgresFolowBoss;
    /// <summary>
    /// Lerp factor for the follow bar, so each frame it covers this fraction of the remaining gap:
    /// from 1.0 toward 0.5 at 0.01 it reaches 0.995 after one frame.
    /// </summary>
    public float FollowSpeedBoss = 0.01f;
    public bool IsHpRunningBoss = false;
    public float ProgressValueBoss;
    /// <summary>
    /// Transparent and opaque white, used as the end and start colours of the hit flash in
    /// PlayerTakeHit.
    /// </summary>
    private Color _defaultColor = new Color(1f, 1f, 1f, 0);
    private Color _defaultColor2 = new Color(1f, 1f, 1f,1f);
    public ButtonHpInGame ButtonHpInGame;

    public FightNotify FightNotify;

    public int LevelCurrent;

    public StatusBar PlayerHPBar { get => playerHPBar; }

    public bool LockPause;

    public Image RNGPlayerIcon1;
    public Image RNGPlayerIcon2;
    public List<Image> RNGEnemyIcon= new List<Image>();
    public override void Awake()
    {
        // Captured before any animation moves the label, so ShowContent can return it here after
        // each wave notice.
        originWave = (Vector2)TxtWave.transform.position;
        base.Awake();

        Instance = this;
        FightNotify.gameObject.SetActive(false);
        BossHp.SetActive(false);
    }

    private void OnEnable()
    {
        // Turns zone and level into one running number, so Zone 2, Level 3 gives 1*10 + 3 + 1 =
        // 14.
        LevelCurrent = (GameController.Zone - 1) * 10 + GameController.Level + 1;
    }

    private void Start()
    {
        TxtSoul.text = GameController.Instance.NumSoul.ToString();
        // This handler is added every time Start runs and is removed in OnDestroy, so it does not
        // stay attached to the static event.
        GameController.OnNumSoulChange += OnSoulChanged;
    }

    private void OnSoulChanged()
    {
        TxtSoul.text = GameController.Instance.NumSoul.ToString();
    }

    private void OnDestroy()
    {
        GameController.OnNumSoulChange -= OnSoulChanged;
    }

    public override void Show(Action callback = null)
    {
        // Only defence mode shows the wave and score top bar, and its score is refreshed each time
        // the page opens.
        if (GameController.PlayMode == PlayMode.Defence)
        {
            DefenseIngameTopbar.SetActive(true);
            DefenseUpdateScore();
        }
        else
        {
            DefenseIngameTopbar.SetActive(false);
        }
        IsShowing = true;
        base.Show(null);
        TopMenu.Instance?.SetActive(false);

        Debug.Log("2-----------------------------------------");
        PageManager.Instance.BackgroundMenu.SetActive(false);
        RestHpBtn();
    }

    public void RestHpBtn()
    {
        // The in-game HP button stays visible only while the player owns at least one Hp item.
        if (GameData.GetNumberItem(ItemGameType.Hp) <= 0)
        {
            ButtonHpInGame.gameObject.SetActive(false);
        }
        else
        {
            ButtonHpInGame.gameObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        IsShowing = false;

        base.Hide();
        // Reverses what Show switched off.
        TopMenu.Instance?.SetActive(true);
        PageManager.Instance.BackgroundMenu.SetActive(true);
    }
    private void Update()
    {
        if (IsBossUpdate)
        {
            if (IsHpRunningBoss)
            {
                ImgHpProgresFolowBoss.fillAmount = Mathf.Lerp(ImgHpProgresFolowBoss.fillAmount, ProgressValueBoss, FollowSpeedBoss);
                // Without this snap the lerp would approach the target without ever reaching it,
                // so IsHpRunningBoss would stay true.
                if (Mathf.Abs(ImgHpProgresFolowBoss.fillAmount - ProgressValueBoss) <= 0.01f)
                {
                    IsHpRunningBoss = false;
                    ImgHpProgresFolowBoss.fillAmount = ProgressValueBoss;
                }
            }
          
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !LockPause && GameController.IsPlaying)
        {
            OnButtonPauseClick();
        }
    }

    #region Boss

    public void ResetHpBarBoss(int value = 1, Action callBack = null, float duration = 3.3f, float delay = 2f)
    {
        // Stops the Update lerp so it does not work against the tweens below.
        IsHpRunningBoss = false;
        // Both bars start at value and fill to 1 over duration after delay; with value 0 the bar
        // refills over 3.3 s after 2 s, then callBack runs.
        ImgHpProgresBoss.fillAmount = (float)value;
        ImgHpProgresFolowBoss.fillAmount =  (float)value;

        ImgHpProgresBoss.DOFillAmount(1, duration).SetEase(Ease.Linear).SetDelay(delay);
        ImgHpProgresFolowBoss.DOFillAmount(1, duration).SetEase(Ease.Linear).SetDelay(delay).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    public void UpdateHpBoss(float progress)
    {
        ProgressValueBoss = progress;
        IsHpRunningBoss = true;
        // The front bar drops at once while the follow bar trails behind in Update.
        ImgHpProgresBoss.fillAmount = progress;
    }

    public void UpdateHpWithoutDelayBoss(float progress)
    {
        ProgressValueBoss = progress;
        ImgHpProgresBoss.fillAmount = progress;
        ImgHpProgresFolowBoss.fillAmount = progress;
    }

    #endregion

    public void OnButtonPauseClick()
    {
        // && binds tighter than ||, so this returns when pause is locked for a non-test player, or
        // when a story level is below zero.
        if ((LockPause && !GameController.IsTestPlayer) || GameController.Level < 0 && GameController.PlayMode == PlayMode.Story)
            return;

        BackButtonController.Instance.Pausing = true;
        // While LockPause stays set, Update ignores further Escape presses.
        LockPause = true;
        if (GameController.IsPlaying)
        {
            CameraController.Instance.SetTimeScale(0, 0,0.1f, 0);
            GameController.IsPlaying = false;
            PageManager.Instance.GamePopup.SetGamePause();
        }
    }

    public void PlayerTakeHit()
    {
        // Killing the running fade lets a new hit restart the flash from fully opaque.
        Notify.DOKill();
        Notify.color = _defaultColor2;
        Notify.DOColor(_defaultColor, 0.6f).SetEase(Ease.Linear);
    }

    public override void OnBackButtonClick()
    {

    }

    public void DefenseUpdateWave(int wave)
    {
        TxtWave.text = I2.Loc.LocalizationManager.GetTranslation("WAVE") + " " + wave;
        // The label text is set again inside ShowContent, which also starts its animation.
        ShowContent(TxtWave.text);
    }

    Vector2 originWave;
    public void DefenseUpdateScore()
    {
        TxtScore.text = string.Empty + GameController.Score;
    }

    public void HideRNGIcon()
    {
        RNGPlayerIcon1.gameObject.SetActive(false);
        RNGPlayerIcon2.gameObject.SetActive(false);
        foreach (var item in RNGEnemyIcon)
        {
            item.gameObject.SetActive(false);
        }
        
    }
    public void OnApplicationPause(bool paused)
    {
    }

    public void SetActiceRNGIcon(bool state)
    {
        RNGPlayerIcon1.gameObject.SetActive(state);
        RNGPlayerIcon2.gameObject.SetActive(state);
        // Only the first three RNGEnemyIcon entries are touched, so the list needs at least three.
        for (int i = 0; i < 3; i++)
        {
            RNGEnemyIcon[i].gameObject.SetActive(state);
        }
        // Both keys are reset to 0 whichever state is passed.
        PlayerPrefs.SetInt("RNGIllusion", 0);
        PlayerPrefs.SetInt("RNGLockdown", 0);
    }

    #region Notification

    void ShowContent(string content)
    {
        TxtWave.gameObject.SetActive(true);
        TxtWave.text = content;
        // Fades in over 0.3 s and rises 150 units over 0.5 s, then fades out from 1 s and hides.
        TxtWave.color = new Color(1, 1, 1, 0);
        TxtWave.DOColor(Color.white, 0.3f);
        TxtWave.transform.DOMoveY(150, 0.5f).SetRelative();
        TxtWave.DOColor(new Color(1, 1, 1, 0), 0.3f).SetDelay(1f).OnComplete(() =>
        {
            TxtWave.gameObject.SetActive(false);
            TxtWave.transform.position = originWave;
        });

    }
    #endregion
}
