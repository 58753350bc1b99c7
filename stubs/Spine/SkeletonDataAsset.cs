// Stand-in for Spine.Unity.SkeletonDataAsset: the list of a skeleton's animations, their lengths and event keys.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
            public List<EventInfo> events = new List<EventInfo>();
        }

        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
            public string @string;
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();
    }
}
