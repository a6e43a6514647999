using System;
using Avalonia;

// IDragElement was declared only in src/Zenlavo.AvaloniaUI.Controls.cs (a file repeating other files'
// types, left out of the build); this is its one unique type.
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    /// <summary>
    /// The caller that receives an element from CreateDragElement owns it and must dispose it when
    /// the drag ends.
    /// </summary>
    public interface IDragElement : IDisposable {
        void UpdatePosition(Point position);
    }
}
