/*
 * Keeps an on/off flag, shows one of two GameObjects to match it, and raises onValueChanged when
 * the flag changes. Setting isOn goes through Set, which may consult the assigned KTUIToggleGroup
 * and force the flag back on. SetToggleGroup unregisters from the current group and registers
 * again while the component is active. OnEnable re-registers with the stored group, and OnDestroy
 * unregisters from it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
 
[AddComponentMenu("UI/Toggle2", 31)]
[RequireComponent(typeof(RectTransform))]
public class KTUIToggle : UIBehaviour {
	
	[Serializable]
	public class ToggleEvent : UnityEngine.Events.UnityEvent<bool>{}
 
	[SerializeField]
    private bool m_isOn = false;                        // フラグ

    [SerializeField]
    private KTUIToggleGroup m_group = null;		                            // グループ

    [SerializeField]
    private GameObject m_selected;              // 選択されたとき
    [SerializeField]
    private GameObject m_selected_off;          // 選択wされていないとき
	
	public ToggleEvent onValueChanged = new ToggleEvent();

	// フラグ
	public bool isOn {
    	get {
         	return m_isOn;
      	}
		
     	set {
     		Set(value);
        }
    }

	
    public KTUIToggleGroup Group {
        get { 
			return m_group; 
		}
        set {
            SetToggleGroup(value, true);
        }
    }

    #region オーバーライド関数

    protected override void Start() {
        if (m_selected != null) { m_selected.SetActive(m_isOn); }
        if (m_selected_off != null) { m_selected_off.SetActive(!m_isOn); }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetToggleGroup(m_group, false);
        if (m_selected != null) { m_selected.SetActive(m_isOn); }
        if (m_selected_off != null) { m_selected_off.SetActive(!m_isOn); }
    }

    protected override void OnDestroy()
    {
        SetToggleGroup(null, false);
        base.OnDestroy();
    }

    #endregion

    private void Set(bool value, bool sendCallback = true)
    {
		// Setting the same value returns early, so the visuals stay as they are and no callback
		// fires.
		if (m_isOn == value)
			return;

		m_isOn = value;

        if (m_group != null && IsActive())
        {
            // Turning on always notifies the group, but turning off is undone when the group
            // reports no toggle on and disallows switch-off.
            if (m_isOn || (!m_group.AnyTogglesOn() && !m_group.AllowSwitchOff))
            {
                m_isOn = true;
                m_group.NotifyToggleOn(this);
            }
        }

        // Visuals update after any group override, so they show the final flag.
        if (m_selected != null) { m_selected.SetActive(m_isOn); }
        if (m_selected_off != null) { m_selected_off.SetActive(!m_isOn); }
        if (sendCallback) { onValueChanged.Invoke(m_isOn); }
	}

    void SetToggleGroup(KTUIToggleGroup newGroup, bool setMemberValue)
    {
        // グループを解除して、新しいグループを登録する
        KTUIToggleGroup oldGroup = m_group;

        if (m_group != null) m_group.UnregisterToggle(this);

        if (setMemberValue) m_group = newGroup;

        if (m_group != null && IsActive()) m_group.RegisterToggle(this);

        // Notifies only when a different group is given while on; OnEnable passes the stored
        // group, so it never notifies here.
        if (newGroup != null && newGroup != oldGroup && isOn && IsActive()) m_group.NotifyToggleOn(this);
    }
}
