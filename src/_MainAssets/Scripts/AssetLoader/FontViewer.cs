/*
 * Font check tool that cycles system message texts through one of three TextMeshPro labels, one
 * per frame. Meanwhile a log listener collects character codes from missing-character warnings,
 * and all collected characters are logged together at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenratro;
using TMPro;
using rson;
using UnityEngine;
using UnityEngine.UI;

public class FontViewer : SceneMainBase {
	[SerializeField]	TextMeshProUGUI	newRodinPro;
	[SerializeField]	TextMeshProUGUI	skipStd;
	[SerializeField]	TextMeshProUGUI	ksoFugen;

	private	List<int>	asciiList = new List<int>();

	protected override void OnStart() {
		base.OnStart();
		Application.logMessageReceived += HandleLog;
	}

	public void OnPushButton(string name) {
		if(name == "Back") {
			CationGameController.Instance.SceneReply_CationHome();
		}
	}

	public void OnRun(int type) {
		StartCoroutine(SetText(type));
	}

	private IEnumerator SetText(int type) {
		// Starts at index 1 and stops at the first null entry; type 2 shows only entries whose
		// label is a skill name.
		for (int i = 1; i < ConstData.Instance.sysMesData.Length; i++) {
			if (ConstData.Instance.sysMesData[i] == null) {
				break;
			}
			ConstSysMesData data = ConstData.Instance.sysMesData[i];
			string text = data.text_JP.Replace("\\n", "\n");
			if (type == 0) {
				newRodinPro.text = text;
				yield return null;
			} else if (type == 1) {
				skipStd.text = text;
				yield return null;
			} else if (type == 2 && data.label.Contains("MSG_SKILL_NAME_")) {
				ksoFugen.text = text;
				yield return null;
			}
		}

		string missing = string.Empty;
		foreach (int ascii in asciiList) {
			missing += char.ConvertFromUtf32(ascii);
		}
		Debug.Log(missing);
	}

	private void HandleLog(string logString, string stackTrace, LogType type) {
		if (type == LogType.Warning && logString.Contains("Character with ASCII value of")) {
			// When the message begins with the checked phrase, splitting on spaces puts the number
			// at token 5, so "Character with ASCII value of 12354 ..." yields 12354. Codes already
			// in the list are not added again.
			int ascii = int.Parse(logString.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries)[5]);
			if (!asciiList.Contains(ascii)) {
				asciiList.Add(ascii);
			}
		}
	}
}
