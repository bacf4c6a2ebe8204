/*
 * Holds an inspector list of strings and checks for one by exact, case-sensitive equality.
 */
using UnityEngine;

public class KTUIPartsInfo : MonoBehaviour
{
	public bool isContain(string check)
	{
		foreach (string text in this.info)
		{
			if (text == check)
			{
				return true;
			}
		}
		return false;
	}

	public string[] info;
}
