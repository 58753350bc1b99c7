/*
 * Drives the difficulty picker for one level. Each mode button stores its mode as GameData's
 * selected mode, tints the ChangeColorFoMode image, highlights itself and refreshes the labels.
 * SetMode copies the selected mode into the active level mode, and it runs on Start and on every
 * ChangeGate event. CheckUnlockMode enables and tints the Normal and Hard buttons from the level's
 * star flags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectMode : SingletonBind<SelectMode>
{
    [SerializeField]
    Button btnEasy;
    [SerializeField]
    Button btnNormal;
    [SerializeField]
    Button btnHard;
    [SerializeField]
    TextMeshProUGUI numStar;
    [SerializeField]
    Image imgLockNomal;
    [SerializeField]
    Image imgLockHard;
    [SerializeField]
    TextMeshProUGUI txtRank;
    [SerializeField]
    TextMeshProUGUI txtPowerEnemies;

    int nowLeve;

    protected override void Awake()
    {
        base.Awake();
        // ChangeColor takes the clicked button first, which turns it white and the other two grey.
        btnEasy.onClick.AddListener(() =>
        {
            SingletonBind<GameData>.Instance.SetSelectLevelMode(LevelMode.Easy);
            SingletonBind<ChangeColorFoMode>.Instance.UpdateUI(LevelMode.Easy);
            ChangeColor(btnEasy, btnNormal, btnHard);
            ChangeTextConten();
        });
        btnNormal.onClick.AddListener(() =>
        {
            SingletonBind<GameData>.Instance.SetSelectLevelMode(LevelMode.Normal);
            SingletonBind<ChangeColorFoMode>.Instance.UpdateUI(LevelMode.Normal);
            ChangeColor(btnNormal, btnEasy, btnHard);
            ChangeTextConten();

        });
        btnHard.onClick.AddListener(() =>
        {
            SingletonBind<GameData>.Instance.SetSelectLevelMode(LevelMode.Hard);
            SingletonBind<ChangeColorFoMode>.Instance.UpdateUI(LevelMode.Hard);
            ChangeColor(btnHard, btnNormal, btnEasy);
            ChangeTextConten();
        });

        // Paired with RemoveListener in OnDestroy, so the dispatcher stops calling
        // SelectAndSetMode on a destroyed component.
        EventDispatcher.AddListener(EventKey.ChangeGate, SelectAndSetMode);

    }
    private void OnEnable()
    {
        UpdateUI();
        // Reapplies the lock state for the last level passed to CheckUnlockMode, or for level 0 if
        // none has been passed yet.
        CheckUnlockMode(nowLeve);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.RemoveListener(EventKey.ChangeGate, SelectAndSetMode);
    }

    public void SetMode()
    {
        // Makes the pending choice the active mode, and the tint then follows the active mode.
        SingletonBind<GameData>.Instance.SetLevelMode(SingletonBind<GameData>.Instance.GetSelectLevelMode());
        SingletonBind<ChangeColorFoMode>.Instance.UpdateUI(SingletonBind<GameData>.Instance.GetLevelMode());
    }

    private void Start()
    {
        SelectAndSetMode();
    }

    public void CheckUnlockMode(int Level)
    {
        nowLeve = Level;
        // Level indexes lvStarRanking.Datas directly. Flag 0 unlocks Normal and flag 1 unlocks
        // Hard, while Easy is always interactable.
        bool checkModeNormal = SingletonBind<GameData>.Instance.lvStarRanking.Datas[Level].Modes[0];
        bool checkModeHard = SingletonBind<GameData>.Instance.lvStarRanking.Datas[Level].Modes[1];
        btnEasy.interactable = true;
        btnNormal.interactable = checkModeNormal;
        btnHard.interactable = checkModeHard;
        // With Normal locked, Easy turns white and both lock images show, whatever the Hard flag
        // is. Otherwise the block below sets the final tint.
        if (checkModeNormal == true)
        {
            imgLockNomal.gameObject.SetActive(false);
            btnEasy.GetComponent<Image>().color = Color.grey;
            btnNormal.GetComponent<Image>().color = Color.white;
            btnHard.GetComponent<Image>().color = Color.grey;
            ChangeTextConten();
        }
        else
        {
            imgLockNomal.gameObject.SetActive(true);
            imgLockHard.gameObject.SetActive(true);
            btnEasy.GetComponent<Image>().color = Color.white;
            btnNormal.GetComponent<Image>().color = Color.grey;
            btnHard.GetComponent<Image>().color = Color.grey;
            ChangeTextConten();
        }
        // For example, with both flags true the Hard lock hides and Hard turns white; with only
        // Normal true the Hard lock stays and Normal turns white.
        if(checkModeHard&&checkModeNormal)
        {
            imgLockHard.gameObject.SetActive(false);
            btnEasy.GetComponent<Image>().color = Color.grey;
            btnNormal.GetComponent<Image>().color=Color.grey;
            btnHard.GetComponent<Image>().color = Color.white;
            ChangeTextConten();
        }
        else if(checkModeNormal)
        {
            imgLockHard.gameObject.SetActive(true);
            btnEasy.GetComponent<Image>().color = Color.grey;
            btnNormal.GetComponent<Image>().color = Color.white;
            btnHard.GetComponent<Image>().color = Color.grey;
            ChangeTextConten();
        }
    }
    void SelectAndSetMode()
    {
        SetMode();
        UpdateUI();
    }

    void UpdateUI()
    {
        // Shows GameData.NumStars followed by the fixed text "/120".
        numStar.text = string.Format("{0}",GameData.NumStars.ToString() + "/120");
    }
    void ChangeColor(Button btn1, Button btn2, Button btn3)
    {
        btn1.GetComponent<Image>().color = Color.white;
        btn2.GetComponent<Image>().color = Color.grey;
        btn3.GetComponent<Image>().color = Color.grey;
    }
    void ChangeTextConten()
    {
        // Reads the active mode set by SetMode, so a button click alone leaves these labels
        // showing the previous active mode.
        switch(SingletonBind<GameData>.Instance.GetLevelMode())
        {
            case LevelMode.Normal:
                txtRank.text = "等级: 中等";
        break;
            case LevelMode.Hard:
                txtRank.text = "等级: 困难";
                break;
            case LevelMode.Easy:
                txtRank.text = "等级: 简单";
                break;
        }
        // The enemy power label shows GetRationEnemies for the active mode as a percentage.
        txtPowerEnemies.text = string.Format("怪物属性提升: "+SingletonBind<GameData>.Instance.GetRationEnemies(SingletonBind<GameData>.Instance.GetLevelMode()) +"%");
    }
}
