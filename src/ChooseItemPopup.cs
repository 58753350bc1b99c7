using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-fight popup with a row of slots rolled like a slot machine: the caller fills the slots with
/// buffs or debuffs, a tap on a slot selects it and a second tap on the same slot chooses it. Every
/// setter returns the popup, so calls chain.
/// </summary>
public class ChooseItemPopup : MonoBehaviour
{
    /// <summary>
    /// Steps one roll of the machine takes; countLoad reaches it when the roll is over, and
    /// TVRNGOB waits for exactly this value.
    /// </summary>
    private const int LoadSteps = 11;

    /// <summary>
    /// Icon scale on the odd steps of a roll, so the icons pulse like a turning reel.
    /// </summary>
    private const float ReelScale = 0.8f;

    public Text TxtTitle;
    public Text TxtDescription;
    public Button BtnClose;
    public List<ChooseItemSlot> Items;
    [SerializeField] private float _loadStepTime = 0.1f;

    /// <summary>
    /// Steps done in the current roll; slot 0's roll resets and counts it.
    /// </summary>
    [HideInInspector] public int countLoad;

    private Action<int> _onSelect;
    private Action<int> _onChoose;
    private Action _onRandom;
    private int _selectedIndex = -1;

    private void Awake()
    {
        BtnClose.onClick.AddListener(() => { SetActive(false); });
        for (int i = 0; i < Items.Count; i++)
        {
            int index = i;
            Items[i].BtnSelect.onClick.AddListener(() => { OnItemClick(index); });
        }
    }

    public ChooseItemPopup SetActive(bool active)
    {
        gameObject.SetActive(active);
        return this;
    }

    public ChooseItemPopup SetTitle(string title, bool active)
    {
        TxtTitle.text = title;
        TxtTitle.gameObject.SetActive(active);
        return this;
    }

    public ChooseItemPopup SetTitle(Color color)
    {
        TxtTitle.color = color;
        return this;
    }

    public ChooseItemPopup SetDescription(string description, bool active)
    {
        TxtDescription.text = description;
        TxtDescription.gameObject.SetActive(active);
        return this;
    }

    public ChooseItemPopup SetDescription(Color color)
    {
        TxtDescription.color = color;
        return this;
    }

    public ChooseItemPopup SetCloseButtonState(bool active, bool interactable)
    {
        BtnClose.gameObject.SetActive(active);
        BtnClose.interactable = interactable;
        return this;
    }

    /// <summary>
    /// Fills the slots in order with icon, name and id; null keeps what they hold. display shows
    /// or hides the icons and names, and the selection is cleared either way.
    /// </summary>
    public ChooseItemPopup SetItemDisplayInfos(IEnumerable<Tuple<Sprite, string, int>> infos, bool display)
    {
        if (infos != null)
        {
            int i = 0;
            foreach (var info in infos)
            {
                Items[i].SetInfo(info.Item1, info.Item2, info.Item3);
                i++;
            }
        }

        foreach (var item in Items)
        {
            item.SetDisplay(display);
        }

        ResetItemIcon(false);
        return this;
    }

    /// <summary>
    /// Runs with the slot's id on the first tap of a slot.
    /// </summary>
    public ChooseItemPopup OnSelect(Action<int> callback)
    {
        _onSelect = callback;
        return this;
    }

    /// <summary>
    /// Runs with the slot's id on a second tap of the selected slot; null makes the slots only
    /// selectable.
    /// </summary>
    public ChooseItemPopup OnChoose(Action<int> callback)
    {
        _onChoose = callback;
        return this;
    }

    /// <summary>
    /// Runs when a roll of the machine is over.
    /// </summary>
    public ChooseItemPopup OnRandom(Action callback)
    {
        _onRandom = callback;
        return this;
    }

    /// <summary>
    /// The slots on screen, in order.
    /// </summary>
    public List<ChooseItemSlot> GetAllDisplaying()
    {
        return Items.FindAll(item => item.gameObject.activeSelf);
    }

    /// <summary>
    /// Clears the selection; selected says whether the slots' selection marks show.
    /// </summary>
    public void ResetItemIcon(bool selected)
    {
        _selectedIndex = -1;
        foreach (var item in Items)
        {
            item.SetSelected(selected);
        }
    }

    /// <summary>
    /// Shows the slots' icons again for a new roll.
    /// </summary>
    public void ActiveItemLoad()
    {
        countLoad = 0;
        foreach (var item in Items)
        {
            item.SetDisplay(true);
        }
    }

    /// <summary>
    /// Rolls one slot for LoadSteps steps. The caller starts one per slot in the same frame, slot
    /// 0 first; slot 0 resets countLoad and counts the steps, so countLoad reaches LoadSteps when
    /// the roll is over.
    /// </summary>
    public IEnumerator LoadSlotMachine(int slot)
    {
        if (slot == 0)
        {
            countLoad = 0;
        }

        var wait = new WaitForSeconds(_loadStepTime);
        for (int step = 1; step <= LoadSteps; step++)
        {
            // LoadSteps is odd, so the last step leaves the icon at full size.
            Items[slot].SetIcon(step % 2 == 1 ? 1f : ReelScale);
            yield return wait;
            if (slot == 0)
            {
                countLoad = step;
            }
        }

        if (slot == 0)
        {
            _onRandom?.Invoke();
        }
    }

    private void OnItemClick(int index)
    {
        var item = Items[index];
        if (_selectedIndex == index)
        {
            _onChoose?.Invoke(item.Id);
            return;
        }

        if (_selectedIndex >= 0)
        {
            Items[_selectedIndex].SetSelected(false);
        }

        _selectedIndex = index;
        item.SetSelected(true);
        _onSelect?.Invoke(item.Id);
    }
}
