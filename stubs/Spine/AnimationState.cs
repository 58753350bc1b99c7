// Stand-in for Spine.AnimationState and Spine.TrackEntry: one entry per track; Apply raises Event, Complete and End as time passes.
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        internal float appliedTime = -1f;
    }

    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Spine's SetAnimation throws ArgumentException for a name the skeleton data lacks;
            // here SkeletonData.FindAnimation answers every non-null name, so a missing name plays
            // for DefaultDuration with no events.
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = data.FindAnimation(animationName), Loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            // Unlike Spine, no Start or Interrupt event fires and nothing is mixed: the old entry
            // ends at once.
            if (old != null) End?.Invoke(old);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var old = GetCurrent(trackIndex);
            if (old == null) return;
            tracks[trackIndex] = null;
            End?.Invoke(old);
        }

        public void Update(float delta)
        {
            foreach (var entry in tracks)
                if (entry != null) entry.TrackTime += delta * entry.TimeScale;
        }

        // Raises the event keys and loop ends each current entry passed since it was last applied; End fires on replace or clear.
        public bool Apply(Skeleton skeleton)
        {
            var applied = false;
            foreach (var entry in tracks.ToArray())
            {
                if (entry == null) continue;
                applied = true;
                float last = entry.appliedTime, now = entry.TrackTime;
                entry.appliedTime = now;
                if (now <= last) continue;
                var duration = entry.Animation.Duration;
                var cycles = entry.Loop && duration > 0f ? (int)(now / duration) : 0;
                var first = entry.Loop && duration > 0f && last > 0f ? (int)(last / duration) : 0;
                var passed = new List<Event>(); // null marks a loop end
                for (var cycle = first; cycle <= cycles; cycle++)
                {
                    var start = cycle * duration;
                    foreach (var key in entry.Animation.events)
                    {
                        var time = start + key.Key;
                        if (time > last && time <= now) passed.Add(key.Value);
                    }
                    var end = start + duration;
                    if (end > last && end <= now) passed.Add(null);
                }
                foreach (var e in passed)
                {
                    if (e == null) Complete?.Invoke(entry);
                    else Event?.Invoke(entry, e);
                }
            }
            return applied;
        }
    }
}
