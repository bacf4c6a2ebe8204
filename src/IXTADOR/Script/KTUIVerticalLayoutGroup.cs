using UnityEngine;
using UnityEngine.UI;


public class KTUIVerticalLayoutGroup : VerticalLayoutGroup
{
	/// <summary>
	/// Empty body skips the base OnDisable, so disabling leaves child layout untouched.
	/// </summary>
	protected override void OnDisable(){}
}
