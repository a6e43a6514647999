/*
 * Shapes a string into clusters. ICU finds line-break opportunities, ScriptIterator splits the
 * text into single-script runs, and HarfBuzz shapes each run into glyphs grouped by source
 * cluster. Runs of control or format characters skip HarfBuzz and become one glyphless cluster per
 * UTF-16 unit, with tabs flagged. Glyph advances and offsets are scaled to the parent font's size.
 * Results are produced lazily, so shaping happens as the caller enumerates, and the shaper must
 * not be disposed before enumeration ends.
 */
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;
using System.Globalization;

namespace Zenlavo.Drawing.Linux
{
    public class LinuxTextShaper : IDisposable
    {
        /// <summary>
        /// HarfBuzz font owned by this shaper and released in Dispose; parentFont supplies the
        /// FontSize used for scaling.
        /// </summary>
        private readonly hb_font font;
        private readonly int unitsPerEm;
        private FreeTypeFont parentFont;

        private static IReadOnlyList<Cluster> ShapeNonVisualRun(ICUTextRun run)
        {
            var clusters = new Cluster[run.Length];
            var subView = run.Text;
            for (int i = 0; i < run.Length; i++)
            {
                // Breakpoints are indexed by absolute position in the whole text, which is why the
                // index is run.Offset plus i.
                clusters[i] = new Cluster([], run.Breakpoints[run.Offset + i], subView.SubView(i, 1), subView[i] == '\t');
            }
            return clusters;
        }

        public LinuxTextShaper(hb_font font, int unitsPerEm, FreeTypeFont parentFont)
        {
            this.font = font;
            this.parentFont = parentFont;
            this.unitsPerEm = unitsPerEm;
        }
        public IEnumerable<Cluster> ShapeText(string text)
        {
            var unicodeBreakpoints = ICULineBreakAnalyzer.GetBreakpoints(text);
            // SelectMany over the yield-based iterator keeps this lazy, so nothing is shaped until
            // the result is enumerated.
            return ScriptBreak(text, unicodeBreakpoints).SelectMany((r) => ShapeRun(r));
        }

        private IEnumerable<ICUTextRun> ScriptBreak(string text, IList<LineBreakpoint> breakpoints)
        {
            var iterator = new ScriptIterator(text, breakpoints);
            ICUTextRun? run;
            while ((run = iterator.NextRun()) is not null)
                yield return run;
        }

        private IReadOnlyList<Cluster> ShapeRun(ICUTextRun run)
        {
            if(run.IsNonVisual)
                return ShapeNonVisualRun(run);

            using (var buffer = new hb_buffer())
            {
                buffer.AddString(run.Text);
                // Direction is always left to right. The script comes from the run's ICU code,
                // passed to HarfBuzz through its short name.
                buffer.SetDirection(hb_direction.LTR);
                buffer.SetScript(HarfBuzzInterop.hb_script_from_string(ICUInterop.uscript_getShortName(run.Script)));
                font.ShapeBuffer(buffer, new[] { hb_feature_t.KerningOn });
                var glyphInfos = buffer.GetGlyphInfos();
                var glyphPositions = buffer.GetGlyphPositions();
                // If shaping produces no glyphs, the run yields no clusters.
                if (glyphInfos.Length == 0)
                    return new Cluster[0];
                var clusters = new List<Cluster>();
                // HarfBuzz cluster values are used as offsets into run.Text, and consecutive
                // glyphs that share a value form one cluster.
                var currentClusterStart = (int) glyphInfos[0].Cluster;
                var currentClusterGlyphs = new List<Glyph>();
                for (int i = 0; i < glyphInfos.Length; i++)
                {
                    var info = glyphInfos[i];
                    var position = glyphPositions[i];
                    var clusterValue = (int)info.Cluster;
                    // A new cluster value closes the previous cluster, covering text from its
                    // start up to the new value and taking the breakpoint of its last unit. For
                    // example, cluster values 0, 0, 2 give a two-glyph cluster over units 0 and 1
                    // with the breakpoint at run.Offset + 1, and a new cluster starts at 2.
                    if (currentClusterStart != clusterValue)
                    {
                        clusters.Add(new Cluster(currentClusterGlyphs, run.Breakpoints[run.Offset + clusterValue - 1], run.Text.SubView(currentClusterStart, clusterValue - currentClusterStart), isTab: false));
                        currentClusterGlyphs = new List<Glyph>();
                        currentClusterStart = clusterValue;
                    }
                    currentClusterGlyphs.Add(new Glyph((ushort)info.Codepoint, ConvertPosition(position.XAdvance), new GlyphOffset(ConvertPosition(position.XOffset), ConvertPosition(position.YOffset))));
                }
                // The last cluster runs to the end of the run and takes the breakpoint at its
                // first unit.
                clusters.Add(new Cluster(currentClusterGlyphs, run.Breakpoints[run.Offset + currentClusterStart], run.Text.SubView(currentClusterStart), isTab: false));
                return clusters;
            }
        }

