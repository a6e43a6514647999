/*
 * Buffers changes to an editor's value and delays text-input changes behind a DispatcherTimer
 * unless the editor posts immediately or its delay is zero. UpdateEditorValue either stores the
 * value as temporary and restarts the timer, or stops the timer and commits at once. A timer tick
 * or FlushEditorValueImmediately commits the temporary value through UpdateEditorValueCore, which
 * sets Editor.EditorValue under the locker, reports the saved source and clears the saved state.
 * Separately, TrySaveValue holds a value that TryUpdateEditorValueFromSaved later pushes into the
 * editor. The timer is created lazily and dropped when the post mode or delay changes.
 */
using System;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace TallaRen.Vesta.Configurator.Controls.Containers;

public class ZalmefenEditorValueContainer
{
    /// <summary>
    /// Kept apart from SavedValue so that a saved null can be told from having nothing saved.
    /// </summary>
    internal bool HasSavedValue;
    private DispatcherTimer? postTimer;
    internal object? SavedValue;
    private bool shouldRemovePostTimer;

    public ZalmefenEditorValueContainer(BaseEditor editor, Locker editorValueChangedLocker)
    {
        Editor = editor;
        EditorValueChangedLocker = editorValueChangedLocker;
    }

    /// <summary>
    /// Reading this property creates and subscribes a timer when none exists, so code that must not
    /// create one checks the postTimer field first.
    /// </summary>
    private DispatcherTimer PostTimer => postTimer ?? CreatePostTimer();

    protected BaseEditor Editor { get; init; }

    private Locker EditorValueChangedLocker { get; }

    private object? TempEditorValue { get; set; }

    private bool HasTempEditorValue { get; set; }

    internal UpdateEditorValueSource? UpdateValueSource { get; set; }

    private UpdateEditorValueSource? SavedValueSource { get; set; }

    public Action<UpdateEditorValueSource?>? OnValueChangedAction { get; set; }

    internal bool IsInEditorValueValidate { get; private set; }

    public void DoUpdateValueAction(Action action, UpdateEditorValueSource? updateSource)
    {
        // The source is set only while action runs, so a nested UpdateEditorValue(object) call can
        // read it; afterwards it is reset to the type's default.
        UpdateValueSource = updateSource;
        action();
        UpdateValueSource = default(UpdateEditorValueSource);
    }

    public void UpdateEditorValue(object? newValue, UpdateEditorValueSource updateSource)
    {
        DoUpdateValueAction(() => UpdateEditorValue(newValue), updateSource);
    }

    public void UpdateEditorValue(object? newValue)
    {
        if (IsInEditorValueValidate)
        {
            return;
        }

        // Only text input outside immediate mode is deferred. With a 300 ms delay, each keystroke
        // replaces TempEditorValue and restarts the timer, so only the last value typed inside a
        // 300 ms gap is committed.
        if (!IsImmediatePostMode() && UpdateValueSource == UpdateEditorValueSource.TextInput)
        {
            TempEditorValue = newValue;
            HasTempEditorValue = true;
            SaveValueSource(UpdateValueSource);
            StartPostTimer();
            return;
        }

        // Any other source first cancels a pending deferred value, so a later tick cannot
        // overwrite this commit.
        StopPostTimer();
        ClearTempEditorValue();
        SaveValueSource(UpdateValueSource);
        UpdateEditorValueCore(newValue);
    }

    public void FlushEditorValueImmediately()
    {
        if (!IsPostTimerEnabled() || IsImmediatePostMode())
        {
            return;
        }

        PostTimerElapsedAction();
    }

    public void TryUpdateEditorValueFromSaved(bool validateOnly = false)
    {
        // While this flag is set, UpdateEditorValue, TrySaveValue and the derived Try methods
        // return without acting during the reassignment. Without a saved value, the editor's
        // current value is simply assigned back to it.
        IsInEditorValueValidate = validateOnly || !HasSavedValue;
        DoUpdateValueAction(() => Editor.EditorValue = GetEditableEditorValue(), default(UpdateEditorValueSource));
        IsInEditorValueValidate = false;
    }

