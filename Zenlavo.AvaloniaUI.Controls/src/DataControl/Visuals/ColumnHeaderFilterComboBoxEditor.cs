/*
 * A combo-box editor for column-header filters. It marks pointer press and release as handled
 * after the base handling so they stop bubbling to ancestor controls, and it shows no popup footer
 * buttons.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class ColumnHeaderFilterComboBoxEditor : ComboBoxEditor {
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            e.Handled = true;
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            base.OnPointerReleased(e);
            e.Handled = true;
        }

        protected override void UpdateActualPopupFooterButtons() {
            ActualPopupFooterButtons = Editors.PopupFooterButtons.None;
        }
    }
}
