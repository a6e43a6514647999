/*
 * Accumulates PDF path construction operators as text, writing each coordinate followed by a space
 * and then the operator, so a move and a line become "0 0 m 10 5 l ". Integer and float overloads
 * share the same generic move and line helpers and differ only in number formatting.
 * BuildPathCommands returns the collected text; no painting operator is ever added here, and
 * FillMode is only stored for the caller.
 */
using Zenlavo.Drawing.Internal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Zenlavo.Pdf.Internal {
	public class PdfGraphicsPath : IGraphicPath {
		readonly StringBuilder pathContent = new StringBuilder();
		public PdfPathFillMode FillMode { get; }
		/// <summary>
		/// This is true only while nothing has been appended; any command, even a lone close, makes
		/// it false.
		/// </summary>
		public bool Empty => pathContent.Length == 0;
		public PdfGraphicsPath(PdfPathFillMode fillMode = PdfPathFillMode.Alternate) {
			FillMode = fillMode;
		}
		/// <summary>
		/// Only the two listed modes map across; any other value throws ArgumentException.
		/// </summary>
		public PdfGraphicsPath(PathFillMode fillMode) {
			switch(fillMode) {
				case PathFillMode.Alternate:
					FillMode = PdfPathFillMode.Alternate;
					break;
				case PathFillMode.Winding:
					FillMode = PdfPathFillMode.Winding;
					break;
				default:
					throw new ArgumentException($"Unsupported PDF fill mode value: {fillMode}", nameof(fillMode));
			}
		}
		void AppendPoint(float x, float y) {
			pathContent.AppendFloat(x);
			pathContent.AppendFloat(y);
		}
		void AppendPoint(int x, int y) {
			pathContent.AppendInt(x);
			pathContent.AppendInt(y);
		}
		/// <summary>
		/// The appender argument chooses int or float formatting, so both overloads produce the
		/// same operator text.
		/// </summary>
		void LineTo<T>(T x, T y, Action<T, T> appendPoint) {
			appendPoint(x, y);
			pathContent.Append("l ");
		}
		void MoveTo<T>(T x, T y, Action<T, T> appendPoint) {
			appendPoint(x, y);
			pathContent.Append("m ");
		}
		/// <summary>
		/// The sequence is enumerated more than once, so it must yield the same points each time.
		/// An empty sequence appends nothing, and a single point gives a move followed by a close.
		/// </summary>
		void AddPolygon<T>(IEnumerable<T> points, Action<T> moveTo, Action<T> lineTo) {
			if(!points.Any()) {
				return;
			}
			moveTo(points.First());
			foreach(var point in points.Skip(1)) {
				lineTo(point);
			}
			CloseSubpath();
		}
		public void LineTo(Point endPoint) {
			LineTo(endPoint.X, endPoint.Y, AppendPoint);
		}
		public void LineTo(PointF endPoint) {
			LineTo(endPoint.X, endPoint.Y, AppendPoint);
		}
		public void MoveTo(Point point) {
			MoveTo(point.X, point.Y, AppendPoint);
		}
		public void MoveTo(PointF point) {
			MoveTo(point.X, point.Y, AppendPoint);
		}
		public void BezierTo(Point controlPoint1, Point controlPoint2, Point endPoint) {
			AppendPoint(controlPoint1.X, controlPoint1.Y);
			AppendPoint(controlPoint2.X, controlPoint2.Y);
			AppendPoint(endPoint.X, endPoint.Y);
			pathContent.Append("c ");
		}
		public void BezierTo(PointF controlPoint1, PointF controlPoint2, PointF endPoint) {
			AppendPoint(controlPoint1.X, controlPoint1.Y);
			AppendPoint(controlPoint2.X, controlPoint2.Y);
			AppendPoint(endPoint.X, endPoint.Y);
			pathContent.Append("c ");
		}
		public void CloseSubpath() {
			pathContent.Append("h ");
		}
		public void AddPolygon(IEnumerable<Point> points) {
			AddPolygon(points, MoveTo, LineTo);
		}
		public void AddPolygon(IEnumerable<PointF> points) {
			AddPolygon(points, MoveTo, LineTo);
		}
		public void AddCircle(PointF center, float radius) {
			// With a radius of 10, this evaluates to about 5.52, the distance of each control
			// point from the point it leaves or reaches.
			var controlOffset = (float)(1.3333333730697632 * Math.Tan(0.39269908169872414)) * radius;
			var x = center.X;
			var y = center.Y;
			// The path starts at the leftmost point, and the four curves run through y + radius, x
			// + radius and y − radius back to the start. For example, centre (0,0) with radius 10
			// moves to -10 0, then curves to 0 10 with controls (-10,5.52) and (-5.52,10).
			MoveTo(new PointF(x - radius, y));
			BezierTo(new PointF(x - radius, y + controlOffset), new PointF(x - controlOffset, y + radius), new PointF(x, y + radius));
			BezierTo(new PointF(x + controlOffset, y + radius), new PointF(x + radius, y + controlOffset), new PointF(x + radius, y));
			BezierTo(new PointF(x + radius, y - controlOffset), new PointF(x + controlOffset, y - radius), new PointF(x, y - radius));
			BezierTo(new PointF(x - controlOffset, y - radius), new PointF(x - radius, y - controlOffset), new PointF(x - radius, y));
			CloseSubpath();
		}
		/// <summary>
		/// Leaves the subpath open; no close operator is added.
		/// </summary>
		public void AddLine(Point startPoint, Point endPoint) {
			MoveTo(startPoint);
			LineTo(endPoint);
		}
		public void AddLine(PointF startPoint, PointF endPoint) {
			MoveTo(startPoint);
			LineTo(endPoint);
		}
		/// <summary>
		/// Writes the re operator from left, bottom, width and height; because PdfRectangle orders
		/// its edges, width and height are not negative for finite input.
		/// </summary>
		public void AddRectangle(PdfRectangle rectangle) {
			pathContent.AppendFloat(rectangle.Left);
			pathContent.AppendFloat(rectangle.Bottom);
			pathContent.AppendFloat(rectangle.Width);
			pathContent.AppendFloat(rectangle.Height);
			pathContent.Append("re ");
		}
		public string BuildPathCommands() {
			return pathContent.ToString();
		}
	}
}
