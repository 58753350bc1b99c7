// Stand-in for Spine.Unity.SkeletonAnimation: keeps the current animation per track and runs it on the frame loop.
// Animation data: a SkeletonDataAsset (a ScriptableObject) lists animations {name, duration, events[{name, time, string}]},
// so it loads from a JSON file in that plain form (Resources.Load / JsonUtility). A name the asset does not list is an
// animation of 1 s with no events. Update advances the tracks by Time.deltaTime * timeScale and raises Event, Complete
// (each loop end) and End (replaced or cleared) as the time passes them.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] [SpineAnimation] private string _animationName;
        public bool loop;
        public float timeScale = 1f;
        public bool initialFlipX;

        [NonSerialized] private SkeletonData data;
        [NonSerialized] private Skeleton _skeleton;
        [NonSerialized] private Spine.AnimationState _state;

        public Skeleton skeleton { get { Initialize(); return _skeleton; } }
        public Skeleton Skeleton { get { return skeleton; } }
        public Spine.AnimationState state { get { Initialize(); return _state; } }
        public Spine.AnimationState AnimationState { get { return state; } }

        // Setting the name that already plays on track 0 with the same loop flag keeps it running; null or empty clears track 0.
        public string AnimationName
        {
            get { var entry = state.GetCurrent(0); return entry == null ? null : entry.Animation.Name; }
            set
            {
                var entry = state.GetCurrent(0);
                if (entry != null && entry.Animation.Name == value && entry.Loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        private void Initialize()
        {
            if (data == null)
            {
                data = new SkeletonData(skeletonDataAsset);
                _skeleton = new Skeleton(data);
                _state = new Spine.AnimationState(data);
                if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
            }
            data.asset = skeletonDataAsset;
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }
}
