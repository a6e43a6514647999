/*
 * A wrapped line's clusters and its trailing whitespace clusters, with widths summed once when the
 * line is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.Drawing.Internal {
	public class TextLine
	{
		public float Width { get; }
		public float WidthWithTrailingSpaces { get; }
		public IEnumerable<Cluster> Clusters { get; }
		public IEnumerable<Cluster> TrailingSpaces { get; }
		public TextLine(IEnumerable<Cluster> clusters, IEnumerable<Cluster> trailingSpaces) {
			Width = clusters.Sum(c => c.Width);
			// Trailing spaces count only here: content width 40 plus one space 5 wide gives 45,
			// while Width stays 40. Later edits to Cluster.Width are not reflected.
			WidthWithTrailingSpaces = Width + trailingSpaces.Sum(c => c.Width);
			Clusters = clusters;
			TrailingSpaces = trailingSpaces;
		}
	}
}
