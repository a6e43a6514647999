/*
 * Style class and pseudo-class names shared by the tab controls; all but OnSecondary start with a
 * colon, which marks a pseudo-class.
 */
namespace Zenlavo.AvaloniaUI.Controls
{
    internal static class TabControlClasses
    {
        public static readonly string OnSecondary = "OnSecondary";
        public static readonly string DisableSeparator = ":disable-separator";
        public static readonly string NoHeader = ":no-header";
        public static readonly string Light = ":light";
    }
}
