/*
 * Coordinates in-place editing for a host visual. From pointer and keyboard input, it decides when
 * the focused cell's editor opens, posts, closes or reopens, while subclasses supply the actual
 * editor, navigation and clipboard work. Events that must reach an editor created during handling
 * are not delivered at once: the original is marked handled, and a copy is re-raised from a queue
 * that is flushed on the UI thread after the next composition render. The pointer flags keep a
 * deferred press and its release together and in order, and needReopenEditor carries a reopen
 * request from key down to key up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using ELogicalTreeHelper = Zenlavo.AvaloniaUI.Controls.Utils.LogicalTreeHelper;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public abstract class InplaceEditorOwnerBase {
        /// <summary>
        /// Set when navigation closed an open editor, so ProcessKeyUp reopens it on the cell
        /// reached.
        /// </summary>
        bool needReopenEditor;
        /// <summary>
        /// Set on a left press when the subclass wants the editor opened on release instead of on
        /// press.
        /// </summary>
        bool needOpenEditorOnPointerReleased;
        /// <summary>
        /// True from a deferred press until its re-raise runs; further presses in that window are
        /// swallowed and releases are deferred behind it.
        /// </summary>
        bool pointerPressedEnqueued;
        bool pointerReleasedEnqueued;

        protected abstract Control? ActiveEditor {
            get;
        }

        protected abstract bool CanReopenEditor {
            get;
        }

        protected abstract bool CanShowEditor { get; }

        protected abstract bool ActualAllowEditing { get; }

        protected abstract InplaceEditorBase? FocusedEditor { get; }

        protected abstract bool ShowEditorOnPointerReleased { get; }

        protected Visual Owner {
            get;
        }

        protected Interactive? ActualEditor => FocusedEditor?.ActualEditor;

        public InplaceEditorOwnerBase(Visual owner) {
            Owner = owner;
        }

        /// <summary>
        /// While locked, InplaceEditorBase.UpdateContent skips rebuilding cell content.
        /// </summary>
        public Locker UpdateContentLocker { get; } = new Locker();

        public void ProcessPointerPressed(InplaceEditorBase cellEditor, PointerPressedEventArgs e) {
            // A press arriving before the deferred one has been re-raised is swallowed.
            if(pointerPressedEnqueued) {
                e.Handled = true;
                return;
            }
            // A click inside an already focused active editor goes straight through.
            if(ActiveEditor != null && cellEditor.IsEditorFocused)
                return;
            // If an open editor fails to post, the press is consumed and nothing else happens.
            if(!TryCommitActiveEditor(e))
                return;
            if(!PerformNavigation(e, cellEditor))
                return;
            if(!ELogicalTreeHelper.IsLogicalChildOf(e.Source as StyledElement, cellEditor))
                return;
            var position = e.GetPosition(cellEditor);
            // Bounds are exclusive at the far edge: with a 100-wide cell, X = 100 is outside.
            if(position.X < 0 || position.X >= cellEditor.Bounds.Width || position.Y < 0 || position.Y >= cellEditor.Bounds.Height)
                return;
            var properties = e.GetCurrentPoint(cellEditor).Properties;
            if(!properties.IsLeftButtonPressed)
                return;
            needOpenEditorOnPointerReleased = ShowEditorOnPointerReleased;
            // Opening is left to ProcessPointerReleased, and the press itself continues normally.
            if(needOpenEditorOnPointerReleased)
                return;
            // The press is consumed now and re-raised after the new editor has rendered, so
            // whatever lies under the pointer then receives it with pointer capture.
            e.Handled = true;
            if(!ShowEditor(false))
                return;
            pointerPressedEnqueued = true;
            EnqueuePostponedAction(() => {
                pointerPressedEnqueued = false;
                ReraisePointerEvent(e, true);
            });
        }

        public void ProcessPointerReleased(InplaceEditorBase cellEditor, PointerReleasedEventArgs e) {
            if(pointerReleasedEnqueued) {
                e.Handled = true;
                return;
            }
            if(needOpenEditorOnPointerReleased) {
                needOpenEditorOnPointerReleased = false;
                // Opens only for an unmodified release on the already focused cell and inside it;
                // Bounds are in the parent's coordinates, so the position is taken relative to the
                // parent.
                if(e.KeyModifiers == KeyModifiers.None && FocusedEditor == cellEditor) {
                    if(cellEditor.Bounds.Contains(e.GetPosition(cellEditor.Parent as Visual))) {
                        ShowEditorAndSelectAll();
                        e.Handled = true;
                    }
                }
            }
            // Queued after the pending press, the release is re-raised in the same flush and after
            // it.
            if(pointerPressedEnqueued) {
                e.Handled = true;
                pointerReleasedEnqueued = true;
                EnqueuePostponedAction(() => {
                    pointerReleasedEnqueued = false;
                    ReraisePointerEvent(e, false);
                });
            }
        }

        void ReraisePointerEvent(PointerEventArgs e, bool capturePointer) {
            if(VisualRoot == null)
                return;
            var target = HitTestElement(e);
            if(capturePointer)
                e.Pointer.Capture(target);
            // Handled is reset so handlers on the new target process the reused event.
            e.Source = target;
            e.Handled = false;
            ((Interactive)target).RaiseEvent(e);
        }

        Avalonia.Input.IInputElement HitTestElement(PointerEventArgs e) {
            var rootElement = (Avalonia.Input.IInputElement)VisualRoot;
            var rootVisual = VisualRoot;
            // Hit testing skips InputElements that are not hit-test visible; other visuals pass
            // the filter.
            return rootElement.InputHitTest(e.GetCurrentPoint(rootVisual).Position, x => x is not InputElement || ((InputElement)x).IsHitTestVisible);
        }

        public bool ShowEditor(bool focus) {
            // Returns false when editing is disallowed or the subclass refuses, letting callers
            // skip follow-up work such as select-all.
            if(!ActualAllowEditing || !CanShowEditor)
                return false;
            ShowEditorCore(focus);
            return true;
        }

        protected abstract void ShowEditorCore(bool focus);

        public bool PostEditor() {
            if(ActiveEditor == null)
                return true;
            return PostEditorCore();
        }

        protected abstract bool PostEditorCore();

        public void HideEditor() {
            if(ActiveEditor != null)
                HideEditorCore();
        }

        protected abstract void HideEditorCore();

        public bool CloseEditor() {
            if(ActiveEditor == null)
                return true;
            // A failed post, such as a validation error, makes the editor blink and keeps it open.
            if(!PostEditor()) {
                FocusedEditor?.Editor?.DoErrorBlink();
                return false;
            }
            HideEditor();
            return true;
        }

        internal void OnAllowEditingChanged() {
            // Only acts when editing is turned off while an editor is open; the post result is
            // ignored and the editor hides anyway.
            if(ActiveEditor == null || ActualAllowEditing)
                return;
            PostEditor();
            HideEditor();
        }

        protected abstract bool PerformNavigation(PointerPressedEventArgs e, InplaceEditorBase editor);

        public bool TryCommitActiveEditor(PointerPressedEventArgs e) {
            // Returning false with Handled set stops the caller from acting on the press.
            if(ActiveEditor != null && !CloseEditor()) {
                e.Handled = true;
                return false;
            }
            return true;
        }

        public bool ProcessKeyDown(KeyEventArgs e) {
            // Keys the editor needs are left to it and reported as unhandled.
            if(EditorNeedsKey(e))
                return false;
            // Enter, F2 and Escape are checked before navigation and copy.
            if(IsSpecialKey(e.Key)) {
                ProcessSpecialKey(e.Key);
                return true;
            }
            if(IsNavigationKey(e.Key, e.KeyModifiers)) {
                // Subclass row-level navigation takes precedence; otherwise the active editor is
                // closed and navigation proceeds.
                if(ProcessRowControlNavigation(e))
                    return true;
                ProcessNavigationKey(e);
                return true;
            }
            if(ProcessCopyGesture(e))
                return true;
            return false;
        }

        public void ProcessTextInput(TextInputEventArgs e) {
            // Typing while an editor is open, or into a focused inner element, is left to that
            // editor.
            if(ActiveEditor != null)
                return;
            if(ActualEditor != null || !ActualAllowEditing || !CanShowEditor)
                return;
            // The select-all action is queued before the text action, so after the render the
            // typed text replaces the selected value instead of being appended.
            ShowEditorAndSelectAll();
            EnqueuePostponedAction(() => {
                if(ActualEditor == null)
                    return;
                var args = new TextInputEventArgs() { Text = e.Text, Source = ActualEditor, RoutedEvent = InputElement.TextInputEvent };
                ActualEditor.RaiseEvent(args);
            });
            // The original input is consumed; its text reaches the new editor only through the
            // queued copy.
            e.Handled = true;
        }

        protected abstract bool ProcessRowControlNavigation(KeyEventArgs e);

        void ProcessNavigationKey(KeyEventArgs e) {
            if(ActiveEditor != null) {
                // If posting fails, focus stays where it is and no reopen is requested.
                if(!CloseEditor())
                    return;
                needReopenEditor = true;
            }
            ProcessNavigationKeyCore(e);
        }

        protected abstract void ProcessNavigationKeyCore(KeyEventArgs e);

        public bool ProcessKeyUp(KeyEventArgs e) {
            // Reopens on the cell that the key-down navigation moved to.
            if(needReopenEditor && CanReopenEditor) {
                ShowEditorAndSelectAll();
                needReopenEditor = false;
                return true;
            }
            return false;
        }

        public bool ShouldCloseEditor(Control control) {
            return EditorsHelper.ShouldCloseEditor(VisualRoot as Avalonia.Rendering.IRenderRoot, control);
        }

        bool EditorNeedsKey(KeyEventArgs e) {
            return ActualEditor != null && EditorsHelper.InplaceEditorNeedsKey(Owner, (Control)ActualEditor, e);
        }

        public bool ShowEditorAndSelectAll() {
            if(ShowEditor(true)) {
                EnqueueSelectAll();
                return true;
            }
            return false;
        }

        void ProcessSpecialKey(Key key) {
            switch(key) {
                case Key.Enter:
                    // Enter toggles: it commits and closes an open editor, otherwise it opens one
                    // with its text selected.
                    if(ActiveEditor != null)
                        CloseEditor();
                    else
                        ShowEditorAndSelectAll();
                    break;
                case Key.F2:
                    // F2 opens without selecting all and, unlike Enter, does not close an open
                    // editor.
                    if(CanShowEditor)
                        ShowEditor(true);
                    break;
                case Key.Escape:
                    // Escape hides without posting, discarding the edit.
                    HideEditor();
                    break;
            }
        }

        bool ProcessCopyGesture(KeyEventArgs e) {
            // While an editor is open, the copy gesture is left to the editor.
            if(ActiveEditor != null)
                return false;
            var keyConfiguration = Avalonia.Application.Current?.PlatformSettings?.HotkeyConfiguration;
            // Gestures come from the platform hotkey configuration; without one, nothing is
            // copied.
            if(keyConfiguration == null || !keyConfiguration.Copy.Any(x => x.Matches(e)))
                return false;
            // The returned task is not awaited, so the gesture counts as handled at once.
            CopyFocusedRowToClipboard();
            return true;
        }

        internal void EnqueueSelectAll() {
            EnqueuePostponedAction(() => {
                // Only TextBox editors get their text selected; others are unaffected.
                var textBoxActualEditor = ActualEditor as TextBox;
                textBoxActualEditor?.SelectAll();
            });
        }

        protected virtual bool IsNavigationKey(Key key, KeyModifiers keyModifiers) {
            // Modifiers are not considered here; overrides may use them.
            return key == Key.Down
                || key == Key.End
                || key == Key.Home
                || key == Key.Left
                || key == Key.Tab
                || key == Key.PageDown
                || key == Key.PageUp
                || key == Key.Right
                || key == Key.Up
                ;
        }

        bool IsSpecialKey(Key key) {
            switch(key) {
                case Key.Enter:
                case Key.F2:
                case Key.Escape:
                    return true;
            }
            return false;
        }

        internal bool HasRequestToReopenEditor => needReopenEditor;

        protected abstract System.Threading.Tasks.Task CopyFocusedRowToClipboard();

        protected abstract Visual? VisualRoot { get; }

        List<Action> postponedInputActions = new List<Action>();

        internal void EnqueuePostponedAction(Action action) {
            // Must run before Add: a flush is scheduled only while the queue is still empty, so
            // one render serves every action queued before it.
            EnqueueExecutePostponedActionsIfNeeded();
            postponedInputActions.Add(action);
        }

        void EnqueueExecutePostponedActionsIfNeeded() {
            if(postponedInputActions.Count > 0)
                return;
            var root = VisualRoot;
            if(root == null)
                return;
            var element = ElementComposition.GetElementVisual(root);
            if(element == null)
                return;
            // After the batch has rendered, the flush is posted to the UI thread dispatcher, since
            // the continuation itself may run on another thread.
            element.Compositor.RequestCompositionBatchCommitAsync().Rendered.ContinueWith(_ => Dispatcher.UIThread.Post(OnRenderComplete));
        }

        void OnRenderComplete() {
            // Copying and clearing first means actions queued while these run start a new batch
            // with its own render.
            var actions = postponedInputActions.ToList();
            postponedInputActions.Clear();
            foreach(var action in actions)
                action();
        }
    }
}
