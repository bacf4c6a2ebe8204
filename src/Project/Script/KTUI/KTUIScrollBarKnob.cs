/*
 * Adds nothing to KTUIDragMove; gives the scroll bar's knob drag handler its own type.
 */
using UnityEngine;

public class KTUIScrollBarKnob : KTUIDragMove
{
}
