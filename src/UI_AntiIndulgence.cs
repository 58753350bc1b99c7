/*
 * Shows the play-time limit notices through a small state machine. Setting State to a new value
 * runs that state's enter method, which picks the visible child object, shows the panel and starts
 * a countdown. Update scrolls the tips text and advances the countdown. When the countdown ends,
 * its callback either hides the panel and returns to None or calls the exit-game callback given to
 * Init. StartGame picks the first state from the saved age type, and Init has to run first for the
 * exit states to reach that callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_AntiIndulgence : MonoBehaviour
{
    private static UI_AntiIndulgence instance;

    /// <summary>
    /// This is the distance in local units that the text moves each frame. Update passes it to
    /// MoveTowards without deltaTime, so the scroll speed follows the frame rate.
    /// </summary>
    [SerializeField]
    public float speed = 0.001f;
    [SerializeField]
    private GameObject scrollView;
    [SerializeField]
    private GameObject txtObj;
    [SerializeField]
    private GameObject FullTimeObj;
    [SerializeField]
    private GameObject onNightWarning;


    [SerializeField]
    [Header("滚动条文本")]
    [Tooltip("刚进入游戏时候上方滚动条的文本")]
    private string startTips_txt = "";
    [Tooltip("刚进入游戏时候上方滚动条的文本")]
    [SerializeField]
    private string timeOver_txt = "";

    [SerializeField]
    private Text content_Txt;


    private bool isStartSlide;
    private bool isStartCoutTime;

    private float nowTime;
    private float targetTime;
    System.Action TimedoneCallBack;
    System.Action Exitgamecallback;

    private float lengh;

    private Vector3 targetPos;
    private Vector3 startPos;

    public static UI_AntiIndulgence Instance
    {
        get
        {
            return instance;
        }

    }

    private AntiIndulgenceState m_state;

    #region 提示状态
    public AntiIndulgenceState State
    {
        get { return m_state; }
        set
        {
            // Assigning the current value again does nothing, so a state is only entered again
            // after the state has changed to something else.
            if (m_state != value)
            {
                m_state = value;
                switch (m_state)
                {
                    case AntiIndulgenceState.None:
                        StateToNone();
                        break;
                    case AntiIndulgenceState.StartTips:
                        StateToStartTips();
                        break;
                    case AntiIndulgenceState.TimeOut:
                        StateToTimeOut();
                        break;
                    case AntiIndulgenceState.GetOut:
                        StateToGetOut();
                        break;
                    case AntiIndulgenceState.OnNightWarning:
                        ToNightWarning();
                        break;
                    case AntiIndulgenceState.FullTime:
                        ToFullTime();
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void Awake()
    {
        // Deactivating the object does not end this Awake call, so instance is still assigned.
        DisAppear();

        instance = this;
    }

    private void Update()
    {
        if (isStartSlide)
        {
            // An lengh of zero marks a fresh scroll. The width is measured once, the text starts
            // half its width to the right and heads half its width to the left. For example, a
            // width of 400 runs from x 200 to -200.
            if (lengh == 0)
            {
                lengh = content_Txt.GetComponent<RectTransform>().rect.width;
                content_Txt.transform.localPosition = new Vector3(lengh / 2, 0, 0);
                targetPos = new Vector3(lengh * -.5f, 0, 0);
            }
            else
            {
                content_Txt.transform.localPosition = Vector3.MoveTowards(content_Txt.transform.localPosition, targetPos, speed);
                // MoveTowards lands exactly on the target once the remaining distance is within
                // speed. ShowOver then puts the text back at the start, so the scroll repeats
                // until isStartSlide is cleared.
                if (Mathf.Abs(targetPos.x - content_Txt.transform.localPosition.x) == 0)
                {
                    ShowOver();
                }
            }
        }
        if (isStartCoutTime)
        {
            // Counts scaled time, so the countdown pauses when the time scale is zero. The
            // callback fires once, and the timer then stops.
            nowTime += Time.deltaTime;
            if (nowTime >= targetTime)
            {
                TimedoneCallBack?.Invoke();
                isStartCoutTime = false;
            }
        }
    }

    /// <summary>
    /// 传递退出游戏回调
    /// </summary>
    /// <param name="Exitgamecallback"></param>
    public void Init(System.Action Exitgamecallback)
    {
        this.Exitgamecallback = Exitgamecallback;
    }


    /// <summary>
    /// 初始化状态
    /// </summary>
    public void StartGame()
    {
        // All three child age bands start with the tips state and adults go to None. An age type
        // of None only logs an error and leaves the state unchanged.
        switch (GameSave.Instance.AntiIndulgenceType)
        {
            case AgeType.Child0_8:
            case AgeType.Child8_16:
            case AgeType.Child16_18:
                State = AntiIndulgenceState.StartTips;
                break;
            case AgeType.Adult:
                State = AntiIndulgenceState.None;
                break;
            case AgeType.None:
                Debug.LogError("获取实名认证错误，年龄类型为:None");
                break;
            default:
                break;
        }
    }

    private void Appear()
    {
        gameObject.SetActive(true);
    }
    private void DisAppear()
    {
        gameObject.SetActive(false);
    }

    private void ShowOver()
    {
        content_Txt.transform.localPosition = new Vector3(lengh / 2, 0, 0);
    }

    private void StartShow()
    {
        // Resetting lengh makes Update measure the text again, since it may now hold different
        // content.
        lengh = 0;
        isStartSlide = true;
    }

    private void StateToNone()
    {
        DisAppear();
    }

    private void StateToStartTips()
    {
        // The setter has already stored the new state, so SetObjActive reads the state being
        // entered.
        SetObjActive();

        Appear();
        content_Txt.text = startTips_txt;
        StartShow();

        isStartCoutTime = true;
        nowTime = 0;
        // The tips scroll for 60 seconds, and then OnShowComplete hides the panel.
        targetTime = 60;
        TimedoneCallBack = OnShowComplete;
    }

    private void StateToTimeOut()
    {
        SetObjActive();

        Appear();
        content_Txt.text = timeOver_txt;
        StartShow();

        isStartCoutTime = true;
        isStartSlide = true;
        nowTime = 0;
        targetTime = 60;
        TimedoneCallBack = OnShowComplete;
    }

    private void StateToGetOut()
    {
        SetObjActive();

        Appear();
        isStartCoutTime = true;
        nowTime = 0;
        // This warning stays up for 6 seconds and then exits the game.
        targetTime = 6;
        TimedoneCallBack = ExitGame;
    }

    private void ToNightWarning()
    {
        SetObjActive();

        Appear();
        isStartCoutTime = true;
        nowTime = 0;
        targetTime = 6;
        TimedoneCallBack = ExitGame;
    }

    private void ToFullTime()
    {
        SetObjActive();

        Appear();
        isStartCoutTime = true;
        nowTime = 0;
        targetTime = 6;
        // Unlike the other 6-second notices, this one only hides and does not exit.
        TimedoneCallBack = OnShowComplete;
    }

    /// <summary>
    /// 设置物体的显示状态
    /// </summary>
    private void SetObjActive()
    {
        // Tips and time-out share the scrolling view. Each of the other three states has its own
        // object, and None shows none of them.
        scrollView.gameObject.SetActive(State == AntiIndulgenceState.StartTips || State == AntiIndulgenceState.TimeOut);
        txtObj.gameObject.SetActive(State == AntiIndulgenceState.GetOut);
        onNightWarning.gameObject.SetActive(State == AntiIndulgenceState.OnNightWarning);
        FullTimeObj.gameObject.SetActive(State == AntiIndulgenceState.FullTime);
    }

    private void OnShowComplete()
    {
        DisAppear();
        // Stops the scrolling. Update clears the countdown flag right after this callback returns.
        isStartSlide = false;
        State = AntiIndulgenceState.None;
    }

    private void ExitGame()
    {
        if (Exitgamecallback != null)
        {
            Exitgamecallback();
            // Clearing the callback means the exit runs at most once, even if a later exit state
            // times out.
            Exitgamecallback = null;
        }
        DisAppear();
        State = AntiIndulgenceState.None;
    }
    #endregion
}
