/*
 * Starts dragging the focused toolbar item once the pointer, pressed on LcCommands, moves at least
 * 5 units along either axis. Press records the position, release clears it, and each move compares
 * against it. DataContext changes swap in the new view model.
 */
using System;

using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public partial class CommandsListControl : UserControl {
        /// <summary>
        /// Press position relative to LcCommands; null means no press is active, so moves are
        /// ignored.
        /// </summary>
        Point? downPoint = null;

        public CommandsListControl() {
            InitializeComponent();
        }
        CommandsListControlViewModel ControlViewModel { get; set; }

        /// <summary>
        /// The old view model is unsubscribed before replacement; a DataContext of another type
        /// leaves ControlViewModel null.
        /// </summary>
        protected override void OnDataContextChanged(EventArgs e) {
            base.OnDataContextChanged(e);
            if (ControlViewModel != null)
                UnsubscribeEvents();

            ControlViewModel = DataContext as CommandsListControlViewModel;
            if (ControlViewModel != null)
                SubscribeEvents();
        }
        void SubscribeEvents() {
        }
        void UnsubscribeEvents() {
        }

        void LcCommands_OnPointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e) {
            downPoint = e.GetPosition(LcCommands);
        }
        void LcCommands_OnPointerReleased(object sender, Avalonia.Input.PointerReleasedEventArgs e) {
            downPoint = null;
        }
        void LcCommands_OnPointerMoved(object sender, Avalonia.Input.PointerEventArgs e) {
            if (!downPoint.HasValue)
                return;

            var p = e.GetPosition(LcCommands);
            // Press at (10,10), move to (13,16): dX 3, dY 6 ≥ 5, so the drag starts.
            if (Math.Abs(p.X - downPoint.Value.X) >= 5d || Math.Abs(p.Y - downPoint.Value.Y) >= 5d) {
                // Returns when nothing is focused or the focused entry's Item is not a
                // ToolbarItem.
                if (((ToolbarItemCustomizationViewModel)LcCommands.FocusedItem)?.Item is not ToolbarItem item)
                    return;
                item.StartDrag();
            }
        }
    }
}
