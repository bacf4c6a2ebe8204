// Stand-in for Unity's UnityEngine.ParticleSystem (engine host, not rebuilt): play state over frame time; no particles are emitted.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        bool playing = true, looping = true;
        float startTime, delay, speed = 1f, duration = 5f;

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startDelay { get => new MinMaxCurve(ps.delay); set => ps.delay = value.constant; }
            public float simulationSpeed { get => ps.speed; set => ps.speed = value; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public MainModule main => new MainModule(this);
        public float time => playing ? System.Math.Max(0f, (Time.time - startTime - delay) * speed) : 0f;
        public bool isPlaying => playing && (looping || time < duration);
        public bool isStopped => !isPlaying;
        /// <summary>
        /// This is always 0 here, since nothing is emitted; in Unity it counts the live particles.
        /// </summary>
        public int particleCount => 0;

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; startTime = Time.time; }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { playing = false; }
        public void Clear() { }
        /// <summary>
        /// This fills nothing and returns 0, where Unity copies the live particles into the array
        /// and returns how many there are.
        /// </summary>
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }
}
