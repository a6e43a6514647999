/*
 * Splits its area into equal star cells, one per child, in a single line. Docking left or right
 * gives one column with a row per child; any other Dock gives one row with a column per child.
 * Changes to Dock or to the children only set isDirty, and the next measure rebuilds the
 * definitions and cell indexes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class AutoHideGrid : Grid {
		bool isDirty;
		public static readonly StyledProperty<Dock> DockProperty;
		static AutoHideGrid() {
			DockProperty = AutoHideGroup.DockProperty.AddOwner<AutoHideGrid>();
			AffectsMeasure<AutoHideGrid>(DockProperty);
			AvaloniaObjectExtensions.AddClassHandler(DockProperty.Changed, (AutoHideGrid o, AvaloniaPropertyChangedEventArgs e) => {
				o.isDirty = true;
			});
		}
		public Dock Dock {
			get => GetValue<Dock>(DockProperty);
			set => SetValue(DockProperty, value);
		}
		protected override void ChildrenChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			base.ChildrenChanged(sender, e);
			this.isDirty = true;
		}
		protected override Size MeasureOverride(Size constraint) {
			if (isDirty) {
				bool isVertical = Dock == Dock.Left || Dock == Dock.Right;
				// For example, three children give the template "* * *".
				string template = string.Join(" ", Enumerable.Repeat("*", this.Children.Count));
				RowDefinitions = new RowDefinitions(isVertical ? template : "*");
				ColumnDefinitions = new ColumnDefinitions(isVertical ? "*" : template);
				for (int i = 0; i < Children.Count; i++) {
					var child = Children[i];
					Grid.SetColumn(child, isVertical ? 0 : i);
					Grid.SetRow(child, isVertical ? i : 0);
				}
				// The flag is cleared only after every child has a cell, so later measures reuse
				// the grid until Dock or the children change again.
				isDirty = false;
			}
			return base.MeasureOverride(constraint);
		}
	}
}
