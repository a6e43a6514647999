/*
 * Colour entry formats for the picker: RGB, HSB or Hex; RGB is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public enum ColorPickerColorMode {
        RGB, HSB, Hex
    }
}
