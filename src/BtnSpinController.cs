/*
 * Drives the spin button from its LocalCountDown: Awake publishes the instance through Ins, looks
 * up the countdown, Animator and first child Text, clears the text and fires isEnable, then shows
 * the time left on each tick and clears it and re-enables on completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSpinController : MonoBehaviour
{
    public static BtnSpinController Ins;
    public LocalCountDown CountDown;

    [HideInInspector]
    public Animator Anim;
    [HideInInspector]
    public Text TxtTime;
    private void Awake()
    {
        Ins = this;
        // Lookups come first, since Init and the handlers use these fields.
        GetComponent();
        Init();
        CheckCountDount();
    }
    void CheckCountDount()
    {
        CountDown.OnTick += () =>
        {
            TxtTime.text = CountDown.GetTime();
        };
        CountDown.OnComplete += () =>
        {
            TxtTime.text = string.Empty;
            Anim.SetTrigger("isEnable");
        };
    }
    void Init()
    {
        TxtTime.text = string.Empty;
        Anim.SetTrigger("isEnable");
    }
    void GetComponent()
    {
        CountDown = GetComponent<LocalCountDown>();
        Anim = GetComponent<Animator>();
        TxtTime = GetComponentInChildren<Text>();
    }
    public void CountDownDone()
    {
        TxtTime.text = string.Empty;
    }

}
