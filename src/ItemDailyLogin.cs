using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the daily login calendar, filled by DailyLoginPage. Its claimed mark shows when
/// the page reports this slot's reward as claimed.
/// </summary>
public class ItemDailyLogin : MonoBehaviour
{
    public Text TxtNumber;
    public Image ImgIcon;
    public TypeItems TypeItem;
    /// <summary>
    /// 1-based slot number, the DayReward value the page reports when this slot is claimed.
    /// </summary>
    public int Id;
    public Text TxtDay;
    public Image ImgClamp;

    private void Awake()
    {
        DailyLoginPage.RewardEvent += OnReward;
    }

    private void OnDestroy()
    {
        // The page rebuilds its slots by destroying them, and the event is static.
        DailyLoginPage.RewardEvent -= OnReward;
    }

    private void OnReward(int day)
    {
        if (day == Id)
        {
            ImgClamp.gameObject.SetActive(true);
        }
    }
}
