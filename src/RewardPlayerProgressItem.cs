using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward row of the player's level progression (every fifth level). Its button claims the
/// level's reward through GameData.ClaimReward once the level is reached, and shows the claim
/// panel with the row's rewards.
/// </summary>
public class RewardPlayerProgressItem : MonoBehaviour
{
    [SerializeField] private Image imgReward1;
    [SerializeField] private Image imgReward2;
    [SerializeField] private Text txtLevel;
    [SerializeField] private Button btnClaim;
    [SerializeField] private GameObject objClaimed;

    private int _levelID;

    private void Awake()
    {
        btnClaim.onClick.AddListener(OnClaimClick);
    }

    public void Init(int levelID, Sprite reward1, Sprite reward2)
    {
        _levelID = levelID;
        imgReward1.sprite = reward1;
        imgReward2.sprite = reward2;
        txtLevel.text = levelID.ToString();
        UpdateClaimState();
    }

    /// <summary>
    /// The button works only while the reward is claimable; a claimed reward shows its mark.
    /// </summary>
    public void UpdateClaimState()
    {
        var reward = Array.Find(SingletonBind<GameData>.Instance.GetRewardLevel(), x => x.ID == _levelID);
        btnClaim.interactable = SingletonBind<GameData>.Instance.ClaimableReward(_levelID);
        objClaimed.SetActive(reward.Claimed);
    }

    /// <summary>
    /// ClaimReward unlocks the avatar and border rewards; the gem and soul rewards of the level
    /// are paid here.
    /// </summary>
    private void OnClaimClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (!SingletonBind<GameData>.Instance.ClaimReward(_levelID))
            return;

        var level = SingletonBind<GameData>.Instance.lvProgressData.Datas.Find(x => x.ID == _levelID);
        foreach (var infor in level.RewardInfors)
        {
            if (infor.type == LevelProgressData.RewardType.Gem)
            {
                PrefData.UpdateGem(infor.count, true);
            }
            else if (infor.type == LevelProgressData.RewardType.Soul)
            {
                PrefData.UpdateSoul(infor.count, true);
            }
        }

        UpdateClaimState();

        // Each panel entry is cloned before its row's rewards are written, so a row's rewards stand in the
        // next entry: level 5 is entry 1, level 10 entry 2, and the last row the template, added last.
        var container = RewardPlayerProgressContainer.Instance;
        container.claimPanelPrefab.SetActive(true);
        container.rewardDisplayOnPanel[_levelID / 5].SetActive(true);
    }
}
