/*
 * Drives the rewarded-video button: a click asks Global to show a video, and a successful result
 * raises a watch count, locks the button behind a LocalCountDown and reports the count as a
 * RewardWatchVideo event. The count is kept in PlayerPrefs and shown as a fill bar in quarters and
 * a choice of icons; ticks show the time left, and completion unlocks the button and refreshes the
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BtnVideoController : MonoBehaviour
{
    public Button BtnVideo;
    public Text TxtTime;
    public LocalCountDown CountDown;
    public Animator Anim;
    IDealDifferentSystemEvent<int, bool> ievent;
    [SerializeField]
    Image process;
    [SerializeField]
    int processWatch;

    [SerializeField]
    List<Image> imgVideo;
    void Awake()
    {
        ievent = transform.GetComponent<DifferentSystemBase<int, bool>>();
        InitSetting();
        CheckCountDown();
        // First run starts the count at 5; fill is count/4 capped at 1, so 2 gives 0.5 and 5 gives
        // 1.
        if (!PlayerPrefs.HasKey("ProcessWatchVideo"))
        {
            PlayerPrefs.SetInt("ProcessWatchVideo", 5);
            processWatch = 5;
        }
        else
        {
            processWatch = PlayerPrefs.GetInt("ProcessWatchVideo");
        }
        float fill = ((float)processWatch / 4f);
        Debug.Log(fill);
        process.fillAmount = fill > 1 ? 1 : fill;
    }
    void OnEnable()
    {
        ChangeImageVideo(processWatch);
        BtnVideo.interactable = CountDown.Done;
    }
    void Start()
    {
        BtnVideo.onClick.AddListener(WatchVideoClick);
    }
    void CheckCountDown()
    {
        CountDown.OnTick += () =>
        {
            TxtTime.text = CountDown.GetTime();
            if (Anim.GetCurrentAnimatorStateInfo(0).IsName("SpinEnable"))
            {
                Anim.SetTrigger("isDisable");
            }
        };
        CountDown.OnComplete += () =>
        {
            TxtTime.text = string.Empty;
            BtnVideo.interactable = true;
            ChangeImageVideo(processWatch);
            gameObject.SetActive(false);
            // Deactivating and reactivating runs OnEnable again, which reapplies the icons and the
            // button state.
            gameObject.SetActive(true);
            Anim.SetTrigger("isEnable");
        };
    }
    void InitSetting()
    {
        TxtTime.text = string.Empty;
        Anim.SetTrigger("isEnable");
    }
    void WatchVideoClick()
    {
        Global.Instance.ShowRewardedVideo(VideoComplete);
    }
    void RewardWatchVideo(int processing)
    {
        ievent.OnEventHappen("RewardWatchVideo", new List<int> { processing });
        float fill = ((float)processWatch / 4f);
        // Here a fill above 1 shows as empty: count 4 gives 1, count 5 gives 1.25, shown as 0, and
        // the count then resets to 0.
        process.fillAmount = fill > 1 ? 0 : fill;
        if (processWatch >= 5)
        {
            processWatch = 0;
        }
        PlayerPrefs.SetInt("ProcessWatchVideo", processWatch);
        processWatch = PlayerPrefs.GetInt("ProcessWatchVideo");
        ChangeImageVideo(processWatch);
    }
    void ChangeImageVideo(int process)
    {
        // A count up to 3 shows every image but the last and enables the Animator; above 3 only
        // the last image shows.
        for (int i = 0; i < imgVideo.Count - 1; i++)
        {
            imgVideo[i].gameObject.SetActive(process <= 3);
        }
        imgVideo[imgVideo.Count - 1].gameObject.SetActive(process > 3);
        gameObject.GetComponent<Animator>().enabled = process <= 3;
    }

    void VideoComplete(bool result)
    {
        if (result)
        {
            processWatch++;
            BtnVideo.interactable = false;
            CountDown.StartCountDown(true);
            RewardWatchVideo(processWatch);
        }
    }
}
