// Stand-in for the spine-csharp runtime (Spine namespace; plug-in, not rebuilt): skeleton data, animations and an animation state whose tracks advance with time.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string name;
        internal float duration;
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        internal Skeleton(SkeletonData data) { Data = data; }
    }

    public class TrackEntry
    {
        internal Animation Animation;
        internal bool Loop;
        public float Alpha { get; set; } = 1f;
        internal float TrackTime;
        public float AnimationEnd => Animation.duration;
        public float AnimationTime => Loop && AnimationEnd > 0 ? TrackTime % AnimationEnd : System.Math.Min(TrackTime, AnimationEnd);
        public bool IsComplete => TrackTime >= AnimationEnd;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            // The entry is stored as given, with no mixing from the track's current entry;
            // spine-csharp throws on a null animation and mixes from the current entry.
            var e = new TrackEntry { Animation = animation, Loop = loop };
            tracks[trackIndex] = e;
            return e;
        }

        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);
        internal void ClearTracks() => tracks.Clear();

        internal void Update(float delta)
        {
            foreach (var e in tracks.Values) e.TrackTime += delta;
        }
    }
}
