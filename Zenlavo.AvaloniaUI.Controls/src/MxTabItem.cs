/*
 * A tab header item that adds a close button, an optional glyph and drag reporting to TabItem. It
 * shares close command, parameter, layout type, close-button show mode, header orientation and
 * render mode with MxTabControl through AddOwner. OnPropertyChanged turns changes to these values
 * into pseudo-classes and a computed close-button visibility. When the template is applied,
 * PART_CloseButton is bound to the item's properties, and its clicks are forwarded to a parent
 * MxTabControl. Pointer press, move, release and capture loss become bubbling DragStarted,
 * DragDelta and DragCompleted events, with the startPoint field as the shared drag state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Interactivity;
using System;
using System.Reactive.Disposables;
using System.Windows.Input;
using System.Reactive.Linq;
using Avalonia.Media;
using Avalonia.Threading;

namespace Zenlavo.AvaloniaUI.Controls
{
    /// <summary>
    /// Besides these, placement classes such as :top or :left and :pressed are added and removed at
    /// runtime.
    /// </summary>
    [PseudoClasses(":disable-separator", ":horizontal", ":vertical")]
    public class MxTabItem : TabItem
    {
        /// <summary>
        /// AddOwner reuses the property registered on MxTabControl, so both types refer to the same
        /// property identity.
        /// </summary>
        public static readonly StyledProperty<ICommand> CloseCommandProperty = 
            MxTabControl.CloseCommandProperty.AddOwner<MxTabItem>();
        public static readonly StyledProperty<object?> CloseCommandParameterProperty = 
            MxTabControl.CloseCommandParameterProperty.AddOwner<MxTabItem>();
        public static readonly StyledProperty<TabStripLayoutType> TabStripLayoutTypeProperty = 
            MxTabControl.TabStripLayoutTypeProperty.AddOwner<MxTabItem>();
        /// <summary>
        /// A change here recomputes IsCloseButtonVisible in OnPropertyChanged.
        /// </summary>
        internal static readonly StyledProperty<TabControlCloseButtonShowMode> CloseButtonShowModeProperty = 
            MxTabControl.CloseButtonShowModeProperty.AddOwner<MxTabItem>();

        /// <summary>
        /// Computed from CloseButtonShowMode and IsSelected; its observable drives the close
        /// button's IsEnabled.
        /// </summary>
        private static readonly DirectProperty<MxTabItem, bool> IsCloseButtonVisibleProperty =
            AvaloniaProperty.RegisterDirect<MxTabItem, bool>(nameof(IsCloseButtonVisible),
                x => x.IsCloseButtonVisible,
                (x, v) => x.IsCloseButtonVisible = v, unsetValue: false, defaultBindingMode: BindingMode.OneWay);

        public static readonly StyledProperty<IImage?> GlyphProperty =
            AvaloniaProperty.Register<MxTabItem, IImage?>(nameof(Glyph));

        /// <summary>
        /// Defaults to NaN in both dimensions rather than zero.
        /// </summary>
        public static readonly StyledProperty<Size> GlyphSizeProperty =
            AvaloniaProperty.Register<MxTabItem, Size>(nameof(GlyphSize), defaultValue: new Size(Double.NaN, Double.NaN));

        /// <summary>
        /// Changes here refresh the :horizontal and :vertical pseudo-classes.
        /// </summary>
        internal static readonly DirectProperty<MxTabItem, Orientation> HeaderOrientationProperty =
            MxTabControl.ActualTabHeaderOrientationProperty.AddOwner<MxTabItem>(
            x => x.HeaderOrientation,
            (x, v) => x.HeaderOrientation = v, unsetValue: Orientation.Horizontal);

        /// <summary>
        /// Only the Light value sets the TabControlClasses.Light pseudo-class.
        /// </summary>
        internal static readonly DirectProperty<MxTabItem, MxTabControl.TabControlRenderMode> RenderModeProperty =
           MxTabControl.RenderModeProperty.AddOwner<MxTabItem>(
           x => x.RenderMode,
           (x, v) => x.RenderMode = v, unsetValue: MxTabControl.TabControlRenderMode.Default);

        /// <summary>
        /// These events bubble, so an ancestor can follow a tab drag without subscribing to each
        /// item.
        /// </summary>
        internal static readonly RoutedEvent<VectorEventArgs> DragStartedEvent = RoutedEvent.Register<MxTabItem, VectorEventArgs>(
            nameof(DragStarted), RoutingStrategies.Bubble);
        internal static readonly RoutedEvent<VectorEventArgs> DragDeltaEvent = RoutedEvent.Register<MxTabItem, VectorEventArgs>(
            nameof(DragDelta), RoutingStrategies.Bubble);
        internal static readonly RoutedEvent<VectorEventArgs> DragCompletedEvent = RoutedEvent.Register<MxTabItem, VectorEventArgs>(
            nameof(DragCompleted), RoutingStrategies.Bubble);

        bool isCloseButtonVisible;
        Button? closeButton;
        /// <summary>
        /// Holds the close button's bindings so they can be released when the template is applied
        /// again.
        /// </summary>
        IDisposable? closeButtonDisposable;
        /// <summary>
        /// Non-null only between a left-button press and the matching release or capture loss. It
        /// marks a drag in progress and is the origin for deltas.
        /// </summary>
        Point? startPoint;
        Orientation headerOrientation;
        MxTabControl.TabControlRenderMode renderMode;

        public MxTabItem()
        {
            // Seeds the orientation and placement classes so they exist before any property change
            // arrives.
            UpdateOrientationState();
            // A null old value means nothing is removed; only the current placement class is
            // added.
            UpdatePlacementState(null, TabStripPlacement);
        }

        public TabStripLayoutType TabStripLayoutType => GetValue(TabStripLayoutTypeProperty);

        public ICommand? CloseCommand
        {
            get => GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public object? CloseCommandParameter
        {
            get => GetValue(CloseCommandParameterProperty);
            set => SetValue(CloseCommandParameterProperty, value);
        }

        public IImage? Glyph
        {
            get => GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public Size GlyphSize
        {
            get => GetValue(GlyphSizeProperty);
            set => SetValue(GlyphSizeProperty, value);
        }

        internal bool IsCloseButtonVisible
        {
            get => isCloseButtonVisible;
            private set => SetAndRaise(IsCloseButtonVisibleProperty, ref isCloseButtonVisible, value);
        }

        private TabControlCloseButtonShowMode CloseButtonShowMode => GetValue(CloseButtonShowModeProperty);

        internal Orientation HeaderOrientation
        {
            get => headerOrientation;
            private set => SetAndRaise(HeaderOrientationProperty, ref headerOrientation, value);
        }

        internal MxTabControl.TabControlRenderMode RenderMode
        {
            get => renderMode;
            private set => SetAndRaise(RenderModeProperty, ref renderMode, value);
        }

        internal void UpdateSeparatorState(bool isVisible)
        {
            // A visible separator means the :disable-separator class is cleared, and the reverse.
            PseudoClasses.Set(TabControlClasses.DisableSeparator, !isVisible);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == IsSelectedProperty || change.Property == IsPointerOverProperty)
            {
                if (Parent is MxTabControl tabStrip)
                {
                    tabStrip.UpdateItemAppearance(this);
                }
            }

            if (change.Property == IsSelectedProperty || change.Property == CloseButtonShowModeProperty)
            {
                // HasFlag allows combined modes. For example, InActiveTab alone gives false for an
                // unselected tab and true once it is selected, while InAllTabs gives true either
                // way.
                IsCloseButtonVisible = CloseButtonShowMode.HasFlag(TabControlCloseButtonShowMode.InAllTabs)
                    || (CloseButtonShowMode.HasFlag(TabControlCloseButtonShowMode.InActiveTab) && IsSelected);
            }

            // Moving from Top to Left removes :top and then adds :left.
            if (change.Property == TabStripPlacementProperty)
                UpdatePlacementState(change.GetOldValue<Dock?>(), change.GetNewValue<Dock?>());

            if (change.Property == IsSelectedProperty)
            {
                // Unselected tabs mark their close button with the OnSecondary class.
                UpdateCloseButtonClasses();
            }

            if (change.Property == HeaderOrientationProperty)
            {
                UpdateOrientationState();
            }

            if (change.Property == RenderModeProperty)
            {
                UpdateRenderModeClass();
            }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            // Detaches from the previous template's button before it is replaced, so the old
            // button no longer calls into this item.
            if (closeButton != null)
                closeButton.Click -= OnCloseButtonClick;

            closeButtonDisposable?.Dispose();

            base.OnApplyTemplate(e);

            closeButton = e.NameScope.Find<Button>("PART_CloseButton");

            if (closeButton != null)
            {
                closeButton.Click += OnCloseButtonClick;
                // IsEnabled follows IsCloseButtonVisible, so the button is disabled when the show
                // mode hides it. Command and parameter mirror the item's values, and the palette
                // mixin is disposed together with the bindings.
                closeButtonDisposable = new CompositeDisposable(
                    closeButton.Bind(IsEnabledProperty, this.GetObservable(IsCloseButtonVisibleProperty)),
                    closeButton.Bind(Button.CommandProperty, this.GetObservable(CloseCommandProperty)),
                    closeButton.Bind(Button.CommandParameterProperty, this.GetObservable(CloseCommandParameterProperty)),
                    Themes.SetPaletteMixin.Attach(closeButton));
                // This is an extension point for subclasses; the base implementation does nothing.
                RegisterCloseButton(closeButton);
                // Applies the selection class to the newly found button at once, without waiting
                // for the next IsSelected change.
                UpdateCloseButtonClasses();
            }
        }

        private protected virtual void RegisterCloseButton(Button closeButton)
        {
        }

        void OnCloseButtonClick(object? sender, RoutedEventArgs e)
        {
            // This runs alongside the bound CloseCommand, which the Button executes itself.
            if (Parent is MxTabControl tabStrip)
                tabStrip.OnCloseButtonClick(this, e);
        }

        void UpdateOrientationState()
        {
            bool isHorizontal = HeaderOrientation == Orientation.Horizontal;

            PseudoClasses.Set(":vertical", !isHorizontal);
            PseudoClasses.Set(":horizontal", isHorizontal);
        }

        void UpdatePlacementState(Dock? oldValue, Dock? newValue)
        {
            if (oldValue != null)
            {
                // Dock.Bottom, for example, becomes the class ":bottom".
                string? className = oldValue.ToString()?.ToLower();
                PseudoClasses.Remove(":" + className);
            }

            if (newValue != null)
            {
                string? className = newValue.ToString()?.ToLower();
                PseudoClasses.Add(":" + className);
            }
        }

        void UpdateCloseButtonClasses()
        {
            closeButton?.Classes.Set(TabControlClasses.OnSecondary, !IsSelected);
        }

        void UpdateRenderModeClass()
        {
            PseudoClasses.Set(TabControlClasses.Light, RenderMode == MxTabControl.TabControlRenderMode.Light);
        }

        internal event EventHandler<VectorEventArgs>? DragStarted
        {
            add => AddHandler(DragStartedEvent, value);
            remove => RemoveHandler(DragStartedEvent, value);
        }
        internal event EventHandler<VectorEventArgs>? DragDelta
        {
            add => AddHandler(DragDeltaEvent, value);
            remove => RemoveHandler(DragDeltaEvent, value);
        }
        internal event EventHandler<VectorEventArgs>? DragCompleted
        {
            add => AddHandler(DragCompletedEvent, value);
            remove => RemoveHandler(DragCompletedEvent, value);
        }

        protected override void OnPointerMoved(PointerEventArgs e)
        {
            // Deltas are raised only during a drag and are relative to the press point. A press at
            // (10,5) followed by a move to (30,5) gives (20,0).
            if (startPoint.HasValue)
            {
                var args = new VectorEventArgs
                {
                    RoutedEvent = DragDeltaEvent,
                    Vector = e.GetPosition(this) - startPoint.Value
                };

                RaiseEvent(args);
            }
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);

            // Only the left button starts a drag; other buttons leave startPoint unset.
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            {
                startPoint = e.GetPosition(this);

                // Unlike DragDelta, this vector is the press position in item coordinates, not a
                // displacement.
                var args = new VectorEventArgs
                {
                    RoutedEvent = DragStartedEvent,
                    Vector = startPoint.Value
                };

                PseudoClasses.Add(":pressed");
                // Prevents gesture recognition for this press.
                e.PreventGestureRecognition();
                RaiseEvent(args);
            }
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);
            // The release position is reported in item coordinates.
            OnPointerReleasedCore(e.GetPosition(this));
        }

        protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
        {
            base.OnPointerCaptureLost(e);

            if (startPoint != null)
            {
                // Losing capture ends the drag at its own start point, so DragCompleted reports
                // the press position and zero displacement.
                OnPointerReleasedCore(startPoint.Value);
            }
        }

        /// <summary>
        /// DragCompleted's vector is the end position, not a delta; callers compare it with the
        /// DragStarted position.
        /// </summary>
        private void OnPointerReleasedCore(Point point)
        {
            if (startPoint != null)
            {
                var args = new VectorEventArgs
                {
                    RoutedEvent = DragCompletedEvent,
                    Vector = point
                };

                // startPoint is cleared before raising the event, so a capture loss triggered by a
                // handler finds no drag and cannot raise a second DragCompleted.
                startPoint = null;
                RaiseEvent(args);
            }

            // :pressed is removed even when no drag was active, for example after a right-button
            // press.
            PseudoClasses.Remove(":pressed");
        }
    }
}
