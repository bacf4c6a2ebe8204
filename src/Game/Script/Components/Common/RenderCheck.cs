/*
 * Relays Unity's visibility callbacks for this renderer to a receiver object as
 * OnBecameVisibleRenderCheckItem and OnBecameInvisibleRenderCheckItem messages, and does nothing
 * when no receiver is set.
 */
using UnityEngine;

public class RenderCheck : MonoBehaviour
{
    public GameObject objectReciever = null;

    private void OnBecameInvisible()
    {
        if (objectReciever != null) {
            objectReciever.SendMessage("OnBecameInvisibleRenderCheckItem", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnBecameVisible()
    {
        if (objectReciever != null) {
            objectReciever.SendMessage("OnBecameVisibleRenderCheckItem", SendMessageOptions.DontRequireReceiver);
        }
    }
}
