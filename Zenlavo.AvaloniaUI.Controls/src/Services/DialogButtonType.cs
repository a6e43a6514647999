/*
 * Kind of dialog button control: push button or check box; Button is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services
{
    public enum DialogButtonType {
        Button, CheckBox
    }
}
