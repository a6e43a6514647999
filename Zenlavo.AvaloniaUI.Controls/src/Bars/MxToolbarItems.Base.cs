/*
 * Declares the contract for an element that owns a popup. It supplies the manager and holder it
 * belongs to, and every placement input: anchor, target, mode, rectangle, gravity and both
 * offsets. It also exposes its own and its parent popup, the open and opening state, and the
 * pointer-enter open and pointer-leave close modes. Finally it provides the commands to open and
 * close, plus callbacks for opened, closed and restoring the logical parent.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using PopupPositioning = Avalonia.Controls.Primitives.PopupPositioning;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public interface IPopupOwner {
        ToolbarManager Manager { get; }
        IToolbarItemsHolder Holder { get; }
        PopupPositioning.PopupAnchor PlacementAnchor { get; }
        Control PlacementTarget { get; }
        PlacementMode PlacementMode { get; }
        Rect PlacementRect { get; }
        PopupPositioning.PopupGravity PlacementGravity { get; }
        double HorizontalOffset { get; }
        double VerticalOffset { get; }
        IPopup? ParentPopup { get; }
        IPopup? Popup { get; }
        bool IsPopupOpen { get; }
        bool IsPopupOpening { get; }

        PopupActionMode OnPointerEnterOpenMode { get; }

        PopupActionMode  OnPointerLeaveCloseMode { get; }
        void OpenPopup();
        void ClosePopup();

        void OnPopupClosed();
        void OnPopupOpened();
        void RestoreLogicalParent();
    }
}
