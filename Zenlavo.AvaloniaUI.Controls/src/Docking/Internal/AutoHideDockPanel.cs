/*
 * Lays out children as a normal DockPanel only in Inline mode. In any other mode it places every
 * child over the full area and requests the largest child width and height. Mode shares the
 * DockManager auto-hide mode property, and a change triggers a new measure.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class AutoHideDockPanel : DockPanel {
		public static readonly StyledProperty<AutoHideMode> ModeProperty;
		static AutoHideDockPanel() {
			ModeProperty = DockManager.AutoHideModeProperty.AddOwner<AutoHideDockPanel>();
			AffectsMeasure<AutoHideDockPanel>(ModeProperty);
		}
		public AutoHideMode Mode {
			get => GetValue<AutoHideMode>(ModeProperty);
			set => SetValue(ModeProperty, value);
		}
		protected override Size MeasureOverride(Size constraint) {
			if (this.Mode == AutoHideMode.Inline)
				return base.MeasureOverride(constraint);
			double desiredHeight = 0, desiredWidth = 0;
			foreach (var child in Children) {
				child.Measure(constraint);
				// Width and height are maximised separately. For example, children of 100x20 and
				// 40x60 give a desired size of 100x60.
				desiredHeight = Math.Max(desiredHeight, child.DesiredSize.Height);
				desiredWidth = Math.Max(desiredWidth, child.DesiredSize.Width);
			}
			return new Size(desiredWidth, desiredHeight);
		}
		protected override Size ArrangeOverride(Size arrangeSize) {
			if (this.Mode == AutoHideMode.Inline)
				return base.ArrangeOverride(arrangeSize);
			foreach (var child in Children) {
				child.Arrange(new Rect(arrangeSize));
			}
			return arrangeSize;
		}
	}
}
