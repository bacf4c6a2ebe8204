/*
 * An empty MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;

public class LoginBonusDebug : MonoBehaviour {
}
