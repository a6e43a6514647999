/*
 * Hosts the in-place editor, or the cell template content, for one property grid row, whose data
 * arrives as PropertyGridRowData through its DataContext. Values, display text, validation and
 * read-only state are all taken from that row and its grid. When no editor posts its value
 * directly, the template content gets a data context proxy of its own: an ObjectDataContextProxy
 * for complex values, otherwise a PropertyDataContextProxy for a single property. Posting and
 * hiding then go through that proxy instead of the base editor logic. The grid's ActiveEditor is
 * set while an editor is shown and cleared when it hides.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals {
    public class PropertyGridCellEditor : InplaceEditorBase {
        internal PropertyGridRowData? RowData => (PropertyGridRowData?)DataContext;
        PropertyGridRow? Row => (PropertyGridRow?)RowData?.PropertyGridRow;
        protected override BaseEditorProperties? ActualEditorPropertiesCore => Row?.ActualEditorProperties;
        protected override bool ReadOnly => Row?.ActualReadOnly ?? false;
        protected override bool UpdateEditorOnDataContextChanged => true;
        internal override bool IsEditorFocused => RowData!.IsFocused;
        /// <summary>
        /// A row-level immediate posting setting, when present, overrides the base default.
        /// </summary>
        protected override bool ImmediatePost {
            get {
                if (Row!.ActualImmediateEditorPosting.HasValue)
                    return Row!.ActualImmediateEditorPosting!.Value;
                return base.ImmediatePost;
            }
        }
        protected override bool AllowReadOnlyAppearance => true;
        /// <summary>
        /// Non-null only after UpdateInnerDataContext has assigned a proxy to the content.
        /// </summary>
        DataContextProxyBase? DataContextProxy => (Content as StyledElement)?.DataContext as DataContextProxyBase;
        protected override object? GetEditorValue() {
            return Row?.GetEditorValue();
        }
        /// <summary>
        /// An editor that formats its own display text keeps it; otherwise the row formats the
        /// text.
        /// </summary>
        protected override string? GetDisplayTextCore(object? value, string? displayText) {
            if (Row == null || (Editor != null && Editor.HasDisplayTextFormatting))
                return displayText;
            return Row.GetDisplayText(value, displayText);
        }
        protected override object? GetCellTemplateData() {
            // Falls back to the property's type when the grid gives no template data.
            return Row!.PropertyGrid.GetCellTemplateData(Row) ?? Row.PropertyDescriptor?.PropertyType;
        }

        protected override void OnEditorValueChangedCore(object? value) {
            Row!.PropertyGrid.ScrollItemIntoView(Row);
            Row!.PropertyGrid.RaiseCellValueChanging(value, Row);
            base.OnEditorValueChangedCore(value);
        }
        protected override object? GetValueForPostCore() {
            return Editor!.EditorValue;
        }
        protected override object? ConvertValueForPost(object? value) {
            return Row!.ConvertEditorValue(value);
        }
        protected override void CommitEditorValueCore(object? value) {
            Row!.SetValue(value);
        }
        protected internal override void UpdateReadOnlyProperties() {
            base.UpdateReadOnlyProperties();
            // When the editor value is not bound, a row whose text is not editable turns text
            // input off on the editor.
            if (Row != null && !IsEditorValueBound && !Row.IsTextEditable)
                Editor?.SetIsTextEditable(false);
        }
        protected override IDataTemplate? CellTemplate {
            get {
                if (Row == null) return null;
                if (Row.RowTemplate != null) return Row.RowTemplate;
                // A row template wins over the row's cell template, which wins over the grid's
                // cell template.
                return Row.CellTemplate ?? Row.PropertyGrid?.CellTemplate;
            }
        }

        protected override bool SkipCellTemplateMatching => Row!.RowTemplate != null;
        protected override void OnEditorShown() {
            Row!.PropertyGrid.ActiveEditor = Content as Control;
        }
        protected override void OnEditorHidden() {
            Row!.PropertyGrid.ActiveEditor = null;
            // With template content in place of an editor, hiding discards the proxy's unposted
            // edits.
            if (Editor == null)
                DataContextProxy?.ResetValues();
        }
        protected internal override bool PostEditor() {
            // An editor whose value is not bound posts through the base logic; bound editors and
            // template content post through the proxy.
            if (Editor != null && !IsEditorValueBound)
                return base.PostEditor();
            return DataContextProxy!.PostValues();
        }
        protected override void OnCellTemplateContentCreated(Control? content) {
            if (Editor != null && !IsEditorValueBound)
                return;
            // Content used with a proxy starts with no data context, so that
            // UpdateInnerDataContext later creates a fresh proxy for it.
            if (content != null)
                content.DataContext = null;
        }

        protected override void UpdateInnerDataContext() {
            if (!(Content is StyledElement el)) return;
            if (Row == null) {
                el.DataContext = null;
                return;
            }
            // An existing proxy is reused and reloaded rather than replaced.
            if (DataContextProxy != null)
                DataContextProxy.ResetValues();
            else
                el.DataContext = GetInnerDataContext();
        }
        object GetInnerDataContext() {
            // A row without a field name edits its parent's object as a whole; otherwise it edits
            // the row's own value.
            object? dataObject = string.IsNullOrEmpty(Row!.FieldName) ? Row.ParentRow!.DataObject : Row.RowValue;
            IPropertyGridEditableNode parentNode = (IPropertyGridEditableNode)Row.ParentRow!;
            if (ShouldUseComplexDataContext(Row) && Row.PropertyGrid!.GetAllowComplexDataContext(Row.RowValue))
                return new ObjectDataContextProxy(dataObject!, Row.PropertyGrid, parentNode, Row.FieldName, Row);
            // The property proxy is given the parent row's object and the field name, because it
            // reads and writes that property on the parent.
            return new PropertyDataContextProxy(Row.ParentRow.DataObject, Row.PropertyGrid!, parentNode, Row.FieldName!, Row);
        }

        /// <summary>
        /// Walks up to the nearest row with a property descriptor. A null value or an
        /// EditorAttribute means no; class types qualify unless they are strings or enumerables;
        /// value types qualify when their converter exposes properties. Example: a List&lt;int&gt;
        /// property gives false. A top-level row without a descriptor qualifies when the grid has a
        /// selected object.
        /// </summary>
        bool ShouldUseComplexDataContext(PropertyGridRow row) {
            while (row != null) {
                if (row.PropertyDescriptor != null) {
                    if (row.RowValue == null) return false;
                    Type type = row.PropertyDescriptor.PropertyType;
                    if (row.PropertyDescriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault() != null) return false;
                    if (type.IsClass)
                        return type != typeof(string) && !type.IsAssignableTo(typeof(IEnumerable));
                    return row.PropertyDescriptor.Converter!.GetPropertiesSupported();
                }
                if (row.ParentRow == row.PropertyGrid) return row.PropertyGrid!.SelectedObject != null;
                row = (PropertyGridRow)row.ParentRow!;
            }
            return false;
        }

        protected override ValidationInfo? GetDataError() {
            return Row?.GetDataError();
        }
        protected override ValidationInfo? ValidateEditorCore(object? value) {
            return Row!.ValidateEditor(value);
        }
        protected internal override void UpdateEditorButtonsVisibility() {
            if (Editor == null  || Row == null) return;
            Editor.SetStyleValue(BaseEditor.ShowEditorButtonsProperty, GetShowEditorButtons());
            Editor.SetStyleValue(BaseEditor.ShowHoverDecoratorProperty, Row.ActualAllowEditing);
        }
        protected internal override void UpdateEditorHorizontalContentAlignment() { }
        protected internal override void UpdateEditorHighlightText() { }

        bool GetShowEditorButtons() {
            if (Row == null || Row.PropertyGrid == null) return false;
            if (!Row.PropertyGrid.AllowEditing) return false;
            // An active editor always shows its buttons; otherwise the grid's show mode decides.
            if (IsActive) return true;
            return Row.PropertyGrid.EditorButtonShowMode switch {
                EditorButtonShowMode.ShowForFocusedRow => IsEditorFocused,
                EditorButtonShowMode.ShowAlways => true,
                _ => false
            };
        }
        protected override object? GetExceptionValidationError(object? value, Exception? e) {
            object? errorContent = base.GetExceptionValidationError(value, e);
            // The grid may replace the error content built by the base for a value that threw.
            return Row!.PropertyGrid.RaiseInvalidRowValueException(value, e!, errorContent);
        }
    }
}
