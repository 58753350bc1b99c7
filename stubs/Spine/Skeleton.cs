// Stand-in for Spine's Skeleton, SkeletonData, Animation, Skin and TransformConstraint (namespace Spine).
using System.Collections.Generic;
using Spine.Unity;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        internal readonly List<KeyValuePair<float, Event>> events = new List<KeyValuePair<float, Event>>();

        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class SkeletonData
    {
        // Length of an animation the data does not list.
        public const float DefaultDuration = 1f;
        internal SkeletonDataAsset asset;

        public SkeletonData(SkeletonDataAsset asset) { this.asset = asset; }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            var info = asset == null ? null : asset.animations.Find(a => a.name == animationName);
            if (info == null) return new Animation(animationName, DefaultDuration);
            var animation = new Animation(info.name, info.duration);
            if (info.events != null)
                foreach (var e in info.events)
                    animation.events.Add(new KeyValuePair<float, Event>(e.time, new Event(new EventData(e.name), e.@string)));
            animation.events.Sort((a, b) => a.Key.CompareTo(b.Key));
            return animation;
        }
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class TransformConstraint { }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }

        public Skeleton(SkeletonData data) { Data = data; }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }

        // Slots carry no drawn attachments here, so there is no pose to reset.
        public void SetSlotsToSetupPose() { }

        // The stand-in's skeleton data lists no constraints.
        public TransformConstraint FindTransformConstraint(string constraintName) { return null; }
    }
}
