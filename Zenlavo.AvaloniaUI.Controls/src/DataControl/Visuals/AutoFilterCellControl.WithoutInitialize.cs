/*
 * Auto-filter row cell that can show a condition combo box to the left of its cell editor. Once
 * the template supplies the layout grid, UpdateAdditionalElements adds or removes the condition
 * editor whenever the column's setting and the current layout disagree. Showing it splits the grid
 * into an auto-width column for the condition and a star column for the editor.
 * isAutoFilterConditionEditorVisible records which layout is in place, so repeated calls with
 * unchanged settings do nothing. The condition editor's Column follows the cell's column and is
 * cleared on deinitialization.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class AutoFilterCellControl : CellControl {
        const string LayoutPanelElementName = "PART_LayoutPanel";

        protected AutoFilterConditionComboBoxEditor AutoFilterConditionEditor { get; private set; }

        protected internal Grid LayoutPanel { get; private set; }
        bool isAutoFilterConditionEditorVisible;
        IDisposable? backgroundBindingDisposable;

        public AutoFilterCellControl(AutoFilterRowControl rowControl) : base(rowControl) {
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            LayoutPanel = e.NameScope.Find<Grid>(LayoutPanelElementName);
            UpdateAdditionalElements();
        }

        /// <summary>
        /// False while the cell has no column.
        /// </summary>
        protected bool ShowAutoFilterCondition => Column != null && ShouldShowAutoFilterCriteriaForColumn(Column);

        /// <summary>
        /// A missing data control or a check-editor column never shows a condition. Otherwise the
        /// column's own setting wins, and a null setting falls back to the data control's default.
        /// </summary>
        protected virtual bool ShouldShowAutoFilterCriteriaForColumn(ColumnBase column) {
            if(DataControl == null || column.ActualEditorProperties is CheckEditorProperties)
                return false;
            return column.ShowConditionInAutoFilterRow ?? DataControl.ShowConditionInAutoFilterRowCore;
        }

        protected internal override void DeInitialize() {
            base.DeInitialize();
            DeInitializeAutoFilterConditionEditor();
        }
        /// <summary>
        /// Keeps an existing condition editor pointed at the column after the base updates the
        /// container.
        /// </summary>
        protected internal override void UpdateCompatibleContainer(ColumnBase column) {
            base.UpdateCompatibleContainer(column);
            UpdateAutoFilterConditionEditorProperties();
        }
        protected void UpdateAutoFilterConditionEditorProperties() {
            if(AutoFilterConditionEditor == null)
                return;
            AutoFilterConditionEditor.Column = Column;
        }
        protected void DeInitializeAutoFilterConditionEditor() {
            if(AutoFilterConditionEditor == null)
                return;
            AutoFilterConditionEditor.Column = null;
        }
        protected internal override void UpdateAdditionalElements() {
            // Needs both a column and the template's layout grid. OnApplyTemplate calls this again
            // for the case where the column was set before the template.
            if(Column == null || LayoutPanel == null) return;
            if(ShowAutoFilterCondition && !isAutoFilterConditionEditorVisible) {
                if(AutoFilterConditionEditor == null)
                    AutoFilterConditionEditor = CreateAutoFilterConditionEditor();
                UpdateAutoFilterConditionEditorProperties();
                // The condition editor's background is bound to the cell editor's. The
                // subscription is kept so it can be disposed when the condition editor is removed.
                if(CellEditor != null)
                    backgroundBindingDisposable = AutoFilterConditionEditor.Bind(BackgroundProperty, new Binding(BackgroundProperty.Name) { Source = CellEditor });
                LayoutPanel.ColumnDefinitions.AddRange(new ColumnDefinitions {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                });
                // Inserted as the first child and left in grid column 0, while the cell editor
                // moves to column 1.
                LayoutPanel.Children.Insert(0, AutoFilterConditionEditor);
                if(CellEditor != null)
                    Grid.SetColumn(CellEditor, 1);
                isAutoFilterConditionEditorVisible = true;
            } else if(!ShowAutoFilterCondition && isAutoFilterConditionEditorVisible) {
                if(AutoFilterConditionEditor != null)
                    LayoutPanel.Children.Remove(AutoFilterConditionEditor);
                // Clearing the column definitions and moving the cell editor back to column 0
                // restores the single-column layout. The condition editor is dropped, and a new
                // one is created the next time it is shown.
                LayoutPanel.ColumnDefinitions.Clear();
                backgroundBindingDisposable?.Dispose();
                DeInitializeAutoFilterConditionEditor();
                AutoFilterConditionEditor = null;
                if(CellEditor != null)
                    Grid.SetColumn(CellEditor, 0);
                isAutoFilterConditionEditorVisible = false;
            }
        }
        /// <summary>
        /// Override point for supplying a different condition editor.
        /// </summary>
        protected virtual AutoFilterConditionComboBoxEditor CreateAutoFilterConditionEditor() {
            return new AutoFilterConditionComboBoxEditor();
        }
    }
}
