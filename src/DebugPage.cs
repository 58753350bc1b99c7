/*
 * Provides a cheat panel whose buttons are wired in Start or by the Inspector, and which changes
 * saved currencies, levels, quests, player stats and enemies through the game's singletons. Most
 * number-based actions read the shared inputCurrencyValue field, so that field must hold an
 * integer before such a button is pressed. Group holds the panel and BtnShowDebug the button that
 * opens it, and the two are always switched to opposite visibility. The HUDFPS component on the
 * same object is cached in Start and toggled by ShowFPS.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;

public class DebugPage : MonoBehaviour
{
    public GameObject Group;
    public GameObject BtnShowDebug;

    [Header("Shop")]
    [SerializeField] InputField inputCurrencyValue;
    [SerializeField] private Button btnAddSouls;
    [SerializeField] private Button btnAddGems;
    [SerializeField] private Button btnAddAll;

    [Header("GoToLevel")]
    [SerializeField] Button btnGotoLevel;
    [SerializeField] InputField txtLevel;
    [SerializeField] InputField txtWave;
    private HUDFPS _debug;

    void Start()
    {
        // HUDFPS must sit on this same GameObject, because ShowFPS dereferences this cached
        // reference.
        _debug = GetComponent<HUDFPS>();
        // The panel starts hidden until OnButtonShowDebugClick reveals it.
        Group.SetActive(false);

        btnAddSouls.onClick.AddListener(() =>
        {
            AddCurrency(1);
        });
        
        btnAddGems.onClick.AddListener(() =>
        {
            AddCurrency(2);
        });
        
        btnAddAll.onClick.AddListener(() =>
        {
            // Any option other than 1 or 2 adds both currencies plus experience, and -1 is used to
            // pick that branch.
            AddCurrency(-1);
        });


        btnGotoLevel.onClick.AddListener(() =>
        {
            // Either box may be left empty to change only the level or only the wave.
            if (!string.IsNullOrEmpty(txtLevel.text))
            {
                // The boxes take 1-based numbers, so typing 3 sets level index 2. Non-numeric text
                // makes int.Parse throw and stops the handler before anything is set.
                int level = int.Parse(txtLevel.text) - 1;
                AdventureModeController.Instance.SetLevel(level);
            }

            if (!string.IsNullOrEmpty(txtWave.text))
            {
                int wave = int.Parse(txtWave.text) - 1;
                AdventureModeController.Instance.SetWave(wave);
            }
        });
    }

    private void Update()
    {
    }

    private void AddCurrency(int option)
    {
        // Empty or non-numeric input ends the method without changing anything.
        if (string.IsNullOrEmpty(inputCurrencyValue.text))
        {
            return;
        }
        
        int value = 0;
        if (!int.TryParse(inputCurrencyValue.text, out value))
        {
            return;
        }

        if (option == 1)
        {
            PrefData.UpdateSoul(value);
        }
        else if (option == 2)
        {
            PrefData.UpdateGem(value);
        }
        else
        {
            PrefData.UpdateSoul(value);
            PrefData.UpdateGem(value);
            // AddExp reads and parses the same input field again, so the same value is also added
            // as experience.
            AddExp();
        }
    }

    public void GotoLastScene()
    {
        // Moves the player onto the transform of the last entry in SceneInforObjs.
        var lastPoint = MapManager.Instance.SceneInforObjs[MapManager.Instance.SceneInforObjs.Count - 1].transform;
        PlayerController.Instance.transform.position = lastPoint.position;
    }

    public void OnButtonShowDebugClick()
    {
        Group.SetActive(true);
        BtnShowDebug.SetActive(false);
    }

    public void OnButtonHideDebugClick()
    {
        BtnShowDebug.SetActive(true);
        Group.SetActive(false);
    }

    public void UnlockAllArmors()
    {
        UpdateUiShop();
    }

    public void UnlockAllWeapons()
    {
        UpdateUiShop();
    }

    void UpdateUiShop()
    {
        // The shop is refreshed only while it is showing, by reselecting its current tab.
        if (PageManager.Instance.ShopPage.gameObject.activeInHierarchy)
        {
            PageManager.Instance.ShopPage.OnSelectTab(PageManager.Instance.ShopPage.CurTab);
        }
    }

    public void SendDamageToAllEnemy()
    {
        // Each direct child of EnemyManager that carries an Enemy takes 100 damage, and children
        // without one are skipped.
        foreach (Transform child in EnemyManager.Instance.transform)
        {
            Enemy enemy = child.gameObject.GetComponent<Enemy>();
            if (enemy != null) 
                enemy.HitDam(100f);
        }
    }

    public void KillAllEnemies()
    {
        // Ends the current wave when a scene is active. In Endless mode it also hits everything
        // within 60 units of this object.
        if (SceneInforObj.CurScene != null)
            SceneInforObj.CurScene.KillWave();
        
        if (GameController.PlayMode == PlayMode.Endless)
        {
            // With a zero direction, the cast collects the colliders that overlap the circle at
            // its start point.
            var hits = Physics2D.CircleCastAll(transform.position, 60, Vector2.zero, 1);
            foreach (var item in hits)
            {
                CheckKill(item.collider);
            }
        }
    }

    public void CheckKill(Collider2D obj)
    {
        // Dispatches by tag: "E" enemies take 100000 damage, "O" objects get OnHit, and "B" boss
        // triggers pass the damage on to their Boss. Both damage cases refresh the HitControl
        // text.
        if (obj.tag.Equals("E"))
        {
            obj.GetComponent<Enemy>().HitDam(100000,true);
            PageManager.Instance.HitControl.UpdateText();
        }
        else if (obj.tag.Equals("O"))
        {
            obj.GetComponent<BaseObj>().OnHit();
        }
        else if (obj.tag.Equals("B") && obj.GetComponent<BossTrigger>() != null)
        {
            obj.GetComponent<BossTrigger>().Boss.HitDam(100000, true);
            PageManager.Instance.HitControl.UpdateText();
        }
    }

    public void SetGameover()
    {
        // Acts only while the game page is active and the game popup is not.
        if (PageManager.Instance.GamePage.gameObject.activeInHierarchy && 
            !PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
        {
            PlayerController.Instance.SetPlayerDie();
        }
    }

    public void SetWin()
    {
        // Uses the same guard as SetGameover before calling SetComplete on the popup.
        if (PageManager.Instance.GamePage.gameObject.activeInHierarchy && 
            !PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
        {
            PageManager.Instance.GamePopup.SetComplete();
        }
    }

    public void UnlockAllLevel()
    {
    }

    public void ResetIntro()
    {
        // Toggles the flag instead of clearing it, so pressing twice restores the first value.
        PrefData.FinishTutorial = !PrefData.FinishTutorial;
    }

    public void ResetUpgradeWeapons()
    {
    }

    public void ResetUpgradeArmors()
    {
    }

    public void ShowFPS()
    {
        _debug.enabled = !_debug.enabled;
    }

    public void ShowHideControl()
    {
        // Shows or hides the control page and the game page together, based on the control page's
        // current state.
        if (PageManager.Instance.ControlPage.gameObject.activeInHierarchy)
        {
            PageManager.Instance.ControlPage.gameObject.SetActive(false);
            PageManager.Instance.GamePage.gameObject.SetActive(false);
        }
        else
        {
            PageManager.Instance.ControlPage.gameObject.SetActive(true);
            PageManager.Instance.GamePage.gameObject.SetActive(true);
        }
    }

    public void SetImmortal()
    {
        // The flag is static, so the setting belongs to the class rather than to one player
        // object.
        PlayerController.Immortal = !PlayerController.Immortal;
    }

    public void FillMission()
    {
        DailyQuestStatitic.Instance.FillAllMission();
    }

    public void FillQuest()
    {
        // Adds 100 to every boss and enemy kill counter, however many entries each list has.
        for (int i = 0; i < DailyQuestStatitic.Instance.NumBossKilled.Count; i++)
        {
            DailyQuestStatitic.Instance.NumBossKilled[i] += 100;
        }
        
        for (int i = 0; i < DailyQuestStatitic.Instance.NumEnemiesKilled.Count; i++)
        {
            DailyQuestStatitic.Instance.NumEnemiesKilled[i] += 100;
        }
    }

    public void AddExp()
    {
        if (string.IsNullOrEmpty(inputCurrencyValue.text))
            return;
        int value = int.Parse(inputCurrencyValue.text);

        GameData.Instance.AddPlayerExpLvProgress(value);
    }

    public void AddStar()
    {
        if (string.IsNullOrEmpty(inputCurrencyValue.text))
            return;
        int value = int.Parse(inputCurrencyValue.text);

        // Values above 100 are ignored, and an accepted value replaces the star count rather than
        // adding to it.
        if (value > 100)
            return;

        PrefData.StarRankingCount = value;
    }

    public void ResetEvent()
    {

    }

    public void SetLevelInAdventure()
    {
        if (string.IsNullOrEmpty(inputCurrencyValue.text))
            return;
        int value = int.Parse(inputCurrencyValue.text);
        // Unlike the go-to-level boxes, the number is passed unchanged, and only 0 to 40 inclusive
        // is accepted.
        if (value > 40 || value < 0)
            return;
        AdventureModeController.Instance.SetLevel(value);
    }

    public void SetPlayerDamage()
    {
        if (string.IsNullOrEmpty(inputCurrencyValue.text))
            return;
        
        int value = 0;
        if (!int.TryParse(inputCurrencyValue.text, out value))
            return;
        
        // Accepts 1 to 10000 inclusive and overwrites DameBase, so entering 250 sets DameBase to
        // 250.
        if (value > 10000 || value < 1)
            return;

        PlayerController.Instance.DameBase = value;
    }
}
