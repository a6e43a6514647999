/*
 * Hosts a drawing area plus one Avalonia control per element that the current DrawingAreaViewData
 * reports. Controls are kept in per-type pools so they can be reused. Setting the DataContext to
 * view data attaches that view data's drawing area as a child and subscribes to its redraw
 * requests, which trigger a new measure. Measuring runs the view data's update and calculate
 * cycle, reconciling element controls around each step. Arranging places live controls at their
 * element bounds and parks pooled ones at invisible bounds. NavigationDrawingAreaContainer adds
 * pointer and keyboard navigation on top, with Free, Scroll and Zoom modes, cursors and crosshair
 * tracking. The actual scroll and zoom work is left to abstract members.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class DrawingAreaContainer : TemplatedControl {
        public static readonly StyledProperty<Color> SelectionColorProperty = AvaloniaProperty.Register<DrawingAreaContainer, Color>(nameof(SelectionColor), Colors.LightPink);

        IDrawingArea drawingArea;

        DrawingAreaViewData viewData;
        protected DrawingAreaViewData ViewData => viewData;

        /// <summary>
        /// Maps each element currently shown to the control that displays it; each control belongs
        /// to at most one element here.
        /// </summary>
        readonly Dictionary<IDrawingAreaElement, IDrawingAreaElementControl> liveControls = new Dictionary<IDrawingAreaElement, IDrawingAreaElementControl>();

        /// <summary>
        /// Holds, per element type, controls that no element uses right now. They stay visual
        /// children, since nothing in this class removes them, so popping one needs no tree change.
        /// </summary>
        readonly Dictionary<DrawingAreaElementType, Stack<IDrawingAreaElementControl>> freeControls = new Dictionary<DrawingAreaElementType, Stack<IDrawingAreaElementControl>>();

        public Color SelectionColor {
            get => GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        public DrawingAreaContainer() {
            // Creates a pool for every element type except Unknown. UpdateElements indexes
            // freeControls by type without checking for a missing key.
            foreach (DrawingAreaElementType elementType in Enum.GetValues(typeof(DrawingAreaElementType))) {
                if (elementType == DrawingAreaElementType.Unknown)
                    continue;
                freeControls.Add(elementType, new Stack<IDrawingAreaElementControl>());
            }
        }

        /// <summary>
        /// Only invalidates measure; the element rebuild happens in the following MeasureOverride.
        /// </summary>
        void ViewDataOnRequestDrawing(object sender, EventArgs e) {
            InvalidateMeasure();
        }

        /// <summary>
        /// Reconciles controls with the view data's current element list. The drawing area updates
        /// itself first. Every live element is then marked dirty, and live elements missing from
        /// the list are pooled. Each listed element keeps its control, takes a pooled control of
        /// its type, or gets a new one added as a child. UpdateControl then runs for every listed
        /// element on each pass, whether its control is new or reused.
        /// </summary>
        private void UpdateElements() {
            drawingArea?.UpdateControl(this, drawingArea);
            var dirtyElements = new HashSet<IDrawingAreaElement>();
            // Returns a control to the pool of the control's own Type and removes its element from
            // both the live map and the dirty set.
            void FreeElement(IDrawingAreaElement dirtyElement) {
                var control = liveControls[dirtyElement];
                liveControls.Remove(dirtyElement);
                freeControls[control.Type].Push(control);

                dirtyElements.Remove(dirtyElement);
            }

            // Starts with every live element marked dirty; an element is removed from the set once
            // it is found again in the current list.
            foreach (var liveElement in liveControls.Keys) {
                dirtyElements.Add(liveElement);
            }

            if (ViewData != null) {
                // The list keeps the view data's order for the update loop, and the set makes the
                // membership test cheap.
                List<IDrawingAreaElement> drawingAreaElements = ViewData.GetElements().ToList();
                var displayedItemsSet = drawingAreaElements.ToHashSet();
                foreach (var liveElement in dirtyElements) {

                    if (displayedItemsSet.Contains(liveElement))
                        continue;
                    FreeElement(liveElement);
                }

                foreach (var drawingAreaElement in drawingAreaElements) {
                    IDrawingAreaElementControl elementControl;

                    // An element that is already live keeps its control and is cleared from the
                    // dirty set, so the final loop won't pool it.
                    if (liveControls.ContainsKey(drawingAreaElement)) {
                        dirtyElements.Remove(drawingAreaElement);
                        elementControl = liveControls[drawingAreaElement];
                    } else {
                        DrawingAreaElementType type = drawingAreaElement.Type;
                        // A pooled control is already a child, so only new controls are added to
                        // the children below.
                        if (freeControls[type].Count > 0) {
                            elementControl = freeControls[type].Pop();
                        } else {
                            elementControl = drawingAreaElement.CreateControl();
                            // Every new control becomes a visual child, but only those asking for
                            // it become logical children; the label controls in this namespace
                            // answer false.
                            if (elementControl.AttachToLogicalTree)
                                LogicalChildren.Add(elementControl);
                            VisualChildren.Add((Visual)elementControl);
                        }

                        liveControls.Add(drawingAreaElement, elementControl);
                    }

                    drawingAreaElement.UpdateControl(this, elementControl);
                }
            }
            // When ViewData is null, this pools every live control. Otherwise the two loops above
            // have already emptied the set.
            foreach (var dirtyElement in dirtyElements) {
                FreeElement(dirtyElement);
            }
        }

        /// <summary>
        /// Hook called at the end of each measure pass that has view data and a drawing area.
        /// </summary>
        protected virtual void OnLayoutUpdated() { }

        /// <summary>
        /// Unsubscribes from the previous view data and removes its drawing area before resetting
        /// both fields, so the old view data no longer invalidates this control. A DataContext that
        /// is not DrawingAreaViewData leaves the container with no view data.
        /// </summary>
        protected override void OnDataContextChanged(EventArgs e) {
            if (viewData != null)
                viewData.OnRequestDrawing -= ViewDataOnRequestDrawing;
            if (drawingArea != null) {
                LogicalChildren.Remove(drawingArea);
                VisualChildren.Remove((Visual)drawingArea);
            }
            viewData = null;
            drawingArea = null;

            if (DataContext is DrawingAreaViewData data) {
                viewData = data;
                viewData.OnRequestDrawing += ViewDataOnRequestDrawing;
                drawingArea = viewData.DrawingArea;
                // The drawing area of the current view data is added as a child; the previous one
                // was removed above.
                LogicalChildren.Add(drawingArea);
                VisualChildren.Add((Visual)drawingArea);
                // Builds controls for the new view data at once. Live controls left from the
                // previous view data are pooled here if the new element list does not contain
                // their elements.
                UpdateElements();
            }

            base.OnDataContextChanged(e);
        }

        /// <summary>
        /// Runs the view data cycle in this order: measure the drawing area, ProcessUpdates,
        /// reconcile, measure, then Calculate. If UpdateItems reports a change, it reconciles,
        /// measures and calculates again, retrying Calculate once if it returns false. A last
        /// reconcile and the hook follow. Without view data, only the base measure runs.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Measures the drawing area, the template and every live control, but returns only the
            // template's size, so element controls do not widen the desired size.
            Size MeasureItems() {
                drawingArea.Measure(availableSize);
                Size size = base.MeasureOverride(availableSize);
                foreach (var element in liveControls.Values) {
                    element.Measure(availableSize);
                }

                return size;
            }

            // Infinite space is replaced by a fixed default. For example, an available size of (∞,
            // 400) becomes (800, 400), so the calculation always gets a finite area.
            if (!double.IsFinite(availableSize.Width))
                availableSize = availableSize.WithWidth(800d);
            if (!double.IsFinite(availableSize.Height))
                availableSize = availableSize.WithHeight(600d);
            if (ViewData != null && drawingArea != null) {
                drawingArea.Measure(availableSize);

                ViewData.ProcessUpdates();
                UpdateElements();
                var middleSize = MeasureItems();
                ViewData.Calculate(availableSize);
                if (ViewData.UpdateItems()) {
                    UpdateElements();
                    middleSize = MeasureItems();
                    if (!ViewData.Calculate(availableSize))
                        ViewData.Calculate(availableSize);
                }

                UpdateElements();
                OnLayoutUpdated();
                return middleSize;
            }

            return base.MeasureOverride(availableSize);
        }
        
        /// <summary>
        /// The drawing area fills the whole final size. Live controls go to their element's Bounds.
        /// Pooled controls are arranged at invisible bounds sized to their desired size, so they
        /// stay hidden.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (ViewData != null && drawingArea != null) {
                drawingArea.Arrange(new Rect(new Point(0, 0), finalSize));
                foreach (var element in liveControls.Values) {
                    element.Arrange(element.Item.Bounds);
                }
                foreach (var stack in freeControls.Values) {
                    foreach (var element in stack) {
                        element.Arrange(LayoutUtils.GetInvisibleBounds(element.DesiredSize));
                    }
                }
            }

            return finalSize;
        }
    }

    /// <summary>
    /// The abstract members perform the navigation; their bool result becomes the event's Handled
    /// flag, or decides whether a mode change goes ahead.
    /// </summary>
    public abstract class NavigationDrawingAreaContainer : DrawingAreaContainer {
        static Cursor ZoomCursor = new Cursor(StandardCursorType.Cross);
        static Cursor ScrollCursor = new Cursor(StandardCursorType.SizeAll);
        static Cursor ScrollHCursor = new Cursor(StandardCursorType.SizeWestEast);
        static Cursor ScrollVCursor = new Cursor(StandardCursorType.SizeNorthSouth);

        ChartNavigationMode navigationMode;
        /// <summary>
        /// Set on pointer press and cleared on every release. In Scroll mode it moves to the latest
        /// pointer position after each step, so Scroll receives small incremental deltas.
        /// </summary>
        Point? startPosition;

        protected abstract AxisLayout SelectedAxis { get; }

        ICrosshairSupportViewData CrosshairSupportViewData => ViewData as ICrosshairSupportViewData;

        protected abstract bool BeginDrag(PointerPoint point);
        protected abstract bool BeginDragZoom(PointerPoint point);
        protected abstract bool Scroll(Point start, Point end);
        protected abstract bool ScrollByKey(float deltaX, float deltaY);
        protected abstract bool EndScroll(PointerPoint point);
        protected abstract bool Zoom(Point start, Point end);
        protected abstract bool ZoomByWheel(Point position, double delta);
        protected abstract bool ZoomByKey(float delta);
        protected abstract bool ResetZoom();

        /// <summary>
        /// Free clears the locally set cursor. Scroll shows SizeAll without an axis, north-south
        /// for a vertical axis and west-east otherwise. Zoom shows a cross.
        /// </summary>
        void UpdateCursor(AxisLayout axis = null) {
            switch (navigationMode) {
                case ChartNavigationMode.Free:
                    ClearValue(CursorProperty);
                    break;
                case ChartNavigationMode.Scroll:
                    Cursor = axis == null ?
                        ScrollCursor : 
                        axis?.Position.IsVertical() == true ? 
                            ScrollVCursor : ScrollHCursor;
                    break;
                case ChartNavigationMode.Zoom:
                    Cursor = ZoomCursor;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Free always succeeds. Scroll and Zoom succeed only if allowed: with a position, the axis
        /// under it decides, even when that axis forbids it; with no position or no axis there, any
        /// axis with the flag enabled allows it. Every caller in this class passes no position.
        /// </summary>
        bool SetNavigationMode(ChartNavigationMode mode, Point? position = default) {
            switch (mode) {
                case ChartNavigationMode.Free:
                    navigationMode = mode;
                    return true;
                case ChartNavigationMode.Scroll:
                    if ((position.HasValue ? ViewData?.GetAxis(position.Value)?.Axis : null)?.EnableScrolling ??
                            ViewData?.AllAxes.Any(a => a.EnableScrolling) == true) {
                        navigationMode = mode;
                        return true;
                    }
                    return false;
                case ChartNavigationMode.Zoom:
                    if ((position.HasValue ? ViewData?.GetAxis(position.Value)?.Axis : null)?.EnableZooming ??
                            ViewData?.AllAxes.Any(a => a.EnableZooming) == true) {
                        navigationMode = mode;
                        return true;
                    }
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Refreshes the crosshair after each layout pass, so it follows rescaled axes.
        /// </summary>
        protected override void OnLayoutUpdated() {
            CrosshairSupportViewData?.UpdateCrosshair(true);
            base.OnLayoutUpdated();
        }

        /// <summary>
        /// The wheel zooms only in Free mode, using the vertical wheel delta.
        /// </summary>
        protected override void OnPointerWheelChanged(PointerWheelEventArgs e) {
            if (navigationMode == ChartNavigationMode.Free) {
                var position = e.GetPosition(this);
                e.Handled = ZoomByWheel(position, e.Delta.Y);
            }
        }

        /// <summary>
        /// Shift plus press in Free mode tries to enter Zoom. The cursor is updated either way, so
        /// if zooming is not allowed, the mode stays Free and the cursor is cleared. A plain press
        /// in Free mode starts scrolling only when BeginDrag agrees and scrolling is allowed. A
        /// press in Zoom mode records the start of the zoom rectangle.
        /// </summary>
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            var point = e.GetCurrentPoint(this);

            if (navigationMode == ChartNavigationMode.Free &&
                e.KeyModifiers == KeyModifiers.Shift) {
                SetNavigationMode(ChartNavigationMode.Zoom);
                UpdateCursor();
            }

            switch (navigationMode) {
                case ChartNavigationMode.Free:
                    if (e.KeyModifiers == KeyModifiers.None &&
                        BeginDrag(point) &&
                        SetNavigationMode(ChartNavigationMode.Scroll)) {
                        startPosition = point.Position;
                        UpdateCursor(SelectedAxis);
                        e.Handled = true;
                    }
                    break;
                case ChartNavigationMode.Zoom:
                    startPosition = point.Position;
                    e.Handled = BeginDragZoom(point);
                    break;
            }
        }

        /// <summary>
        /// While a button is held, Scroll mode scrolls by the step since the last move, and Zoom
        /// mode redraws the zoom rectangle from the press point. Independently, the crosshair is
        /// shown inside the viewport and hidden outside it.
        /// </summary>
        protected override void OnPointerMoved(PointerEventArgs e) {
            var position = e.GetPosition(this);
            if(startPosition != null)
                switch (navigationMode) {
                    case ChartNavigationMode.Scroll:
                        e.Handled = Scroll(startPosition.Value, position);
                        startPosition = position;
                        break;
                    case ChartNavigationMode.Zoom:
                        ViewData.ChartController.UpdateZoomRect(startPosition, position, SelectedAxis?.Axis);
                        break;
                }

            if (CrosshairSupportViewData?.InViewport(position) == true) {
                CrosshairSupportViewData.UpdateCrosshair(true, position);
            }
            else {
                CrosshairSupportViewData?.UpdateCrosshair(false);
            }
            base.OnPointerMoved(e);
        }

        protected override void OnPointerExited(PointerEventArgs e) {
            CrosshairSupportViewData?.UpdateCrosshair(false);
            base.OnPointerExited(e);
        }

        /// <summary>
        /// Scroll mode returns to Free only when EndScroll agrees. If it does not, the mode stays
        /// Scroll, but with startPosition cleared, later moves do not scroll. Zoom mode applies the
        /// zoom and stays in Zoom until Shift is released.
        /// </summary>
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            var point = e.GetCurrentPoint(this);

            switch (navigationMode) {
                case ChartNavigationMode.Scroll:
                    if (EndScroll(point)) {
                        SetNavigationMode(ChartNavigationMode.Free);
                        UpdateCursor();
                        e.Handled = true;
                    }
                    break;
                case ChartNavigationMode.Zoom:
                    if (startPosition != null) {
                        var position = e.GetPosition(this);
                        e.Handled = Zoom(startPosition.Value, position);
                    }
                    break;
            }

            startPosition = null;
        }

        /// <summary>
        /// Shift enters Zoom mode and is still passed to the base handler. The shortcuts need
        /// Control alone, so Ctrl+Shift+Plus matches nothing. Plus and minus zoom by ±1, the arrows
        /// scroll by one unit (Up gives +1 on Y), and 0 resets the zoom. Handled shortcuts skip the
        /// base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            switch (e.Key) {
                case Key.LeftShift or Key.RightShift
                    when navigationMode == ChartNavigationMode.Free:
                    SetNavigationMode(ChartNavigationMode.Zoom);
                    UpdateCursor();
                    base.OnKeyDown(e);
                    break;
                case Key.Add or Key.OemPlus when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ZoomByKey(1f);
                    break;
                case Key.Subtract or Key.OemMinus when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ZoomByKey(-1f);
                    break;
                case Key.Up when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ScrollByKey(0, 1);
                    break;
                case Key.Down when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ScrollByKey(0, -1);
                    break;
                case Key.Left when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ScrollByKey(-1, 0);
                    break;
                case Key.Right when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ScrollByKey(1, 0);
                    break;
                case Key.D0 or Key.NumPad0 when e.KeyModifiers == KeyModifiers.Control:
                    e.Handled = ResetZoom();
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Leaves Zoom only once no Shift modifier remains, so releasing one Shift key while the
        /// other is held keeps Zoom. It also clears any zoom rectangle drawn.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e) {
            switch (e.Key) {
                case Key.LeftShift or Key.RightShift
                    when !e.KeyModifiers.HasFlag(KeyModifiers.Shift) &&
                         navigationMode == ChartNavigationMode.Zoom:
                    SetNavigationMode(ChartNavigationMode.Free);
                    UpdateCursor();
                    ViewData?.ChartController.UpdateZoomRect(null, null);
                    break;
            }
            base.OnKeyUp(e);
        }
    }
}
