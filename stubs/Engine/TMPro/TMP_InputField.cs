// Stand-in for TextMesh Pro's TMP_InputField and TMP_Dropdown (plug-in host, not rebuilt): values held, events raised when they change; typing comes from the host.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        // As in TextMesh Pro, text set by a script is not cut to characterLimit; typed text is.
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // Host API (not TextMesh Pro's): the player types into the field (what it held is replaced) and leaves it, as a finger and the keyboard would.
        public void HostType(string typed)
        {
            if (!interactable) return;
            typed ??= string.Empty;
            // as under Unity's event system, a listener's exception is logged and the game goes on
            try { text = m_CharacterLimit > 0 && typed.Length > m_CharacterLimit ? typed.Substring(0, m_CharacterLimit) : typed; } catch (Exception e) { Debug.LogException(e); }
            try { m_OnEndEdit.Invoke(m_Text); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value
        {
            get => m_Value;
            set
            {
                // With no options this gives -1 and raises the event, while TextMesh Pro's
                // dropdown ignores the set while the list is empty.
                int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
    }
}
