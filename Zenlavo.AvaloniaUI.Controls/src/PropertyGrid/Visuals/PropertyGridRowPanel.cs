/*
 * Lays out one property row as three horizontal pieces: caption, a resizer thumb, then editor. The
 * caption and editor column widths come from the property grid's CaptionColumnWidth and
 * EditorColumnWidth. A weak subscription to the grid's property changes re-measures the row when a
 * column width changes and shows or hides the thumb when AllowResizing changes. Dragging the thumb
 * passes the current column widths and the horizontal delta to the grid, which does the actual
 * resizing. Measure and arrange use the thumb, so they rely on the row being attached to the
 * visual tree first.
 */
#nullable disable

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls.Presenters;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Controls.Primitives.PopupPositioning;
using System;
using System.Linq;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
	public class PropertyGridRowPanel : Panel
	{
		public static readonly DirectProperty<PropertyGridRowPanel, PropertyGridControl> PropertyGridProperty;
		PropertyGridControl propertyGrid;
		static PropertyGridRowPanel() {
			PropertyGridProperty = AvaloniaProperty.RegisterDirect<PropertyGridRowPanel, PropertyGridControl>("PropertyGrid", o => o.PropertyGrid, (PropertyGridRowPanel o, PropertyGridControl v) => o.PropertyGrid = v, default(PropertyGridControl), defaultBindingMode: BindingMode.OneWay, enableDataValidation: false);
			// The old value is passed on so the handler can unsubscribe from the previous grid.
			PropertyGridProperty.Changed.AddClassHandler<PropertyGridRowPanel>((x, e) => x.OnPropertyGridChanged((PropertyGridControl)e.OldValue));
		}
		public PropertyGridControl PropertyGrid {
			get { return propertyGrid; }
			set {
				SetAndRaise(PropertyGridProperty, ref propertyGrid, value);
			}
		}
		/// <summary>
		/// Caption and editor must be the first two children; the thumb is appended after them, so
		/// these indexes stay valid.
		/// </summary>
		protected Control CaptionControl { get { return Children[0]; } }
		protected Control EditorControl { get { return Children[1]; } }
		protected Thumb Resizer { get; private set; }
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			// The guard keeps a detach and re-attach from adding a second thumb.
			if(Resizer == null) {
				Resizer = new Thumb();
		  // If no grid is assigned yet, this does nothing, and OnPropertyGridChanged applies
		  // visibility once one is set.
		  UpdateResizerVisibility();
				Resizer.Classes.Add("PropertyGridColumnResizer");
				Children.Add(Resizer);
				Resizer.PointerEntered += Resizer_PointerEntered;
				Resizer.PointerExited += Resizer_PointerExited;
				Resizer.DragDelta += Resizer_DragDelta;
			}
		}
	 void UpdateResizerVisibility() {
			if(Resizer != null && this.PropertyGrid != null) {
				Resizer.IsVisible = this.PropertyGrid.AllowResizing;
			}
	 }
		void Resizer_PointerEntered(object sender, PointerEventArgs e) {
			this.PropertyGrid.UpdateIsResizerVisible(true);
		}
		void Resizer_PointerExited(object sender, PointerEventArgs e) {
			this.PropertyGrid.UpdateIsResizerVisible(false);
		}
		void Resizer_DragDelta(object sender, VectorEventArgs e) {
			ResizeCaptionByDelta(e.Vector.X);
		}
		/// <summary>
		/// The widths are the bounds from the last arrange, so the grid works from what is actually
		/// on screen.
		/// </summary>
		void ResizeCaptionByDelta(double delta) {
			this.PropertyGrid.ResizeCaptionColumn(this.CaptionControl.Bounds.Width, this.EditorControl.Bounds.Width, delta);
		}
		protected GridLength CaptionWidth { get { return this.PropertyGrid.CaptionColumnWidth; } }
		protected GridLength EditorWidth { get { return this.PropertyGrid.EditorColumnWidth; } }
		void OnPropertyGridChanged(PropertyGridControl oldValue) {
			if(oldValue != null) {
				// A weak subscription leaves the grid holding no strong reference to this row.
				WeakEventHandlerManager.Unsubscribe<AvaloniaPropertyChangedEventArgs, PropertyGridRowPanel>(oldValue, "PropertyChanged", PropertyGrid_PropertyChanged);
			}
			UpdateResizerVisibility();
			if(this.PropertyGrid != null) {
				WeakEventHandlerManager.Subscribe<PropertyGridControl, AvaloniaPropertyChangedEventArgs, PropertyGridRowPanel>(this.PropertyGrid, "PropertyChanged", PropertyGrid_PropertyChanged);
			}
		}
		void PropertyGrid_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
			if(e.Property == PropertyGridControl.CaptionColumnWidthProperty || e.Property == PropertyGridControl.EditorColumnWidthProperty) {
				// Invalidating measure is enough here, because a new measure also triggers a new
				// arrange.
				InvalidateMeasure();
				return;
			}
			if(e.Property == PropertyGridControl.AllowResizingProperty) {
		  UpdateResizerVisibility();
				return;
			}
		}
	 protected override Size MeasureOverride(Size availableSize) {
			double width = availableSize.Width;
			this.Resizer.Measure(availableSize);
			// The thumb's width is removed first, so caption and editor share only the remainder.
			width -= Resizer.DesiredSize.Width;
			double width1 = GetWidth(width, CaptionWidth, EditorWidth);
			CaptionControl.Measure(new Size(width1, availableSize.Height));
			// With unbounded width, the editor is also measured with infinite width.
			if(!double.IsInfinity(width)) {
				width -= width1;
			}
			EditorControl.Measure(new Size(width, availableSize.Height));
			double desiredSizeWidth = this.Resizer.DesiredSize.Width;
			// With both columns relative, Auto counts as weight 1. For example, with caption 1*,
			// editor 2*, and desired widths 50 and 60, total is max(50/1, 60/2) = 50, giving 150
			// plus the thumb width.
			if(!CaptionWidth.IsAbsolute && !EditorWidth.IsAbsolute) {
				double a = CaptionWidth.IsStar ? CaptionWidth.Value : 1;
				double b = EditorWidth.IsStar ? EditorWidth.Value : 1;
				double total = 0;
				if(a > 0)
					total = Math.Max(total, CaptionControl.DesiredSize.Width / a);
				if(b > 0)
					total = Math.Max(total, EditorControl.DesiredSize.Width / b);
				desiredSizeWidth += total * (a + b);
			}
			else {
				// An absolute column contributes its fixed value, and the other column contributes
				// its desired width.
				desiredSizeWidth += CaptionWidth.IsAbsolute ? CaptionWidth.Value : CaptionControl.DesiredSize.Width;
				desiredSizeWidth += EditorWidth.IsAbsolute ? EditorWidth.Value : EditorControl.DesiredSize.Width;
			}
			var desiredSizeHeight = Math.Max(CaptionControl.DesiredSize.Height, EditorControl.DesiredSize.Height);
			return new Size(desiredSizeWidth, desiredSizeHeight);
		}
		protected override Size ArrangeOverride(Size finalSize)
		{
			double width = finalSize.Width - this.Resizer.DesiredSize.Width;
			double captionWidth = GetWidth(width, CaptionWidth, EditorWidth);
			this.CaptionControl.Arrange(new Rect(0, 0, captionWidth, finalSize.Height));
			this.Resizer.Arrange(new Rect(captionWidth, 0, this.Resizer.DesiredSize.Width, finalSize.Height));
			var x = captionWidth + this.Resizer.DesiredSize.Width;
			// The editor takes whatever is left after the caption and thumb, clamped so it is
			// never negative.
			this.EditorControl.Arrange(new Rect(x, 0, Math.Max(0, finalSize.Width - x), finalSize.Height));
			return finalSize;
		}
		/// <summary>
		/// Rules in order: an absolute length wins, infinite space stays infinite, an absolute
		/// other column leaves this one the rest, and otherwise the space is split by weight.
		/// </summary>
		double GetWidth(double availableWidth, GridLength length, GridLength otherLength) {
			if(length.IsAbsolute) {
				return length.Value;
			}
			if(double.IsInfinity(availableWidth)) {
				return availableWidth;
			}
			if(otherLength.IsAbsolute) {
				return availableWidth - otherLength.Value;
			}
			double wageFactor = length.IsStar ? length.Value : 1;
			double otherWageFactor = otherLength.IsStar ? otherLength.Value : 1;
			// For example, 300 available with caption 1* and editor 2* gives 300 * 1 / 3 = 100.
			return availableWidth * wageFactor / (wageFactor + otherWageFactor);
		}
	}
}
