/*
 * Delivers values into BaseEditor.EditorValue either at once or, for text input in delayed post
 * mode, after a DispatcherTimer interval. UpdateEditorValue either writes immediately under the
 * shared locker, or stores a pending value and restarts the timer; the timer tick or
 * FlushEditorValueImmediately later writes that pending value. Separately, a saved value is kept
 * until a write happens, and TryUpdateEditorValueFromSaved hands it to the editor. The update
 * source is set only for the duration of a DoUpdateValueAction call.
 */
using Avalonia.Threading;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Internal {
        public class EditorValueContainer {
        DispatcherTimer postTimer;
        /// <summary>
        /// Created on first access; code that must not create a timer checks the postTimer field
        /// instead.
        /// </summary>
        DispatcherTimer PostTimer {
            get {
                return postTimer ?? (postTimer = CreatePostTimer());
            }
        }
        protected BaseEditor Editor { get; init; }
        Utils.Locker EditorValueChangedLocker { get; init; }
        object TempEditorValue { get; set; }
        bool HasTempEditorValue { get; set; }
        internal UpdateEditorValueSource? UpdateValueSource { get; set; }
        UpdateEditorValueSource? SavedValueSource { get; set; }
        internal object SavedValue;
        internal bool HasSavedValue;
        bool shouldRemovePostTimer;

        public Action<UpdateEditorValueSource?> OnValueChangedAction { get; set; }

        public EditorValueContainer(BaseEditor editor, Utils.Locker editorValueChangedLocker) {
            this.Editor = editor;
            this.EditorValueChangedLocker = editorValueChangedLocker;
        }

        public void DoUpdateValueAction(Action action, UpdateEditorValueSource? updateSource) {
            // Afterwards the source is set to null rather than to its earlier value, so a nested
            // call clears an outer caller's source.
            UpdateValueSource = updateSource;
            action?.Invoke();
            UpdateValueSource = null;
        }

        public void UpdateEditorValue(object newValue, UpdateEditorValueSource updateSource) {
            DoUpdateValueAction(() => UpdateEditorValue(newValue), updateSource);
        }
        public void UpdateEditorValue(object newValue) {
            // During a validation pass no value is written.
            if(IsInEditorValueValidate)
                return;
            // Writes at once when the post mode is Immediate, the delay is zero, or the source is
            // anything but TextInput (including null); any pending timer value is discarded first.
            if(IsImmediatePostMode() || UpdateValueSource != UpdateEditorValueSource.TextInput) {
                StopPostTimer();
                ClearTempEditorValue();
                SaveValueSource(UpdateValueSource);
                UpdateEditorValueCore(newValue);
                return;
            }
            // Only the latest text value is kept, and each call restarts the timer, so the value
            // posts once input pauses for the delay.
            this.TempEditorValue = newValue;
            this.HasTempEditorValue = true;
            SaveValueSource(UpdateValueSource);
            StartPostTimer();
        }
        public void FlushEditorValueImmediately() {
            if(IsPostTimerEnabled() && !IsImmediatePostMode()) {
                PostTimerElapsedAction();
            }
        }
        internal bool IsInEditorValueValidate { get; private set; }
        public void TryUpdateEditorValueFromSaved(bool validateOnly = false) {
            // It is only a validation pass when asked for or when nothing is saved; the flag
            // blocks UpdateEditorValue and TrySaveValue for the duration of the call.
            IsInEditorValueValidate = validateOnly || !HasSavedValue;
            DoUpdateValueAction(() => Editor.TryUpdateEditorValue(GetEditableEditorValue()), UpdateEditorValueSource.ValueChanging);
            IsInEditorValueValidate = false;
        }
        internal object GetEditableEditorValue() {
            if(!HasSavedValue)
                return Editor.EditorValue;
            return SavedValue;
        }

        internal virtual void FlushSavedValue() {
            SavedValue = null;
            HasSavedValue = false;
            IsInEditorValueValidate = false;
        }

        internal void TrySaveValue(object value) {
            if(IsInEditorValueValidate)
                return;
            SavedValue = value;
            HasSavedValue = true;
        }

        public void UpdatePostMode() {
            // Drops the timer and any pending value; the next delayed update builds a new timer
            // from the current settings.
            postTimer?.Stop();
            RemovePostTimerCore();
            ClearTempEditorValue();
        }
        public void UpdateValuePostDelay() {
            if(postTimer == null)
                return;
            // While a post is pending, removal is deferred to StopPostTimer so the pending value
            // still posts; the new delay applies once CreatePostTimer runs again.
            if(PostTimer.IsEnabled) {
                shouldRemovePostTimer = true;
                return;
            }
            RemovePostTimerCore();
            ClearTempEditorValue();
        }
        public void CancelPostUpdateValue() {
            if(postTimer == null)
                return;
            StopPostTimer();
            ClearTempEditorValue();
        }
        void StopPostTimer() {
            if(!IsPostTimerEnabled())
                return;
            PostTimer.Stop();
            if(shouldRemovePostTimer) {
                RemovePostTimerCore();
            }
        }
        void StartPostTimer() {
            // Stopping first resets the countdown, so the full interval starts again.
            if(PostTimer.IsEnabled)
                StopPostTimer();
            PostTimer.Start();
        }
        void RemovePostTimerCore() {
            if(postTimer == null)
                return;
            shouldRemovePostTimer = false;
            // Unhooks the handler so a discarded timer can no longer post.
            PostTimer.Tick -= OnPostTimerElapsed;
            postTimer = null;
        }
        DispatcherTimer CreatePostTimer() {
            var timer = new DispatcherTimer(DispatcherPriority.Send);
            timer.Tick += OnPostTimerElapsed;
            timer.Interval = TimeSpan.FromMilliseconds(Editor.EditorValuePostDelay);
            return timer;
        }

        void OnPostTimerElapsed(object sender, EventArgs e) {
            PostTimerElapsedAction();
        }
        void PostTimerElapsedAction() {
            // Stopping first keeps the timer from repeating, and removes it if a delay change was
            // deferred.
            StopPostTimer();
            if(HasTempEditorValue)
                UpdateEditorValueCore(TempEditorValue);
            ClearTempEditorValue();
        }

        void UpdateEditorValueCore(object newValue) {
            // The assignment runs inside the locker. The callback then gets the source recorded
            // when the value was queued, and afterwards the saved value and source are cleared.
            EditorValueChangedLocker.DoLockedAction(() => Editor.EditorValue = newValue);
            OnValueChangedAction?.Invoke(SavedValueSource);
            FlushSavedValue();
            ClearSavedValueSource();
        }
        void ClearTempEditorValue() {
            this.TempEditorValue = null;
            this.HasTempEditorValue = false;
            // This also clears the saved source, which is why callers call SaveValueSource after
            // ClearTempEditorValue.
            ClearSavedValueSource();
        }
        bool IsImmediatePostMode() {
            return Editor.EditorValuePostMode == EditorValuePostMode.Immediate || Editor.EditorValuePostDelay == 0;
        }
        bool IsPostTimerEnabled() {
            return postTimer != null && PostTimer.IsEnabled;
        }
        void SaveValueSource(UpdateEditorValueSource? source) {
            SavedValueSource = source;
        }
        void ClearSavedValueSource() {
            SavedValueSource = null;
        }
    }
}
