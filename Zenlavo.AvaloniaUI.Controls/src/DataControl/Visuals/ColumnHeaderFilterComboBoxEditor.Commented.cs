using Zenlavo.AvaloniaUI.Controls.Editors;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    /// <summary>
    /// Column header filter combo box that keeps pointer events to itself and shows no popup footer
    /// buttons.
    /// </summary>
    public class ColumnHeaderFilterComboBoxEditor : ComboBoxEditor {
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            //Prevent parents from processing events when a cell editor is shown, in order to keep the editor opened when clicking it.
            e.Handled = true;
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            base.OnPointerReleased(e);
            //Prevent parents from processing events when a cell editor is shown, in order to keep the editor opened when clicking it.
            e.Handled = true;
        }
        protected override void UpdateActualPopupFooterButtons() {
            // No footer buttons, whatever the base class would compute.
            ActualPopupFooterButtons = PopupFooterButtons.None;
        }
    }
}
