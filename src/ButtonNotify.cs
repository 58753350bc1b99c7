using UnityEngine;

/// <summary>
/// The red dot on the achievement button. It follows the "NotificationAchiement" flag that
/// DailyQuestStatitic keeps: 1 while an achievement can be claimed.
/// </summary>
public class ButtonNotify : MonoBehaviour
{
    public static ButtonNotify Ins;

    public GameObject Notify;

    private void Awake()
    {
        Ins = this;
    }

    private void OnEnable()
    {
        UpdateNotify();
    }

    /// <summary>
    /// Counts the claimable achievements again, then shows or hides the dot.
    /// </summary>
    public void CheckNotifi()
    {
        DailyQuestStatitic.Instance.CheckNotifyAchiement();
        UpdateNotify();
    }

    private void UpdateNotify()
    {
        Notify.SetActive(PlayerPrefs.GetInt("NotificationAchiement") == 1);
    }
}
