using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using System;


namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public enum VerticalTextRotation {
        Default,
        RotateClockwise,
        RotateCounterClockwise,
    }


    public enum DropDownOpenMode {
        Default,
        Press, // on pointer press
        Click, // on pointer release
        Never // only by keyboard
    }
    public enum GlyphSizeMode {
        Default,
        FitToImage,
        FixedSize
    }
    public enum ToolbarItemAccessKeyPressMode {
        Click,
        Select
    }
    public enum ToolbarItemSizeMode {
        Content, // default to avoid strange behavior in editors for default style.
        Stretch, // Stretch horizontally in the horizontal orientation; vertically in the vertical orientation.
    }


    /// <summary>
    /// Both is Header | Glyph (1 | 2 = 3). Default is 0, so HasFlag(Default) is always true and
    /// cannot be used to test for it.
    /// </summary>
    [Flags]
    public enum ToolbarItemDisplayMode
    {
        Default = 0,
        Header = 1,
        Glyph = 2,
        Both = 3,
    }
    public enum ToolbarItemCheckType
    {
        Default,
        Single,
        Multiple,
        Radio
    }

    public enum DropDownArrowAlignment {
        Default,
        Left,
        Right,
        Bottom
    }

    public enum DropDownArrowVisibility {
        Default,
        ShowArrow,
        ShowSplitArrow,
        Hide
    }

    /// <summary>
    /// IPopupOwner uses this type both for opening on pointer enter and for closing on pointer
    /// leave; Never turns off that pointer action.
    /// </summary>
    public enum PopupActionMode {
        Immediately,
        Delayed,
        Never
    }
    public enum EditorAlignment {
        Default,
        Left,
        Right
    }
    public enum ToolbarDisplayMode {
        Default,
        /// <summary>
        /// For GlyphAlwaysVisible
        /// </summary>
        MainMenu,
        /// <summary>
        /// For GlyphAlwaysHidden
        /// </summary>
        StatusBar
    }
    /// <summary>
    /// Default is listed first, so a field left at 0 means Default rather than Left.
    /// </summary>
    public enum Alignment {
        Default,
        Left,
        Right,
        Top,
        Bottom
    }
    internal enum PopupCloseMode { 
        Close,
        Hide
    }
}
