/*
 * Holds a set of drawing parameters: transform, fill and stroke colors with their alphas, line
 * width, cap, join, miter limit and dash pattern. The default constructor sets black colors at
 * alpha 1, width 1, flat caps, miter joins, a miter limit of 10 and a null dash pattern. Clone
 * copies every field into a new instance.
 */
using System.Drawing;
using PdfSharp.Drawing;

namespace Zenlavo.Pdf.Internal {
	public class PdfGraphicsState {
		public Matrix TransformationMatrix { get; set; }
		public PdfColor NonStrokingColor { get; set; }
		public float NonStrokingAlpha { get; set; }
		public PdfColor StrokingColor { get; set; }
		public float StrokingAlpha { get; set; }
		public float LineWidth { get; set; }
		public XLineCap LineCap { get; set; }
		public XLineJoin LineJoin { get; set; }
		public float MiterLimit { get; set; }
		public float[] DashPattern { get; set; }
		public PdfGraphicsState() {
			TransformationMatrix = new Matrix();
			NonStrokingColor = new PdfColor(Color.Black, null);
			NonStrokingAlpha = 1.0f;
			StrokingColor = new PdfColor(Color.Black, null);
			StrokingAlpha = 1.0f;
			LineWidth = 1.0f;
			LineCap = XLineCap.Flat;
			LineJoin = XLineJoin.Miter;
			MiterLimit = 10.0f;
		}
		PdfGraphicsState(PdfGraphicsState state) {
			// The matrix is the only field copied through its own Clone. DashPattern stays the
			// same array instance, so changing its elements affects both states.
			TransformationMatrix = state.TransformationMatrix.Clone();
			NonStrokingColor = state.NonStrokingColor;
			NonStrokingAlpha = state.NonStrokingAlpha;
			StrokingAlpha = state.StrokingAlpha;
			StrokingColor = state.StrokingColor;
			LineWidth = state.LineWidth;
			LineCap = state.LineCap;
			LineJoin = state.LineJoin;
			MiterLimit = state.MiterLimit;
			DashPattern = state.DashPattern;
		}
		public PdfGraphicsState Clone() {
			return new PdfGraphicsState(this);
		}
	}
}
