/*
 * Watches a Flash clip controller every frame. With endAt above 0 it forces a single play and
 * stops when the current frame equals endAt. Otherwise, while the object is active, it restarts
 * the clip from loopFrom whenever it stops.
 */
using UnityEngine;
using FTRuntime;

public class SwfLoopController : MonoBehaviour {
    SwfClipController swf;
    public int loopFrom = 0;
    public int endAt = 0;
    bool done = false;

    void Start() {
        swf = GetComponent<SwfClipController>();
    }

    void Update() {
        if (endAt > 0) {
            swf.loopMode = SwfClipController.LoopModes.Once;
            if (swf.clip.currentFrame == endAt) {
                swf.Stop(false);
            }
        } else {
            if (gameObject.activeSelf) {
                if (!swf.isPlaying) {
                    swf.GotoAndPlay(loopFrom);
                }
            }
        }
    }
}
