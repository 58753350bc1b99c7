/*
 * A selectable border row in a profile picker, where the row's position among its siblings is the
 * border index used with GameData and the notification lists. A row that is still locked shows a
 * block frame and a half-transparent border, and clicking it only opens the warning. Clicking an
 * unlocked row moves the highlight frame and scan bar onto it, stores the choice, clears its
 * notification markers and pushes the sprite to the zone page and the profile. An unlock event
 * carrying an index clears the lock on the matching row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BorderItem : MonoBehaviour
{
    [SerializeField] private Image imgBorder;

    [SerializeField] private Image imgBlockFrame;

    [SerializeField] private Image imgNotice;

    [SerializeField] private GameObject frame;
    
    [SerializeField] private Image scanProcessBar;

    [SerializeField]
    private Button OnClickBorder;
    
    [SerializeField]
    public ChangeAvatarWarning warning;

    private bool firstTab = false;
    
    private const string DisableBorder = "DisableBorder";

    private int changedBorder;

    private void Awake()
    {
        OnClickBorder.onClick.AddListener(OnSelect);
        EventDispatcher.AddListener(EventKey.OnUnLockBorder, DisableLockFrameBorder);
        // A border owned before this row existed shows unlocked too.
        if (SingletonBind<GameData>.Instance.HasBorderAvatar(transform.GetSiblingIndex()))
            DisableLockFrameBorder(transform.GetSiblingIndex());
        StateBorder();
    }

    private void OnEnable()
    {
        StateBorder();
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first-change handling
        // further down stays pending until a selection writes 1.
        changedBorder = PlayerPrefs.GetInt(DisableBorder);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnUnLockBorder, DisableLockFrameBorder);
    }

    public void Init(Sprite imgBorder1, Sprite imgBlockFrame1, Sprite imgNotice1)
    {
        imgBorder.sprite = imgBorder1;
        imgBlockFrame.sprite = imgBlockFrame1;
        imgNotice.sprite = imgNotice1;
    }

    public void StateBorder()
    {
        // activeInHierarchy also turns false when a parent is inactive, so the lock check depends
        // on the whole chain being active.
        if (imgBlockFrame.gameObject.activeInHierarchy)
        {
            SetAlpha(0.5f);
            return;
        }

        SetAlpha(1f);
    }

    private void CheckShowNotice()
    {
    }

    private void OnSelect()
    {
        if (imgBlockFrame.gameObject.activeInHierarchy)
        {
            warning.Init();
            return;
        }

        // firstTab is per instance, so each row lowers the shared counter at most once while it
        // exists; the result is clamped, so 1 becomes 0 and 0 stays 0.
        if (!firstTab)
        {
            int count = PlayerPrefs.GetInt("NotificationBorder");
            PlayerPrefs.SetInt("NotificationBorder", count > 0 ? count - 1 : 0);
            firstTab = true;
            PageManager.Instance.PlayerProfile.CheckNotificationProfile();
        }
        // Both objects are reparented under this row and placed at fixed local offsets, so they
        // appear over the clicked row.
        frame.transform.parent = gameObject.transform;
        frame.transform.localPosition = Vector3.zero + new Vector3(-1.77f, 0,0);
        frame.SetActive(true);
        scanProcessBar.transform.parent = gameObject.transform;
        scanProcessBar.transform.localPosition = new Vector3(0, -30, 0);
        scanProcessBar.gameObject.SetActive(true);
        scanProcessBar.gameObject.GetComponent<Animator>().enabled = true;

        SingletonBind<GameData>.Instance.SetCurrentBorder(transform.GetSiblingIndex());
        SingletonBind<GameData>.Instance.SetBorderNotice(transform.GetSiblingIndex(), true);
        
        GameObject obj = PageManager.Instance.PlayerProfile.iconNotifyBorder[transform.GetSiblingIndex()];
        if (obj.activeInHierarchy)
        {
            obj.SetActive(false);
        }
        
        string str = PlayerPrefs.GetString("NoticeAvatarBorder");
        // The marker for a border is its index plus 5 as text, so row 2 looks for "7"; Replace
        // strips every occurrence of that text from the stored string.
        string value = (transform.GetSiblingIndex() + 5).ToString();
        if (str.Contains(value))
        {
            str = str.Replace(value, "");
            PlayerPrefs.SetString("NoticeAvatarBorder", str);
        }
        
        var border = SingletonBind<GameData>.Instance.GetCurrentBorderSprite();
        SingletonBind<GameData>.Instance.SetCurrentBorder(SingletonBind<GameData>.Instance.GetCurrentBorder());
        PageManager.Instance.ZonePage.ModeGroupObj.InfoAvatar.spriteBorder.sprite = border;
        PageManager.Instance.PlayerProfile.spriteBorder.sprite = border;
        
        if (!PlayerPrefs.HasKey("OnChangeBorder"))
        {
            PlayerPrefs.SetInt("OnChangeBorder", 1);
        }
        PageManager.Instance.PlayerProfile.SetScaleProfile();

        // changedBorder is only re-read in OnEnable, so it keeps the value read when the row was
        // last enabled.
        if (changedBorder == 0)
        {
            PlayerPrefs.SetInt(DisableBorder, 1);
            PageManager.Instance.PlayerProfile.ChangeAlpha(255f);
        }
    }

    private void DisableLockFrameBorder(object param)
    {
        // The event parameter must be a boxed int, or the cast throws; other rows ignore indices
        // that aren't theirs.
        if ((int)param != transform.GetSiblingIndex())
            return;
        imgBlockFrame.gameObject.SetActive(false);
        StateBorder();
    }

    /// <summary>
    /// Only the alpha channel is replaced; the border's RGB tint is kept.
    /// </summary>
    private void SetAlpha(float alpha)
    {
        Color color = imgBorder.color;
        color.a = alpha;
        imgBorder.color = color;
    }
}
