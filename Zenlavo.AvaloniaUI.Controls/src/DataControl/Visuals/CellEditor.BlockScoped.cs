/*
 * In-place editor hosted by a CellControl that adapts the base editing flow to grid cells. It
 * takes editor properties, template, read-only state and value from the cell's column and cell
 * data. Commits, validation, display text and active-editor tracking go through the cell and its
 * data control. Auto-filter cells are special: they are never read-only, always post immediately,
 * skip value conversion and accept null input. Most members tolerate a missing CellControl, but
 * the post, conversion and validation paths require one.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class CellEditor : InplaceEditorBase {
        internal CellControl? CellControl { get; set; }
        protected override BaseEditorProperties? ActualEditorPropertiesCore => CellControl?.Column?.ActualEditorProperties;
        protected override bool ReadOnly => IsAutoFilterRowCell ? false : (CellControl?.Column?.IsReadOnly ?? false);
        protected bool IsAutoFilterRowCell => CellControl?.IsAutoFilterRowCell ?? false;
        protected override bool UpdateEditorOnDataContextChanged => false;
        internal override bool IsEditorFocused => CellControl?.IsCellFocused == true;

        /// <summary>
        /// Precedence runs from auto-filter cells, which always post, to the column's setting, then
        /// the data control's, then the base default. A null at any level defers to the next.
        /// </summary>
        protected override bool ImmediatePost {
            get {
                if(IsAutoFilterRowCell)
                    return true;
                if(CellControl?.Column?.AllowImmediateEditorValuePosting != null)
                    return CellControl.Column.AllowImmediateEditorValuePosting.Value;
                if(DataControl?.AllowImmediateEditorValuePosting != null)
                    return DataControl.AllowImmediateEditorValuePosting.Value;
                return base.ImmediatePost;
            }
        }
        protected override object? GetEditorValue() {
            return CellControl?.CellData.Value;
        }
        protected override object? GetCellTemplateData() {
            return DataContext;
        }

        protected override void OnEditorValueChangedCore(object? value) {
            CellControl?.OnEditorValueChanged(value);
            base.OnEditorValueChangedCore(value);
        }
        /// <summary>
        /// Detaches hosted content from its data context without removing it.
        /// </summary>
        protected internal virtual void DeInitialize() {
            if(Content is Control ctrl)
                ctrl.DataContext = null;
        }
        /// <summary>
        /// Clears content only for an inactive editor whose cell template is set but is not a
        /// DataTemplate.
        /// </summary>
        public void ClearContentIfNeeded() {
            if (CellTemplate != null && CellTemplate is not DataTemplate && !IsActive)
                DeInitialize();
        }
        /// <summary>
        /// Clears a local DataContext on the current Content, so that it inherits the editor's data
        /// context again.
        /// </summary>
        protected override void OnCellTemplateContentCreated(Control content) {
            if (content != null && content == Content)
                content.ClearValue(DataContextProperty);
        }

        /// <summary>
        /// The content's DataContext is cleared first. Editor properties are applied only when
        /// there is no cell template, and the data-type alignment is used only when the properties
        /// give none. The value and highlight are refreshed afterwards.
        /// </summary>
        internal void UpdateEditorProperties() {
            if(Content is Control content)
                content.ClearValue(DataContextProperty);
            if (CellTemplate == null && Editor != null) {
                ActualEditorProperties.SetEditorProperties(Editor);
                if (ActualEditorProperties.HorizontalContentAlignment == null)
                    UpdateEditorHorizontalContentAlignment();
            }
            UpdateEditorValue();
            UpdateEditorHighlightText();
        }
        /// <summary>
        /// With no editor, or with a bound editor value, the cell data already holds the value, so
        /// that value is posted.
        /// </summary>
        protected override object GetValueForPostCore() {
            if (Editor == null || IsEditorValueBound)
                return CellControl!.CellData.Value;
            return Editor.EditorValue;
        }
        /// <summary>
        /// Auto-filter values pass through unchanged, while other values are converted by the data
        /// control for the cell's column.
        /// </summary>
        protected override object ConvertValueForPost(object value) {
            if (CellControl.IsAutoFilterRowCell)
                return value;
            return DataControl.ConvertEditorValue(CellControl.Column, value);
        }
        protected override void CommitEditorValueCore(object value) {
            CellControl?.SetCellValue(value);
        }

        protected override IDataTemplate? CellTemplate => CellControl?.CellTemplate;

        protected DataControlBase? DataControl => CellControl?.DataControl;
        protected override void OnEditorShown() {
            if (DataControl != null)
                DataControl.ActiveEditor = Content as Control;
        }
        protected override void OnEditorHidden() {
            if (DataControl != null)
                DataControl.ActiveEditor = null;
        }
        /// <summary>
        /// Text is customized only when the data control has a custom handler and the cell has both
        /// a column and a row. The row's Index is passed to the handler.
        /// </summary>
        protected override string GetDisplayTextCore(object? value, string displayText) {
            if (DataControl == null || !DataControl.HasCustomColumnDisplayTextHandler || CellControl == null || CellControl.Column == null || CellControl.RowControl == null)
                return displayText;
            return DataControl.GetCustomCellDisplayText(CellControl.RowControl.Index, CellControl.Column, value, displayText);
        }
        protected override void SetValidationError(ValidationInfo errorInfo) {
            base.SetValidationError(errorInfo);
            CellControl?.SetCellDataValidationError(errorInfo);
        }
        protected override void UpdateInnerDataContext() {
            CellControl?.UpdateCellDataValue();
        }
        protected internal override void UpdateEditorHorizontalContentAlignment() {
            if (Editor == null || CellControl == null)
                return;
            Editor.HorizontalContentAlignment = ColumnBase.GetDefaultHorizontalContentAlignment(CellControl.Column?.ActualDataType);
        }
        protected internal override void UpdateEditorHighlightText() {
            if (DataControl == null) return;
            // Search text is highlighted only in inactive cells while the data control's highlight
            // option is on, and null clears it. Non-text editors get no highlight, and with no
            // editor the highlight is set on this control.
            string? text = DataControl.SearchPanelHighlightResults && !IsActive ? DataControl.SearchText : null;
            if (Editor != null) {
                if (Editor is TextEditor te)
                    te.HighlightedText = text;
            } else {
                Common.TextBlockHelper.SetHighlightedText(this, text);
            }
        }
        protected internal override void UpdateEditorButtonsVisibility() {
            if (Editor == null || CellControl == null)
                return;
            // Buttons show while the editor is active in place, or at any time when the cell asks
            // for them in inactive mode.
            bool isVisible = Editor.EditorMode == EditorMode.InplaceActive || CellControl.ShowEditorButtonsInInactiveMode;
            AvaloniaPropertyHelper.SetStyleValue(Editor, BaseEditor.ShowEditorButtonsProperty, isVisible);
        }
        protected override void UpdateEditorPropertiesOnUpdateContent() {
            base.UpdateEditorPropertiesOnUpdateContent();
            // Auto-filter editors accept null input, check editors gain a third state, and combo
            // boxes show a predefined select item, so a filter value can be left empty.
            if (IsAutoFilterRowCell && Editor != null) {
                Editor.AllowNullInput = true;
                if (Editor is CheckEditor checkEditor)
                    checkEditor.IsThreeState = true;
                if (Editor is ComboBoxEditor comboBoxEditor)
                    comboBoxEditor.ShowPredefinedSelectItem = true;
            }
        }
        protected override ValidationInfo? GetDataError() {
            return DataControl?.GetDataError(CellControl.RowControl, CellControl.Column, CellControl.CellData.Value);
        }
        protected override ValidationInfo? ValidateEditorCore(object value) {
            return DataControl?.ValidateEditor(CellControl.Column, CellControl.RowControl, value);
        }
        /// <summary>
        /// The base error is handed to the data control, which decides what is returned. With no
        /// data control the result is null.
        /// </summary>
        protected override object? GetExceptionValidationError(object value, Exception e) {
            var validationError = base.GetExceptionValidationError(value, e);
            return DataControl?.RaiseInvalidRowValueException(value, e, validationError);
        }
        /// <summary>
        /// Marks the value as changed from outside the editor and posts it at once when immediate
        /// posting applies.
        /// </summary>
        internal void SetIsValueChanged() {
            isValueChanged = true;
            if (ImmediatePost)
                PostEditor();
        }
    }
}
