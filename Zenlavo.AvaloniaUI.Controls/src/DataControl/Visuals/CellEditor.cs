/*
 * In-place editor bound to a grid cell, taking its value, template, read-only state, validation
 * and display text from the owning CellControl, its column and the data control. Auto-filter row
 * cells are treated specially: they are never read-only, always post immediately, skip value
 * conversion, and accept null or three-state input. Committed values go back through
 * CellControl.SetCellValue. Showing or hiding the editor sets or clears the data control's
 * ActiveEditor.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class CellEditor : InplaceEditorBase
{
    /// <summary>
    /// While this is null most members return defaults or do nothing. The post, conversion and
    /// validation paths dereference it with the null-forgiving operator, so they require it to be
    /// set.
    /// </summary>
    internal CellControl? CellControl { get; set; }

    protected override BaseEditorProperties? ActualEditorPropertiesCore => CellControl?.Column?.ActualEditorProperties;

    protected override bool ReadOnly
    {
        get
        {
            if (IsAutoFilterRowCell)
                return false;
            return CellControl?.Column?.IsReadOnly == true;
        }
    }

    protected bool IsAutoFilterRowCell => CellControl?.IsAutoFilterRowCell == true;
    protected override bool UpdateEditorOnDataContextChanged => false;

    internal override bool IsEditorFocused => CellControl?.IsCellFocused == true;

    protected override bool ImmediatePost
    {
        get
        {
            // Precedence runs from auto-filter cells, which always post, to the column's setting,
            // then the data control's, then the base default. A column value of null with a data
            // control value of false gives false.
            if (IsAutoFilterRowCell)
                return true;
            if(CellControl?.Column?.AllowImmediateEditorValuePosting is not null)
                return CellControl.Column.AllowImmediateEditorValuePosting.Value;
            if (DataControl?.AllowImmediateEditorValuePosting is not null)
                return DataControl.AllowImmediateEditorValuePosting.Value;
            return base.ImmediatePost;
        }
    }
    protected override object? GetEditorValue() => CellControl?.CellData.Value;
    protected override object? GetCellTemplateData() => DataContext;

    protected override void OnEditorValueChangedCore(object? value)
    {
        CellControl?.OnEditorValueChanged(value);
        base.OnEditorValueChangedCore(value);
    }
    protected internal virtual void DeInitialize()
    {
        if (Content is Control control)
            control.DataContext = null;
    }
    public void ClearContentIfNeeded()
    {
        // Only content made from a non-DataTemplate template on an inactive editor is
        // de-initialized. With no template or a DataTemplate nothing happens.
        if (CellTemplate is not null && CellTemplate is not DataTemplate && !IsActive)
        {
            DeInitialize();
        }
    }

    protected override void OnCellTemplateContentCreated(Control content)
    {
        if (content is not null && content == Content)
        {
            content.ClearValue(StyledElement.DataContextProperty);
        }
    }

    /// <summary>
    /// Clears any local DataContext on the content so it inherits again. For non-template cells it
    /// then applies the editor properties, and in all cases it refreshes the value and the
    /// highlight.
    /// </summary>
    internal void UpdateEditorProperties()
    {
        if (Content is Control content)
        {
            content.ClearValue(StyledElement.DataContextProperty);
        }
        if (CellTemplate is null && Editor is not null)
        {
            ActualEditorProperties.SetEditorProperties(Editor);
            // Alignment falls back to the data-type default only when the editor properties leave
            // it unset.
            if (!ActualEditorProperties.HorizontalContentAlignment.HasValue)
                UpdateEditorHorizontalContentAlignment();
        }
        UpdateEditorValue();
        UpdateEditorHighlightText();
    }
    protected override object? GetValueForPostCore()
    {
        // With no editor, or with a bound editor value, the cell data already holds the value to
        // post.
        if (Editor is null || IsEditorValueBound)
        {
            return CellControl!.CellData.Value;
        }
        return Editor.EditorValue;
    }

    protected override object? ConvertValueForPost(object? value)
    {
        // Auto-filter values are posted as entered, without the data control's conversion.
        if (CellControl!.IsAutoFilterRowCell)
            return value;
        return DataControl!.ConvertEditorValue(CellControl!.Column, value)!;
    }

    protected override void CommitEditorValueCore(object? value)
    {
        CellControl?.SetCellValue(value);
    }

    protected override IDataTemplate? CellTemplate => CellControl?.CellTemplate;
    protected DataControlBase? DataControl => CellControl?.DataControl;

    protected override void OnEditorShown()
    {
        if (DataControl is not null)
            DataControl.ActiveEditor = Content as Control;
    }
    protected override void OnEditorHidden()
    {
        if (DataControl is not null)
            DataControl.ActiveEditor = null;
    }
    protected override string? GetDisplayTextCore(object? value, string? displayText)
    {
        // The custom handler is asked only when one exists and the cell has both a column and a
        // row; otherwise the editor's own text passes through.
        if (DataControl == null || !DataControl.HasCustomColumnDisplayTextHandler || CellControl?.Column == null || CellControl?.RowControl == null)
            return displayText;
        return DataControl.GetCustomCellDisplayText(CellControl.RowControl.Index, CellControl.Column, value, displayText);
    }

    protected override void SetValidationError(ValidationInfo? errorInfo)
    {
        base.SetValidationError(errorInfo);
        CellControl?.SetCellDataValidationError(errorInfo);
    }
    protected override void UpdateInnerDataContext()
    {
        // Skipped while updates are locked, and also when there is no data control, because null
        // does not equal false.
        if(DataControl?.IsUpdateLocked == false)
            CellControl?.UpdateCellDataValue();
    }
    protected internal override void UpdateEditorHorizontalContentAlignment()
    {
        if (Editor == null || CellControl == null)
            return;
        Editor.HorizontalContentAlignment = ColumnBase.GetDefaultHorizontalContentAlignment(CellControl.Column?.ActualDataType);
    }
    protected internal override void UpdateEditorHighlightText()
    {
        if (DataControl == null)
            return;
        // Search text is highlighted only in inactive cells whose data control highlights search
        // results; null clears any highlight.
        string? searchText = DataControl.SearchPanelHighlightResults && !IsActive ? DataControl.SearchText : null;
        // Only text editors get the highlight. With no editor, the text block helper on this
        // control carries it instead.
        if (Editor != null)
        {
            if (Editor is TextEditor textEditor)
                textEditor.HighlightedText = searchText;
        }
        else
            TextBlockHelper.SetHighlightedText(this, searchText);
    }

    protected internal override void UpdateEditorButtonsVisibility()
    {
        if (Editor == null || CellControl == null)
            return;
        // display + AutoFilterRow editor's buttons in inactive mode as well
        bool visible = Editor.EditorMode == EditorMode.InplaceActive || CellControl.ShowEditorButtonsInInactiveMode;
        Editor.SetStyleValue(BaseEditor.ShowEditorButtonsProperty, visible);
    }

    protected override void UpdateEditorPropertiesOnUpdateContent()
    {
        base.UpdateEditorPropertiesOnUpdateContent();
        // Auto-filter editors allow null input, which matches the row storing blank text as null.
        // Check editors also get a third state, and combo boxes a predefined select item.
        if(IsAutoFilterRowCell && Editor is not null)
        {
            Editor.AllowNullInput = true;
            if(Editor is CheckEditor checkEditor)
                checkEditor.IsThreeState = true;
            if(Editor is ComboBoxEditor comboBoxEditor)
                comboBoxEditor.ShowPredefinedSelectItem = true;
        }
    }
    protected override ValidationInfo? GetDataError() => DataControl?.GetDataError(CellControl!.RowControl!, CellControl!.Column!, CellControl!.CellData.Value);
    protected override ValidationInfo? ValidateEditorCore(object? value) => DataControl?.ValidateEditor(CellControl!.Column!, CellControl!.RowControl!, value);

    protected override object? GetExceptionValidationError(object? value, Exception e)
    {
        var result = base.GetExceptionValidationError(value, e);
        // The base error is passed to the data control, which returns the final error; with no
        // data control the result is null.
        return DataControl?.RaiseInvalidRowValueException(value, e, result);
    }

    internal void SetIsValueChanged()
    {
        // Marks the value as changed, then posts straight away when immediate posting applies, as
        // it always does for auto-filter cells.
        isValueChanged = true;
        if (ImmediatePost)
            PostEditor();
    }
}
