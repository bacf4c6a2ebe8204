/*
 * Removes its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class InAppDebugLogController : MonoBehaviour {
    private void Start()
    {
        Destroy(gameObject);
    }
}
