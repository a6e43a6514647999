/*
 * Implements an editor with a drop-down popup on top of ButtonEditor. FindComponents locates the
 * popup, the toggle button and the content container in the template, SubscribeComponents wires
 * their events, and UnsubscribeComponents removes that wiring again. Pointer clicks, keys, the
 * toggle button and the IsPopupOpen property all go through TryChangePopupState. That method calls
 * OpenPopup or ClosePopup, which raise cancelable Opening and Closing routed events, and the
 * popup's own Opened and Closed handlers then sync IsPopupOpen and raise Opened and Closed.
 * UpdatePopupBounds pushes the size and offset properties onto the Popup whenever they, the editor
 * bounds or the popup child's bounds change. While the popup is open, the popup root's screen
 * position decides mirroring and the size grip corner, and grip drags write back through
 * IResizeablePopupOwner.SetSize.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Icons.Other;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class PopupEditor : ButtonEditor, IResizeablePopupOwner {
        /// <summary>
        /// Pseudo-class that is on while keyboard focus is inside the popup child; the child's got
        /// and lost focus handlers set it, and it is cleared when the popup closes and on
        /// unsubscribe.
        /// </summary>
        protected const string focusInPopup = ":focus-in-popup";

        #region static
        /// <summary>
        /// Setting IsPopupOpen goes through OnPropertyChanged into TryChangePopupState, and the
        /// popup's Opened and Closed handlers write it back, so it tracks the popup's real state.
        /// </summary>
        public static readonly DirectProperty<PopupEditor, Boolean> IsPopupOpenProperty =
            AvaloniaProperty.RegisterDirect<PopupEditor, Boolean>(nameof(IsPopupOpen), o => o.IsPopupOpen,
                (o, v) => o.IsPopupOpen = v, false, BindingMode.OneWay);
        public static readonly StyledProperty<IControlTemplate> PopupHeaderTemplateProperty =
            AvaloniaProperty.Register<PopupEditor, IControlTemplate>(nameof(PopupHeaderTemplate), null, false, BindingMode.OneWay);
        public static readonly StyledProperty<IControlTemplate> PopupFooterTemplateProperty =
            AvaloniaProperty.Register<PopupEditor, IControlTemplate>(nameof(PopupFooterTemplate), null, false, BindingMode.OneWay);
        public static readonly StyledProperty<object> PopupContentProperty =
            AvaloniaProperty.Register<PopupEditor, object>(nameof(PopupContent), null, false, BindingMode.OneWay);
        public static readonly StyledProperty<double> PopupMinWidthProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupMinWidth), 0, false, BindingMode.OneWay);
        public static readonly StyledProperty<double> PopupMaxWidthProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupMaxWidth), double.PositiveInfinity, false, BindingMode.OneWay);
        /// <summary>
        /// NaN means no fixed width: popup.Width becomes NaN plus the offset, which is still NaN,
        /// and UpdatePopupBounds grows MinWidth from the content and editor widths instead.
        /// </summary>
        public static readonly StyledProperty<double> PopupWidthProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupWidth), double.NaN, false, BindingMode.OneWay);
        public static readonly StyledProperty<double> PopupMinHeightProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupMinHeight), 0, false, BindingMode.OneWay);
        public static readonly StyledProperty<double> PopupMaxHeightProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupMaxHeight), double.PositiveInfinity, false, BindingMode.OneWay);
        /// <summary>
        /// NaN means no explicit height; UpdatePopupBounds only assigns popup.Height when this is a
        /// number.
        /// </summary>
        public static readonly StyledProperty<double> PopupHeightProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupHeight), double.NaN, false, BindingMode.OneWay);
        public static readonly StyledProperty<bool> StaysPopupOpenProperty =
            AvaloniaProperty.Register<PopupEditor, bool>(nameof(StaysPopupOpen), false, false, BindingMode.OneWay);
        /// <summary>
        /// Nullable; UpdateActualPopupFooterButtons maps null to the enum's default value for
        /// ActualPopupFooterButtons.
        /// </summary>
        public static readonly StyledProperty<PopupFooterButtons?> PopupFooterButtonsProperty =
            AvaloniaProperty.Register<PopupEditor, PopupFooterButtons?>(nameof(PopupFooterButtons), null, false, BindingMode.OneWay);
        public static readonly DirectProperty<PopupEditor, PopupFooterButtons> ActualPopupFooterButtonsProperty =
            AvaloniaProperty.RegisterDirect<PopupEditor, PopupFooterButtons>(nameof(ActualPopupFooterButtons), o => o.ActualPopupFooterButtons,
            unsetValue: Editors.PopupFooterButtons.None);
        /// <summary>
        /// The horizontal offset is rounded to the layout scale, applied to the popup with its sign
        /// flipped when mirrored left, and added twice to the width limits. The bottom offset is
        /// added once to the height limits.
        /// </summary>
        public static readonly StyledProperty<double> PopupHorizontalOffsetProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupHorizontalOffset), 0, false, BindingMode.OneWay);
        public static readonly StyledProperty<double> PopupBottomOffsetProperty =
            AvaloniaProperty.Register<PopupEditor, double>(nameof(PopupBottomOffset), 0, false, BindingMode.OneWay);
        /// <summary>
        /// Opening and Closing carry a Cancel flag that is read right after raising; Closed reports
        /// the close mode and the editor value.
        /// </summary>
        public static readonly RoutedEvent<OpeningPopupEventArgs> PopupOpeningEvent =
            RoutedEvent.Register<PopupEditor, OpeningPopupEventArgs>(nameof(PopupOpening), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<RoutedEventArgs> PopupOpenedEvent =
            RoutedEvent.Register<PopupEditor, RoutedEventArgs>(nameof(PopupOpened), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<ClosingPopupEventArgs> PopupClosingEvent =
            RoutedEvent.Register<PopupEditor, ClosingPopupEventArgs>(nameof(PopupClosing), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<ClosePopupEventArgs> PopupClosedEvent =
            RoutedEvent.Register<PopupEditor, ClosePopupEventArgs>(nameof(PopupClosed), RoutingStrategies.Bubble);
        public static readonly StyledProperty<bool> ShowSizeGripProperty =
            AvaloniaProperty.Register<PopupEditor, bool>(nameof(ShowSizeGrip), false, false, BindingMode.OneWay);
        /// <summary>
        /// When false, OpenPopup refuses to open while the editor is ReadOnly; the default true
        /// allows it.
        /// </summary>
        public static readonly StyledProperty<bool> ShowPopupIfReadOnlyProperty =
            AvaloniaProperty.Register<PopupEditor, bool>(nameof(ShowPopupIfReadOnly), true, false, BindingMode.OneWay);
        /// <summary>
        /// Read-only outputs computed in UpdateElementsLocation from where the popup root lies on
        /// screen relative to the editor.
        /// </summary>
        public static readonly DirectProperty<PopupEditor, Boolean> MirrorVerticalProperty =
            AvaloniaProperty.RegisterDirect<PopupEditor, Boolean>(nameof(MirrorVertical), o => o.MirrorVertical, unsetValue:false);
        public static readonly DirectProperty<PopupEditor, Boolean> MirrorHorizontalProperty =
            AvaloniaProperty.RegisterDirect<PopupEditor, Boolean>(nameof(MirrorHorizontal), o => o.MirrorHorizontal, unsetValue:false);
        public static readonly DirectProperty<PopupEditor, PopupContainerSizeGripLocation> ActualSizeGripLocationProperty =
            AvaloniaProperty.RegisterDirect<PopupEditor, PopupContainerSizeGripLocation>(nameof(ActualSizeGripLocation), o => o.ActualSizeGripLocation,
            unsetValue: PopupContainerSizeGripLocation.BottomRight);
        #endregion
        /// <summary>
        /// The command forwards its PopupCloseMode parameter to ClosePopup and is enabled by
        /// CanClosePopup. The key handler is registered for the tunnel phase, so it sees keys
        /// before child controls inside the editor can handle them.
        /// </summary>
        public PopupEditor() {
            ClosePopupCommand = new DelegateCommand<PopupCloseMode>(ClosePopup, CanClosePopup);
            AddHandler(KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel);
        }
        /// <summary>
        /// Offset rounded at the current layout scale; every place that moves or sizes the popup
        /// uses this value, so the mirrored and unmirrored positions stay consistent.
        /// </summary>
        double ActualPopupHorizontalOffset => LayoutHelper.RoundLayoutValue(PopupHorizontalOffset, LayoutHelper.GetLayoutScale(this));
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // Styles can use :no-shadow to drop shadows on platforms without transparency support.
            this.PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }
        /// <summary>
        /// Detaches every handler attached in SubscribeComponents and OnRealEditorTemplateApplied
        /// and disposes the content binding. It then drops the template part references so the next
        /// template is looked up fresh.
        /// </summary>
        protected override void UnsubscribeComponents() {
            if(editBoxContentContainer != null)
                editBoxContentContainer.PointerPressed -= OnEditBoxContentContainerPointerPressed;
            base.UnsubscribeComponents();
            if (popupOpenButton != null) {
                popupOpenButton.IsCheckedChanged -= OnPopupOpenButtonIsCheckedChanged;
            }
            if (popup != null) {
                popup.Opened -= OnPopupOpened;
                popup.Closed -= OnPopupClosed;
                popup.PointerWheelChanged -= Popup_PointerWheelChanged;
                if (popup.Child != null) {
                    popup.Child.PropertyChanged -= OnPopupChildPropertyChanged;
                    popup.Child.GotFocus -= OnPopupChildGotFocus;
                    popup.Child.LostFocus -= OnPopupChildLostFocus;
                    // Once its handlers are removed, the child can no longer report losing focus,
                    // so the flag is cleared here.
                    PseudoClasses.Set(focusInPopup, false);
                }
            }
            popupContentSubscriber?.Dispose();

            popup = null;
            popupOpenButton = null;
            popupContentContainer = null;
        }
        /// <summary>
        /// The previous content container is released from this owner before the reference is
        /// replaced, so the old template's container no longer points back here.
        /// </summary>
        protected override void FindComponents(TemplateAppliedEventArgs e) {
            base.FindComponents(e);
            popup = e.NameScope.Find<Popup>("PART_EditorPopup");
            popupOpenButton = e.NameScope.Find<ToggleButton>("PART_PopupOpenButton");
            if (popupContentContainer != null)
                popupContentContainer.Owner = null;
            popupContentContainer = popup?.Child?.FindVisualChild("PART_PopupContentContainer") as PopupContentContainer;
            if (popupContentContainer != null)
                popupContentContainer.Owner = this;
        }
        internal ContentControl PopupFooterControl => popupContentContainer?.PopupFooterControl;
        internal PopupContainerSizeGrip PopupContainerSizeGrip => popupContentContainer?.PopupContainerSizeGrip;
        /// <summary>
        /// True while the size grip is being dragged; bounds and location updates skip during a
        /// drag so they don't override the size the grip sets.
        /// </summary>
        bool IsPopupResizing => PopupContainerSizeGrip?.IsDragging ?? false;
        protected override void SubscribeComponents() {
            base.SubscribeComponents();
            // Binds PopupContent into the container's content; the returned disposable removes the
            // binding in UnsubscribeComponents.
            popupContentSubscriber = popupContentContainer?.Bind(ContentPresenter.ContentProperty, new Binding(nameof(PopupContent)) { Mode = BindingMode.OneWay, Source = this });
            if (popupOpenButton != null) {
                popupOpenButton.IsCheckedChanged += OnPopupOpenButtonIsCheckedChanged;
            }
            if (popup != null) {
                popup.Opened += OnPopupOpened;
                popup.Closed += OnPopupClosed;
                // Marking wheel events handled stops them from routing on to ancestors of the
                // popup, such as scrolling containers around the editor.
                popup.PointerWheelChanged += Popup_PointerWheelChanged;
                if (popup.Child != null) {
                    // The child's Bounds changes feed UpdatePopupBounds so the auto min width
                    // follows the content size.
                    popup.Child.PropertyChanged += OnPopupChildPropertyChanged;
                    popup.Child.GotFocus += OnPopupChildGotFocus;
                    popup.Child.LostFocus += OnPopupChildLostFocus;
                }
                // With this editor as owner, grip resizing calls back into the
                // IResizeablePopupOwner members below.
                if (popup is ResizeablePopup resizeablePopup)
                    resizeablePopup.Owner = this;
            }
            // Initial sync of sizes and footer buttons once the parts are wired.
            UpdatePopupBounds();
            UpdateActualPopupFooterButtons();
        }
        protected override void OnRealEditorTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            base.OnRealEditorTemplateApplied(sender, e);
            // editBoxContentContainer comes from the base class and is available only after the
            // inner editor template is applied.
            if (editBoxContentContainer != null)
                editBoxContentContainer.PointerPressed += OnEditBoxContentContainerPointerPressed;
        }
        void OnEditBoxContentContainerPointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e) {
            // Takes focus first so the keyboard and lost-focus logic apply; only the left button
            // toggles the popup.
            Focus();
            if (popup != null) {
                if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
                    TryChangePopupState(!popup.IsOpen);
            }
        }
        void Popup_PointerWheelChanged(object sender, Avalonia.Input.PointerWheelEventArgs e) {
            e.Handled = true;
        }
        protected virtual void OnKeyDown(object sender, Avalonia.Input.KeyEventArgs e) {
            // Keys already handled are ignored. A toggle key flips the state; Escape on an open
            // popup closes it with Cancel.
            if (popup != null && !e.Handled) {
                if (IsKeyCausePopupStateChanged(popup.IsOpen, e.Key, e.KeyModifiers)) {
                    TryChangePopupState(!popup.IsOpen);
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape && (popup?.IsOpen ?? false)) {
                    ClosePopup(PopupCloseMode.Cancel);
                    e.Handled = true;
                }
            }
        }
        void OnPopupChildPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == Visual.BoundsProperty)
                UpdatePopupBounds();
        }
        void OnPopupOpenButtonIsCheckedChanged(object sender, RoutedEventArgs e) {
            // A null IsChecked, the indeterminate state, is ignored.
            if (popupOpenButton != null && popupOpenButton.IsChecked.HasValue) {
                TryChangePopupState(popupOpenButton.IsChecked.Value);
            }
        }
        /// <summary>
        /// Single entry point for every way of opening or closing. Afterwards the toggle button is
        /// reset to popup.IsOpen, so a refused or canceled open or close shows the real state. The
        /// close mode defaults to Cancel.
        /// </summary>
        protected void TryChangePopupState(bool newState, PopupCloseMode closeMode = PopupCloseMode.Cancel) {
            if (popup == null)
                return;
            if (newState)
                OpenPopup();
            else if (popup.IsOpen)
                ClosePopup(closeMode);
            if (popupOpenButton != null)
                popupOpenButton.IsChecked = popup.IsOpen;
        }
        protected void OpenPopup() {
            // No Opening event is raised if the popup is missing, already open, or the editor is
            // read-only with ShowPopupIfReadOnly off.
            if (popup == null || popup.IsOpen || (ReadOnly && !ShowPopupIfReadOnly))
                return;
            var args = new OpeningPopupEventArgs(PopupOpeningEvent);
            RaiseEvent(args);
            if (args.Cancel) {
                if (popupOpenButton != null)
                    popupOpenButton.IsChecked = false;
            }
            else {
                // Seeds the width for this open session: editor width 120 with PopupMinWidth 200
                // gives 200. MinWidth is zeroed before opening so an enlarged width from the last
                // session doesn't carry over, and UpdatePopupBounds then recomputes it.
                storedPopupWidth = Math.Max(Bounds.Width, PopupMinWidth);
                storedPopupHeight = Math.Max(Bounds.Height, PopupMinHeight);
                popup.MinWidth = 0;
                popup.IsOpen = true;
                UpdatePopupBounds();
            }
        }
        /// <summary>
        /// Subclasses can refine this; here the command only requires a popup part.
        /// </summary>
        protected virtual bool CanClosePopup(PopupCloseMode closeMode) {
            return popup != null;
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // This does not loop: when the Opened or Closed handlers set IsPopupOpen, the popup
            // already matches, so OpenPopup returns on IsOpen and the close branch is skipped
            // because IsOpen is false.
            if (change.Property == IsPopupOpenProperty) {
                TryChangePopupState(IsPopupOpen);
            }
            if (change.Property == PopupHorizontalOffsetProperty || change.Property == PopupWidthProperty ||
                change.Property == PopupMinWidthProperty || change.Property == PopupMaxWidthProperty ||
                change.Property == BoundsProperty || change.Property == PopupBottomOffsetProperty ||
                change.Property == PopupMinHeightProperty || change.Property == PopupMaxHeightProperty || change.Property == PopupHeightProperty) {
                UpdatePopupBounds();
            }
            if (change.Property == PopupFooterButtonsProperty)
                UpdateActualPopupFooterButtons();
        }
        /// <summary>
        /// Runs for any close, including OnLostFocus setting IsOpen directly. Then
        /// closingPopupEventArgs is null, the hook gets null and Closed reports Cancel. If Closed
        /// is raised during popup.Close() in ClosePopup, the args recorded there are still in the
        /// field.
        /// </summary>
        void OnPopupClosed(object sender, EventArgs e) {
            OnPopupClosed(closingPopupEventArgs);
            PseudoClasses.Set(focusInPopup, false);
            IsPopupOpen = false;
            var args = new ClosePopupEventArgs(PopupClosedEvent, closingPopupEventArgs == null ? PopupCloseMode.Cancel : closingPopupEventArgs.CloseMode, EditorValue);
            RaiseEvent(args);
        }
        void OnPopupOpened(object sender, EventArgs e) {
            // The hook runs first so PopupRoot and its position tracking are set up before
            // IsPopupOpen changes and Opened is raised.
            OnPopupOpened();
            IsPopupOpen = true;
            RaiseEvent(new RoutedEventArgs(PopupOpenedEvent));
        }
        /// <summary>
        /// Raises Closing with the mode and current EditorValue. If it is canceled, the toggle
        /// button is checked again and the popup stays open. The field is cleared afterwards so
        /// later closes from other paths report Cancel.
        /// </summary>
        internal void ClosePopup(PopupCloseMode closeMode) {
            closingPopupEventArgs = new ClosingPopupEventArgs(PopupClosingEvent, closeMode, EditorValue);
            RaiseEvent(closingPopupEventArgs);
            if (closingPopupEventArgs.Cancel) {
                if (popupOpenButton != null)
                    popupOpenButton.IsChecked = true;
            }
            else
                popup?.Close();
            closingPopupEventArgs = null;
        }
        /// <summary>
        /// Subclass hook; args is null when the close did not go through ClosePopup.
        /// </summary>
        protected virtual void OnPopupClosed(ClosingPopupEventArgs args) {
        }
        private PopupRoot PopupRoot {
            get { return popupRoot; }
            // Moves the PositionChanged subscription from the old root to the new one; assigning
            // the same root does nothing.
            set {
                if (PopupRoot == value)
                    return;
                PopupRoot prev = PopupRoot;
                popupRoot = value;
                OnPopupRootChanged(prev);
            }
        }
        void OnPopupRootChanged(PopupRoot prev) {
            if (prev != null)
                prev.PositionChanged -= OnPopupRootPositionChanged;
            if (PopupRoot != null) {
                PopupRoot.PositionChanged += OnPopupRootPositionChanged;
                UpdateElementsLocation();
            }
        }
        void OnPopupRootPositionChanged(object sender, PixelPointEventArgs e) {
            // Ignored during a grip drag, when the root moves because of the resize.
            if (IsPopupResizing)
                return;
            UpdateElementsLocation();
        }
        /// <summary>
        /// Compares screen positions of the placement target and the popup root. The offset is
        /// multiplied by the layout scale to match screen pixels. Example: editor at X 500, root at
        /// X 480, offset 4 at scale 1.25 gives 500 - 480 - 5 = 15 &gt; 0, so it is mirrored
        /// horizontally. A root whose bottom is at or above the editor's bottom is mirrored
        /// vertically.
        /// </summary>
        void UpdateElementsLocation() {
            if (PopupRoot == null)
                return;
            var popupRoot = PopupRoot;
            var placementTarget = popup?.PlacementTarget;
            if (placementTarget == null)
                return;
            var controlPosition = placementTarget.PointToScreen(new Point(0, 0));
            var popupPosition = popupRoot.PointToScreen(new Point(0, 0));
            var editorRect = new Rect(controlPosition.X, controlPosition.Y, placementTarget.Bounds.Width, placementTarget.Bounds.Height);
            var popupRootRect = new Rect(popupPosition.X, popupPosition.Y, popupRoot.DesiredSize.Width, popupRoot.DesiredSize.Height);

            var popupOffset = LayoutHelper.GetLayoutScale(this) * Math.Abs(ActualPopupHorizontalOffset);
            MirrorHorizontal = (editorRect.X - popupRootRect.X - popupOffset) > 0;
            MirrorVertical = popupRootRect.Bottom <= editorRect.Bottom;
            // The grip goes to the corner on the far side from the editor: BottomRight when the
            // popup opens below and to the right.
            if (MirrorHorizontal)
                ActualSizeGripLocation = MirrorVertical ? PopupContainerSizeGripLocation.TopLeft : PopupContainerSizeGripLocation.BottomLeft;
            else
                ActualSizeGripLocation = MirrorVertical ? PopupContainerSizeGripLocation.TopRight : PopupContainerSizeGripLocation.BottomRight;
            // Left-mirrored placements negate the offset. Bottom cases reset the vertical offset
            // to 0; top cases leave it as is.
            if (popup != null)
                switch (ActualSizeGripLocation) {
                    case PopupContainerSizeGripLocation.BottomRight:
                        popup.HorizontalOffset = ActualPopupHorizontalOffset;
                        popup.VerticalOffset = 0;
                        break;
                    case PopupContainerSizeGripLocation.BottomLeft:
                        popup.HorizontalOffset = -ActualPopupHorizontalOffset;
                        popup.VerticalOffset = 0;
                        break;
                    case PopupContainerSizeGripLocation.TopRight:
                        popup.HorizontalOffset = ActualPopupHorizontalOffset;
                        break;
                    case PopupContainerSizeGripLocation.TopLeft:
                        popup.HorizontalOffset = -ActualPopupHorizontalOffset;
                        break;
                }
        }
        protected virtual void OnPopupOpened() {
            // The popup root is the content container's top level once open; assigning it
            // subscribes to its moves and positions elements immediately.
            PopupRoot = TopLevel.GetTopLevel(popupContentContainer) as PopupRoot;
        }
        /// <summary>
        /// The startup size passes through unchanged, and starting a drag needs no action.
        /// </summary>
        Size IResizeablePopupOwner.ConstrainStartupSize(Size size) => size;
        void IResizeablePopupOwner.OnDragStarted() { }
        /// <summary>
        /// The grip reports the popup's outer size, so the offsets are removed here and
        /// UpdatePopupBounds adds them back. Example: newWidth 320 with offset 4 stores PopupWidth
        /// 312, and later popup.Width = 312 + 8 = 320.
        /// </summary>
        void IResizeablePopupOwner.SetSize(double newWidth, double newHeight) {
            var horizontalOffset = 2 * Math.Abs(ActualPopupHorizontalOffset);
            PopupWidth = newWidth - horizontalOffset;
            PopupHeight = newHeight - PopupBottomOffset;
        }
        void UpdatePopupBounds() {
            // Needs a child and a popup in the visual tree, and skips during a grip drag.
            if (popup?.Child == null || !popup.IsAttachedToVisualTree())
                return;
            if (IsPopupResizing)
                return;
            // Width limits get the offset on both sides; height limits get the bottom offset once.
            var horizontalOffset = 2 * Math.Abs(ActualPopupHorizontalOffset);
            var bottomOffset = PopupBottomOffset;
            popup.HorizontalOffset = ActualPopupHorizontalOffset;
            popup.VerticalOffset = 0;
            popup.MaxWidth = PopupMaxWidth + horizontalOffset;
            popup.Width = PopupWidth + horizontalOffset;
            popup.MinHeight = PopupMinHeight + bottomOffset;
            popup.MaxHeight = CalcPopupMaxHeight(PopupMaxHeight + bottomOffset);
            if (!double.IsNaN(PopupHeight))
                popup.Height = Math.Max(Math.Min(PopupHeight + bottomOffset, popup.MaxHeight), popup.MinHeight);
            if (double.IsNaN(PopupWidth)) {
                // Auto width only grows within one open session. Example: stored 200, child 150,
                // editor 120, PopupMinWidth 200, offset 4 gives max(150, 120, 200) + 8 = 208 >
                // 200, so MinWidth becomes 208 and later smaller content won't shrink it.
                double actualPopupMinWidth = Math.Max(Math.Max(popup.Child.Bounds.Width, Bounds.Width), PopupMinWidth) + horizontalOffset;
                if (actualPopupMinWidth > storedPopupWidth)
                    storedPopupWidth = actualPopupMinWidth;
                popup.MinWidth = storedPopupWidth;
            }
            else
                popup.MinWidth = PopupMinWidth + horizontalOffset;
        }
        double CalcPopupMaxHeight(double maxHeight) {
            // Returns the requested maximum unchanged when detached, hidden, or no screen is
            // found.
            if (!((ILogical)this).IsAttachedToLogicalTree || this.FindVisualParent<TopLevel>()?.IsVisible != true)
                return maxHeight;
            var screen = MxLayoutHelper.GetScreen(this);
            if (screen == null)
                return maxHeight;
            // Working area in device-independent units minus the editor height, halved and
            // floored. Example: 2160 px at scaling 2 is 1080, minus 30 gives 1050, so the cap is
            // 525.
            double visualSpaceHeightDC = screen.WorkingArea.Height / screen.Scaling;
            var height = visualSpaceHeightDC - Bounds.Height;
            if (height < 0)
                return maxHeight;
            return Math.Min(maxHeight, Math.Floor(height / 2));
        }
        protected virtual void UpdateActualPopupFooterButtons() {
            ActualPopupFooterButtons = PopupFooterButtons.GetValueOrDefault();
        }
        /// <summary>
        /// Alt+Down toggles at any time, F4 alone toggles, and Alt+F4 counts only while the popup
        /// is open; otherwise Alt+F4 is left to other handlers.
        /// </summary>
        internal static bool IsKeyCausePopupStateChanged(bool isPopupOpen, Key key, KeyModifiers modifiers) {
            return (key == Key.Down && modifiers == KeyModifiers.Alt) || (key == Key.F4 && (modifiers == KeyModifiers.None || (isPopupOpen && modifiers == KeyModifiers.Alt)));
        }
        /// <summary>
        /// Closes by setting IsOpen directly, without a Closing event, only when focus has left
        /// both the editor and the popup child. It also requires Editor mode, StaysPopupOpen off,
        /// and an event source outside the popup child.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e) {
            var source = e.Source as Control;
            var child = popup?.Child;
            if (popup != null && child != null && !IsKeyboardFocusWithin && EditorMode == EditorMode.Editor && !StaysPopupOpen && !child.IsKeyboardFocusWithin
                && child.FindVisualChild<Control>(c => c == source) == null) {
                popup.IsOpen = false;
            }
            base.OnLostFocus(e);
        }
        private void OnPopupChildLostFocus(object sender, RoutedEventArgs e) {
            PseudoClasses.Set(focusInPopup, false);
        }
        private void OnPopupChildGotFocus(object sender, GotFocusEventArgs e) {
            PseudoClasses.Set(focusInPopup, true);
        }
        public override IImage DefaultButtonImage { get => _8.Chevron_Down; }
        /// <summary>
        /// Raises a change that OnPropertyChanged turns into a TryChangePopupState call.
        /// </summary>
        public bool IsPopupOpen { get => isPopupOpen; set => SetAndRaise(IsPopupOpenProperty, ref isPopupOpen, value); }
        public IControlTemplate PopupHeaderTemplate {
            get => GetValue(PopupHeaderTemplateProperty);
            set => SetValue(PopupHeaderTemplateProperty, value);
        }
        public IControlTemplate PopupFooterTemplate {
            get => GetValue(PopupFooterTemplateProperty);
            set => SetValue(PopupFooterTemplateProperty, value);
        }
        public object PopupContent {
            get => GetValue(PopupContentProperty);
            set => SetValue(PopupContentProperty, value);
        }
        public double PopupMinWidth {
            get => GetValue(PopupMinWidthProperty);
            set => SetValue(PopupMinWidthProperty, value);
        }
        public double PopupMaxWidth {
            get => GetValue(PopupMaxWidthProperty);
            set => SetValue(PopupMaxWidthProperty, value);
        }
        public double PopupWidth {
            get => GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }
        public double PopupMinHeight {
            get => GetValue(PopupMinHeightProperty);
            set => SetValue(PopupMinHeightProperty, value);
        }
        public double PopupMaxHeight {
            get => GetValue(PopupMaxHeightProperty);
            set => SetValue(PopupMaxHeightProperty, value);
        }
        public double PopupHeight {
            get => GetValue(PopupHeightProperty);
            set => SetValue(PopupHeightProperty, value);
        }
        public bool StaysPopupOpen {
            get => GetValue(StaysPopupOpenProperty);
            set => SetValue(StaysPopupOpenProperty, value);
        }
        public PopupFooterButtons? PopupFooterButtons {
            get => GetValue(PopupFooterButtonsProperty);
            set => SetValue(PopupFooterButtonsProperty, value);
        }
        public PopupFooterButtons ActualPopupFooterButtons {
            get => actualPopupFooterButtons;
            // Written only through UpdateActualPopupFooterButtons, which subclasses can override.
            protected set => SetAndRaise(ActualPopupFooterButtonsProperty, ref actualPopupFooterButtons, value);
        }
        public double PopupHorizontalOffset {
            get => GetValue(PopupHorizontalOffsetProperty);
            set => SetValue(PopupHorizontalOffsetProperty, value);
        }
        public double PopupBottomOffset {
            get => GetValue(PopupBottomOffsetProperty);
            set => SetValue(PopupBottomOffsetProperty, value);
        }
        public bool ShowSizeGrip {
            get => GetValue(ShowSizeGripProperty);
            set => SetValue(ShowSizeGripProperty, value);
        }
        public bool ShowPopupIfReadOnly {
            get => GetValue(ShowPopupIfReadOnlyProperty);
            set => SetValue(ShowPopupIfReadOnlyProperty, value);
        }
        public bool MirrorVertical {
            get => mirrorVertical;
            protected set => SetAndRaise(MirrorVerticalProperty, ref mirrorVertical, value);
        }
        public bool MirrorHorizontal {
            get => mirrorHorizontal;
            protected set => SetAndRaise(MirrorHorizontalProperty, ref mirrorHorizontal, value);
        }
        public PopupContainerSizeGripLocation ActualSizeGripLocation {
            get => actualSizeGripLocation;
            protected set => SetAndRaise(ActualSizeGripLocationProperty, ref actualSizeGripLocation, value);
        }
        public event EventHandler<OpeningPopupEventArgs> PopupOpening { add => AddHandler(PopupOpeningEvent, value); remove => RemoveHandler(PopupOpeningEvent, value); }
        public event EventHandler<RoutedEventArgs> PopupOpened { add => AddHandler(PopupOpenedEvent, value); remove => RemoveHandler(PopupOpenedEvent, value); }
        public event EventHandler<ClosingPopupEventArgs> PopupClosing { add => AddHandler(PopupClosingEvent, value); remove => RemoveHandler(PopupClosingEvent, value); }
        public event EventHandler<ClosePopupEventArgs> PopupClosed { add => AddHandler(PopupClosedEvent, value); remove => RemoveHandler(PopupClosedEvent, value); }
        public ICommand ClosePopupCommand { get; }
        /// <summary>
        /// Template parts set by FindComponents and set back to null by UnsubscribeComponents;
        /// every use checks for null.
        /// </summary>
        internal Popup popup;
        internal ToggleButton popupOpenButton;
        private IDisposable popupContentSubscriber;
        internal PopupContentContainer popupContentContainer;
        /// <summary>
        /// Non-null only while ClosePopup runs.
        /// </summary>
        private ClosingPopupEventArgs closingPopupEventArgs;
        private PopupRoot popupRoot;
        /// <summary>
        /// Running minimum width for the current open session, seeded in OpenPopup and raised by
        /// UpdatePopupBounds.
        /// </summary>
        private double storedPopupWidth, storedPopupHeight;
        private bool isPopupOpen;
        private PopupFooterButtons actualPopupFooterButtons;
        private bool mirrorVertical;
        private bool mirrorHorizontal;
        private PopupContainerSizeGripLocation actualSizeGripLocation;
    }
}
