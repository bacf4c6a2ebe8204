/*
 * Holds a reference to one TextMeshPro text field named cardLevel, with no behavior of its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EventFriendCardLevel : MonoBehaviour
{
    public TMP_Text cardLevel;
}
