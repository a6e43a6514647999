/*
 * Adds tree indents to cells in the hierarchy column. When the cell's column becomes the hierarchy
 * column, the template's layout grid gains an Auto column for an indent control and a Star column
 * for the editor. When it stops being one, the indent control and all grid columns are removed. A
 * flag records the active layout so each transition is applied once, and the indent control is
 * created once, reused, and detached from its row on DeInitialize.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
	public class TreeListCellControl : Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.CellControl {
		const string LayoutPanelElementName = "PART_LayoutPanel";

		bool isIndentsControlVisible;

		protected internal TreeListIndentControl IndentsControl { get; private set; }

		protected TreeListControlBase DataControl { get => base.DataControl as TreeListControlBase; }
		protected internal new TreeListRowControl RowControl { get => base.RowControl as TreeListRowControl; }
		protected internal Grid LayoutPanel { get; private set; }

		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			// Until the template supplies PART_LayoutPanel, UpdateAdditionalElements does nothing.
			LayoutPanel = e.NameScope.Find<Grid>(LayoutPanelElementName);
		}
		protected override void UpdateAdditionalElements() {
			if(Column == null || LayoutPanel == null) return;
			if(IsHierarchyColumn(Column) && !isIndentsControlVisible) {
				LayoutPanel.ColumnDefinitions.AddRange(
					new ColumnDefinition[2] {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star)
					});

				if(IndentsControl == null) IndentsControl = this.CreateIndentsControl();
				IndentsControl.RowControl = RowControl;
				// The indent control stays in the default column 0, the Auto one, while the editor
				// moves to the Star column 1.
				LayoutPanel.Children.Insert(0, IndentsControl);
				if(CellEditor != null) Grid.SetColumn(CellEditor, 1);
				isIndentsControlVisible = true;
			}
			else if(!IsHierarchyColumn(Column) && isIndentsControlVisible) {
				if(IndentsControl != null) LayoutPanel.Children.Remove(IndentsControl);
				// Clearing every definition, not just the two added, returns the grid to one
				// implicit column, so the editor goes back to column 0.
				LayoutPanel.ColumnDefinitions.Clear();
				if(CellEditor != null) Grid.SetColumn(CellEditor, 0);
				isIndentsControlVisible = false;
			}
		}
		protected internal override void DeInitialize() {
			base.DeInitialize();
			if(IndentsControl != null) IndentsControl.RowControl = null;
		}

		protected virtual TreeListIndentControl CreateIndentsControl() => new TreeListIndentControl();
		/// <summary>
		/// A missing or non-tree data control counts as not hierarchical.
		/// </summary>
		bool IsHierarchyColumn(Zenlavo.AvaloniaUI.Controls.DataControl.ColumnBase column) => DataControl?.IsHierarchyColumn(column) == true;
	}
	/// <summary>
	/// The cell assigns the row it indents for and clears it on DeInitialize.
	/// </summary>
	public class TreeListIndentControl : TemplatedControl {
		public static readonly StyledProperty<TreeListRowControl> RowControlProperty =
					AvaloniaProperty.Register<TreeListIndentControl, TreeListRowControl>(nameof(RowControl));

		public TreeListRowControl RowControl {
			get => GetValue(RowControlProperty);
			set => SetValue(RowControlProperty, value);
		}
	}
}
