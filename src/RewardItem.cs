/*
 * A list row for one RewardEventData: UpdateUI stores the data and sets the icon and the value
 * text from GetIcon and GetStringvalue, passing 1 and its indexHero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : Item
{
   
    private RewardEventData questEventData;
    private RewardView rewardView;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI num;
   

    public override void UpdateUI(View view, object data)
    {
        base.UpdateUI(view, data);
        questEventData = (RewardEventData)data;
        UpdateUI();
    }

    public void UpdateUI()
    {
        icon.sprite = questEventData.GetIcon();
        num.text = questEventData.GetStringvalue(1, questEventData.indexHero);
    }
}
