/*
 * Routes raw keyboard and pointer input from the application's input manager to handlers that
 * owners register, before normal routing runs. Pre-process callbacks record the event's modifiers
 * and offer the event to each registered handler in list order until one returns ProcessedExit.
 * Post-process callbacks reset the modifiers, so InputModifiers reflects only the event currently
 * being routed. Each owner holds at most one key and one pointer handler. The class also relays
 * preview hot-key and access-key notifications for toolbar managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class MxEventPreProcessManager {
    /// <summary>
    /// Shared instance, built when the type is first used; if no application or input manager
    /// exists yet, no streams are hooked and registered handlers never run.
    /// </summary>
    public static readonly MxEventPreProcessManager Instance=new();
    /// <summary>
    /// Set from the event in pre-process and cleared in post-process; it is zero between events.
    /// </summary>
    RawInputModifiers inputModifiers;
        protected internal List<MxEventFilterHookInfo> KeyEventHandlerList { get; } = new();
        protected internal List<MxEventFilterHookInfo> PointerEventHandlerList { get; } = new();

        /// <summary>
        /// Hooks key and pointer pre-process streams to dispatch handlers, and the matching
        /// post-process streams to clear the stored modifiers.
        /// </summary>
        public MxEventPreProcessManager() {
            var inputManager = Avalonia.Application.Current?.GetInputManager();
            if (inputManager != null) {
                var preProcess=inputManager.GetPreProcess();
                if(preProcess is not null)
                    preProcess.OfType<RawKeyEventArgs>().Subscribe(PreProcessKeyEvents);
                preProcess = inputManager.GetPreProcess();
                if(preProcess is not null)
                    preProcess.OfType<RawPointerEventArgs>().Subscribe(PreProcessPointerEvents);
                preProcess = inputManager.GetPostProcess();
                if (preProcess is not null)
                    preProcess.OfType<RawKeyEventArgs>().Subscribe(PostProcessKeyEvents);
                preProcess = inputManager.GetPostProcess();
                if (preProcess is not null)
                    preProcess.OfType<RawPointerEventArgs>().Subscribe(PostProcessPointerEvents);
            }
        }
        public RawInputModifiers InputModifiers => inputModifiers;

        protected virtual void PreProcessPointerEvents(RawPointerEventArgs obj) {
            inputModifiers = obj.GetModifiers();
            for (int i = 0; i < PointerEventHandlerList.Count; i++) {
                // With handlers A, B and C registered in that order, if B returns ProcessedExit
                // then C is skipped; a null handler yields null, which is not ProcessedExit, so
                // the loop continues.
                if (PointerEventHandlerList[i].PointerEventHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
                    break;
            }
        }
        protected virtual void PreProcessKeyEvents(RawKeyEventArgs obj) {
            inputModifiers = obj.GetModifiers();
            for (int i = 0; i < KeyEventHandlerList.Count; i++) {
                if (KeyEventHandlerList[i].KeyEventHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
                    break;
            }
        }
        protected virtual void PostProcessPointerEvents(RawPointerEventArgs obj) {
            // Clears the modifiers once routing of the event is done.
            inputModifiers = 0;
        }
        protected virtual void PostProcessKeyEvents(RawKeyEventArgs obj) {
            inputModifiers = 0;
        }

        /// <summary>
        /// A second call for the same owner, compared by reference, is ignored, keeping the first
        /// handler rather than replacing it.
        /// </summary>
        public void SubscribeKeyEvents(object owner, Func<RawKeyEventArgs, EventPreProcessResult> handler) {
            if (KeyEventHandlerList.FirstOrDefault(i => i.Target == owner) != null)
                return;
            KeyEventHandlerList.Add(new MxEventFilterHookInfo { Target = owner, KeyEventHandler = handler });
        }
        /// <summary>
        /// Does nothing when the owner has no key handler.
        /// </summary>
        public void UnsubscribeKeyEvents(object owner) {
            var info = KeyEventHandlerList.FirstOrDefault(i => i.Target == owner);
            if (info != null)
                KeyEventHandlerList.Remove(info);
        }
        /// <summary>
        /// Removes both the owner's key and pointer registrations, if any.
        /// </summary>
        public void Unsubscribe(object owner) {
            UnsubscribeKeyEvents(owner);
            UnsubscribePointerEvents(owner);
        }
        public void SubscribePointerEvents(object owner, Func<RawPointerEventArgs, EventPreProcessResult> handler) {
            if (PointerEventHandlerList.FirstOrDefault(i => i.Target == owner) != null)
                return;
            PointerEventHandlerList.Add(new MxEventFilterHookInfo { Target = owner, PointerEventHandler = handler });
        }
        public void UnsubscribePointerEvents(object owner) {
            var info = PointerEventHandlerList.FirstOrDefault(i => i.Target == owner);
            if (info != null)
                PointerEventHandlerList.Remove(info);
        }

        public event Action<ToolbarManager, PreviewHotKeyEventArgs> PreviewHotKey;
        public event Action<ToolbarManager, PreviewAccessKeyEventArgs> PreviewAccessKey;

        /// <summary>
        /// Invokes subscribers only when at least one is attached.
        /// </summary>
        internal void RaisePreviewHotKey(ToolbarManager toolbarManager, PreviewHotKeyEventArgs e) {
            if (PreviewHotKey != null)
                PreviewHotKey(toolbarManager, e);
        }
        internal void RaisePreviewAccessKey(ToolbarManager toolbarManager, PreviewAccessKeyEventArgs e) {
            if (PreviewAccessKey != null)
                PreviewAccessKey(toolbarManager, e);
        }
}
