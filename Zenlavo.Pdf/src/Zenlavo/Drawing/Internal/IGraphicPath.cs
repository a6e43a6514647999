/*
 * Float-coordinate path building: move, line, cubic Bezier, close and polygon, implemented by
 * PdfGraphicsPath.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Zenlavo.Drawing.Internal {
	public interface IGraphicPath {
		void MoveTo(PointF point);
		void LineTo(PointF endPoint);
		void BezierTo(PointF controlPoint1, PointF controlPoint2, PointF endPoint);
		void CloseSubpath();
		void AddPolygon(IEnumerable<PointF> points);
	}
}
