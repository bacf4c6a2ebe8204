/*
 * Extends the cut-in controller with two more character icons and an empty Start.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Video;

public class CationOugiTitleController : CationOugiAnimationController
{
    public CardCharaIcon lStill;
    public CardCharaIcon rStill;

    void Start()
    {

    }
}
