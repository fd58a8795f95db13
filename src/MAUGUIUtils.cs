using UnityEngine;
using UnityEngine.UI;
public static class MAUGUIUtils {
    public const float MINI_A_SIZE = 48;
    public static Vector2 MINI_A_SIZE_VECTOR {
        get { return new Vector2(MINI_A_SIZE, MINI_A_SIZE); }
    }

    public static float GetTextWidth(Text text, int toChar = -1) {
        return GetTextWidth(text, TextAlignment.Left, toChar);
    }
    /// <summary>
    /// Measures from the left edge up to and including char toChar; a negative or out-of-range
    /// toChar measures the whole text. For right alignment it returns the left position of toChar
    /// instead, measured back from the rect's right edge.
    /// </summary>
    public static float GetTextWidth(Text text, TextAlignment alignment, int toChar = -1) {
        if (text == null) return 0;

        float width = 0;
        TextGenerator generator = text.cachedTextGenerator;
        UICharInfo[] chars = generator.GetCharactersArray();
        UICharInfo last = new UICharInfo();
        if (alignment == TextAlignment.Left || alignment == TextAlignment.Center) {
            for (int i = 0; i < (toChar < 0 || toChar >= chars.Length ? chars.Length : toChar + 1); ++i) {
                last = chars[i];
                width += last.charWidth;
            }
            // With char widths 10, 12 and 8, the result is 30 - 4 = 26 before scaling.
            width -= last.charWidth / 2; // last char takes up only half of width
            // Generator widths are in screen pixels; this scales them to the reference resolution
            // width.
            return width * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width;
        } else {
            // Starts at Length - 2, skipping the final char entry.
            for (int i = chars.Length - 2; i >= (toChar < 0 ? 0 : toChar); --i) { // last char ID is weird (1000000?)
                last = chars[i];
                width += last.charWidth;
            }
            width -= last.charWidth / 2; // first char takes up only half of width
            width = width * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width;
            return text.rectTransform.sizeDelta.x - width;
        }
    }
    /// <summary>
    /// Returns false when the width was adjusted by 5 percent to balance a last line that is too
    /// short or too long, true otherwise. Null text gives a width of zero and true.
    /// </summary>
    public static bool CalculateMultilineTextOptimusWidth(Text text, out float optimusWidth) {
        optimusWidth = 0;

        if (text == null) return true;

        TextGenerator generator = text.cachedTextGenerator;
        UILineInfo[] lines = generator.GetLinesArray();
        UICharInfo[] chars = generator.GetCharactersArray();
        if (lines.Length > 1) {
            float longestCharWidth = 0;
            // Find out the widest line
            for (int i = 0; i < lines.Length - 1; i++) {
                // Get char width in every line expect the last one (usually not a full one)
                longestCharWidth = Mathf.Max(longestCharWidth, GetRangeWidth(chars, lines[i].startCharIdx, lines[i + 1].startCharIdx - 1));
            }
            // Get last line len
            float lastLineCharWidth = GetRangeWidth(chars, lines[lines.Length - 1].startCharIdx);

            optimusWidth = CharWidthToScreenWidth(longestCharWidth);
            // Whether the last line is too short or too long, if so, then adjust the width a little
            // last line is too short
            if (lastLineCharWidth / longestCharWidth < 0.4f) {
                optimusWidth = CharWidthToScreenWidth(longestCharWidth * 0.95f);
                return false;
            }
            // last line is too long
            if (lastLineCharWidth / longestCharWidth > 0.8f) {
                optimusWidth = CharWidthToScreenWidth(longestCharWidth * 1.05f);
                return false;
            }

            return true;
        } else { // One line
            optimusWidth = CharWidthToScreenWidth(GetRangeWidth(chars));
            return true;
        }
    }

    // Get the width of chars in text range [begin, end] of that text, inclusive
    static float GetRangeWidth(UICharInfo[] chars, int begin = 0, int end = -1) {
        float result = 0;
        for (int i = begin; i <= (end >= 0 ? end : chars.Length - 1); ++i) {
            result += chars[i].charWidth;
        }
        return result;
    }
    static float CharWidthToScreenWidth(float charWidth) {
        return charWidth * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width;
    }

    public static Vector2 GetSafeAreaPos(Vector2 v) {
        // Keeps a reference-resolution point within the middle 80 percent on each axis.
        return new Vector2(Mathf.Clamp(v.x, MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.1f, MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.9f),
            Mathf.Clamp(v.y, MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.1f, MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.9f));
    }
}
