/*
 * Connects a DockManager's input to its interaction and drag services. Drag source elements get
 * pressed, released and capture-lost handlers, and while the manager is attached it subscribes to
 * global raw pointer and key pre-processing through MxEventPreProcessManager. Most events go first
 * to InteractionService, and DragService only sees them if that call returns false. Released
 * events go only to InteractionService, and capture-lost events only to DragService. Handlers run
 * under pointerEventLocker, and IsInEvent reports it. After each raw pointer event, actions
 * deferred by the scheduler are run.
 */
using System;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking
{
    public class DockManagerPointerEventHandler : DockManagerServiceBase
    {
        private readonly Locker pointerEventLocker = new Locker();

        public DockManagerPointerEventHandler(DockManager dockManager) : base(dockManager)
        {
        }

        /// <summary>
        /// When set, overrides the locker state reported by IsInEvent; null falls back to the
        /// locker.
        /// </summary>
        internal bool? IsInEventOverride { get; set; }

        public bool IsInEvent => IsInEventOverride ?? pointerEventLocker;

        /// <summary>
        /// Elements with no DockManagerEventSource get Unsubscriber.Empty and no handlers.
        /// Otherwise the handlers go on the source's Sender, and disposing the result removes all
        /// three.
        /// </summary>
        public IDisposable RegisterDragEventSource(InputElement source)
        {
            var eventSource = DockManagerEventSource.GetSource(source);
            if (eventSource is null)
            {
                return Unsubscriber.Empty;
            }

            eventSource.Sender.PointerPressed += OnDragSourcePointerPressed;
            eventSource.Sender.PointerReleased += OnDragSourcePointerReleased;
            eventSource.Sender.PointerCaptureLost += OnDragSourceOnPointerCaptureLost;
            return new Unsubscriber(() =>
            {
                eventSource.Sender.PointerPressed -= OnDragSourcePointerPressed;
                eventSource.Sender.PointerReleased -= OnDragSourcePointerReleased;
                eventSource.Sender.PointerCaptureLost -= OnDragSourceOnPointerCaptureLost;
            });
        }

        public IDisposable RegisterContextMenu(InputElement source)
        {
            var eventSource = DockManagerEventSource.GetSource(source);
            if (eventSource is null)
            {
                return Unsubscriber.Empty;
            }

            // The popup is attached to the event source's Sender, not to the element passed in.
            return DockManager.InteractionService.RegisterContextMenu(eventSource.Sender);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribed on attach and removed on detach, so global input is followed only while
            // the DockManager is in a visual tree.
            MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents, ProcessMouseEvents);
            MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
        }

        protected override void OnDetached()
        {
            base.OnDetached();

            MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }

        private EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e)
        {
            using (pointerEventLocker.Lock())
            {
                if (!DockManager.InteractionService.PreProcessMouseEvents(e))
                {
                    DockManager.DragService.PreProcessMouseEvents(e);
                }

                return EventPreProcessResult.Processed;
            }
        }

        private EventPreProcessResult ProcessMouseEvents(RawPointerEventArgs e)
        {
            // Actions deferred while a drag runs (such as closing an emptied float window) run
            // once the event has been processed.
            DockManager.InputProcessScheduler.RunScheduledActions();
            return EventPreProcessResult.None;
        }

        private void OnDragSourcePointerPressed(object sender, PointerPressedEventArgs e)
        {
            using (pointerEventLocker.Lock())
            {
                if (!DockManager.InteractionService.ProcessDragSourcePointerPressed(sender, e))
                {
                    DockManager.DragService.ProcessDragSourcePointerPressed(sender, e);
                }
            }
        }

        private void OnDragSourcePointerReleased(object sender, PointerReleasedEventArgs e)
        {
            using (pointerEventLocker.Lock())
            {
                DockManager.InteractionService.ProcessDragSourcePointerReleased(sender, e);
            }
        }

        /// <summary>
        /// Not run under pointerEventLocker, so IsInEvent does not cover capture loss.
        /// </summary>
        private void OnDragSourceOnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
        {
            DockManager.DragService.ProcessDragSourcePointerCaptureLost(sender, e);
        }

        private EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e)
        {
            using (pointerEventLocker.Lock())
            {
                if (!DockManager.InteractionService.PreProcessKeyEvents(e))
                {
                    DockManager.DragService.PreProcessKeyEvents(e);
                }

                return EventPreProcessResult.Processed;
            }
        }
    }
}
