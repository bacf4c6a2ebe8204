/*
 * Drives the particle systems under this object as an animation. On the first restart it finds
 * them, adds this component's startDelay to each one's start delay and applies speed. Every
 * restart then applies the loop flag and replays the first child's system from a cleared state.
 * Update reports whether that system is still running through isEnableAnime.
 */
using UnityEngine;

public class ParticleAnime : AnimeBase {
    public float startDelay;
    public bool loop;

    private ParticleSystem pSys;

    public override void restartAnime() {
        // pSys is null only until the first restart, so the delay is added once; running this
        // again would stack startDelay each time.
        if (pSys == null) {
            pSys = transform.GetChild(0).GetComponent<ParticleSystem>();
            ParticleSystem[] pSyss = gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in pSyss) {
                ParticleSystem.MainModule main = ps.main;
                // Only the constant part is read, so with a start delay of 0.5 and startDelay 0.2
                // the system waits 0.7.
                main.startDelay = main.startDelay.constant + this.startDelay;
                main.simulationSpeed = speed;
            }
        }

        setLoop(loop);
        if (pSys != null) {
            if (pSys.isPlaying) {
                // Clears live particles so a restart does not overlap the previous burst.
                pSys.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
            
            pSys.Play();
            isEnableAnime = true;
        }
    }

    public void Clear() {
        ParticleSystem[] pSyss = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pSyss) {
            ParticleSystem.MainModule main = ps.main;
            // Looping is turned off before stopping, so the system stays stopped.
            main.loop = false;
            ps.Stop();
            ps.Clear();
        }
    }
    public void stopLoop() {
        setLoop(false);
    }

    private void setLoop(bool lp) {
        ParticleSystem[] pSyss = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pSyss) {
            ParticleSystem.MainModule main = ps.main;
            main.loop = lp;
        }
    }

    void Update() {
        // isEnableAnime stays false until the first restart finds a system, and again once it
        // stops.
        if (pSys == null || pSys.isStopped) {
            isEnableAnime = false;
        } else {
            isEnableAnime = true;
        }
    }
}
