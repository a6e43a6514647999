/*
 * Draws page content for a PDF export onto a PdfGraphics surface. Callers pass coordinates that
 * grow downward from the page top, and TransformY flips them into PDF space using the page height.
 * Brushes and images come from the shared PdfPool, so a colour or image used many times maps to
 * one cached object. Text is measured and laid out by the TextLayoutFactory before it is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PdfSharp.Drawing;

using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.Pdf.Internal;

namespace Zenlavo.DocumentProcessing.Exports.Pdf {
	public class PdfCanvas : ICanvas {
		readonly PdfPool pool;
		readonly PdfGraphics graphics;
		readonly SizeF pageSize;
		readonly TextLayoutFactory factory;

		public PdfCanvas(PdfPool pool, PdfGraphics graphics, TextLayoutFactory factory, SizeF pageSize) {
			this.pool = pool;
			this.graphics = graphics;
			this.factory = factory;
			this.pageSize = pageSize;
		}

		/// <summary>
		/// The image is scaled to fit inside the target rectangle and centred there. The point
		/// passed on is its bottom-left corner in PDF space. For example, with a page height of
		/// 800, a fitted Y of 100 and a height of 50, that point is at 800 - 100 - 50 = 650.
		/// </summary>
		public void DrawImage(IRemImage image, float x, float y, float width, float height, float alpha) {
			PdfSharp.Pdf.Advanced.PdfImage pdfImage = pool.GetImage(image);
			RectangleF rect = new RectangleF(x, y, width, height);
			RectangleF imageRect = FitInto(new RectangleF(0, 0, (float)pdfImage.Image.PointWidth, (float)pdfImage.Image.PointHeight), rect);
			graphics.DrawImage(pdfImage, new PointF(imageRect.X, TransformY(imageRect.Y) - imageRect.Height), imageRect.Width, imageRect.Height, alpha);
		}

		/// <summary>
		/// Uses the smaller of the two scale ratios so that both sides fit and the aspect ratio is
		/// kept. For example, a 200x100 image in a 100x100 container gets ratio 0.5, size 100x50
		/// and a vertical offset of 25.
		/// </summary>
		static RectangleF FitInto(RectangleF rect, RectangleF container) {
			float ratio = Math.Min(container.Width / rect.Width, container.Height / rect.Height);
			float width = rect.Width * ratio;
			float height = rect.Height * ratio;
			float x = container.X + (container.Width - width) / 2;
			float y = container.Y + (container.Height - height) / 2;
			return new RectangleF(x, y, width, height);
		}

		public void DrawBorders(RectangleF rect, Color color, BorderStyle style, float width) {
			// None returns before any brush is fetched from the pool.
			if (style == BorderStyle.None)
				return;
			float top = TransformY(rect.Top);
			float bottom = TransformY(rect.Bottom);
			PdfBrush brush = pool.GetBrush(color);
			PdfPen pen = new PdfPen(brush) { Width = width };
			// Each side whose flag is set in style is drawn as its own line. Half the pen width
			// shifts each line away from the rectangle edge.
			float offset = width / 2;
			if (style.HasFlag(BorderStyle.Left))
				graphics.DrawLine(pen, brush, rect.Left + offset, top, rect.Left + offset, bottom);
			if (style.HasFlag(BorderStyle.Top))
				graphics.DrawLine(pen, brush, rect.Left, top + offset, rect.Right, top + offset);
			if (style.HasFlag(BorderStyle.Right))
				graphics.DrawLine(pen, brush, rect.Right - offset, top, rect.Right - offset, bottom);
			if (style.HasFlag(BorderStyle.Bottom))
				graphics.DrawLine(pen, brush, rect.Left, bottom - offset, rect.Right, bottom - offset);
		}

		public void DrawLine(PointF pt0, PointF pt1, Color color, float width) {
			PdfPen pen = new PdfPen(pool.GetBrush(color)) { Width = width };
			// A null brush draws only the stroke.
			graphics.DrawLine(pen, null, pt0.X, TransformY(pt0.Y), pt1.X, TransformY(pt1.Y));
		}

		public void DrawRectangle(RectangleF rect, Color color, float width) {
			PdfPen pen = new PdfPen(pool.GetBrush(color)) { Width = width };
			graphics.DrawRectangle(pen, null, ToPdfRectangle(rect));
		}

		public void DrawPath(IEnumerable<PointF> points, Color color, float width) {
			PdfGraphicsPath path = new PdfGraphicsPath();
			// Each vertex is flipped into PDF space before the polygon is built.
			path.AddPolygon(points.Select(pt => new PointF(pt.X, TransformY(pt.Y))));
			PdfBrush brush = pool.GetBrush(color);
			PdfPen pen = new PdfPen(brush) { Width = width };
			graphics.DrawPath(pen, brush, path);
		}

		public void FillRectangle(RectangleF rect, Color color) {
			// A null pen fills the rectangle without an outline.
			graphics.DrawRectangle(null, pool.GetBrush(color), ToPdfRectangle(rect));
		}

		public void DrawString(string s, Pagination.RemObjects.RemStyle style, RectangleF rect) {
			var textLayout = factory.CreateTextLayout(s, style);
			textLayout.MaxWidth = rect.Width;
			// Starts at the top edge in PDF space. Center moves the text down by half the free
			// height and Far by all of it. Free height is clamped at zero, so text taller than the
			// box stays top-aligned. For example, a 40-high box with 10-high text has free height
			// 30, and Center moves the text down by 15.
			float y = TransformY(rect.Top);
			
			if (style.VerticalTextAlignment == Drawing.Internal.TextAlignment.Center) {
				float freeSpaceHeight = Math.Max(0, rect.Height - textLayout.GetTextHeight());
				y -= freeSpaceHeight / 2;
			}
			else if (style.VerticalTextAlignment == Drawing.Internal.TextAlignment.Far) {
				float freeSpaceHeight = Math.Max(0, rect.Height - textLayout.GetTextHeight());
				y -= freeSpaceHeight;
			}
			float x = rect.Left + style.HorizontalTextAlignment.GetIndent();
			graphics.DrawTextLayout(new PointF(x, y), textLayout, style.ForeColor, new Matrix(), false, false);
		}

		public void SetClipRect(RectangleF rect) {
			PdfGraphicsPath path = new PdfGraphicsPath();
			path.AddRectangle(ToPdfRectangle(rect));
			graphics.ClipPath(path);
		}

		/// <summary>
		/// Mirrors a top-down Y around the page height. For example, with a page height of 842, y
		/// 100 becomes 742.
		/// </summary>
		float TransformY(float value) {
			return pageSize.Height - value;
		}

		/// <summary>
		/// rect.Bottom flips to the lower PDF y, and adding the height gives the flipped top. The
		/// corners are then passed as left, top, right, bottom.
		/// </summary>
		PdfRectangle ToPdfRectangle(RectangleF rect) {
			float bottom = TransformY(rect.Bottom);
			return new PdfRectangle(rect.Left, bottom + rect.Height, rect.Right, bottom);
		}
	}
}
