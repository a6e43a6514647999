/*
 * Keyboard navigation for a vertical toolbar. Down and Up step through items. Left, Right, and
 * Enter on an item that can open a dropdown activate the child navigation. All other keys go to
 * the base handling.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarVerticalNavigation : ToolbarNavigationBase {
        public ToolbarVerticalNavigation(Toolbar owner) : base(owner) {
        }
        protected override bool IsActivateChildNavigationKey(KeyEventArgs e) {
            if(e.Key == Avalonia.Input.Key.Enter)
                return ActiveItemCanOpenDropdown();
            return e.Key == Avalonia.Input.Key.Right || e.Key == Avalonia.Input.Key.Left;
        }
        public override void OnKeyDownCore(KeyEventArgs e) {
            if(e.Key == Avalonia.Input.Key.Down) {
                NavigateHorizontal(1);
                e.Handled = true;
                return;
            }
            if(e.Key == Avalonia.Input.Key.Up) {
                NavigateHorizontal(-1);
                e.Handled = true;
                return;
            }
            base.OnKeyDownCore(e);
        }
    }
}
