/*
 * A tab toggle for one title list type, owned or all. Init turns it off with the unselected text
 * colour and then turns it on if its type is the default. Turning it on reports its type to the
 * owner and recolours the label.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TitleToggleType
{
    OwnToggle,
    AllToggle,
}

public class TitleTypeToggle : MonoBehaviour
{
    [SerializeField]
    private TitleToggleType type;
    [SerializeField]
    private Toggle m_toggle;

    [SerializeField]
    private Text m_text;

    [SerializeField]
    private Color OnSelectTextColor;
    [SerializeField]
    private Color UnSelectTextColor;
    private System.Action<TitleToggleType> OnShowTypeChangeCallBack;



    private void Awake()
    {
        m_toggle.onValueChanged.AddListener(OnValueChange);
    }

    internal void Init(System.Action<TitleToggleType> onShowTitleTypeChange, TitleToggleType defaultType)
    {
        m_text.color = UnSelectTextColor;
        // Forcing the toggle off first makes the later isOn = true a real change, so the default
        // tab fires OnValueChange and reports its type.
        m_toggle.isOn = false;
        OnShowTypeChangeCallBack = onShowTitleTypeChange;
        if (type == defaultType)
        {
            m_toggle.isOn = true;
        }
    }

    public void OnValueChange(bool value)
    {

        if (value)
        {
            OnShowTypeChangeCallBack?.Invoke(type);
            m_text.color= OnSelectTextColor;
        }
        else
        {
            m_text.color = UnSelectTextColor;
        }
    }


}
