/*
 * String constants naming style classes for the splitter icon and its direction states: None,
 * Down, Up, Right and Left.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    internal static class SplitContainerControlClasses {
        public static readonly string SplitterIcon = "SplitterIcon";
        public static readonly string None = "None";
        public static readonly string Down = "Down";
        public static readonly string Up = "Up";
        public static readonly string Right = "Right";
        public static readonly string Left = "Left";
    }
}
