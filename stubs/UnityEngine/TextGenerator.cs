// Stand-in of the Unity engine: TextGenerator. Lays text out with a fixed advance of half the font size per
// character: one UICharInfo per character plus Unity's trailing end-of-text entry (width 0), rich-text tags with
// width 0, lines broken at '\n' and, when a wrap width is given, before the word that would pass it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TextGenerator
    {
        private UICharInfo[] m_Chars = { new UICharInfo() };
        private UILineInfo[] m_Lines = { new UILineInfo() };
        private float m_Width;

        public int lineCount { get { return m_Lines.Length; } }

        public UICharInfo[] GetCharactersArray() { return (UICharInfo[])m_Chars.Clone(); }
        public UILineInfo[] GetLinesArray() { return (UILineInfo[])m_Lines.Clone(); }

        // Width of the widest line (stand-in only).
        internal float width { get { return m_Width; } }

        internal static float Advance(int fontSize) { return fontSize * 0.5f; }

        // Stand-in only: fills the arrays for the text. wrapWidth <= 0 means no wrapping.
        internal void Populate(string text, int fontSize, bool richText, float wrapWidth)
        {
            text ??= string.Empty;
            float advance = Advance(fontSize);
            UICharInfo[] chars = new UICharInfo[text.Length + 1];
            bool[] zero = new bool[text.Length];
            if (richText) MarkTags(text, zero);

            List<UILineInfo> lines = new List<UILineInfo> { new UILineInfo() };
            int lineStart = 0;
            float x = 0;
            int lastBreak = -1;   // index of the last space on the current line
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                float w = (c == '\n' || zero[i]) ? 0 : advance;
                if (wrapWidth > 0 && w > 0 && c != ' ' && x + w > wrapWidth && i > lineStart)
                {
                    // Break before the current word if the line has a space, else before this character.
                    int start = lastBreak >= lineStart ? lastBreak + 1 : i;
                    lineStart = start;
                    lines.Add(new UILineInfo { startCharIdx = start });
                    x = 0;
                    for (int j = start; j < i; j++) x += chars[j].charWidth;
                    lastBreak = -1;
                }
                chars[i] = new UICharInfo { charWidth = w };
                x += w;
                if (c == ' ') lastBreak = i;
                if (c == '\n')
                {
                    lineStart = i + 1;
                    lines.Add(new UILineInfo { startCharIdx = lineStart });
                    x = 0;
                    lastBreak = -1;
                }
            }
            chars[text.Length] = new UICharInfo();
            m_Chars = chars;
            m_Lines = lines.ToArray();
            m_Width = 0;
            for (int l = 0; l < m_Lines.Length; l++)
            {
                int end = l + 1 < m_Lines.Length ? m_Lines[l + 1].startCharIdx : text.Length;
                float lineWidth = 0;
                for (int j = m_Lines[l].startCharIdx; j < end; j++) lineWidth += chars[j].charWidth;
                // A space where the line was wrapped does not count.
                if (end > m_Lines[l].startCharIdx && end < text.Length && text[end - 1] == ' ') lineWidth -= chars[end - 1].charWidth;
                m_Width = Mathf.Max(m_Width, lineWidth);
            }
        }

        // Unity's rich-text tags take no room.
        private static void MarkTags(string text, bool[] zero)
        {
            string[] tags = { "b", "i", "size", "color", "material", "quad" };
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '<') continue;
                int close = text.IndexOf('>', i + 1);
                if (close < 0) break;
                string name = text.Substring(i + 1, close - i - 1).TrimStart('/');
                int eq = name.IndexOf('=');
                if (eq >= 0) name = name.Substring(0, eq);
                if (System.Array.IndexOf(tags, name) < 0) continue;
                for (int j = i; j <= close; j++) zero[j] = true;
                i = close;
            }
        }
    }
}
