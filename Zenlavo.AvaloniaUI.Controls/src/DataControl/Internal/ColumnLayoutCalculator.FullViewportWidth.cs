/*
 * Feeds the shared column layout math with one data control's visible columns, indent width,
 * layout scale, fixed separator width and viewport width, and passes layout updates back to that
 * control.
 */
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia.Layout;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

internal class ColumnLayoutCalculator : ColumnLayoutCalculatorBase<ColumnBase> {
    readonly DataControlBase dataControl;
    public ColumnLayoutCalculator(DataControlBase dataControl) {
        this.dataControl = dataControl;
        // These delegates read the control on each call, so later changes are picked up without
        // building a new calculator.
        GetFixedSeparatorWidth = () => dataControl.FixedColumnSeparatorWidthCore;
        GetViewportWidth = () => dataControl.ViewportWidth;
    }
    protected override IReadOnlyList<ColumnBase> VisibleColumns => dataControl.VisibleColumns;
    protected override double TotalIndentWidth => dataControl.TotalIndentWidth;
    protected override double LayoutScaleCore => LayoutHelper.GetLayoutScale(dataControl);
    protected override void UpdateColumnsLayout() => dataControl.UpdateColumnsLayout();
}
