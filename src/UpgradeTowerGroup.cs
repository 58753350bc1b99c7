/*
 * Builds and drives the tower upgrade list. The item object is reused as entry 0 and cloned under
 * the same parent for every other tower in ShopData, with each entry given its index. Unlocked
 * towers are shown with their icon and locked ones are hidden. Selecting an entry moves the
 * selection frame onto it and fills in the name, icon, three level bars and next-level prices.
 * Each upgrade button charges that price in soul, raises the stat and redraws; stats cap at 10.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTowerGroup : MonoBehaviour
{
    [SerializeField] private RectTransform _selectTrans;
    public GameObject ItemPrefab;
    private int _curSelectIndex;
    private int _indexSelected;
    public List<UpgradeTowerItem> Items;
    public Image IconView;
    public Text TxtName;
    public Text TxtHpPrice;
    public Text TxtDamPrice;
    public Text TxtFireratePrice;
    public Button BtnUpgradeHp;
    public Button BtnUpgradeDam;
    public Button BtnUpgradeFirerate;
    public UpgradeLevelProgress HpProgress;
    public UpgradeLevelProgress DamProgress;
    public UpgradeLevelProgress FirerateProgress;

    /// <summary>
    /// Guards InitItem so that Awake and any later call clone the list only once.
    /// </summary>
    private bool _isInited;

    void Awake()
    {
        InitItem();
    }

	public void Start ()
    {
        // _curSelectIndex starts at 0, so SelectItem(0) skips moving the frame, and the frame is
        // parented here instead.
        SelectItem(0);
        _selectTrans.SetParent(Items[_curSelectIndex].transform);
        _selectTrans.anchoredPosition = Vector2.zero;
	}

    public void InitItem()
    {
        if (_isInited)
            return;

        _isInited = true;
        var count = GameResources.Instance.ShopData.Towers.Count;
        // The item object itself becomes entry 0, and clones go under its parent so one layout
        // holds them all.
        Items.Add(ItemPrefab.GetComponent<UpgradeTowerItem>());
        Items[0].Index = 0;

        for (var i = 1; i < count; i++)
        {
            Items.Add(Object.Instantiate(ItemPrefab, ItemPrefab.transform.parent).GetComponent<UpgradeTowerItem>());
            Items[i].Index = i;
        }

        LoadTowers();
    }

    public void LoadTowers()
    {
        // Before init, InitItem does the work and calls back into LoadTowers, so returning here
        // avoids a second pass.
        if (!_isInited)
        {
            InitItem();
            return;
        }

        var count = GameResources.Instance.ShopData.Towers.Count;

        for (var i = 0; i < count; i++)
        {
            if (GameData.Instance.IsUnlockedTower(i))
            {
                Items[i].gameObject.SetActive(true);
                Items[i].GetComponent<Image>().sprite = GameResources.Instance.ShopData.Towers[i].Icon;
            }
            else
            {
                Items[i].gameObject.SetActive(false);
            }
        }
    }

    public void SelectItem(int index)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // The frame moves only when the index changes; the info is redrawn either way.
        if ( index != _curSelectIndex)
        {
            _selectTrans.SetParent(Items[index].transform);
            _selectTrans.anchoredPosition = Vector2.zero;
            _curSelectIndex = index;
        }
        ShowTowerInfor(index);
    }

    private void ShowTowerInfor(int index)
    {
        _indexSelected = index;
        TxtName.text = I2.Loc.LocalizationManager.GetTranslation(GameResources.Instance.ShopData.Towers[index].Name);
        IconView.sprite = GameResources.Instance.ShopData.Towers[index].Icon;

        var towerInfo = GameData.Instance.GetTower(index);
        HpProgress.UpdateLevel(towerInfo.HpLevel);
        DamProgress.UpdateLevel(towerInfo.DamLevel);
        FirerateProgress.UpdateLevel(towerInfo.FirerateLevel);

        // 10 is the cap: at or above it the button hides. Below it, the price comes from
        // Levels[level + 1]; for example, HpLevel 3 shows Levels[4].HpPrice.
        if (towerInfo.HpLevel >= 10)
        {
            BtnUpgradeHp.gameObject.SetActive(false);
        }
        else
        {
            BtnUpgradeHp.gameObject.SetActive(true);
            TxtHpPrice.text = GameResources.Instance.ShopData.Towers[index].Levels[towerInfo.HpLevel + 1].HpPrice.ToString();
        }

        if (towerInfo.DamLevel >= 10)
        {
            BtnUpgradeDam.gameObject.SetActive(false);
        }
        else
        {
            BtnUpgradeDam.gameObject.SetActive(true);
            TxtDamPrice.text = GameResources.Instance.ShopData.Towers[index].Levels[towerInfo.DamLevel + 1].DamPrice.ToString();
        }

        if (towerInfo.FirerateLevel >= 10)
        {
            BtnUpgradeFirerate.gameObject.SetActive(false);
        }
        else
        {
            BtnUpgradeFirerate.gameObject.SetActive(true);
            TxtFireratePrice.text = GameResources.Instance.ShopData.Towers[index].Levels[towerInfo.FirerateLevel + 1].FireRatePrice.ToString();
        }

        // Dispatched on every redraw while all three stats are at the cap, not only on the upgrade
        // that reached it.
        if (towerInfo.HpLevel >= 10 && towerInfo.DamLevel >= 10 && towerInfo.FirerateLevel >= 10)
        {
            EventDispatcher.Dispatch(EventKey.TowerMax);
        }
    }

    /// <summary>
    /// The price is re-read from the stored tower level. A failed soul check changes nothing;
    /// otherwise soul is taken before the upgrade and the redraw.
    /// </summary>
    public void ButtonUpgradeHpClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        int price = GameResources.Instance.ShopData.Towers[_curSelectIndex].Levels[(GameData.Instance.GetTower(_curSelectIndex).HpLevel + 1)].HpPrice;
        if (GameData.CheckSoulToBuy(price, PageManager.Instance.UpGradePage))
        {
            PrefData.UpdateSoul(-price);
            GameData.Instance.UpgradeTowerHP(_curSelectIndex);
            ShowTowerInfor(_curSelectIndex);
        }
    }

    public void ButtonUpgradeDamClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        int price = GameResources.Instance.ShopData.Towers[_curSelectIndex].Levels[(GameData.Instance.GetTower(_curSelectIndex).DamLevel + 1)].DamPrice;
        if (GameData.CheckSoulToBuy(price, PageManager.Instance.UpGradePage))
        {
            PrefData.UpdateSoul(-price);
            GameData.Instance.UpgradeTowerDamage(_curSelectIndex);
            ShowTowerInfor(_curSelectIndex);
        }
    }

    public void ButtonUpgradeFirerateClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        int price = GameResources.Instance.ShopData.Towers[_curSelectIndex].Levels[(GameData.Instance.GetTower(_curSelectIndex).FirerateLevel + 1)].FireRatePrice;

        if (GameData.CheckSoulToBuy(price, PageManager.Instance.UpGradePage))
        {
            PrefData.UpdateSoul(-price);
            GameData.Instance.UpgradeTowerFirerate(_curSelectIndex);
            ShowTowerInfor(_curSelectIndex);
        }
    }
}
