/*
 * Row control for the auto-filter row. Its cells read and write each column's auto-filter value
 * instead of row data, and it has no key. Writes run inside a locker, so IsPostingAutoFilterValue
 * tells other code that this row is posting a value at that moment.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class AutoFilterRowControl : DataRowControlBase
{
    /// <summary>
    /// Held only for the duration of a single AutoFilterValue assignment in SetCellValue.
    /// </summary>
    Locker postingAutoFilterValueLocker = new();
    public AutoFilterRowControl()
    {
        IsHorizontalLineVisible = true;
    }

    internal bool IsPostingAutoFilterValue => postingAutoFilterValueLocker.IsLocked;
    protected internal override object? Key => null;
    protected internal override object? GetCellValue(ColumnBase? column) => column?.ActualAutoFilterValue;
    protected internal override void SetCellValue(ColumnBase? column, object? value)
    {
        if (column is null)
            return;
        // Blank or whitespace-only text is stored as null, so "  " and "" both reach the column as
        // null.
        if (value is string stringValue && string.IsNullOrWhiteSpace(stringValue))
            value = null;
        postingAutoFilterValueLocker.DoLockedAction(() => column.AutoFilterValue = value);
    }
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        Index = DataControlBase.AutoFilterRowIndex;
        // not passing null passes down the column list while only toplevel columns are relevant for this type of control
        Initialize(null);
    }
    /// <summary>
    /// Empty override, so the horizontal line set visible in the constructor is left as it is.
    /// </summary>
    protected override void UpdateHorizontalLineVisibility()
    {
    }

    protected override double GetFixedLeftWidth()
    {
        return DataControl!.FixedLeftColumnWidthCore;
    }

    protected internal override CellControl CreateCellControl()
    {
        return new AutoFilterCellControl(this);
    }

    protected override double GetCellControlWidth(int index)
    {
        // Cells at indices where the data control allows row indent are widened by the total
        // indent width; other cells keep the base width.
        if (DataControl?.CanUseRowIndent(index) != true)
            return base.GetCellControlWidth(index);
        return base.GetCellControlWidth(index) + DataControl.TotalIndentWidth;
    }
}