        /// <summary>
        /// Divides by 64, then scales from font units to the font size. For example, 64000 with
        /// unitsPerEm 2048 and FontSize 12 gives 1000 / 2048 * 12, about 5.86.
        /// </summary>
        private float ConvertPosition(int position)
        {
            var result = (position / 64.0f) / unitsPerEm * parentFont.FontSize;
            return result;
        }
        public void Dispose() => font.Dispose();
        private class ScriptIterator
        {
            private readonly StringView text;
            private readonly IList<LineBreakpoint> breakpoints;
            /// <summary>
            /// Current position in the text. It persists between NextRun calls, so each call
            /// continues where the previous one stopped.
            /// </summary>
            int offset = 0;

            public ScriptIterator(string text, IList<LineBreakpoint> breakpoints)
            {
                this.text = new StringView(text);
                this.breakpoints = breakpoints;
            }

            public ICUTextRun? NextRun()
            {
                if (offset >= text.Length) //return null when there are no text to process
                    return null;
                var textRunScript = UScriptCode.USCRIPT_COMMON;
                var start_of_run = offset;
                var non_visual_run = false;
                while (offset < text.Length)
                {
                    char currentChar = text[offset];
                    int code = currentChar;
                    var charLength = 1;
                    // A valid surrogate pair is read as one code point and consumed as two
                    // units; a lone surrogate is classified by itself.
                    if (char.IsHighSurrogate(currentChar) && offset < text.Length - 1)
                    {
                        var currentNextHandle = text[offset + 1];
                        if (char.IsLowSurrogate(currentNextHandle))
                        {
                            code = char.ConvertToUtf32 (currentChar, currentNextHandle);
                            charLength = 2;
                        }

                    }
                    // ICU returns script code 0 for Common. Only such characters are tested for
                    // the control or format category, using the first UTF-16 unit.
                    var nextChar = ICUInterop.uscript_getScript(code);
                    var isCategoryControlOrFormat = false;
                    if(nextChar == 0)
                    {
                        var category = char.GetUnicodeCategory(currentChar);
                        if(category == UnicodeCategory.Control || category == UnicodeCategory.Format)
                            isCategoryControlOrFormat = true;
                            
                    }
                    // The first character of a run decides whether the run is non-visual, and a
                    // later change in that flag ends the run.
                    if (start_of_run != offset)
                    {
                        if (non_visual_run != isCategoryControlOrFormat)
                            break;
                    }
                    else
                        non_visual_run = isCategoryControlOrFormat;

                    // Characters with code 0 (Common) or 1 (Inherited) join any run. The first
                    // real script becomes the run's script, and a different real script ends the
                    // run. For example, in "1 ab" the digit and space start the run as Common, and
                    // 'a' turns it into Latin.
                    if (!IsSameScript(textRunScript, nextChar))
                        break;
                    if ((int)textRunScript <= 1 && (int)nextChar > 1)
                        textRunScript = nextChar;
                    offset += charLength;
                }
                var runLength = offset - start_of_run;
                // The run keeps its start offset so that shaping can index the shared breakpoint
                // list.
                return new ICUTextRun(text.SubView(start_of_run, runLength), start_of_run, runLength, breakpoints, textRunScript, non_visual_run);
            }

            /// <summary>
            /// Returns true when either code is 0 or 1, or when both codes are equal.
            /// </summary>
            private static bool IsSameScript(UScriptCode scriptOne, UScriptCode scriptTwo)
            {
                return (int)scriptOne <= 1 || (int)scriptTwo <= 1 || scriptOne == scriptTwo;
            }
        }
    }
}
