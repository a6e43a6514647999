/*
 * Breaks text into lines of shaped clusters. The font shapes the text, and clusters are grouped
 * into runs that end wherever a break is allowed or mandatory. Each run is offered to a
 * LineBuilder, which accepts it when it fits or wrapping is off. Otherwise it returns the part
 * that belongs on the next line, and a new line is started. Whitespace at the end of a run is kept
 * apart and left out of its width in the fit test. Tabs get their width from tab stops, measured
 * from where the run would start on the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.Drawing.Skia.Internal;

namespace Zenlavo.Drawing.Internal
{
    public class TextFormatterSettings
    {
        public float TabStopSize { get; set; }
        public bool WordWrap { get; set; }
    }
    
    public class TextFormatter
    {
        private readonly string text;
        private readonly IFont font;
        private readonly float maxWidth;
        private readonly TextFormatterSettings settings;

        private LineBuilder currentLine;
        
        /// <summary>
        /// Each call uses a fresh formatter, because lines and currentLine hold the state of one
        /// pass.
        /// </summary>
        public static IList<TextLine> FormatText(string text, IFont font, float maxWidth, TextFormatterSettings settings)
        {
            return new TextFormatter(text, font, maxWidth, settings).FormatText();
        }

        readonly IList<TextLine> lines = new List<TextLine>();

        TextFormatter(string text, IFont font, float maxWidth, TextFormatterSettings settings)
        {
            this.text = text;
            this.font = font;
            this.maxWidth = maxWidth;
            this.settings = settings;
        }

        /// <summary>
        /// Clusters holds content, and TrailingSpaces holds whitespace after the last
        /// non-whitespace cluster. Pending spaces move into Clusters when more content follows. For
        /// example, adding "a", space, "b", space gives Clusters [a, space, b] and TrailingSpaces
        /// [space].
        /// </summary>
        class ClusterRun
        {
            public IList<Cluster> Clusters { get; }
            public IList<Cluster> TrailingSpaces { get; }

            /// <summary>
            /// Trailing spaces are left out, so spaces at the end of an appended run never force a
            /// wrap.
            /// </summary>
            public float Width => Clusters.Sum(c => c.Width);
            public float WidthWithTrailingSpaces => Width + TrailingSpaces.Sum(c => c.Width);

            public bool Empty => Clusters.Count == 0 && TrailingSpaces.Count == 0;
            
            public ClusterRun()
            {
                Clusters = new List<Cluster>();
                TrailingSpaces = new List<Cluster>();
            }

            public ClusterRun(IList<Cluster> clusters, IList<Cluster> trailingSpaces)
            {
                Clusters = clusters;
                TrailingSpaces = trailingSpaces;
            }

            public void Add(Cluster cluster)
            {
                if (cluster.Breakpoint.IsWhitespace)
                {
                    TrailingSpaces.Add(cluster);
                    return;
                }
                    
                
                TrailingSpaces.ForEachItem(f => Clusters.Add(f));
                TrailingSpaces.Clear();
                
                Clusters.Add(cluster);
            }

            /// <summary>
            /// If the added run has content, this run's pending spaces become interior and the
            /// content follows them. The added run's trailing spaces always join this run's
            /// trailing spaces, so a whitespace-only run just extends them.
            /// </summary>
            public void AddRun(ClusterRun run)
            {
                if (run.Clusters.Any())
                {
                    TrailingSpaces.ForEachItem(cluster => Clusters.Add(cluster));
                    run.Clusters.ForEachItem(cluster => Clusters.Add(cluster));
                    TrailingSpaces.Clear();
                }
                run.TrailingSpaces.ForEachItem(cluster => TrailingSpaces.Add(cluster));
            }
        }

        /// <summary>
        /// Ends because TryAppend on a fresh, empty line always places at least one cluster or a
        /// whole whitespace-only run, so each retry is shorter.
        /// </summary>
        void AppendRun(ClusterRun run)
        {
            var currentRun = run;
            while (currentRun != null)
            {
                currentRun = currentLine.TryAppend(currentRun);
                if (currentRun != null)
                    StartNewLine();
            }
        }

        void StartNewLine()
        {
            lines.Add(currentLine.BuildLine());
            currentLine = new LineBuilder(maxWidth, settings);
        }

        IList<TextLine> FormatText()
        {
            var clusterEnumerator = font.ShapeText(text);

            currentLine = new LineBuilder(maxWidth, settings);

            var run = new ClusterRun();
            foreach (var cluster in clusterEnumerator)
            {
                run.Add(cluster);
                // Clusters with any other break condition stay in the run, so text without a break
                // opportunity is kept together.
                switch (cluster.Breakpoint.BreakConditionAfter)
                {
                    case BreakCondition.Allowed:
                        AppendRun(run);
                        run = new ClusterRun();
                        break;

                    case BreakCondition.Mandatory:
                        AppendRun(run);
                        run = new ClusterRun();
                        // A mandatory break closes the line even when it had room. A break on the
                        // last cluster leaves an empty final line, because the current line is
                        // always added at the end; empty text gives one empty line.
                        StartNewLine();
                        break;
                }
            }
            AppendRun(run);
            
            lines.Add(currentLine.BuildLine());
            
            return lines;
        }

        
        
        /// <summary>
        /// Collects the clusters of one line in a single ClusterRun; BuildLine hands its content
        /// and trailing spaces to a TextLine.
        /// </summary>
        class LineBuilder
        {
            private readonly float maxWidth;
            private readonly TextFormatterSettings settings;
            private readonly ClusterRun currentRun;

            public bool Empty => currentRun.Empty;

            public LineBuilder(float maxWidth, TextFormatterSettings settings)
            {
                this.maxWidth = maxWidth;
                this.settings = settings;
                currentRun = new ClusterRun();
            }

            public void Append(Cluster cluster)
            {
                currentRun.Add(cluster);
            }

            public TextLine BuildLine()
            {
                return new TextLine(currentRun.Clusters, currentRun.TrailingSpaces);
            }

            /// <summary>
            /// Returns null when the whole run was placed, otherwise the part for the next line. A
            /// line with content returns the run unchanged. On an empty line, a run with content is
            /// split cluster by cluster, and its first cluster is placed even if wider than
            /// maxWidth. For example, with maxWidth 50 and widths 30, 15, 10, it places 30, then 15
            /// (total 45), stops at 55, and returns [10] with the run's trailing spaces.
            /// </summary>
            public ClusterRun TryAppend(ClusterRun run)
            {
                // Tab widths are stored on the cluster objects, so a run returned for the next
                // line gets them recomputed there from its new start position.
                UpdateTabWidth(run);

                if(!settings.WordWrap || run.Width + currentRun.WidthWithTrailingSpaces <= maxWidth)
                {
                    currentRun.AddRun(run);
                    return null;
                }

                if (!currentRun.Empty)
                {
                    return run;
                }

                if (run.Clusters.Count == 0)
                {
                    currentRun.AddRun(run);
                    return null;
                }
                
                currentRun.Add(run.Clusters[0]);
                int index = 1;
                for (; index < run.Clusters.Count; index++)
                {
                    if (currentRun.WidthWithTrailingSpaces + run.Clusters[index].Width > maxWidth)
                        break;
                    
                    currentRun.Add(run.Clusters[index]);
                }
                if (index < run.Clusters.Count)
                    return new ClusterRun(run.Clusters.Skip(index).ToList(), run.TrailingSpaces);

                // When all content fits, the run's trailing spaces are added without a width
                // check.
                run.TrailingSpaces.ForEachItem(cluster => currentRun.Add(cluster));
                return null;
            }

            /// <summary>
            /// Each tab runs to the next multiple of TabStopSize, and a tab already on a stop takes
            /// a full stop. With stop 40, a tab at width 25 gets 15 (reaching 40) and a tab at 40
            /// gets 40. A stop size of 0 makes tabs zero wide.
            /// </summary>
            float UpdateTabWidth(IList<Cluster> clusters, float width)
            {
                foreach (var cluster in clusters)
                {
                    if (cluster.IsTab)
                    {
                        float size;
                        if (settings.TabStopSize == 0)
                        {
                            size = 0;
                        }
                        else
                        {
                            size = ((float)Math.Ceiling(width / settings.TabStopSize)) * settings.TabStopSize - width;
                            
                            if (size == 0)
                                size = settings.TabStopSize;
                        }

                        cluster.Width = size;
                        width += size;
                    }
                    else
                        width += cluster.Width;
                }

                return width;
            }
            
            void UpdateTabWidth(ClusterRun run)
            {
                var width = currentRun.WidthWithTrailingSpaces;
                
                width = UpdateTabWidth(run.Clusters, width);
                
                UpdateTabWidth(run.TrailingSpaces, width);
            }
        }
    }
}
