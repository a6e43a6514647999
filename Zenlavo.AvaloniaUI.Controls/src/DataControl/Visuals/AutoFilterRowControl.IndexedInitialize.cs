/*
 * Row control for the auto-filter row. Its cells read and write each column's auto-filter value
 * instead of row data, and they are built as AutoFilterCellControl instances. Writes pass through
 * a locker, so IsPostingAutoFilterValue is true while a column's AutoFilterValue is being
 * assigned. The row initializes itself when its template is applied.
 */
using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Details;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class AutoFilterRowControl : DataRowControlBase {
        Locker postingAutoFilterValueLocker = new Locker();
        public AutoFilterRowControl() {
            IsHorizontalLineVisible = true;
        }

        /// <summary>
        /// True only during the assignment in SetCellValue, so code that runs during that
        /// assignment can see the write came from this row.
        /// </summary>
        internal bool IsPostingAutoFilterValue => postingAutoFilterValueLocker.IsLocked;

        protected internal override object? Key => null;

        protected internal override object? GetCellValue(ColumnBase? column) {
            return column?.ActualAutoFilterValue;
        }
        protected internal override void SetCellValue(ColumnBase? column, object? value) {
            if(column == null) return;
            // Blank and whitespace-only text both become null, so an emptied filter box posts no
            // value instead of empty text.
            if(value is string str && string.IsNullOrWhiteSpace(str))
                value = null;
            postingAutoFilterValueLocker.DoLockedAction(() => column.AutoFilterValue = value);
        }

        protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Initialized with null data and the fixed index int.MinValue + 100, which is far
            // below any non-negative row index.
            Initialize(null, int.MinValue + 100);
        }
        protected internal override void Initialize(object? data, int index) {
            // Index is set before the base runs, so base initialization that reads Index sees the
            // new value.
            Index = index;
            base.Initialize(data, index);
        }
        protected override void UpdateHorizontalLineVisibility() {
            //AutoFilterRow always has horizontal line
        }
        protected override double GetFixedLeftWidth() {
            return DataControl.FixedLeftColumnWidthCore;
        }
        protected override CellControl CreateCellControl() {
            return new AutoFilterCellControl(this);
        }
        protected override double GetCellControlWidth(int index) {
            // When the data control allows row indent at this cell index, the cell is widened by
            // the full TotalIndentWidth. Otherwise, including when there is no data control, the
            // base width stands.
            if (DataControl?.CanUseRowIndent(index) != true)
                return base.GetCellControlWidth(index);
            return base.GetCellControlWidth(index) + DataControl.TotalIndentWidth;
        }
        /// <summary>
        /// Makes every cell recheck whether its condition editor should show; the overload below
        /// does this for one column's cell only. The cast relies on CreateCellControl producing
        /// only AutoFilterCellControl cells.
        /// </summary>
        internal void UpdateShowAutoFilterCondition() {
            CellsPanel?.UpdateContainers(cell=>((AutoFilterCellControl)cell).UpdateAdditionalElements());
        }
        internal void UpdateShowAutoFilterCondition(ColumnBase column) {
            CellsPanel?.UpdateContainer(column, cell=>((AutoFilterCellControl)cell).UpdateAdditionalElements());
        }
    }
}
