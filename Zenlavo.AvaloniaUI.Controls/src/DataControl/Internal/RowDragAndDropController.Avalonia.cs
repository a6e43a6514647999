/*
 * Lets rows of a data control be dragged and dropped, either through the platform drag-and-drop
 * (DragDrop.DoDragDropAsync) or through an in-process emulation that turns pointer moves into
 * DragEnter, DragOver, DragLeave and Drop events raised on elements hit-tested across the app's
 * desktop windows. A left press on a row arms a drag by storing DragData and the press point, and
 * a move past the threshold starts it. DragOver handlers then compute a drop position, validate
 * it, keep DropData up to date and move the drop indicator. A drop, a release or Escape finishes
 * through EndDragOperation and ClearData. DragData, DropData and lastDragEffects are shared by
 * every handler, so state left by one step is read by the next.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
    public class RowDragAndDropController
    {
        /// <summary>
        /// The drag starts once the pointer moves this many units along X or along Y from the press
        /// point; the two axes are not combined. For a press at (10,10), a move to (16,16) starts
        /// nothing, while (17,10) starts the drag.
        /// </summary>
        const double DragStartDistance = 7;
        /// <summary>
        /// Interval in milliseconds of the timer that keeps re-raising emulated drag events at the
        /// last pointer position, so targets still get DragOver while the pointer rests.
        /// </summary>
        const int DragTimerInterval = 50;
        public const DragDropEffects DefaultDragEffects = DragDropEffects.Move;
        public const DragDropEffects DefaultAllowedDragEffects = DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Copy;
        /// <summary>
        /// Kept because DoDragDropAsync in platform mode needs the event args of the press that
        /// began the drag.
        /// </summary>
        PointerPressedEventArgs? pointerPressedArgs;
        /// <summary>
        /// Press point in DataControl coordinates. It is cleared once the drag starts, so
        /// CanStartDragOperation then returns false and later moves only update the drag in
        /// progress.
        /// </summary>
        Point? pointerPressedPosition;
        /// <summary>
        /// Effects last reported by a drag event handler. A release uses them to choose between
        /// Drop and DragLeave, and EndDragOperation uses them to decide whether to drop the row.
        /// </summary>
        DragDropEffects? lastDragEffects;
        RowDragAndDropScrollHelper? scrollHelper;
        RowDragAndDropExpandHelper? expandHelper;
        (object Key, DropPosition DropPosition)? lastDropIndicatorState;
        DispatcherTimer? dragDropTimer;
        /// <summary>
        /// Pointer position relative to the top level and the modifier keys, both from the last
        /// move, for the timer to replay.
        /// </summary>
        Point? rootPointerPosition;
        KeyModifiers? keyModifiers;
        /// <summary>
        /// Element that last received an emulated DragEnter or DragOver, compared with the new
        /// hit-test result to detect that the pointer entered or left an element.
        /// </summary>
        Interactive? lastDragTargetElement;
        public RowDragAndDropController(DataControlBase dataControl)
        {
            DropIndicator = new RowDropIndicator();
            DataControl = dataControl;
        }
        protected internal DataControlBase DataControl { get; }
        /// <summary>
        /// Gets a row drag element.
        /// </summary>
        public DragElementBase? DragElement { get; private set; }
        protected internal IRowDragData? DragData { get; set; }
        protected internal IRowDropData? DropData { get; set; }
        protected internal RowDropIndicator DropIndicator { get; }
        /// <summary>
        /// The helper is created on first use. UpdateExpandDelayOnDrag reads the field directly so
        /// that it never creates one.
        /// </summary>
        protected RowDragAndDropExpandHelper ExpandHelper => expandHelper ?? (expandHelper = new RowDragAndDropExpandHelper(this));
        protected RowDragAndDropScrollHelper ScrollHelper => scrollHelper ?? (scrollHelper = new RowDragAndDropScrollHelper(this));
        /// <summary>
        /// The pointer and key handlers also receive events already handled by row content, so a
        /// drag can start from children that consume the press. The drag handlers receive only
        /// unhandled events. OnPointerMoved returns a Task, so it is wrapped in a Func delegate.
        /// The one built again in UnsubscribeEvents compares equal because it has the same target
        /// and method.
        /// </summary>
        public void SubscribeEvents()
        {
            DataControl.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
            DataControl.AddHandler(InputElement.PointerMovedEvent, new Func<object?, PointerEventArgs, Task>(OnPointerMoved), RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
            DataControl.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
            DataControl.AddHandler(InputElement.KeyDownEvent, OnKeyDown, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
            DataControl.AddHandler(DragDrop.DragOverEvent, OnDragOver, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: false);
            DataControl.AddHandler(DragDrop.DropEvent, OnDrop, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: false);
            DataControl.AddHandler(DragDrop.DragEnterEvent, OnDragEnter, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: false);
            DataControl.AddHandler(DragDrop.DragLeaveEvent, OnDragLeave, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: false);
        }
        public void UnsubscribeEvents()
        {
            DataControl.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
            DataControl.RemoveHandler(InputElement.PointerMovedEvent, new Func<object?, PointerEventArgs, Task>(OnPointerMoved));
            DataControl.RemoveHandler(InputElement.PointerReleasedEvent, OnPointerReleased);
            DataControl.RemoveHandler(InputElement.KeyDownEvent, OnKeyDown);
            DataControl.RemoveHandler(DragDrop.DragOverEvent, OnDragOver);
            DataControl.RemoveHandler(DragDrop.DropEvent, OnDrop);
            DataControl.RemoveHandler(DragDrop.DragEnterEvent, OnDragEnter);
            DataControl.RemoveHandler(DragDrop.DragLeaveEvent, OnDragLeave);
        }
        internal void OnPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Nothing is armed while the control is editing, or for presses other than the left
            // button.
            if (DataControl.IsEditing)
                return;
            var point = e.GetCurrentPoint(DataControl);
            if (!point.Properties.IsLeftButtonPressed)
                return;
            if (!(e.Source is Visual v))
                return;
            var rowControl = DataControl.GetRowControl(v);
            // Auto-filter rows and presses outside any row never start a drag.
            if (rowControl == null || rowControl is AutoFilterRowControl)
                return;
            // In drag-handle mode only a press inside the row's RowIndicatorControl may start a
            // drag.
            if (DataControl.RowDragModeCore == RowDragMode.DragHandle && v.FindLogicalParent<RowIndicatorControl>(rowControl) == null)
                return;
            if (ShouldCancelDragStartOnButtonOrCheckBox(v, rowControl))
                return;
            // Arms the drag. Nothing is sent to targets until OnPointerMoved finds that the
            // threshold has been crossed.
            DragData = DataControl.CreateDragData(rowControl);
            pointerPressedPosition = point.Position;
            pointerPressedArgs = e;
            lastDragEffects = null;

            // Local function
            bool ShouldCancelDragStartOnButtonOrCheckBox(Visual source, Visual owner)
            {
                // A press inside a Button or CheckBox of the row cancels the drag start, unless
                // that button lies inside a CellEditor.
                var button = source.FindLogicalParent<Visual>(owner, x => x is Button || x is CheckBox);
                return button != null && button.FindLogicalParent<CellEditor>(owner) == null;
            }
        }
        internal void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            // In emulated mode the release delivers the final event to the target under the
            // pointer before EndDrag completes the operation. In platform mode the platform
            // handles the drop.
            if (!DataControl.UsePlatformRowDragDropCore && DragData != null) RaiseDropEvent(e, lastDragEffects);
            EndDrag();
        }
        void EndDrag()
        {
            // Runs the emulated completion with the effects of the last event, then clears the
            // press state and disposes the floating drag element.
            if (!DataControl.UsePlatformRowDragDropCore && DragData != null) EndDragOperation(lastDragEffects);
            pointerPressedArgs = null;
            pointerPressedPosition = null;
            DragData = null;
            DragElement?.Dispose();
            DragElement = null;
            lastDragTargetElement = null;
        }
        void OnKeyDown(object? sender, KeyEventArgs e)
        {
            // Escape cancels only while an emulated drag element exists. forceDragLeave sends
            // DragLeave to the current target, and setting the effects to None makes
            // EndDragOperation skip DoDropRow.
            if (e.Key == Key.Escape && DragElement != null)
            {
                RaiseDragEventIfPossible(true);
                lastDragEffects = DragDropEffects.None;
                EndDrag();
            }
        }
        internal async Task OnPointerMoved(object? sender, PointerEventArgs e)
        {
            // Below the threshold, or with no press armed, the move only updates a drag already in
            // progress; DoDragOnPointerMoved returns at once when there is no drag element.
            if (!CanStartDragOperation(e))
            {
                DoDragOnPointerMoved(e, lastDragEffects);
                return;
            }
            if (DragElement == null && !DataControl.UsePlatformRowDragDropCore && pointerPressedPosition != null && e.Source is Visual v)
            {
                var rowControl = DataControl.GetRowControl(v);
                if (rowControl != null)
                {
                    // The press point is converted into row coordinates before the emulated drag
                    // element is created from the row.
                    var position = DataControl.TranslatePoint(pointerPressedPosition.Value, rowControl);
                    if (position.HasValue) DragElement = DataControl.CreateRowDragElement(rowControl, position.Value);
                }
            }
            // Clearing the press point makes this start branch run once per press.
            pointerPressedPosition = null;
            // In platform mode this await lasts until the platform drag finishes, then the
            // operation is completed here. In emulated mode it returns at once, and the drag
            // either ends on a veto or continues from the current move.
            var dragEffects = await StartDragOperation(e);
            if (DataControl.UsePlatformRowDragDropCore) EndDragOperation(dragEffects);
            else if (dragEffects == DragDropEffects.None) EndDrag();
            else DoDragOnPointerMoved(e, dragEffects);
        }
        void DoDragOnPointerMoved(PointerEventArgs e, DragDropEffects? effects)
        {
            if (DragElement == null)
                return;
            // Moves the drag element to the pointer in DataControl coordinates, raises emulated
            // events at the root-relative point and restarts the replay timer.
            var topLevel = DataControl.GetVisualRoot();
            var rootPosition = e.GetCurrentPoint(topLevel).Position;
            DragElement.UpdatePosition(topLevel.TranslatePoint(rootPosition, DataControl).Value);
            RaiseDragEvents(rootPosition, e.KeyModifiers, effects, false);
            UpdateDragDropTimer(e);
        }
        Point GetRootPointerPosition(Point position)
        {
            return position;
        }
        void UpdateDragDropTimer(PointerEventArgs e)
        {
            // The timer is created once per drag and restarted on every move, so its first tick
            // comes 50 ms after the latest move. ClearData stops it and drops it.
            if (dragDropTimer == null)
            {
                dragDropTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(DragTimerInterval) };
                dragDropTimer.Tick += DragDropTimer_Tick;
            }
            else dragDropTimer.Stop();
            dragDropTimer.Start();
            rootPointerPosition = e.GetPosition(null);
            keyModifiers = e.KeyModifiers;
        }
        void DragDropTimer_Tick(object? sender, EventArgs e) => RaiseDragEventIfPossible(false);
        /// <summary>
        /// Replays the stored position only after at least one move has stored one. With
        /// forceDragLeave it sends only the DragLeave.
        /// </summary>
        void RaiseDragEventIfPossible(bool forceDragLeave)
        {
            if (rootPointerPosition != null && keyModifiers != null)
                RaiseDragEvents(GetRootPointerPosition(rootPointerPosition.Value), keyModifiers.Value, lastDragEffects, forceDragLeave);
        }
        void RaiseDragEvents(Point rootPointerPosition, KeyModifiers keyModifiers, DragDropEffects? effects, bool forceDragLeave)
        {
            // Emulated enter/over/leave logic. When the pointer goes from row A to row B, A gets
            // DragLeave and B gets DragEnter; the next move or tick sends DragOver to B. With no
            // target, only the leave is sent and lastDragEffects is reset.
            var (target, position) = forceDragLeave ? (null, null) : GetTargetProperties(rootPointerPosition);
            var dataObject = DragData!.DataTransfer;
            if (lastDragTargetElement != null && lastDragTargetElement != target)
            {
                var root = lastDragTargetElement.GetVisualRoot();
                if (root != null)
                {
                    RaiseDragEvent(DragDrop.DragLeaveEvent, lastDragTargetElement, root.TranslatePoint(rootPointerPosition, lastDragTargetElement).Value, dataObject, effects, keyModifiers);
                }
            }
            if (lastDragTargetElement != null && lastDragTargetElement == target)
                RaiseDragEvent(DragDrop.DragOverEvent, target, position!.Value, dataObject, effects, keyModifiers);
            if (target != null && lastDragTargetElement != target)
                RaiseDragEvent(DragDrop.DragEnterEvent, target, position!.Value, dataObject, effects, keyModifiers);
            if (target == null)
                lastDragEffects = null;
            lastDragTargetElement = target;
        }
        void RaiseDropEvent(PointerEventArgs e, DragDropEffects? effects)
        {
            // The target under the release gets Drop when the last effects are not None, and
            // DragLeave otherwise. Nothing is raised when no drop target is under the pointer.
            var (target, position) = GetTargetProperties(e.GetPosition(null));
            if (target == null) return;
            var dataObject = DragData!.DataTransfer;
            var routedEvent = effects == null || effects == DragDropEffects.None ? DragDrop.DragLeaveEvent : DragDrop.DropEvent;
            RaiseDragEvent(routedEvent, target, position!.Value, dataObject, effects, e.KeyModifiers);
        }
        (Interactive? target, Point? point) GetTargetProperties(Point rootPointerPosition)
        {
            // Converts the root-relative point to screen coordinates, finds the window under it,
            // converts back to that window's client coordinates and hit-tests there, so rows can
            // be dropped into another window of the same app. The element hit must have AllowDrop
            // set, otherwise there is no target.
            var topLevel = DataControl.GetVisualRoot();
            if (topLevel == null) return (null, null);
            var screenPoint = topLevel.PointToScreen(rootPointerPosition);
            var window = GetWindowUnderCursor(screenPoint);
            if (window == null) return (null, null);
            var r = window.PointToClient(screenPoint);
            var target = window.InputHitTest(r) as Interactive;
            if (target == null || !target.GetValue(DragDrop.AllowDropProperty))
                return (null, null);
            var position = window.TranslatePoint(r, target);
            return (target, position.Value);
        }
        Window? GetWindowUnderCursor(PixelPoint screenPoint)
        {
            // Only a classic desktop lifetime exposes the windows. After sorting by z-order the
            // array is walked from its last element backward, and the first visible window whose
            // bounds contain the point is returned.
            if (!(Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop))
                return null;

            var windows = desktop.Windows.ToArray();
            Window.SortWindowsByZOrder(windows);
            for (int n = windows.Length; n > 0; n--)
            {
                var w = windows[n - 1];
                if (w.IsVisible)
                {
                    var r = w.PointToClient(screenPoint);
                    if (w.Bounds.Contains(r))
                        return w;
                }
            }
            return null;
        }
        void RaiseDragEvent(RoutedEvent<DragEventArgs> dragEvent, Interactive element, Point point, IDataTransfer dataObject, DragDropEffects? effects, KeyModifiers keyModifiers)
        {
            // Preset effects go into the args. Whatever the handler leaves in DragEffects becomes
            // lastDragEffects, and OnDragOver writes its validated effects there.
            var args = new DragEventArgs(dragEvent, dataObject, element, point, keyModifiers) { Source = element };
            if (effects.HasValue)
                args.DragEffects = effects.Value;
            element.RaiseEvent(args);
            lastDragEffects = args.DragEffects;
        }
        /// <summary>
        /// Completes the drag operation.
        /// </summary>
        /// <param name="effects">The resulting effects.</param>
        internal void EndDragOperation(DragDropEffects? effects)
        {
            // Nothing happens when effects is null. When RaiseCompleteDragDrop returns false and
            // the effects are not None, the control drops the row itself with DoDropRow. In every
            // case the data is cleared and the indicator hidden.
            if (DragData != null && effects.HasValue && !DataControl.RaiseCompleteDragDrop(DragData, effects.Value))
            {
                if (effects != DragDropEffects.None)
                    DataControl.DoDropRow(DragData, DropData, null);
            }
            // Clear
            ClearData();
            DropIndicator.Hide();
        }
        bool CanStartDragOperation(PointerEventArgs e)
        {
            if (pointerPressedPosition == null)
                return false;
            var point = e.GetPosition(DataControl);
            // The threshold is met when either axis alone moves by DragStartDistance or more.
            return Math.Abs(point.X - pointerPressedPosition.Value.X) >= DragStartDistance ||
                Math.Abs(point.Y - pointerPressedPosition.Value.Y) >= DragStartDistance;
        }
        async Task<DragDropEffects> StartDragOperation(PointerEventArgs e)
        {
            // Emulated mode stores the transfer on DragData so that synthetic events carry it.
            // RaiseStartDrag can veto the drag with None, which clears DragData. In platform mode
            // the data it returns is used, and the built data when its GetData returns null.
            if (pointerPressedArgs == null) return DragDropEffects.None;
            var data = CreateDataObject(DragData!);
            if (!DataControl.UsePlatformRowDragDropCore) DragData!.DataTransfer = data.DataTransfer;
            var startDrag = DataControl.RaiseStartDrag(e.Source!, DragData!, data);
            if (startDrag.Item1 == DragDropEffects.None)
            {
                DragData = null;
                return DragDropEffects.None;
            }
            if (!DataControl.UsePlatformRowDragDropCore) return startDrag.Item1;
            return await DragDrop.DoDragDropAsync(pointerPressedArgs, startDrag.Item2.GetData() ?? data.GetData(), startDrag.Item1);
        }
        protected virtual DragDropData CreateDataObject(IRowDragData dragData)
        {
            // Wraps the dragged items in a DataControlDragDropDataObject stored under
            // DragDropDataObjectFormat, the same format that ExtractDataObject reads back.
            var dataObject = new DataControlDragDropDataObject(dragData.Items);
            var item = new DataTransferItem();
            item.Set(DataControlDragDropDataObject.DragDropDataObjectFormat, dataObject);
            var data = new DataTransfer();
            data.Add(item);
            return new DragDropData(data);
        }
        internal void OnDragOver(object? sender, DragEventArgs e)
        {
            if (DataControl.AllowScrollingOnDragCore)
                ScrollHelper.Update(e);
            var targetElement = GetTargetElement(e);
            // A DragOver whose pointer lies outside the target's bounds in its parent's
            // coordinates is ignored: no effects are set and the event stays unhandled.
            if (targetElement != null && targetElement.Parent is Visual p)
            {
                if (!targetElement.Bounds.Contains(e.GetPosition(p)))
                    return;
            }
            if (DataControl.AutoExpandOnDragCore)
                ExpandHelper.Update(targetElement);
            // Pipeline: position from geometry, effects from validation, then DropData. The
            // DragOver handler may change both the effects and the drop position, and None removes
            // DropData so no indicator is shown.
            var dropPosition = CalculateDropPosition(e, targetElement);
            var dragOverEffects = DataControl.ValidateDropPosition(DragData, dropPosition, targetElement, new DragDropData(e.DataTransfer));
            UpdateDropData(targetElement, dropPosition);
            if (DropData != null)
            {
                var result = DataControl.RaiseDragOver(DragData, DropData, new DragDropData(e.DataTransfer), e.KeyModifiers, dragOverEffects);
                dragOverEffects = result.Item1;
                UpdateDropData(targetElement, dragOverEffects == DragDropEffects.None ? null : result.Item2);
            }
            UpdateDropIndicator();
            // The effects are stored so that later DragEnter and DragLeave events report them too.
            e.DragEffects = dragOverEffects;
            lastDragEffects = e.DragEffects;
            e.Handled = true;
        }
        Control? GetTargetElement(DragEventArgs e)
        {
            var rowControl = DataControl.GetRowControl(e.Source as Visual);
            // Over empty data area the ScrollViewer becomes the target. Anywhere else outside a
            // row there is none.
            return (Control?)rowControl ?? (DataControl.IsDataAreaElement(e.Source as Visual) ? DataControl.ScrollViewer : null);
        }
        DropPosition? CalculateDropPosition(DragEventArgs e, Control? targetElement)
        {
            // A default drop position from the control wins. Otherwise only rows get a position
            // from the pointer's height within them, so a ScrollViewer target without a default
            // yields null and no drop data.
            var position = DataControl.GetDefaultDropPosition(targetElement);
            if (position != null)
                return position.Value;
            return targetElement is RowControlBase ?
                CalculateDropPosition(e.GetPosition(targetElement), targetElement.Bounds.Height) :
                null;
        }
        DropPosition CalculateDropPosition(Point position, double elementHeight)
        {
            // Relative height within the row. For a height of 20: Y=5 gives 0.25, Before; Y=15
            // gives 0.75, After; Y=10 gives 0.5, which is Before when dropping inside is off and
            // Inside when it is on.
            var x = position.Y / elementHeight;
            if (!DataControl.AllowDropInsideCore)
                return (x <= 0.5) ? DropPosition.Before : DropPosition.After;
            return x < 0.3 ? DropPosition.Before :
                x > 0.7 ? DropPosition.After : DropPosition.Inside;
        }
        void UpdateDropData(Control? targetElement, DropPosition? dropPosition)
        {
            // A null position clears DropData. An existing DropData is updated in place rather
            // than created again.
            if (dropPosition == null)
            {
                DropData = null;
                return;
            }
            if (DropData == null)
                DropData = DataControl.CreateDropData(targetElement!, dropPosition.Value);
            else
            {
                DropData.TargetElement = targetElement;
                DropData.DropPosition = dropPosition.Value;
            }
        }
        void UpdateDropIndicator()
        {
            // The indicator follows DropData, so it is hidden whenever there is no target.
            if (DropData == null || DropData.TargetElement == null)
                DropIndicator.Hide();
            else
                DropIndicator.Show(DropData.TargetElement, DropData.DropPosition);
        }
        internal void OnDrop(object? sender, DragEventArgs e)
        {
            // The target is refreshed while the position from the last DragOver is kept. When the
            // drop handler reports it handled, the data is cleared. When the drag came from
            // elsewhere (DragData is null), the row is dropped from the extracted data object. A
            // local drag left unhandled is completed by EndDragOperation.
            if (DropData != null)
            {
                UpdateDropData(GetTargetElement(e), DropData.DropPosition);
                var result = DataControl.RaiseDropEvent(DragData, DropData, new DragDropData(e.DataTransfer), e.DragEffects, e.KeyModifiers);
                e.DragEffects = result.Item1;
                if (result.Item2) ClearData();
                else if (DragData == null)
                {
                    DataControl.DoDropRow(DragData, DropData, ExtractDataObject(e.DataTransfer));
                    ClearData();
                }
            }
            DropIndicator.Hide();
            // Clearing the saved state keeps a later row initialization from showing a stale
            // indicator.
            lastDropIndicatorState = null;
            e.Handled = true;
        }
        void ClearData()
        {
            // Resets all drag state. The floating drag element is disposed separately in EndDrag.
            dragDropTimer?.Stop();
            dragDropTimer = null;
            keyModifiers = null;
            rootPointerPosition = null;
            lastDragTargetElement = null;
            pointerPressedArgs = null;
            pointerPressedPosition = null;
            DragData = null;
            DropData = null;
        }
        internal static DataControlDragDropDataObject? ExtractDataObject(IDataTransfer dataTransfer)
        {
            return dataTransfer.TryGetValue(DataControlDragDropDataObject.DragDropDataObjectFormat);
        }
        /// <summary>
        /// Guards the deferred cleanup in OnDragLeave. OnDragEnter locks it, and OnDragLeave posts
        /// the clearing of DropData and the indicator to run after the current event, so a
        /// DragEnter arriving in between can keep them.
        /// </summary>
        Locker dragLeaveLocker = new Locker();
        internal void OnDragEnter(object? sender, DragEventArgs e)
        {
            dragLeaveLocker.LockOnce();
            RestoreLastDragEffect(e);
        }
        internal void OnDragLeave(object? sender, DragEventArgs e)
        {
            ExpandHelper.Reset();
            RestoreLastDragEffect(e);
            dragLeaveLocker.Unlock();
            Dispatcher.UIThread.Post(() =>
            {
                dragLeaveLocker.DoIfNotLocked(() =>
                {
                    DropData = null;
                    DropIndicator.Hide();
                });
                dragLeaveLocker.Unlock();
            });
        }
        void RestoreLastDragEffect(DragEventArgs e)
        {
            // Enter and leave answer with the last known effects, or None before any, so the
            // platform keeps showing the current cursor.
            e.DragEffects = lastDragEffects.HasValue ? lastDragEffects.Value : DragDropEffects.None;
            e.Handled = true;

        }
        internal void OnRowInitialized(RowControlBase rowControl)
        {
            // For recycled rows: once a row with the saved key is initialized again, the indicator
            // returns to it and the saved state is consumed.
            if (lastDropIndicatorState.HasValue)
            {
                var key = DataControl.GetDragRowControlKey(rowControl);
                if (lastDropIndicatorState.Value.Key.Equals(key))
                {
                    DropIndicator.Show(rowControl, lastDropIndicatorState.Value.DropPosition);
                    lastDropIndicatorState = null;
                }
            }
        }
        internal void OnRowDeInitialized(RowControlBase rowControl)
        {
            // When the row carrying the indicator is deinitialized, for example by scrolling, its
            // key and position are saved and the indicator is hidden until the row returns.
            if (DropIndicator.AdornedElement == rowControl && rowControl.Key != null)
            {
                var key = DataControl.GetDragRowControlKey(rowControl);
                if (key != null) lastDropIndicatorState = (key, DropIndicator.Position);
                DropIndicator.Hide();
            }
        }

        internal void UpdateExpandDelayOnDrag()
        {
            expandHelper?.UpdateInterval();
        }
    }
}
