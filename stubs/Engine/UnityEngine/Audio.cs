// Stand-in for Unity's AudioSource, AudioClip and AudioSettings (engine host, not rebuilt): silent; playback position follows the frame clock.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports five seconds unless set, whereas Unity's length is read-only and
        /// comes from the clip data.
        /// </summary>
        public float length { get; set; } = 5f;
    }

    public sealed class AudioSettings
    {
        public static double dspTime => Time.unscaledTime;
    }

    // Playing state is computed from the start time on the dsp clock (unscaled frame time), the clip length, pitch and loop.
    public sealed class AudioSource : Behaviour
    {
        double startAt;
        bool playing, paused;
        float pausedTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;

        float Elapsed => (float)(AudioSettings.dspTime - startAt) * pitch;
        public bool isPlaying => playing && !paused && clip != null && (loop || Elapsed < clip.length);
        public float time
        {
            get
            {
                if (clip == null || !playing) return 0f;
                if (paused) return pausedTime;
                float t = System.Math.Max(0f, Elapsed);
                return loop && clip.length > 0f ? t % clip.length : System.Math.Min(t, clip.length);
            }
            set { startAt = AudioSettings.dspTime - value / (pitch == 0f ? 1f : pitch); if (paused) pausedTime = value; }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }
        public void PlayScheduled(double time) { startAt = time; playing = true; paused = false; }
        public void SetScheduledStartTime(double time) { startAt = time; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { pausedTime = time; paused = true; } }
    }
}
