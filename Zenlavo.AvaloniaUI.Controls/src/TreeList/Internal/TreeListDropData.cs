/*
 * Describes where a drag ended in a tree list: the element under the pointer and the drop position
 * relative to it.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public class TreeListDropData : IRowDropData {
        public TreeListDropData(Control targetElement, DropPosition dropPosition) {
            TargetElement = targetElement;
            DropPosition = dropPosition;
        }
        public TreeListNode TargetNode {
            get {
                // Null when the target element is not a tree list row control.
                return (TargetElement as TreeListRowControl)?.Node;
            }
        }
        public Control TargetElement { get; set; }
        public DropPosition DropPosition { get; set; }
    }
}
