using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gift pack page opened from the zone page: one content per pack group, switched by tabs. The
/// buy buttons (OnBtnBuyLoad) and the confirm popup read and write the pack being bought through
/// Instance.
/// </summary>
[RequireComponent(typeof(PackGroupDifferentSystemDeal))]
public class PackGroup : PageBase
{
    public static PackGroup Instance;

    public PopUpComfirmPack ConfirmPack;
    /// <summary>
    /// Shown once a pack is bought, in place of the contents.
    /// </summary>
    public GameObject choosePack;
    public List<GameObject> ContentPack;

    /// <summary>
    /// The pack being bought: its group, its entry and its price entry in PackData.
    /// </summary>
    [HideInInspector] public int GroupPackConfirm;
    [HideInInspector] public int PackConfirm;
    [HideInInspector] public int indexConfirm;
    /// <summary>
    /// The group whose content shows.
    /// </summary>
    [HideInInspector] public int indexGroup;

    private IDealDifferentSystemEvent<int, bool> eventHappen;

    public PackData PackData => SingletonBind<GameData>.Instance.PackData;

    public override void Awake()
    {
        // Set first, so the buy buttons of the contents find the page in their own Awake.
        Instance = this;
        base.Awake();
        eventHappen = GetComponent<DifferentSystemBase<int, bool>>();
    }

    /// <summary>
    /// The platform part picks the first tab on every enable.
    /// </summary>
    private void OnEnable()
    {
        eventHappen.OnEventHappen("OnEnable");
    }

    public void OnTabSelect(int index)
    {
        indexGroup = index;
        for (int i = 0; i < ContentPack.Count; i++)
        {
            ContentPack[i].SetActive(i == index);
        }
    }

    public override void OnBackButtonClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            Hide();
            PageManager.Instance.ZonePage.Show();
        });
    }
}
