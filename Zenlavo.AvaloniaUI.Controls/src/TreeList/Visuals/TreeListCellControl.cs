/*
 * A tree-list cell that shows an indent control beside its editor only while its column is the
 * hierarchy column. The owning tree list control decides which column that is. OnApplyTemplate
 * finds the layout grid and then runs UpdateAdditionalElements, which does nothing until both the
 * grid and a column exist. When the cell enters the hierarchy column, the grid gains an Auto
 * column for the indent and a Star column for the editor. When it leaves, those are undone and the
 * editor returns to column 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals {
    using Zenlavo.AvaloniaUI.Controls.DataControl;
    using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
    using Zenlavo.AvaloniaUI.Controls.TreeList;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Documents;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using System.Collections.Generic;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    public class TreeListCellControl : CellControl {
        const string LayoutPanelElementName = "PART_LayoutPanel";
        /// <summary>
        /// Records whether the two-column layout and indent control are in the grid, so repeated
        /// updates don't add columns or children twice.
        /// </summary>
        private bool isIndentsControlVisible;

        protected internal TreeListIndentControl IndentsControl { get; private set; }
        protected TreeListControlBase DataControl => base.DataControl as TreeListControlBase;
        protected internal new TreeListRowControl RowControl => base.RowControl as TreeListRowControl;
        protected internal Grid LayoutPanel { get; private set; }

        protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Null if the template has no part of this name, in which case
            // UpdateAdditionalElements never changes the layout.
            LayoutPanel = e.NameScope.Find<Grid>(LayoutPanelElementName);
            UpdateAdditionalElements();
        }

        public TreeListCellControl(TreeListRowControl rowControl) : base(rowControl) {
        }

        protected internal override void UpdateAdditionalElements() {
            if(Column == null || LayoutPanel == null)
                return;
            if(IsHierarchyColumn(Column) && !isIndentsControlVisible) {
                // The Auto column sizes to the indent control and the Star column gives all
                // remaining width to the editor.
                LayoutPanel.ColumnDefinitions.AddRange(new ColumnDefinition[] { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) });
                // Created once and kept, so later switches back to the hierarchy column reuse the
                // same instance.
                if(IndentsControl == null)
                    IndentsControl = CreateIndentsControl();
                IndentsControl.RowControl = RowControl;
                // Inserted with no Grid.Column set, so it sits in column 0, ahead of the editor.
                LayoutPanel.Children.Insert(0, IndentsControl);
                if(CellEditor != null)
                    Grid.SetColumn(CellEditor, 1);
                isIndentsControlVisible = true;
            } else if(!IsHierarchyColumn(Column) && isIndentsControlVisible) {
                if(IndentsControl != null)
                    LayoutPanel.Children.Remove(IndentsControl);
                // Removes every column definition, leaving the grid with one implicit column.
                LayoutPanel.ColumnDefinitions.Clear();
                if(CellEditor != null)
                    Grid.SetColumn(CellEditor, 0); 
                isIndentsControlVisible = false;
            }
        }
        protected virtual TreeListIndentControl CreateIndentsControl() {
            return new TreeListIndentControl();
        }
        bool IsHierarchyColumn(ColumnBase column) {
            // False when the data control is not a TreeListControlBase, because the cast yields
            // null.
            return DataControl?.IsHierarchyColumn(column) ?? false;
        }
    }
}
