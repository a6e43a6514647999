/*
 * Category row that overrides text input with an empty handler, so typed text does not run the
 * base row's handling.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    using Avalonia.Input;
    using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;

    public class PropertyGridCategoryRowControl : PropertyGridExpandableRowControlBase {
        protected override void OnTextInput(object? sender, TextInputEventArgs e) {
        }
    }
}
