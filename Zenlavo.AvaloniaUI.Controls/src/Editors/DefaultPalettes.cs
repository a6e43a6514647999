namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// Provides default color palettes for use in Avalonia UI.
    public static class DefaultPalettes {
        /// <summary>
        /// Each palette is built once, on first use of this class, and is handed the shared list
        /// that DefaultColorCollections returns. The string is the name the palette is given.
        /// </summary>
        static ColorPalette fluentPalette = new CustomPalette("FluentPalette", DefaultColorCollections.Fluent);

        static ColorPalette deltaDesignPalette = new CustomPalette("DeltaDesignPalette", DefaultColorCollections.DeltaDesign);

        static ColorPalette standardPalette = new CustomPalette("StandardPalette", DefaultColorCollections.Standard);

        /// Gets the Fluent color palette.
        public static ColorPalette Fluent => fluentPalette;

        /// Gets the Delta Design color palette.
        public static ColorPalette DeltaDesign => deltaDesignPalette;

        /// Gets the standard color palette.
        public static ColorPalette Standard => standardPalette;
    }
}
