/*
 * An Enemy4 animation trigger that adds nothing to EnemyAnimationTrigger.
 */
using Spine;
using UnityEngine;
using Spine.Unity;
using Event = Spine.Event;
using Sydelio.Common;

public class Enemy4AnimationTrigger : EnemyAnimationTrigger
{

}
