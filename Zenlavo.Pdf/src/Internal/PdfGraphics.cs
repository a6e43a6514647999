/*
 * Builds one PDF page's content stream as text: each drawing call appends operators to a
 * StringBuilder and registers the fonts, images and alpha states it names through
 * PdfExportResources. Dispose then encodes that text as a new content stream on the page, so
 * Dispose must come last. Save and Restore keep a stack of PdfGraphicsState copies alongside the
 * q/Q operators, so TransformationMatrix follows what the stream does, and the two calls must be
 * balanced. Text drawing first runs the layout through the nested TextRenderer. The renderer
 * collects glyph runs and decoration lines and tells the embedded font which glyphs, widths and
 * text it uses, and only then are operators written.
 */
using System.Drawing;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Pdf.Internal {
	/// <summary>
	/// Writes one page's content stream: graphics state, paths, images and text laid out by an
	/// ITextLayout. Coordinates are PDF user space (y up) after the current transformation; the
	/// stream is attached to the page on Dispose.
	/// </summary>
	public class PdfGraphics : IDisposable {
		readonly PdfPage page;
		readonly PdfDocumentBuilder documentBuilder;
		readonly PdfExportResources resources;
		/// <summary>
		/// The text is encoded as ASCII in Dispose, so everything appended here must be ASCII.
		/// </summary>
		readonly StringBuilder content = new StringBuilder();
		readonly Stack<PdfGraphicsState> states = new Stack<PdfGraphicsState>();
		/// <summary>
		/// Save pushes this object and carries on with a clone, so changes made after Save never
		/// reach the saved copy that Restore brings back.
		/// </summary>
		PdfGraphicsState state = new PdfGraphicsState();
		bool disposed;

		public PdfGraphics(PdfPage page, PdfDocumentBuilder documentBuilder) {
			this.page = page;
			this.documentBuilder = documentBuilder;
			resources = new PdfExportResources(page.Resources);
		}

		public Matrix TransformationMatrix => state.TransformationMatrix;

		public void Save() {
			content.Append("q\n");
			states.Push(state);
			state = state.Clone();
		}
		/// <summary>
		/// Without a matching Save, Pop on the empty stack throws InvalidOperationException.
		/// </summary>
		public void Restore() {
			content.Append("Q\n");
			state = states.Pop();
		}
		public void MultiplyTransform(Matrix matrix) {
			AppendMatrix(matrix);
			content.Append("cm\n");
			// cm combines the matrix with the one already in the stream, and PreMultiple updates
			// the tracked copy so TransformationMatrix matches the stream.
			state.TransformationMatrix.PreMultiple(matrix);
		}
		public void ScaleTransform(float scaleX, float scaleY) => MultiplyTransform(Matrix.CreateScale(scaleX, scaleY));

		public void DrawRectangle(PdfPen pen, PdfBrush brush, PdfRectangle rect) {
			var path = new PdfGraphicsPath();
			path.AddRectangle(rect);
			DrawPath(pen, brush, path);
		}
		public void DrawLine(PdfPen pen, PdfBrush brush, float x1, float y1, float x2, float y2) {
			var path = new PdfGraphicsPath();
			path.AddLine(new PointF(x1, y1), new PointF(x2, y2));
			// A line is only stroked, so with a null pen DrawPath writes nothing.
			DrawPath(pen, null, path);
		}
		/// <summary>
		/// Fills with the brush and strokes with the pen; either may be null.
		/// </summary>
		public void DrawPath(PdfPen pen, PdfBrush brush, PdfGraphicsPath path) {
			if(path.Empty || (pen == null && brush == null))
				return;
			// The q/Q pair keeps this path's colors, alpha, line width and dash from reaching
			// later drawing.
			content.Append("q\n");
			// A missing brush or pen counts as opaque, so SetAlpha writes nothing unless something
			// is translucent.
			SetAlpha(brush?.Alpha ?? 1f, pen?.Brush?.Alpha ?? 1f);
			if(brush != null)
				brush.GetColor(documentBuilder).AppendToContenStream(content, resources, documentBuilder, false);
			if(pen != null)
				ApplyPen(pen);
			content.Append(path.BuildPathCommands());
			// Alternate fill mode selects the even-odd operators. For example, a brush, a pen and
			// Alternate give "B*", while a pen alone always gives "S".
			bool evenOdd = path.FillMode == PdfPathFillMode.Alternate;
			if(brush != null && pen != null)
				content.Append(evenOdd ? "B*\n" : "B\n");
			else if(brush != null)
				content.Append(evenOdd ? "f*\n" : "f\n");
			else
				content.Append("S\n");
			content.Append("Q\n");
		}
		public void ClipPath(PdfGraphicsPath path) {
			content.Append(path.BuildPathCommands());
			// The path is made the clip and not painted ("n"). There is no q here, so the clip
			// lasts until the Restore of an enclosing Save.
			content.Append(path.FillMode == PdfPathFillMode.Alternate ? "W* n\n" : "W n\n");
		}
		/// <summary>
		/// Draws the image with its lower-left corner at location, scaled to width x height.
		/// </summary>
		public void DrawImage(PdfImage image, PointF location, float width, float height, float alpha = 1f) {
			// The image object is added to the document only once, when it has no reference yet.
			if(image.Reference == null)
				documentBuilder.Document.Internals.AddObject(image);
			content.Append("q\n");
			SetAlpha(alpha, alpha);
			// An image fills the unit square, so this matrix stretches and moves it. For example,
			// width 100 and height 50 at (10, 20) give "100 0 0 50 10 20 cm".
			AppendMatrix(new Matrix(width, 0, 0, height, location.X, location.Y));
			content.Append("cm ").Append(resources.AddImage(image)).Append(" Do\nQ\n");
		}

		/// <summary>
		/// Draws a text layout whose top-left corner is at origin (PDF space, y up); the layout's
		/// lines go downward from there. Simulated bold strokes the glyphs, simulated italic skews them.
		/// </summary>
		public void DrawTextLayout(PointF origin, ITextLayout layout, Color color, Matrix transform, bool clip, bool invisible) {
			var font = layout.Font;
			var embeddedFont = documentBuilder.ResourceCache.GetFont(font);
			string fontName = resources.AddFont(embeddedFont.Font);
			float fontSize = layout.FontSize;
			var renderer = new TextRenderer(embeddedFont, fontSize);
			// Rendering happens before any output so that the embedded font has every used glyph
			// recorded.
			layout.RenderText(renderer);

			content.Append("q\n");
			// Alpha comes from the color's A channel, so A = 128 gives about 0.502 for both fill
			// and stroke.
			SetAlpha(color.A / 255f, color.A / 255f);
			if(transform != null && !transform.IsIdentity) {
				AppendMatrix(transform);
				content.Append("cm\n");
			}
			var pdfColor = new PdfColor(color);
			pdfColor.AppendToContenStream(content, resources, documentBuilder, false);
			// Both the fill and the stroke color are set, because decorations are filled while
			// simulated bold also strokes the glyph outlines.
			pdfColor.AppendToContenStream(content, resources, documentBuilder, true);
			foreach(var line in renderer.Decorations) {
				content.AppendFloat(origin.X + line.StartX);
				// Layout y grows downward, so the rectangle's bottom is origin.Y - TopY -
				// LineWidth. With origin.Y 700, TopY 12 and width 1, it spans y 687 to 688.
				content.AppendFloat(origin.Y - line.TopY - line.LineWidth);
				content.AppendFloat(line.EndX - line.StartX);
				content.AppendFloat(line.LineWidth);
				content.Append("re f\n");
			}
			var simulations = font.Simulations;
			var mode = invisible ? PdfTextRenderingMode.Invisible : (simulations & FontSimulations.Bold) != 0 ? PdfTextRenderingMode.FillAndStroke : PdfTextRenderingMode.Fill;
			if(clip)
				mode = mode == PdfTextRenderingMode.Invisible ? PdfTextRenderingMode.Clip : PdfTextRenderingMode.FillAndClip;
			// The skew is the third entry of the text matrix [1 0 skew 1 x y], which shears the
			// glyphs sideways as y rises.
			float skew = (simulations & FontSimulations.Italic) != 0 ? 0.2f : 0f;
			content.Append("BT\n").Append(fontName).Append(' ');
			content.AppendFloat(fontSize);
			content.Append("Tf ");
			content.AppendSetTextRenderingMode(mode);
			if(mode == PdfTextRenderingMode.FillAndStroke || mode == PdfTextRenderingMode.FillAndClip) {
				// The stroke width is fontSize / 30, so 12 pt text gets 0.4.
				content.AppendFloat(fontSize / 30f);
				content.Append("w ");
			}
			foreach(var run in renderer.Runs) {
				content.Append("1 0 ");
				content.AppendFloat(skew);
				content.Append("1 ");
				// Each run gets its own absolute text matrix, and its Y is measured downward from
				// origin.
				content.AppendFloat(origin.X + run.X);
				content.AppendFloat(origin.Y - run.Y);
				content.Append("Tm ").Append(PdfWritingHelper.FormatStringLiteral(run.Glyphs)).Append(" Tj\n");
			}
			content.Append("ET\nQ\n");
		}

		void ApplyPen(PdfPen pen) {
			pen.Brush.GetColor(documentBuilder).AppendToContenStream(content, resources, documentBuilder, true);
			content.AppendFloat(pen.Width);
			content.Append("w ");
			content.AppendInt((int)pen.LineCap);
			content.Append("J ");
			content.AppendInt((int)pen.LineJoin);
			content.Append("j ");
			content.AppendFloat(pen.MiterLimit);
			content.Append("M ");
			if(pen.DashPattern != null) {
				// Dash lengths scale with the pen width, but never by less than 1. For example, [3
				// 1] at width 2 becomes [6 2], and at width 0.5 it stays [3 1]. The dash phase is
				// 0.
				content.AppendArray(pen.DashPattern.Select(x => x * Math.Max(pen.Width, 1f)));
				content.Append("0 d ");
			}
		}

		void SetAlpha(float fillAlpha, float strokeAlpha) {
			// Callers always set alpha inside their own q/Q, so the inherited alpha is 1 and fully
			// opaque drawing needs no gs.
			if(fillAlpha >= 1f && strokeAlpha >= 1f)
				return;
			content.Append(resources.AddGraphicsState(documentBuilder.ResourceCache.GetGraphicsState(fillAlpha, strokeAlpha))).Append(" gs\n");
		}

		/// <summary>
		/// Writes the six matrix numbers in PDF order (a b c d e f) and leaves the operator to the
		/// caller.
		/// </summary>
		void AppendMatrix(Matrix matrix) {
			content.AppendFloat(matrix.M11);
			content.AppendFloat(matrix.M12);
			content.AppendFloat(matrix.M21);
			content.AppendFloat(matrix.M22);
			content.AppendFloat(matrix.M31);
			content.AppendFloat(matrix.M32);
		}

		public void Dispose() {
			// A second Dispose adds no second stream.
			if(disposed)
				return;
			disposed = true;
			// The content goes into a new stream, so existing page content stays and this draws
			// over it.
			var pageContent = page.Contents.AppendContent();
			pageContent.CreateStream(Encoding.ASCII.GetBytes(content.ToString()));
		}

		class TextRenderer : ITextRenderer {
			readonly PdfEmbeddedFont font;
			readonly float fontSize;
			public List<(float X, float Y, List<ushort> Glyphs)> Runs { get; } = new();
			public List<TextDecorationLine> Decorations { get; } = new();

			public TextRenderer(PdfEmbeddedFont font, float fontSize) {
				this.font = font;
				this.fontSize = fontSize;
			}
			public void DrawGlyphRun(float x, float y, IList<Cluster> clusters) {
				var glyphs = new List<ushort>();
				float startX = x;
				foreach(var cluster in clusters) {
					string text = cluster.Text?.GetText();
					for(int i = 0; i < cluster.Glyphs.Count; i++) {
						var glyph = cluster.Glyphs[i];
						// The width is passed per unit of font size, so an advance of 6 at 12 pt
						// gives 0.5, and a size of 0 gives 0 to avoid dividing by zero. A
						// multi-glyph cluster passes its text only with its first glyph.
						font.AddGlyph(glyph.Index, fontSize > 0 ? glyph.HorizontalAdvance / fontSize : 0, i == 0 ? text : null);
						glyphs.Add(glyph.Index);
					}
				}
				// Runs with no glyphs are not recorded.
				if(glyphs.Count > 0)
					Runs.Add((startX, y, glyphs));
			}
			public void DrawLine(TextDecorationLine line) => Decorations.Add(line);
		}
	}
}
