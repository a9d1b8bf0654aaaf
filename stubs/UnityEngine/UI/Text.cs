// Stand-in for the Unity engine: UnityEngine.UI.Text, UnityEngine.TextGenerator and TextGenerationSettings.
// No font is rasterised: sizes come from a fixed width rule (a CJK or full-width character is fontSize wide,
// any other fontSize * 0.55; a line is fontSize * 1.2 high), wrapping per character at the rect width.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { set { m_FontSize = value; } }

        // The width of the widest line, unwrapped, rich-text tags left out.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (var line in TextMetrics.StripTags(m_Text).Split('\n'))
                    widest = Math.Max(widest, TextMetrics.Width(line, m_FontSize));
                return widest;
            }
        }

        // The height of the text wrapped at the rect's width (no wrapping when the rect has no width).
        public virtual float preferredHeight
        {
            get
            {
                var rt = rectTransform;
                float wrap = rt != null ? rt.rect.width : 0;
                return TextMetrics.Lines(TextMetrics.StripTags(m_Text), m_FontSize, wrap) * TextMetrics.LineHeight(m_FontSize);
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { generationExtents = extents, fontSize = m_FontSize };
        }
    }

    internal static class TextMetrics
    {
        private static readonly Regex Tags = new Regex("</?(b|i|color|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        internal static string StripTags(string s) { return Tags.Replace(s ?? "", ""); }

        internal static float LineHeight(int fontSize) { return fontSize * 1.2f; }

        internal static float CharWidth(char c, int fontSize)
        {
            bool wide = (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
                || (c >= 0xFFE0 && c <= 0xFFE6);
            return wide ? fontSize : fontSize * 0.55f;
        }

        internal static float Width(string s, int fontSize)
        {
            float w = 0;
            foreach (char c in s) if (c != '\r') w += CharWidth(c, fontSize);
            return w;
        }

        // Lays out s in a box (a width or height <= 0 is unlimited); returns how many characters fit
        // and, through lines, how many lines were used.
        internal static int Fit(string s, int fontSize, float maxWidth, float maxHeight, out int lines)
        {
            int maxLines = maxHeight > 0 ? Math.Max(1, (int)Math.Floor(maxHeight / LineHeight(fontSize) + 0.001f)) : int.MaxValue;
            lines = s.Length > 0 ? 1 : 0;
            float x = 0;
            int count = 0;
            foreach (char c in s)
            {
                if (c == '\n')
                {
                    if (lines == maxLines) break;
                    lines++; x = 0; count++;
                    continue;
                }
                float w = c == '\r' ? 0 : CharWidth(c, fontSize);
                if (maxWidth > 0 && x > 0 && x + w > maxWidth + 0.001f)
                {
                    if (lines == maxLines) break;
                    lines++; x = 0;
                }
                x += w;
                count++;
            }
            return count;
        }

        internal static int Lines(string s, int fontSize, float maxWidth)
        {
            int lines;
            Fit(s, fontSize, maxWidth, 0, out lines);
            return lines;
        }
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
        public int fontSize;
    }

    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        public TextGenerator() { }

        // Counts the characters of str that fit in settings.generationExtents (the rect's size).
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context)
        {
            str = str ?? "";
            int lines;
            characterCountVisible = UI.TextMetrics.Fit(str, settings.fontSize, settings.generationExtents.x, settings.generationExtents.y, out lines);
            return true;
        }
    }
}
