/*
 * Shows the details of one title that is backed by an achievement: its name, effect text, unlock
 * condition, a progress bar, and which of the claim, claimed, progress and selected markers apply.
 * The owner passes a claim callback to Init. UpDataUi stores the info it is given and redraws from
 * it, and a claim click hands that stored info back to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleAchievement : MonoBehaviour
{
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text attribute;
    [SerializeField]
    private Text unlockCondition;
    [SerializeField]
    private Image imgprogress;
    [SerializeField]
    private Text textprogress;

    [SerializeField]
    private Button Claim;

    [SerializeField]
    private Transform Claimed;

    [SerializeField]
    private Transform Progress;


    [SerializeField]
    private Transform Select;



    [SerializeField]
    private List<Transform> needHideTrs;

    private AchievementInfo m_info;

    private System.Action<AchievementInfo> OnClaimClickCallBack;


    private void Awake()
    {
        Claim.onClick.AddListener(OnClaimClick);
    }

    public void Init(System.Action<AchievementInfo> OnClaimClickCallBack)
    {
        this.OnClaimClickCallBack = OnClaimClickCallBack;
    }

    public void UpDataUi(AchievementInfo info)
    {
        Debug.Log("设置成就显示信息:    " + info);
        m_info = info;
        if (m_info != null)
        {
            name.text = info.titleInfo.NameTitle;
            attribute.text = info.titleInfo.Description;
            unlockCondition.text = info.Description;
            // The int casts to float keep the division from truncating, so 3 of 4 gives a fill of
            // 0.75 instead of 0.
            imgprogress.fillAmount = (float)info.Progress / (float)info.Needed;
            textprogress.text = info.Progress.ToString() + "/" + info.Needed;

            // Exactly one of these three is active: Claim when the reward is claimable but
            // unclaimed, Claimed once it is claimed, and Progress otherwise.
            Claim.gameObject.SetActive(info.Canclaim && !info.Claimed);
            Claimed.gameObject.SetActive(info.Claimed);
            Progress.gameObject.SetActive(!info.Canclaim && !info.Claimed);
            Select.gameObject.SetActive(info.titleInfo.Selected);
        }
        // This also runs when info is null, so a null info hides every transform in needHideTrs
        // and leaves the text fields as they were.
        SetIsDisappear();
    }
    public void SetIsDisappear()
    {
        for (int i = 0; i < needHideTrs.Count; i++)
        {
            needHideTrs[i].gameObject.SetActive(m_info != null);
        }
    }


    public void OnClaimClick()
    {
        // Passes whatever info was last given to UpDataUi, and that may be null.
        OnClaimClickCallBack?.Invoke(m_info);
    }
}
