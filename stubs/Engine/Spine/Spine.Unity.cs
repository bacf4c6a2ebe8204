// Stand-in for spine-unity (Spine.Unity; plug-in, not rebuilt): components holding a skeleton and an animation state that advances each Update; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        internal readonly SkeletonData data = new SkeletonData();
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;
        AnimationState animationState;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        /// <summary>
        /// Setting AnimationName only stores the name here, where spine-unity's setter also starts
        /// that animation on track 0.
        /// </summary>
        public string AnimationName { get; set; }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return animationState; } }
        public AnimationState state => AnimationState;

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = null; animationState = null;
            if (skeletonDataAsset == null) return;
            skeleton = new Skeleton(skeletonDataAsset.data);
            animationState = new AnimationState();
        }

        public void ClearState() => animationState?.ClearTracks();

        /// <summary>
        /// Only the animation state advances here, where spine-unity also applies the state to the
        /// skeleton and updates its pose.
        /// </summary>
        void Update() => animationState?.Update(Time.deltaTime);
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;
        AnimationState animationState;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return animationState; } }

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = null; animationState = null;
            if (skeletonDataAsset == null) return;
            skeleton = new Skeleton(skeletonDataAsset.data);
            animationState = new AnimationState();
        }

        public void Clear() { skeleton = null; animationState = null; }

        void Update() => animationState?.Update(Time.deltaTime);
    }
}
