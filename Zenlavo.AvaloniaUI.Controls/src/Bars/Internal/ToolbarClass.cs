/*
 * Toolbar pseudo-class names in Avalonia's leading-colon form, for dock sides, standalone,
 * floating, borderless and disabled states.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    internal class ToolbarClass {
        public const string Top = ":top";
        public const string Left = ":left";
        public const string Right = ":right";
        public const string Bottom = ":bottom";
        public const string Standalone = ":standalone";
        public const string Floating = ":floating";
        public const string NoBorder = ":noborder";
        public const string Disabled = ":disabled";
    }
}
