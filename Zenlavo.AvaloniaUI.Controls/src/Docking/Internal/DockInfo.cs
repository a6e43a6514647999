/*
 * Records one dock item's entry inside a parent group and its current state. State starts as
 * Unset, Enable derives it from the group's root, and Disable clears it back to Unset.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockInfo {
        public DockInfo() {
            this.State = DockInfoState.Unset;
        }
        public DockItemBase Owner
        {
            get;
            internal set;
        }
        public DockGroup? Parent
        {
            get;
            internal set;
        }
        public DockInfoState State
        {
            get;
            internal set;
        }
        public bool IsActive => State != DockInfoState.Unset;
        public void Enable() {
            State = GetActualState();
        }
        public void Disable() {
            State = DockInfoState.Unset;
        }
        /// <summary>
        /// Gives the position among the parent's entries rather than among its items, or -1 when
        /// there is no parent.
        /// </summary>
        public int GetIndex() {
            if(Parent == null)
                return -1;
            return Parent.ItemDockInfo.IndexOf(this);
        }
        /// <summary>
        /// Floating is checked before auto-hidden, so a root that matches both counts as floating.
        /// A missing parent or root gives Unset.
        /// </summary>
        DockInfoState GetActualState() {
            var root = Parent?.GetRoot();
            if(root == null)
                return DockInfoState.Unset;
            if(root.IsFloating())
                return DockInfoState.Floating;
            if(root.IsAutoHidden())
                return DockInfoState.AutoHidden;
            return DockInfoState.Docked;
        }
    }
}
