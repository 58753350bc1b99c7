/*
 * Runs a lucky-wheel page. A spin from the free, video or gem button picks a slot by weighted
 * roll, turns SpinRect to it with two chained tweens, then shows a reward panel that ClampReward
 * turns into a granted item. IndexItemSpin and MemoryID carry the chosen slot and memory hero from
 * StartSpin through ActivePanelReward to CheckItemSpinDone. GameSave.IsUseSpin and the CountDown
 * timers gate the free spin. BackButtonController.Spinging and the disabled close button block
 * leaving in mid-spin.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
[RequireComponent(typeof(LuckSpinDifferentSysDeal))]
public class Luckyspin : PageBase
{
    public LocalCountDown CountDown;
    public LocalCountDown CountDown2;
    public LocalCountDown CountDownVideo;

    public LuckyspinData LuckyData;
    public LuckyspinData LuckyData1;
    public LuckyspinData LuckyData2;

    public RectTransform SpinRect;

    public Text TxtTime;
    public TextMeshProUGUI txtTimeFree;
    Vector3 vt_angle;
    float delta_angle, angle_default;
    private int IndexItemSpin;
    private int MemoryID;
    private CanvasGroup canvas;

    public bool isSpin;
    public Button ButtonSpin;
    public Button ButtonClose;

    public GameObject PanelReward;
    public GameObject PopupBuyGem;

    public Image IconItem;
    public Text TxtValueReward;
    /// <summary>
    /// Sibling component fetched in Awake. Its ResDataInit event can supply a replacement wheel
    /// data set.
    /// </summary>
    IDealDifferentSystemEvent<int, LuckyspinData> ievent;
    public override void Awake()
    {
        ievent = transform.GetComponent<DifferentSystemBase<int, LuckyspinData>>();
        LuckyspinData temp_promotionData = ievent.OnEventHappen("ResDataInit", null);
        // A null result keeps the LuckyData assigned in the Inspector.
        if (temp_promotionData)
        {
            LuckyData = temp_promotionData;
        }

        canvas = GetComponent<CanvasGroup>();
        angle_default = 360;
        // Degrees per slot: with 8 entries, 360 / 8 = 45. This runs after the data swap above, so
        // it matches the wheel that is actually used.
        delta_angle = angle_default / LuckyData.SpinDatas.Length;
        CountDown.OnTick += () =>
        {

        };

        // The free spin becomes available again when the shared spin-button timer finishes, but
        // the flag reads this page's own CountDown.
        BtnSpinController.Ins.CountDown.OnComplete += () =>
        {
            isSpin = CountDown.Done;
        };

        CountDownVideo.OnTick += () =>
        {
        };

        CountDownVideo.OnComplete += () =>
        {
        };
        DisiablePanel();

    }
    private void OnEnable()
    {
        canvas.alpha = 1;
        TopMenu.Instance?.SetAsSibling(false);
        PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(true);
        TopMenu.Instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -30);
        // The button and the label both follow IsUseSpin and are refreshed each time the page
        // opens.
        ButtonSpin.interactable = !GameSave.Instance.IsUseSpin;
        txtTimeFree.text = GameSave.Instance.IsUseSpin ? "今日免费次数已经用完" : "免费";
        Debug.Log((!GameSave.Instance.IsUseSpin).ToString() + " ----------------- ");
    }
    void OnDisable()
    {
        // ModeGroupObj is toggled off and then on, and coroutines are stopped inside the loading
        // callback, so a pending ActivePanelReward or DeactiveObject may never finish.
        BlackLoading.Instance.Loading(() =>
        {
            ZonePage.Instance.ModeGroupObj.gameObject.SetActive(false);
            ZonePage.Instance.ModeGroupObj.gameObject.SetActive(true);
            StopAllCoroutines();
        });
    }
    void Start()
    {
        // isSpin starts from whether the free-spin timer has already run out.
        isSpin = CountDown.Done;
        ButtonSpin.interactable = !GameSave.Instance.IsUseSpin;
        CheckDownCountDownVideo();
        if (isSpin)
        {
            BtnSpinController.Ins.TxtTime.text = string.Empty;
        }
    }
    void DisiablePanel()
    {
        PanelReward.SetActive(false);
        PopupBuyGem.SetActive(false);
    }
    void StartSpin(bool isCountDown = false)
    {
        // Hides the top menu and flags a spin in progress. Both are restored only after the tweens
        // end and the reward panel shows.
        TopMenu.Instance.SetActive(false);

        BackButtonController.Instance.Spinging = true;

        GameData.SaveAchievement.LuckyWheel++;
        GameData.SaveSetAchievement();


        // Only the free spin starts the cooldown and clears isSpin, so FreeSpinClick refuses
        // another spin until BtnSpinController's timer completes.
        if (isCountDown)
        {
            CountDown.StartCountDown(true);
            isSpin = false;
        }
        ButtonClose.interactable = false;
        GameSave.Instance.IsUseSpin = true;
        ButtonSpin.interactable = !GameSave.Instance.IsUseSpin;
        EventDispatcher.Dispatch(EventKey.OnRotate, null);
        // The slot is fixed before any motion, and IndexItemSpin keeps it for the reward panel and
        // the grant.
        int index = IndexItemSpin = GetIndex();
        // The first tween speeds up for 2 s to three turns back plus the slot offset. The second
        // slows down for 5 s to six turns plus the offset minus 22 degrees. With 45-degree slots
        // and index 2: -1080 + 90 = -990, then -2160 + 90 - 22 = -2092.
        DOTween.To(value =>
        {
            vt_angle.z = value;
            SpinRect.eulerAngles = vt_angle;
        }, SpinRect.eulerAngles.z, 0 - angle_default * 3 + (index * delta_angle), 2f)
            .SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                DOTween.To(value =>
                {
                    vt_angle.z = value;
                    SpinRect.eulerAngles = vt_angle;
                }, SpinRect.eulerAngles.z, 0 - angle_default * 6 + (index * delta_angle) - 22, 5f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        Debug.Log(LuckyData.SpinDatas[index].Species);
                        StartCoroutine(ActivePanelReward());
                        TopMenu.Instance.SetActive(true);
                    });
            });
    }
    /// <summary>
    /// Half a second after the wheel stops, fills the reward panel from the chosen slot and lets
    /// the back button work again.
    /// </summary>
    IEnumerator ActivePanelReward()
    {
        yield return new WaitForSeconds(0.5f);

        PanelReward.SetActive(true);
        if (LuckyData.SpinDatas[IndexItemSpin].Type == TypeItemSpin.RandomMemory)
        {
            // Gives 0 to 6: the hero whose memory is shown and granted in CheckItemSpinDone.
            MemoryID = Random.Range(0, 7);
            TxtValueReward.text = LuckyData.SpinDatas[IndexItemSpin].Value.ToString();
            IconItem.sprite = GameResources.Instance.PlayerDatas.GetSpriteMemory(MemoryID);
        }
        else
        {


            TxtValueReward.text = LuckyData.SpinDatas[IndexItemSpin].Value.ToString();
            IconItem.sprite = LuckyData.SpinDatas[IndexItemSpin].SpItem;

        }
        BackButtonController.Instance.Spinging = false;
    }

    /// <summary>
    /// Grants the shown reward before hiding the panel. For RandomMemory it uses the MemoryID
    /// picked when the panel opened.
    /// </summary>
    public void ClampReward()
    {
        CheckItemSpinDone(IndexItemSpin);
        PanelReward.SetActive(false);
        ButtonClose.interactable = true;
        CheckDownCountDownVideo();
    }

    void CheckDownCountDownVideo()
    {
    }

    void CheckItemSpinDone(int id)
    {

        // Gem and soul rewards count up over 0.5 s. Each tween step adds the gap between the
        // tweened value and the current total, so the sum lands on the target. From 100 gems with
        // Value 50, a step at 125.4 adds (int)125 - 100 = 25, leaving 25 more to come.
        switch (LuckyData.SpinDatas[id].Type)
        {
            case TypeItemSpin.Gem:
                DOTween.To(value =>
                {
                    PrefData.UpdateGem((int)value - PrefData.NumGem, true);
                    PageManager.Instance.TxtNumGem.text = PrefData.NumGem.ToString();
                }, PrefData.NumGem, (PrefData.NumGem + LuckyData.SpinDatas[id].Value), 0.5f);
                // A 50-gem slot also fires its own event.
                if (LuckyData.SpinDatas[id].Value == 50)
                    EventDispatcher.Dispatch(EventKey.Collect50gemSpin, null);
                break;

            case TypeItemSpin.HealthKit:
                GameData.AddNumberItem(ItemGameType.Hp, LuckyData.SpinDatas[id].Value);
                break;

            case TypeItemSpin.Sould:

                DOTween.To(value =>
                {
                    PrefData.UpdateSoul((int)value - PrefData.NumSoul, true);
                    PageManager.Instance.TxtNumCoin.text = PrefData.NumSoul.ToString();
                }, PrefData.NumSoul, (PrefData.NumSoul + LuckyData.SpinDatas[id].Value), 0.5f);

                break;
            // Plasma, Bosster and Justice map to the Arrmor, Soul and Dam item types and report
            // their amount through CollectItemSpin.
            case TypeItemSpin.Plasma:
                GameData.AddNumberItem(ItemGameType.Arrmor, LuckyData.SpinDatas[id].Value);
                EventDispatcher.Dispatch(EventKey.CollectItemSpin, LuckyData.SpinDatas[id].Value);
                break;
            case TypeItemSpin.Bosster:
                GameData.AddNumberItem(ItemGameType.Soul, LuckyData.SpinDatas[id].Value);
                EventDispatcher.Dispatch(EventKey.CollectItemSpin, LuckyData.SpinDatas[id].Value);
                break;
            case TypeItemSpin.Justice:
                GameData.AddNumberItem(ItemGameType.Dam, LuckyData.SpinDatas[id].Value);
                EventDispatcher.Dispatch(EventKey.CollectItemSpin, LuckyData.SpinDatas[id].Value);
                break;
            case TypeItemSpin.RandomMemory:
                PrefData.UpdateMemory(MemoryID, LuckyData.SpinDatas[id].Value);
                break;
            default:
                break;
        }

    }

    int GetIndex()
    {
        // Rate is an integer from 0 to 99. Entry i wins when ProbabilityMin <= Rate <
        // ProbabilityMax, so an entry with 0 and 30 covers 30 of 100 rolls. The first match in
        // array order wins, and a roll that no range covers falls back to slot 0.
        int Rate = Random.Range(0, 100);
        for (int i = 0; i < LuckyData.SpinDatas.Length; i++)
        {
            if (LuckyData.SpinDatas[i].ProbabilityMin <= Rate && LuckyData.SpinDatas[i].ProbabilityMax > Rate)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Gem price of one paid spin, checked and deducted by UseGemSpin.
    /// </summary>
    public int GemSpin = 50;


    public void FreeSpinClick()
    {
        if (isSpin)
        {
            StartSpin(true);

            GameSave.Instance.IsUseSpin = true;
            txtTimeFree.text = GameSave.Instance.IsUseSpin ? "今日免费次数已经用完" : "免费";
        }
    }


    public void SpinVideo()
    {
        Global.Instance.ShowRewardedVideo(VideoComplete);
    }

    /// <summary>
    /// Only a finished rewarded video starts the video timer and spins, without the free-spin
    /// cooldown.
    /// </summary>
    void VideoComplete(bool result)
    {
        if (result)
        {
            CountDownVideo.StartCountDown(true);
            StartSpin(false);
        }
    }

    public void UseGemSpin()
    {
        // Without enough gems no spin starts, and the buy-gem popup opens instead.
        if (PrefData.NumGem >= GemSpin)
        {
            PrefData.UpdateGem(-GemSpin, true);
            PageManager.Instance.TxtNumGem.text = PrefData.NumGem.ToString();
            StartSpin(false);
            return;
        }

        PopupBuyGem.SetActive(true);
    }
    public void ButtonCancleClick()
    {
        PopupBuyGem.SetActive(false);
    }

    public void ButtonShopClick(int tapIndex)
    {
        // The shop's tab is set through a static field before the shop opens with this page passed
        // in.
        ShopPage.TabIndex = tapIndex;
        BlackLoading.Instance.Loading(() =>
        {
            StartCoroutine(DeactiveObject());
            PageManager.Instance.ShopPage.OpenPage(this);
        });
    }

    /// <summary>
    /// Waits 0.05 s, then closes the popup and this page. Deactivating the page runs OnDisable.
    /// </summary>
    IEnumerator DeactiveObject()
    {
        yield return new WaitForSeconds(0.05f);
        PopupBuyGem.SetActive(false);
        gameObject.SetActive(false);
    }
    public void ButtonBackClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            // Deactivating triggers OnDisable, which starts its own loading pass.
            gameObject.SetActive(false);

            PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(false);
            PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(true);
        });
    }




}
