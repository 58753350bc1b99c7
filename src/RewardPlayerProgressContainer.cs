/*
 * Builds the level-reward strip once in Awake, one RewardPlayerProgressItem per fifth level entry
 * (indexes 4, 9, 14 and so on), each with two reward sprites. It also builds a hidden reward
 * display for the panel list. OnEnable refreshes every item's claim state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardPlayerProgressContainer : MonoBehaviour
{
    [SerializeField] private RewardsImageData rewardImgData;
    [SerializeField] private RewardPlayerProgressItem rewardItemPrefab;
    [SerializeField] private Transform container;
    [SerializeField] private int expValue;

    //clainPanel
    public GameObject claimPanelPrefab;

    //RewardDisplayPanel
    [SerializeField] private GameObject rewardDisplayPrefab;
    [SerializeField] private Image imgRewardDisplay1;
    [SerializeField] private Image imgRewardDisplay2;

    [SerializeField] private TextMeshProUGUI txtRewardDisplay1;
    [SerializeField] private TextMeshProUGUI txtRewardDisplay2;
    [SerializeField] private Transform containerRewardDisplayOnPanel;
    public static RewardPlayerProgressContainer Instance;

    [HideInInspector] public List<GameObject> rewardDisplayOnPanel;
    private List<RewardPlayerProgressItem> rewardItems;

    /// <summary>
    /// Editor context-menu command that adds expValue experience through GameData.
    /// </summary>
    [ContextMenu("AddExp")]
    private void AddExp()
    {
        SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(expValue);
    }

    [ContextMenu("Upgrade")]
    private void Upgrade()
    {
        SingletonBind<GameData>.Instance.UpgradeLvProgress();
    }

    private void Awake()
    {
        Instance = GetComponent<RewardPlayerProgressContainer>();
        rewardItems = new List<RewardPlayerProgressItem>();
        var dataInfors = SingletonBind<GameData>.Instance.lvProgressData.Datas;  
        for (int i = 4; i < dataInfors.Count; i += 5)
        {
            // Index 4 is level 5, the first reward level. That item is the serialized object
            // itself, and later items are clones under container.
            var item = i == 4? rewardItemPrefab : Instantiate(rewardItemPrefab, container);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            // Indexes 0 and 1 are read unconditionally, so each reward entry needs at least two
            // RewardInfors.
            var data = dataInfors[i].RewardInfors;
            var spriteReward1 = GetSpriteBaseOnReward(data[0].type, i + 1);
            var spriteReward2 = GetSpriteBaseOnReward(data[1].type, i + 1);
            item.Init(dataInfors[i].ID, spriteReward1, spriteReward2);
            rewardItems.Add(item);

            var rewardDisplay = Instantiate(rewardDisplayPrefab, containerRewardDisplayOnPanel);
            rewardDisplay.transform.localScale = Vector3.one;
            rewardDisplay.transform.localPosition = Vector3.zero;
            imgRewardDisplay1.sprite = spriteReward1;
            imgRewardDisplay2.sprite = spriteReward2;
            txtRewardDisplay1.text =1.ToString();
            txtRewardDisplay2.text = data[1].count.ToString();
            rewardDisplay.SetActive(false);
            rewardDisplayOnPanel.Add(rewardDisplay);
        }
        // The template is appended after its copies, so the list holds one more object than there
        // are items.
        rewardDisplayOnPanel.Add(rewardDisplayPrefab);
    }

    private void OnEnable()
    {
        foreach (var item in rewardItems)
        {
            item.UpdateClaimState();
        }
    }

    /// <summary>
    /// Picks images by the tens of the level number, counted differently for each kind. Level 5
    /// gives border 0 and avatar 0, and level 20 gives border 1 and avatar 2. Other types fall back
    /// to the soul sprite.
    /// </summary>
    private Sprite GetSpriteBaseOnReward(LevelProgressData.RewardType type, int levelID)
    {
        if (type == LevelProgressData.RewardType.UnlockBorder)
        {
            return rewardImgData.GetBorderImage((levelID-1) / 10);
        }
        else if (type == LevelProgressData.RewardType.UnlockAvatar)
        {
            return rewardImgData.GetAvatarImage(levelID / 10);
        }
        else if (type == LevelProgressData.RewardType.Gem)
        {
            return rewardImgData.GemSprite;
        }
        else
        {
            return rewardImgData.SoulSprite;
        }
    }
}
