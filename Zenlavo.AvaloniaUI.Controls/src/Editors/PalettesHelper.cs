/*
 * Looks up a localized display name for an optional color by a key built from its text.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Localization;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public static class PalettesHelper {
        public static string GetColorName(Color? color) {
            string str = color.HasValue ? "Color_" + color.ToString() + "_Name" : "Color_Null_Name";
            string name = ControlsResources.ResourceManager.GetString(str);
            // Without a resource entry the color's own text is returned, uppercased only when it
            // starts with #.
            if(name == null) {
                name = color.ToString();
                if(name?.StartsWith("#") == true)
                    name = name.ToUpper();
            }
            return name;
        }
    }
}
