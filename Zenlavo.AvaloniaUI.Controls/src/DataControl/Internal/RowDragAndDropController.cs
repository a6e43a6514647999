/*
 * Runs row drag and drop for a DataControlBase. Pressing the left button on a row captures its
 * drag data and the start point; moving at least 7 units either way starts an Avalonia DoDragDrop,
 * and EndDragOperation finishes it once that returns. During the drag, DragOver picks a target
 * element and a Before/After/Inside position, lets the data control validate and override the
 * effects, and keeps DropData and the RowDropIndicator in step. Drop either lets the data control
 * handle the event or performs the row drop itself. DragData, DropData and lastDragEffects are
 * shared by all these handlers. RowDragAndDropScrollHelper scrolls by one unit when the pointer
 * nears the top or bottom edge.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Button = Avalonia.Controls.Button;
using CheckBox = Avalonia.Controls.CheckBox;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class RowDragAndDropController {
        /// <summary>
        /// Minimum pointer travel on either axis, in DataControl coordinates, before a press turns
        /// into a drag.
        /// </summary>
        private const double DragStartDistance = 7d;
        /// <summary>
        /// Format key under which CreateDataObject stores the dragged items and ExtractDataObject
        /// looks them up.
        /// </summary>
        public static readonly string DragDropDataObjectFormat = "DataControlDragDropDataObject";
        public const DragDropEffects DefaultDragEffects = DragDropEffects.Copy;
        public const DragDropEffects DefaultAllowedDragEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
        /// <summary>
        /// Set on a qualifying press and cleared on release or when a drag starts, so one press
        /// starts at most one drag.
        /// </summary>
        Point? pointerPressedPosition;
        /// <summary>
        /// Effects from the last DragOver, replayed to DragEnter and DragLeave so they report the
        /// same effects; reset to null when a new drag starts.
        /// </summary>
        DragDropEffects? lastDragEffects;
        RowDragAndDropScrollHelper? scrollHelper;
        RowDragAndDropExpandHelper? expandHelper;
        (object Key, DropPosition Position)? lastDropIndicatorState;
        /// <summary>
        /// Coordinates DragEnter with the deferred clearing that DragLeave posts to the dispatcher.
        /// </summary>
        readonly Locker dragLeaveLocker = new();

        public RowDragAndDropController(DataControlBase dataControl) {
            DropIndicator = new RowDropIndicator();
            this.DataControl = dataControl;
        }

        protected internal DataControlBase DataControl { get; }
        protected internal IRowDragData? DragData { get; set; }
        protected internal IRowDropData? DropData { get; set; }

        protected internal RowDropIndicator DropIndicator { get; }
        /// <summary>
        /// Created on first use, so UpdateExpandDelayOnDrag does nothing until a drag has reached
        /// ExpandHelper.
        /// </summary>
        protected RowDragAndDropExpandHelper ExpandHelper => expandHelper ?? (expandHelper = new RowDragAndDropExpandHelper(this));
        protected RowDragAndDropScrollHelper ScrollHelper => scrollHelper ?? (scrollHelper = new RowDragAndDropScrollHelper(this));

        /// <summary>
        /// All handlers use bubbling routes, so they run after child elements have seen the event;
        /// call UnsubscribeEvents with the same handlers to detach.
        /// </summary>
        public void SubscribeEvents() {
            DataControl.AddHandler<PointerPressedEventArgs>(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Bubble);
            DataControl.AddHandler(InputElement.PointerMovedEvent, OnPointerMoved, RoutingStrategies.Bubble);
            DataControl.AddHandler<PointerReleasedEventArgs>(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Bubble);
            DataControl.AddHandler<DragEventArgs>(DragDrop.DragOverEvent, OnDragOver, RoutingStrategies.Bubble);
            DataControl.AddHandler<DragEventArgs>(DragDrop.DropEvent, OnDrop, RoutingStrategies.Bubble);
            DataControl.AddHandler<DragEventArgs>(DragDrop.DragEnterEvent, OnDragEnter, RoutingStrategies.Bubble);
            DataControl.AddHandler<DragEventArgs>(DragDrop.DragLeaveEvent, OnDragLeave, RoutingStrategies.Bubble);
        }

        [SuppressMessage("ReSharper", "DelegateSubtraction")]
        public void UnsubscribeEvents() {
            DataControl.RemoveHandler<PointerPressedEventArgs>(InputElement.PointerPressedEvent, OnPointerPressed);
            DataControl.RemoveHandler(InputElement.PointerMovedEvent, OnPointerMoved);
            DataControl.RemoveHandler<PointerReleasedEventArgs>(InputElement.PointerReleasedEvent, OnPointerReleased);
            DataControl.RemoveHandler<DragEventArgs>(DragDrop.DragOverEvent, OnDragOver);
            DataControl.RemoveHandler<DragEventArgs>(DragDrop.DropEvent, OnDrop);
            DataControl.RemoveHandler<DragEventArgs>(DragDrop.DragEnterEvent, OnDragEnter);
            DataControl.RemoveHandler<DragEventArgs>(DragDrop.DragLeaveEvent, OnDragLeave);
        }

        internal void OnPointerPressed(object sender, PointerPressedEventArgs e) {
            // True when the press lands inside a Button or CheckBox under the row, unless that
            // control itself sits inside a CellEditor.
            bool ShouldCancelDragStartOnButtonOrCheckBox(Visual source, Visual owner) {
                var element = LogicalTreeHelper.FindLogicalParent<Visual>(source, owner, x => x is Button or CheckBox);
                return element is not null && LogicalTreeHelper.FindLogicalParent<CellEditor>(element, owner) is null;
            }

            // No drag starts while the control is editing, and only a left-button press can start
            // one.
            if (DataControl.IsEditing)
                return;
            var point = e.GetCurrentPoint(DataControl);
            if (!point.Properties.IsLeftButtonPressed)
                return;
            if (e.Source is not Visual source)
                return;

            var rowControl = DataControl.GetRowControl(source);
            // Auto-filter rows never start a drag.
            if (rowControl == null || rowControl is AutoFilterRowControl)
                return;
            if (ShouldCancelDragStartOnButtonOrCheckBox(source, rowControl))
                return;
            // Drag data is built at press time, so StartDragOperation can rely on DragData being
            // non-null when the move threshold is crossed.
            DragData = DataControl.CreateDragData(rowControl);
            pointerPressedPosition = point.Position;
        }

        internal void OnPointerReleased(object sender, PointerReleasedEventArgs e) {
            pointerPressedPosition = null;
            DragData = null;
        }

        internal async Task OnPointerMoved(object? sender, PointerEventArgs e) {
            if (!CanStartDragOperation(e))
                return;
            // Cleared before the await so that further moves during the drag do not start a second
            // operation.
            pointerPressedPosition = null;
            var effects = await StartDragOperation(e);
            EndDragOperation(effects);
        }

        internal void EndDragOperation(DragDropEffects effects) {
            // If the CompleteDragDrop handler returns false and the drag was not refused, the row
            // drop runs here with the DropData left by DragOver or Drop. Drop clears that data
            // when its handler reports the drop handled, which skips this step.
            if (DragData != null) {
                if (!DataControl.RaiseCompleteDragDrop(DragData, effects)) {
                    if (effects != DragDropEffects.None) {
                        DataControl.DoDropRow(DragData, DropData, null);
                    }
                }
            }
            ClearData();
            DropIndicator.Hide();
        }

        bool CanStartDragOperation(PointerEventArgs e) {
            if (!pointerPressedPosition.HasValue)
                return false;
            var position = e.GetPosition(DataControl);
            // Either axis is enough. Pressing at (10,10) and moving to (15,17) gives dx 5 and dy
            // 7, and 7 >= 7 starts the drag.
            return Math.Abs(position.X - pointerPressedPosition.Value.X) >= DragStartDistance ||
                Math.Abs(position.Y - pointerPressedPosition.Value.Y) >= DragStartDistance;
        }

        async Task<DragDropEffects> StartDragOperation(PointerEventArgs e) {
            var dataObject = CreateDataObject(DragData!);
            lastDragEffects = null;
            var dragResult = DataControl.RaiseStartDrag(e.Source, DragData!, dataObject);
            // A StartDrag handler returning None cancels the drag; the drag data is dropped so
            // EndDragOperation completes nothing.
            if (dragResult.Item1 == DragDropEffects.None) {
                DragData = null;
                return DragDropEffects.None;
            }
            // The handler may return its own data object; the default one built by
            // CreateDataObject is used only when that yields null.
            var data = dragResult.Item2.GetData() ?? dataObject.GetData();
            return await DragDrop.DoDragDrop(e, data!, dragResult.Item1);
        }

        protected virtual DragDropData CreateDataObject(IRowDragData dragData) {
            var data = new DataObject();
            var control = new DataControlDragDropDataObject(dragData.Items);
            data.Set(DragDropDataObjectFormat, control);
            return new DragDropData(data);
        }

        internal void OnDragOver(object sender, DragEventArgs e) {
            if (DataControl.AllowScrollingOnDragCore)
                ScrollHelper.Update(e);
            var targetElement = GetTargetElement(e);
            // When the target has a visual parent and the pointer lies outside the target's bounds
            // in that parent's coordinates, the event is left unhandled and the effects and
            // indicator are not changed.
            if (targetElement != null && targetElement.Parent is Visual parent) {
                if (!targetElement.Bounds.Contains(e.GetPosition(parent)))
                    return;
            }
            if (DataControl.AutoExpandOnDragCore)
                ExpandHelper.Update(targetElement);
            var dropPosition = CalculateDropPosition(e, targetElement);
            // The data control's validation sets the starting effects. DragOver handlers may then
            // replace both the effects and the position, and a result of None drops DropData so no
            // indicator is shown.
            var dragEffects = DataControl.ValidateDropPosition(DragData, dropPosition, targetElement, new DragDropData(e.Data));
            UpdateDropData(targetElement, dropPosition);
            if (DropData != null) {
                var newResult = DataControl.RaiseDragOver(DragData, DropData, new DragDropData(e.Data), e.KeyModifiers, dragEffects);
                dragEffects = newResult.Item1;
                UpdateDropData(targetElement, newResult.Item1 != DragDropEffects.None ? newResult.Item2 : null);
            }
            UpdateDropIndicator();
            e.DragEffects = dragEffects;
            // Remembered so DragEnter and DragLeave can report the same effects.
            lastDragEffects = e.DragEffects;
            e.Handled = true;
        }

        Control? GetTargetElement(DragEventArgs e) {
            // Rows take priority; other elements of the data area map to the ScrollViewer, and
            // anything else gives no target.
            var row = DataControl.GetRowControl(e.Source as Visual);
            if (row != null)
                return row;
            if (DataControl.IsDataAreaElement(e.Source as Visual))
                return DataControl.ScrollViewer;
            return null;
        }

        DropPosition? CalculateDropPosition(DragEventArgs e, Control? targetElement) {
            // The data control may force a position, for example for the ScrollViewer target;
            // otherwise only rows get a position computed from the pointer.
            var defaultPosition = DataControl.GetDefaultDropPosition(targetElement);
            if (defaultPosition != null)
                return defaultPosition.Value;
            if (targetElement is RowControlBase row)
                return CalculateDropPosition(e.GetPosition(row), row.Bounds.Height);
            return null;
        }

        DropPosition CalculateDropPosition(Point position, double elementHeight) {
            // Fraction of the row height from its top. With a 30-unit row and the pointer at Y 6,
            // pos is 0.2, which gives Before. At Y 15, pos is 0.5: that gives Before when
            // drop-inside is off, because 0.5 is not greater than 0.5, and Inside when it is on.
            var pos = position.Y / elementHeight;
            if (!DataControl.AllowDropInsideCore) {
                // Written as a negation so that a NaN ratio, from a zero-height row, also falls to
                // Before.
                if (!(pos > 0.5))
                    return DropPosition.Before;
                return DropPosition.After;
            }
            if (pos < 0.3)
                return DropPosition.Before;
            if (pos > 0.7)
                return DropPosition.After;
            return DropPosition.Inside;
        }

        /// <summary>
        /// Reuses the existing DropData instance between DragOver calls and creates one only when
        /// there is none; a null position discards it.
        /// </summary>
        void UpdateDropData(Control? targetElement, DropPosition? dropPosition) {
            if (dropPosition == null) {
                DropData = null;
                return;
            }
            if (DropData == null) {
                DropData = DataControl.CreateDropData(targetElement, dropPosition.Value);
                return;
            }
            DropData.TargetElement = targetElement;
            DropData.DropPosition = dropPosition.Value;
        }
        void UpdateDropIndicator() {
            if (DropData == null || DropData.TargetElement == null) {
                DropIndicator.Hide();
                return;
            }
            DropIndicator.Show(DropData.TargetElement, DropData.DropPosition);
        }

        internal void OnDrop(object sender, DragEventArgs e) {
            if (DropData != null) {
                // Re-targets to the element under the drop point while keeping the last position
                // computed by DragOver.
                UpdateDropData(GetTargetElement(e), DropData.DropPosition);
                var result = DataControl.RaiseDropEvent(DragData, DropData, new DragDropData(e.Data), e.DragEffects, e.KeyModifiers);
                e.DragEffects = result.Item1;
                // Item2 true means the drop handler dealt with it. Otherwise, drags that started
                // here are completed by EndDragOperation after DoDragDrop returns, and only drags
                // with no DragData (data from outside this controller) are dropped here, using the
                // extracted data object.
                if (result.Item2) {
                    ClearData();
                } else {
                    if (DragData == null) {
                        var dataObject = ExtractDataObject(new DragDropData(e.Data));
                        DataControl.DoDropRow(DragData, DropData, dataObject);
                        ClearData();
                    }
                }
            }
            DropIndicator.Hide();
            // A finished drop should not bring back an indicator saved from a recycled row.
            lastDropIndicatorState = null;
            e.Handled = true;
        }

        void ClearData() {
            DragData = null;
            DropData = null;
        }
        internal static DataControlDragDropDataObject? ExtractDataObject(DragDropData dataObject) {
            // Returns null when the payload lacks the format or holds another type, which covers
            // data from other sources.
            if (dataObject != null && dataObject.GetDataFormats().Contains(DragDropDataObjectFormat))
                return dataObject.Get(DragDropDataObjectFormat) as DataControlDragDropDataObject;
            return null;
        }

        internal void OnDragEnter(object sender, DragEventArgs e) {
            // Takes the locker, which the callback posted by a preceding DragLeave checks.
            dragLeaveLocker.LockOnce();
            RestoreLastDragEffect(e);
        }
        internal void OnDragLeave(object? sender, DragEventArgs e) {
            ExpandHelper.Reset();
            RestoreLastDragEffect(e);
            dragLeaveLocker.Unlock();
            // Clearing is posted to the UI dispatcher instead of done at once, and runs only if
            // the locker is not locked when the callback executes. A DragEnter handled in between,
            // for example when the pointer crosses into a child element, can therefore keep
            // DropData and the indicator.
            Dispatcher.UIThread.Post(() => {
                dragLeaveLocker.DoIfNotLocked(() => {
                    DropData = null;
                    DropIndicator.Hide();
                });
                dragLeaveLocker.Unlock();
            });
        }
        void RestoreLastDragEffect(DragEventArgs e) {
            // Falls back to None before any DragOver has run in this drag.
            e.DragEffects = lastDragEffects ?? DragDropEffects.None;
            e.Handled = true;
        }

        internal void OnRowInitialized(RowControlBase rowControl) {
            if (lastDropIndicatorState.HasValue) {
                var key = DataControl.GetDragRowControlKey(rowControl);
                // Restores the indicator only on a row whose key matches the saved one, and only
                // once.
                if (lastDropIndicatorState.Value.Key.Equals(key)) {
                    DropIndicator.Show(rowControl, lastDropIndicatorState.Value.Position);
                    lastDropIndicatorState = null;
                }
            }
        }
        internal void OnRowDeInitialized(RowControlBase rowControl) {
            // Only the row currently carrying the indicator is recorded, and only when both its
            // Key and the data control's drag key are non-null; the indicator is hidden in any
            // case.
            if (DropIndicator.AdornedElement == rowControl && rowControl.Key != null) {
                var key = DataControl.GetDragRowControlKey(rowControl);
                if (key != null)
                    lastDropIndicatorState = (key, DropIndicator.Position);
                DropIndicator.Hide();
            }
        }
        internal void UpdateExpandDelayOnDrag() {
            expandHelper?.UpdateInterval();
        }
    }

    public class RowDragAndDropScrollHelper {
        protected RowDragAndDropController Controller { get; }
        protected ScrollViewer ScrollViewer => Controller.DataControl.ScrollViewer;
        const double DefaultScrollingOffset = 10d;
        /// <summary>
        /// Auto-scroll needs a viewer taller than both 10-unit edge bands together, so a viewer of
        /// 20 units or less never scrolls.
        /// </summary>
        bool CanAutoScroll => ScrollViewer.Bounds.Height > DefaultScrollingOffset * 2;
        public RowDragAndDropScrollHelper(RowDragAndDropController controller) {
            Controller = controller;
        }

        public void Update(DragEventArgs e) {
            if (!CanAutoScroll)
                return;
            var point = e.GetPosition(ScrollViewer.Presenter!);
            // Measured against the presenter. With a presenter 200 units high, Y below 10 scrolls
            // up and Y above 190 scrolls down, one unit per DragOver event.
            if (point.Y < DefaultScrollingOffset) {
                Scroll(-1);
            } else if (point.Y > ScrollViewer.Presenter!.Bounds.Height - DefaultScrollingOffset) {
                Scroll(1);
            }
        }

        void Scroll(double delta) {
            ScrollViewer.Offset += new Vector(0, delta);
        }
    }
}
