/*
 * Receives calls from ITextLayout.RenderText: cluster runs drawn at a point, and decoration lines.
 */
using System.Collections.Generic;

namespace Zenlavo.Drawing.Internal {
	public interface ITextRenderer
	{
		void DrawGlyphRun(float x, float y, IList<Cluster> clusters);
		void DrawLine(TextDecorationLine line);
	}
}
