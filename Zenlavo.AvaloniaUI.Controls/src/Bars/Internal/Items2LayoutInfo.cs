/*
 * Computes a two-slot layout, where each slot has a size, margin and alignments, and either
 * measures the total Size or places both slots inside given Bounds. Calculate puts the slots side
 * by side when Content1Location is default, Left or Right, and stacks them otherwise. Layout runs
 * UpdateActualParams, LayoutCells and LayoutItemsInCells, clamps negative sizes, and rotates the
 * results for IsVertical. Callers set the inputs first, then read Bounds1, Bounds2, InnerBounds1
 * and InnerBounds2. A hidden slot counts as zero size and margin, and RoundPanel snaps values to
 * whole device pixels through LayoutScale.
 */
using System;
using System.Linq;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
	public class Items2LayoutInfo {
		public Rect Bounds { get; set; }
		public Size Size { get; set; }
		/// <summary>
		/// Holds the measured size before the IsVertical swap, so it stays in horizontal terms
		/// while Size may have width and height exchanged.
		/// </summary>
		public Size OriginalSize { get; set; }
		public Size Size1 { get; set; }
		public Thickness Margin1 { get; set; }
		public Size Size2 { get; set; }
		public Thickness Margin2 { get; set; }
		public VerticalAlignment VAlign1 { get; set; } = VerticalAlignment.Center;
		public VerticalAlignment VAlign2 { get; set; } = VerticalAlignment.Center;
		public HorizontalAlignment HAlign1 { get; set; } = HorizontalAlignment.Left;
		public HorizontalAlignment HAlign2 { get; set; } = HorizontalAlignment.Left;
		public Rect InnerBounds1 { get; set; }
		public Rect InnerBounds2 { get; set; }
		public Rect Bounds1 { get; set; }
		public Rect Bounds2 { get; set; }
		public Alignment Content1Location { get; set; }
		public bool Content1Visible { get; set; } = true;
		public bool Content2Visible { get; set; } = true;
		static Thickness EmptyMargin { get; } = new Thickness();
		/// <summary>
		/// Only UpdateActualParams writes these four values, and all later layout math reads them
		/// instead of Size1, Size2, Margin1 and Margin2.
		/// </summary>
		protected internal Size ActualSize1 { get; protected set; }
		protected internal Size ActualSize2 { get; protected set; }
		protected internal Thickness ActualMargin1 { get; protected set; }
		protected internal Thickness ActualMargin2 { get; protected set; }
		public double LayoutScale { get; set; } = 1;
		public bool RoundPanel { get; set; }
		public MxRotateOperationMode Content1RotateMode { get; set; } = MxRotateOperationMode.Rect;
		public MxRotateOperationMode Content2RotateMode { get; set; } = MxRotateOperationMode.Rect;
		public bool IsVertical { get; set; } = false;
		/// <summary>
		/// Calculate and Layout both call this first, so changed inputs take effect on the next
		/// call. Under RoundPanel the sizes go through Ceiling, so they never end up smaller than
		/// requested.
		/// </summary>
		protected internal void UpdateActualParams() {
			ActualSize1 = Content1Visible ? Size1 : new Size();
			ActualSize2 = Content2Visible ? Size2 : new Size();
			ActualMargin1 = Content1Visible ? Margin1 : EmptyMargin;
			ActualMargin2 = Content2Visible ? Margin2 : EmptyMargin;
			if(RoundPanel) {
				ActualSize1 = new Size(Ceiling(ActualSize1.Width), Ceiling(ActualSize1.Height));
				ActualSize2 = new Size(Ceiling(ActualSize2.Width), Ceiling(ActualSize2.Height));
			}
		}
		/// <summary>
		/// Rounds to a whole pixel count, then tries up to four more pixels until dividing by
		/// LayoutScale gives a whole layout unit. If none does, the last candidate is returned.
		/// Example: scale 1.25 and value 10.3 give 12.875, which rounds to 13; 13 gives 10.4 and 14
		/// gives 11.2, both rejected, and 15 gives 12, which is returned.
		/// </summary>
		protected double Round(double value) {
			double result = Math.Round(value * LayoutScale);
			for(int i = 0; i < 4; i++) {
				double lpValue = result / LayoutScale;
				if(Math.Abs(Math.Round(lpValue) - lpValue) < 0.0001)
					return lpValue;
				result += 1;
			}
			return result / LayoutScale;
		}
		/// <summary>
		/// Runs the same search as Round, starting from the ceiling of the pixel count with a
		/// tighter tolerance. Example: at scale 1, 10.3 becomes 11; at scale 1.25, 10 gives 12.5,
		/// which rises to 13, and the search stops at 15 pixels, or 12 units.
		/// </summary>
		protected double Ceiling(double value) {
			double result = Math.Ceiling(value * LayoutScale);
			for(int i = 0; i < 4; i++) {
				double lpValue = result / LayoutScale;
				if(Math.Abs(Math.Round(lpValue) - lpValue) < 0.00001)
					return lpValue;
				result += 1;
			}
			return result / LayoutScale;
		}
		protected Size RoundSize(Size sz) {
			return new Size(Ceiling(sz.Width), Ceiling(sz.Height));
		}
		protected Point RoundPoint(Point pt) {
			return new Point(Round(pt.X), Math.Round(pt.Y));
		}
		protected Rect RoundRect(Rect r) {
			return new Rect(RoundPoint(r.Position), RoundSize(r.Size));
		}
		public Size Calculate() {
			UpdateActualParams();
			Size sz;
			// In the side-by-side case the widths and margins add up and the height is the taller
			// slot. Example: slots of 16x16 and 40x20 with zero margins give 56x20, while the
			// stacked branch would give 40x36.
			if(this.Content1Location == default(Alignment) || this.Content1Location == Alignment.Left || this.Content1Location == Alignment.Right) {
				sz = new Size(ActualSize1.Width + ActualSize2.Width + ActualMargin1.Width() + ActualMargin2.Width(),
					Math.Max(ActualSize1.Height + ActualMargin1.Height(), ActualSize2.Height + ActualMargin2.Height()));
			} else {
				sz = new Size(Math.Max(ActualSize1.Width + ActualMargin1.Width(), ActualSize2.Width + ActualMargin2.Width()),
					ActualSize1.Height + ActualSize2.Height + ActualMargin1.Height() + ActualMargin2.Height());
			}
			this.OriginalSize = sz;
			if(IsVertical)
				this.Size = new Size(sz.Height, sz.Width);
			else this.Size = sz;
			return Size;
		}
		public void Layout(Rect rect) {
			this.Bounds = rect;
			Layout();
		}
		/// <summary>
		/// The order is required: cells must exist before items are placed in them, and clamping
		/// comes before rotation. RotateRects overwrites Bounds with its swapped form, so calling
		/// Layout() again without new Bounds works from that swapped form.
		/// </summary>
		public void Layout() {
			UpdateActualParams();
			LayoutCells();
			LayoutItemsInCells();
			InnerBounds1 = ConstraintRect(InnerBounds1);
			InnerBounds2 = ConstraintRect(InnerBounds2);
			Bounds1 = ConstraintRect(Bounds1);
			Bounds2 = ConstraintRect(Bounds2);
			if(IsVertical) RotateRects();
		}
		/// <summary>
		/// Bounds is swapped first because the other four rects are mapped using the new Bounds as
		/// their area, each with its slot's rotate mode.
		/// </summary>
		protected internal void RotateRects() {
			this.Bounds = RotateRect(Bounds);
			this.Bounds1 = RotateRect(Bounds1, Bounds, Content1RotateMode);
			this.Bounds2 = RotateRect(Bounds2, Bounds, Content2RotateMode);
			this.InnerBounds1 = RotateRect(InnerBounds1, Bounds, Content1RotateMode);
			this.InnerBounds2 = RotateRect(InnerBounds2, Bounds, Content2RotateMode);
		}
		/// <summary>
		/// Maps a rect from the unrotated frame into area. With the Location flag, the new X offset
		/// is the rect's distance from area's bottom and the new Y offset is its distance from
		/// area's left. The Size flag swaps width and height only when no rotate flag is set.
		/// Example: area (0,0,20,100) and rect (10,2,30,16) with Location and Size give offset
		/// (82,10) and size 16x30.
		/// </summary>
		protected internal Rect RotateRect(Rect rect, Rect area, MxRotateOperationMode mode) {
			if(mode == MxRotateOperationMode.None)
				return rect;
			Point pt;
			if(mode.HasFlag(MxRotateOperationMode.Location))
				pt = new Point(area.Bottom - rect.Bottom, rect.Left - area.Left);
			else
				pt = new Point(rect.Left - area.Left, rect.Top - area.Top);
			Size sz;
			if(mode.HasFlag(MxRotateOperationMode.Size) && !mode.HasFlag(MxRotateOperationMode.RotateClockwice) && !mode.HasFlag(MxRotateOperationMode.RotateCounterClockwice))
				sz = new Size(rect.Height, rect.Width);
			else sz = new Size(rect.Width, rect.Height);
			if(mode.HasFlag(MxRotateOperationMode.RotateClockwice))
				return new Rect(area.X + pt.X + sz.Height, area.Y + pt.Y, sz.Width, sz.Height);
			else if(mode.HasFlag(MxRotateOperationMode.RotateCounterClockwice))
				return new Rect(area.X + pt.X, area.Y + pt.Y + sz.Width, sz.Width, sz.Height);
			else return new Rect(area.X + pt.X, area.Y + pt.Y, sz.Width, sz.Height);
		}
		protected internal Rect RotateRect(Rect rect) {
			return new Rect(rect.X, rect.Y, rect.Height, rect.Width);
		}
		/// <summary>
		/// Outer bounds are taken from the cells before InnerBounds is replaced by the aligned
		/// content, so the margins wrap the cell rather than the content. Hidden slots are zeroed
		/// last, so they end with empty rects whatever the cell math gave.
		/// </summary>
		protected internal void LayoutItemsInCells() {
			Bounds1 = InnerBounds1.Inflate(ActualMargin1);
			Bounds2 = InnerBounds2.Inflate(ActualMargin2);
			InnerBounds1 = RectLayoutHelper.LayoutRect(InnerBounds1, ActualSize1, HAlign1, VAlign1);
			InnerBounds2 = RectLayoutHelper.LayoutRect(InnerBounds2, ActualSize2, HAlign2, VAlign2);
			if(RoundPanel) {
				Bounds1 = RoundRect(Bounds1);
				Bounds2 = RoundRect(Bounds2);
				InnerBounds1 = RoundRect(InnerBounds1);
				InnerBounds2 = RoundRect(InnerBounds2);
			}
			if(!Content1Visible) {
				InnerBounds1 = new Rect();
				Bounds1 = new Rect();
			}
			if(!Content2Visible) {
				InnerBounds2 = new Rect();
				Bounds2 = new Rect();
			}
		}
		/// <summary>
		/// Cells are computed in a horizontal frame: for IsVertical the area's width and height are
		/// swapped here and the results are rotated back in Layout. At most one slot stretches
		/// along the layout axis, taking the space left after the other slot and both margins.
		/// Across that axis, both slots fill the area minus their margins.
		/// </summary>
		protected internal void LayoutCells() {
			Rect area = IsVertical ? new Rect(Bounds.X, Bounds.Y, Bounds.Height, Bounds.Width) : Bounds;
			if(this.Content1Location == Alignment.Left || this.Content1Location == default(Alignment)) {
				if(HAlign2 == HorizontalAlignment.Stretch) {
					// Example with zero margins: area width 100 and slot 1 width 16 put slot 1 at
					// 0..16 and slot 2 at 16..100.
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top, ActualSize1.Width, area.Height - ActualMargin1.Height());
					InnerBounds2 = new Rect(InnerBounds1.Right + ActualMargin1.Right + ActualMargin2.Left, area.Top + ActualMargin2.Top,
						area.Width - ActualSize1.Width - ActualMargin1.Width() - ActualMargin2.Width(), area.Height - ActualMargin2.Height());
				} else if(HAlign1 == HorizontalAlignment.Stretch) {
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top,
						area.Width - ActualSize2.Width - ActualMargin1.Width() - ActualMargin2.Width(), area.Height - ActualMargin1.Height());
					InnerBounds2 = new Rect(InnerBounds1.Right + ActualMargin1.Right + ActualMargin2.Left, area.Top + ActualMargin2.Top, ActualSize2.Width, area.Height - ActualMargin2.Height());
				} else {
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top, ActualSize1.Width, area.Height - ActualMargin1.Height());
					InnerBounds2 = new Rect(InnerBounds1.Right + ActualMargin1.Right + ActualMargin2.Left, area.Top + ActualMargin2.Top, ActualSize2.Width, area.Height - ActualMargin2.Height());
				}
			} else if(this.Content1Location == Alignment.Right) {
				// With slot 1 on the right, slot 2 is placed first at the left edge, and HAlign1
				// Stretch is checked before HAlign2.
				if(HAlign1 == HorizontalAlignment.Stretch) {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top, ActualSize2.Width, area.Height - ActualMargin2.Height());
					InnerBounds1 = new Rect(InnerBounds2.Right + ActualMargin2.Right + ActualMargin1.Left, area.Top + ActualMargin1.Top,
						area.Width - ActualSize2.Width - ActualMargin2.Width() - ActualMargin1.Width(), area.Height - ActualMargin1.Height());
				} else if(HAlign2 == HorizontalAlignment.Stretch) {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top,
						area.Width - ActualSize1.Width - ActualMargin1.Width() - ActualMargin2.Width(), area.Height - ActualMargin2.Height());
					InnerBounds1 = new Rect(InnerBounds2.Right + ActualMargin2.Right + ActualMargin1.Left, area.Top + ActualMargin1.Top, ActualSize1.Width, area.Height - ActualMargin1.Height());
				} else {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top, ActualSize2.Width, area.Height - ActualMargin2.Height());
					InnerBounds1 = new Rect(InnerBounds2.Right + ActualMargin2.Right + ActualMargin1.Left, area.Top + ActualMargin1.Top, ActualSize1.Width, area.Height - ActualMargin1.Height());
				}
			} else if(this.Content1Location == Alignment.Top) {
				if(VAlign1 == VerticalAlignment.Stretch) {
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top, area.Width - ActualMargin1.Width(), area.Height - ActualSize2.Height - ActualMargin1.Height() - ActualMargin2.Height());
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, InnerBounds1.Bottom + ActualMargin1.Bottom + ActualMargin2.Top, area.Width - ActualMargin2.Width(), ActualSize2.Height);
				} else if(VAlign2 == VerticalAlignment.Stretch) {
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top, area.Width - ActualMargin1.Width(), ActualSize1.Height);
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, InnerBounds1.Bottom + ActualMargin1.Bottom + ActualMargin2.Top, area.Width - ActualMargin2.Width(), area.Height - ActualSize1.Height - ActualMargin1.Height() - ActualMargin2.Height());
				} else {
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, area.Top + ActualMargin1.Top, area.Width - ActualMargin1.Width(), ActualSize1.Height);
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, InnerBounds1.Bottom + ActualMargin1.Bottom + ActualMargin2.Top, area.Width - ActualMargin2.Width(), ActualSize2.Height);
				}
			} else {
				// Any other Content1Location puts slot 2 on top and slot 1 below it.
				if(VAlign1 == VerticalAlignment.Stretch) {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top, area.Width - ActualMargin2.Width(), ActualSize2.Height);
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, InnerBounds2.Bottom + ActualMargin2.Bottom + ActualMargin1.Top, area.Width - ActualMargin1.Width(), area.Height - ActualSize2.Height - ActualMargin1.Height() - ActualMargin2.Height());
				} else if(VAlign2 == VerticalAlignment.Stretch) {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top, area.Width - ActualMargin2.Width(), area.Height - ActualSize1.Height - ActualMargin1.Height() - ActualMargin2.Height());
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, InnerBounds2.Bottom + ActualMargin2.Bottom + ActualMargin1.Top, area.Width - ActualMargin1.Width(), ActualSize1.Height);
				} else {
					InnerBounds2 = new Rect(area.Left + ActualMargin2.Left, area.Top + ActualMargin2.Top, area.Width - ActualMargin2.Width(), ActualSize2.Height);
					InnerBounds1 = new Rect(area.Left + ActualMargin1.Left, InnerBounds2.Bottom + ActualMargin2.Bottom + ActualMargin1.Top, area.Width - ActualMargin1.Width(), ActualSize1.Height);
				}
			}
		}
		/// <summary>
		/// A stretched cell goes negative when the fixed slot and margins exceed the area. Width
		/// and height are clamped to zero separately, and the position is kept.
		/// </summary>
		protected Rect ConstraintRect(Rect rect) {
			if(rect.Width < 0 || rect.Height < 0)
				rect = new Rect(rect.X, rect.Y, Math.Max(0, rect.Width), Math.Max(0, rect.Height));
			return rect;

		}
	}
}
