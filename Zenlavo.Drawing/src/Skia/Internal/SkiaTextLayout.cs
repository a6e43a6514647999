/*
 * Lazily laid-out text block over an IFont: setting MaxWidth, alignment, wrapping or font size
 * drops the cached TextLayoutEngine, and the next read of Metrics, OverhangMetrics, Layout or any
 * hit-test, line-metric or render call rebuilds it. A rebuild formats the text into lines with
 * TextFormatter, builds the engine from those lines, and derives both metric records from the
 * engine's bounds. The static CreateTextLayout overloads build a layout from a descriptor and size
 * or from an existing font, and the layout disposes that font when it is disposed.
 */
using System.Collections.Generic;
using System.Drawing;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Skia.Internal {
    public class SkiaTextLayout : ITextLayout {
        public string Text { get; }
        /// <summary>
        /// Read only while the engine is being built, so set it before the first layout query.
        /// </summary>
        public bool ClipByWidth { get; set; }
        public float MaxWidth {
            get { return maxWidth; }
            set {
                maxWidth = value;
                ResetLayout();
            }
        }
        public TextAlignment TextAlignment {
            get { return textAlignment; }
            set {
                textAlignment = value;
                ResetLayout();
            }
        }
        public WordWrapping WordWrapping {
            get { return wordWrapping; }
            set {
                wordWrapping = value;
                ResetLayout();
            }
        }
        public float FontSize { get { return font.FontSize; } }
        public TextMetrics Metrics {
            get {
                EnsureLayout();
                return metrics;
            }
        }
        public OverhangMetrics OverhangMetrics {
            get {
                EnsureLayout();
                return overhangMetrics;
            }
        }
        public GraphicsFontStyle FontStyle { get { return font.Style; } }
        public TextLayoutEngine Layout {
            get {
                EnsureLayout();
                return layout;
            }
        }
        public IFontInfo Font { get { return font; } }

        readonly IFont font;
        readonly TextDecorations fullTextDecorations;
        readonly SortedRangeList overlineRanges;
        float maxWidth;
        TextAlignment textAlignment;
        WordWrapping wordWrapping;
        TextMetrics metrics;
        OverhangMetrics overhangMetrics;
        TextLayoutEngine layout;

        public SkiaTextLayout(string text, IFont font, TextDecorations fullTextDecorations) {
            Text = text;
            this.font = font;
            // The default width allows one font size per character; for example 5 characters at
            // size 12 give a width of 60.
            this.maxWidth = font.FontSize * text.Length;
            this.textAlignment = TextAlignment.Left;
            this.wordWrapping = WordWrapping.NoWrap;
            this.fullTextDecorations = fullTextDecorations;
            this.overlineRanges = new SortedRangeList();
        }

        void ResetLayout() {
            layout = null;
        }
        void EnsureLayout() {
            if(layout == null) {
                // Wrapping is on only for WordWrapping.Wrap; the text is formatted against the
                // current MaxWidth.
                var lines = TextFormatter.FormatText(Text, font, MaxWidth, new TextFormatterSettings {
                    WordWrap = WordWrapping == WordWrapping.Wrap,
                    TabStopSize = font.FontSize * 4
                });
                layout = new TextLayoutEngine(lines, font, TextAlignment, MaxWidth, fullTextDecorations, overlineRanges) { ClipByLayoutWidth = ClipByWidth };
                var bounds = layout.Bounds;
                // Metrics combine the engine's bounds with the requested MaxWidth and the engine's
                // line count.
                metrics = new TextMetrics(bounds.Left, bounds.Top, bounds.Width, bounds.Height, MaxWidth, layout.LineCount);
                var visibleBounds = layout.VisibleBounds;
                // Overhang is how far the visible ink reaches left of zero and right of maxWidth;
                // visible bounds from -2 to 103 with maxWidth 100 give 2 and 3.
                overhangMetrics = new OverhangMetrics(-visibleBounds.Left, visibleBounds.Right - maxWidth);
            }
        }
        /// <summary>
        /// Adds to the list that is handed to each TextLayoutEngine this layout builds.
        /// </summary>
        public void AddOverline(TextRange range) {
            overlineRanges.AddRange(range);
        }
        /// <summary>
        /// The layout owns its font, so a font passed in is disposed together with the layout.
        /// </summary>
        public void Dispose() {
            font.Dispose();
        }
        /// <summary>
        /// The position is ignored because the whole text uses one font size.
        /// </summary>
        public float GetFontSize(int currentPosition) {
            return FontSize;
        }
        public LineMetrics[] GetLineMetrics() {
            return Layout.GetLineMetrics();
        }
        public HitTestMetrics HitTestPoint(float x, float y) {
            return Layout.HitTestPoint(x, y);
        }
        public List<RectangleF> GetSelectionRects(int textPosition, int length) {
            return Layout.GetSelectionRects(textPosition, length);
        }
        /// <summary>
        /// Unpacks the point returned by the engine into the two out values.
        /// </summary>
        public void HitTestTextPosition(int textPosition, bool isTrailingHit, out float x, out float y) {
            var point = Layout.HitTestTextPosition(textPosition, isTrailingHit);
            x = point.X;
            y = point.Y;
        }
        /// <summary>
        /// Changes the size on the font object itself, so anything else holding that font sees the
        /// new size; the layout is rebuilt on next use.
        /// </summary>
        public void SetFontSize(int fitFontSize) {
            font.FontSize = fitFontSize;
            ResetLayout();
        }
        public void RenderText(ITextRenderer renderer) {
            Layout.Render(renderer);
        }

        public static ITextLayout CreateTextLayout(string s, FontDescriptor descr, TextDecorations decor, float fontSize) {
            // Only the Underline and Strikeout flags are carried over; any other flags in decor
            // are dropped.
            return CreateTextLayout(s, descr, decor.HasFlag(TextDecorations.Underline), decor.HasFlag(TextDecorations.Strikeout), fontSize);
        }
        public static ITextLayout CreateTextLayout(string text, FontDescriptor fontDescriptor, bool underline, bool strikeout, float fontSize) {
            var decorations = TextDecorations.None;
            if(strikeout) decorations |= TextDecorations.Strikeout;
            if(underline) decorations |= TextDecorations.Underline;
            // The font comes from PlatformFontProvider, so an unknown family falls back to the
            // default family.
            return new SkiaTextLayout(text, PlatformFontProvider.CreateFont(fontDescriptor, fontSize), decorations);
        }
        public static ITextLayout CreateTextLayout(string text, IFont font, TextDecorations fullTextDecorations) {
            return new SkiaTextLayout(text, font, fullTextDecorations);
        }
    }
}
