/*
 * Lets a resizable popup ask its owner for size limits, apply a new size, constrain the starting
 * size and signal drag start.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public interface IResizeablePopupOwner {
        double PopupMinWidth { get; }
        double PopupMaxWidth { get; }
        double PopupMinHeight { get; }
        double PopupMaxHeight { get; }
        
        void SetSize(double newWidth, double newHeight);
        Size ConstrainStartupSize(Size size);
        void OnDragStarted();
    }
}
