using System;
using Zenlavo.AvaloniaUI.Controls;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Specifies the size mode of a tab strip.
    /// </summary>
    public enum TabStripLayoutType {
        /// <summary>
        /// Tab items can occupy multiple lines if there is insufficient space to display all of them.
        /// </summary>
        MultiLine = 0,
        /// <summary>
        /// The last visible tab item is cut off so that it can fit in the tab strip's area. When
        /// a user selects an item, the tab strip will automatically scroll to show the whole selected item.
        /// </summary>
        Scroll = 1,
        /// <summary>
        /// Tab items are stretched to fill the entire tab strip's area.
        /// </summary>
        Stretch = 2,
    }
    /// <summary>
    /// Specifies the drag mode of a tab strip.
    /// </summary>
    public enum TabDragMode {
        /// <summary>
        /// A user cannot drag tab items.
        /// </summary>
        Disabled = 0,
        /// <summary>
        /// A user can reorder tab items by dragging them within the tab strip and using drag-and-drop operations.
        /// </summary>
        Reorder = 1,
    }

    /// <summary>
    /// Specifies the orientation of a tab strip.
    /// </summary>
    public enum TabHeaderOrientation {
        /// <summary>
        /// Tab headers are aligned automatically based on whether the tab strip is vertically or
        /// horizontally oriented.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Tab headers are horizontally aligned.
        /// </summary>
        Horizontal = 1,
        /// <summary>
        /// Tab headers are vertically aligned.
        /// </summary>
        Vertical = 2,
    }
    /// <summary>
    /// Identifies when a close button should be displayed for tabs.
    /// </summary>
    /// <remarks>
    /// This enumeration supports a bitwise combination of its member values.
    /// </remarks>
    [Flags]
    public enum TabControlCloseButtonShowMode {
        /// <summary>
        /// Close buttons are never displayed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Close buttons are displayed in all tabs.
        /// </summary>
        InAllTabs = 1,
        /// <summary>
        /// The close button is displayed in the active tab.
        /// </summary>
        InActiveTab = 2,
        /// <summary>
        /// Close buttons are displayed for the whole tab header panel.
        /// </summary>
        InHeaderPanel = 4
    };
    /// <summary>
    /// Identifies whether a New button should be displayed for tabs.
    /// </summary>
    /// <remarks>
    /// This enumeration supports a bitwise combination of its member values.
    /// </remarks>
    [Flags]
    public enum TabControlNewButtonShowMode {
        /// <summary>
        /// New buttons are never displayed.
        /// </summary>
        None = 0,
        /// <summary>
        /// New button is displayed type for the whole tab header panel.
        /// </summary>
        InHeaderPanel = 1,
    };

}
