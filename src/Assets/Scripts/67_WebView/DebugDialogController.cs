/*
 * Declares a window type that adds nothing to KTUIWindowBase.
 */
using UnityEngine;

public class DebugDialogController : KTUIWindowBase {
}
