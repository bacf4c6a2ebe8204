/*
 * Keeps a list of registered toggles. When one reports that it turned on, every other registered
 * toggle is switched off. A null or unregistered toggle is ignored, and registering the same
 * toggle twice adds it only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// KTUIToggleのグループ(どれか一つだけON)
public class KTUIToggleGroup : UIBehaviour {

	[SerializeField]
	private bool m_AllowSwitchOff = false;		// 全部OFFを許すか

	private List<KTUIToggle> m_Toggles = new List<KTUIToggle>();

	public bool AllowSwitchOff {
		get { return m_AllowSwitchOff; }
		set { m_AllowSwitchOff = value; }
	}

	// ONになったトグル以外をOFFにする
	public void NotifyToggleOn(KTUIToggle toggle) {
		if (toggle == null || !m_Toggles.Contains(toggle)) {
			return;
		}
		for (int i = 0; i < m_Toggles.Count; i++) {
			if (m_Toggles[i] != toggle) {
				m_Toggles[i].isOn = false;
			}
		}
	}

	public void RegisterToggle(KTUIToggle toggle) {
		if (!m_Toggles.Contains(toggle)) {
			m_Toggles.Add(toggle);
		}
	}

	public void UnregisterToggle(KTUIToggle toggle) {
		m_Toggles.Remove(toggle);
	}

	public bool AnyTogglesOn() {
		// Null entries are skipped, so they never count as on.
		return m_Toggles.Find(x => x != null && x.isOn) != null;
	}
}
