/*
 * Shows a fixed text banner in a popup pinned inside the bottom-right corner of the window that
 * hosts a given control, and pushes back attempts to hide, shrink, move or fade it. Init starts a
 * 100 ms dispatcher timer that follows the control's window through weak references. The timer
 * builds the popup while the control is loaded and the window is active, and tears it down when
 * either stops holding or the window changes. The forced values are written at once and written
 * again on Loaded-priority dispatcher posts, and layout keeps a minimum size of 400 by 100.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Collections;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.TrialWatermark
{
    public class TrialWatermarkControl : TemplatedControl
    {
        /// <summary>
        /// The popup, the window reference and the timer live only in this closure, so each call
        /// tracks its own control; Start is never called, so the timer runs from the constructor
        /// that takes a callback.
        /// </summary>
        public void Init(Control control)
        {
            WeakReference<WindowBase> weakWindow = null;
            // Weak references keep the timer callback from holding the control or its window
            // alive.
            WeakReference<Control> weakControl = new WeakReference<Control>(control);
            Popup popup = null;

            DispatcherTimer timer = null;

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Default, (d, e) =>
            {
                WindowBase window = null;
                if (weakControl.TryGetTarget(out var control))
                {
                    window = control.FindLogicalAncestorOfType<WindowBase>();
                }

                WindowBase oldWindow = null;
                if (weakWindow != null)
                {
                    weakWindow.TryGetTarget(out oldWindow);
                }

                bool isVisible = weakControl.TryGetTarget(out var c) && c.IsLoaded;
                // Tear down when the control is unloaded or collected, the previous window is no
                // longer active, or the control now sits in a different window or none.
                if (isVisible == false || oldWindow?.IsActive == false || window != oldWindow)
                {
                    if (popup != null)
                    {
                        oldWindow.SizeChanged -= Window_SizeChanged;
                        popup.IsOpen = false;

                        // The popup was added to the window's logical children by hand, so it must
                        // be taken out by hand too.
                        IList list = ((ILogical)oldWindow).LogicalChildren as IList;
                        list.Remove(popup);

                        popup.PlacementTarget = null;

                        // Applying an empty template drops the current template's visual children;
                        // clearing the local value afterwards means the empty template is not
                        // kept.
                        SetValue(TemplateProperty, new ControlTemplate());
                        ApplyTemplate();
                        ClearValue(TemplateProperty);

                        popup.Child = null;
                        popup = null;
                    }

                    // Polling stops only once the control has been collected; an unloaded control
                    // or an inactive window keeps the timer running so the popup can be rebuilt.
                    bool hasTarget = weakControl.TryGetTarget(out _);
                    if (hasTarget == false)
                    {
                        timer.Stop();
                        return;
                    }
                }

                if (window == null)
                {
                    weakWindow = null;
                    return;
                }

                if (isVisible == true && window.IsActive == true)
                {
                    if (popup == null)
                    {
                        weakWindow = new WeakReference<WindowBase>(window);
                        popup = new Popup();

                        window.SizeChanged += Window_SizeChanged;
                    }

                    // These values are reapplied on every tick, so any outside change is undone
                    // within about 100 ms.
                    SetPropertyValue(popup, Popup.HorizontalOffsetProperty, 0d);
                    SetPropertyValue(popup, Popup.VerticalOffsetProperty, 0d);
                    SetPropertyValue(popup, Popup.PlacementProperty, PlacementMode.AnchorAndGravity);
                    SetPropertyValue(popup, Popup.PlacementTargetProperty, window);
                    // The anchor is the window's bottom-right corner and the gravity is top-left,
                    // so the popup grows up and left from that corner and stays over the window.
                    SetPropertyValue(popup, Popup.PlacementAnchorProperty, PopupAnchor.BottomRight);
                    SetPropertyValue(popup, Popup.PlacementGravityProperty, PopupGravity.TopLeft);
                    SetPropertyValue(popup, Popup.PlacementConstraintAdjustmentProperty, PopupPositionerConstraintAdjustment.None);
                    SetPropertyValue(popup, Popup.ChildProperty, this);

                    IList list = ((ILogical)window).LogicalChildren as IList;
                    // The popup is added again on any tick where it is missing from the window's
                    // logical children.
                    while (list.Contains(popup) == false)
                    {
                        list.Add(popup);
                    }

                    SetPropertyValue(popup, Popup.IsOpenProperty, true);
                    UpdateClip(window);
                    CheckVisualTree(window, popup);
                    UpdateOpacity();
                }
            });
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateClip((WindowBase)sender);
        }

        /// <summary>
        /// Only re-checks; it posts itself again at Loaded priority while arrange is invalid or the
        /// visible clip is below the minimum. Example: a window 800 wide and a clip 250 wide causes
        /// a repost. The chain ends when the popup closes.
        /// </summary>
        private void CheckVisualTree(WindowBase window, Popup popup)
        {
            if (popup.IsOpen == false)
            {
                return;
            }

            bool needsChanges = IsArrangeValid == false;
            var transformedBounds = this.GetTransformedBounds();
            if (window.Bounds.Width > 400)
            {
                if (transformedBounds.Value.Clip.Width < 400)
                {
                    needsChanges = true;
                }
            }
            if (window.Bounds.Height > 100)
            {
                if (transformedBounds.Value.Clip.Height < 100)
                {
                    needsChanges = true;
                }
            }

            if (needsChanges == true)
            {
                Dispatcher.UIThread.Post(() =>
                {
                    CheckVisualTree(window, popup);
                }, DispatcherPriority.Loaded);
            }
        }

        private void UpdateOpacity()
        {
            // Walks from this control up to the visual root, forcing full opacity on every
            // ancestor, the popup host included.
            for (var p = (Visual)this; p is not null; p = p.GetVisualParent())
            {
                SetPropertyValue(p, OpacityProperty, 1d);
            }
        }

        /// <summary>
        /// Writes only when the value differs, then posts a recheck that writes again if something
        /// changed the value meanwhile; the chain ends at the first check that finds the value
        /// equal.
        /// </summary>
        private void SetPropertyValue(AvaloniaObject target, AvaloniaProperty property, object value)
        {
            if (Equals(target.GetValue(property), value) == false)
            {
                target.SetValue(property, value);

                Dispatcher.UIThread.Post(() =>
                {
                    SetPropertyValue(target, property, value);
                }, DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Cuts off the part that would fall outside the window. Example: desired size 300x50 gives
        /// 400x100; in a 350x80 window width is 50 and height is 20, so the clip is (50, 20, 350,
        /// 80) and only the bottom-right part shows.
        /// </summary>
        private void UpdateClip(WindowBase window)
        {
            var clientSize = new Size(Math.Max(DesiredSize.Width, 400), Math.Max(DesiredSize.Height, 100));
            double width = Math.Max(0, clientSize.Width - window.Bounds.Size.Width);
            double height = Math.Max(0, clientSize.Height - window.Bounds.Size.Height);
            var r = new Rect(
                width,
                height,
                clientSize.Width - width, clientSize.Height - height);
            // Setting Clip raises the ClipProperty handler, which calls this again; that call
            // computes the same rectangle and stops because the bounds already match.
            while (Clip == null || r != Clip.Bounds)
            {
                Clip = new RectangleGeometry(r);
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Each layout or visibility property is set back to its default: NaN for auto size,
            // infinity for max size, zero margin, full opacity.
            if (change.Property == WidthProperty)
            {
                SetPropertyValue(this, WidthProperty, double.NaN);
            }
            else
            if (change.Property == HeightProperty)
            {
                SetPropertyValue(this, HeightProperty, double.NaN);
            }
            else
            if (change.Property == MaxWidthProperty)
            {
                SetPropertyValue(this, MaxWidthProperty, double.PositiveInfinity);
            }
            else
            if (change.Property == MaxHeightProperty)
            {
                SetPropertyValue(this, MaxHeightProperty, double.PositiveInfinity);
            }
            else
            if (change.Property == OpacityProperty)
            {
                SetPropertyValue(this, OpacityProperty, 1d);
            }
            else
            if (change.Property == IsVisibleProperty)
            {
                SetPropertyValue(this, IsVisibleProperty, true);
            }
            else
            if (change.Property == MarginProperty)
            {
                SetPropertyValue(this, MarginProperty, default(Thickness));
            }
            else
            if (change.Property == BoundsProperty)
            {
                var newBounds = (Rect)change.NewValue;
                // Bounds below 400 by 100 are refused by writing the old bounds back until they
                // take.
                if (newBounds.Width < 400 || newBounds.Height < 100)
                {
                    while (Equals(Bounds, (Rect)change.OldValue) == false)
                    {
                        Bounds = (Rect)change.OldValue;
                    }
                }
            }
            else
            if (change.Property == RenderTransformProperty)
            {
                SetPropertyValue(this, RenderTransformProperty, null);
            }
            else
            if (change.Property == ClipProperty)
            {
                var window = ((Popup)Parent).Parent as WindowBase;
                UpdateClip(window);
            }
        }

        /// <summary>
        /// Keeps a desired size of at least 400 by 100, the same minimum used by the clip and
        /// bounds checks.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = base.MeasureOverride(availableSize);
            return new Size(Math.Max(size.Width, 400), Math.Max(size.Height, 100));
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);

            var formattedText = new FormattedText(
                "This is a trial version of the Zenlavo Controls library",
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                Typeface.Default,
                12,
                Brushes.Red);

            // The text wraps at 400 and is centered in the current bounds.
            formattedText.MaxTextWidth = 400;
            context.DrawText(formattedText,
                new Point(
                    Bounds.Width / 2 - formattedText.Width / 2,
                    Bounds.Height / 2 - formattedText.Height / 2));
        }
    }
}
