/*
 * Buffers editor value updates. Updates whose source is TextInput are held in a temporary slot and
 * committed by a dispatcher timer after Editor.EditorValuePostDelay milliseconds. Updates from any
 * other source, or when post mode is immediate or the delay is zero, are committed at once. A
 * commit writes Editor.EditorValue through the shared locker, reports the source recorded when the
 * value was queued, then clears the saved value and source. A separate saved-value slot is pushed
 * back through Editor.TryUpdateEditorValue, and a validate flag can block commits and saves during
 * that call.
 */
using System;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Internal {
    public class EditorValueContainer {
        /// <summary>
        /// Created lazily through PostTimer. Checks on the raw field avoid creating a timer just to
        /// test whether one exists.
        /// </summary>
        DispatcherTimer postTimer;
        /// <summary>
        /// Set when the delay changes while the timer is counting down, so the timer is dropped at
        /// its next stop and the pending value still commits.
        /// </summary>
        bool shouldRemovePostTimer;
        internal object SavedValue;
        internal bool HasSavedValue;
        DispatcherTimer PostTimer {
            // The interval is read only when the timer is created, so a new delay takes effect
            // only after the timer is removed and recreated.
            get { return postTimer ?? (postTimer = CreatePostTimer()); }
        }
        protected BaseEditor Editor { get; init; }
        Locker EditorValueChangedLocker { get; init; }
        object TempEditorValue { get; set; }
        bool HasTempEditorValue { get; set; }
        internal UpdateEditorValueSource? UpdateValueSource { get; set; }
        UpdateEditorValueSource? SavedValueSource { get; set; }
        public Action<UpdateEditorValueSource?> OnValueChangedAction { get; set; }
        
        public EditorValueContainer(BaseEditor editor, Locker editorValueChangedLocker) {
            this.Editor = editor;
            this.EditorValueChangedLocker = editorValueChangedLocker;
        }
        /// <summary>
        /// The source is visible through UpdateValueSource only while the action runs; afterwards
        /// it reads null again.
        /// </summary>
        public void DoUpdateValueAction(Action action, UpdateEditorValueSource? updateSource) {
            UpdateValueSource = updateSource;
            if(action != null) action();
            UpdateValueSource = null;
        }
        public void UpdateEditorValue(object newValue, UpdateEditorValueSource updateSource) {
            this.DoUpdateValueAction(
                () => UpdateEditorValue(newValue),
                updateSource
            );
        }
        /// <summary>
        /// Typing trace with a delay of 300: each keystroke replaces TempEditorValue and restarts
        /// the timer, so only the last value is committed 300 ms after typing pauses.
        /// </summary>
        public void UpdateEditorValue(object newValue) {
            // Ignored while TryUpdateEditorValueFromSaved runs a validate pass, so the editor's
            // own write-back cannot commit.
            if(IsInEditorValueValidate)
                return;
            // A null source also differs from TextInput, so calls made outside DoUpdateValueAction
            // commit immediately.
            if(IsImmediatePostMode() || UpdateValueSource != UpdateEditorValueSource.TextInput) {
                StopPostTimer();
                ClearTempEditorValue();
                this.SaveValueSource(UpdateValueSource);
                UpdateEditorValueCore(newValue);
                return;
            }
            TempEditorValue = newValue;
            HasTempEditorValue = true;
            this.SaveValueSource(UpdateValueSource);
            StartPostTimer();
        }
        /// <summary>
        /// Commits a pending delayed value now. It does nothing when no timer is counting down.
        /// </summary>
        public void FlushEditorValueImmediately() {
            if(IsPostTimerEnabled() && !IsImmediatePostMode())
                PostTimerElapsedAction();
        }
        internal bool IsInEditorValueValidate { get; private set; }
        public void TryUpdateEditorValueFromSaved(bool validateOnly = false) {
            // When validating only, or when nothing is saved, commits and saves are blocked for
            // this call, so the value is only checked.
            IsInEditorValueValidate = validateOnly || !HasSavedValue;
            this.DoUpdateValueAction(
                () => Editor.TryUpdateEditorValue(GetEditableEditorValue()),
                UpdateEditorValueSource.ValueChanging);
            IsInEditorValueValidate = false;
        }
        internal object GetEditableEditorValue() {
            return HasSavedValue ? this.SavedValue : Editor.EditorValue;
        }
        /// <summary>
        /// Also resets the validate flag, since a commit ends any validate pass.
        /// </summary>
        internal virtual void FlushSavedValue() {
            this.SavedValue = null;
            this.HasSavedValue = false;
            this.IsInEditorValueValidate = false;
        }
        internal void TrySaveValue(object value) {
            if(IsInEditorValueValidate) return;
            this.SavedValue = value;
            this.HasSavedValue = true;
        }
        /// <summary>
        /// Discards the timer and any pending value without committing it.
        /// </summary>
        public void UpdatePostMode() {
            if(postTimer == null)
                return;
            postTimer.Stop();
            RemovePostTimerCore();
            ClearTempEditorValue();
        }
        /// <summary>
        /// A running timer is not removed here; StopPostTimer removes it once the pending value has
        /// been handled.
        /// </summary>
        public void UpdateValuePostDelay() {
            if(postTimer == null)
                return;
            if(PostTimer.IsEnabled) {
                shouldRemovePostTimer = true;
                return;
            }
            RemovePostTimerCore();
            ClearTempEditorValue();
        }
        /// <summary>
        /// Drops a pending delayed value without committing it, but keeps the timer for reuse.
        /// </summary>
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
            if(shouldRemovePostTimer)
                RemovePostTimerCore();
        }
        /// <summary>
        /// Stopping first restarts the countdown from the latest update.
        /// </summary>
        void StartPostTimer() {
            if(PostTimer.IsEnabled)
                StopPostTimer();
            PostTimer.Start();
        }
        void RemovePostTimerCore() {
            if(postTimer == null)
                return;
            shouldRemovePostTimer = false;
            // Unsubscribing keeps the discarded timer from calling back into this container.
            PostTimer.Tick -= OnPostTimerElapsed;
            postTimer = null;
        }
        DispatcherTimer CreatePostTimer() {
            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Send);
            timer.Tick += OnPostTimerElapsed;
            timer.Interval = TimeSpan.FromMilliseconds(Editor.EditorValuePostDelay);
            return timer;
        }
        void OnPostTimerElapsed(object sender, EventArgs e) {
            PostTimerElapsedAction();
        }
        void PostTimerElapsedAction() {
            // Stopping first also carries out any deferred removal requested by
            // UpdateValuePostDelay.
            StopPostTimer();
            if(HasTempEditorValue) {
                UpdateEditorValueCore(TempEditorValue);
            }
            ClearTempEditorValue();
        }
        void UpdateEditorValueCore(object newValue) {
            this.EditorValueChangedLocker.DoLockedAction(() => {
                Editor.EditorValue = newValue;
            });
            // Passes the source saved at queue time, because a timer tick runs after
            // DoUpdateValueAction has already reset UpdateValueSource.
            this.OnValueChangedAction?.Invoke(SavedValueSource);
            FlushSavedValue();
            ClearSavedValueSource();
        }
        void ClearTempEditorValue() {
            TempEditorValue = null;
            HasTempEditorValue = false;
            ClearSavedValueSource();
        }
        bool IsImmediatePostMode() {
            // A zero delay counts as immediate, so no zero-interval timer is ever started.
            return Editor.EditorValuePostMode == PostMode.Immediate || Editor.EditorValuePostDelay == 0;
        }
        bool IsPostTimerEnabled() {
            return postTimer != null && PostTimer.IsEnabled;
        }
        void SaveValueSource(UpdateEditorValueSource? source) {
            this.SavedValueSource = source;
        }
        void ClearSavedValueSource() {
            this.SavedValueSource = null;
        }
    }
}
