/*
 * Keeps its GameObject alive across scene loads, then removes only this component.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
	#region[]
	void Awake ()
	{
		DontDestroyOnLoad( gameObject );
		Destroy( this );
	}
	#endregion
}
