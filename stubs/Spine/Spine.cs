// Stand-in for the Spine runtime: SkeletonAnimation's AnimationState with its tracks and queued entries.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
    }

    public class TrackEntry
    {
        public Animation animation;
        public float delay;
        internal float time;
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

        public float TimeScale = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is taken and loop is ignored; Spine's runtime throws when the skeleton has
            // no animation of that name.
            TrackEntry entry = new TrackEntry { animation = new Animation { name = animationName } };
            current[trackIndex] = entry;
            Queue(trackIndex).Clear();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { animation = new Animation { name = animationName }, delay = delay };
            if (GetCurrent(trackIndex) == null) current[trackIndex] = entry;
            else Queue(trackIndex).Enqueue(entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            current.Remove(trackIndex);
            Queue(trackIndex).Clear();
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return current.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        // A queued entry takes over its track once the current one has played for its delay.
        internal void Update(float delta)
        {
            foreach (int track in new List<int>(current.Keys))
            {
                TrackEntry entry = current[track];
                entry.time += delta * TimeScale;
                Queue<TrackEntry> next = Queue(track);
                // The delay counts from when the current entry took the track; Spine also reads a
                // delay of zero or less relative to the previous animation's length.
                if (next.Count > 0 && entry.time >= next.Peek().delay) current[track] = next.Dequeue();
            }
        }

        private Queue<TrackEntry> Queue(int trackIndex)
        {
            Queue<TrackEntry> queue;
            if (!queued.TryGetValue(trackIndex, out queue)) queued[trackIndex] = queue = new Queue<TrackEntry>();
            return queue;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState state = new AnimationState();

        void Update() { state.Update(Time.deltaTime); }
    }
}
