/*
 * Computes column widths from each column's declared width (pixel, auto or star), its min and max
 * bounds and its left or right fixed placement, and applies requested width changes.
 * CalculateColumnLayout runs a fixed pipeline: clamp non-star widths, shrink fixed columns to
 * leave an unfixed area, share the rest among star columns when nothing is fixed, widen
 * right-fixed columns into leftover space, then round to device pixels and set resize-grip
 * visibility. ResizeColumn and ResizeColumns change one column or a span, push the opposite change
 * onto other columns, then round and call UpdateColumnsLayout. All state lives on the
 * VisibleColumns items, whose ActualWidth each step reads and overwrites, so step order matters.
 * GetFixedSeparatorWidth and GetViewportWidth must be assigned before layout or resizing reaches
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Common {
    abstract class ColumnLayoutCalculatorBase<T> where T : class, IColumn {
        /// <summary>
        /// Width given to every star column when the available width is infinite, in which case no
        /// proportional share can be computed.
        /// </summary>
        internal const double DefaultColumnWidth = 120;
        /// <summary>
        /// Width kept free for unfixed columns between the two fixed groups whenever fixed columns
        /// are shrunk or a fixed column is resized.
        /// </summary>
        internal const double UnfixedColumnAreaMinWidth = 40;

        protected abstract IReadOnlyList<T> VisibleColumns { get; }
        /// <summary>
        /// AssignRoundedColumnWidths multiplies by this scale before rounding, so widths snap to
        /// multiples of 1/scale; a scale of 2 gives half-unit steps.
        /// </summary>
        protected abstract double LayoutScaleCore { get; }
        protected double LayoutScale { get { return LayoutScaleCore; } }
        /// <summary>
        /// Subtracted from both the available width and the viewport width before any column gets
        /// space; zero unless overridden.
        /// </summary>
        protected virtual double TotalIndentWidth { get { return 0; } }

        /// <summary>
        /// Invoked at the end of ResizeColumn and ResizeColumns after widths are set;
        /// CalculateColumnLayout does not call it.
        /// </summary>
        protected abstract void UpdateColumnsLayout();

        /// <summary>
        /// Counted once per side, and only for a side whose total width is above zero or, during a
        /// fixed-column resize, the side that column is on.
        /// </summary>
        public Func<double> GetFixedSeparatorWidth { get; set; }
        public Func<double> GetViewportWidth { get; set; }

        /// <summary>
        /// Star layout returns early when any column is fixed, so the total it subtracts is only
        /// used when nothing is fixed and is then the clamped total of the non-star columns.
        /// Rounding runs last so it sees the final widths.
        /// </summary>
        public void CalculateColumnLayout(double availableWidth) {
            availableWidth -= TotalIndentWidth;
            var fixedColumnsTotalWidth = CalculateFixedColumnsLayout();
            ReduceFixedColumnsIfNeeded(availableWidth);
            CalculateStarColumnsLayout(Math.Max(0, availableWidth - fixedColumnsTotalWidth));
            IncreaseFixedColumnsIfNeeded(availableWidth);
            AssignRoundedColumnWidths();
            UpdateColumnSizeGripVisibility();
        }
        /// <summary>
        /// Shrinks fixed columns in proportion to DesiredWidth until they, their separators and
        /// UnfixedColumnAreaMinWidth fit. Example: available 300, desired 100 (left) and 200
        /// (right), separators 1 each: delta = 300 + 1 + 1 + 40 - 300 = 42, giving 100 - 14 = 86
        /// and 200 - 28 = 172, which sum with the extras to 300.
        /// </summary>
        void ReduceFixedColumnsIfNeeded(double availableWidth) {
            double totalFixedLeftWidth = 0;
            double totalFixedRightWidth = 0;
            double totalColumnWidth = 0;
            foreach(var column in VisibleColumns) {
                if(column.IsFixedLeft) {
                    totalFixedLeftWidth += column.ActualWidth;
                    totalColumnWidth += column.DesiredWidth;
                } else if(column.IsFixedRight) {
                    totalFixedRightWidth += column.ActualWidth;
                    totalColumnWidth += column.DesiredWidth;
                }
            }
            // Returns when nothing fixed has desired width, which also keeps the division below
            // from using a zero total.
            if(totalColumnWidth == 0) return;

            // A zero or negative delta means everything fits; each fixed column is then simply
            // reset to its DesiredWidth within its bounds.
            var delta = totalColumnWidth + GetSeparatorWidth(totalFixedLeftWidth) + GetSeparatorWidth(totalFixedRightWidth) + UnfixedColumnAreaMinWidth - availableWidth;
            foreach(var column in VisibleColumns) {
                if(column.IsFixedLeft || column.IsFixedRight) {
                    var actualWidth = column.DesiredWidth - Math.Max(0, delta) * column.DesiredWidth / totalColumnWidth;
                    column.ActualWidth = Math.Min(Math.Max(column.MinWidth, actualWidth), column.MaxWidth);
                }
            }
        }
        /// <summary>
        /// Gives any space still free after layout to right-fixed columns in proportion to
        /// DesiredWidth, so the right group ends at the right edge. Example: available 500, unfixed
        /// 200, left 100 plus separator 1, right desired 100 plus separator 1: delta 98, so the
        /// right column becomes 198.
        /// </summary>
        void IncreaseFixedColumnsIfNeeded(double availableWidth) {
            double totalFixedLeftWidth = 0;
            double totalUnfixedWidth = 0;
            double totalFixedRightWidth = 0;
            foreach(var column in VisibleColumns) {
                if(column.IsFixedLeft) {
                    totalFixedLeftWidth += column.ActualWidth;
                } else if(column.IsFixedRight) {
                    // Right-fixed columns are measured by DesiredWidth, so growth from an earlier
                    // pass is not treated as already used and is recomputed from scratch.
                    totalFixedRightWidth += column.DesiredWidth;
                } else {
                    totalUnfixedWidth += column.ActualWidth;
                }
            }
            var delta = availableWidth - totalUnfixedWidth - totalFixedLeftWidth - GetSeparatorWidth(totalFixedLeftWidth) - totalFixedRightWidth - GetSeparatorWidth(totalFixedRightWidth);
            if(delta > 0) {
                foreach(var column in VisibleColumns) {
                    if(column.IsFixedRight)
                        column.ActualWidth = column.DesiredWidth + Math.Max(0, delta) * column.DesiredWidth / totalFixedRightWidth;
                }
            }
        }

        double GetSeparatorWidth(double width) {
            return width > 0 ? GetFixedSeparatorWidth() : 0;
        }
        /// <summary>
        /// With any fixed column present every column, star ones included, keeps its ActualWidth
        /// clamped to its bounds and counts toward the total; otherwise only non-star columns do.
        /// If MinWidth exceeds MaxWidth, MinWidth wins.
        /// </summary>
        double CalculateFixedColumnsLayout() {
            double totalWidth = 0;
            var hasFixedColumns = VisibleColumns.Any(x => x.IsFixedLeft || x.IsFixedRight);
            foreach(var column in VisibleColumns)
                if(!column.Width.IsStar || hasFixedColumns) {
                    var width = Math.Max(Math.Min(column.ActualWidth, column.MaxWidth), column.MinWidth);
                    column.ActualWidth = width;
                    totalWidth += width;
                }
            return totalWidth;
        }
        void CalculateStarColumnsLayout(double availableWidth) {
            // With fixed columns present, star columns keep the clamped widths set by
            // CalculateFixedColumnsLayout.
            if(VisibleColumns.Any(x => x.IsFixedLeft || x.IsFixedRight))return;
            double totalValue = 0;
            List<T> starColumns = new List<T>();
            foreach(var column in VisibleColumns) {
                if(column.Width.IsStar) {
                    // A zero-weight star column gets no width and adds no weight to the shares of
                    // the others.
                    if(column.Width.Value == 0) {
                        column.ActualWidth = 0;
                    } else {
                        starColumns.Add(column);
                        totalValue = totalValue + column.Width.Value;
                    }
                }
            }
            // Example: available 300, weights 1 and 2, first column MinWidth 150: its share 100 is
            // below min, so it takes 150 and leaves the pool; the other then gets 150 * 2 / 2 =
            // 150.
            int i = 0;
            while(i < starColumns.Count) {
                var column = starColumns[i];
                double calcWidth = double.IsInfinity(availableWidth) ? DefaultColumnWidth : (availableWidth * column.Width.Value / totalValue);
                if(calcWidth >= column.MinWidth && calcWidth <= column.MaxWidth) {
                    column.ActualWidth = calcWidth;
                    i++;
                } else {
                    // The clamped column leaves the pool with its width and weight, and the scan
                    // restarts because every remaining share has changed.
                    calcWidth = Math.Max(Math.Min(calcWidth, column.MaxWidth), column.MinWidth);
                    column.ActualWidth = calcWidth;
                    starColumns.RemoveAt(i);
                    i = 0;
                    availableWidth -= calcWidth;
                    totalValue -= column.Width.Value;
                }
                // Runs on every evaluation, so a column checked several times keeps its last
                // computed value.
                column.SetCalculatedStarWidth(calcWidth);
            }
        }
        /// <summary>
        /// Carries each column's rounding error into the next so cumulative edges stay near the
        /// unrounded ones. Example at scale 1: widths 10.4, 10.4, 10.4 become 10, 11, 10, totalling
        /// 31 against 31.2. ActualWidth itself is left unrounded.
        /// </summary>
        void AssignRoundedColumnWidths() {
            double rounding = 0;
            foreach(var column in VisibleColumns) {
                double newWidth = Math.Max(0, Math.Round((column.ActualWidth + rounding) * LayoutScale) / LayoutScale);
                rounding += column.ActualWidth - newWidth;
                column.SetLayoutWidth(newWidth);
            }
        }
        /// <summary>
        /// The last visible column hides its grip when any visible column is a star column, unless
        /// it is right-fixed; ActualAllowResizing false hides it anywhere.
        /// </summary>
        void UpdateColumnSizeGripVisibility() {
            bool hasStarColumn = false;
            for(int i = 0; i < VisibleColumns.Count; i++) {
                T column = VisibleColumns[i];
                if(column.Width.IsStar) {
                    hasStarColumn = true;
                }
                column.IsResizeGripVisible = column.ActualAllowResizing && (i != VisibleColumns.Count - 1 || !hasStarColumn || column.IsFixedRight);
            }
        }

        /// <summary>
        /// Here a positive delta means the column grows and the columns to its right give up that
        /// width; helper methods take the same sign, with positive meaning the columns they touch
        /// shrink.
        /// </summary>
        public void ResizeColumn(T column, double newWidth) {
            newWidth = Math.Max(Math.Min(newWidth, column.MaxWidth), column.MinWidth);
            newWidth = CorrectNewWidthForFixedColumn(column, newWidth);
            double delta = newWidth - column.ActualWidth;
            // Only unfixed columns push width onto their right neighbours; fixed columns change on
            // their own.
            if(!column.IsFixedLeft && !column.IsFixedRight)
                delta = ResizeRightColumnsIfNeeded(column.ActualVisibleIndex + 1, delta);
            if(delta == 0) return;
            newWidth = column.ActualWidth + delta;
            if(column.Width.IsStar && !column.IsFixedLeft && !column.IsFixedRight) {
                // Scaling the star value by the width ratio keeps it consistent: 2* at 100 resized
                // to 150 becomes 3*.
                column.SetWidth(newWidth / column.ActualWidth * column.Width.Value, GridUnitType.Star);
            } else {
                column.SetWidth(newWidth, GridUnitType.Pixel);
            }
            column.ActualWidth = newWidth;
            AssignRoundedColumnWidths();
            UpdateColumnsLayout();
        }
        /// <summary>
        /// Bounds a fixed column's new width by the viewport. Example: viewport 600, left 100 plus
        /// separator, unfixed 300, resized right column plus separator 1: cap 600 - 101 - 1 - 40 =
        /// 458, floor 600 - 300 - 101 - 1 = 198.
        /// </summary>
        double CorrectNewWidthForFixedColumn(T column, double newWidth) {
            if(!column.IsFixedLeft && !column.IsFixedRight) return newWidth;
            double totalFixedLeftWidth = 0, totalFixedRightWidth = 0, totalUnfixedWidth = 0;
            foreach(var c in VisibleColumns) {
                if(c != column) {
                    if(c.IsFixedLeft)
                        totalFixedLeftWidth += c.ActualWidth;
                    else if(c.IsFixedRight)
                        totalFixedRightWidth += c.ActualWidth;
                    else
                        totalUnfixedWidth += c.ActualWidth;
                }
            }
            if(totalFixedLeftWidth > 0 || column.IsFixedLeft) totalFixedLeftWidth += GetFixedSeparatorWidth();
            if(totalFixedRightWidth > 0 || column.IsFixedRight) totalFixedRightWidth += GetFixedSeparatorWidth();
            var viewportWidth = GetViewportWidth() - TotalIndentWidth;
            var availableWidth = viewportWidth - totalFixedLeftWidth - totalFixedRightWidth - UnfixedColumnAreaMinWidth;
            if(column.IsFixedRight) {
                double rightFixedNewTotalWidth = viewportWidth - totalUnfixedWidth - totalFixedLeftWidth - totalFixedRightWidth;
                newWidth = Math.Max(newWidth, rightFixedNewTotalWidth);
            }
            // Applied after the right-fixed floor, so the cap wins when the two conflict.
            return Math.Min(newWidth, availableWidth);

        }
        /// <summary>
        /// Acts only when some visible column is a star column; otherwise delta passes through and
        /// no column to the right changes. Delta is first limited to how far those columns can
        /// shrink or grow.
        /// </summary>
        double ResizeRightColumnsIfNeeded(int columnIndex, double delta) {
            if(VisibleColumns.Any(x => x.Width.IsStar)) {
                if(delta > 0) {
                    delta = Math.Min(delta, CalcMaxAvailableDelta(columnIndex, VisibleColumns.Count));
                } else {
                    delta = Math.Max(delta, CalcMinAvailableDelta(columnIndex, VisibleColumns.Count));
                }
                if(delta == 0) return delta;
                // Star values are rewritten to match current widths first, so the proportional
                // resizing below starts from what is on screen.
                NormalizeStarValues();
                // Pixel columns below their declared width are restored first, star columns absorb
                // what remains, and other pixel columns take the rest. The return value is the
                // limited delta, not this leftover.
                double leftover = RestorePixelColumns(columnIndex, VisibleColumns.Count, delta);
                leftover = ResizeStarColumns(columnIndex, VisibleColumns.Count, leftover);
                ResizePixelColumns(columnIndex, VisibleColumns.Count, leftover);
            }
            return delta;
        }


        /// <summary>
        /// Resizes count adjacent visible columns starting at column's index as one block to
        /// newWidth, trading the difference with columns after the block.
        /// </summary>
        public void ResizeColumns(T column, int count, double newWidth) {
            double initialWidth = 0;
            for(int i = column.ActualVisibleIndex; i < column.ActualVisibleIndex + count; i++)
                initialWidth += VisibleColumns[i].ActualWidth;
            newWidth = CorrectNewWidthForFixedColumns(column, count, newWidth);
            double delta = newWidth - initialWidth;
            if(delta > 0) {
                // Limits growth by how far the block's own non-auto columns can grow, and
                // shrinking by how far they can shrink.
                delta = Math.Min(delta, -CalcMinAvailableDelta(column.ActualVisibleIndex, column.ActualVisibleIndex + count));
            } else {
                delta = Math.Max(delta, -CalcMaxAvailableDelta(column.ActualVisibleIndex, column.ActualVisibleIndex + count));
            }
            if(!column.IsFixedLeft && !column.IsFixedRight)
                delta = -ResizeRightColumnsIfNeeded(column.ActualVisibleIndex + count, delta);
            else
                delta = -delta;
            if(delta == 0) return;
            if(!column.IsFixedLeft && !column.IsFixedRight) {
                // Block columns use the same order as the neighbours: restore pixel columns, then
                // star columns, then remaining pixel columns.
                delta = RestorePixelColumns(column.ActualVisibleIndex, column.ActualVisibleIndex + count, delta);
                delta = ResizeStarColumns(column.ActualVisibleIndex, column.ActualVisibleIndex + count, delta);
            }
            ResizePixelColumns(column.ActualVisibleIndex, column.ActualVisibleIndex + count, delta);
            AssignRoundedColumnWidths();
            UpdateColumnsLayout();
        }
        /// <summary>
        /// Same bounds as CorrectNewWidthForFixedColumn, excluding the whole block by visible index
        /// and applying to its total width.
        /// </summary>
        double CorrectNewWidthForFixedColumns(T column, int count, double newWidth) {
            if(!column.IsFixedLeft && !column.IsFixedRight) return newWidth;
            double totalFixedLeftWidth = 0, totalFixedRightWidth = 0, totalUnfixedWidth = 0;
            for(int i = 0; i < VisibleColumns.Count; i++) {
                if(i < column.ActualVisibleIndex || i >= column.ActualVisibleIndex + count) {
                    var c = VisibleColumns[i];
                    if(c.IsFixedLeft)
                        totalFixedLeftWidth += c.ActualWidth;
                    else if(c.IsFixedRight)
                        totalFixedRightWidth += c.ActualWidth;
                    else
                        totalUnfixedWidth += c.ActualWidth;
                }
            }
            if(totalFixedLeftWidth > 0 || column.IsFixedLeft) totalFixedLeftWidth += GetFixedSeparatorWidth();
            if(totalFixedRightWidth > 0 || column.IsFixedRight) totalFixedRightWidth += GetFixedSeparatorWidth();
            var viewportWidth = GetViewportWidth() - TotalIndentWidth;
            var availableWidth = viewportWidth - totalFixedLeftWidth - totalFixedRightWidth - UnfixedColumnAreaMinWidth;
            if(column.IsFixedRight) {
                double rightFixedNewTotalWidth = viewportWidth - totalUnfixedWidth - totalFixedLeftWidth - totalFixedRightWidth;
                newWidth = Math.Max(newWidth, rightFixedNewTotalWidth);
            }
            return Math.Min(newWidth, availableWidth);

        }
        /// <summary>
        /// Keeps the sum of star values but makes each proportional to ActualWidth: 1* and 3* both
        /// at 200 wide become 2* each.
        /// </summary>
        void NormalizeStarValues() {
            double value = 0, actualWidth = 0;
            foreach(var column in VisibleColumns) {
                if(column.Width.IsStar) {
                    value += column.Width.Value;
                    actualWidth += column.ActualWidth;
                }
            }
            foreach(var column in VisibleColumns) {
                if(column.Width.IsStar) {
                    column.SetWidth(column.ActualWidth / actualWidth * value, GridUnitType.Star);
                }
            }
        }
        /// <summary>
        /// Shrinks star columns in the range for a positive delta, or grows them for a negative
        /// one, in proportion to ActualWidth. Returns delta plus their net width change, zero when
        /// the changes exactly cancel it.
        /// </summary>
        double ResizeStarColumns(int startColumnIndex, int rightIndex, double delta) {
            double starValuesSum = 0, actualWidthSum = 0;
            var starColumns = new List<T>();
            for(int i = startColumnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(column.Width.IsStar) {
                    starColumns.Add(column);
                    starValuesSum += column.Width.Value;
                    actualWidthSum += column.ActualWidth;
                }
            }
            int curentStarColumnIndex = 0;
            double leftover = 0;
            while(curentStarColumnIndex < starColumns.Count) {
                var column = starColumns[curentStarColumnIndex];
                // Despite its name this holds the candidate new width, compared against the bounds
                // below.
                double currentDelta = column.ActualWidth - column.ActualWidth / actualWidthSum * delta;
                if((currentDelta >= column.MinWidth) && (currentDelta <= column.MaxWidth)) {
                    curentStarColumnIndex++;
                    continue;
                }
                // A column hitting a bound is fixed there with its star value scaled, and the scan
                // restarts over the rest.
                currentDelta = Math.Max(Math.Min(currentDelta, column.MaxWidth), column.MinWidth);
                starValuesSum -= column.Width.Value;
                actualWidthSum -= column.ActualWidth;
                column.SetWidth(currentDelta / column.ActualWidth * column.Width.Value, GridUnitType.Star);
                leftover += currentDelta - column.ActualWidth;
                column.ActualWidth = currentDelta;
                starColumns.RemoveAt(curentStarColumnIndex);
                curentStarColumnIndex = 0;
            }
            // Remaining columns share the delta over the remaining width sum, and star values are
            // rescaled to that width.
            foreach(var column in starColumns) {
                double newWidth = column.ActualWidth - column.ActualWidth / actualWidthSum * delta;
                leftover += (newWidth - column.ActualWidth);
                column.ActualWidth = newWidth;
                column.SetWidth(starValuesSum * column.ActualWidth / actualWidthSum, GridUnitType.Star);
            }
            return delta + leftover;
        }
        /// <summary>
        /// On growth (negative delta), pixel columns narrower than their declared width get width
        /// back first, in proportion to their shortfall. Example: delta -30, shortfalls 10 and 30:
        /// they grow by 7.5 and 22.5 and leftover is 0; with total shortfall 20 leftover is -10.
        /// </summary>
        double RestorePixelColumns(int startColumnIndex, int rightIndex, double delta) {
            if(delta > 0) return delta;
            double totalDelta = 0;
            for(int i = startColumnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(!column.Width.IsAbsolute) continue;
                totalDelta += column.Width.Value - column.ActualWidth;
            }
            if(totalDelta <= 0) return delta;
            double leftover = delta;
            delta = Math.Max(delta, -totalDelta);
            for(int i = startColumnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(!column.Width.IsAbsolute) continue;
                double newWidth = column.ActualWidth - (column.Width.Value - column.ActualWidth) / totalDelta * delta;
                leftover += (newWidth - column.ActualWidth);
                column.ActualWidth = newWidth;
            }
            return leftover;
        }
        void ResizePixelColumns(int startColumnIndex, int rightIndex, double delta) {
            // Weights each pixel column by its room: MaxWidth minus ActualWidth when growing (the
            // whole delta if MaxWidth is infinite), ActualWidth minus MinWidth when shrinking.
            Func<T, double> getDelta = delta < 0 ? (x => double.IsInfinity(x.MaxWidth) ? -delta : x.MaxWidth - x.ActualWidth) : x => (x.ActualWidth - x.MinWidth);
            double totalWidth = 0;
            for(int i = startColumnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(!column.Width.IsAbsolute) continue;
                totalWidth += getDelta(column);
            }
            for(int i = startColumnIndex; i < rightIndex; i++) {
                if(totalWidth == 0) return;
                T column = VisibleColumns[i];
                if(!column.Width.IsAbsolute) continue;
                // Example: shrink 20, rooms 50 and 10: columns shrink by 16.67 and 3.33.
                double calcWidth = (column.ActualWidth) - getDelta(column) / totalWidth * delta;
                calcWidth = Math.Min(Math.Max(calcWidth, column.MinWidth), column.MaxWidth);
                if(!column.IsFixedLeft && !column.IsFixedRight) {
                    column.ActualWidth = calcWidth;
                } else {
                    // Fixed columns get a new declared pixel width instead of ActualWidth.
                    column.SetWidth(calcWidth, GridUnitType.Pixel);
                }
            }
        }
        /// <summary>
        /// Sums over non-auto columns in [columnIndex, rightIndex) how far they can shrink:
        /// ActualWidth minus MinWidth.
        /// </summary>
        double CalcMaxAvailableDelta(int columnIndex, int rightIndex) {
            double minWidth = 0, actualWidth = 0;
            for(int i = columnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(column.Width.IsAuto) continue;
                minWidth += column.MinWidth;
                actualWidth += column.ActualWidth;
            }
            return actualWidth - minWidth;
        }
        /// <summary>
        /// Returns ActualWidth minus MaxWidth over non-auto columns, the negative of their growth
        /// room, negative infinity when any MaxWidth is infinite.
        /// </summary>
        double CalcMinAvailableDelta(int columnIndex, int rightIndex) {
            double actualWidth = 0, maxWidth = 0;
            for(int i = columnIndex; i < rightIndex; i++) {
                T column = VisibleColumns[i];
                if(column.Width.IsAuto) continue;
                actualWidth += column.ActualWidth;
                maxWidth += column.MaxWidth;
            }
            return actualWidth - maxWidth;
        }
    }
}
