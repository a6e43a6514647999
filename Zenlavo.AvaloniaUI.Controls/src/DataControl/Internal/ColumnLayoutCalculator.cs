/*
 * Feeds the shared column-width layout logic with values read from one data control and passes
 * layout updates back to it.
 */
using System.Collections.Generic;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
    class ColumnLayoutCalculator : Common.ColumnLayoutCalculatorBase<ColumnBase>
    {
        readonly DataControlBase dataControl;

        public ColumnLayoutCalculator(DataControlBase dataControl)
        {
            this.dataControl = dataControl;
            // These lambdas read the data control on each call, so they always see its current
            // values.
            GetFixedSeparatorWidth = () => dataControl.FixedColumnSeparatorWidthCore;
            // The row indicator is excluded, e.g. an 800 viewport with a 30 indicator leaves 770
            // for columns.
            GetViewportWidth = () => dataControl.ViewportWidth - dataControl.ActualRowIndicatorWidth;
        }

        protected override IReadOnlyList<ColumnBase> VisibleColumns => dataControl.VisibleColumns;
        protected override double TotalIndentWidth => dataControl.TotalIndentWidth;
        protected override double LayoutScaleCore => LayoutHelper.GetLayoutScale(dataControl);
        protected override void UpdateColumnsLayout() => dataControl.UpdateColumnsLayout();
    }
}
