// Stand-in for Unity's UnityEngine.UI.Text and UnityEngine.UI.InputField (engine host, not rebuilt): text held; typing by the host raises the field's events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] EndEditEvent m_OnEndEdit = new EndEditEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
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

        // Host API (not Unity's): the player types into the field and leaves it, as a finger and the keyboard would.
        public void HostType(string typed)
        {
            if (!interactable) return;
            // as under Unity's event system, a listener's exception is logged and the game goes on
            try { text = typed; } catch (Exception e) { Debug.LogException(e); }
            try { m_OnEndEdit.Invoke(m_Text); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
