/*
 * Names for tab control styling: three colon-prefixed pseudo-class names and one plain class name,
 * OnSecondary.
 */
namespace Zenlavo.AvaloniaUI.Controls {
    internal static class TabControlClasses {
        public static readonly string OnSecondary = "OnSecondary";
        public static readonly string DisableSeparator = ":disable-separator";
        public static readonly string NoHeader = ":no-header";
        public static readonly string Light = ":light";
    }
}
