/*
 * Adds an indent area to the tree list cell that shows the hierarchy column, and removes it when
 * the cell's column is no longer that column. OnApplyTemplate finds the layout grid, then calls
 * UpdateAdditionalElements. That method splits the grid into an auto-width column for the indent
 * control and a star column for the cell editor. The isIndentsControlVisible flag keeps these add
 * and remove steps from running twice in a row. The tree view cell only narrows the row type its
 * constructor accepts.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals
{
    public class TreeListCellControl : CellControl
    {
        private const string LayoutPanelElementName = "PART_LayoutPanel";
        /// <summary>
        /// True while the two column definitions and the indent control are in LayoutPanel; guards
        /// against adding a second pair or inserting the control twice.
        /// </summary>
        private bool isIndentsControlVisible;
        protected internal TreeListIndentControl IndentsControl { get; private set; }
        /// <summary>
        /// Null when the owning control is not a TreeListControlBase.
        /// </summary>
        protected new TreeListControlBase DataControl => base.DataControl as TreeListControlBase;
        protected internal new TreeListRowControl RowControl => base.RowControl as TreeListRowControl;
        protected internal Grid LayoutPanel { get; private set; }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Null if the template has no grid with this name, in which case
            // UpdateAdditionalElements does nothing.
            LayoutPanel = e.NameScope.Find<Grid>(LayoutPanelElementName);
            UpdateAdditionalElements();
        }
        public TreeListCellControl(TreeListRowControl rowControl) : base(rowControl)
        {
        }
        protected internal override void UpdateAdditionalElements()
        {
            // Runs before the template or column exists, so it returns until both are set.
            if (Column == null || LayoutPanel == null)
            {
                return;
            }
            if (this.IsHierarchyColumn(Column) && !isIndentsControlVisible)
            {
                LayoutPanel.ColumnDefinitions.AddRange(new[]
                {
                    new ColumnDefinition() { Width = GridLength.Auto },
                    new ColumnDefinition() { Width = GridLength.Star },
                });
                // Created once through the overridable factory and reused each time the indent
                // column is shown again.
                if (IndentsControl == null)
                {
                    IndentsControl = CreateIndentsControl();
                }
                IndentsControl.RowControl = RowControl;
                // The control has no Grid.Column set, so it sits in column 0, the auto-width
                // column.
                LayoutPanel.Children.Insert(0, IndentsControl);
                if (CellEditor != null)
                {
                    Grid.SetColumn(CellEditor, 1);
                }
                isIndentsControlVisible = true;
                return;
            }
            if (!this.IsHierarchyColumn(Column) && isIndentsControlVisible)
            {
                if (IndentsControl != null)
                {
                    LayoutPanel.Children.Remove(IndentsControl);
                }
                // Clears every column definition, not only the two added, which returns the grid
                // to a single column.
                LayoutPanel.ColumnDefinitions.Clear();
                if (CellEditor != null)
                {
                    Grid.SetColumn(CellEditor, 0);
                }
                isIndentsControlVisible = false;
            }
        }
        protected virtual TreeListIndentControl CreateIndentsControl()
        {
            return new TreeListIndentControl();
        }
        private bool IsHierarchyColumn(ColumnBase column)
        {
            // A cell with no tree list owner is never treated as the hierarchy column.
            return DataControl?.IsHierarchyColumn(column) ?? false;
        }
    }
    public class TreeViewCellControl : TreeListCellControl
    {
        public TreeViewCellControl(TreeViewRowControl rowControl) : base(rowControl)
        {
        }
    }
}
