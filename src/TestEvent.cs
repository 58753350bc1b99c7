using UnityEngine;


/// <summary>
/// Debug hooks that fire quest events without playing.
/// </summary>
public class TestEvent : MonoBehaviour
{

    public void RunQuest1()
    {
        // dispatch an event
        EventDispatcher.Dispatch(EventKey.KillEnemiesTier1);
    }
    public void RunQuest2()
    {
        // dispatch an event
        EventDispatcher.Dispatch(EventKey.AddSould);
    } 
    public void ResetEvent()
    {
        // dispatch an event
        EventDispatcher.Dispatch(EventKey.ResetEvent);
    } 


}
