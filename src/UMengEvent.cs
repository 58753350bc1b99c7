/*
 * Sends fixed Umeng analytics event names, with one public method per name for UI hooks to call.
 * The static instance is set in Start, so Instance is null for callers that run before this
 * object's Start.
 */
using UnityEngine;

public class UMengEvent : MonoBehaviour
{
    private static UMengEvent instance;
    [SerializeField]
    public string UMengID; 

    public static UMengEvent Instance
    {
        get
        {
            return instance;
        }
    }

    private void Start()
    {
        instance = this;
    }
    //Startgame
    //WheelofFortune
    //StoryMode
    //Survivalmode
    //Defensemode
    //Dailycheck-in
    //Dailytasks
    //Weektask
    //shop
    //upgrade
    //Evaluation
    private string Startgame = "Startgame";
    /// <summary>
    /// Each On...Click method sends only its field's event name and no extra parameters.
    /// </summary>
    public void OnStartgameClick()
    {
        Umeng.Analytics.Event(Startgame);
    }

    private string WheelofFortune = "WheelofFortune";
    public void OnWheelofFortuneClick()
    {
        Umeng.Analytics.Event(WheelofFortune);
    }

    private string StoryMode = "StoryMode";
    public void OnStoryModeClick()
    {
        Umeng.Analytics.Event(StoryMode);
    }

    private string Survivalmode = "Survivalmode";
    public void OnSurvivalmodeClick()
    {
        Umeng.Analytics.Event(Survivalmode);
    }

    private string Defensemode = "Defensemode";
    public void OnDefensemodeClick()
    {
        Umeng.Analytics.Event(Defensemode);
    }

    /// <summary>
    /// The event name keeps its hyphen, while the field name drops it.
    /// </summary>
    private string DailycheckIn = "Dailycheck-in" ;
    public void OnDailycheckInClick()
    {
        Umeng.Analytics.Event(DailycheckIn);
    }


    private string Dailytasks = "Dailytasks";
    public void OnDailytasksClick()
    {
        Umeng.Analytics.Event(Dailytasks);
    }


    private string Weektask = "Weektask";
    public void OnWeektaskClick()
    {
        Umeng.Analytics.Event(Weektask);
    }

    private string shop = "shop";
    public void OnshopClick()
    {
        Umeng.Analytics.Event(shop);
    }

    private string upgrade = "upgrade";
    public void OnupgradeClick()
    {
        Umeng.Analytics.Event(upgrade);
    }

    private string Evaluation = "Evaluation";
    public void OnEvaluationClick()
    {
        Umeng.Analytics.Event(Evaluation);
    }
}
