/*
 * A reward popup reached through a static instance. It is hidden on Awake and shown by Init with
 * an icon, a count, and an optional claim button and tip. The BuyType overload picks the icon by
 * index, 0 for soul and 1 for gem, and other types show nothing. The close button and the
 * background both hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PanelReward : MonoBehaviour
{


    [SerializeField]
    private Image iconReward;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Button close;

    [SerializeField]
    private Sprite[] icons;

    [SerializeField]
    private Button claim;

    [SerializeField]
    private Button panelBG;

    [SerializeField]
    private Text Tips;

    private static UI_PanelReward instance;



    public static UI_PanelReward Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
       gameObject.SetActive(false);
        close.onClick.AddListener(Close);
        panelBG.onClick.AddListener(Close);
    }
    public void Init(int count, Sprite icon, bool isShowBtn, bool isShowTips = false, string showTxt = "")
    {
       
        iconReward.sprite = icon;
        countText.text = count.ToString();
        gameObject.SetActive(true);
        claim.gameObject.SetActive(isShowBtn);
        Tips.gameObject.SetActive(isShowTips);
        // The tip text is set even when the tip is hidden, so the default empty text clears any
        // earlier tip.
        Tips.text = showTxt;
    }

    public void Init(BuyType buytype, int count)
    {
        switch (buytype)
        {
            case BuyType.Soul:
                Init(count, icons[0], false);
                break;
            case BuyType.Gem:
                Init(count, icons[1], false);
                break;
            default:
                break;

        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }


}
