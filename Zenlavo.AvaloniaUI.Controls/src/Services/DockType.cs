/*
 * Side to dock to, left or right; Left is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services {
    public enum DockType {
        Left, Right
    }
}
