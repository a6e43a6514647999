/*
 * Builds the keyboard navigation grid for a page group shown in a popup and decides when focus
 * leaves it. CreateNavigationInfo fills up to four rows from the group's items panel, walking its
 * layout columns in order. Escape, or a move up from the first row, runs ActivateParentNavigation,
 * which closes the owning popup and returns selection to the parent navigation on the item that
 * opened it.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// Keyboard navigation inside a popped-up page group. Escape, or an upward move from the top
    /// row, hands focus back to the parent navigation.
    /// </summary>
    public class RibbonPopupPageGroupNavigation : RibbonNavigation {
        public RibbonPopupPageGroupNavigation(INavigatable owner) : base(owner) {
        }
        public override RibbonControl Ribbon {
            // Reaches the ribbon through the popup page group's page, so Owner must be a
            // RibbonPopupPageGroup.
            get { return ((RibbonPopupPageGroup)Owner).Page.Ribbon; }
        }
        internal override RibbonNavigationInfo CreateNavigationInfo() {
            RibbonNavigationInfo result = new RibbonNavigationInfo(this);
            AddPageGroupContent(result);
            return result;
        }
        /// <summary>
        /// Returns null because the popup has no ribbon page of its own to select.
        /// </summary>
        protected override RibbonPage GetSelectedRibbonPage() {
            return null;
        }
        public override void SelectFirst() {
            base.SelectFirst();
        }
        /// <summary>
        /// Each child goes into the row given by its layout PageGroupRow, so that value must be 0
        /// to 3 or the array lookup throws; hidden children are skipped, and a ToolbarItemGroup
        /// contributes its inner items, not itself.
        /// </summary>
        protected internal virtual void AddPageGroupContent(RibbonNavigationInfo info) {
            RibbonNavigatableRow firstPageGroupRow = new RibbonNavigatableRow { Type = RibbonNavigatableRowType.GroupRow1 };
            RibbonNavigatableRow secondPageGroupRow = new RibbonNavigatableRow { Type = RibbonNavigatableRowType.GroupRow2 };
            RibbonNavigatableRow thirdPageGroupRow = new RibbonNavigatableRow { Type = RibbonNavigatableRowType.GroupRow3 };
            RibbonNavigatableRow firstCommandRow = new RibbonNavigatableRow() { Type = RibbonNavigatableRowType.GroupRow4 };
            RibbonPageGroup pageGroup = (RibbonPageGroup)Owner;
            RibbonPageGroupItemsPanel panel = pageGroup.GroupControl.PanelCore;
            // Without a panel the info gets no rows at all.
            if (panel == null) return;
            RibbonNavigatableRow[] groupRows = new[] { firstPageGroupRow, secondPageGroupRow, thirdPageGroupRow, firstCommandRow };
            foreach (var column in panel.CurrentLayout.Columns) {
                for (int i = column.StartIndex; i < column.StartIndex + column.Count; i++) {
                    var tbitem = (ToolbarItem)panel.Children[i];
                    if (!tbitem.IsEffectivelyVisible) continue;
                    RibbonItemLayoutInfo info2 = RibbonPageGroupItemsPanel.GetLayoutInfo(tbitem);
                    if (panel.Children[i] is ToolbarItemGroup group) {
                        groupRows[info2.PageGroupRow].AddRange(group.Items);
                    }
                    else {
                        groupRows[info2.PageGroupRow].Add((INavigationItem)panel.Children[i]);
                    }
                }
            }
            // The header button always goes to the fourth row, after any items laid out there.
            if (pageGroup.IsHeaderButtonVisible) {
                groupRows[3].Add(pageGroup.HeaderButton);
            }
            // Empty rows are dropped, so row indexes in the info are compacted; with only rows 1
            // and 3 filled they become rows 0 and 1.
            foreach (var group in groupRows) {
                if (group.Items.Count > 0)
                    info.AddRow(group);
            }
        }
        internal RibbonPopupPageGroup PageGroup { get { return (RibbonPopupPageGroup)Owner; } }
        /// <summary>
        /// Closes the popup first, then marks the parent as focusing navigatables before making the
        /// popup's owner item active, so focus lands on that item; RestoreSelection runs even when
        /// the owner is not an INavigationItem.
        /// </summary>
        private void ActivateParentNavigation() {
            IPopup op = PageGroup.OwnerPopup;
            op.ClosePopup();
            NavigationBase nav = ParentNavigation;
            if (nav != null) {
                INavigationItem item = op.PopupOwner as INavigationItem;
                if (item != null) {
                    if (nav.SelectionManager != null)
                        nav.SelectionManager.FocusNavigatable = true;
                    nav.ActiveItem = item;
                }
                nav.RestoreSelection();
            }
        }
        public override void OnKeyDownCore(KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                ActivateParentNavigation();
                return;
            }
            base.OnKeyDownCore(e);
        }
        /// <summary>
        /// Row 0 is the first non-empty row added, not necessarily GroupRow1; downward moves and
        /// moves from lower rows go to the base logic.
        /// </summary>
        protected override void NavigateVertical(RibbonNavigationInfo info, NavigationPosition pos, int delta) {
            // An upward move from the first row leaves the popup.
            if (pos.Row == 0 && delta < 0) {
                ActivateParentNavigation();
            }
            else {
                base.NavigateVertical(info, pos, delta);
            }
        }
    }
}
