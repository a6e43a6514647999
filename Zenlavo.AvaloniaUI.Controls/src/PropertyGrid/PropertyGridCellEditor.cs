/*
 * Hosts the in-place editor for one property grid row, taking its DataContext as
 * PropertyGridRowData and delegating value reading, display text, validation, conversion and
 * commit to that row and its grid. When the content is a template rather than a bound built-in
 * editor, the content receives a data-context proxy, and posting or resetting values goes through
 * that proxy. Showing and hiding the editor sets or clears the grid's ActiveEditor, and editor
 * buttons follow the grid's editing permission and button show mode.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    using Avalonia.Controls;
    using Avalonia.Controls.Templates;
    using Avalonia.Input;
    using Avalonia.Platform;
    using Zenlavo.AvaloniaUI.Controls;
    using Zenlavo.AvaloniaUI.Controls.Editors;
    using Zenlavo.AvaloniaUI.Controls.Internal;
    using Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy;
    using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using Avalonia;

    public class PropertyGridCellEditor : InplaceEditorBase {
        internal PropertyGridRowData? RowData => (PropertyGridRowData?)DataContext;
        /// <summary>
        /// Needs a non-null RowData; most members below go through this cast.
        /// </summary>
        PropertyGridRow Row => (PropertyGridRow)RowData!.PropertyGridRow;
        protected override BaseEditorProperties? ActualEditorProperties => Row.ActualEditorProperties;
        protected override bool ReadOnly => Row.ActualReadOnly;
        /// <summary>
        /// The editor is refreshed on data context changes only once row data is present.
        /// </summary>
        protected override bool UpdateEditorOnDataContextChanged => RowData != null;
        internal override bool IsEditorFocused => RowData!.IsFocused;
        /// <summary>
        /// A row-level setting wins, then the grid's setting, then the base default.
        /// </summary>
        protected override bool ImmediatePost => Row.ImmediatePostEditor ?? Row.PropertyGrid.ImmediatePostEditor ?? base.ImmediatePost;
        protected override bool AllowReadOnlyAppearance => true;


        /// <summary>
        /// The proxy, when present, lives on the hosted content's DataContext rather than on this
        /// control.
        /// </summary>
        DataContextProxyBase? DataContextProxy => ((Content as StyledElement)?.DataContext as DataContextProxyBase);

        protected override object? GetEditorValue() => Row.RowValue;
        protected override string GetDisplayTextCore(object value, string displayText) {
            // Formatting supplied by the editor takes precedence over the row's own display text.
            if(Editor != null && Editor.HasDisplayTextFormatting)
                return displayText;
            displayText = Row.GetDisplayText(value);
            // An empty text in inactive in-place mode is replaced by a single space.
            if(string.IsNullOrEmpty(displayText) && Editor != null && Editor.EditorMode == EditorMode.InplaceInactive)
                displayText = " ";
            return displayText;
        }
        protected override object? GetCellTemplateData() {
            var value = Row.PropertyGrid.GetCellTemplateData(Row);
            // Falls back to the property's type, so cell templates can be matched by type when the
            // grid supplies no data.
            value ??= Row.PropertyDescriptor?.PropertyType;
            return value;
        }
        protected override void OnEditorValueChangedCore(object value) {
            Row.PropertyGrid.RaiseCellValueChanging(value, Row);
            base.OnEditorValueChangedCore(value);
        }
        protected override object? GetValueForPostCore() {
            return Row.ConvertEditorValue(Editor!.EditorValue!);
        }
        protected override void CommitEditorValueCore(object value) {
            Row.SetValue(value);
        }
        protected internal override void UpdateReadOnlyProperties() {
            base.UpdateReadOnlyProperties();
            // After the base update, an editor not bound to the value is made non-text-editable
            // when the row disallows text editing.
            if(!IsEditorValueBound && !Row.IsTextEditable)
                Editor!.SetIsTextEditable(false);
        }
        protected override IDataTemplate? CellTemplate => 
            Row.RowTemplate ?? Row.CellTemplate ?? Row.PropertyGrid?.CellTemplate;

        protected override bool SkipCellTemplateMatching => Row.RowTemplate != null;
        protected override void OnEditorShown() {
            Row.PropertyGrid!.ActiveEditor = Content as Control;
        }
        protected override void OnEditorHidden() {
            Row.PropertyGrid!.ActiveEditor = null;
            // With no built-in editor, values buffered in the proxy are discarded when the editor
            // hides.
            if(Editor == null)
                DataContextProxy?.ResetValues();
        }
        protected internal override bool PostEditor() {
            // An unbound built-in editor posts through the base path; otherwise the proxy posts,
            // so a proxy must exist in that case.
            if(Editor != null && !IsEditorValueBound)
                return base.PostEditor();
            return DataContextProxy!.PostValues();
        }
        protected override void UpdateInnerDataContext() {
            if(Content is not StyledElement element)
                return;
            // An existing proxy is reset rather than replaced, so the content keeps the same data
            // context object.
            if(DataContextProxy != null)
                DataContextProxy.ResetValues();
            else
                element.DataContext = GetInnerDataContext();
        }
        object? GetInnerDataContext() {
            // An empty FieldName binds the parent row's data object; otherwise the row's own
            // value.
            var dataContext = string.IsNullOrEmpty(Row.FieldName)
                ? Row.ParentRow.DataObject
                : Row.RowValue;
            var item = (IPropertyGridEditableNode)Row.ParentRow;
            // A proxy over the whole object is used only when the row chain allows it and the grid
            // permits it for this value; otherwise a proxy over the single property on the
            // parent's data object.
            if(ShouldUseComplexDataContext(Row) && Row.PropertyGrid.GetAllowComplexDataContext(Row.RowValue))
                return new ObjectDataContextProxy(dataContext, Row.PropertyGrid, item, Row.FieldName!, Row);

            return new PropertyDataContextProxy(Row.ParentRow.DataObject, Row.PropertyGrid, item, Row.FieldName!, Row);
        }
        bool ShouldUseComplexDataContext(PropertyGridRow row) {
            // Walks up from the row; the first ancestor with a property descriptor decides the
            // result.
            for(; row != null; row = (PropertyGridRow)row.ParentRow) {
                if(row.PropertyDescriptor != null) {
                    // Example: a null value, an EditorAttribute, a string or a List<T> give false;
                    // a non-enumerable class gives true; a struct depends on its converter
                    // supporting properties.
                    if(row.RowValue == null)
                        return false;
                    var propertyType = row.PropertyDescriptor.PropertyType;
                    var editorAttribute = row.PropertyDescriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault();
                    if(editorAttribute != null)
                        return false;
                    if(propertyType.IsClass) {
                        return propertyType != typeof(string)
                            && !propertyType.IsAssignableTo(typeof(IEnumerable));
                    }
                    return row.PropertyDescriptor.Converter.GetPropertiesSupported();
                }
                // Reaching a row whose parent is the grid itself, without meeting a descriptor,
                // gives true.
                if(row.ParentRow == row.PropertyGrid)
                    return true;
            }
            return false;
        }
        protected override Editors.ValidationInfo GetDataError() {
            return Row.GetDataError();
        }
        protected override Editors.ValidationInfo ValidateEditorCore(object value) => Row.ValidateEditor(value);

        protected internal override void UpdateEditorButtonsVisibility() {
            if(Editor == null)
                return;
            Editor.ShowEditorButtons = GetShowEditorButtons();
        }
        protected internal override void UpdateEditorHorizontalContentAlignment() {
        }
        protected internal override void UpdateEditorHighlightText() {
        }
        /// <summary>
        /// Editing disabled hides buttons; an active editor shows them; otherwise the show mode
        /// decides, focus mattering only for ShowForFocusedRow.
        /// </summary>
        bool GetShowEditorButtons() {
            if(!Row.PropertyGrid.AllowEditing)
                return false;
            if(IsActive)
                return true;
            if(Row.PropertyGrid.EditorButtonShowMode == EditorButtonShowMode.ShowForFocusedRow)
                return IsEditorFocused;
            return Row.PropertyGrid.EditorButtonShowMode == EditorButtonShowMode.ShowAlways;
        }
    }
}
