/*
 * Describes each pane's length rule (fixed, Auto or Star, with min/max limits) as an IColumn the
 * column calculator can work with. It also keeps a list of these definitions tied to their owning
 * panel. ActualWidth holds the clamped requested or Auto-measured size, which is reported as
 * DesiredWidth. MeasuredWidth holds the length written through IColumn.SetLayoutWidth. Changes to
 * Width, MinWidth or MaxWidth invalidate the parent's measure, except where the Width change comes
 * from SetWidth.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
	public class LayoutDefinition : AvaloniaObject, IColumn {
		internal Panel? Parent { get; set; }

		public static readonly StyledProperty<GridLength> WidthProperty =
			AvaloniaProperty.Register<LayoutDefinition, GridLength>(nameof(Width), default);

		public static readonly StyledProperty<double> MinWidthProperty =
			AvaloniaProperty.Register<LayoutDefinition, double>(nameof(MinWidth), DefaultColumnMinWidth);

		public static readonly StyledProperty<double> MaxWidthProperty =
			AvaloniaProperty.Register<LayoutDefinition, double>(nameof(MaxWidth), double.PositiveInfinity);
		
		static LayoutDefinition() {
			WidthProperty.Changed.AddClassHandler<LayoutDefinition>(
				(x, _) => x.OnWidthPropertyChanged());
			MinWidthProperty.Changed.AddClassHandler<LayoutDefinition>(
				(x, _) => x.InvalidateParent());
			MaxWidthProperty.Changed.AddClassHandler<LayoutDefinition>(
				(x, _) => x.InvalidateParent());
		}
		internal const double DefaultColumnMinWidth = 0;
		private bool settingWidthInternally;

		public GridLength Width {
			get => GetValue(WidthProperty);
			set => SetValue(WidthProperty, value);
		}

		public double ActualWidth { get; set; }
		public double MeasuredWidth { get; set; }

		public double MinWidth {
			get => GetValue(MinWidthProperty);
			set => SetValue(MinWidthProperty, value);
		}

		public double MaxWidth {
			get => GetValue(MaxWidthProperty);
			set => SetValue(MaxWidthProperty, value);
		}

		public int Index { get; set; }

		/// <summary>
		/// Applies MaxWidth first and then MinWidth, so MinWidth wins when the limits cross. For
		/// example, MinWidth 10, MaxWidth 5 and an input of 7 give min(7,5)=5, then max(10,5)=10.
		/// </summary>
		public double CoerceColumnWidth(double getWidth) {
			return Math.Max(MinWidth, Math.Min(getWidth, MaxWidth));
		}

		/// <summary>
		/// Keeps the current unit when unitType is null, so SetWidth(120) on a Star width gives
		/// 120*. The flag stays true only while Width is being set, and the finally block clears it
		/// even if that throws.
		/// </summary>
		public void SetWidth(double value, GridUnitType? unitType = null) {
			try {
				settingWidthInternally = true;
				Width = new GridLength(value, unitType ?? Width.GridUnitType);
			}
			finally {
				settingWidthInternally = false;
			}
		}

		/// <summary>
		/// An absolute width becomes the ActualWidth directly. Auto resets ActualWidth to 0
		/// (clamped to MinWidth) and stops there if that changed it. In every other case, including
		/// Star, the parent is invalidated unless the change came through SetWidth.
		/// </summary>
		private void OnWidthPropertyChanged() {
			if (Width.IsAbsolute) {
				SetActualWidth(Width.Value);
			}
			else if (Width.IsAuto && SetActualWidth(0)) { }
			else if (!settingWidthInternally) {
				InvalidateParent();
			}
		}

		internal bool SetActualWidth(double value) {
			return SetActualWidth(value, false);
		}

		/// <summary>
		/// Compares the unclamped value with the current ActualWidth. Only when they differ does it
		/// store the clamped value and return true. It skips invalidation inside SetWidth, or when
		/// the caller asks for that, as the panel's measure pass does.
		/// </summary>
		internal bool SetActualWidth(double value, bool suppressInvalidate) {
			if (!MathUtils.AreClose(value, ActualWidth)) {
				ActualWidth = CoerceColumnWidth(value);
				if (!settingWidthInternally && !suppressInvalidate) {
					Parent?.InvalidateMeasure();
				}

				return true;
			}

			return false;
		}
		private void InvalidateParent() {
			Parent?.InvalidateMeasure();
		}

		/// <summary>
		/// Resizing is always allowed and the column is never fixed to either side. Star widths
		/// passed to SetCalculatedStarWidth are ignored, and the visible index is the position in
		/// the owning collection.
		/// </summary>
		bool IColumn.ActualAllowResizing {
			get => true;
		}

		bool IColumn.IsResizeGripVisible {
			get;
			set;
		}

		int IColumn.ActualVisibleIndex {
			get => Index;
		}

		/// <summary>
		/// SplitPanelBase arranges children by the MeasuredWidth stored here.
		/// </summary>
		void IColumn.SetLayoutWidth(double value) {
			MeasuredWidth = value;
		}

		bool IColumn.IsFixedLeft {
			get => false;
		}

		bool IColumn.IsFixedRight {
			get => false;
		}

		double IColumn.DesiredWidth {
			get => ActualWidth;
		}

		void IColumn.SetCalculatedStarWidth(double width) { }
	}

	public class LayoutDefinitionCollection : AvaloniaList<LayoutDefinition> {
		public LayoutDefinitionCollection() {
			CollectionChanged += OnCollectionChanged;
		}
		public Panel? Parent { get; internal init; }

		public override string ToString() {
			return string.Join(",", this.Select(x => x.Width));
		}

		/// <summary>
		/// Renumbers every item after any change so that Index matches its list position. It then
		/// gives added definitions this collection's Parent and sets Parent to null on removed
		/// ones.
		/// </summary>
		private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
			int i = 0;
			foreach(var item in this) {
				item.Index = i++;
			}
			UpdateDefinitionParent(e.NewItems, false);
			UpdateDefinitionParent(e.OldItems, true);
		}

		private void UpdateDefinitionParent(IList? items, bool wasRemoved) {
			if(items == null) return;
			for(int i = 0, count = items.Count; i < count; i++) {
				LayoutDefinition currentItem = (LayoutDefinition)items[i]!;
				if(wasRemoved)
					currentItem.Parent = null;
				else
					currentItem.Parent = Parent;
			}
		}
	}
}
