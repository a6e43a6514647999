/*
 * Carries the rows being dragged out of a tree list: the source row control, the dragged nodes
 * and, derived from them, their content items.
 */
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public class TreeListDragData : IRowDragData {
        public TreeListDragData(RowControlBase dragRowControl, TreeListNode[] nodes) {
            DragRowControl = dragRowControl;
            Nodes = nodes;
            // Items keeps the same order as Nodes.
            Items = nodes.Select(x => x.Content).ToArray();
        }
        public RowControlBase DragRowControl { get; }
        public object[] Items { get; }
        public TreeListNode[] Nodes { get; }
        public Avalonia.Input.IDataTransfer DataTransfer { get; set; }
    }
}
