/*
 * An interactive object that plays its active animation while any 2D collider is in its trigger,
 * and accepts a tap only while active. A tap opens ChooseItemPopup, spins three reels and offers
 * three random player buffs. Choosing one applies its effectors and shows its icon. If
 * PromotionGift is set, a second buff pick follows; otherwise three random enemy debuffs are
 * rolled and applied. The reselect flag sends the second pick to RNGPlayerIcon2. loadSlotMachine
 * keeps OnEnable from clearing earlier picks while the object is reactivated partway through this
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class TVRNGOB : MonoBehaviour {
    [SerializeField]
    protected Animator _ani;
    public string ActiveName, DeactiveName, NormalName;
    /// <summary>
    /// Once _watched is set, trigger enter and exit no longer change the animation; _actived
    /// decides whether a tap is accepted.
    /// </summary>
    protected bool _watched, _actived;
    private bool reselect, loadSlotMachine;

    private void OnTriggerEnter2D(Collider2D coll) {
        if (_watched)
            return;
        _ani.Play(ActiveName);
        _actived = true;
    }

    private void OnTriggerExit2D(Collider2D coll) {
        if (_watched)
            return;
        _ani.Play(DeactiveName);
        _actived = false;
    }

    void OnMouseDown() {
        // Clicks over UI elements are ignored, so taps on the popup do not reach this object.
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (_actived) {
            StartCoroutine(OnTap());
        }
    }

    private void OnEnable() {
        ResetAll(!loadSlotMachine);
    }

    /// <summary>
    /// Hides the RNG icons and removes every RNG effector from the player; it does nothing when
    /// passed false.
    /// </summary>
    private void ResetAll(bool miniboss = true) {
        if (!miniboss) {
            return;
        }

        GamePage.Instance.HideRNGIcon();
        PlayerController.RemoveAllEffectorRNG();
        PlayerController.Instance.ResetVarriableRNG();
    }
    protected virtual IEnumerator OnTap() {
        PageManager.Instance.ChooseItemPopup.SetActive(true)
            .SetTitle("选择道具", true)
            .SetTitle(Color.white)
            .SetCloseButtonState(false, false);

        // A coroutine cannot be started on an inactive object, so each reel is started only while
        // the object is active.
        for (int z = 0; z < 3; z++) {
            if (gameObject.activeInHierarchy) {
                StartCoroutine(PageManager.Instance.ChooseItemPopup.LoadSlotMachine(z));
            }
        }
        // Waits for the popup's shared countLoad to reach 11.
        yield return new WaitUntil(() => PageManager.Instance.ChooseItemPopup.countLoad == 11);

        // Hides the object so it cannot be tapped again. The code below still runs, because
        // deactivation stops a coroutine only at its next yield and none follows.
        gameObject.SetActive(false);

        PageManager.Instance.ChooseItemPopup.SetTitle("选择道具", true)
                .SetTitle(Color.white)
                .SetDescription("双击选择道具!", true)
                .SetDescription(Color.white)
                .SetItemDisplayInfos(GetRandomRNGPlayerInfo(), true)
                .SetCloseButtonState(false, false)
                .OnSelect(OnPlayerSelect)
                .OnChoose(OnPlayerRNGChoose);
  
        // Passes 0.75 to SetIcon and SetIconName for every displayed item and sets both to white.
        var items = PageManager.Instance.ChooseItemPopup.GetAllDisplaying();
        foreach (var g in items) {
            g.SetIcon(0.75f);
            g.SetIconName(0.75f);
            g.SetIcon(Color.white);
            g.SetIconName(Color.white);
        }

        PageManager.Instance.ChooseItemPopup.ResetItemIcon(false);
    }

    /// <summary>
    /// Selecting an item only shows its description; OnPlayerRNGChoose is what applies it.
    /// </summary>
    private void OnPlayerSelect(int idPlayerRNGSelected) {
        RNGData.RNGPlayerInfor infor = SingletonBind<GameData>.Instance.GetAllRNGPlayerInfo(idPlayerRNGSelected);
        PageManager.Instance.ChooseItemPopup.SetDescription(infor.Description, true);
    }

    private void OnEnemySelect(int idEnemyRNGSelected) {
        RNGData.RNGEnemyInfor infor = SingletonBind<GameData>.Instance.GetAllRNGEnemyInfo(idEnemyRNGSelected);
        PageManager.Instance.ChooseItemPopup.SetDescription(infor.Description, true);
    }
    
    private void OnPlayerRNGChoose(int id)
    {
        RNGData.RNGPlayerInfor infor = SingletonBind<GameData>.Instance.GetAllRNGPlayerInfo(id);
        // Applies every ValuePercent entry of the chosen buff as a separate player effector.
        for (int i = 0; i < infor.ValuePercent.Count; i++)
        {
            var value = infor.ValuePercent[i];
            PlayerController.AddItemEffector(value.ItemType, value.Unit, value.value);
        }

        if(!reselect)
        {
            GamePage.Instance.RNGPlayerIcon1.gameObject.SetActive(true);
            GamePage.Instance.RNGPlayerIcon1.sprite = infor.Icon;
        }
        else
        {
            GamePage.Instance.RNGPlayerIcon2.gameObject.SetActive(true);
            GamePage.Instance.RNGPlayerIcon2.sprite = infor.Icon;
            reselect = false;
        }
        
        // PromotionGift is consumed here. loadSlotMachine is set before reactivation so OnEnable
        // keeps the first pick, and reselect routes the next choice to the second icon.
        if(PlayerController.Instance.PromotionGift)
        {
            loadSlotMachine = true;
            gameObject.SetActive(true);
            StartCoroutine(OnTap());
            reselect = true;
            PlayerController.Instance.PromotionGift = false;
        }
        else
        {

            // Switches the popup to the enemy-debuff phase: it clears the items and description,
            // turns the item icons red and sets their select buttons to (false, true).
            PageManager.Instance.ChooseItemPopup.SetTitle("削弱敌人", true)
            .SetItemDisplayInfos(null, false)
            .SetTitle(Color.white)
            .SetDescription("", true);

            var items = PageManager.Instance.ChooseItemPopup.GetAllDisplaying();
            foreach (var g in items)
            {
                g.SetIcon(Color.red);
                g.SetIconName(Color.red);
                g.SetSelectButtonState(false, true);
            }

            // Set before SetActive so that OnEnable does not wipe the buff just chosen.
            loadSlotMachine = true;
            gameObject.SetActive(true);
            if (gameObject.activeInHierarchy)
            {
                PageManager.Instance.ChooseItemPopup.ActiveItemLoad();
                StartCoroutine(LoadRandomEnemyItem());
            }
        }
    }

    /// <summary>
    /// Spins the three reels again, hides the object, clears loadSlotMachine and then rolls the
    /// debuffs.
    /// </summary>
    IEnumerator LoadRandomEnemyItem()
    {
        for (int i = 0; i < 3; i++)
        {
            StartCoroutine(PageManager.Instance.ChooseItemPopup.LoadSlotMachine(i));
        }
        yield return new WaitUntil(() => PageManager.Instance.ChooseItemPopup.countLoad == 11);
        gameObject.SetActive(false);
        loadSlotMachine = false;
        OnRandom();
    }

    void OnRandom() {
        var enemyInfors = GetRandomRNGEnemyInfo().ToArray();

        PageManager.Instance.ChooseItemPopup.SetItemDisplayInfos(enemyInfors,true)
            .SetCloseButtonState(true, true)
            .OnRandom(null)
            .OnChoose(null)
            .OnSelect(OnEnemySelect);

        // Counts how many times each debuff ID was rolled, so IDs must fall within 0 to 99.
        var numbers = new int[100];

        for (int id = 0; id < enemyInfors.Length; id++) {
            numbers[enemyInfors[id].Item3]++;
        }

        for (int id = 0; id < enemyInfors.Length; id++) {
            RNGData.RNGEnemyInfor infor = SingletonBind<GameData>.Instance.GetAllRNGEnemyInfo(enemyInfors[id].Item3);
            // A repeated ID uses a stronger tier, and it is still applied once per slot. Example:
            // IDs 4, 4, 7 apply ValuePercent[1] of ID 4 twice and ValuePercent[0] of ID 7 once.
            RNGData.ValueRNG value = (numbers[enemyInfors[id].Item3] == 1) ? infor.ValuePercent[0] :
                (numbers[enemyInfors[id].Item3] == 2) ? infor.ValuePercent[1] :
                infor.ValuePercent[2];

            // Icons are indexed by slot, so RNGEnemyIcon needs at least as many entries as debuffs
            // rolled.
            GamePage.Instance.RNGEnemyIcon[id].gameObject.SetActive(true);
            GamePage.Instance.RNGEnemyIcon[id].sprite = infor.Icon;

            // Lockdown and Illusion are stored in PlayerPrefs, truncated to int, instead of being
            // added as effectors.
            if (value.ItemType != ItemKey.Lockdown && value.ItemType !=ItemKey.Illusion)
            
                PlayerController.EnemyAddEffector(value.ItemType, value.Unit, value.value);
           
            else
            {
                // Each special debuff writes its own key, so one rolled in an earlier slot stays.
                if (value.ItemType == ItemKey.Lockdown)
                    PlayerPrefs.SetInt("RNGLockdown", (int)value.value);

                if (value.ItemType == ItemKey.Illusion)
                    PlayerPrefs.SetInt("RNGIllusion", (int)value.value);
            }
            
        }
        var items = PageManager.Instance.ChooseItemPopup.GetAllDisplaying();
        foreach (var g in items) {
            g.SetIcon(Color.red);
            g.SetIconName(Color.red);
            g.SetSelectButtonState(true, true);
        }
    }

    /// <summary>
    /// Wraps the three random buffs from GameData as (icon, name, ID) tuples, produced lazily as
    /// the popup enumerates them.
    /// </summary>
    IEnumerable<System.Tuple<Sprite, string, int>> GetRandomRNGPlayerInfo() {
        GameData gameData = SingletonBind<GameData>.Instance;
        var ids = gameData.GetRandomRNGPlayerInfo(3);
        foreach (RNGData.RNGPlayerInfor id in ids) {
            var ret = System.Tuple.Create(id.Icon, id.Name, id.ID);
            yield return ret;
        }
    }

    IEnumerable<System.Tuple<Sprite, string, int>> GetRandomRNGEnemyInfo() {
        GameData gameData = SingletonBind<GameData>.Instance;

        var ids = gameData.GetRandomRNGEnemyInfo(0, 1, 2);
        foreach (RNGData.RNGEnemyInfor id in ids) {
            var ret = System.Tuple.Create(id.Icon, id.Name, id.ID);
            yield return ret;
        }
        
    }

    IEnumerable<System.Tuple<Sprite, string, int>> GetEmptyRNGEnemyInfo() {
        for (int i = 0; i < 3; ++i) {
            var ret = System.Tuple.Create<Sprite, string, int>(null, null, -1);
            yield return ret;
        }
    }


}
