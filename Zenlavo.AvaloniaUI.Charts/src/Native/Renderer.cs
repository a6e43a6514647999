/*
 * Draws chart primitives and data series onto an Avalonia DrawingContext. Initialize must be
 * called before the draw calls of each frame; most methods throw ArgumentException while no
 * context has been set. The series methods walk each index interval of the data and map
 * argument/value pairs to screen points through Mapping. The sorted-line and strip methods use
 * PointChunk to collapse runs of points lying within one Scale step in X into at most four points
 * (start, lowest, highest, end). This cuts the vertex count while keeping each run's vertical
 * extent.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace Zenlavo.AvaloniaUI.Charts.Native;

internal class AvaloniaChartRenderer : IChartRenderer
{
	/// <summary>
	/// Strokes thicker than 2 get round joins and thinner ones get miter joins.
	/// </summary>
	private static Pen CreatePen(Color color, double thickness) => new Pen(color.ToUInt32(), thickness, null, PenLineCap.Flat, thickness > 2 ? PenLineJoin.Round : PenLineJoin.Miter);
	private DrawingContext Context { get; set; }
	public IDrawingAreaMapping Mapping { get; set; }
	/// <summary>
	/// Set by Initialize. It multiplies pen thicknesses and marker sizes, serves as the X width of
	/// a PointChunk, and is passed to Round.
	/// </summary>
	public double Scale { get; private set; } = 1;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void AddPointIfDistinct(PolylineGeometry geometry, Point point)
	{
		// A point equal to the last stored point is skipped, so consecutive duplicates add no
		// zero-length segments.
		if (!(geometry.Points.Count != 0 && geometry.Points[geometry.Points.Count - 1] == point))
			geometry.Points.Add(point);
	}

	public void Initialize(DrawingContext context, double scale)
	{
		this.Context = context;
		this.Scale = scale;
	}

	public void FillRect(Rect rect, Color color)
	{
		if (this.Context == null)
			throw new ArgumentException();

		SolidColorBrush brush = new SolidColorBrush(color);
		// Aliased edges keep rectangle borders sharp; disposing at method exit restores the
		// previous render options.
		using var _ = this.Context.PushRenderOptions(new RenderOptions() { EdgeMode = EdgeMode.Aliased });
		this.Context.FillRectangle(brush, rect);
	}

	public void FillCircle(Point center, double radius, Color color)
	{
		if (this.Context == null)
			throw new ArgumentException();

		SolidColorBrush brush = new SolidColorBrush(color);
		this.Context.DrawEllipse(brush, null, center, radius, radius);
	}

	public void FillArc(Point center, double radius, double angle, Point p1, Point p2, SweepDirection sweepDirection, Color color)
	{
		if (this.Context == null)
			throw new ArgumentException();

		var drawingGeometry = new StreamGeometry();
		using (var ctx = drawingGeometry.Open())
		{
			// The figure goes from the centre to p1, arcs to p2 and closes back to the centre,
			// giving a filled pie slice.
			ctx.BeginFigure(center, true);
			ctx.LineTo(p1);
			// The angle also sets the large-arc flag: beyond π, the longer of the two arcs between
			// p1 and p2 is chosen.
			ctx.ArcTo(p2, new Size(radius, radius), angle, Math.Abs(angle) > Math.PI, sweepDirection);
			ctx.EndFigure(true);
		}

		SolidColorBrush b = new SolidColorBrush(color);
		this.Context.DrawGeometry(b, null, drawingGeometry);
	}

	public void FillRing(Point center, double radiusMin, double radiusMax, Color color)
	{
		if (this.Context == null)
			throw new ArgumentException();

		EllipseGeometry internalCircleGeometry = new EllipseGeometry
		{
			Center = center,
			RadiusX = radiusMin,
			RadiusY = radiusMin,
		};

		var externalCircleGeometry = new EllipseGeometry
		{
			Center = center,
			RadiusX = radiusMax,
			RadiusY = radiusMax,
		};

		// Exclude cuts the inner circle out of the outer one, so radii 10 and 20 fill a band 10
		// wide.
		CombinedGeometry geometry = new CombinedGeometry(GeometryCombineMode.Exclude, externalCircleGeometry, internalCircleGeometry);
		SolidColorBrush b = new SolidColorBrush(color);
		this.Context.DrawGeometry(b, null, geometry);
	}

	public void FillRects(RenderData data, Color color, double size)
	{
		// At least one value series is required, because Values[0] supplies the Y of every point.
		if (this.Context == null || data.Values.Count < 1)
			throw new ArgumentException();

		if (Mapping == null || size == 0 || data.Count == 0)
			return;

		size *= Scale;
		double sizeHalf = 0.5 * size;
		SolidColorBrush brush = new SolidColorBrush(color);
		// The viewport is grown by the marker size so markers partly outside it are still drawn;
		// points further out are skipped.
		Rect area = Mapping.Viewport.Inflate(size);

		using var _ = this.Context.PushRenderOptions(new RenderOptions() { EdgeMode = EdgeMode.Aliased });
		foreach (var interval in data.Intervals)
			for (int i = interval.Item1; i <= interval.Item2; i++)
			{
				Point pos = Mapping.RefinedToScreen(data.Arguments[i], data.Values[0][i]);
				if (!area.Contains(pos))
					continue;

				// Each square is centred on its point: a size of 4 at Scale 0.5 becomes 2, with
				// corners at pos minus 1.
				this.Context.FillRectangle(brush, new Rect(pos.X - sizeHalf, pos.Y - sizeHalf, size, size));
			}
	}

	public void FillSortedStrip(RenderData data, Color color)
	{
		// Two value series are required: Values[0] forms the forward edge and Values[1] the return
		// edge of the strip.
		if (this.Context == null || data.Values.Count < 2)
			throw new ArgumentException();

		if (Mapping == null || data.Count == 0)
			return;

		SolidColorBrush brush = new SolidColorBrush(color);
		foreach (var interval in data.Intervals)
			FillSortedLines(data, interval, brush);
	}

	/// <summary>
	/// Builds one closed polygon per interval, going forward along Values[0] and then backward
	/// along Values[1].
	/// </summary>
	void FillSortedLines(RenderData data, (int, int) interval, SolidColorBrush brush)
	{
		Point point = Mapping.RefinedToScreen(data.Arguments[interval.Item1], data.Values[0][interval.Item1]);
		PointChunk chunk = new PointChunk(point);
		PolylineGeometry geometry = new PolylineGeometry() { IsFilled = true };
		// Flushes the current chunk into the polygon, then restarts it at the point that ended it.
		// At Scale 1, points at X 10, 10.3, 10.6 and 11.2 flush 10, the lowest, the highest and
		// 10.6, and 11.2 starts the next chunk.
		void Update()
		{
			geometry.Points.Add(chunk.Start.Round(Scale));
			if (chunk.Count > 2 && chunk.Min != chunk.Max)
			{
				geometry.Points.Add(chunk.Min.Round(Scale));
				geometry.Points.Add(chunk.Max.Round(Scale));
			}

			if (chunk.Count > 1)
				geometry.Points.Add(chunk.End.Round(Scale));

			chunk.Clear(point);
		}

		// first line
		for (int i = interval.Item1 + 1; i <= interval.Item2; i++)
		{
			point = Mapping.RefinedToScreen(data.Arguments[i], data.Values[0][i]);
			if (!chunk.AddForward(point, Scale) || i == interval.Item2)
				Update();
		}

		// The last point only began an unflushed chunk, so it is appended here to close the
		// forward edge.
		geometry.Points.Add(point.Round(Scale));
		// When the forward edge starts and ends at the same X, the polygon has no width and is
		// drawn as a line instead.
		bool isDegenerate = geometry.Points.First().X == geometry.Points.Last().X;

		// last line
		point = Mapping.RefinedToScreen(data.Arguments[interval.Item2], data.Values[1][interval.Item2]);
		chunk = new PointChunk(point);
		for (int i = interval.Item2 - 1; i >= interval.Item1; i--)
		{
			point = Mapping.RefinedToScreen(data.Arguments[i], data.Values[1][i]);
			if (!chunk.AddBackward(point, Scale) || i == interval.Item1)
				Update();
		}

		geometry.Points.Add(point.Round(Scale));

		if (isDegenerate)
			this.Context.DrawLine(new Pen(brush), geometry.Points.First(), geometry.Points.Last());
		else
			this.Context.DrawGeometry(brush, null, geometry);
	}

	public void DrawRect(Rect rect, Color color, double thickness)
	{
		if (this.Context == null)
			throw new ArgumentException();

		SolidColorBrush brush = new SolidColorBrush(color);
		Pen pen = new Pen(brush, thickness * Scale, null, PenLineCap.Flat, PenLineJoin.Round);
		using (var _ = this.Context.PushRenderOptions(new RenderOptions() { EdgeMode = EdgeMode.Aliased }))
			this.Context.DrawRectangle(pen, rect);
	}

	public void DrawCircle(Point center, double radius, Color color, double thickness)
	{
		SolidColorBrush solidColorBrush = new SolidColorBrush(color);
		Pen pen = new Pen(solidColorBrush, thickness * Scale, null, PenLineCap.Flat, PenLineJoin.Miter);
		this.Context.DrawEllipse(null, pen, center, radius, radius);
	}

	public void DrawArc(double radius, double angle, Point p1, Point p2, SweepDirection sweepDirection, Color color, double thickness)
	{
		if (this.Context == null)
			throw new ArgumentException();

		var drawingGeometry = new StreamGeometry();
		using (var ctx = drawingGeometry.Open())
		{
			ctx.BeginFigure(p1, false);
			ctx.ArcTo(p2, new Size(radius, radius), angle, Math.Abs(angle) > Math.PI, sweepDirection);
			ctx.EndFigure(false);
		}

		SolidColorBrush brush = new SolidColorBrush(color);
		Pen pen = new Pen(brush, thickness * Scale, null, PenLineCap.Flat, PenLineJoin.Miter);
		this.Context.DrawGeometry(null, pen, drawingGeometry);
	}

	public void DrawLine(Point p1, Point p2, Color color, double thickness)
	{
		if (this.Context == null)
			throw new ArgumentException();

		SolidColorBrush brush = new SolidColorBrush(color);
		Pen pen = new Pen(brush, thickness * Scale, null, PenLineCap.Flat, PenLineJoin.Miter);
		this.Context.DrawLine(pen, p1, p2);
	}

	public void DrawSortedLines(RenderData data, Color color, double thickness)
	{
		if (this.Context == null || data.Values.Count < 1)
			throw new ArgumentException();

		if (thickness == 0 || Mapping == null || data.Count == 0)
			return;

		thickness *= Scale;
		Pen pen = CreatePen(color, thickness);
		// Odd scaled widths get a half-step offset so strokes can sit on pixel centres: a width of
		// 1 at Scale 1 gives 0.5, and a width of 2 gives 0.
		double offset = (thickness % 2) == 0 ? 0 : 0.5 * Scale;

		foreach (var interval in data.Intervals)
		{
			Point point = Mapping.RefinedToScreen(data.Arguments[interval.Item1], data.Values[0][interval.Item1]);
			PointChunk chunk = new PointChunk(point);
			PolylineGeometry geometry = new PolylineGeometry();

			for (int i = interval.Item1 + 1; i <= interval.Item2; i++)
			{
				point = Mapping.RefinedToScreen(data.Arguments[i], data.Values[0][i]);
				if (!chunk.AddForward(point, Scale) || i == interval.Item2)
				{
					AddPointIfDistinct(geometry, chunk.Start.Round(Scale, offset));
					// P1 and P2 put the lowest and highest points in X order, so the polyline does
					// not double back within a chunk.
					if (chunk.Count > 2 && chunk.Min != chunk.Max)
					{
						AddPointIfDistinct(geometry, chunk.P1.Round(Scale, offset));
						AddPointIfDistinct(geometry, chunk.P2.Round(Scale, offset));
					}

					AddPointIfDistinct(geometry, chunk.End.Round(Scale, offset));
					chunk.Clear(point);
				}
			}

			// The final mapped point is appended directly, because it may sit only as the start of
			// an unflushed chunk.
			geometry.Points.Add(point.Round(Scale, offset));
			Context.DrawGeometry(null, pen, geometry);
		}
	}

	public void DrawNotSortedLines(RenderData data, Color color, double thickness)
	{
		if (this.Context == null || data.Values.Count < 1)
			throw new ArgumentException();

		if (thickness == 0 || Mapping == null || data.Count < 1)
			return;

		thickness *= Scale;
		Pen pen = CreatePen(color, thickness);
		double offset = (thickness % 2) == 0 ? 0 : 0.5 * Scale;

		foreach (var interval in data.Intervals)
		{
			PolylineGeometry geometry = new PolylineGeometry();

			// No chunking is done here, since X need not increase: every point is rounded, and
			// only consecutive repeats are dropped.
			for (int i = interval.Item1; i <= interval.Item2; i++)
			{
				Point pos = this.Mapping.RefinedToScreen(data.Arguments[i], data.Values[0][i]).Round(Scale, offset);
				if (geometry.Points.Count != 0 && geometry.Points[^1] == pos)
					continue;

				geometry.Points.Add(pos);
			}

			this.Context.DrawGeometry(null, pen, geometry);
		}
	}

	public void DrawImage(Rect rect, IImage image)
	{
		if (this.Context == null)
			throw new ArgumentException();

		// Interpolation is turned off, so scaled images keep hard pixel edges; the whole source is
		// drawn into rect.
		using (Context.PushRenderOptions(new RenderOptions() { BitmapInterpolationMode = BitmapInterpolationMode.None }))
			image.Draw(Context, new Rect(image.Size), rect);
	}

	public void DrawImages(RenderData data, IImage image, double size)
	{
		if (this.Context == null || data.Values.Count < 1)
			throw new ArgumentException();

		if (Mapping == null || size == 0 || data.Count == 0)
			return;

		size *= Scale;
		double sizeHalf = 0.5 * size;
		Rect area = Mapping.Viewport.Inflate(size);
		using var _ = this.Context.PushRenderOptions(new RenderOptions() { EdgeMode = EdgeMode.Aliased });
		Rect rect = new Rect(image.Size);

		foreach (var interval in data.Intervals)
			for (int i = interval.Item1; i <= interval.Item2; i++)
			{
				Point pos = Mapping.RefinedToScreen(data.Arguments[i], data.Values[0][i]);
				if (!area.Contains(pos))
					continue;

				// Each image is shifted so its size-by-size destination square is centred on the
				// data point.
				using (Context.PushTransform(Matrix.CreateTranslation(pos.X - sizeHalf, pos.Y - sizeHalf)))
					image.Draw(Context, rect, new Rect(0, 0, size, size));
			}

		using (Context.PushTransform(Matrix.CreateTranslation(0, 0)))
			Context.FillRectangle(Brushes.Transparent, new Rect(0, 0, 1, 1));
	}

	/// <summary>
	/// The caller disposes the result to restore antialiasing.
	/// </summary>
	public IDisposable DisableAntialiasing() => Context.PushRenderOptions(new RenderOptions() { EdgeMode = EdgeMode.Aliased });

	public IDisposable PushClip(Rect clipRect) => Context.PushClip(clipRect);
	public IDisposable PushClip(Geometry clipGeometry) => Context.PushGeometryClip(clipGeometry);
}

internal struct PointChunk
{
	/// <summary>
	/// True for a single point, or for a chunk whose extremes and endpoints coincide.
	/// </summary>
	public bool IsZero => Count == 1 || (Max == Min && Start == End);
	public int Count { get; private set; }
	public Point Start { get; private set; }
	public Point End { get; private set; }
	public Point Max { get; private set; }
	public Point Min { get; private set; }
	public Point P1 => Min.X <= Max.X ? Min : Max;
	public Point P2 => Min.X <= Max.X ? Max : Min;

	public PointChunk(Point point)
	{
		Start = point;
		End = point;
		Min = point;
		Max = point;
		Count = 1;
	}

	void Add(Point point)
	{
		// Min and Max track the lowest and highest Y; on ties, the earlier point is kept.
		if (Min.Y > point.Y)
			Min = point;

		if (Max.Y < point.Y)
			Max = point;

		End = point;
		++Count;
	}

	public bool AddForward(Point point, double epsilon)
	{
		// With epsilon 0.5 and a start at X 10, the point 10.4 is added, while 10.5 and 9.9 are
		// refused.
		if (point.X < Start.X)
			return false;

		if (point.X - Start.X >= epsilon)
			return false;

		Add(point);
		return true;
	}

	public bool AddBackward(Point point, double epsilon)
	{
		// Mirrors AddForward: only points to the left of Start, by less than epsilon, are
		// accepted.
		if (point.X > Start.X)
			return false;

		if (Start.X - point.X >= epsilon)
			return false;

		Add(point);
		return true;
	}

	/// <summary>
	/// Resets to the same single-point state as the constructor so one chunk value can be reused
	/// across a series.
	/// </summary>
	public void Clear(Point point)
	{
		Start = point;
		End = point;
		Min = point;
		Max = point;
		Count = 1;
	}
}
