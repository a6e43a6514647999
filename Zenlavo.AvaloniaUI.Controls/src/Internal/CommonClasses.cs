/*
 * Shared style class names; Avalonia pseudo-classes start with ':', so NoShadowPseudoClass is
 * ":no-shadow" while NoShadow stays a plain class.
 */
namespace Zenlavo.AvaloniaUI.Controls.Internal {
    static class CommonClasses {
        public const string Vertical = ":vertical";
        public const string Horizontal = ":horizontal";
        public const string NoShadow = "no-shadow";
        public const string NoShadowPseudoClass = ":" + NoShadow;
    }
}
