/*
 * Lays out docked toolbars in rows for a container panel and turns drag points into row, column
 * and position targets. Calculate renumbers rows, groups toolbar infos into row infos, measures
 * each toolbar against the space left by its successors' minimum sizes, and sums the rows into
 * DesiredSize. Arrange then stacks the rows along the secondary axis, clamps each toolbar along
 * the primary axis and copies the results back with ApplyToolbarsInfo. Arrange and the drop
 * queries work on the LayoutInfo from the latest Calculate, which is empty before the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarContainerPanelLayoutCalculator {
        private OrientationHelper orientation;
        /// <summary>
        /// Replaced by a new instance on each Calculate, so a reference taken before that still
        /// holds the old rows.
        /// </summary>
        public ToolbarContainerLayoutInfo LayoutInfo { get; protected set; } = new ToolbarContainerLayoutInfo();
        public ToolbarContainerPanelLayoutCalculator(ToolbarContainerLayoutPanel panel, List<ToolbarLayoutInfo> toolbars) {
            this.Toolbars = toolbars;
            this.Panel = panel;
            this.orientation = OrientationHelper.Create(Panel.IsVertical);
        }
        public ToolbarContainerLayoutPanel Panel { get; }
        /// <summary>
        /// The caller's list itself, so NormalizeRows reorders it and rewrites its Row values in
        /// place.
        /// </summary>
        public List<ToolbarLayoutInfo> Toolbars { get; protected set; }
        /// <summary>
        /// Sorts with MxToolbarPositionComparer, gives every stretched toolbar a row of its own,
        /// then renumbers rows from 0 without gaps. Example: rows 0, 0, 1 with the middle toolbar
        /// stretched; at index 1 it bumps itself and later toolbars to 0, 1, 2, at index 2 its
        /// stretched predecessor bumps the rest to 0, 1, 3, and renumbering gives 0, 1, 2.
        /// </summary>
        protected void NormalizeRows() {
            Toolbars.Sort(new MxToolbarPositionComparer());
            for(int i = 0; i < Toolbars.Count; i++) {
                if(i > 0 && Toolbars[i-1].StretchToolbar) {
                    for(int k = i; k < Toolbars.Count; k++) {
                        Toolbars[k].Row++;
                    }
                }
                if(Toolbars[i].StretchToolbar) {
                    for(int k = i; k < Toolbars.Count; k++) {
                        Toolbars[k].Row++;
                    }
                }
            }
            // Groups follow first appearance in the sorted list, so renumbering keeps that order
            // while closing the gaps left by the increments above.
            var rows = from t in Toolbars
                       group t by t.Row;
            int row = 0;
            foreach(var rowToolbars in rows) {
                foreach(var toolbarInfo in rowToolbars)
                    toolbarInfo.Row = row;
                row++;
            }
        }
        /// <summary>
        /// Positions rows and toolbars from the measured sizes, calls each toolbar's Arrange with
        /// the full final size, then copies the layout back to the toolbars.
        /// </summary>
        public virtual void Arrange(Size finalSize) {
            LayoutRows(finalSize, false);
            for(int i = 0; i < LayoutInfo.Rows.Count; i++) {
                ToolbarLayoutRowInfo rowInfo = LayoutInfo.Rows[i];
                for(int k = 0; k < rowInfo.Toolbars.Count; k++) {
                    {
                        rowInfo.Toolbars[k].Arrange(finalSize);
                    }
                }
            }
            LayoutInfo.ApplyToolbarsInfo();
        }
        protected OrientationHelper Orientation {
            get {
                if(orientation == null)
                    orientation = OrientationHelper.Create(Panel.IsVertical);
                return orientation;
            }
        }
        /// <summary>
        /// Each row starts on the secondary axis where the previous row's secondary size ends.
        /// </summary>
        void LayoutRows(Size availableSize, bool measure) {
            double coor = 0;
            for(int i = 0; i < LayoutInfo.Rows.Count; i++) {
                ArrangeRow(coor, Orientation.Primary(availableSize), LayoutInfo.Rows[i], measure);
                coor += Orientation.Secondary(LayoutInfo.Rows[i].Size);
            }
        }
        /// <summary>
        /// In measure mode only CalcSize runs; in arrange mode the row is widened to the full
        /// primary size and each toolbar is clamped between the end of the previous visible toolbar
        /// and the room its successors need.
        /// </summary>
        protected virtual void ArrangeRow(double secondaryCoor, double primarySize, ToolbarLayoutRowInfo row, bool measure) {
            row.CalcSize();
            if(measure)
                return;
            Point pt = CreatePoint(0, secondaryCoor);
            Size sz = CreateSize(primarySize, Orientation.Secondary(row.Size));
            row.Size = sz;
            row.Bounds = new Rect(pt, sz);

            // If any toolbar in the row is cropped, stored positions are ignored and every toolbar
            // is packed toward the start as far as the clamps allow.
            bool isCropped = row.Toolbars.FirstOrDefault(t => t.Toolbar != null && t.Toolbar.IsCropped) != null;
            double rowWidth = primarySize;
            for(int i = 0; i < row.Toolbars.Count; i++) {
                ToolbarLayoutInfo info = row.Toolbars[i];
                double position = isCropped ? 0 : info.Position;
                double minOffset = row.CalcMinPrimaryCoorForToolbar(i);
                double maxOffset = rowWidth - row.CalcRemainToolbarWidth(i);
                // Example: a 300-wide row, a 100-wide toolbar at 150 and successors 120 wide give
                // maxOffset 180; 250 overflows, so the position becomes 80, and a previous toolbar
                // ending at 90 then lifts it to 90 because the lower bound is applied last.
                if(position + info.PrimarySize > maxOffset) {
                    position = maxOffset - info.PrimarySize;
                }
                position = Math.Max(minOffset, position);
                row.Toolbars[i].Location = CreatePoint(position, secondaryCoor);
            }
        }
        protected Point CreatePoint(double primaryCoor, double secondaryCoor) {
            if(Panel.IsVertical)
                return new Point(secondaryCoor, primaryCoor);
            return new Point(primaryCoor, secondaryCoor);
        }
        /// <summary>
        /// Measure pass: rebuilds LayoutInfo, measures every toolbar and sets DesiredSize to the
        /// longest row on the primary axis and the sum of row sizes on the secondary axis.
        /// </summary>
        public void Calculate(Size availableSize) {
            NormalizeRows();
            LayoutInfo = new ToolbarContainerLayoutInfo();
            InitializeLayoutInfo(availableSize);
            for(int i = 0; i < LayoutInfo.Rows.Count; i++) {
                ToolbarLayoutRowInfo rowInfo = LayoutInfo.Rows[i];
                // Minimum sizes are needed first, because GetToolbarAvailableSize subtracts the
                // MinSize of every later toolbar in the row.
                rowInfo.CalcToolbarMinSize(availableSize);
                Size size = availableSize;
                for(int k = 0; k < rowInfo.Toolbars.Count; k++) {
                    {
                        ToolbarLayoutInfo info = rowInfo.Toolbars[k];
                        if(info.Toolbar != null) {
                            // Example: 500 available and later minimum widths of 80 and 60 offer
                            // this toolbar 360; a toolbar that may not shrink is measured at its
                            // MinSize instead.
                            Size toolbarSize = rowInfo.GetToolbarAvailableSize(size, k);
                            if(info.Toolbar.AllowShrinkToolbar == false)
                                info.Measure(info.MinSize);
                            else
                                info.Measure(toolbarSize);
                            info.Toolbar.UpdateCustomizationButtonVisibility();
                            info.Toolbar.ResetNavigatableList();
                            // Subtracts the primary size the toolbar now reports, so the next
                            // toolbar is offered only what is left.
                            double width = Orientation.Primary(size) - Orientation.Primary(info.Size);
                            double height = Orientation.Secondary(size);
                            size = CreateSize(width, height);
                        }
                    }
                }
            }
            LayoutRows(availableSize, true);
            double primarySize = LayoutInfo.Rows.Count == 0 ? 0 : LayoutInfo.Rows.Max(r => Orientation.Primary(r.Size));
            double secondarySize = LayoutInfo.Rows.Count == 0 ? 0 : LayoutInfo.Rows.Sum(r => Orientation.Secondary(r.Size));
            LayoutInfo.DesiredSize = CreateSize(primarySize, secondarySize);
        }
        protected Size CreateSize(double primarySize, double secondarySize) {
            if(Panel.IsVertical)
                return new Size(secondarySize, primarySize);
            return new Size(primarySize, secondarySize);
        }
        /// <summary>
        /// Infos without a Toolbar are left out of the row model entirely.
        /// </summary>
        protected virtual void InitializeLayoutInfo(Size availbleSize) {
            for(int i = 0; i < Toolbars.Count; i++) {
                ToolbarLayoutInfo info = Toolbars[i];
                if(info.Toolbar != null) {
                    if(ShouldStartNewRow(info, availbleSize)) {
                        ToolbarLayoutRowInfo rowInfo = new ToolbarLayoutRowInfo(availbleSize, Panel.IsVertical);
                        LayoutInfo.Add(rowInfo);
                    }
                    LayoutInfo.Rows.Last().Add(info);
                }
            }
        }
        /// <summary>
        /// A row starts for the first toolbar and whenever its Row differs from the last row's Row,
        /// which ToolbarContainerLayoutInfo.Add sets to that row's index.
        /// </summary>
        protected virtual bool ShouldStartNewRow(ToolbarLayoutInfo info, Size rowAvailSize) {
            if(LayoutInfo.Rows.Count == 0)
                return true;
            return info.Row != LayoutInfo.Rows.Last().Row;
        }

        public void UpdateLayoutInfo(Toolbar toolbar, Point point, Point offset) {
            if(toolbar.DockType != MxToolbarDockType.Floating)
                UpdateDockedBarLayoutInfo(toolbar, point, offset);
        }
        /// <summary>
        /// Every toolbar info is applied even when no target is found; the dragged toolbar's Row,
        /// Position and Column change only when one is.
        /// </summary>
        protected virtual void UpdateDockedBarLayoutInfo(Toolbar toolbar, Point point, Point offset) {
            ToolbarLayoutInfo layoutInfo = UpdateLayoutInfoCore(toolbar, point, offset);
            foreach(var toolbarInfo in Toolbars) {
                toolbarInfo.ApplyInfo();
            }
            if(layoutInfo != null) {
                toolbar.Row = layoutInfo.Row;
                toolbar.Position = layoutInfo.Position;
                toolbar.Column = layoutInfo.Column;
            }
        }
        /// <summary>
        /// Returns a placeholder info without a toolbar whose Row marks where a new row would go:
        /// before the first row, after the last (from the last row's inner near edge on), or in the
        /// gap between two rows. Inside a row or with no rows, Row keeps its default.
        /// </summary>
        public ToolbarLayoutInfo InserRowAtPoint(Point point) {
            var rows = LayoutInfo.Rows;
            double coor = Orientation.Secondary(point);
            if(rows.Count == 0)
                return new ToolbarLayoutInfo(null, Panel);
            if(coor <= Orientation.SecondaryNear(rows[0].InnerBounds))
                return new ToolbarLayoutInfo(null, Panel) { Row = LayoutInfo.Rows[0].Row - 1 };
            if(coor >= Orientation.SecondaryNear(rows[rows.Count - 1].InnerBounds))
                return new ToolbarLayoutInfo(null, Panel) { Row = LayoutInfo.Rows[LayoutInfo.Rows.Count - 1].Row + 1 };
            // Checks the gap after each row; a point above row 0's inner bounds was handled above.
            for(int i = 0; i < rows.Count - 1; i++) {
                ToolbarLayoutRowInfo rr1 = rows[i];
                ToolbarLayoutRowInfo rr2 = rows[i + 1];
                if(coor >= Orientation.SecondaryFar(rr1.InnerBounds) && coor <= Orientation.SecondaryNear(rr2.InnerBounds)) {
                    // Later rows are renumbered in the live LayoutInfo, so the returned Row is no
                    // longer used by an existing row.
                    IncrementRowIndex(rows, i + 1);
                    return new ToolbarLayoutInfo(null, Panel) { Row = rows[i].Row + 1 };
                }
            }
            return new ToolbarLayoutInfo(null, Panel);
        }
        void IncrementRowIndex(List<ToolbarLayoutRowInfo> rows, int start) {
            for(int i = start; i < rows.Count; i++) {
                rows[i].Row += 1;
            }
        }
        /// <summary>
        /// Only points inside a row's inner bounds count; the 4-unit margins and points outside all
        /// rows give null.
        /// </summary>
        public ToolbarLayoutInfo GetLayoutInfoByPoint(Point point) {
            ToolbarLayoutRowInfo rowInfo = LayoutInfo.Rows.FirstOrDefault(r => r.InnerBounds.Contains(point));
            if(rowInfo == null)
                return null;

            ToolbarLayoutInfo info = new ToolbarLayoutInfo(null, Panel);
            info.Row = rowInfo.Row;
            info.Column = 0;
            info.Position = (int)Orientation.Primary(point);
            // A row holding one stretched toolbar takes no others, so the target moves to the next
            // row.
            if(rowInfo.HasStretchedToolbar) {
                info.Row++;
                return info;
            }
            // A point in a toolbar's first half gives that toolbar's Column minus one, before it
            // or in its second half its Column, and past every toolbar the last Column plus one.
            for(int i = 0; i < rowInfo.Toolbars.Count; i++) {
                ToolbarLayoutInfo rect = rowInfo.Toolbars[i];
                if(info.Position >= rect.Near && info.Position < rect.Middle) {
                    info.Column = rect.Column - 1;
                    break;
                }
                else {
                    if(info.Position < rect.Far) {
                        info.Column = rect.Column;
                        break;
                    }
                    info.Column = rect.Column + 1;
                }
            }
            return info;
        }
        /// <summary>
        /// Chooses where a dragged toolbar lands: row 0 of an empty panel, a new row next to its
        /// old one, its own row while the point stays near it, or a slot in the row under the
        /// point; null when no row contains the point.
        /// </summary>
        public ToolbarLayoutInfo UpdateLayoutInfoCore(Toolbar toolbar, Point point, Point offset) {
            ToolbarLayoutInfo info = LayoutInfo.GetInfo(toolbar);
            if(LayoutInfo.Rows.Count == 0) {
                if(DropAreaBounds.Contains(point)) {
                    return new ToolbarLayoutInfo(null, Panel) { Row = 0, Column = 0, Position = (int)Orientation.Primary(point) };
                }
            }
            ToolbarLayoutRowInfo focusedRow = LayoutInfo.Rows.FirstOrDefault(r => r.Bounds.Contains(point));
            if(focusedRow == null)
                return null;
            // A toolbar sharing its row that is dragged onto the row directly above or below gets
            // a new row between the two; a toolbar alone in its row skips this.
            if(info != null && focusedRow.Row == info.Row - 1 && info.RowInfo != null && info.RowInfo.Toolbars.Count > 1)
                return InsertNewRowAfter(focusedRow, info);
            if(info != null && focusedRow.Row == info.Row + 1 && info.RowInfo != null && info.RowInfo.Toolbars.Count > 1)
                return InsertNewRowBefore(focusedRow, info);
            if(info != null && info.RowInfo != null) {
                // OuterDropBounds reaches 10 units past the own row, so the toolbar keeps its row
                // until the point clearly leaves it, even over a neighbouring row's edge.
                if(info.RowInfo.OuterDropBounds.Contains(point)) {
                    focusedRow = info.RowInfo;
                }
            }
            if(focusedRow.HasStretchedToolbar) {
                return CalcDropLayoutInfoInStretchedRow(focusedRow, toolbar, point, offset);
            }
            return CalcDropLayoutInfoInSimpleRow(focusedRow, toolbar, point, offset);
        }
        /// <summary>
        /// The new row keeps the existing row's primary size; afterwards all rows and columns are
        /// renumbered by list position.
        /// </summary>
        protected virtual ToolbarLayoutInfo InsertNewRow(int index, ToolbarLayoutRowInfo rowInfo, ToolbarLayoutInfo toolbarInfo) {
            ToolbarLayoutRowInfo newRow = new ToolbarLayoutRowInfo(rowInfo.Size, rowInfo.IsVertical);
            newRow.Add(toolbarInfo);
            LayoutInfo.Rows.Insert(index, newRow);
            LayoutInfo.NormalizeRows();

            return toolbarInfo;
        }
        protected virtual ToolbarLayoutInfo InsertNewRowBefore(ToolbarLayoutRowInfo rowInfo, ToolbarLayoutInfo toolbarInfo) {
            int index = LayoutInfo.Rows.IndexOf(rowInfo);
            return InsertNewRow(index, rowInfo, toolbarInfo);
        }
        protected virtual ToolbarLayoutInfo InsertNewRowAfter(ToolbarLayoutRowInfo rowInfo, ToolbarLayoutInfo toolbarInfo) {
            int index = LayoutInfo.Rows.IndexOf(rowInfo);
            return InsertNewRow(index + 1, rowInfo, toolbarInfo);
        }
        ToolbarLayoutInfo CalcDropLayoutInfoInSimpleRow(ToolbarLayoutRowInfo rowInfo, Toolbar toolbar, Point point, Point offset) {
            double formCoor = Orientation.Primary(point);
            double offsetPrimaryCoor = Orientation.Primary(offset);
            var formRect = rowInfo.Toolbars.FirstOrDefault(info => info.Toolbar == toolbar);
            var formToolbarIndex = formRect == null ? -1 : rowInfo.Toolbars.IndexOf(formRect);
            double minPos = formToolbarIndex == -1 ? 0 : rowInfo.CalcMinPrimaryCoorForToolbar(formToolbarIndex);
            // Subtracting the grab offset gives the toolbar's leading edge; a toolbar already in
            // this row may not start before the end of its previous visible neighbour.
            double pos = formCoor - offsetPrimaryCoor;
            double targetPosition = Math.Max(minPos, pos);

            for(int i = 0; i < rowInfo.Toolbars.Count; i++) {
                ToolbarLayoutInfo info = rowInfo.Toolbars[i];
                if(info.Toolbar == null || info.Toolbar == toolbar)
                    continue;

                double near = info.Near;
                double middle = info.Middle;
                double far = info.Far;

                // Anywhere before a toolbar's middle inserts before it, its second half inserts
                // after it, and past all toolbars appends.
                if(formCoor < near) {
                    return InsertToolbar(rowInfo, toolbar, i, targetPosition);
                }
                if(formCoor >= near && formCoor < middle) {
                    return InsertToolbar(rowInfo, toolbar, i, targetPosition);
                }
                if(formCoor >= middle && formCoor < far) {
                    return InsertToolbar(rowInfo, toolbar, i + 1, targetPosition);
                }
            }
            return InsertToolbar(rowInfo, toolbar, rowInfo.Toolbars.Count, targetPosition);
        }

        /// <summary>
        /// A toolbar not yet in the row gets a placeholder info without a Toolbar at insertBefore;
        /// one already there keeps its list index and only its Position changes. Columns are then
        /// renumbered and the position is truncated to an int.
        /// </summary>
        protected ToolbarLayoutInfo InsertToolbar(ToolbarLayoutRowInfo rowInfo, Toolbar toolbar, int insertBefore, double position) {
            ToolbarLayoutInfo info = rowInfo.GetInfo(toolbar);
            if(info == null) {
                info = new ToolbarLayoutInfo(null, Panel) { Row = rowInfo.Row, Column = insertBefore, Position = (int)position };
                rowInfo.Toolbars.Insert(insertBefore, info);
            }
            info.Position = (int)position;
            rowInfo.NormalizeColumns();
            return info;
        }
        /// <summary>
        /// A stretched row never takes a second toolbar: one coming from below gets a new row
        /// before it, otherwise after it.
        /// </summary>
        protected virtual ToolbarLayoutInfo CalcDropLayoutInfoInStretchedRow(ToolbarLayoutRowInfo rowInfo, Toolbar toolbar, Point point, Point offset) {
            ToolbarLayoutInfo info = LayoutInfo.GetInfo(toolbar);
            if(info == null)
                return CalcDropLayoutInfoInSimpleRow(rowInfo, toolbar, point, offset);
            if(info.Row > rowInfo.Row)
                return InsertNewRowBefore(rowInfo, info);
            return InsertNewRowAfter(rowInfo, info);
        }
        /// <summary>
        /// With no toolbars the bounds grow 4 units on every side, so an empty panel of little or
        /// no size still takes a drop.
        /// </summary>
        public Rect DropAreaBounds {
            get {
                Rect bounds = Panel.Bounds;
                if(Toolbars.Count == 0) {
                    bounds = bounds.Inflate(4);
                }
                return bounds;
            }
        }
        /// <summary>
        /// An empty toolbar is itself the target; otherwise the point, mapped into the toolbar's
        /// LayoutPanel, resolves to the first item when before it, the item it hits (After past its
        /// midpoint), or After the last item when it hits none. No match gives default.
        /// </summary>
        public ToolbarItemDropTargetInfo GetItemDropInfo(Point pos) {
            foreach(var row in LayoutInfo.Rows) {
                if(row.Bounds.Contains(pos)) {
                    foreach(var toolbarInfo in row.Toolbars) {
                        if(toolbarInfo.Bounds.Contains(pos)) {
                            if(toolbarInfo.Toolbar?.LayoutPanel != null) {
                                ToolbarItemDropTargetInfo info = new ToolbarItemDropTargetInfo() { Toolbar = toolbarInfo.Toolbar, Type = ToolbarItemDropTargetType.Toolbar };
                                if(toolbarInfo.Toolbar.Items.Count == 0)
                                    return info;
                                info.Type = ToolbarItemDropTargetType.Item;
                                // TranslatePoint gives null when the two visuals share no tree,
                                // and Container may be null; then no item target comes from this
                                // toolbar.
                                var mapPosition = Panel.Container?.TranslatePoint(pos, toolbarInfo.Toolbar.LayoutPanel);
                                if(mapPosition != null) {
                                    var primaryCoor = Orientation.Primary(mapPosition.Value);
                                    if(primaryCoor < Orientation.Primary(toolbarInfo.Toolbar.Items[0].Bounds.Position)) {
                                        info.Item = toolbarInfo.Toolbar.Items[0];
                                        return info;
                                    }
                                    for(int i = 0; i < toolbarInfo.Toolbar.Items.Count; i++) {
                                        var item = toolbarInfo.Toolbar.Items[i];
                                        if(item.Bounds.Contains(mapPosition.Value)) {
                                            info.Item = item;
                                            if(primaryCoor > Orientation.Primary(item.Bounds.Position) + Orientation.Primary(item.Bounds.Size) / 2) {
                                                info.Position = DropTargetPosition.After;
                                            }
                                            return info;
                                        }
                                    }
                                    info.Item = toolbarInfo.Toolbar.Items[toolbarInfo.Toolbar.Items.Count - 1];
                                    info.Position = DropTargetPosition.After;
                                    return info;
                                }
                            }
                        }
                    }
                }
            }
            return default;
        }
    }
    public class ToolbarContainerLayoutInfo {
        public List<ToolbarLayoutRowInfo> Rows { get; } = new List<ToolbarLayoutRowInfo>();
        public Size DesiredSize { get; internal set; }
        public void Add(ToolbarLayoutRowInfo row) {
            row.Row = Rows.Count;
            Rows.Add(row);
        }
        public ToolbarLayoutInfo GetInfo(Toolbar toolbar) {
            for(int i = 0; i < Rows.Count; i++) {
                var row = Rows[i];
                ToolbarLayoutInfo info = row.GetInfo(toolbar);
                if(info != null)
                    return info;
            }
            return null;
        }
        /// <summary>
        /// Rows are renumbered by list index and toolbars by index within their row, after rows are
        /// inserted during a drag.
        /// </summary>
        public void NormalizeRows() {
            for(int i = 0; i < Rows.Count; i++) {
                Rows[i].Row = i;
                Rows[i].NormalizeColumns();
            }
        }
        public void ApplyToolbarsInfo() {
            for(int i = 0; i < Rows.Count; i++) {
                for(int k = 0; k < Rows[i].Toolbars.Count; k++) {
                    Rows[i].Toolbars[k].ApplyInfo();
                }
            }
        }
    }
    public class ToolbarLayoutRowInfo {
        /// <summary>
        /// OuterDropBounds grows Bounds by 10 on each side and InnerBounds shrinks it by 4; the
        /// inner margins count as gaps between rows.
        /// </summary>
        const int OuterBoundsIndent = 10;
        const int InnerBoundsIndent = 4;
        public List<ToolbarLayoutInfo> Toolbars { get; } = new List<ToolbarLayoutInfo>();
        public ToolbarLayoutRowInfo(Size size, bool isVertical) {
            IsVertical = isVertical;
            Size = CreateSize(Primary(size), 0);
        }
        public bool IsVertical {
            get;
            private set;
        }
        public bool HasToolbars { get { return Toolbars.Count > 0; } }
        public int Row { get; set; }
        public Size Size { get; set; }
        public Rect Bounds { get; set;}
        /// <summary>
        /// True only when the row holds exactly one toolbar and that one stretches.
        /// </summary>
        public bool HasStretchedToolbar {
            get { return Toolbars.Count == 1 && Toolbars[0].StretchToolbar; }
        }
        public Rect OuterDropBounds { get { return Bounds.Inflate(OuterBoundsIndent); } }
        public Rect InnerBounds { get { return Bounds.Inflate(-InnerBoundsIndent); } }
        public double PrimarySize { get { return IsVertical ? Size.Height : Size.Width; } }
        public double SecondarySize { get { return IsVertical ? Size.Width : Size.Height; } }
        public void Add(ToolbarLayoutInfo info) {
            Toolbars.Add(info);
            info.RowInfo = this;
        }
        public void Insert(int index, ToolbarLayoutInfo info) {
            Toolbars.Insert(index, info);
            info.RowInfo = this;
        }
        /// <summary>
        /// Sums along the primary axis and takes the largest across it: horizontal toolbars 100x30
        /// and 80x40 give 180x40. In the vertical branch the local names are swapped, but Width
        /// still gets the largest width and Height the sum.
        /// </summary>
        public void CalcSize() {
            double primarySize = 0;
            double secondarySize = 0;
            for(int i = 0; i < Toolbars.Count; i++) {
                if(IsVertical) {
                    primarySize = Math.Max(primarySize, Toolbars[i].Size.Width);
                    secondarySize += Toolbars[i].Size.Height;
                }
                else {
                    secondarySize = Math.Max(secondarySize, Toolbars[i].Size.Height);
                    primarySize += Toolbars[i].Size.Width;
                }
            }
            this.Size = new Size(primarySize, secondarySize);
        }

        /// <summary>
        /// Infos without a Toolbar keep an empty MinSize.
        /// </summary>
        internal void CalcToolbarMinSize(Size availSize) {
            for(int i = 0; i < Toolbars.Count; i++) {
                Toolbars[i].MinSize = new Size();
                Toolbar toolbar = Toolbars[i].Toolbar;
                if(toolbar != null) {
                    try {
                        toolbar.MeasureMode = ToolbarMeasureMode.Minimal;
                        Size size = availSize;
                        if(Toolbars[i].AllowShrink == false)
                            size = CreateSize(10000, Secondary(availSize));
                        Toolbars[i].MinSize = Toolbars[i].Measure(size);
                        Utils.MxLayoutHelper.InvalidateMeasure(toolbar.LayoutPanel, toolbar);
                    }
                    finally {
                        toolbar.MeasureMode = ToolbarMeasureMode.Normal;
                    }
                }
            }
        }
        protected double Primary(Size sz) { return IsVertical ? sz.Height : sz.Width; }
        protected double Secondary(Size sz) { return IsVertical ? sz.Width : sz.Height; }
        /// <summary>
        /// The available primary extent minus the MinSize of every later toolbar, secondary
        /// unchanged; the result can go negative.
        /// </summary>
        public Size GetToolbarAvailableSize(Size availableSize, int toolbarIndex) {
            double primary = 0;
            for(int i = toolbarIndex + 1; i < Toolbars.Count; i++) {
                primary += Primary(Toolbars[i].MinSize);
            }
            double newPrimary = Primary(availableSize) - primary;
            double newSecondary = Secondary(availableSize);
            return CreateSize(newPrimary, newSecondary);
        }
        protected Size CreateSize(double primarySize, double secondarySize) {
            if(IsVertical)
                return new Size(secondarySize, primarySize);
            return new Size(primarySize, secondarySize);
        }
        /// <summary>
        /// The end of the nearest earlier toolbar whose Toolbar is visible, or 0 for the first
        /// toolbar or when none is visible.
        /// </summary>
        public double CalcMinPrimaryCoorForToolbar(int toolbarIndex) {
            if(toolbarIndex == 0)
                return 0;
            for(int i = toolbarIndex - 1; i >= 0; i--) {
                var minTool = Toolbars[i];
                if(minTool.Toolbar != null && minTool.Toolbar.IsVisible)
                    return minTool.PrimaryCoor + minTool.PrimarySize;
            }
            return 0;
        }
        /// <summary>
        /// Hidden toolbars are included in the sum.
        /// </summary>
        public double CalcRemainToolbarWidth(int toolbarIndex) {
            double res = 0;
            for(int i = toolbarIndex + 1; i < Toolbars.Count; i++) {
                res += Toolbars[i].PrimarySize;
            }
            return res;
        }
        protected internal virtual void NormalizeColumns() {
            for(int i = 0; i < Toolbars.Count; i++) {
                Toolbars[i].Column = i;
            }
        }
        protected internal ToolbarLayoutInfo GetInfo(Toolbar toolbar) {
            return Toolbars.FirstOrDefault(info => info.Toolbar == toolbar);
        }
    }
    /// <summary>
    /// A null on either side counts as equal; otherwise ToolbarLayoutInfo.Compare decides.
    /// </summary>
    public class MxToolbarPositionComparer : IComparer<ToolbarLayoutInfo> {
        public int Compare(ToolbarLayoutInfo x, ToolbarLayoutInfo y) {
            if(x == null || y == null)
                return 0;
            return x.Compare(y);
        }
    }
}
