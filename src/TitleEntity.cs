/*
 * One row in a title list. It shows a title's icon, name, lock marker, equip and take-off buttons
 * and a claim notice, and reports focus and equip actions through the callbacks given to Init. Its
 * toggle joins the list's ToggleGroup, and turning the toggle on reports focus. FoucsOn forces
 * that report even when the toggle is already on.
 */
using UnityEngine;
using UnityEngine.UI;

class TitleEntity : AEntity
{
    [SerializeField]
    private Toggle m_toggle;
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Transform Onlock;
    [SerializeField]
    private Button Equipment_Btn;

    [SerializeField]
    private Button TakeOff;

    [SerializeField]
    private Image notiy;

    private AchievementInfo m_info;
    private System.Action<AchievementInfo> OnFoucesTitleChangeCallBack;
    private System.Action<AchievementInfo, bool> OnEquipmentClickCallBack;

    private void Awake()
    {
        m_toggle.onValueChanged.AddListener(OnTogValueChange);
        Equipment_Btn.onClick.AddListener(OnEquipmentClick);
        TakeOff.onClick.AddListener(OnTakeOffClick);
    }

    public override void Init()
    {

    }

    public void Init(AchievementInfo info, System.Action<AchievementInfo> OnFoucesTitleChangeCallBack, System.Action<AchievementInfo, bool> OnEquipmentClickCallBack, ToggleGroup group)
    {
        // With a shared group, at most one row's toggle is on at a time.
        m_toggle.group = group;
        this.OnEquipmentClickCallBack = OnEquipmentClickCallBack;
        this.OnFoucesTitleChangeCallBack = OnFoucesTitleChangeCallBack;
        m_info = info;
        UpdataUi();
    }

    private void OnTakeOffClick()
    {
        // Take-off clears the selection and the effect here and then reports false. Equipping only
        // reports true and leaves the selecting to the receiver.
        m_info.titleInfo.UnSelect();
        m_info.titleInfo.RemoveEffector();
        OnEquipmentClickCallBack?.Invoke(m_info, false);
    }

    private void OnEquipmentClick()
    {
        OnEquipmentClickCallBack?.Invoke(m_info, true);
    }

    public void UpdataUi()
    {

        m_icon.sprite = m_info.titleInfo.Icon;
        name.text = m_info.titleInfo.NameTitle;

        Onlock.gameObject.SetActive(m_info.titleInfo.Lock);
        // Equip shows only for titles that are unlocked and not selected, and take-off shows
        // whenever the title is selected.
        Equipment_Btn.gameObject.SetActive(!m_info.titleInfo.Lock && !m_info.titleInfo.Selected);
        TakeOff.gameObject.SetActive(m_info.titleInfo.Selected);
        // The notice dot marks a reward that can be claimed but has not been claimed yet.
        notiy.gameObject.SetActive(m_info.Canclaim && !m_info.Claimed);
    }

    private void OnTogValueChange(bool result)
    {
        Debug.Log("onToggleO:      " + result + " ----------------------- ");
        if (result)
        {
            OnFoucesTitleChange();
        }
    }

    private void OnFoucesTitleChange()
    {
        OnFoucesTitleChangeCallBack?.Invoke(m_info);
    }


    public void FoucsOn()
    {
        // Setting isOn to the value it already has fires no change event, so when the toggle is
        // already on the handler is called directly to still report focus.
        if (m_toggle.isOn)
        {
            OnTogValueChange(true);
        }
        else
            m_toggle.isOn = true;
        UpdataUi();
    }
}
