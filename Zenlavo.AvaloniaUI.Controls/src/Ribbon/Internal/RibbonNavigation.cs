/*
 * Provides keyboard navigation and key tips for a ribbon control. The ribbon's visible items are
 * modelled as an ordered list of rows: top quick access toolbar, page headers, up to four
 * page-group rows, then bottom quick access toolbar. The model is built lazily and cached in
 * navigationInfo. Arrow keys move the selection across this grid, and CurrentPos, PreferredRow and
 * each row's LastItemIndex are updated on every selection change so later moves can return to
 * remembered columns. Key tips work in two modes: page-area tips first, then panel tips once an
 * item inside a page group is selected. Escape steps back from panel tips to page tips, then ends
 * navigation.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public class RibbonNavigation : NavigationBase {
        /// <summary>
        /// Keys this navigation claims; IsNavigationKey matches the pressed key against this array.
        /// Arrow and Alt keys are handled in OnKeyDownCore, and the rest fall through to the base
        /// class.
        /// </summary>
        Key[] navigationKeys;
        /// <summary>
        /// Cached row model. Null means it is rebuilt on the next NavigationInfo access;
        /// DeactivateNavigationCore and ResetNavigationInfo clear it.
        /// </summary>
        RibbonNavigationInfo navigationInfo;
        /// <summary>
        /// Column and row index into NavigationInfo.Rows of the selected item; (-1, -1) means the
        /// item is not located in any row.
        /// </summary>
        NavigationPosition currentPos;
        /// <summary>
        /// Cached flat list behind the Items property; ResetNavigationInfo clears it together with
        /// navigationInfo.
        /// </summary>
        List<INavigationItem> items;
        public RibbonNavigation(INavigatable owner) : base(owner) {
            navigationKeys = new[] { Key.Left, Key.Right, Key.Up, Key.Down, Key.Enter, Key.Escape, Key.Tab, Key.LeftAlt, Key.RightAlt };
        }
        protected internal override bool AllowProcessKeyAfterCloseChildNavigation { get { return true; } }
        protected override bool AllowNavigateThroughNavigatable { get { return true; } }
        protected internal override bool IsNavigationKey(KeyEventArgs e) {
            return Array.Exists(navigationKeys, (item) => { return e.Key == item; });
        }
        protected internal RibbonNavigationInfo NavigationInfo {
            get {
                if (navigationInfo == null)
                    navigationInfo = CreateNavigationInfo();
                return navigationInfo;
            }
        }
        /// <summary>
        /// Returns null when there is no ribbon or no page is selected, which makes SelectFirst try
        /// its other fallbacks.
        /// </summary>
        protected virtual RibbonPage GetSelectedRibbonPage() {
            return Ribbon?.SelectedPage;
        }
        /// <summary>
        /// Picks a starting item in this order: the selected page, the application button in the
        /// pages row, the first item of GroupRow1, the first quick access toolbar item, then the
        /// first header button in GroupRow4. The rows this class builds are added only when
        /// non-empty, so Items[0] exists for them.
        /// </summary>
        public override void SelectFirst() {
            RibbonNavigatableRow pageRow = NavigationInfo.Rows.FirstOrDefault(r => r.Type == RibbonNavigatableRowType.PagesArea);
            INavigationItem navigationItem = GetSelectedRibbonPage();
            if(navigationItem == null) {
                navigationItem = pageRow != null ? pageRow.Items.FirstOrDefault(i => i is RibbonApplicationButton) : null;
            }
            if(navigationItem == null) {
                RibbonNavigatableRow pageGroupRow1 = NavigationInfo.Rows.FirstOrDefault(r => r.Type == RibbonNavigatableRowType.GroupRow1);
                navigationItem = pageGroupRow1 != null ? pageGroupRow1.Items[0] : null;
            }
            if(navigationItem == null) {
                RibbonNavigatableRow topQat = NavigationInfo.Rows.FirstOrDefault(r => r.Type == RibbonNavigatableRowType.QuickAccessToolbar);
                navigationItem = topQat != null ? topQat.Items[0] : null;
            }
            if(navigationItem == null) {
                RibbonNavigatableRow pageGroupRow4 = NavigationInfo.Rows.FirstOrDefault(r => r.Type == RibbonNavigatableRowType.GroupRow4);
                navigationItem = pageGroupRow4 != null ? pageGroupRow4.Items[0] : null;
            }
            // Clearing the pointer highlight leaves the keyboard selection as the only highlighted
            // item.
            if(navigationItem != null) {
                navigationItem.IsSelected = true;
                Select(navigationItem);
                PointerHighlightItem = null;
            }
        }
        /// <summary>
        /// Records where the new item sits and stores its column as the row's LastItemIndex, so a
        /// later vertical move back into this row returns to the same column. PreferredRow is only
        /// filled when it is still -1 after a reset, because NavigateVertical manages it otherwise.
        /// </summary>
        protected override void OnSelectedItemChanged() {
            base.OnSelectedItemChanged();
            if(SelectedItem != null) {
                CurrentPos = GetItemPosition(SelectedItem);
                NavigationInfo.Rows[CurrentPos.Row].LastItemIndex = CurrentPos.Column;
                if(PreferredRow == -1)
                    PreferredRow = CurrentPos.Row;
            }
            // While key tips are showing, moving to a page or a panel item switches to the
            // matching key tip set.
            if(Ribbon.IsKeyTipsActivated)
                CheckActivateKeyTips(SelectedItem);
        }
        /// <summary>
        /// Selects which items GetKeyTipItems returns. Any value other than Page or Panel yields an
        /// empty list.
        /// </summary>
        public RibbonKeyTipMode KeyTipMode { get; set; }
        protected override IList<INavigationItem> GetKeyTipItems() {
            switch(KeyTipMode) {
                case RibbonKeyTipMode.Page:
                    return GetPageAreaKeyTipItems();
                case RibbonKeyTipMode.Panel:
                    return GetPanelAreaKeyTipItems();
                default:
                    return new List<INavigationItem>();
            }
        }
        /// <summary>
        /// Panel-mode tips cover every item in the page-group rows plus the group header buttons,
        /// which live in the GroupRow4 row.
        /// </summary>
        IList<INavigationItem> GetPanelAreaKeyTipItems() {
            var result = new List<INavigationItem>();
            foreach(var pageGroupRow in NavigationInfo.PageGroupRows) {
                result.AddRange(pageGroupRow.Items);
            }
            var headerButtonsRow = NavigationInfo.Rows.FirstOrDefault(r => r.Type == RibbonNavigatableRowType.GroupRow4);
            if(headerButtonsRow != null)
                result.AddRange(headerButtonsRow.Items);
            return result;
        }
        /// <summary>
        /// Page-mode tips cover the quick access toolbar only when it is shown above the ribbon,
        /// followed by the page headers row. A bottom toolbar gets no page-mode tips.
        /// </summary>
        IList<INavigationItem> GetPageAreaKeyTipItems() {
            var result = new List<INavigationItem>();
            if(Ribbon.IsQuickAccessToolbarVisible && Ribbon.QuickAccessToolbarLocation == QuickAccessToolbarLocation.Top)
                result.AddRange(GetKeyTips(RibbonNavigatableRowType.QuickAccessToolbar));
            result.AddRange(GetKeyTips(RibbonNavigatableRowType.PagesArea));
            return result;
        }
        /// <summary>
        /// A page selection shows page-area tips. An item located inside the ribbon panel shows
        /// panel tips. Anything else leaves the current tips unchanged.
        /// </summary>
        void CheckActivateKeyTips(INavigationItem item) {
            if(item is RibbonPage) {
                ActivatePageAreaKeyTips();
                return;
            }
            if(NavigationInfo.IsItemLocatedInRibbonPanel(item))
                ActivatePanelKeyTips();
        }
        /// <summary>
        /// The mode must be set before GetKeyTipItems runs, because that method switches on
        /// KeyTipMode. Resetting first clears any typed key tip prefix and previously shown tips.
        /// </summary>
        protected internal void ActivatePanelKeyTips() {
            ResetKeyTips();
            KeyTipMode = RibbonKeyTipMode.Panel;
            KeyTipItems = GetKeyTipItems();
            ShowKeyTips();
        }
        /// <summary>
        /// Either manager may be missing, so each call is null-conditional.
        /// </summary>
        void ResetKeyTips() {
            HotKeyManager?.ResetKeyTipString();
            KeyTipManager?.ResetKeyTips();
        }
        /// <summary>
        /// Reached through SelectionManager.Manager; it is null when any link in that chain is
        /// null.
        /// </summary>
        MxHotKeyManager HotKeyManager {
            get { return SelectionManager?.Manager?.HotKeyManager; }
        }
        /// <summary>
        /// Dropping the cached model makes the next activation rebuild rows from the ribbon's
        /// layout at that time.
        /// </summary>
        protected override void DeactivateNavigationCore(bool restoreFocus) {
            base.DeactivateNavigationCore(restoreFocus);
            navigationInfo = null;
            HotKeyManager?.DeactivateKeyTips();
        }
        void ActivatePageAreaKeyTips() {
            ResetKeyTips();
            KeyTipMode = RibbonKeyTipMode.Page;
            KeyTipItems = GetKeyTipItems();
            ShowKeyTips();
        }
        /// <summary>
        /// Only flags each collected item; the items themselves react to IsKeyTipVisible.
        /// </summary>
        void ShowKeyTips() {
            foreach(var item in KeyTipItems) {
                item.IsKeyTipVisible = true;
            }
        }
        /// <summary>
        /// Returns an empty array rather than null when the row is absent, so callers can pass the
        /// result straight to AddRange.
        /// </summary>
        IReadOnlyList<INavigationItem> GetKeyTips(RibbonNavigatableRowType rowType) {
            var row = NavigationInfo.Rows.FirstOrDefault(r => r.Type == rowType);
            if(row == null)
                return Array.Empty<INavigationItem>();
            return row.Items;
        }
        /// <summary>
        /// Alt presses are swallowed so they do not reach the base handling. Right and Down pass
        /// +1, and Left and Up pass -1, where -1 on the vertical axis means the row above.
        /// </summary>
        public override void OnKeyDownCore(KeyEventArgs e) {
            if(e.Key == Key.LeftAlt || e.Key == Key.RightAlt) {
                e.Handled = true;
                return;
            }
            if(e.Key == Key.Right) {
                NavigateHorizontal(1);
                e.Handled = true;
                return;
            }
            if(e.Key == Key.Left) {
                NavigateHorizontal(-1);
                e.Handled = true;
                return;
            }
            if(e.Key == Key.Up) {
                NavigateVertical(-1);
                e.Handled = true;
                return;
            }
            if(e.Key == Key.Down) {
                NavigateVertical(1);
                e.Handled = true;
                return;
            }
            base.OnKeyDownCore(e);
        }
        /// <summary>
        /// IsKeyTipsActivated already checks HotKeyManager for null, so the direct call is guarded.
        /// Tips are hidden before the child navigation (for example a dropdown) takes over.
        /// </summary>
        protected internal override bool ActivateChildNavigation(INavigationItem item, bool selectChildItem) {
            if(IsKeyTipsActivated)
                HotKeyManager.HideKeyTips();
            return base.ActivateChildNavigation(item, selectChildItem);
        }
        /// <summary>
        /// Escape steps back one level: Panel mode returns to page tips, and Page mode ends ribbon
        /// navigation entirely. Only without an active key tip mode does the base behaviour run.
        /// </summary>
        protected override void OnEscape(KeyEventArgs e) {
            if(KeyTipMode == RibbonKeyTipMode.Panel) {
                ActivatePageAreaKeyTips();
                return;
            }
            if(KeyTipMode == RibbonKeyTipMode.Page) {
                Ribbon.DeactivateNavigation();
                return;
            }
            base.OnEscape(e);
        }
        /// <summary>
        /// Any arrow press hides key tips. If nothing is selected but an item is active, that item
        /// is selected first. When no item is active or its position is unknown (Row == -1), the
        /// move becomes SelectFirst, and CurrentPos and PreferredRow are re-read from the resulting
        /// selection.
        /// </summary>
        public virtual void NavigateVertical(int delta) {
            HotKeyManager?.DeactivateKeyTips();
            INavigationItem activeItem = GetActiveItem();
            CheckActivateFocusable();
            if(SelectedItem == null && activeItem != null)
                SelectionManager?.SelectItemCore(activeItem);
            if(activeItem == null || CurrentPos.Row == -1) {
                SelectFirst();
                CurrentPos = GetItemPosition(SelectionManager?.SelectedItem);
                PreferredRow = CurrentPos.Row;
            }
            else {
                NavigateVertical(NavigationInfo, CurrentPos, delta);
                PointerHighlightItem = null;
            }
        }
        /// <summary>
        /// Mirrors NavigateVertical: key tips are dropped, the active item is adopted as the
        /// selection, and SelectFirst is the fallback when no position is known.
        /// </summary>
        public override void NavigateHorizontal(int delta) {
            HotKeyManager?.DeactivateKeyTips();
            INavigationItem activeItem = GetActiveItem();
            CheckActivateFocusable();
            if(SelectedItem == null && activeItem != null)
                SelectionManager?.SelectItemCore(activeItem);
            if(activeItem == null || CurrentPos.Row == -1) {
                SelectFirst();
                CurrentPos = GetItemPosition(SelectionManager?.SelectedItem);
                PreferredRow = CurrentPos.Row;
            }
            else {
                NavigateHorizontal(NavigationInfo, CurrentPos, delta);
                PointerHighlightItem = null;
            }
        }
        /// <summary>
        /// The row index is clamped to the last row, so Down on the bottom row looks in the same
        /// row. For example, with 3 rows and pos.Row 2, min(3, 2) gives 2, and that row's
        /// LastItemIndex (just set to the current column) returns the current item.
        /// </summary>
        internal INavigationItem GetItemFromBottom(RibbonNavigationInfo info, NavigationPosition pos) {
            int nextRowIndex = Math.Min(pos.Row + 1, info.Rows.Count - 1);
            var nextRow = info.Rows[nextRowIndex];
            return GetNearestItemInRow(SelectedItem, nextRow);
        }
        /// <summary>
        /// Clamped at row 0, so Up on the first row stays in that row in the same way.
        /// </summary>
        internal INavigationItem GetItemFromTop(RibbonNavigationInfo info, NavigationPosition pos) {
            int prevRowIndex = Math.Max(0, pos.Row - 1);
            var nextRow = info.Rows[prevRowIndex];
            return GetNearestItemInRow(SelectedItem, nextRow);
        }
        /// <summary>
        /// The column of the row being left is stored first, so coming back restores it. After the
        /// move, the new row becomes PreferredRow and remembers the landing column.
        /// </summary>
        protected virtual void NavigateVertical(RibbonNavigationInfo info, NavigationPosition pos, int delta) {
            info.Rows[CurrentPos.Row].LastItemIndex = CurrentPos.Column;
            INavigationItem item = delta > 0 ? GetItemFromBottom(info, pos) : GetItemFromTop(info, pos);
            CurrentPos = GetItemPosition(item);
            PreferredRow = CurrentPos.Row;
            info.Rows[PreferredRow].LastItemIndex = CurrentPos.Column;
            SelectedItem = item;
        }
        /// <summary>
        /// A row that remembers a column reuses it, clamped to the row's length; for example,
        /// LastItemIndex 5 in a 3-item row gives index 2. Otherwise the item whose centre is
        /// closest to the given item's centre wins.
        /// </summary>
        INavigationItem GetNearestItemInRow(INavigationItem item, RibbonNavigatableRow row) {
            if(row.LastItemIndex != -1) {
                int idx = Math.Min(row.LastItemIndex, row.Items.Count - 1);
                return row.Items[idx];
            }
            var itemAnchorPoint = GetAnchorPoint(item);
            return row.Items.MinBy(i => DistanceSq(itemAnchorPoint, GetAnchorPoint(i)));
        }
        /// <summary>
        /// Squared distance keeps the same ordering as true distance without a square root.
        /// </summary>
        double DistanceSq(Point pt1, Point pt2) {
            var p = pt1 - pt2;
            return p.X * p.X + p.Y * p.Y;
        }
        /// <summary>
        /// Centre point of the item's navigation bounds.
        /// </summary>
        Point GetAnchorPoint(INavigationItem item) {
            return new Point(item.NavigationBounds.X + item.NavigationBounds.Width / 2, item.NavigationBounds.Y + item.NavigationBounds.Height / 2);
        }
        /// <summary>
        /// Page-group rows 1 to 3 use geometric search across all group rows. Other rows wrap
        /// around: with 4 items, column 3 plus 1 gives 4, which is at least Count, so it becomes 0,
        /// and column 0 minus 1 becomes 3. All remembered columns are reset, and then only this row
        /// keeps the new one.
        /// </summary>
        void NavigateHorizontal(RibbonNavigationInfo info, NavigationPosition pos, int delta) {
            RibbonNavigatableRow row = info.Rows[pos.Row];
            if(row.Type == RibbonNavigatableRowType.GroupRow1 || row.Type == RibbonNavigatableRowType.GroupRow2 || row.Type == RibbonNavigatableRowType.GroupRow3) {
                NavigateHorizontalInPageGroup(info, pos, delta);
                return;
            }
            NavigationPosition newPos = new NavigationPosition(pos.Column + delta, pos.Row);
            if(newPos.Column < 0) {
                newPos = new NavigationPosition(row.Items.Count - 1, newPos.Row);
            }
            else if(newPos.Column >= row.Items.Count) {
                newPos = new NavigationPosition(0, newPos.Row);
            }
            CurrentPos = newPos;
            SelectedItem = row.Items[newPos.Column];
            info.ResetLastIndices();
            row.LastItemIndex = CurrentPos.Column;
        }
        /// <summary>
        /// The search starts from PreferredRow rather than pos.Row, and that row's index within
        /// PageGroupRows is the tie-break preference. A null result leaves the selection unchanged,
        /// so there is no wrap-around in page groups. The new column is stored on the PreferredRow
        /// row.
        /// </summary>
        void NavigateHorizontalInPageGroup(RibbonNavigationInfo info, NavigationPosition pos, int delta) {
            var row = info.Rows[PreferredRow];
            var idx = info.PageGroupRows.IndexOf(row);
            var navigatableItem = delta > 0 ?
                GetItemFromRight(SelectedItem, info.PageGroupRows, idx) :
                GetItemFromLeft(SelectedItem, info.PageGroupRows, idx);
            if(navigatableItem == null)
                return;
            SelectedItem = navigatableItem;
            info.ResetLastIndices();
            CurrentPos = GetItemPosition(navigatableItem);
            row.LastItemIndex = CurrentPos.Column;
        }
        /// <summary>
        /// For each row, finds the nearest item whose left edge is at or beyond the current item's
        /// right edge. Across rows, the candidate with the smallest Left wins; for example, with
        /// current Right 100, candidates at Left 110 and 105 give 105. Lefts within 0.001 are ties
        /// and are settled using each item's PageGroupRow from its layout info, which requires the
        /// items to be ToolbarItem instances.
        /// </summary>
        INavigationItem GetItemFromRight(INavigationItem current, List<RibbonNavigatableRow> rows, int preferredRow) {
            INavigationItem result = null;
            foreach(var row in rows) {
                INavigationItem closestItem = null;
                double minDistance = double.PositiveInfinity;
                for(int i = 0; i < row.Items.Count; i++) {
                    INavigationItem rowItem = row.Items[i];
                    if(rowItem == current) continue;
                    if(rowItem.NavigationBounds.Left >= current.NavigationBounds.Right) {
                        var d = rowItem.NavigationBounds.Left - current.NavigationBounds.Right;
                        if(d < minDistance) {
                            minDistance = d;
                            closestItem = rowItem;
                        }
                    }
                }
                if(closestItem != null) {
                    if(result == null || result.NavigationBounds.Left > closestItem.NavigationBounds.Left)
                        result = closestItem;
                    else if(Math.Abs(result.NavigationBounds.Left - closestItem.NavigationBounds.Left) < 0.001) {
                        var info1 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)result);
                        if(preferredRow != info1.PageGroupRow) {
                            var info2 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)closestItem);
                            if(preferredRow == info2.PageGroupRow)
                                result = closestItem;
                            var info3 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)current);
                            if(info1.PageGroupRow != info3.PageGroupRow && info2.PageGroupRow == info3.PageGroupRow)
                                result = current;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Mirror of GetItemFromRight: it only considers items whose right edge is at or before the
        /// current left edge, and the candidate with the largest Right wins, using the same tie
        /// handling.
        /// </summary>
        INavigationItem GetItemFromLeft(INavigationItem current, List<RibbonNavigatableRow> rows, int preferredRow) {
            INavigationItem result = null;
            foreach(var row in rows) {
                INavigationItem closestItem = null;
                double minDistance = double.PositiveInfinity;
                for(int i = 0; i < row.Items.Count; i++) {
                    INavigationItem rowItem = row.Items[i];
                    if(rowItem == current) continue;
                    if(rowItem.NavigationBounds.Right <= current.NavigationBounds.Left) {
                        var d = current.NavigationBounds.Left - rowItem.NavigationBounds.Right;
                        if(d < minDistance) {
                            minDistance = d;
                            closestItem = rowItem;
                        }
                    }
                }
                if(closestItem != null) {
                    if(result == null || result.NavigationBounds.Right < closestItem.NavigationBounds.Right)
                        result = closestItem;
                    else if(Math.Abs(result.NavigationBounds.Right - closestItem.NavigationBounds.Right) < 0.001) {
                        var info1 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)result);
                        if(preferredRow != info1.PageGroupRow) {
                            var info2 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)closestItem);
                            if(preferredRow == info2.PageGroupRow)
                                result = closestItem;
                            var info3 = RibbonPageGroupItemsPanel.GetLayoutInfo((ToolbarItem)current);
                            if(info1.PageGroupRow != info3.PageGroupRow && info2.PageGroupRow == info3.PageGroupRow)
                                result = current;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Linear scan returning the first match as (column, row). It returns (-1, -1) for null or
        /// for an item not present in any row.
        /// </summary>
        NavigationPosition GetItemPosition(INavigationItem item) {
            if(item == null)
                return new NavigationPosition(-1, -1);
            for(int r = 0; r < NavigationInfo.Rows.Count; r++) {
                for(int c = 0; c < NavigationInfo.Rows[r].Items.Count; c++) {
                    if(NavigationInfo.Rows[r].Items[c] == item)
                        return new NavigationPosition(c, r);
                }
            }
            return new NavigationPosition(-1, -1);
        }
        /// <summary>
        /// Row index used as the origin for page-group horizontal moves. It is -1 after
        /// ResetNavigationInfo until a selection sets it.
        /// </summary>
        protected int PreferredRow { get; set; }
        protected internal NavigationPosition CurrentPos { get { return currentPos; } set { currentPos = value; } }
        /// <summary>
        /// Re-derives position, the remembered column and PreferredRow from the restored selection,
        /// then re-applies the key tip mode if tips are active.
        /// </summary>
        protected internal override void RestoreSelection() {
            base.RestoreSelection();
            CurrentPos = GetItemPosition(SelectedItem);
            NavigationInfo.Rows[CurrentPos.Row].LastItemIndex = CurrentPos.Column;
            PreferredRow = CurrentPos.Row;
            if(HotKeyManager.IsKeyTipsActivated)
                CheckActivateKeyTips(SelectedItem);
        }
        /// <summary>
        /// Enter opens child navigation only for items that can open a dropdown on Enter. Alt+Down
        /// always does.
        /// </summary>
        protected override bool IsActivateChildNavigationKey(KeyEventArgs e) {
            if(e.Key == Key.Enter)
                return ActiveItemCanOpenDropdown();
            return e.Key == Key.Down && e.KeyModifiers.HasFlag(KeyModifiers.Alt);
        }
        bool ActiveItemCanOpenDropdown() {
            INavigationItem activeItem = GetActiveItem();
            return activeItem != null && activeItem.CanOpenDropdownOnEnterKey;
        }
        /// <summary>
        /// The order of these calls fixes the row indices, and therefore the order Up and Down walk
        /// through: top toolbar, page headers, page groups, bottom toolbar.
        /// </summary>
        internal virtual RibbonNavigationInfo CreateNavigationInfo() {
            RibbonNavigationInfo result = new RibbonNavigationInfo(this);
            AddTopQuickAccessToolbar(result);
            AddPageHeadersArea(result);
            AddPageGroupsArea(result);
            AddBottomQuickAccessToolbar(result);
            return result;
        }
        /// <summary>
        /// Every visible child of the panel is cast to RibbonPageGroup. A collapsed group
        /// contributes only its popup button to GroupRow1. Otherwise, items are visited column by
        /// column and placed in the row given by their layout PageGroupRow, which indexes this
        /// four-element array, and item groups are flattened into their members. Only non-empty
        /// rows are added, in order 1 to 4.
        /// </summary>
        protected internal void AddPageGroupsArea(RibbonNavigationInfo info) {
            RibbonNavigatableRow pageGroupRow1 = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.GroupRow1 };
            RibbonNavigatableRow pageGroupRow2 = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.GroupRow2 };
            RibbonNavigatableRow pageGroupRow3 = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.GroupRow3 };
            RibbonNavigatableRow pageGroupRow4 = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.GroupRow4 };

            // Without a panel, no page-group rows are added at all.
            if(Ribbon.PanelControl?.PanelCore == null)
                return;
            RibbonNavigatableRow[] rows = new RibbonNavigatableRow[] { pageGroupRow1, pageGroupRow2, pageGroupRow3, pageGroupRow4 };
            foreach(Control item in Ribbon.PanelControl.PanelCore.Children) {
                if(!item.IsEffectivelyVisible)
                    continue;
                RibbonPageGroup pageGroup = (RibbonPageGroup)item;
                RibbonPageGroupItemsPanel panel = pageGroup.GroupControl.PanelCore;
                if(pageGroup.IsCollapsed) {
                    rows[0].Add(pageGroup.PopupButton);
                    continue;
                }
                foreach(var column in panel.CurrentLayout.Columns) {
                    for(int i = column.StartIndex; i < column.StartIndex + column.Count; i++) {
                        ToolbarItem toolbarItem = (ToolbarItem)panel.Children[i];
                        if(toolbarItem.IsEffectivelyVisible) {
                            var layoutInfo = RibbonPageGroupItemsPanel.GetLayoutInfo(toolbarItem);
                            var tig = panel.Children[i] as ToolbarItemGroup;
                            if(tig != null)
                                rows[layoutInfo.PageGroupRow].AddRange(tig.Items);
                            else
                                rows[layoutInfo.PageGroupRow].Add((INavigationItem)panel.Children[i]);
                        }
                    }
                }
                if(pageGroup.IsHeaderButtonVisible)
                    pageGroupRow4.Add(pageGroup.HeaderButton);
            }
            foreach(var group in rows) {
                if(group.Items.Count > 0)
                    info.AddRow(group);
            }
        }
        /// <summary>
        /// Row contents are the application button if shown, then each visible page, then the page
        /// header toolbar items. The row is skipped when empty.
        /// </summary>
        void AddPageHeadersArea(RibbonNavigationInfo info) {
            RibbonNavigatableRow pageRow = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.PagesArea };
            if(Ribbon.IsApplicationButtonVisible)
                pageRow.Add(Ribbon.PagesControl.ApplicationButton);
            foreach(Control item in Ribbon.PagesControl.PanelCore.Children) {
                RibbonPage page = item as RibbonPage;
                if(page != null && page.IsVisible)
                    pageRow.Add(page);
            }
            pageRow.AddRange(Ribbon.PageHeaderItemsToolbar.NavigatableList);
            if(pageRow.Items.Count > 0)
                info.AddRow(pageRow);
        }
        /// <summary>
        /// The owner passed to the constructor must be a RibbonControl, or this cast throws.
        /// </summary>
        public virtual RibbonControl Ribbon { get { return (RibbonControl)Owner; } }
        /// <summary>
        /// Built once from the current rows and then cached.
        /// </summary>
        public List<INavigationItem> Items {
            get {
                if(items == null)
                    items = GetItems();
                return items;
            }
        }
        protected internal bool IsKeyTipsActivated { get { return HotKeyManager != null && HotKeyManager.IsKeyTipsActivated; } }
        /// <summary>
        /// Keeps only ToolbarItem entries, so pages and other non-toolbar items are left out.
        /// </summary>
        List<INavigationItem> GetItems() {
            List<INavigationItem> result = new List<INavigationItem>();
            foreach(var row in NavigationInfo.Rows) {
                foreach(INavigationItem item in row.Items) {
                    if(item is ToolbarItem)
                        result.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// Adds the toolbar row here unless it is hidden or placed at the bottom.
        /// </summary>
        void AddTopQuickAccessToolbar(RibbonNavigationInfo info) {
            if(!Ribbon.IsQuickAccessToolbarVisible || Ribbon.QuickAccessToolbarLocation == QuickAccessToolbarLocation.Bottom)
                return;
            AddQuickAccessToolbar(info);
        }
        /// <summary>
        /// Adds the toolbar row at the end unless it is hidden or placed at the top.
        /// </summary>
        void AddBottomQuickAccessToolbar(RibbonNavigationInfo info) {
            if(!Ribbon.IsQuickAccessToolbarVisible || Ribbon.QuickAccessToolbarLocation == QuickAccessToolbarLocation.Top)
                return;
            AddQuickAccessToolbar(info);
        }
        /// <summary>
        /// A toolbar with no navigatable items adds no row, which keeps every added row non-empty.
        /// </summary>
        void AddQuickAccessToolbar(RibbonNavigationInfo info) {
            if(Ribbon.QuickAccessToolbar.NavigatableList.Count == 0)
                return;
            RibbonNavigatableRow quickAccessToolbarRow = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.QuickAccessToolbar };
            if(Ribbon.QuickAccessToolbar.NavigatableList.Count > 0)
                quickAccessToolbarRow.AddRange(Ribbon.QuickAccessToolbar.NavigatableList);
            info.AddRow(quickAccessToolbarRow);
        }
        /// <summary>
        /// Full reset: both caches are cleared and position and PreferredRow return to -1, so the
        /// next arrow press falls back to SelectFirst.
        /// </summary>
        public void ResetNavigationInfo() {
            items = null;
            navigationInfo = null;
            CurrentPos = new NavigationPosition(-1, -1);
            PreferredRow = -1;
        }
        /// <summary>
        /// Rebuilds only the row model; CurrentPos, PreferredRow and the cached Items list keep
        /// their values.
        /// </summary>
        public void UpdateNavigationInfo() {
            navigationInfo = CreateNavigationInfo();
        }
    }
}
