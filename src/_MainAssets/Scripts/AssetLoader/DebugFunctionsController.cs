/*
 * A SceneMainBase subclass that adds nothing to its base class.
 */
using UnityEngine;

public class DebugFunctionsController : SceneMainBase {
}
