/*
 * Keyboard navigation for a horizontal toolbar. Left and Right step through items. Up, Down, and
 * Enter on an item that can open a dropdown activate the child navigation. All other keys fall
 * through to the base handling.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarHorizontalNavigation : ToolbarNavigationBase {
        public ToolbarHorizontalNavigation(Toolbar owner) : base(owner) {
        }
        protected override bool IsActivateChildNavigationKey(KeyEventArgs e) {
            if(e.Key == Avalonia.Input.Key.Enter)
                return ActiveItemCanOpenDropdown();
            return e.Key == Avalonia.Input.Key.Up || e.Key == Avalonia.Input.Key.Down;
        }
        public override void OnKeyDownCore(KeyEventArgs e) {
            if(e.Key == Avalonia.Input.Key.Right) {
                NavigateHorizontal(1);
                e.Handled = true;
                return;
            }
            if(e.Key == Avalonia.Input.Key.Left) {
                NavigateHorizontal(-1);
                e.Handled = true;
                return;
            }
            base.OnKeyDownCore(e);
        }
    }
}
