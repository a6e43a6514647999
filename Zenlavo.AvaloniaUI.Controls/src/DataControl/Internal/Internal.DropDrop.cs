/*
 * Declares the drag-and-drop contracts for data controls. A drag source decides whether a pointer
 * press may start a drag, learns when the drag starts and completes, builds the drag element from
 * an initial offset, and filters which targets it accepts. Each IDropTarget receives drag-over,
 * drag-leave and drop calls with the dragged control and a position. Row drags carry items, the
 * row control and a data transfer, while row drops carry a target element and a Before, After or
 * Inside position.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Rendering;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls;


namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public interface ISupportDragAndDrop {
        Control DragSource { get; }
        Control VisualRoot { get;  }
        Control ExternalVisualRoot { get;  }
        IDropTarget EmptyAreaDropTarget { get; }

        public bool CanStartDragOperation(PointerPressedEventArgs e);

        void OnDragOperationStarted();
        void OnDragOperationCompleted();
        IDragElement CreateDragElement(Point initialOffset);

        bool IsSupportedDropTarget(IDropTarget dropTarget);
    }
    public interface IDropTarget {
        Visual VisualRoot { get; }
        void Drop(Control dragSource, Point position);
        void OnDragOver(Control dragSource, Point position);
        void OnDragLeave(Control dragSource);
        bool IsHidePosition(Point position);
    }
    public interface IRowDragData {
        object[] Items { get; }
        RowControlBase DragRowControl { get; }
        IDataTransfer DataTransfer { get; set; }
    }

    public interface IRowDropData { 
        Control TargetElement { get; set; }
        DropPosition DropPosition { get; set; }
    }
    /// <summary>
    /// Both type parameters are constrained to the row interfaces. An implementation can therefore
    /// take richer drag and drop data types while still reaching their common members.
    /// </summary>
    public interface IRowDropHandler<DragData, DropData> where DragData : IRowDragData where DropData : IRowDropData  {
        void Drop(DataControlDragDropDataObject dataObject, DragData dragData, DropData dropData);
    }
}
