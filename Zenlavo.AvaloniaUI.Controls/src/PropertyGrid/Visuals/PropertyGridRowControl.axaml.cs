/*
 * Visual for an ordinary property row. Its DataContext is a PropertyGridRowData, and Row reaches
 * the underlying PropertyGridRow through it. The control finds its cell editor and row panel in
 * the template and wires both to the row's grid. It follows the row's property changes and data
 * updates through weak subscriptions. Editor show, hide, post and navigation requests are
 * forwarded to the cell editor. OnApplyTemplate reads Row.PropertyGrid, so the DataContext must
 * already be set when the template is applied.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class PropertyGridRowControl : PropertyGridExpandableRowControlBase
    {
        /// <summary>
        /// UpdateAppearance turns this pseudo-class on or off from Row.ActualReadOnly, so styles
        /// can target read-only rows.
        /// </summary>
        internal const string ReadOnlyPseudoClass = ":readOnly";
        const string CellEditorName = "PART_CellEditor";
        const string RowPanelName = "PART_RowPanel";
        PropertyGridCellEditor cellEditor;
        PropertyGridRowPanel rowPanel;

        PropertyGridRowData RowData => (PropertyGridRowData)DataContext;
        public PropertyGridRow Row => (PropertyGridRow)RowData?.PropertyGridRow;
        protected internal override Zenlavo.AvaloniaUI.Editors.InplaceEditing.InplaceEditorBase CellEditor => cellEditor;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // The editor takes its owner from the grid, the same EditorOwner that the base class
            // sends text input to.
            cellEditor = e.NameScope.Find<PropertyGridCellEditor>(CellEditorName);
            if (cellEditor != null)
                cellEditor.Owner = Row.PropertyGrid.EditorOwner;
            // A re-applied template replaces the panel, so the old panel is detached from the grid
            // before the new one is looked up.
            if (rowPanel != null)
                rowPanel.PropertyGrid = null;
            rowPanel = e.NameScope.Find<PropertyGridRowPanel>(RowPanelName);
            if (rowPanel != null)
                rowPanel.PropertyGrid = Row.PropertyGrid;
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // A recycled control is handed new data. It stops listening to the old row first so it
            // no longer reacts to a row it has stopped showing.
            if (change.Property == StyledElement.DataContextProperty)
            {
                var oldData = change.OldValue as PropertyGridRowData;
                if (oldData != null)
                {
                    // The row subscriptions are weak, so they do not keep the control alive.
                    // Removing them uses the same handlers that were added below.
                    Avalonia.Utilities.WeakEventHandlerManager.Unsubscribe<AvaloniaPropertyChangedEventArgs, PropertyGridRowControl>(oldData.PropertyGridRow, nameof(PropertyGridRow.PropertyChanged), Row_PropertyChanged);
                    Avalonia.Utilities.WeakEventHandlerManager.Unsubscribe<EventArgs, PropertyGridRowControl>(oldData.PropertyGridRow, nameof(PropertyGridRow.DataUpdated), Row_DataUpdated);
                }
                var newData = change.NewValue as PropertyGridRowData;
                if (newData != null)
                {
                    Avalonia.Utilities.WeakEventHandlerManager.Subscribe<Avalonia.AvaloniaObject, Avalonia.AvaloniaPropertyChangedEventArgs, PropertyGridRowControl>(newData.PropertyGridRow, nameof(PropertyGridRow.PropertyChanged), this.Row_PropertyChanged);
                    Avalonia.Utilities.WeakEventHandlerManager.Subscribe<PropertyGridRow, EventArgs, PropertyGridRowControl>((PropertyGridRow)newData.PropertyGridRow, nameof(PropertyGridRow.DataUpdated), this.Row_DataUpdated);
                }
            }
        }
        void Row_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            // A change in editor properties or in the cell template rebuilds the editor by calling
            // UpdateEditor(true).
            if (e.Property == PropertyGridRow.ActualEditorPropertiesProperty || e.Property == PropertyGridRow.CellTemplateProperty)
                cellEditor?.UpdateEditor(true);
            // A change in read-only state refreshes both the pseudo-class and the editor's own
            // read-only settings.
            if (e.Property == PropertyGridRow.ReadOnlyProperty)
            {
                UpdateAppearance();
                cellEditor?.UpdateReadOnlyProperties();
            }
        }
        protected internal override void UpdateAppearance()
        {
            base.UpdateAppearance();
            if (Row != null)
                PseudoClasses.Set(ReadOnlyPseudoClass, Row.ActualReadOnly);
        }
        /// <summary>
        /// The editor content is refreshed first, and then the current value is pushed into it.
        /// </summary>
        void Row_DataUpdated(object sender, EventArgs e)
        {
            cellEditor?.UpdateContent(false);
            cellEditor?.UpdateEditorValue();
        }
        protected internal override void ShowEditor(bool focus)
        {
            cellEditor?.ShowEditor(focus);
        }
        /// <summary>
        /// The editor is deactivated first. If keyboard focus was inside it, focus moves to the row
        /// itself, which the base class makes focusable, before the editor is hidden. Only after
        /// that is the grid's ActiveEditor cleared and the hidden-editor notification raised with
        /// the editor content.
        /// </summary>
        protected internal override void HideEditor()
        {
            cellEditor?.DeactivateEditor();
            if (IsKeyboardFocusWithin)
                Focus();
            cellEditor?.HideEditor();
            RowData.PropertyGridControl.ActiveEditor = null;
            RowData.PropertyGridControl.RaiseHiddenEditor(cellEditor?.Content as Control);
        }
        /// <summary>
        /// Needs an applied template, because there is no null check on cellEditor here. The result
        /// is whatever the cell editor's post returns.
        /// </summary>
        protected internal override bool PostEditor()
        {
            return cellEditor.PostEditor();
        }
        /// <summary>
        /// True means the cell editor's inner template consumed the key.
        /// </summary>
        protected internal override bool ProcessNavigation(KeyEventArgs e)
        {
            return cellEditor.ProcessInnerTemplateNavigation(e);
        }
        internal void UpdateEditor()
        {
            // With no bound row there is nothing to build an editor for, so the call is skipped.
            if (Row == null) return;
            cellEditor?.UpdateEditor(true);
        }
        internal void UpdateEditorError()
        {
            cellEditor?.UpdateDataError();
        }
        internal void UpdateEditorButtonVisibility()
        {
            cellEditor?.UpdateEditorButtonsVisibility();
        }
    }
}
