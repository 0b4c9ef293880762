// Stand-in for the Spine runtime (Spine, Spine.Unity): keeps what each track was told to play and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class SkeletonData { }

    // Stand-in only: the entry GetCurrent returns, so a test can read what a track plays.
    public class TrackEntry
    {
        public readonly string Name;
        public readonly bool Loop;
        internal TrackEntry(string name, bool loop) { Name = name; Loop = loop; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = new List<TrackEntry>();
            return AddAnimation(trackIndex, animationName, loop, 0);
        }

        // Queued behind the current entry; no time passes here, so only an empty track starts it.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (!tracks.TryGetValue(trackIndex, out var queue)) tracks[trackIndex] = queue = new List<TrackEntry>();
            var entry = new TrackEntry(animationName, loop);
            queue.Add(entry);
            return entry;
        }

        public void ClearTracks() => tracks.Clear();
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var q) && q.Count > 0 ? q[0] : null;
    }
}

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public void Reset() { }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = Array.Empty<AtlasAsset>();
        [NonSerialized] SkeletonData data;
        public SkeletonData GetSkeletonData(bool quiet) => data ??= new SkeletonData();
        public void Reset() => data = null;
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public void Initialize(bool overwrite) { }
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] Spine.AnimationState animationState;
        public Spine.AnimationState state => animationState ??= new Spine.AnimationState();
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        [NonSerialized] Spine.AnimationState animationState;
        public Spine.AnimationState AnimationState => animationState ??= new Spine.AnimationState();
    }
}
