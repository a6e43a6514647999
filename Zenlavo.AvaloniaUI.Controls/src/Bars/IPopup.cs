/*
 * Declares the contract for a toolbar element that owns a popup. The contract covers commands to
 * open, hide and close it, and the placement settings that position it. It also covers lifecycle
 * hooks and events, and links to its owner, manager, client control and keyboard navigation.
 * Opening and Closing use CancelEventHandler, so subscribers get a CancelEventArgs whose Cancel
 * flag they can set, while Opened and Closed are plain notifications.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars
{
    public interface IPopup
    {
        void ClosePopup();
        void HidePopup();
        void OpenPopup();
        /// <summary>
        /// This overload takes content, target, point, mode, anchor and gravity in one call and
        /// returns a bool, unlike the parameterless overload.
        /// </summary>
        bool OpenPopup(Control control, Control placementTarget, Avalonia.Point pt, PlacementMode mode,
            Avalonia.Controls.Primitives.PopupPositioning.PopupAnchor anchor,
            Avalonia.Controls.Primitives.PopupPositioning.PopupGravity gravity);
        void OnClosed();
        void OnOpened();
        /// <summary>
        /// Browsable(false) hides the member from designer property grids and EditorBrowsable Never
        /// hides it from code completion; neither limits access at run time.
        /// </summary>
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Zenlavo.AvaloniaUI.Controls.Bars.IPopupOwner PopupOwner { get; set; }
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Avalonia.Controls.Primitives.Popup Popup { get; }
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Control OwnerControl { get; set; }
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Control PlacementTarget { get; set; }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        PlacementMode PlacementMode { get; set; }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Avalonia.Controls.Primitives.PopupPositioning.PopupAnchor PlacementAnchor { get; set; }

        /// <summary>
        /// Being nullable, an unset rectangle is distinguishable from an empty Rect.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        System.Nullable<Avalonia.Rect> PlacementRect { get; set; }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Avalonia.Controls.Primitives.PopupPositioning.PopupGravity PlacementGravity { get; set; }
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Control ClientControl { get; }
        event EventHandler Opened;
        /// <summary>
        /// Closing, like Opening, hands out a cancellable argument.
        /// </summary>
        event System.ComponentModel.CancelEventHandler Opening;
        event EventHandler Closed;
        event System.ComponentModel.CancelEventHandler Closing;
        bool IsPopupOpen { get; }
        /// <summary>
        /// Manager is nullable, so implementers and callers must handle a popup with no manager
        /// assigned.
        /// </summary>
        ToolbarManager? Manager { get; set; }
        bool CanOpenPopup { get; }
        bool ClosePopupOnPointerLeave { get; }
        Zenlavo.AvaloniaUI.Controls.Bars.Internal.NavigationBase Navigation { get; }
        Avalonia.Point ShadowOffset { get; }
        Avalonia.Point PopupClientPosition { get; set; }
        void ForceApplyStyling();
        void FocusContent();
        void OnOpening();
    }
}
