/*
 * Drives a mode-selection page. Quest checks run through DailyQuestStatitic on start and on each
 * enable. While the page is enabled, TopMenu's anchored x is set to 670, and it is set back to 0
 * on disable, each after a 0.1 s DOTween delay. The event button opens EventPage behind a
 * BlackLoading transition. Update rewrites a countdown each frame.
 */
using System;
using DG.Tweening;
using I2.Loc;
using Sydelio.Common.Data;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TMPro;

public class ModePage : MonoBehaviour
{
    [SerializeField] private bool _isStartGame;
    [SerializeField] public GameObject bgLight;
    public InfoProfile InfoAvatar;
    public Button btnEvent;
    public Button btnMission;
    public SoulbooterStatus SoulbooterStatus;

    [SerializeField] private TextMeshProUGUI TimeleftEvent;
    private RectTransform myRect;
    private Vector2 vector;
    
    private void Start()
    {
        
        // Added in Start, which runs once per instance, so the listener is not stacked on repeated
        // enables.
        if (btnEvent)
        {
            btnEvent.onClick.AddListener(ClickEvent);
        }
        
        if (DailyQuestStatitic.Instance)
        {
            DailyQuestStatitic.Instance.CheckCompleteQuest();
        }

        _isStartGame = false;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation. If _isStartGame is ticked in the
        // inspector, that first pass skips these checks and Start does the quest check instead;
        // Start then clears the flag, so every later enable runs both checks.
        if (DailyQuestStatitic.Instance && !_isStartGame)
        {
            DailyQuestStatitic.Instance.CheckCompleteQuest();
            DailyQuestStatitic.Instance.CheckNotifyAchiement();
        }
        DOVirtual.DelayedCall(0.1f, () =>
        {
            if (InfoAvatar && TopMenu.Instance)
            {
                // myRect is cached here and reused by the OnDisable callback to put TopMenu back
                // at x 0.
                myRect = TopMenu.Instance.GetComponent<RectTransform>();
                myRect.anchoredPosition = new Vector2(670f,-37f); //fix bug display
            }
        });
    

        if (bgLight)
        {
            bgLight.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        DOVirtual.DelayedCall(0.1f, () =>
        {
            if (InfoAvatar && TopMenu.Instance)
            {
                myRect.anchoredPosition = new Vector2(0f,-37f); //fix bug display
            }
        });
    }

    void ClickEvent()
    {
        Action loadingCallback = () =>
        {
            ZonePage.Instance.EventPage.Show();
            TopMenu.Instance?.SetAsSibling(true);
            ZonePage.Instance.FocusEventRotation.SetActive(false);
        };
        BlackLoading.Instance.Loading(loadingCallback);
    }

    private void Update()
    {
        if (TimeleftEvent != null)
        {
            // Target time is the FirstDayKey date from SecurePlayerPrefs plus 604800 seconds; the
            // remaining span is that minus DateTime.Now, recomputed every frame.
            TimeSpan distance1 = TimeSpan.FromSeconds(((SecurePlayerPrefs.GetDateTime(SingletonBind<GameData>.Instance.FirstDayKey) + TimeSpan.FromSeconds(604800)) - DateTime.Now).TotalSeconds);                                            
            // Days are folded into the hour field, so hours can exceed 24: 1 day 2 h 3 min 4 s is
            // shown as 26:03:04.
            TimeleftEvent.text = string.Format("{0}:{1:00}:{2:00}", distance1.Days * 24 + distance1.Hours, distance1.Minutes, distance1.Seconds);
        }
    }
}
