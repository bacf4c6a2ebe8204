// Stand-in for Flash Tools' FTRuntime (plug-in, not rebuilt): a clip with a frame counter and tint, and a controller that plays it with the frame loop; nothing is drawn.
using UnityEngine;

namespace FTRuntime
{
    public class SwfClip : MonoBehaviour
    {
        // A blank clip: long enough for every frame number the scripts wait for.
        const int BlankFrameCount = 1200;
        int _currentFrame;

        public Color tint = Color.white;
        public event System.Action<SwfClip> OnChangeCurrentFrameEvent;

        public int frameCount => BlankFrameCount;
        public int currentFrame
        {
            get => _currentFrame;
            set
            {
                _currentFrame = Mathf.Clamp(value, 0, frameCount - 1);
                OnChangeCurrentFrameEvent?.Invoke(this);
            }
        }
    }

    public class SwfClipController : MonoBehaviour
    {
        public enum LoopModes { Once, Loop }

        /// <summary>
        /// Playback only runs forward, at a fixed 30 frames a second, where the Flash Tools
        /// controller uses the clip's own frame rate.
        /// </summary>
        const float FrameRate = 30f;
        SwfClip _clip;
        float _time;

        public bool autoPlay = true;
        public LoopModes loopMode = LoopModes.Once;
        public bool isPlaying { get; private set; }
        public SwfClip clip
        {
            get
            {
                if (_clip == null) _clip = GetComponent<SwfClip>();
                if (_clip == null) _clip = gameObject.AddComponent<SwfClip>();
                return _clip;
            }
        }

        void OnEnable() { if (autoPlay) Play(false); }

        public void Play(bool rewind = false)
        {
            if (rewind) clip.currentFrame = 0;
            isPlaying = true;
            _time = 0;
        }

        public void Stop(bool rewind)
        {
            isPlaying = false;
            if (rewind) clip.currentFrame = 0;
        }

        public void GotoAndPlay(int frame)
        {
            clip.currentFrame = frame;
            Play(false);
        }

        void Update()
        {
            if (!isPlaying) return;
            _time += Time.deltaTime * FrameRate;
            while (isPlaying && _time >= 1f)
            {
                _time -= 1f;
                var c = clip;
                if (c.currentFrame < c.frameCount - 1) c.currentFrame++;
                else if (loopMode == LoopModes.Loop) c.currentFrame = 0;
                else Stop(false);
            }
        }
    }
}
