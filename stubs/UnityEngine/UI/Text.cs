// Stand-in of the Unity engine: Text, a UI label. Its layout comes from the stand-in TextGenerator (a fixed advance of
// half the font size per character), laid out again from the current values whenever it is read.
namespace UnityEngine.UI
{
    /// <summary>
    /// Only the string, font size, rich-text flag and wrap width reach the layout; font, style,
    /// best fit, alignment and alignByGeometry are stored but never used. Unlike Unity, setting
    /// text marks nothing dirty.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] protected string m_Text = string.Empty;

        [System.NonSerialized] private TextGenerator m_TextCache;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }

        // Laid out in the rect's width when the text wraps.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                RectTransform rt = rectTransform;
                float wrap = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rt != null ? rt.rect.width : 0;
                return Generate(wrap);
            }
        }

        public virtual float preferredWidth { get { return Generate(0).width; } }

        public virtual float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float wrap = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rt != null ? rt.rect.width : 0;
                // Height is the line count × font size × line spacing; Unity instead measures it
                // with its layout generator and divides by pixelsPerUnit.
                return Generate(wrap).lineCount * m_FontSize * m_LineSpacing;
            }
        }

        private TextGenerator Generate(float wrapWidth)
        {
            m_TextCache ??= new TextGenerator();
            m_TextCache.Populate(m_Text, m_FontSize, m_RichText, wrapWidth);
            return m_TextCache;
        }
    }
}
