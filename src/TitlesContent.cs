/*
 * Switches between the owned-titles list and the all-titles list. Init gives each tab toggle the
 * type-change handler and the default type, so the default tab at once calls OnShowTypeChange.
 * That records the current type, hides the other list and re-initialises the chosen one from the
 * shared achievement data. Focus requests go to whichever list matches the recorded type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitlesContent : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup group;
    [SerializeField]
    private TitleDifferentContents AllTitleTrs;
    [SerializeField]
    private TitleDifferentContents OwnTitleTrs;
    [SerializeField]
    private TitleToggleType defaultType;
    [SerializeField]
    private List<TitleTypeToggle> togs;

    private System.Action<AchievementInfo> OnFoucesTitleChangeCallBack;
    private System.Action<AchievementInfo, bool> OnEquipmentClickCallBack;
    private TitleToggleType nowShowType;
    public void Init(System.Action<AchievementInfo> OnFoucesTitleChange, System.Action<AchievementInfo, bool> OnEquipmentClickCallBack)
    {
        this.OnEquipmentClickCallBack = OnEquipmentClickCallBack;
        OnFoucesTitleChangeCallBack = OnFoucesTitleChange;
        foreach (var item in togs)
        {
            item.Init(OnShowTypeChange, defaultType);
        }
    }

    public void UpdataChildUi()
    {
        // Runs the current type's setup again so the visible list redraws its rows from the latest
        // data.
        OnShowTypeChange(nowShowType);
    }

    public void OnShowTypeChange(TitleToggleType showtype)
    {
        nowShowType = showtype;
        switch (showtype)
        {
            case TitleToggleType.OwnToggle:
                ShowOwnToggles();
                break;
            case TitleToggleType.AllToggle:
                ShowAllToggles();
                break;
            default:
                break;
        }
    }

    private void ShowOwnToggles()
    {
        List<AchievementInfo> ownInfos = new List<AchievementInfo>();
        foreach (var item in PublicUiConfig.Instance.achievedata.AchivementDatas)
        {
            if (!item.titleInfo.Lock)
            {
                ownInfos.Add(item);
            }
        }
        AllTitleTrs.gameObject.SetActive(false);
        // True lets rows with a pending notice move to the top, and only in the own list.
        OwnTitleTrs.Init(ownInfos, OnFoucesTitleChangeCallBack, OnEquipmentClickCallBack, true);
        OwnTitleTrs.gameObject.SetActive(true);
    }

    private void ShowAllToggles()
    {
        OwnTitleTrs.gameObject.SetActive(false);
        AllTitleTrs.Init(PublicUiConfig.Instance.achievedata.AchivementDatas, OnFoucesTitleChangeCallBack, OnEquipmentClickCallBack, false);
        AllTitleTrs.gameObject.SetActive(true);
    }

    public void FoucsTitile(AchievementInfo info)
    {
        ((nowShowType == TitleToggleType.OwnToggle) ? OwnTitleTrs : AllTitleTrs).FoucsTitile(info);
    }
}
