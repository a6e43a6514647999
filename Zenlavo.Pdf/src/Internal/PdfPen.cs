/*
 * Describes a stroke: a brush, width, join, cap, miter limit and an optional dash array built from
 * a dash style. The color constructor wraps the color in a solid brush, and the miter limit
 * defaults to 10.
 */
using Zenlavo.API.Primitives;
using PdfSharp.Drawing;
using System.Drawing;

namespace Zenlavo.Pdf.Internal {
	public class PdfPen {
		public PdfBrush Brush { get; set; }
		public float Width { get; set; }
		public XLineJoin LineJoin { get; set; }
		public XLineCap LineCap { get; set; }
		public float[] DashPattern { get; set; }
		public float MiterLimit { get; set; } = 10f;
		public PdfPen(PdfBrush brush) {
			Brush = brush;
		}
		public PdfPen(Color color) : this(new PdfSolidBrush(color)) { }
		public void SetDashStyle(DashStyle dashStyle, float[] customDashes) {
			DashPattern = ConvertDashStyle(dashStyle, customDashes);
		}
		static float[] ConvertDashStyle(DashStyle dashStyle, float[] customDashes) {
			// The arrays alternate dash and gap lengths, and Dot uses a zero-length dash. Solid
			// and unknown styles give null, and Custom returns the caller's array itself.
			return dashStyle switch {
				DashStyle.Solid => null,

				DashStyle.Dash => new[] { 2f, 2f },

				DashStyle.Dot => new[] { 0f, 2f },

				DashStyle.DashDot => new[] { 2f, 2f, 0f, 2f },

				DashStyle.DashDotDot => new[] { 2f, 2f, 0f, 2f, 0f, 2f },

				DashStyle.Custom => customDashes,
				_ => null,
			};
		}
	}
}