    internal object? GetEditableEditorValue()
    {
        return HasSavedValue ? SavedValue : Editor.EditorValue;
    }

    internal virtual void FlushSavedValue()
    {
        SavedValue = null;
        HasSavedValue = false;
        IsInEditorValueValidate = false;
    }

    internal void TrySaveValue(object? value)
    {
        if (IsInEditorValueValidate)
        {
            return;
        }

        SavedValue = value;
        HasSavedValue = true;
    }

    public void UpdatePostMode()
    {
        // The pending temporary value is dropped, not committed, and the next use creates a timer
        // that reads the new settings.
        postTimer?.Stop();
        ClearTempEditorValue();
        RemovePostTimerCore();
    }

    public void UpdateValuePostDelay()
    {
        if (postTimer is null)
        {
            return;
        }

        // A running timer keeps its old delay until StopPostTimer next stops it and removes it, so
        // the pending value still commits. An idle timer is dropped now, and the next use
        // recreates it with the new delay.
        if (PostTimer.IsEnabled)
        {
            shouldRemovePostTimer = true;
            return;
        }

        ClearTempEditorValue();
        RemovePostTimerCore();
    }

    public void CancelPostUpdateValue()
    {
        if (postTimer is null)
        {
            return;
        }

        StopPostTimer();
        ClearTempEditorValue();
    }

    private void StopPostTimer()
    {
        if (!IsPostTimerEnabled())
        {
            return;
        }

        PostTimer.Stop();
        if (shouldRemovePostTimer)
        {
            RemovePostTimerCore();
        }
    }

    private void StartPostTimer()
    {
        if (PostTimer.IsEnabled)
        {
            // Stopping first restarts the interval and applies any pending removal; in that case
            // PostTimer builds a new timer before Start.
            StopPostTimer();
        }

        PostTimer.Start();
    }

    private void RemovePostTimerCore()
    {
        if (postTimer is null)
        {
            return;
        }

        shouldRemovePostTimer = false;
        PostTimer.Tick -= OnPostTimerElapsed;
        postTimer = null;
    }

    private DispatcherTimer CreatePostTimer()
    {
        postTimer = new DispatcherTimer(DispatcherPriority.Send);
        postTimer.Tick += OnPostTimerElapsed;
        // The interval is read only here, so a changed delay takes effect only after the timer is
        // removed and recreated.
        postTimer.Interval = TimeSpan.FromMilliseconds(Editor.EditorValuePostDelay);
        return postTimer;
    }

    private void OnPostTimerElapsed(object? sender, System.EventArgs e)
    {
        PostTimerElapsedAction();
    }

    private void PostTimerElapsedAction()
    {
        // Stopping first makes each deferred value commit at most once and applies a pending
        // removal.
        StopPostTimer();
        if (HasTempEditorValue)
        {
            UpdateEditorValueCore(TempEditorValue);
        }

        ClearTempEditorValue();
    }

    private void UpdateEditorValueCore(object? newValue)
    {
        EditorValueChangedLocker.DoLockedAction(() => Editor.EditorValue = newValue);
        // The handler gets the source saved when the value was queued or committed, before
        // ClearSavedValueSource resets it.
        OnValueChangedAction?.Invoke(SavedValueSource);
        FlushSavedValue();
        ClearSavedValueSource();
    }

    private void ClearTempEditorValue()
    {
        TempEditorValue = null;
        HasTempEditorValue = false;
        ClearSavedValueSource();
    }

    private bool IsImmediatePostMode()
    {
        // A delay of zero counts as immediate even when the mode is not Immediate.
        return Editor.EditorValuePostMode == PostMode.Immediate || Editor.EditorValuePostDelay == 0;
    }

    private bool IsPostTimerEnabled()
    {
        return postTimer is not null && PostTimer.IsEnabled;
    }

    private void SaveValueSource(UpdateEditorValueSource? source)
    {
        SavedValueSource = source;
    }

    private void ClearSavedValueSource()
    {
        SavedValueSource = default(UpdateEditorValueSource);
    }
}
