/*
 * Holds fixed color lists as static fields and exposes each through a getter-only property that
 * returns the same List instance on every call, so a change made through one caller's reference is
 * seen by all later callers. The standard and platform lists are built directly from Color values.
 * The Fluent and Delta Design lists are kept as hex strings and turned into Color values by
 * CreateColors during static initialization. Because C# runs static field initializers in textual
 * order, the hex lists must stay declared above the fields that convert them.
 */
using System.Collections.Generic;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// Provides predefined color collections.
    /// </summary>
    /// <remarks>
    /// This class contains static properties that represent predefined color collections for use in Avalonia UI.
    /// </remarks>
    public static class DefaultColorCollections {
        /// <summary>
        /// Creates a list of colors from a list of hexadecimal color strings.
        /// </summary>
        /// <param name="hexColors">List of hexadecimal color strings.</param>
        /// <returns>List of colors created from the hexadecimal color strings.</returns>
        private static List<Color> CreateColors(List<string> hexColors) {
            // Parses each hex string in list order, so index i of the result matches index i of
            // hexColors; an empty input yields an empty list.
            List<Color> result = new List<Color>();
            // Color.Parse throws on a string it cannot read, and since this runs inside static
            // field initializers, that failure surfaces as a type initialization error on first
            // use of the class. A null hexColors also throws here.
            hexColors.ForEach(c => result.Add(Color.Parse(c)));
            return result;
        }
        /// <summary>
        /// Twelve colors built directly, mixing named Colors with FromArgb values whose first
        /// argument of 255 makes them fully opaque.
        /// </summary>
        static List<Color> standardColors = new List<Color>(new Color[] {
            Colors.White, Colors.Black, Color.FromArgb(255, 139, 0, 0), Colors.Red, Colors.Orange, Colors.Yellow, Color.FromArgb(255, 144, 238, 144), Colors.Green,
            Color.FromArgb(255, 173, 216, 230), Colors.Blue, Color.FromArgb(255, 0, 0, 139),Colors.Purple});
        /// <summary>
        /// Gets the standard color collection.
        /// </summary>
        public static List<Color> Standard => standardColors;

        /// <summary>
        /// Sixty strings in five rows of twelve, each in #AARRGGBB form with an FF alpha so every
        /// parsed color is opaque; the rows are only layout, as the list itself is flat.
        /// </summary>
        static List<string> fluentHexColors = new List<string>() {
            "#FFDF967C", "#FFDFA873", "#FFDAC473", "#FF9DCF73", "#FF6FCFA1", "#FF6FCECF", "#FF6FBEED", "#FF80AFED", "#FFCB91D8", "#FFD5969F", "#FFC4CFCF", "#FFA7B0B0",
            "#FFE06E47", "#FFE08A3A", "#FFD8B23A", "#FF7DC33A", "#FF37C47F", "#FF37C2C3", "#FF37ABF1", "#FF5193F1", "#FFC267D1", "#FFD06E7B", "#FFB7C4C4", "#FF8C9595",
            "#FFE04712", "#FFE06B00", "#FFD6A100", "#FF5DB800", "#FF00B85C", "#FF00B7B8", "#FF0097F5", "#FF2277F5", "#FFB93CC9", "#FFCC4558", "#FFABB8B8", "#FF717A7A",
            "#FFB4421A", "#FFB45D0D", "#FFAC860D", "#FF51970D", "#FF0C9752", "#FF0C9697", "#FF0C7EC5", "#FF2567C5", "#FF973AA4", "#FFA5414F", "#FF8C9797", "#FF616969",
            "#FF883D23", "#FF884F1A", "#FF836B1A", "#FF46761A", "#FF187648", "#FF187576", "#FF186594", "#FF295694", "#FF74387F", "#FF7E3D46", "#FF6D7676", "#FF505757"
        };

        /// <summary>
        /// Sixty strings whose first row holds fourteen and last row ten; many values also appear
        /// in the Fluent list, but the two lists are parsed separately into distinct Color lists.
        /// </summary>
        static List<string> deltaDesignHexColors = new List<string>() {
            "#FFFFFFFF", "#FF000000", "#FFFF3A3A", "#FFFF733B", "#FFFFD43B", "#FFB9F037", "#FF3CF33C", "#FF3BEFF0", "#FF00A0FF", "#FF5580FD", "#FFDA42FA", "#FFE72268", "#FFC4CFCF", "#FFA7B0B0",
            "#FFDF967C", "#FFDFA873", "#FFDAC473", "#FF9DCF73", "#FF6FCFA1", "#FF6FCECF", "#FF6FBEED", "#FF80AFED", "#FFCB91D8", "#FFD5969F", "#FFB7C4C4", "#FF8C9595",
            "#FFE06E47", "#FFE08A3A", "#FFD8B23A", "#FF7DC33A", "#FF37C47F", "#FF37C2C3", "#FF37ABF1", "#FF5193F1", "#FFC267D1", "#FFD06E7B", "#FF8C9797", "#FF616969",
            "#FFB4421A", "#FFB45D0D", "#FFAC860D", "#FF51970D", "#FF0C9752", "#FF0C9697", "#FF0C7EC5", "#FF2567C5", "#FF973AA4", "#FFA5414F", "#FF6D7676", "#FF505757",
            "#FF883D23", "#FF884F1A", "#FF836B1A", "#FF46761A", "#FF187648",  "#FF187576", "#FF186594", "#FF295694", "#FF74387F", "#FF7E3D46"
        };

        /// <summary>
        /// Must stay below fluentHexColors: moved above it, the string list would still be null
        /// when CreateColors runs, and ForEach would throw during static initialization.
        /// </summary>
        static List<Color> fluentColors = CreateColors(fluentHexColors);

        /// <summary>
        /// Same ordering rule as fluentColors, relative to deltaDesignHexColors.
        /// </summary>
        static List<Color> deltaDesignColors = CreateColors(deltaDesignHexColors);

        /// <summary>
        /// Gets the Fluent color collection.
        /// </summary>
        public static List<Color> Fluent => fluentColors;

        /// <summary>
        /// Gets the Delta Design color collection.
        /// </summary>
        public static List<Color> DeltaDesign => deltaDesignColors;

        /// <summary>
        /// Avalonia named colors starting with Transparent; Aqua and Cyan, and Fuchsia and Magenta,
        /// are equal values, so searching this list by value finds the first of each pair.
        /// </summary>
        static List<Color> platformColors = new List<Color>(new Color[] {
            Colors.Transparent, Colors.Black, Colors.DimGray, Colors.Gray, Colors.DarkGray, Colors.Silver, Colors.LightGray, Colors.Gainsboro, Colors.WhiteSmoke,
            Colors.White, Colors.RosyBrown, Colors.IndianRed, Colors.Brown, Colors.Firebrick, Colors.LightCoral, Colors.Maroon, Colors.DarkRed, Colors.Red, Colors.Snow,
            Colors.MistyRose, Colors.Salmon, Colors.Tomato, Colors.DarkSalmon, Colors.Coral, Colors.OrangeRed, Colors.LightSalmon, Colors.Sienna, Colors.SeaShell,
            Colors.Chocolate, Colors.SaddleBrown, Colors.SandyBrown, Colors.PeachPuff, Colors.Peru, Colors.Linen, Colors.Bisque, Colors.DarkOrange, Colors.BurlyWood,
            Colors.Tan, Colors.AntiqueWhite, Colors.NavajoWhite, Colors.BlanchedAlmond, Colors.PapayaWhip, Colors.Moccasin, Colors.Orange, Colors.Wheat, Colors.OldLace,
            Colors.FloralWhite, Colors.DarkGoldenrod, Colors.Goldenrod, Colors.Cornsilk, Colors.Gold, Colors.Khaki, Colors.LemonChiffon, Colors.PaleGoldenrod,
            Colors.DarkKhaki, Colors.Beige, Colors.LightGoldenrodYellow, Colors.Olive, Colors.Yellow, Colors.LightYellow, Colors.Ivory, Colors.OliveDrab, Colors.YellowGreen,
            Colors.DarkOliveGreen, Colors.GreenYellow, Colors.Chartreuse, Colors.LawnGreen, Colors.DarkSeaGreen, Colors.ForestGreen, Colors.LimeGreen, Colors.LightGreen,
            Colors.PaleGreen, Colors.DarkGreen, Colors.Green, Colors.Lime, Colors.Honeydew, Colors.SeaGreen, Colors.MediumSeaGreen, Colors.SpringGreen, Colors.MintCream,
            Colors.MediumSpringGreen, Colors.MediumAquamarine, Colors.Aquamarine, Colors.Turquoise, Colors.LightSeaGreen, Colors.MediumTurquoise, Colors.DarkSlateGray,
            Colors.PaleTurquoise, Colors.Teal, Colors.DarkCyan, Colors.Aqua, Colors.Cyan, Colors.LightCyan, Colors.Azure, Colors.DarkTurquoise, Colors.CadetBlue,
            Colors.PowderBlue, Colors.LightBlue, Colors.DeepSkyBlue, Colors.SkyBlue, Colors.LightSkyBlue, Colors.SteelBlue, Colors.AliceBlue, Colors.DodgerBlue,
            Colors.SlateGray, Colors.LightSlateGray, Colors.LightSteelBlue, Colors.CornflowerBlue, Colors.RoyalBlue, Colors.MidnightBlue, Colors.Lavender, Colors.Navy,
            Colors.DarkBlue, Colors.MediumBlue, Colors.Blue, Colors.GhostWhite, Colors.SlateBlue, Colors.DarkSlateBlue, Colors.MediumSlateBlue, Colors.MediumPurple,
            Colors.BlueViolet, Colors.Indigo, Colors.DarkOrchid, Colors.DarkViolet, Colors.MediumOrchid, Colors.Thistle, Colors.Plum, Colors.Violet, Colors.Purple,
            Colors.DarkMagenta, Colors.Magenta, Colors.Fuchsia, Colors.Orchid, Colors.MediumVioletRed, Colors.DeepPink, Colors.HotPink, Colors.LavenderBlush,
            Colors.PaleVioletRed, Colors.Crimson, Colors.Pink, Colors.LightPink});
        /// <summary>
        /// Gets the platform color collection.
        /// </summary>
        public static List<Color> Platform => platformColors;
    }
}
