/*
 * Two routed event argument types carry tree-list drag-and-drop state: one when a drag starts,
 * holding the dragged element, nodes and payload, and one for a drag over a target node, with drop
 * position and key modifiers. Both constructors are internal, so only this assembly creates them.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList
{
    public class TreeListStartDragEventArgs : RoutedEventArgs
    {
        internal TreeListStartDragEventArgs(object dragElement, TreeListNode[] nodes, DragDropData data)
        {
            DragElement = dragElement;
            Nodes = nodes;
            Data = data;
        }

        /// <summary>
        /// Effects and Data are settable, so a handler can change them on the instance it receives.
        /// </summary>
        public DragDropEffects Effects { get; set; }
        public DragDropData Data { get; set; }
        public object DragElement { get; }
        public TreeListNode[] Nodes { get; }
    }

    public class TreeListDragEventArgs : RoutedEventArgs
    {
        internal TreeListDragEventArgs(TreeListNode[] dragNodes, TreeListNode targetNode, DropPosition dropPosition,
            DragDropData data, KeyModifiers keyModifiers)
        {
            DragNodes = dragNodes;
            TargetNode = targetNode;
            DropPosition = dropPosition;
            Data = data;
            KeyModifiers = keyModifiers;
        }

        public TreeListNode[] DragNodes { get; }
        public TreeListNode TargetNode { get; }
        /// <summary>
        /// Settable while the target node is fixed, so a handler can change the drop position
        /// relative to that node.
        /// </summary>
        public DropPosition DropPosition { get; set; }
        public DragDropData Data { get; }
        public KeyModifiers KeyModifiers { get; }
        public DragDropEffects Effects { get; set; }
    }
}
