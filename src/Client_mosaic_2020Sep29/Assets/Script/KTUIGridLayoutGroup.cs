/*
 * A grid layout group whose OnDisable is overridden to do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class KTUIGridLayoutGroup : GridLayoutGroup
{
	protected override void OnDisable(){}
}
