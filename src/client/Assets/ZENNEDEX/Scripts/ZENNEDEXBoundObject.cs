/*
 * Holds a target object and a rectangle, with no behaviour.
 */
using UnityEngine;

//Editor上でオブジェクトに枠情報を表示、設定する
public class ZENNEDEXBoundObject : MonoBehaviour {

    public GameObject boundObject;
    public Rect bound;
}
