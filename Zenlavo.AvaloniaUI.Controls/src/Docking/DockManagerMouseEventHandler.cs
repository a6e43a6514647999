/*
 * Routes dock manager pointer and key input to the interaction service first, and to the drag
 * service only when the interaction service reports the event as unhandled. Raw pointer and key
 * events are subscribed when the handler is attached and unsubscribed when it is detached. Pointer
 * events from each drag source are wired by RegisterDragEventSource and unwired when the returned
 * object is disposed.
 */
using System;
using Avalonia;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class DockManagerMouseEventHandler : DockManagerServiceBase {
        public DockManagerMouseEventHandler(DockManager dockManager) : base(dockManager) {
        }
        /// <summary>
        /// Hooks press, release and capture-loss on the source and registers its sender for a
        /// context menu. The returned disposable undoes all four, so callers must keep it and
        /// dispose it, or the source's events keep referencing this handler.
        /// </summary>
        public IDisposable RegisterDragEventSource(IDragEventSource dragSource) {
            dragSource.PointerPressed += OnDragSourcePointerPressed;
            dragSource.PointerReleased += OnDragSourcePointerReleased;
            dragSource.PointerCaptureLost += OnDragSourceOnPointerCaptureLost;
            var contextMenuDisposable = DockManager.InteractionService.RegisterContextMenu(dragSource.Sender);
            return new Unsubscriber(() => {
                dragSource.PointerPressed -= OnDragSourcePointerPressed;
                dragSource.PointerReleased -= OnDragSourcePointerReleased;
                dragSource.PointerCaptureLost -= OnDragSourceOnPointerCaptureLost;
                contextMenuDisposable.Dispose();
            });
        }

        #region GlobalEventHandler
        protected override void OnAttached() {
            base.OnAttached();
            MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents);
            MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
        }
        protected override void OnDetached() {
            base.OnDetached();
            MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }

        EventPreProcessResult PreProcessMouseEvents(Avalonia.Input.Raw.RawPointerEventArgs e) {
            // A false return means the interaction service left the event unhandled, and only then
            // does the drag service see it.
            if(!DockManager.InteractionService.PreProcessMouseEvents(e)) {
                DockManager.DragService.PreProcessMouseEvents(e);
            }
            // Processed is returned whichever service handled the event, even if neither did.
            return EventPreProcessResult.Processed;
        }

        void OnDragSourcePointerPressed(object sender, PointerPressedEventArgs e) {
            // Same ordering as the raw handlers: a press claimed by the interaction service never
            // starts drag handling.
            if (!DockManager.InteractionService.ProcessDragSourcePointerPressed(sender, e)) {
                DockManager.DragService.ProcessDragSourcePointerPressed(sender, e);
            }
        }

        /// <summary>
        /// Release goes only to the interaction service, while capture loss goes only to the drag
        /// service.
        /// </summary>
        void OnDragSourcePointerReleased(object sender, PointerReleasedEventArgs e) {
            DockManager.InteractionService.ProcessDragSourcePointerReleased(sender, e);
        }

        void OnDragSourceOnPointerCaptureLost(object sender, PointerCaptureLostEventArgs e) {
            DockManager.DragService.ProcessDragSourcePointerCaptureLost(sender, e);
        }

        EventPreProcessResult PreProcessKeyEvents(Avalonia.Input.Raw.RawKeyEventArgs e) {
            if(!DockManager.InteractionService.PreProcessKeyEvents(e)) {
                DockManager.DragService.PreProcessKeyEvents(e);
            }
            return EventPreProcessResult.Processed;
        }
        #endregion
    }
}
