/*
 * Declares public docking enums for auto-hide mode, restore behavior, dock operations and dock
 * sides including Fill. It also defines an adapter contract whose Adapt call receives a
 * DockManager, a DockItemBase and a source item. CS1591 is suppressed around these declarations.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Metadata;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;
using Zenlavo.AvaloniaUI.Controls.Docking;
using System.Runtime.CompilerServices;
using System.Windows;

#pragma warning disable CS1591
namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public enum AutoHideMode {
        Default,
        Inline
    }
    public enum DockManagerRestoreBehavior {
        Default,
        KeepOldItems
    }
    public enum DockOperation {
        Dock,
        Float,
        Close,
        Hide
    }
    public enum DockType {
        Left,
        Bottom,
        Right,
        Top,
        Fill
    }
    public interface IDockManagerItemAdapter {
        void Adapt(DockManager dockManager, DockItemBase dockItem, object item);
    }
}
#pragma warning restore CS1591
