/*
 * A plain data holder for a toolbar drop target, grouping the item, its toolbar, the drop
 * position, a popup menu and the target type.
 */
using Zenlavo.AvaloniaUI.Controls.Common;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public class ToolbarItemDropTargetInfo
    {
        public ToolbarItem Item { get; set; }
        public Toolbar Toolbar { get; set; }
        public DropTargetPosition Position { get; set; }
        public PopupMenu Menu { get; set; }
        public ToolbarItemDropTargetType Type { get; set; }
    }
}
