// Stand-in for Unity's UGUI InputField (Unity engine, not available here).
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber
        }

        private UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        private UnityEvent<string> m_OnEndEdit = new UnityEvent<string>();
        private string m_Text = "";
        private int m_CharacterLimit;
        private bool m_ReadOnly;
        private bool m_ShouldHideMobileInput;
        private ContentType m_ContentType = ContentType.Standard;

        // Fired when the text changes.
        public UnityEvent<string> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // Fired when editing ends (the host fires it after typing into the field).
        public UnityEvent<string> onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        // The value is filtered by the content type and cut to characterLimit (0 means no limit);
        // a change fires onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Filter(value ?? "");
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                {
                    v = v.Substring(0, m_CharacterLimit);
                }
                if (v == m_Text)
                {
                    return;
                }
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = value < 0 ? 0 : value; }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public bool shouldHideMobileInput
        {
            get { return m_ShouldHideMobileInput; }
            set { m_ShouldHideMobileInput = value; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        // Gives the field the keyboard focus; there is no keyboard here, so the host types instead.
        public void ActivateInputField()
        {
        }

        // An integer field keeps digits and a leading minus sign.
        private string Filter(string v)
        {
            if (m_ContentType != ContentType.IntegerNumber)
            {
                return v;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in v)
            {
                if ((c >= '0' && c <= '9') || (c == '-' && sb.Length == 0))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
