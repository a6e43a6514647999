using Avalonia;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
	/// <summary>
	/// Maps point, rectangle and size values onto a toolbar's main (primary) and cross (secondary)
	/// direction, so layout code can be written once for both orientations.
	/// </summary>
	public abstract class OrientationHelper
	{
		/// <summary>
		/// Returns a primary direction coordinate of the specified point.
		/// </summary>
		/// <param name="pt">Point in question.</param>
		/// <returns>X-coordinate for a horizontal view, Y-coordinate for a vertical view.</returns>
		public abstract double Primary(Point pt);
		/// <summary>
		/// Returns a secondary direction coordinate of the specified point.
		/// </summary>
		/// <param name="pt">Point in question.</param>
		/// <returns>Y-coordinate for a horizontal view, X-coordinate for a vertical view.</returns>
		public abstract double Secondary(Point pt);
		/// <summary>
		/// Returns a secondary direction coordinate of the rectangle’s secondary boundary nearest to zero .
		/// </summary>
		/// <param name="rect">Rectangle in question.</param>
		/// <returns>Rectangle.Y for a horizontal view, Rectangle.X for a vertical view.</returns>
		public abstract double SecondaryNear(Rect rect);
		/// <summary>
		/// Returns a secondary direction coordinate of the rectangle’s secondary boundary most distant from zero.
		/// </summary>
		/// <param name="rect">Rectangle in question.</param>
		/// <returns>Rectangle.Bottom for a horizontal view, Rectangle.Right for a vertical view.</returns>
		public abstract double SecondaryFar(Rect rect);
		/// <summary>
		/// Returns a primary direction coordinate of the rectangle’s primary boundary nearest to zero.
		/// </summary>
		/// <param name="rect">Rectangle in question.</param>
		/// <returns>Rectangle.X for a horizontal view, Rectangle.Y for a vertical view.</returns>
		public abstract double PrimaryNear(Rect rect);
		/// <summary>
		/// Returns a primary direction coordinate of the rectangle’s primary boundary most distant from zero.
		/// </summary>
		/// <param name="rect">Rectangle in question.</param>
		/// <returns>Rectangle.Right for a horizontal view, Rectangle.Bottom for a vertical view.</returns>
		public abstract double PrimaryFar(Rect rect);
		/// <summary>
		/// Returns a primary size.
		/// </summary>
		/// <param name="sz">Size in question.</param>
		/// <returns>Size.Width for a horizontal view, Size.Height for a vertical view.</returns>
		public abstract double Primary(Size sz);
		/// <summary>
		/// Returns a secondary size.
		/// </summary>
		/// <param name="sz">Size in question.</param>
		/// <returns>Size.Height for a horizontal view, Size.Width for a vertical view.</returns>
		public abstract double Secondary(Size sz);
		/// <summary>
		/// Instances come from Create, which picks a subclass by orientation.
		/// </summary>
		protected OrientationHelper()
		{
		}
		/// <summary>
		/// Creates an instance of a helper class that corresponds to the orientation specified.
		/// </summary>
		/// <param name="isVertical">A boolean value that specifies the orientation.</param>
		/// <returns>If the orientation is horizontal, an instance of the HorizontalOrientationHelper class, otherwise an instance of the VerticalOrientationHelper class.</returns>
		public static OrientationHelper Create(bool isVertical)
		{
			// False gives the horizontal helper, where primary means X and Width; true gives the
			// vertical one, where primary means Y and Height.
			if (!isVertical)
				return new HorizontalOrientationHelper();
			return new VerticalOrientationHelper();
		}
	}
	/// <summary>
	/// Primary reads X and Width, secondary reads Y and Height.
	/// </summary>
	public class HorizontalOrientationHelper : OrientationHelper
	{
		public override double Primary(Point pt)
		{
			return pt.X;
		}
		public override double Secondary(Point pt)
		{
			return pt.Y;
		}
		public override double SecondaryNear(Rect rect)
		{
			return rect.Y;
		}
		public override double SecondaryFar(Rect rect)
		{
			return rect.Bottom;
		}
		/// <summary>
		/// For a rect at X 10 with Width 40, PrimaryNear is 10 and PrimaryFar is Right, 50.
		/// </summary>
		public override double PrimaryNear(Rect rect)
		{
			return rect.X;
		}
		public override double PrimaryFar(Rect rect)
		{
			return rect.Right;
		}
		public override double Primary(Size sz)
		{
			return sz.Width;
		}
		public override double Secondary(Size sz)
		{
			return sz.Height;
		}
	}
	/// <summary>
	/// Swaps the axes of the horizontal helper: primary reads Y and Height, secondary reads X and
	/// Width.
	/// </summary>
	public class VerticalOrientationHelper : OrientationHelper
	{
		public override double Primary(Point pt)
		{
			return pt.Y;
		}
		public override double Secondary(Point pt)
		{
			return pt.X;
		}
		public override double SecondaryNear(Rect rect)
		{
			return rect.X;
		}
		public override double SecondaryFar(Rect rect)
		{
			return rect.Right;
		}
		/// <summary>
		/// For a rect at Y 10 with Height 40, PrimaryNear is 10 and PrimaryFar is Bottom, 50.
		/// </summary>
		public override double PrimaryNear(Rect rect)
		{
			return rect.Y;
		}
		public override double PrimaryFar(Rect rect)
		{
			return rect.Bottom;
		}
		public override double Primary(Size sz)
		{
			return sz.Height;
		}
		public override double Secondary(Size sz)
		{
			return sz.Width;
		}
	}
}
