using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward popup of the titles window. Soul and gem rewards are granted by the caller, which adds
/// them to rewardData before Show; memory rewards are rolled and saved by GetRandomMemory. It
/// closes on any click inside its own rect.
/// </summary>
public class RewardAchievement2019Popup : MonoBehaviour
{
    public static RewardAchievement2019Popup Instance;

    /// <summary>
    /// Rewards waiting to be shown; cleared when the popup closes.
    /// </summary>
    public List<RewardInfo> rewardData = new List<RewardInfo>();

    [SerializeField] private Image Icon;
    [SerializeField] private TextMeshProUGUI number;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the first entry of the last reward added; with none, the memory roll's icon and count
    /// stay.
    /// </summary>
    public void Show()
    {
        if (rewardData.Count > 0)
        {
            var reward = rewardData[rewardData.Count - 1].rewardEventDatas[0];
            Icon.sprite = reward.GetIcon();
            number.text = reward.GetStringvalue(1, reward.indexHero);
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Rolls nummemory pieces, each one of seven heroes, and saves each one.
    /// </summary>
    public void GetRandomMemory(int nummemory)
    {
        for (int i = 0; i < nummemory; i++)
        {
            var random = Random.Range(0, 7);
            PrefData.UpdateMemory(random, 1, true);
            Icon.sprite = SingletonFree<GameResources>.Instance.PlayerDatas.GetSpriteMemory(random);
        }
        number.text = nummemory.ToString();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetComponent<RectTransform>(),
                Input.mousePosition, Camera.current))
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        rewardData.Clear();
    }
}
