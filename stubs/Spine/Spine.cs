// Stand-in for the Spine runtime (Spine, Spine.Unity): plays and draws nothing.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class SkeletonData { }

    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) { }
        public void ClearTracks() { }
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
        public SkeletonData GetSkeletonData(bool quiet) => new SkeletonData();
        public void Reset() { }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public void Initialize(bool overwrite) { }
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>
        /// Each read gives a new, empty AnimationState in this stub, unlike Spine, where the
        /// property returns the component's one state.
        /// </summary>
        public Spine.AnimationState state => new Spine.AnimationState();
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public Spine.AnimationState AnimationState => new Spine.AnimationState();
    }
}
