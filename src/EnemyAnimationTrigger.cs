/*
 * Base for components that react to Spine animation events: Start finds the SkeletonAnimation,
 * falling back to a child search, and subscribes HandleEvent to its event stream.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class EnemyAnimationTrigger : MonoBehaviour
{
    public SkeletonAnimation SpineAni;

    public virtual void Start()
    {
        if (SpineAni == null)
        {
            Debug.LogError("[EnemyAnimationTrigger] Null SpineAni. Try to get in children");
            SpineAni = GetComponentInChildren<SkeletonAnimation>();
        }

        if (SpineAni != null)
            SpineAni.state.Event += HandleEvent;
        else
        {
            Debug.LogError("[EnemyAnimationTrigger] Null SpineAni");
        }
    }

    /// <summary>
    /// Empty hook; subclasses override it to act on each Spine event.
    /// </summary>
    public virtual void HandleEvent(TrackEntry entry, Spine.Event e) { }
}
