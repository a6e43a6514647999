/*
 * Public toolbar layout enums: the toolbar dock type adds Floating to the five container dock
 * places, and items align Near or Far in either orientation.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars {


    public enum MxToolbarContainerDockType
    {
        Top,
        Bottom,
        Left,
        Right,
        Standalone
    }
    public enum MxToolbarDockType
    {
        Top,
        Bottom,
        Left,
        Right,
        Floating,
        Standalone
    }
    public enum MxToolbarItemAlignment
    {
        Near,
        Far
    }
    public enum MxToolbarOrientation
    {
        Horizontal,
        Vertical
    }
}
