/*
 * Hosts a floating toolbar inside a window, keeps a caption in step with the toolbar's name, and
 * turns pointer input on the caption area into toolbar drags. Assigning Toolbar moves a
 * PropertyChanged subscription from the previous toolbar to the new one, so later ToolbarName
 * changes flow into Caption. The PART_CaptionArea and PART_CloseButton template parts are looked
 * up each time the template is applied, and handlers are detached from the previous parts first.
 * The hosting Window is found when the control is attached to the visual tree. The close button
 * closes that window, a left press in the caption starts a drag, and a double tap on the caption
 * restores the toolbar's dock state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarFloatingWindowClientControl : ContentControl {
        public static readonly DirectProperty<ToolbarFloatingWindowClientControl, Toolbar> ToolbarProperty =
            AvaloniaProperty.RegisterDirect<ToolbarFloatingWindowClientControl, Toolbar>(nameof(Toolbar),
                o => o.Toolbar, (o, v) => o.Toolbar = v);

        public static readonly DirectProperty<ToolbarFloatingWindowClientControl, string> CaptionProperty =
            AvaloniaProperty.RegisterDirect<ToolbarFloatingWindowClientControl, string>(nameof(Caption),
                o => o.Caption, (o, v) => o.Caption = v);

        private Toolbar toolbar;
        private string caption;

        public Toolbar Toolbar {
            get => toolbar;
            set => this.SetAndRaise(ToolbarProperty, ref toolbar, value);
        }

        public string Caption {
            get => caption;
            set => this.SetAndRaise(CaptionProperty, ref caption, value);
        }

        private Window Window { get; set; }
        protected internal FloatingToolbarCloseButton CloseButton { get; private set; }
        internal ContentControl CaptionArea { get; private set; }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ToolbarProperty)
                OnToolbarChanged(change);
        }

        /// <summary>
        /// The old toolbar is unsubscribed before the new one is subscribed, so a replaced toolbar
        /// stops driving this caption; UpdateCaption also runs when the new value is null, which
        /// sets Caption to null.
        /// </summary>
        private void OnToolbarChanged(AvaloniaPropertyChangedEventArgs change) {
            if (change.OldValue is Toolbar oldToolbar)
                oldToolbar.PropertyChanged -= OnToolbarPropertyChanged;
            if (change.NewValue is Toolbar newToolbar)
                newToolbar.PropertyChanged += OnToolbarPropertyChanged;

            UpdateCaption();
        }

        /// <summary>
        /// Reacts only to ToolbarName; changes to any other toolbar property are ignored.
        /// </summary>
        void OnToolbarPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == Bars.Toolbar.ToolbarNameProperty)
                UpdateCaption();
        }

        void UpdateCaption() {
            Caption = Toolbar?.ToolbarName;
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // Window stays null when there is no Window ancestor; the close button then does
            // nothing and GetDeltaPoint returns a zero offset.
            Window = VisualTreeHelper.FindVisualParent<Window>(this);
            // Sets the :no-shadow pseudo-class on platforms without transparency support, so
            // styles can drop the shadow there.
            PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Detaching from the previous parts first keeps a re-applied template from leaving
            // handlers on old parts or subscribing twice; a missing part leaves its property null,
            // and the null checks in both methods cover that.
            UnsubscribeEvents();
            CaptionArea = e.NameScope.Find<ContentControl>("PART_CaptionArea");
            CloseButton = e.NameScope.Find<FloatingToolbarCloseButton>("PART_CloseButton");
            SubscribeEvents();
        }

        protected virtual void UnsubscribeEvents() {
            if (CloseButton != null)
                CloseButton.Click -= CloseButtonOnClick;
            if (CaptionArea != null)
                CaptionArea.DoubleTapped -= CaptionAreaOnDoubleTapped;
        }

        protected virtual void SubscribeEvents() {
            if (CloseButton != null)
                CloseButton.Click += CloseButtonOnClick;
            if (CaptionArea != null)
                CaptionArea.DoubleTapped += CaptionAreaOnDoubleTapped;
        }

        void CaptionAreaOnDoubleTapped(object sender, TappedEventArgs e) {
            if (Content is ToolbarContainerControl toolbarContainer) {
                // Only the container's first item is used; an empty container makes the double tap
                // do nothing.
                var toolbar = toolbarContainer.Items.Count > 0 ? (Toolbar)toolbarContainer.Items[0] : null;
                if (toolbar != null) {
                    // The presses that make up a double tap have already started a drag through
                    // OnPointerPressed, so the drag is ended before dock state is restored; with
                    // no Manager this step is skipped.
                    toolbar.Manager?.EndDragToolbar();
                    toolbar.RestoreDockState();
                }
            }
        }

        void CloseButtonOnClick(object sender, RoutedEventArgs e) {
            Window?.Close();
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            // A drag starts only for a left-button press that lands inside the caption area while
            // a Toolbar is set.
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && CaptionAreaHit(e) && Toolbar != null) {
                Toolbar.FloatingDragOffset = GetDeltaPoint(e);
                Toolbar.StartDrag();
            }
        }

        /// <summary>
        /// Returns the grab offset inside the caption: the pointer is mapped to the screen through
        /// the Window and the caption origin through CaptionArea. For example, a pointer at screen
        /// (410, 215) over a caption whose origin is at (400, 200) gives (10, 15). Without a
        /// caption part or a window the offset is (0, 0).
        /// </summary>
        Point GetDeltaPoint(PointerPressedEventArgs e) {
            if (CaptionArea == null || Window == null)
                return new Point(0, 0);

            var mousePosScreen = Window.PointToScreen(e.GetPosition(this));
            var captionPosScreen = CaptionArea.PointToScreen(new Point(0, 0));
            return new Point(mousePosScreen.X - captionPosScreen.X, mousePosScreen.Y - captionPosScreen.Y);
        }

        /// <summary>
        /// This method is virtual so that subclasses can redefine the draggable region; it returns
        /// false when the template has no caption part.
        /// </summary>
        protected virtual bool CaptionAreaHit(PointerPressedEventArgs e) {
            if (CaptionArea == null)
                return false;

            var pointerPos = e.GetPosition(CaptionArea);
            return CaptionArea.Bounds.Contains(pointerPos);
        }
    }
}
