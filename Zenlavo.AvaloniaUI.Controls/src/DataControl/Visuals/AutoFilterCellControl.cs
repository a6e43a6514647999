/*
 * Auto-filter row cell that can put a condition combo box editor to the left of the cell editor
 * inside the template's grid. Applying the template finds the layout panel and calls
 * UpdateAdditionalElements, which adds or removes the condition editor according to the column and
 * the data control setting. The flag isAutoFilterConditionEditorVisible records which layout is in
 * place, so repeated calls change nothing. Initialize, UpdateCompatibleContainer and DeInitialize
 * keep the condition editor's Column in step with the cell's column.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class AutoFilterCellControl : CellControl
{
    private const string LayoutPanelElementName = "PART_LayoutPanel";
    protected internal AutoFilterConditionComboBoxEditor? AutoFilterConditionEditor { get; private set; }
    protected internal Grid? LayoutPanel { get; private set; }

    /// <summary>
    /// True while the panel holds the two-column layout, so each addition and each removal happens
    /// once.
    /// </summary>
    bool isAutoFilterConditionEditorVisible;
    /// <summary>
    /// Binds the condition editor's Background to the cell editor's; it is disposed when the
    /// condition editor is removed.
    /// </summary>
    IDisposable? backgroundBindingDisposable;

    public AutoFilterCellControl(AutoFilterRowControl rowControl) : base(rowControl)
    {
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        LayoutPanel = e.NameScope.Find<Grid>(LayoutPanelElementName);
        UpdateAdditionalElements();
    }
    protected bool ShowAutoFilterCondition
    {
        get => Column is not null && ShouldShowAutoFilterCriteriaForColumn(Column);
    }

    /// <summary>
    /// Check editor columns never show a condition. Otherwise the column's own setting wins, and a
    /// null setting falls back to the data control's.
    /// </summary>
    protected virtual bool ShouldShowAutoFilterCriteriaForColumn(ColumnBase column)
    {
        if (DataControl is null || column.ActualEditorProperties is CheckEditorProperties)
            return false;
        return column.ShowConditionInAutoFilterRow ?? DataControl.ShowConditionInAutoFilterRowCore;
    }

    protected internal override void DeInitialize()
    {
        base.DeInitialize();
        DeInitializeAutoFilterConditionEditor();
    }

    protected internal override void Initialize(ColumnBase? column)
    {
        base.Initialize(column);
        UpdateAutoFilterConditionEditorProperties();
    }

    protected internal override void UpdateCompatibleContainer(ColumnBase column)
    {
        base.UpdateCompatibleContainer(column);
        UpdateAutoFilterConditionEditorProperties();
    }

    protected void UpdateAutoFilterConditionEditorProperties()
    {
        if (AutoFilterConditionEditor == null)
            return;
        AutoFilterConditionEditor.Column = Column;
    }
    protected void DeInitializeAutoFilterConditionEditor()
    {
        if (AutoFilterConditionEditor == null)
            return;
        AutoFilterConditionEditor.Column = null;
    }
    protected internal override void UpdateAdditionalElements()
    {
        // Without a column or a template panel there is nothing to lay out; OnApplyTemplate calls
        // this again once the panel has been found.
        if (Column == null || LayoutPanel == null)
            return;
        if (ShowAutoFilterCondition && !isAutoFilterConditionEditorVisible)
        {
            if (AutoFilterConditionEditor == null)
                AutoFilterConditionEditor = CreateAutoFilterConditionEditor();
            UpdateAutoFilterConditionEditorProperties();
            // The condition editor takes its background from the cell editor's Background through
            // this binding.
            if (CellEditor is not null)
                backgroundBindingDisposable = AutoFilterConditionEditor.Bind(BackgroundProperty, new Binding(BackgroundProperty.Name) { Source = CellEditor });
            // The layout becomes an Auto column for the condition editor and a Star column for the
            // cell editor. The condition editor is inserted first, and the cell editor moves to
            // column 1.
            LayoutPanel.ColumnDefinitions.AddRange(
                [
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                ]);
            LayoutPanel.Children.Insert(0, AutoFilterConditionEditor);
            if (CellEditor is not null)
                Grid.SetColumn(CellEditor, 1);
            isAutoFilterConditionEditorVisible = true;
        }
        else if (!ShowAutoFilterCondition && isAutoFilterConditionEditorVisible)
        {
            // Removal reverses the layout: it clears all column definitions, drops the binding,
            // detaches the column and discards the editor, so a new one is created next time. The
            // cell editor then returns to column 0.
            if (AutoFilterConditionEditor != null)
                LayoutPanel.Children.Remove(AutoFilterConditionEditor);
            LayoutPanel.ColumnDefinitions.Clear();
            backgroundBindingDisposable?.Dispose();
            DeInitializeAutoFilterConditionEditor();
            AutoFilterConditionEditor = null;
            if (CellEditor is not null)
                Grid.SetColumn(CellEditor, 0);
            isAutoFilterConditionEditorVisible = false;
        }
    }
    /// <summary>
    /// Override point for a different condition editor type; it is called only when no condition
    /// editor exists yet.
    /// </summary>
    protected virtual AutoFilterConditionComboBoxEditor CreateAutoFilterConditionEditor() => new AutoFilterConditionComboBoxEditor();
}
