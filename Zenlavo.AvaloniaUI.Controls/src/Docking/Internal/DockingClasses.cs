/*
 * Holds the style class and pseudo-class names used by the docking controls. Entries built with
 * nameof equal their own field names, e.g. FloatWindow holds "FloatWindow", and entries starting
 * with a colon follow Avalonia's pseudo-class syntax.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;
internal static class DockingClasses {
    public static readonly string DockGroupItemsControl = nameof(DockGroupItemsControl);
    public static readonly string TabbedGroupItem = nameof(TabbedGroupItem);
    public static readonly string TabbedGroupItemsControl = nameof(TabbedGroupItemsControl);
    public static readonly string AutoHideGroupItemsControl = nameof(AutoHideGroupItemsControl);
    public static readonly string DockWidgetButton = nameof(DockWidgetButton);
    public static readonly string AutoHidePane = nameof(AutoHidePane);
    public static readonly string ControlBoxButton = nameof(ControlBoxButton);
    public static readonly string FloatWindow = nameof(FloatWindow);

    /// <summary>
    /// Plain values without a leading colon, unlike the pseudo-class names below.
    /// </summary>
    public static readonly string FloatGroupStyleSingle = "Single";
    public static readonly string FloatGroupStyleGroup = "Group";

    public static readonly string NoSystemChrome = ":no-system-chrome";
    public static readonly string Empty = ":empty";
    public static readonly string Active = ":active";
    public static readonly string GlyphBefore = ":glyph-before";
    public static readonly string GlyphAfter = ":glyph-after";
    public static readonly string GlyphHidden = ":glyph-hidden";
}
