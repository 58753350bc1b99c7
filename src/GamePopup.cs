/*
 * Drives the in-game result overlay: one popup object holds the pause, revive, game-over and
 * level-complete panels. The pause, revive, game-over and complete entry points call ResetPopup to
 * hide every panel, then enable their own panel and call Show. A failed run goes ShowRevive, then
 * ReviveCountDown, then SetGameover, unless the player revives through gems, a rewarded video or
 * the tutorial shortcut, which all end in SetContinue and ButtonContinueClick to resume play. Wins
 * and losses both pass through ShowResult, which scales mode scores, updates best records and
 * achievements, and fills the result texts. Revive state carries between calls in the static
 * CountReviveByGem and the _isBack flag, which makes OnEnable and the coin-popup callback restart
 * the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sydelio;
using Sydelio.Common;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


public class GamePopup : PageBase
{
	/// <summary>
	/// Set true by Show and false by Hide, so other code can tell whether this overlay is up.
	/// </summary>
	public static bool IsShowing;
	[HideInInspector]
	public int CountGameover = 0;
	[HideInInspector]
	public int CountWin = 0;
	[HideInInspector]
	public int ReviveCount = 0;
	[HideInInspector]
	public int CountWinRate = 0;
	public GameObject GameFinish;
	public GameObject PopupGameover;
	public GameObject PopupGameComplete;
	public GameObject PopupPause;
	public GameObject PopupRevive;
	public GameObject LevelComplete;
	public GameObject ChapterComplete;
	public Localize X2SoulLocalize;
	public StoryModeGroup gameMap;
	public Image Line1;
	public Image Line2;
	public Image Gameover1;
	public Image Gameover2;
	public Sprite LineStyle1;
	public Sprite LineStyle2;
	public Sprite Gameover1Sprite;
	public Sprite Gameover2Sprite;
	public Sprite LevelFailed1;
	public Sprite LevelFailed2;

	public Sprite JGameover1Sprite;
	public Sprite JGameover2Sprite;
	public Sprite JLevelFailed1;
	public Sprite JLevelFailed2;

	public Sprite CGameover1Sprite;
	public Sprite CGameover2Sprite;
	public Sprite CLevelFailed1;
	public Sprite CLevelFailed2;
	[SerializeField] public GameObject FreeHeroObj;
	[SerializeField] public Button FreeHeroBtn_a;
	[SerializeField] public Button FreeHeroBtn_b;

	/// <summary>
	/// Reset to true whenever a run ends (SetComplete, SetGameover) or a gem revive succeeds, and
	/// set false after a watched rewarded video.
	/// </summary>
	private bool _canUseVideoRevive = true;

	[SerializeField] private Text _txtSoul;
	[SerializeField] private Text _txtLevelPause;
	[SerializeField] private Text _txtLevelWin;
	[SerializeField] private Text _txtScore;
	[SerializeField] private Text _txtMaxCombo;
	[SerializeField] private Text _txtReviveCountDown;
	[SerializeField] private Text _txtReviveCoin;
	[SerializeField] private Text _txtKilled;
	[SerializeField] private Text _reviveContent;

	[SerializeField] private Button btnMenuWin;
	[SerializeField] private Button btnMenuLose;
	[SerializeField] private Button btnReplay;
	[SerializeField] private Button btnNext;
	[SerializeField] public Button btnContinue;
	[SerializeField] private GameObject btnNextOnWin;
	[SerializeField] private GameObject btnUpgradeOnLose;

	/// <summary>
	/// Static, so it survives across popup instances for the whole run. SetContinue increments it,
	/// ShowRevive goes straight to game over once it reaches 3, and SetComplete and ButtonMenuClick
	/// reset it to 0.
	/// </summary>
	public static int CountReviveByGem = 0;
	private bool adsActive = true;
	/// <summary>
	/// Filled by ShowRevive and SetPopupEndLessResult from ReviveGemPrice, and read by
	/// ButtonContinueWithSoul when charging the player.
	/// </summary>
	[HideInInspector] public int NumGemToRevive = 0;


#region Animation Reference

	[Header("Animation Reference")] 
	
	[SerializeField] private RectTransform _topRect;

	[SerializeField] private RectTransform _bottomRect;

#endregion
	public int LevelCurrent;

	[SerializeField] private ViewComboControl viewComboControl;

	[SerializeField] private Slider musicSlider;
	[SerializeField] private Slider soundSlider;
	[SerializeField] private Slider trainingSlider;

	/// <summary>
	/// Handle of the running ReviveCountDown, kept so StopReviveCountDown can cancel it when the
	/// player revives or exits.
	/// </summary>
	private Coroutine _coroutineReviveCountDown;

	[MethodButton("TestFibonasi")]
	public int CallTestFibonasi = 0;

    /// <summary>
    /// On the first run with no saved value, the premium revive key is seeded with yesterday's
    /// day-of-year; launching on day 100 stores 99. On day 1 it is forced to 0, because day-of-year
    /// wraps to 1 each new year.
    /// </summary>
    public override void Awake ()
    {
        int d = DateTime.Now.DayOfYear;
        if (!PlayerPrefs.HasKey("RewardRevivePremium"))
        {
            PlayerPrefs.SetInt("RewardRevivePremium", DateTime.Now.DayOfYear - 1);
        }
        if (d == 1)
        {
            PlayerPrefs.SetInt("RewardRevivePremium", 0);
        }
        // The win-menu, next and replay buttons go through InterstitalsAds before their handler,
        // while the lose-menu button calls ButtonMenuClick directly.
        btnMenuWin.onClick.AddListener(() =>
        {
            InterstitalsAds(ButtonMenuClick);
        });
        btnMenuLose.onClick.AddListener(ButtonMenuClick);
        btnNext.onClick.AddListener(() =>
        {
            InterstitalsAds(ButtonNextClick);
        });
        btnReplay.onClick.AddListener(() =>
        {
            InterstitalsAds(ButtonReplayClick);
        });
        btnContinue.onClick.AddListener(OnContinueClick);		
    }


	/// <summary>
	/// Set true just before leaving the revive panel for a rewarded video or the not-enough-gem
	/// popup. OnEnable uses it to restart the countdown when the popup comes back, and SetContinue
	/// and OnUserOkPopupCoin clear it.
	/// </summary>
	public bool _isBack;

	private void OnFreeHeroBtnClick()
	{
	}

	private void HideFreeHero()
	{
		SetFreeHeroState(false);
	}

	private void OnContinueClick()
	{
	}

	private void OnVideoClose()
	{
		ButtonNextClick();
	}

	private void OnEnable()
	{
		// Returning from a video or shop flow re-enables this object, so the revive countdown
		// restarts from 5 rather than resuming.
		if (_isBack)
		{
			_isBack = false;
			_coroutineReviveCountDown = StartCoroutine(ReviveCountDown());
		}

		if (PopupGameover.activeInHierarchy)
		{
			// Converts zone and zero-based level into a one-based flat level number. Zone 2, Level
			// 3 gives (2-1)*10+3+1 = 14.
			LevelCurrent = (GameController.Zone - 1) * 10 + GameController.Level + 1;
		}

		// When the current player is the trial player, the Next button's image and first two
		// children are hidden and the Continue button is shown instead. Otherwise it is the
		// reverse.
		if (PrefData.CurrentPlayerID == PrefData.TryingPlayerID)
		{
			btnNext.GetComponent<Image>().enabled = false;
			btnNext.transform.GetChild(0).gameObject.SetActive(false);
			btnNext.transform.GetChild(1).gameObject.SetActive(false);
			btnContinue.gameObject.SetActive(true);
		}
		else
		{
			btnNext.GetComponent<Image>().enabled = true;
			btnNext.transform.GetChild(0).gameObject.SetActive(true);
			btnNext.transform.GetChild(1).gameObject.SetActive(true);
			btnContinue.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// Subscribes to the not-enough-gem popup's static OK event, so closing that popup restarts
		// the revive countdown.
		PopupNotEnoughCoin2.OnUserOk += OnUserOkPopupCoin;
		musicSlider.onValueChanged.AddListener(OnMusicSliderValueChange);
		soundSlider.onValueChanged.AddListener(OnSoundSliderValueChange);	
	}

	/// <summary>
	/// The player is back from the not-enough-gem popup: the revive countdown starts over.
	/// </summary>
	private void OnUserOkPopupCoin()
	{
		_isBack = false;
		StopReviveCountDown();
		_coroutineReviveCountDown = StartCoroutine(ReviveCountDown());
	}

	public override void Show(Action callback = null)
	{
		base.Show();

		IsShowing = true;

		// The in-game control page is hidden while any panel of this popup is up.
		// ButtonContinueClick shows it again.
		PageManager.Instance.ControlPage.Hide();

		// Sliders are synced from SoundController each time the popup opens. Assigning value fires
		// the listeners added in Start, which write the same value straight back.
		musicSlider.value = SoundController.BackgroundSoundVolume;
		soundSlider.value = SoundController.SoundVolume;
	}

	public override void Hide()
	{
		base.Hide();

		// Hiding the popup also releases GamePage's pause lock.
		GamePage.Instance.LockPause = false;
		IsShowing = false;
	}

	public void ShowRevive()
	{
		// Checks run in this order, and the first match wins. An unfinished story tutorial revives
		// at once without a panel, and SetContinue is called without the tutorial flag, so it
		// still counts toward CountReviveByGem.
		if (!PrefData.FinishPlayStoryTutorial)
		{
			SetContinue();
			return;
		}
		SetBlueLine();

		// In Story mode, a player with at most one checkpoint reached gets game over instead of a
		// revive offer.
		if (PlayerController.Instance.CountCheckPoint <= 1 && GameController.PlayMode == PlayMode.Story)
		{
			SetGameover();
			return;
		}

		if (GameController.PlayMode == PlayMode.Endless || GameController.PlayMode == PlayMode.Defence)
		{
			SetGameover();
			return;
		}

		if (GameController.PlayMode == PlayMode.Adventure && PrefData.NumberReviveLeftInAdventureMode < 1)
		{
			SetGameover();
			return;
		}

		// A fourth revive in the same run is refused. The counter is shared by gem, video and
		// tutorial revives, because each goes through SetContinue.
		if (CountReviveByGem >= 3)
		{
			SetGameover();
			return;
		}

		// Both branches charge the same ReviveGemPrice; Adventure only adds a line showing the
		// remaining revive count.
		if (GameController.PlayMode == PlayMode.Adventure)
		{
			_reviveContent.text = string.Concat("The number of remaining revive: ", PrefData.NumberReviveLeftInAdventureMode);
			NumGemToRevive = ReviveGemPrice;
		}
		else
		{
			NumGemToRevive = ReviveGemPrice;
		}

		_txtReviveCoin.text = NumGemToRevive.ToString();

		// Show runs before ResetPopup, and ResetPopup only toggles child panels, so the popup
		// stays visible with just the revive panel on.
		Show();
		ResetPopup();
		PopupRevive.SetActive(true);
		TopMenu.Instance?.SetActive(false);
		_coroutineReviveCountDown = StartCoroutine(ReviveCountDown());
	}

	/// <summary>
	/// Fixed revive cost of 10 gems, used for every mode.
	/// </summary>
	private int ReviveGemPrice
	{
		get
		{
			return 10;
		}
	}

	IEnumerator ReviveCountDown()
	{
		const float delayTime = 1f;
		var w = new WaitForSeconds(delayTime);
		// Counts 5, 4, 3, 2, 1, 0 with one second per number, so the player has about six seconds
		// before the timeout path runs.
		for (int i = 5; i >= 0; i--)
		{
			_txtReviveCountDown.text = i.ToString();
			yield return w;
		}

		// On timeout, any open not-enough-gem popup is destroyed so it cannot sit on top of the
		// game-over screen.
		var fillPopUpCoin = FindObjectOfType<PopupNotEnoughCoin2>();

		if (fillPopUpCoin != null)
		{
			Destroy(fillPopUpCoin.gameObject);
		}

		_txtReviveCountDown.text = string.Empty;
		PopupRevive.SetActive(false);
		SetGameover();
	}

	private void StopReviveCountDown()
	{
		// Only cancels if a countdown was ever started. The handle is not cleared, so calling this
		// twice is harmless.
		if (_coroutineReviveCountDown != null)
		{
			StopCoroutine(_coroutineReviveCountDown);
		}
	}

	/// <summary>
	/// Declining the revive skips the rest of the countdown and goes straight to the same game-over
	/// path the timeout uses.
	/// </summary>
	public void ButtonExitOnReviveClick()
	{
		StopReviveCountDown();
		_txtReviveCountDown.text = string.Empty;
		PopupRevive.SetActive(false);
		SetGameover();
	}

	public void OpenShop(int shopIndex)
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		// The tab index is set statically before loading, so ShopPage reads it when it opens.
		// Passing this makes the popup the page the shop returns to.
		ShopPage.TabIndex = shopIndex;
		BlackLoading.Instance.Loading(delegate
		{
			PageManager.Instance.BackgroundMenu.SetActive(true);
			PageManager.Instance.ShopPage.OpenPage(this);
		});
	}

	public void SetComplete()
	{
		Debug.Log("当游戏结束时候:--------------------------------------");
		SetYellowLine();
		ZonePage._numberGamePlay ++;
		
		// A win resets the revive counters, so the next level starts with a full set of revives.
		_canUseVideoRevive = true;
		CountReviveByGem = 0;
		CountWin++;

		GameController.RemoveAllEffect();
		ResetPopup();
		SetFreeHeroState(true);
		GameFinish.SetActive(true);
		PopupGameComplete.SetActive(true);
		// Counts levels passed since the counter was last reset. It goes back to 0 once it reaches
		// GameDefine.rateShowFinishLevelCount while the game is still unrated.
		GameSave.Instance.passLeveCount++;
		if (GameSave.Instance.passLeveCount >= GameDefine.rateShowFinishLevelCount && !PrefData.Rated)
		{
			GameSave.Instance.passLeveCount = 0;
		}

		GameController.Instance.IsDoubleSoul = false;
		// Exactly one of the two completion banners is active: the chapter banner in Adventure
		// mode, the level banner otherwise.
		ChapterComplete.SetActive(GameController.PlayMode == PlayMode.Adventure);
		LevelComplete.SetActive(GameController.PlayMode != PlayMode.Adventure);

		ShowResult ();
		// The next-level and replay buttons on the win screen only appear once
		// PrefData.FinisUpgradeHp is true.
		btnNextOnWin.SetActive (PrefData.FinisUpgradeHp);
		btnReplay.gameObject.SetActive (PrefData.FinisUpgradeHp);
	}

	/// <summary>
	/// Shared by SetComplete and SetGameover, so every finished run passes through here once. It
	/// saves the run's souls and refreshes the result texts and records.
	/// </summary>
	public void ShowResult()
	{
		SetBlueLine();
		Show();
		PrefData.UpdateSoul (GameController.Instance.NumSoul);
		TopMenu.Instance?.SetActive(true);
		
		if (GameController.PlayMode == PlayMode.Story)
		{
			// Level -1 marks the tutorial, which gets a fixed label instead of a zone-level
			// number. The numbered label shows Level + 1, since levels are zero-based.
			if (GameController.Level == -1)
			{
				_txtLevelWin.text = "教程";
			}
			else
			{
				_txtLevelWin.text = "关卡 " + GameController.Zone + " - " + (GameController.Level + 1);
			}
			SetGameoverTitle();
		}
		else if (GameController.PlayMode == PlayMode.Endless)
		{
			// Endless and Defence scores are multiplied by the chosen option's scale and truncated
			// before the best-score check and display. A score of 1001 with scale 1.5 becomes
			// 1501.
			var scaleScore = EndlessModeGroup.ScoreScale[EndlessModeGroup.CurOptionIndex];
			GameController.Score = (int)(GameController.Score * scaleScore);
			// Endless and Defence add to the achievement total here, after scaling. The final
			// check below adds it for the other modes, so each run adds once.
			SaveScoreAchievement();
			_txtLevelWin.text = string.Empty;
			SetLevelFailedTitle();
		}
		else if (GameController.PlayMode == PlayMode.Defence)
		{
			var scaleScore = DefenseModeGroup.ScoreScale[DefenseModeGroup.CurOptionIndex];
			GameController.Score = (int)(GameController.Score * scaleScore);
			_txtLevelWin.text = LocalizationManager.GetTranslation("DEFENSE");
			SaveScoreAchievement();
		}
		else if (GameController.PlayMode == PlayMode.Adventure)
		{
			_txtLevelWin.text = AdventureModeController.Instance.Data.GetChapterName(AdventureModeController.Instance.CurrentChapter);
			SetLevelFailedTitle();
		}

		CheckBestScore();
		_txtScore.text = GameController.Score.ToString();
		_txtMaxCombo.text = HitControl.MaxHit.ToString();
		_txtSoul.text = GameController.Instance.NumSoul.ToString();
		_txtKilled.text = GameController.NumEnemiesKilled.ToString();
		DailyQuestStatitic.Instance.StatiticData();
		if (GameController.PlayMode != PlayMode.Endless && GameController.PlayMode != PlayMode.Defence)
		{
			SaveScoreAchievement();
		}
	}

	private void SaveScoreAchievement()
	{
		GameData.SaveAchievement.Zenlevior += (int)(GameController.Score);
		GameData.SaveSetAchievement();
	}

	/// <summary>
	/// Static and driven by the current PlayMode. Story mode matches no branch, so it records
	/// nothing here.
	/// </summary>
	public static void CheckBestScore()
	{
		if (GameController.PlayMode == PlayMode.Endless)
		{
			if (GameController.Score > PrefData.EndlessBestScore)
			{
				PrefData.EndlessBestScore = GameController.Score;
			}

			if (GameController.NumEnemiesKilled > PrefData.EndlessBestKill)
			{
				PrefData.EndlessBestKill = GameController.NumEnemiesKilled;
			}
		}
		else if (GameController.PlayMode == PlayMode.Daily && GameController.Level >= 0)
		{
			// Daily levels keep their records per gate in zone data, indexed by zero-based zone
			// and level. Level -1 (the tutorial) is excluded by the condition above.
			var levelData = SingletonBind<GameData>.Instance.ZonePageDt.GetGateInfor(GameController.Zone - 1, GameController.Level);
			if (GameController.Score > levelData.BestScore)
			{
				levelData.BestScore = GameController.Score;
			}

			if (HitControl.MaxHit > levelData.BestCombo)
			{
				levelData.BestCombo = HitControl.MaxHit;
			}

			SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[GameController.Zone - 1].SaveZoneData(GameController.Zone - 1);
		}
		else if (GameController.PlayMode == PlayMode.Defence)
		{
			if (GameController.Score > PrefData.DefenseBestScore)
			{
				PrefData.DefenseBestScore = GameController.Score;
			}
		}
		else if (GameController.PlayMode == PlayMode.Adventure)
		{
			var chapter = AdventureModeController.Instance.CurrentChapter;

			if (GameController.Score > PrefData.GetAdventureBestScore(chapter))
			{
				PrefData.SetAdventureBestScore(chapter, GameController.Score);
			}

			if (GameController.NumEnemiesKilled > PrefData.GetAdventureBestKill(chapter))
			{
				PrefData.SetAdventureBestKill(chapter, GameController.NumEnemiesKilled);
			}
			
			// CurrentLevel is zero-based, so the stored top stage is one-based. Clearing level 0
			// records stage 1.
			var curLevel = AdventureModeController.Instance.CurrentLevel + 1;
			if (curLevel > PrefData.GetAdventureTopStage(chapter))
			{
				PrefData.SetAdventureTopStage(chapter, curLevel);
			}
		}
	}

	private void SetFreeHeroState(bool result)
	{
		// The free-hero offer is shown only when asked for, when GameDefine.rateShowState is 2,
		// and when the player has not rated. In every other case it is hidden.
		if (result && GameDefine.rateShowState == 2 && !PrefData.Rated)
		{
			FreeHeroObj.gameObject.SetActive(true);
		}
		else 
		{
			FreeHeroObj.gameObject.SetActive(false);
		}
	}

	public void SetGamePause()
	{
		SetBlueLine();
		ResetPopup();
		PopupPause.SetActive(true);
		SetFreeHeroState(true);

		Show();
		if (GameController.PlayMode == PlayMode.Endless || GameController.PlayMode == PlayMode.Defence)
		{
			_txtLevelPause.text = string.Empty;
		}
		else if (GameController.PlayMode == PlayMode.Story)
		{
			// Story shows zone and one-based level; Adventure shows one-based level and wave.
			// Endless and Defence leave the label empty.
			_txtLevelPause.text = string.Format("关卡 {0} - {1}", GameController.Zone, GameController.Level + 1);
		}
		else if (GameController.PlayMode == PlayMode.Adventure)
		{
			_txtLevelPause.text =
				$"关卡 {AdventureModeController.Instance.CurrentLevel + 1} - {AdventureModeController.Instance.CurrentWave + 1}";
		}

		// Pushes the BeforeFight canvas behind the pause panel. ButtonContinueClick restores it to
		// 888, and either call is skipped while that object is inactive.
		SetSortingOrder(PageManager.Instance.BeforeFight.gameObject, -999);
	}

	private bool CheckLevelCondition()
	{
		// True whenever Level is not -1. For the tutorial (Level -1) it is true only in Zone 2,
		// because -1 != 0 always holds.
		return GameController.Level != -1 || (GameController.Level != 0 && GameController.Zone == 2);
	}

	public void SetGameover ()
	{
		GameController.Instance.IsDoubleSoul = false;
		GameController.RemoveAllEffect();
		ZonePage._numberGamePlay ++;

		_canUseVideoRevive = true;
		ResetPopup();
		SetFreeHeroState(true);
		GameFinish.SetActive(true);
		PopupGameover.SetActive(true);
		ShowResult ();
		// The upgrade shortcut on the loss screen needs more than two opened levels.
		btnUpgradeOnLose.SetActive(GameData.NumLevelOpened > 2);
	}

	public void TestFibonasi()
	{
		for (int i = 0; i < 30; i++)
		{
			Debug.Log(F(i));
		}
	}

	/// <summary>
	/// Recursive sequence starting 1, 2, with each later term the sum of the two before: F(2) = 3,
	/// F(3) = 5, F(4) = 8.
	/// </summary>
	private int F(int n)
	{
		if (n == 0)
		{
			return 1;
		}

		if (n == 1)
		{
			return 2;
		}

		return F(n - 1) + F(n - 2);
	}

	/// <summary>
	/// Hides the finish container, all four result panels and the free-hero offer. It does not hide
	/// the popup itself.
	/// </summary>
	public void ResetPopup()
	{
		GameFinish.SetActive(false);
		PopupGameover.SetActive(false);
		PopupGameComplete.SetActive(false);

		PopupPause.SetActive(false);
		PopupRevive.SetActive(false);

		SetFreeHeroState(false);
	}

	public void SetPopupEndLessResult()
	{
		ResetPopup();

		NumGemToRevive = ReviveGemPrice;
		// Writes the revive gem price into the soul text field.
		_txtSoul.text = NumGemToRevive.ToString();
	}

	/// <summary>
	/// In Story mode the adsActive flag flips on every wrapped button press; in other modes it is
	/// set to true. The action always runs right after.
	/// </summary>
	private void InterstitalsAds(Action action)
	{
		if (GameController.PlayMode == PlayMode.Story)
		{
			adsActive = !adsActive;
		}
		else
		{
			adsActive = true;
		}
		action.Invoke();
	}

	public void ButtonMenuClick()
	{
		if (GameController.PlayMode == PlayMode.Adventure)
		{
			// Leaving an Adventure run zeroes these two saved PlayerPrefs keys.
			PlayerPrefs.SetInt("RNGIllusion", 0);
			PlayerPrefs.SetInt("RNGLockdown", 0);
		}

		// Cancels a pending delayed game-over, so the results do not pop up after the player has
		// already left for the menu.
		PlayerController.Instance.StopDelayShowGameover();
		// Daily quest stats are recorded here only when quitting from pause, since a finished run
		// already recorded them in ShowResult.
		if (PopupPause.activeInHierarchy)
		{
			DailyQuestStatitic.Instance.StatiticData();
		}

		if (MapManager.Instance.Black.gameObject.activeInHierarchy)
		{
			MapManager.Instance.Black.gameObject.SetActive(false);
		}
		CountReviveByGem = 0;
		// Gameplay may be slowed or frozen, so time scale is restored to 1 before any transition.
		SingletonBind<CameraController>.Instance.SetTimeScale(1f, 0f, 0.1f);
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		SoundController.PlayBackgroundSound(SoundController.Instance.Menu, true);

		// Stopping the game and swapping pages happen in the loading callback, while this object
		// is deactivated and pausing cleared right away.
		BlackLoading.Instance.Loading(delegate
		{
			GameController.Instance.StopGame();
			PageManager.Instance.GamePage.Hide();
			PageManager.Instance.ZonePage.Show();
			Hide();
		});

		gameObject.SetActive(false);
		BackButtonController.Instance.Pausing = false;
	}

	public void ButtonReplayClick()
	{
		SingletonBind<CameraController>.Instance.SetTimeScale(1f, 0f, 0.1f);

		BlackLoading.Instance.Loading(delegate
		{
			Hide();
			SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
			GameController.Instance.StopGame();
			// Replay restarts the same zone and level, since nothing here changes
			// GameController.Zone or Level. Adventure also reruns its own setup.
			GameController.Instance.StartGame(false);
			if (GameController.PlayMode == PlayMode.Adventure)
			{
				AdventureModeController.Instance.ReplayAdvetureMode();
			}
		});

		BackButtonController.Instance.Pausing = false;
	}


	/// <summary>
	/// The common resume path: it hides the popup, shows controls again, sets IsPlaying, and lifts
	/// BeforeFight back to order 888.
	/// </summary>
	public void ButtonContinueClick()
	{
		SoundController.Instance.RunSound();
		SingletonBind<CameraController>.Instance.SetTimeScale(1f, 0f, 0.1f);
		Hide();
		PageManager.Instance.ControlPage.Show();
		GameController.IsPlaying = true;
		SetSortingOrder(PageManager.Instance.BeforeFight.gameObject, 888);
		BackButtonController.Instance.Pausing = false;
	}

	private void SetSortingOrder(GameObject go, int sortingOrder)
	{
		if (!go.activeInHierarchy)
		{
			return;
		}
		// Assumes the object carries a Canvas. Only active objects are touched.
		var canvasOfSlider = go.GetComponent<Canvas>();
		canvasOfSlider.sortingOrder = sortingOrder;
	}

	public void OnSliderRecommendComboValueChanged(float value)
	{
		SingletonMono<RecommendCombo>.Instance.checkState = value != 0;
	}

	public void OnButtonRecommendComboChanged()
	{
		// Keeps the flag and the training slider in step by flipping both: a slider at 0 goes to 1
		// and the flag turns true.
		SingletonMono<RecommendCombo>.Instance.checkState = !SingletonMono<RecommendCombo>.Instance.checkState;
		trainingSlider.value = trainingSlider.value == 0 ? 1 : 0;
	}

	public void ButtonNextClick()
	{
		Hide();


		if (GameController.PlayMode != PlayMode.Adventure)
		{
			// Story-style progression has ten levels (0 to 9) per zone. After level 9 it moves to
			// the next zone's level 0, or returns to the menu if this was the last zone. Zone 3,
			// Level 9 with NumZone 5 becomes Zone 4, Level 0.
			if (GameController.Level >= 9)
			{
				if (GameController.Zone >= GameConfig.NumZone)
				{
					ButtonMenuClick();
					return;
				}

				if (gameMap)
				{
					gameMap.OnButtonNextClick();
					gameMap.FocusItem(0);
				}
				GameController.Zone++;
				GameController.Level = 0;
			}
			else
			{
				GameController.Level++;
			}
		}
		else if (GameController.PlayMode == PlayMode.Adventure)
		{
			// Adventure advances to the next chapter's first level only if a next chapter exists
			// and enough levels are opened to unlock it. Otherwise it returns to the menu.
			bool isLastChapter = AdventureModeController.Instance.CurrentChapter >=
			                     (AdventureModeController.Instance.Data.GetChapterCount() - 1);
			bool isMaxLevel =
				GameData.NumLevelOpened >=
				AdventureModeController.Instance.Data.GetLevelUnlock(AdventureModeController.Instance.CurrentChapter + 1);

			if (isLastChapter || !isMaxLevel)
			{
				ButtonMenuClick();
				return;
			}

			AdventureModeController.Instance.SetChapter(AdventureModeController.Instance.CurrentChapter + 1, 0);
		}

		// Passes the zero-based flat level index, unlike LevelCurrent. Zone 4, Level 0 gives 30.
		// In Adventure mode, Zone and Level are left unchanged, so the index is the current story
		// level.
		CheckUnlockMode((GameController.Zone - 1) * 10 + GameController.Level);

		SingletonBind<CameraController>.Instance.SetTimeScale(1f, 0f, 0.1f);
		GameController.Instance.StopGame();
		GameController.Instance.StartGame(false);
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
	}

	public static void CheckUnlockMode(int level)
	{
		// If the level's Hard flag is set, the saved selected mode is reapplied. Otherwise
		// SelectModes picks one.
		var levelStar = SingletonBind<GameData>.Instance.lvStarRanking.Datas[level];
		if (levelStar.Modes[(int) LevelMode.Hard])
		{
			SingletonBind<GameData>.Instance.SetLevelMode((LevelMode) SingletonBind<GameData>.Instance.GetSelectLevelMode());
		}
		else
		{
			SelectModes(level);
		}
	}

	public static void SelectModes(int level)
	{
		var levelMode = SingletonBind<GameData>.Instance.lvStarRanking.Datas[level];
		// Picks the first mode whose flag is false, checking Easy, then Normal. If both flags are
		// set, it picks Hard.
		if (!levelMode.Modes[(int) LevelMode.Easy])
		{
			SingletonBind<GameData>.Instance.SetLevelMode(LevelMode.Easy);
		}
		else if (!levelMode.Modes[(int) LevelMode.Normal])
		{
			SingletonBind<GameData>.Instance.SetLevelMode(LevelMode.Normal);
		}
		else
		{
			SingletonBind<GameData>.Instance.SetLevelMode(LevelMode.Hard);
		}
	}

	public void ButtonUpgradeClick()
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		Hide();
		GameController.Instance.StopGame();
		PageManager.Instance.GamePage.Hide();
		PageManager.Instance.ZonePage.Hide();
		// Opens the upgrade page with ZonePage as its return target, after hiding the game and
		// zone pages.
		PageManager.Instance.UpGradePage.OpenPage(PageManager.Instance.ZonePage);
	}

	public void ButtonWatchVideoClick()
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		SetContinue();
	}

	public void ButtonContinueWithRewardVideo()
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		// _isBack is set before the video, so if the popup is re-enabled without a reward the
		// countdown restarts. Only a successful result revives.
		_isBack = true;
		GameController.Instance.IsDoubleSoul = true;
		Global.Instance.ShowRewardedVideo(result =>
		{
			if (result) ViewComplete();
		});
	}

	private void ViewComplete()
	{
		_canUseVideoRevive = false;
		_canUseVideoRevive = false;
		SetContinue();
	}

	public void ButtonContinueWithSoul()
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

		// With enough gems, the price is deducted and the player revives. Otherwise the
		// not-enough-gem popup opens, and its OK handler restarts the countdown. Double soul is
		// turned on in both cases.
		if (PrefData.NumGem >= NumGemToRevive)
		{
			PrefData.UpdateGem(-NumGemToRevive);
			SetContinue();
			_canUseVideoRevive = true;
		}
		else
		{
			_isBack = true;
			PageManager.Instance.NotEnoughCoin2.OpenPopup(this);
		}

		GameController.Instance.IsDoubleSoul = true;
	}

	public void OnButtonX2CoinClick()
	{
		// With x = 1, the run's souls and experience are credited once more, and the text animates
		// to twice the run's souls. 40 souls adds 40 and shows 80.
		int x = 1;
		PrefData.UpdateSoul(GameController.Instance.NumSoul * x);
		SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(GameController.Instance.Exp * x);

		if (_txtSoul)
		{
			_txtSoul.DOText((GameController.Instance.NumSoul * (x + 1)).ToString(), 0.5f, false, ScrambleMode.Numerals);
		}
		if (_txtSoul)
		{
			// Pulses the text up to 1.2 scale over 0.5 s, then back to 1 over another 0.5 s.
			_txtSoul.transform.DOScale(1.2f, 0.5f).OnComplete(() =>
			{
				_txtSoul.transform.DOScale(1f, 0.5f);
			});
		}
		if (_txtSoul)
		{
			_txtSoul.transform.DOScale(1.2f, 0.5f).OnComplete(() =>
			{
				_txtSoul.transform.DOScale(1f, 0.5f);
			});
		}
	}

	/// <summary>
	/// Does the same crediting and text animation as OnButtonX2CoinClick, but only when the video
	/// reports success.
	/// </summary>
	private void OnvideoFinish(bool result)
	{
		if (result)
		{
			int x = 1;
			PrefData.UpdateSoul(GameController.Instance.NumSoul * x);
			SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(GameController.Instance.Exp * x);

			if (_txtSoul)
			{
				_txtSoul.DOText((GameController.Instance.NumSoul * (x + 1)).ToString(), 0.5f, false, ScrambleMode.Numerals);
			}
			if (_txtSoul)
			{
				_txtSoul.transform.DOScale(1.2f, 0.5f).OnComplete(() =>
				{
					_txtSoul.transform.DOScale(1f, 0.5f);
				});
			}

		}
	}

	/// <summary>
	/// Every revive source ends here. Unless tutorial is passed, it counts toward the three-revive
	/// cap, then cancels the countdown, revives the player and resumes through ButtonContinueClick.
	/// </summary>
	public void SetContinue(bool tutorial = false)
	{
		if (!tutorial)
		{
			CountReviveByGem++;
		}
		_isBack = false;
		StopReviveCountDown();
		PlayerController.Instance.Revive();
		if (GameController.PlayMode == PlayMode.Adventure)
		{
			AdventureModeController.Instance.ContinueAdvetureMode();
		}
		ButtonContinueClick();
		GameController.IsPlaying = true;
	}

	public override void OnBackButtonClick()
	{
		// The back key resumes from pause and goes to the menu from either result panel. While the
		// revive panel is up, it does nothing.
		if (PopupPause.activeInHierarchy)
		{
			ButtonContinueClick();
		}
		else if (PopupGameComplete.activeInHierarchy)
		{
			ButtonMenuClick();
		}
		else if (PopupGameover.activeInHierarchy)
		{
			ButtonMenuClick();
		}
	}

	public void SetYellowLine()
	{
		Line1.sprite = Line2.sprite = LineStyle1;
	}

	public void SetBlueLine()
	{
		Line1.sprite = Line2.sprite = LineStyle2;
	}

	public void SetGameoverTitle()
	{
		// Chooses title sprites by language code: zh and en have their own sets, and every other
		// code uses the J-prefixed sprites.
		switch (LocalizationManager.CurrentLanguageCode)
		{
			case "zh":
				Gameover1.sprite = CGameover1Sprite;
				Gameover2.sprite = CGameover2Sprite;
				break;
			case "en":
				Gameover1.sprite = Gameover1Sprite;
				Gameover2.sprite = Gameover2Sprite;
				break;
			default:
				Gameover1.sprite = JGameover1Sprite;
				Gameover2.sprite = JGameover2Sprite;
				break;
		}
	}

	public void SetLevelFailedTitle()
	{
		switch (LocalizationManager.CurrentLanguageCode)
		{
			case "zh":
				Gameover1.sprite = CGameover1Sprite;
				Gameover2.sprite = CGameover2Sprite;
				break;
			case "en":
				Gameover1.sprite = Gameover1Sprite;
				Gameover2.sprite = Gameover2Sprite;
				break;

			default:
				Gameover1.sprite = JGameover1Sprite;
				Gameover2.sprite = JGameover2Sprite;
				break;
		}
	}

	public void OnViewButtonClicked()
	{
		viewComboControl.gameObject.SetActive(true);
		// Opens the combo viewer filled with the current player's combos.
		viewComboControl.SetCombos(SingletonBind<GameData>.Instance.CurrentPlayer);
	}

	public void OnMusicSliderValueChange(float value)
	{
		// Slider listeners added in Start write straight through to SoundController's volume
		// settings.
		SoundController.BackgroundSoundVolume = value;
	}

	public void OnSoundSliderValueChange(float value)
	{
		SoundController.SoundVolume = value;
	}
}
