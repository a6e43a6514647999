/*
 * Row control for one property row that connects its templated cell editor and row panel to the
 * owning property grid and keeps them in step with the row object. OnApplyTemplate finds the named
 * parts. OnDataContextChanged subscribes weakly to the row's property changes and its DataUpdated
 * event, which drive editor refreshes, read-only appearance and value updates. The show, hide,
 * post and navigation overrides forward to the cell editor, and HideEditor also clears the grid's
 * active editor.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Utilities;
using System;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridRowControl : PropertyGridExpandableRowControlBase {
        internal const string ReadOnlyPseudoClass = ":readOnly";
        const string CellEditorName = "PART_CellEditor";
        const string RowPanelName = "PART_RowPanel";

        PropertyGridCellEditor cellEditor;
        PropertyGridRowPanel rowPanel;

        PropertyGridRowData RowData => (PropertyGridRowData)DataContext;
        public PropertyGridRow Row => (PropertyGridRow)RowData.PropertyGridRow;

        protected internal override InplaceEditorBase CellEditor => cellEditor;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            cellEditor = e.NameScope.Find<PropertyGridCellEditor>(CellEditorName);
            if (cellEditor != null) {
                // The editor's owner comes from the grid through Row, so DataContext must already
                // hold a PropertyGridRowData when the template is applied.
                cellEditor.Owner = Row.PropertyGrid.EditorOwner;
            }
            // Detaches the previous panel from the grid before a re-applied template replaces it.
            if (rowPanel != null)
                rowPanel.PropertyGrid = null;
            rowPanel = e.NameScope.Find<PropertyGridRowPanel>(RowPanelName);
            if(rowPanel != null)
                rowPanel.PropertyGrid = Row.PropertyGrid;
        }
        protected override void OnDataContextChanged(EventArgs e) {
            base.OnDataContextChanged(e);
            // The subscriptions are weak, so the row object does not keep this control alive.
            // Property changes refresh the editor or the read-only state, and DataUpdated
            // refreshes the shown value.
            WeakEventHandlerManager.Subscribe<AvaloniaObject, AvaloniaPropertyChangedEventArgs, PropertyGridRowControl>(Row, nameof(AvaloniaObject.PropertyChanged), Row_PropertyChanged);
            WeakEventHandlerManager.Subscribe<PropertyGridRow, EventArgs, PropertyGridRowControl>(Row, nameof(PropertyGridRow.DataUpdated), Row_DataUpdated);
        }

        private void Row_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == PropertyGridRow.ActualEditorPropertiesProperty || e.Property == PropertyGridRow.CellTemplateProperty)
                cellEditor?.UpdateEditor();
            if (e.Property == PropertyGridRow.ReadOnlyProperty) {
                UpdateAppearance();
                cellEditor?.UpdateReadOnlyProperties();
            }
        }

        protected internal override void UpdateAppearance() {
            base.UpdateAppearance();
            // Sets the :readOnly pseudo-class from Row.ActualReadOnly so styles can react to it.
            PseudoClasses.Set(ReadOnlyPseudoClass, Row.ActualReadOnly);
        }
        private void Row_DataUpdated(object sender, EventArgs e) {
            cellEditor?.UpdateEditorValue();
        }

        protected internal override void ShowEditor(bool focus) {
            cellEditor?.ShowEditor(focus);  
        }
        protected internal override void HideEditor() {
            // Deactivation comes first. If focus was inside the editor, focus moves to the row
            // itself before the editor is hidden, so keyboard focus stays on this row rather than
            // on a hidden element.
            cellEditor?.DeactivateEditor();
            if (IsKeyboardFocusWithin)
                Focus();
            cellEditor?.HideEditor();
            RowData.PropertyGridControl.ActiveEditor = null;
        }
        protected internal override bool PostEditor() {
            return cellEditor.PostEditor();
        }

        protected internal override bool ProcessNavigation(KeyEventArgs e) {
            return cellEditor.ProcessInnerTemplateNavigation(e);
        }
        internal void UpdateEditor() {
            cellEditor?.UpdateEditor();
        }
        internal void UpdateEditorError() {
            cellEditor?.UpdateDataError();
        }
        internal void UpdateEditorButtonVisibility() {
            cellEditor?.UpdateEditorButtonsVisibility();
        }
    }
}
