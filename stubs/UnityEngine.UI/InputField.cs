// Stand-in for Unity's UI InputField: holds its text; the host ends an edit with onEndEdit.Invoke(text).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text { get; set; } = string.Empty;

        public SubmitEvent onEndEdit => m_OnEndEdit;
    }
}
