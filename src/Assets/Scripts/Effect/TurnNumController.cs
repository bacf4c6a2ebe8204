/*
 * Writes the given turn number into the assigned text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TurnNumController : MonoBehaviour {

    public TMP_Text text;

    void Start () {
		
	}

    public void SetTurn(int turn) {
        text.text = turn.ToString();
    }

}
