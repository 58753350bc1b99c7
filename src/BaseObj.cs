using UnityEngine;

/// <summary>
/// A breakable object (tag "O"): the first hit breaks it. Derived objects override OnHit to take
/// several hits or break their own way.
/// </summary>
public class BaseObj : MonoBehaviour
{
    public bool IsLive { get; protected set; }

    public virtual void OnEnable()
    {
        IsLive = true;
    }

    public virtual void OnHit()
    {
        if (!IsLive)
        {
            return;
        }

        IsLive = false;
        SoundController.PlaySoundEffect(SoundController.Instance.BoxBreak);
        EventDispatcher.Dispatch(EventKey.BreakBarrels);
        gameObject.SetActive(false);
    }
}
