/*
 * Shows one combo entry as locked or unlocked and lets the player assign an unlocked combo as the
 * hero's special attack. Lock and unlock calls come from ViewComboControl and store it in control,
 * which the selection and equip handlers then read for the player ID. Equipping saves the choice
 * in PrefData and refreshes the equip button and special icon on every item of the same control,
 * so only the assigned combo shows the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewComboItem : MonoBehaviour
{
    public Text _txtName;

    [SerializeField] private GameObject _objLock;
    [SerializeField] public GameObject _objCombo;

    [SerializeField] public AttackType comboType;

    [SerializeField] private Toggle toggle;
    public Button equipButton;
    [SerializeField] private Image specialIcon;
    public GameObject focus;

    /// <summary>
    /// When false, the toggle stays non-interactable even after unlocking, so the combo can be
    /// shown but never selected for assignment.
    /// </summary>
    [SerializeField]
    private bool canAssign = true;

    private void Start()
    {
        if(equipButton)
        {
            equipButton.onClick.AddListener(OnEquipButtonClicked);
        }
        if(toggle)
        {
            toggle.onValueChanged.AddListener(OnSelected);
            toggle.isOn = false;
        }
    }

    private void OnEnable()
    {
        // Each time the item is shown, the equip button is hidden and the toggle is cleared, so no
        // selection carries over between openings.
        equipButton?.gameObject.SetActive(false);
        if (toggle)
        {
            toggle.isOn = false;
        }
    }

    /// <summary>
    /// Set by UnlockCombo or LockCombo; OnSelected and OnEquipButtonClicked dereference it, so one
    /// of those must run before the toggle or button is used.
    /// </summary>
    ViewComboControl control;

    [ContextMenu("Unlock")]
    public void UnlockCombo(ViewComboControl control)
    {
        this.control = control;
        _txtName.color = Color.white;
        _objCombo.SetActive(true);
        _objLock.SetActive(false);
        if(toggle)
        {
            toggle.interactable = canAssign;
            // Fades the toggle's check graphic to zero alpha over 0.1 seconds, ignoring time
            // scale.
            toggle.graphic.CrossFadeAlpha(0f, 0.1f, true);
        }
        if(equipButton)
        {
            equipButton.gameObject.SetActive(false);
        }
        if(specialIcon)
        {
            // The special icon is shown only when this item's comboType matches the attack stored
            // for this player.
            bool current = PrefData.GetSpecialAttackAssigned(control.PlayerData.ID) == comboType;
            specialIcon.gameObject.SetActive(current);
            Sprite icon = SingletonBind<GameData>.Instance.SpecialIconData[control.PlayerData.ID];
            specialIcon.sprite = icon;
        }
    }

    [ContextMenu("Lock")]
    public void LockCombo(ViewComboControl control)
    {
        this.control = control;
        _txtName.color = Color.black;
        _objCombo.SetActive(false);
        _objLock.SetActive(true);
        if(toggle)
        {
            toggle.interactable = false;
            toggle.graphic.CrossFadeAlpha(0f, 0.1f, true);
        }
        if(equipButton)
        {
            equipButton.gameObject.SetActive(false);
        }
        if (specialIcon)
        {
            specialIcon.gameObject.SetActive(false);
        }
    }

    private void OnEquipButtonClicked()
    {
        PrefData.SetSpecialAttackAssigned(control.PlayerData.ID, comboType);
        // Walks every item under the same control so that all equip buttons close and the icon
        // appears only on the newly assigned combo.
        foreach (var item in control.ViewComboItems())
        {
            bool current = PrefData.GetSpecialAttackAssigned(control.PlayerData.ID) == item.comboType;
            if (item.equipButton)
            {
                item.equipButton.gameObject.SetActive(false);
            }
            if (item.specialIcon)
            {
                item.specialIcon.gameObject.SetActive(current);
                if (equipButton)
                {
                    Sprite icon = SingletonBind<GameData>.Instance.SpecialIconData[control.PlayerData.ID];
                    item.specialIcon.sprite = icon;
                }
            }
        }

        DisableLockPanel();
    }

    /// <summary>
    /// Only when the item carries both a SpecialAttackNotification and a Canvas does it hide the
    /// blocker, drop the sorting override, hide the focus and record that equipping is finished.
    /// </summary>
    void DisableLockPanel()
    {
        var special = this.gameObject.GetComponent<SpecialAttackNotification>();
        if (special != null)
        {
            special.blocker?.gameObject.SetActive(false);
            if (this.gameObject.GetComponent<Canvas>() != null)
            {
                this.gameObject.GetComponent<Canvas>().overrideSorting = false;
                if (focus != null)
                    focus.SetActive(false);
                PrefData.FinishEquipSpecialAttack = true;

            }
        }
    }
    public void OnSelected(bool selected)
    {
        bool current = PrefData.GetSpecialAttackAssigned(control.PlayerData.ID) == comboType;
        if (equipButton)
        {
            // The equip button appears only while the item is selected and is not already the
            // assigned special attack.
            equipButton.gameObject.SetActive(!current && selected);
        }
        if (specialIcon)
        {
            specialIcon.gameObject.SetActive(current);
            if(current)
            {
                var icon = SingletonBind<GameData>.Instance.SpecialIconData[control.PlayerData.ID];
                specialIcon.sprite = icon;
            }
        }
    }
}
