using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of ChooseItemPopup: an icon with its name, the id of what it holds and the button
/// that selects it.
/// </summary>
public class ChooseItemSlot : MonoBehaviour
{
    public Image ImgIcon;
    public Text TxtIconName;
    public Button BtnSelect;
    public GameObject SelectedObj;
    /// <summary>
    /// Id of the buff or debuff shown; -1 while the slot is empty.
    /// </summary>
    public int Id = -1;

    public void SetInfo(Sprite icon, string iconName, int id)
    {
        ImgIcon.sprite = icon;
        TxtIconName.text = iconName;
        Id = id;
    }

    public void SetDisplay(bool display)
    {
        ImgIcon.gameObject.SetActive(display);
        TxtIconName.gameObject.SetActive(display);
    }

    public void SetIcon(float scale)
    {
        ImgIcon.transform.localScale = Vector3.one * scale;
    }

    public void SetIconName(float scale)
    {
        TxtIconName.transform.localScale = Vector3.one * scale;
    }

    public void SetIcon(Color color)
    {
        ImgIcon.color = color;
    }

    public void SetIconName(Color color)
    {
        TxtIconName.color = color;
    }

    public void SetSelectButtonState(bool active, bool interactable)
    {
        BtnSelect.gameObject.SetActive(active);
        BtnSelect.interactable = interactable;
    }

    public void SetSelected(bool selected)
    {
        SelectedObj.SetActive(selected);
    }
}
