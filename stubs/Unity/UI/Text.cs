// Stand-in for Unity's UGUI Text (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        // Rich-text tags take no room on screen.
        private static readonly Regex s_RichTextTag = new Regex("</?(color|b|i|size|material|quad)(=[^>]*)?>");

        private string m_Text = "";
        private int m_FontSize = 14;
        private Font m_Font;
        private FontStyle m_FontStyle = FontStyle.Normal;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        // Width of the widest line without wrapping (there are no font metrics here: a full-width
        // character is fontSize wide, any other half of that).
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in Lines())
                {
                    widest = Math.Max(widest, LineWidth(line));
                }
                return widest;
            }
        }

        // Height of the lines, wrapped at the rect's width when the text wraps horizontally.
        public float preferredHeight
        {
            get
            {
                float maxWidth = 0f;
                RectTransform rt = rectTransform;
                if (m_HorizontalOverflow == HorizontalWrapMode.Wrap && rt != null)
                {
                    maxWidth = rt.rect.width;
                }
                int count = 0;
                foreach (string line in Lines())
                {
                    float w = LineWidth(line);
                    count += maxWidth > 0f && w > maxWidth ? (int)Math.Ceiling(w / maxWidth) : 1;
                }
                return count * LineHeight();
            }
        }

        private IEnumerable<string> Lines()
        {
            string shown = s_RichTextTag.Replace(m_Text, "");
            if (shown.Length == 0)
            {
                return new string[0];
            }
            return shown.Split('\n');
        }

        private float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line)
            {
                w += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
            }
            return w;
        }

        private float LineHeight()
        {
            // Every line is 1.15 × fontSize high here, whereas Unity's Text takes line height from
            // the font's metrics and its lineSpacing.
            return m_FontSize * 1.15f;
        }
    }
}
