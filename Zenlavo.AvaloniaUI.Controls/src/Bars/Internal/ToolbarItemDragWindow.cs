using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// The picture of a toolbar item that follows the pointer while the item is dragged in
    /// customization. State tells whether a drop here moves the item or removes it; the picture
    /// carries it as the :move or :remove pseudo-class.
    /// </summary>
    public class ToolbarItemDragWindow : Popup {
        public enum DragItemState {
            Move,
            Remove
        }
        readonly Border preview;
        DragItemState state;

        public ToolbarItemDragWindow() {
            IsHitTestVisible = false;
            Placement = PlacementMode.AnchorAndGravity;
            PlacementAnchor = PopupAnchor.TopLeft;
            PlacementGravity = PopupGravity.BottomRight;
            preview = new Border { IsHitTestVisible = false };
            Child = preview;
            UpdateStateClasses();
        }
        public ToolbarItem? Item { get; set; }
        public DragItemState State {
            get => state;
            set {
                if(state == value) return;
                state = value;
                UpdateStateClasses();
            }
        }
        void UpdateStateClasses() {
            ((IPseudoClasses)preview.Classes).Set(":move", state == DragItemState.Move);
            ((IPseudoClasses)preview.Classes).Set(":remove", state == DragItemState.Remove);
        }
        /// <summary>
        /// Opens the picture of Item beside the item's own place; nothing happens without an item.
        /// </summary>
        public void ShowPreview() {
            if(Item == null) return;
            var topLevel = TopLevel.GetTopLevel(Item);
            if(topLevel == null) return;
            PlacementTarget = topLevel;
            preview.Width = Item.Bounds.Width;
            preview.Height = Item.Bounds.Height;
            preview.Background = new VisualBrush(Item) { Stretch = Stretch.None };
            var origin = Item.TranslatePoint(new Point(), topLevel) ?? new Point();
            PlacementRect = new Rect(origin, new Size(1, 1));
            State = DragItemState.Move;
            IsOpen = true;
        }
        /// <summary>
        /// Puts the picture's top-left corner at the given screen point.
        /// </summary>
        public void Move(PixelPoint screenPoint) {
            if(PlacementTarget == null) return;
            PlacementRect = new Rect(PlacementTarget.PointToClient(screenPoint), new Size(1, 1));
        }
        public void Hide() {
            IsOpen = false;
            preview.Background = null;
            PlacementTarget = null;
        }
    }
}
