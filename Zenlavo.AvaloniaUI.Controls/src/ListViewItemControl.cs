/*
 * A selectable list item that mirrors its focus, selection and press state into pseudo-classes for
 * styling, and forwards pointer input to the ListViewControl that owns it. A press makes the
 * item's DataContext the list's focused item and then lets the list process selection. The second
 * press of a double click and every release are reported to the list as clicks. ListViewControl is
 * assigned internally by the owning list, and focus updates depend on it being set.
 */
namespace Zenlavo.AvaloniaUI.Controls {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Metadata;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Zenlavo.AvaloniaUI.Controls.Internal;

    [PseudoClasses(":focused", ":focus-visible", ":selected", ":pointerover", ":pressed")]
    public class ListViewItemControl : ContentControl, ISelectable {
        /// <summary>
        /// Direct property backed by isItemFocused; it records the list's notion of the focused
        /// item, separate from keyboard focus, and its changes reach OnPropertyChanged through
        /// SetAndRaise.
        /// </summary>
        public static readonly DirectProperty<ListViewItemControl, bool> IsItemFocusedProperty =
            AvaloniaProperty.RegisterDirect<ListViewItemControl, bool>(nameof(IsItemFocused), o => o.IsItemFocused, (o, val) => o.IsItemFocused = val);
        /// <summary>
        /// Shares SelectingItemsControl's IsSelected property rather than registering a new one, so
        /// code that works with that property also works with this item.
        /// </summary>
        public static readonly StyledProperty<bool> IsSelectedProperty =
            SelectingItemsControl.IsSelectedProperty.AddOwner<ListViewItemControl>();

        bool isItemFocused;
        public bool IsItemFocused {
            get => isItemFocused;
            set => SetAndRaise(IsItemFocusedProperty, ref isItemFocused, value);
        }
        public bool IsSelected {
            get => GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        public ListViewControl? ListViewControl { get; internal set; }
        public int VisibleIndex { get; set; }

        /// <summary>
        /// Routes changes of the two item properties to their virtual handlers after base
        /// processing, so subclasses can react without overriding OnPropertyChanged.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == IsItemFocusedProperty)
                OnIsItemFocusedChanged();
            else if(change.Property == IsSelectedProperty)
                OnIsSelectedChanged();
        }
        protected virtual void OnIsSelectedChanged() {
            PseudoClasses.Set(":selected", IsSelected);
        }
        protected virtual void OnIsItemFocusedChanged() {
            UpdateFocusState();
        }
        internal void UpdateFocusState() {
            PseudoClasses.Set(":focused", IsItemFocused);
            // ":focus-visible" is set only when the item is focused and keyboard focus is inside
            // the owning list; ListViewControl must already be assigned when this runs.
            PseudoClasses.Set(":focus-visible", IsItemFocused && ListViewControl!.IsKeyboardFocusWithin);
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            PseudoClasses.Set(":pressed", true);
            if(ListViewControl != null) {
                // The focused item moves first, then selection is processed with the same press
                // event.
                ListViewControl.FocusedItem = DataContext;
                ListViewControl.ProcessSelection(this, e);
            }
            // A double press reports a click with count 2 and always names the left button,
            // whatever button was pressed.
            if(e.ClickCount == 2) {
                ListViewControl?.OnItemClickCore(this, MouseButton.Left, e.ClickCount);
            }
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            base.OnPointerReleased(e);
            PseudoClasses.Set(":pressed", false);
            // Each release reports a count-1 click with the button that began the press, so a
            // double click gives: release (1), second press (2), second release (1).
            ListViewControl?.OnItemClickCore(this, e.InitialPressMouseButton, 1);
        }
    }
}
