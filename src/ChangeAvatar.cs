/*
 * A panel with avatar and border tabs and a single change button. A tab click moves its group and
 * then the button to the end of the sibling order so both draw on top, and records which tab is
 * active. The button reads the current avatar or border from GameData and copies its sprite to the
 * zone page and profile displays. It then rescales both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeAvatar : MonoBehaviour
{
    private bool IsChange = false;

    [SerializeField] private Button btnChange;

    [SerializeField] private GameObject avatarTab;

    [SerializeField] private GameObject borderTab;

    [SerializeField] private GameObject avatarGroup;
    
    [SerializeField] private GameObject borderGroup;
    
    [SerializeField] private GameObject avatarPanel;
    
    [SerializeField] private GameObject borderPanel;
    

    private bool OnBorderPanel;

    public void Awake()
    {
        btnChange.onClick.AddListener(OnButtonChange);
    }

    private void Start()
    {
        // Being the last sibling makes the panel draw above the other children of its parent.
        transform.SetAsLastSibling();
        avatarTab.GetComponent<Button>().onClick.AddListener(OnClickAvatarTab); 
        borderTab.GetComponent<Button>().onClick.AddListener(OnClickBorderTab);
    }
    
    /// <summary>
    /// アバタータブを押した際の処理
    /// </summary>
    private void OnClickAvatarTab()
    {
        avatarGroup.GetComponent<RectTransform>().SetAsLastSibling();
        // The button is moved after the group so the newly raised group does not cover it.
        btnChange.GetComponent<RectTransform>().SetAsLastSibling();
        OnBorderPanel = false;
    }
    
    /// <summary>
    /// ボーダータブを押した際の処理
    /// </summary>
    private void OnClickBorderTab()
    {
        borderGroup.GetComponent<RectTransform>().SetAsLastSibling();
        btnChange.GetComponent<RectTransform>().SetAsLastSibling();
        OnBorderPanel = true;
    }

    private void OnEnable()
    {
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnButtonChange()
    {
        // OnBorderPanel starts false, so the avatar branch is assumed until the border tab is
        // clicked. With the avatar tab active but no owned avatar, the else-if can still apply the
        // border if one is owned.
        if (!OnBorderPanel && SingletonBind<GameData>.Instance.GetCurrentOwnedAvatar() > 0)
        {
            var avatar = SingletonBind<GameData>.Instance.GetCurrentAvatarSprite();
            SingletonBind<GameData>.Instance.SetCurrentAvatar(SingletonBind<GameData>.Instance.GetCurrentAvatar());
            PageManager.Instance.ZonePage.ModeGroupObj.InfoAvatar.spriteAvatar.sprite = avatar;
            PageManager.Instance.PlayerProfile.spriteAvatar.sprite = avatar;
            // The flag is only written once; later changes leave it at 1.
            if (!PlayerPrefs.HasKey("OnChangeAvatar"))
            {
                PlayerPrefs.SetInt("OnChangeAvatar", 1);
            }
        }
        else if(SingletonBind<GameData>.Instance.GetCurrentOwnedBorder() > 0)
        {
            var border = SingletonBind<GameData>.Instance.GetCurrentBorderSprite();
            SingletonBind<GameData>.Instance.SetCurrentBorder(SingletonBind<GameData>.Instance.GetCurrentBorder());
            PageManager.Instance.ZonePage.ModeGroupObj.InfoAvatar.spriteBorder.sprite = border;
            PageManager.Instance.PlayerProfile.spriteBorder.sprite = border;
            if (!PlayerPrefs.HasKey("OnChangeBorder"))
            {
                PlayerPrefs.SetInt("OnChangeBorder", 1);
            }
        }
        else
        {
            // With nothing owned, the rescale below is skipped as well.
            return;
        }

        PageManager.Instance.PlayerProfile.SetScaleProfile();
        PageManager.Instance.ZonePage.ModeGroupObj.InfoAvatar.SetScaleProfile();
    }
}
