/*
 * One row of the quest list: UpdateUI takes a QuestEventInfo from QuestView, fills text, progress
 * bar, icon and claim button, and hides the row for the BigEvent quest. Claiming marks the quest
 * claimed, grants its first reward and dispatches ClaimMissionMember, which EventPage uses to add
 * event progress.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class QuestItem : Item
{
    public QuestEventInfo questEventInfo;
    private QuestView questView;
    

    [SerializeField] private TextMeshProUGUI name;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI progress;
    [SerializeField] private TextMeshProUGUI claimText;
    [SerializeField] private Image Icon;
    [SerializeField] private Image imgprogress;
    [SerializeField] private Button btnClaim;


    void Awake()
    {
        btnClaim.onClick.AddListener(() => Claim());
    }
    private void OnEnable()
    {
        // Rows that can still be claimed move to the top of their parent each time they are
        // enabled.
        if (btnClaim.interactable)
        {
            this.transform.SetAsFirstSibling();
        }
    }

    public override void UpdateUI(View view, object data)
    {
        base.UpdateUI(view, data);
        questEventInfo = (QuestEventInfo)data;
        questView = (QuestView)view;
        if (questEventInfo.ID == QuestID.BigEvent)
        {
            gameObject.SetActive(false);
        }
        UpdateUI2();
    }


    public void UpdateUI2()
    {
        name.text = questEventInfo.Name;

        description.text = questEventInfo.Description;

        progress.text = string.Format($"{questEventInfo.Progress}/{questEventInfo.Count}");

        imgprogress.fillAmount = (float)questEventInfo.Progress / (float)questEventInfo.Count;

        Icon.sprite = questEventInfo.Icon;

        btnClaim.interactable = questEventInfo.canClaim;

        // Progress at or above Count while not claimable means it was already claimed, so that
        // label is shown; anything else shows the claim label.
        if(questEventInfo.Progress >= questEventInfo.Count && !questEventInfo.canClaim)
        {
            claimText.text = "已领取";
        }
        else
        {
            claimText.text = "领取";
        }
    }

    void Claim()
    {
        questEventInfo.Claim();
        UpdateUI2();
        questEventInfo.rewardInfo.rewardEventDatas[0].GetReward(1);
        EventDispatcher.Dispatch(EventKey.ClaimMissionMember);
        claimText.text ="已领取";
    }
}
