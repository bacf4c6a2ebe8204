// Stand-in for Unity's UnityEngine.Video (engine host, not rebuilt): VideoPlayer plays a clip over frame time; nothing is shown.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>
        /// Every clip lasts three seconds unless this is set, whereas Unity's length is read-only
        /// and comes from the video.
        /// </summary>
        public double length { get; set; } = 3.0;
    }

    public sealed class VideoPlayer : Behaviour
    {
        bool prepared, playing;
        float startTime;

        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPrepared => prepared && clip != null;
        public double time => playing ? Time.time - startTime : 0.0;
        public bool isPlaying => playing && clip != null && time < clip.length;

        public void Prepare() { prepared = true; }
        public void Play() { prepared = true; playing = true; startTime = Time.time; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
    }
}
