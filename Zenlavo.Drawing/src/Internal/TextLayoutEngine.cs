/*
 * Lays out pre-shaped text lines into positioned lines and answers layout queries: drawing,
 * decorations, bounds, hit tests, selection rectangles and per-line metrics. The constructor only
 * stores its inputs. The first query or Render call runs BuildLayout through EnsureLayout, and the
 * result is kept for every later call. BuildLayout places each source line's clusters and trailing
 * spaces at absolute x positions from the alignment. It stacks the lines by the font's line
 * spacing and feeds each line, in order, to a DecorationBuilder that collects underline, strikeout
 * and overline segments. The hit tests binary-search the laid-out lines and their clusters by text
 * offset, so both must be in text order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Zenlavo.Drawing.Internal {
    public class TextLayoutEngine {
        /// <summary>
        /// Searches the half-open range [left, right), which is why right is decremented first.
        /// compareValue must return 0 on a match, a positive value when the guess lies past the
        /// target and a negative value when it lies before it. Returns null when nothing matches.
        /// Example: with left 0 and right 5, the first guess is 2; a positive result narrows the
        /// search to 0..1.
        /// </summary>
        private static int? BinarySearch(int left, int right, Func<int, int> compareValue) {
            right--;
            while(left <= right) {
                int guess = left + (right - left) / 2;
                int res = compareValue(guess);
                if(res == 0) {
                    return guess;
                }
                if(res > 0) {
                    right = guess - 1;
                }
                else {
                    left = guess + 1;
                }
            }
            return null;
        }

        /// <summary>
        /// A cluster together with its absolute horizontal span on a laid-out line; Right is Left
        /// plus the cluster's width.
        /// </summary>
        private class ClusterInfo {
            public Cluster Cluster { get; }
            public float Left { get; }
            public float Right { get; }
            public ClusterInfo(Cluster cluster, float left) {
                Cluster = cluster;
                Left = left;
                Right = left + cluster.Width;
            }
        }
        /// <summary>
        /// One laid-out line. Clusters and TrailingSpaces continue one x run, so spaces sit to the
        /// right of the text.
        /// </summary>
        private class TextLayoutLine {
            public IList<ClusterInfo> Clusters { get; }
            public IList<ClusterInfo> TrailingSpaces{ get; }
            public float Left { get; }
            public float Right { get; }
            public float Top { get; }
            public float Bottom { get; }
            public float BaselineY { get; }
            public int StartTextIndex { get; }
            /// <summary>
            /// The -1 default, together with StartTextIndex left at 0, makes EndTextIndex &lt;
            /// StartTextIndex for a line with neither clusters nor trailing spaces. The engine's
            /// hit test uses that as the mark of a line without text.
            /// </summary>
            public int EndTextIndex { get; } = -1;
            public TextLayoutLine(IList<ClusterInfo> clusters, IList<ClusterInfo> trailingSpaces, float left, float top, float bottom, float baselineY) {
                Clusters = clusters;
                TrailingSpaces = trailingSpaces;

                Left = left;
                Top = top;
                Bottom = bottom;
                BaselineY = baselineY;
                // Right covers only the text clusters, so trailing spaces extend neither the
                // line's width nor the bounds built from it.
                if(clusters.Any()) {
                    Right = clusters.Last().Right;
                }
                else {
                    Right = left;
                }
                if(clusters.Any()) {
                    StartTextIndex = clusters.First().Cluster.Text.Offset;
                    EndTextIndex = clusters.Last().Cluster.Text.EndOffset;
                }
                else if(trailingSpaces.Any()) {
                    StartTextIndex = trailingSpaces.First().Cluster.Text.Offset;
                }
                // Trailing spaces, when present, override EndTextIndex so the line's text span
                // includes them.
                if(trailingSpaces.Any()) {
                    EndTextIndex = trailingSpaces.Last().Cluster.Text.EndOffset;
                }
            }
            /// <summary>
            /// Treats Clusters followed by TrailingSpaces as one list: an index at or past
            /// Clusters.Count continues into TrailingSpaces.
            /// </summary>
            private ClusterInfo GetClusterInfo(int index) {
                int clusterCount = Clusters.Count;
                if(index < clusterCount) {
                    return Clusters[index];
                }
                return TrailingSpaces[index - clusterCount];
            }
            /// <summary>
            /// Finds the cluster whose text range contains textPosition and returns its leading or
            /// trailing x at the line's Top. Returns PointF.Empty when no cluster on this line
            /// contains the position.
            /// </summary>
            public PointF HitTestTextPosition(int textPosition, bool isTrailingHit) {
                int count = Clusters.Count + TrailingSpaces.Count;
                int? clusterIndex = BinarySearch(0, count, index => {
                    var range = GetClusterInfo(index).Cluster.Text;
                    // The range's last index is Offset + Length - 1. A cluster ending before the
                    // position compares as "too early", and one starting after it compares as "too
                    // late".
                    if(range.Offset + range.Length - 1 < textPosition) {
                        return -1;
                    }
                    if(range.Offset > textPosition) {
                        return 1;
                    }
                    return 0;
                });
                if(clusterIndex is int) {
                    var clusterInfo = GetClusterInfo(clusterIndex.Value);
                    if(isTrailingHit) {
                        return new PointF(clusterInfo.Right, Top);
                    }
                    return new PointF(clusterInfo.Left, Top);
                }
                return PointF.Empty;
            }
            /// <summary>
            /// Maps an x coordinate to a caret position on this line. The returned IsInside flag is
            /// true only when x falls within some cluster.
            /// </summary>
            public HitTestMetrics HitTestPoint(float x) {
                int clusterCount = Clusters.Count + TrailingSpaces.Count;
                double minDistance = double.MaxValue;
                ClusterInfo nearestCluster = null;
                for(int i = 0; i < clusterCount; i++) {
                    var cluster = GetClusterInfo(i);
                    if(cluster.Left <= x && cluster.Right > x) {
                        // Ties go to the left half. For a cluster spanning 10..20, x = 15 gives 5
                        // <= 5, so the caret goes before the cluster.
                        bool isLeftHit = x - cluster.Left <= cluster.Right - x;
                        if(isLeftHit) {
                            return new HitTestMetrics(cluster.Cluster.Text.Offset, false, true);
                        }
                        // A right-half hit moves the caret to the start of the next cluster. On
                        // the last cluster there is none, so the caret goes to its end offset as a
                        // trailing hit.
                        if(i == clusterCount - 1) {
                            return new HitTestMetrics(cluster.Cluster.Text.EndOffset, true, true);
                        }
                        return new HitTestMetrics(GetClusterInfo(i + 1).Cluster.Text.Offset, false, true);
                    }
                    // When x lies outside all clusters, the cluster with the nearest edge is
                    // remembered instead.
                    float dist = Math.Min(Math.Abs(cluster.Right - x), Math.Abs(cluster.Left - x));
                    if(dist < minDistance) {
                        minDistance = dist;
                        nearestCluster = cluster;
                    }
                }
                // Only a line with no clusters and no trailing spaces reaches here with nothing
                // found.
                if(nearestCluster == null) {
                    return default;
                }
                // x left of the nearest cluster places the caret before it. Otherwise x lies past
                // it, and the caret goes after it as a trailing hit.
                if(nearestCluster.Left > x) {
                    return new HitTestMetrics(nearestCluster.Cluster.Text.Offset, false, false);
                }
                return new HitTestMetrics(nearestCluster.Cluster.Text.EndOffset, true, false);
            }
            internal LineMetrics ToLineMetrics() {
                // Counts both ends of the text span as included. A line without text gives -1 - 0
                // + 1 = 0.
                return new LineMetrics(EndTextIndex - StartTextIndex + 1);
            }
        }
        /// <summary>
        /// Collects decoration segments line by line. Whole-text decorations span each line from
        /// Left to Right. The ranges are read through one enumerator that carries over between
        /// AppendLine calls, so lines must be appended in text order and the ranges must be sorted.
        /// </summary>
        private class DecorationBuilder {
            private float underlinePosition;
            private float underlineSize;
            private float strikeoutPosition;
            private float strikeoutSize;
            private float ascent;

            public IList<TextDecorationLine> Lines { get; } = new List<TextDecorationLine>();

            private readonly TextDecorations fullTextDecorations;
            private IEnumerator<TextRange> rangesEnumerator;
            private TextRange? currentRange;

            public DecorationBuilder(FontMetrics metrics, float fontSize, TextDecorations fullTextDecorations, IEnumerable<TextRange> ranges) {
                // Font metrics are converted to font units once here, so that each segment only
                // subtracts them from a line's baseline.
                underlinePosition = metrics.ToFontUnits(metrics.UnderlinePosition, fontSize);
                underlineSize = metrics.ToFontUnits(metrics.UnderlineSize, fontSize);
                strikeoutPosition = metrics.ToFontUnits(metrics.StrikeoutPosition, fontSize);
                strikeoutSize = metrics.ToFontUnits(metrics.StrikeoutSize, fontSize);
                ascent = metrics.ToFontUnits(metrics.Ascent, fontSize);
                this.fullTextDecorations = fullTextDecorations;
                rangesEnumerator = ranges.GetEnumerator();
                NextRange();
            }

            private void NextRange() {
                if(rangesEnumerator.MoveNext()) {
                    currentRange = rangesEnumerator.Current;
                    return;
                }
                currentRange = null;
            }
            /// <summary>
            /// When each character of the cluster has its own glyph, the point is the cluster's
            /// Left plus the advances of the glyphs before textPosition. Example: Left 10, offset
            /// 4, position 6 and advances 3 and 5 give 18. Otherwise the cluster cannot be split,
            /// and the point snaps to its Left or Right edge.
            /// </summary>
            private float GetClusterPoint(ClusterInfo cluster, int textPosition, bool right) {
                var glyphs = cluster.Cluster.Glyphs;
                var text = cluster.Cluster.Text;
                if(glyphs.Count == text.Length) {
                    int symbolIndex = textPosition - text.Offset;
                    float point = cluster.Left;
                    for(int i = 0; i < symbolIndex; i++) {
                        point += glyphs[i].HorizontalAdvance;
                    }
                    return point;
                }
                if(!right) {
                    return cluster.Left;
                }
                return cluster.Right;
            }
            /// <summary>
            /// Uses the first text cluster whose end offset reaches textPosition. Trailing spaces
            /// are not searched. Past all clusters, the result falls back to the line's Left or
            /// Right.
            /// </summary>
            private float GetPoint(TextLayoutLine line, int textPosition, bool right) {
                foreach(var cluster in line.Clusters) {
                    if(cluster.Cluster.Text.EndOffset >= textPosition) {
                        return GetClusterPoint(cluster, textPosition, right);
                    }
                }
                if(!right) {
                    return line.Left;
                }
                return line.Right;
            }

            private void DrawUnderline(TextLayoutLine line, float start, float end) {
                Lines.Add(new TextDecorationLine(start, end, line.BaselineY - underlinePosition, underlineSize));
            }
            private void DrawStrikeout(TextLayoutLine line, float start, float end) {
                Lines.Add(new TextDecorationLine(start, end, line.BaselineY - strikeoutPosition, strikeoutSize));
            }
            private void DrawOverline(TextLayoutLine line, float start, float end) {
                // Overlines sit one ascent above the baseline and use the underline thickness.
                Lines.Add(new TextDecorationLine(start, end, line.BaselineY - ascent, underlineSize));
            }

            public void AppendLine(TextLayoutLine line) {
                // Lines with zero width get no decorations, and they do not advance the range
                // enumerator.
                if(line.Left == line.Right) {
                    return;
                }
                if(fullTextDecorations.HasFlag(TextDecorations.Overline)) {
                    DrawOverline(line, line.Left, line.Right);
                }
                if(fullTextDecorations.HasFlag(TextDecorations.Strikeout)) {
                    DrawStrikeout(line, line.Left, line.Right);
                }
                if(fullTextDecorations.HasFlag(TextDecorations.Underline)) {
                    DrawUnderline(line, line.Left, line.Right);
                }
                // Ranges that end at or before this line's start are dropped for good. A range
                // that starts after the line ends is kept for a later line.
                while(currentRange != null) {
                    var range = currentRange.Value;
                    if(range.EndPosition <= line.StartTextIndex) {
                        NextRange();
                        continue;
                    }
                    if(line.EndTextIndex < range.StartPosition) {
                        return;
                    }
                    float start = GetPoint(line, range.StartPosition, false);
                    float end = GetPoint(line, range.EndPosition, true);
                    if(start != end) {
                        DrawOverline(line, start, end);
                    }
                    // A range that reaches the end of this line is not advanced, so it is applied
                    // again to the next line.
                    if(range.EndPosition >= line.EndTextIndex) {
                        return;
                    }
                    NextRange();
                }
            }
        }

        private readonly IList<TextLine> sourceLines;
        private readonly TextAlignment alignment;
        private readonly float layoutWidth;
        private readonly IFont font;
        private readonly TextDecorations fullTextDecorations;
        private readonly SortedRangeList overlineTextRanges;
        /// <summary>
        /// Checked during Render only, so changing it needs no new layout.
        /// </summary>
        public bool ClipByLayoutWidth { get; set; }

        /// <summary>
        /// Stays null until the first EnsureLayout call; that null is the "not laid out yet"
        /// signal.
        /// </summary>
        private IList<TextLayoutLine> lines;
        private RectangleF bounds;
        private Lazy<RectangleF> visibleBounds;
        private IList<TextDecorationLine> decorationLines;
        public RectangleF Bounds {
            get {
                EnsureLayout();
                return bounds;
            }
        }
        public RectangleF VisibleBounds {
            get {
                EnsureLayout();
                return visibleBounds.Value;
            }
        }
        public int LineCount { 
            get {
                EnsureLayout();
                return lines.Count;
            }
        }
        public TextLayoutEngine(IList<TextLine> lines, IFont font, TextAlignment alignment, float layoutWidth, TextDecorations fullTextDecorations, SortedRangeList overlineTextRanges) {
            sourceLines = lines;
            this.alignment = alignment;
            this.layoutWidth = layoutWidth;
            this.font = font;
            this.overlineTextRanges = overlineTextRanges;
            this.fullTextDecorations = fullTextDecorations;
        }
        public void Render(ITextRenderer renderer) {
            EnsureLayout();
            foreach(var line in lines) {
                RenderLine(renderer, line);
            }
            foreach(var line in decorationLines) {
                renderer.DrawLine(line);
            }
        }
        public PointF HitTestTextPosition(int textPosition, bool isTrailingHit) {
            EnsureLayout();
            // Orders lines by text span. A line without text cannot be compared directly and
            // borrows the order of the nearest earlier line that has text.
            int? lineIndex = BinarySearch(0, lines.Count, index => {
                var line = lines[index];
                if(line.EndTextIndex < line.StartTextIndex) {
                    // A line without text orders by the nearest earlier line that has text.
                    for(int prev = index - 1; prev >= 0; prev--) {
                        if(lines[prev].EndTextIndex >= lines[prev].StartTextIndex) {
                            return lines[prev].EndTextIndex < textPosition ? -1 : 1;
                        }
                    }
                    return -1;
                }
                if(line.EndTextIndex < textPosition) {
                    return -1;
                }
                if(line.StartTextIndex > textPosition) {
                    return 1;
                }
                return 0;
            });
            if(lineIndex is int) {
                return lines[lineIndex.Value].HitTestTextPosition(textPosition, isTrailingHit);
            }
            // A position outside every line's span maps to the end of the last line.
            var lastLine = lines.Last();
            return new PointF(lastLine.Right, lastLine.Top);
        }
        public HitTestMetrics HitTestPoint(float x, float y) {
            EnsureLayout();
            if(!lines.Any()) {
                return default;
            }
            // The line is picked by y. The final IsInside holds only when both y and x fell
            // inside.
            var line = GetLayoutLine(y, out bool isInside);
            var result = line.HitTestPoint(x);
            return new HitTestMetrics(result.TextPosition, result.IsTrailingHit, result.IsInside && isInside);
        }
        /// <summary>
        /// A y above the first line clamps to the first line, and a y below every line's Bottom
        /// clamps to the last one. Both cases report isInside as false.
        /// </summary>
        private TextLayoutLine GetLayoutLine(float y, out bool isInside) {
            isInside = true;
            var firstLine = lines.First();
            if(y < firstLine.Top) {
                isInside = false;
                return firstLine;
            }
            var line = lines.FirstOrDefault(line => line.Bottom > y);
            if(line != null) {
                return line;
            }
            var lastLine = lines.Last();
            isInside = false;
            return lastLine;
        }
        /// <summary>
        /// Returns one rectangle per line that the range [selectionStart, selectionStart +
        /// selectionLength] touches, each as tall as its line. Example: start 3 and length 4 give
        /// end 7. A line spanning 0..5 yields a rectangle from position 3 to the trailing edge of
        /// 5.
        /// </summary>
        public List<RectangleF> GetSelectionRects(int selectionStart, int selectionLength)
        {
            EnsureLayout();
            var ranges = new List<RectangleF>();
            int selectionEnd = selectionStart + selectionLength;
            for(int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if(line.EndTextIndex < selectionStart)
                {
                    continue;
                }
                if(line.StartTextIndex > selectionEnd)
                {
                    break;
                }
                int start = Math.Max(line.StartTextIndex, selectionStart);
                var startPoint = HitTestTextPosition(start, false);
                PointF endPoint;
                // If the selection continues past this line, the rectangle runs to the trailing
                // edge of the line's last index. Otherwise it ends at the leading edge of
                // selectionEnd.
                if(selectionEnd > line.EndTextIndex)
                {
                    endPoint = HitTestTextPosition(line.EndTextIndex, true);
                }
                else
                {
                    endPoint = HitTestTextPosition(selectionEnd, false);
                }
                // Abs keeps the width positive even when the end point lies left of the start
                // point.
                var rect = new RectangleF(startPoint.X, line.Top, Math.Abs(endPoint.X - startPoint.X), line.Bottom - line.Top);
                ranges.Add(rect);
            }
            return ranges;
        }

        private void EnsureLayout() {
            if(lines == null) {
                BuildLayout();
            }
        }
        /// <summary>
        /// Draws the line's text clusters as glyph runs, each placed at the Left of its first
        /// cluster. Tab clusters are not drawn; they end the current run so that the next run
        /// starts at its own position. Trailing spaces are never drawn.
        /// </summary>
        private void RenderLine(ITextRenderer renderer, TextLayoutLine line) {
            var glyphRun = new List<Cluster>();
            float xOffset = 0;
            foreach(var cluster in line.Clusters) {
                // With clipping on, drawing stops at the first cluster whose right edge passes
                // layoutWidth, along with everything after it.
                if(ClipByLayoutWidth && cluster.Right > layoutWidth) {
                    break;
                }
                if(cluster.Cluster.IsTab) {
                    if(glyphRun.Any()) {
                        renderer.DrawGlyphRun(xOffset, line.BaselineY, glyphRun);
                        glyphRun = new List<Cluster>();
                    }
                }
                else {
                    if(!glyphRun.Any()) {
                        xOffset = cluster.Left;
                    }
                    glyphRun.Add(cluster.Cluster);
                }
            }
            if(glyphRun.Any()) {
                renderer.DrawGlyphRun(xOffset, line.BaselineY, glyphRun);
            }
        }
        private void BuildLayout() {
            lines = new List<TextLayoutLine>();
            int lineCount = sourceLines.Count;
            var fontMetrics = font.Metrics;
            float lineHeight = fontMetrics.ToFontUnits(fontMetrics.LineSpacing, font.FontSize);
            float ascent = fontMetrics.ToFontUnits(fontMetrics.Ascent, font.FontSize);
            float descent = fontMetrics.ToFontUnits(fontMetrics.Descent, font.FontSize);
            float baselineY = ascent;
            var decorationBuilder = new DecorationBuilder(font.Metrics, font.FontSize, fullTextDecorations, overlineTextRanges);
            for(int i = 0; i < lineCount; i++) {
                var sourceLine = sourceLines[i];
                float xOffset = GetHorizontalPosition(sourceLine.Width);
                float offset = xOffset;
                // The same offset is passed by ref to both calls, so the trailing spaces start
                // where the text clusters end.
                var clusterInfoCollection = CreateClusterInfo(sourceLine.Clusters, ref offset);
                var spaceInfoCollection = CreateClusterInfo(sourceLine.TrailingSpaces, ref offset);
                var resultLine = new TextLayoutLine(clusterInfoCollection, spaceInfoCollection, xOffset, baselineY - ascent, baselineY + descent, baselineY);
                lines.Add(resultLine);
                decorationBuilder.AppendLine(resultLine);
                baselineY += lineHeight;
            }
            // Bounds take the corners of every line, so they cover the full ascent-to-descent
            // height and the aligned x span. Visible bounds, which need glyph metrics, are
            // computed only on first use.
            bounds = CalcBoundRect(lines.SelectMany(l => new[] { new PointF(l.Left, l.Top), new PointF(l.Right, l.Bottom) }));
            visibleBounds = new Lazy<RectangleF>(CalculateVisibleBounds);
            decorationLines = decorationBuilder.Lines;
        }

        /// <summary>
        /// Returns the smallest rectangle containing all points, or an empty rectangle when there
        /// are none.
        /// </summary>
        public static RectangleF CalcBoundRect(IEnumerable<PointF> points) {
            float minX, minY;
            minX = minY = int.MaxValue;
            float maxX, maxY;
            maxX = maxY = int.MinValue;
            foreach(var point in points) {
                if(minX > point.X) {
                    minX = point.X;
                }
                if(maxX < point.X) {
                    maxX = point.X;
                }
                if(minY > point.Y) {
                    minY = point.Y;
                }
                if(maxY < point.Y) {
                    maxY = point.Y;
                }
            }
            if(minX == int.MaxValue) {
                return Rectangle.Empty;
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
        /// <summary>
        /// Computes the inked extent. Horizontally, each line is bounded by the side bearings of
        /// its first and last glyphs that have non-empty design metrics. Vertically, the extent
        /// uses the Top and Bottom of lines with ink, not glyph heights.
        /// </summary>
        private RectangleF CalculateVisibleBounds() {
            float minLeft = float.MaxValue;
            float maxRight = float.MinValue;
            float minTop = float.MaxValue;
            float maxBottom = float.MinValue;
            // Converts design units to layout units. Example: FontSize 10 and UnitsPerEm 1000 give
            // 0.01, so a bearing of 50 units adds 0.5.
            float scaleFactor = font.FontSize / font.Metrics.UnitsPerEm;
            foreach(TextLayoutLine line in lines) {
                var clusters = line.Clusters;
                bool isLineBoundsDetected = false;
                for(int i = 0; i < clusters.Count; i++) {
                    var cluster = clusters[i];
                    var glyphs = cluster.Cluster.Glyphs;
                    var metrics = font.GetGlyphDesignMetrics(glyphs.Select(g => g.Index));
                    float xOffset = cluster.Left;
                    for(int j = 0; j < glyphs.Count; j++) {
                        if(!metrics[j].IsEmpty) {
                            isLineBoundsDetected = true;
                            minLeft = Math.Min(minLeft, xOffset + metrics[j].LeftSideBearing * scaleFactor);
                        }
                        xOffset += glyphs[j].HorizontalAdvance;
                    }
                    // The scan stops after the first cluster that contains ink; every inked glyph
                    // of that cluster has already been compared.
                    if(isLineBoundsDetected) {
                        break;
                    }
                }
                // A line with no ink widens minLeft and maxRight only as far as its Left, keeping
                // values taken from earlier lines.
                if(!isLineBoundsDetected) {
                    minLeft = Math.Min(minLeft, line.Left);
                    maxRight = Math.Max(maxRight, line.Left);
                } else {
                    minTop = Math.Min(minTop, line.Top);
                    maxBottom = Math.Max(maxBottom, line.Bottom);
                    isLineBoundsDetected = false;
                    // The right edge is found the same way but scans from the last cluster
                    // backward, subtracting advances from the cluster's Right.
                    for(int i = clusters.Count - 1; i >= 0; i--) {
                        var cluster = clusters[i];
                        var glyphs = cluster.Cluster.Glyphs;
                        var metrics = font.GetGlyphDesignMetrics(glyphs.Select(g => g.Index));
                        float xOffset = cluster.Right;
                        for(int j = glyphs.Count - 1; j >= 0; j--) {
                            if(!metrics[j].IsEmpty) {
                                isLineBoundsDetected = true;
                                maxRight = Math.Max(maxRight, xOffset - metrics[j].RightSideBearing * scaleFactor);
                            }
                            xOffset -= glyphs[j].HorizontalAdvance;
                        }
                        if(isLineBoundsDetected) {
                            break;
                        }
                    }
                }
            }
            return RectangleF.FromLTRB(minLeft, minTop, maxRight, maxBottom);
        }

        /// <summary>
        /// Returns one entry per laid-out line, in line order.
        /// </summary>
        public LineMetrics[] GetLineMetrics() {
            EnsureLayout();
            return lines.Select(line => line.ToLineMetrics()).ToArray();
        }
        /// <summary>
        /// Places clusters one after another starting at xOffset and leaves xOffset at the end of
        /// the last one.
        /// </summary>
        private IList<ClusterInfo> CreateClusterInfo(IEnumerable<Cluster> clusters, ref float xOffset) {
            IList<ClusterInfo> result = new List<ClusterInfo>();
            foreach(var cluster in clusters) {
                result.Add(new ClusterInfo(cluster, xOffset));
                xOffset += cluster.Width;
            }
            return result;
        }
        private float GetHorizontalPosition(float lineWidth) {
            switch(alignment) {
                case TextAlignment.Center:
                    return Math.Max(0, (layoutWidth - lineWidth) / 2f);
                case TextAlignment.Right:
                    return Math.Max(0, layoutWidth - lineWidth);
                case TextAlignment.Left:
                default:
                    return 0f;
            }
        }
    }
}
