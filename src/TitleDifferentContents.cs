/*
 * Builds and keeps one list of title rows for a given set of achievements, with the rows pooled
 * through an EntityManager, and tracks which row has focus. Init stores the callbacks and rebuilds
 * the rows only when the number of infos has changed. It then refreshes every live row and asks
 * for a default focus, which Update applies on the next frame. Focus changes reported by the rows
 * are recorded and passed on to the owner's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleDifferentContents : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup group;
    [SerializeField]
    private TitleToggleType type;
    EntityManager manager;
    [SerializeField]
    private TitleEntity entitySample;
    [SerializeField]
    private Transform SetEntityTrs;

    private List<AchievementInfo> m_infos = new List<AchievementInfo>();

    private Dictionary<AchievementInfo, TitleEntity> dics = new Dictionary<AchievementInfo, TitleEntity>();

    private System.Action<AchievementInfo> OnFoucesTitleChangeCallBack;
    private System.Action<AchievementInfo, bool> OnEquipmentClickCallBack;

    private bool isNeedNewTitleRoof;

    private void Awake()
    {
        // The sample row is hidden so that only the copies made by the manager show in the list.
        entitySample.gameObject.SetActive(false);
        manager = new EntityManager(entitySample);
    }

    private bool isstart;
    private void Update()
    {
        if (isstart)
        {
            SetDefaultOnToggle_On();
            isstart = false;
        }
    }

    public void Init(List<AchievementInfo> m_infos, System.Action<AchievementInfo> OnFoucesTitleChangeCallBack, System.Action<AchievementInfo, bool> OnEquipmentClickCallBack, bool IsRoof)
    {
        isNeedNewTitleRoof = IsRoof;
        this.OnFoucesTitleChangeCallBack = OnFoucesTitleChangeCallBack;
        this.OnEquipmentClickCallBack = OnEquipmentClickCallBack;
        // The rebuild depends on the count alone: a list of the same length keeps the old rows and
        // the old m_infos, even if it holds different items.
        if (this.m_infos.Count != m_infos.Count)
        {
            this.m_infos = m_infos;
            UpdataUi();
        }
        InitAllChild();
        SetDefaultOnToggle();
    }

    AchievementInfo foucs;
    private void OnFoucesTitleChange(AchievementInfo info)
    {
        foucs = info;
        OnFoucesTitleChangeCallBack?.Invoke(info);

    }

    public void SetDefaultOnToggle()
    {
        // The focus is not applied here. The flag makes the next Update call SetDefaultOnToggle_On
        // once.
        isstart = true;
    }
    private void SetDefaultOnToggle_On()
    {
        // Focus falls back in this order: the last focused info, then the first child under
        // SetEntityTrs, then a null focus sent to the owner.
        group.SetAllTogglesOff();
        if (foucs != null)
            dics[foucs].FoucsOn();
        else if (SetEntityTrs.childCount > 0)
        {
            SetEntityTrs.GetChild(0).GetComponent<TitleEntity>().FoucsOn();
        }
        else
        {
            OnFoucesTitleChange(null);
        }
    }

    private void UpdataUi()
    {
        dics.Clear();
        manager.DestoryAll();
        for (int i = 0; i < m_infos.Count; i++)
        {
            TitleEntity entity = GetTitleEntity();
            entity.Init(m_infos[i], OnFoucesTitleChange, OnEquipmentClickCallBack, group);
            dics.Add(m_infos[i], entity);
            // When IsRoof is true, rows with a pending notice move to the top. A later one moved
            // lands above the earlier ones, so those rows end up in reverse order.
            if (m_infos[i].titleInfo.NoticeStatus && isNeedNewTitleRoof)
            {
                entity.transform.SetAsFirstSibling();
            }
        }
    }

    private void InitAllChild()
    {

        for (int i = 0; i < manager.inUse.Count; i++)
        {
            ((TitleEntity)manager.inUse[i]).UpdataUi();
        }
    }
    private TitleEntity GetTitleEntity()
    {
        // Each new row is given the shared manager and has its scale reset to one after being
        // parented under SetEntityTrs.
        TitleEntity entity = (TitleEntity)manager.Creat(SetEntityTrs);
        entity.SetManager(manager);
        entity.transform.localScale = Vector3.one;
        return entity;
    }

    public void FoucsTitile(AchievementInfo info)
    {
        // Throws KeyNotFoundException if this list built no row for the info.
        dics[info].FoucsOn();
    }
}
