/*
 * Runs one delayed action on the UI dispatcher through a single DispatcherTimer. Each ExecuteAfter
 * call stops the timer, stores the action, optional parameter and tag, sets the interval and
 * restarts it, so a newer request replaces a pending one. On the first tick the stored action runs
 * once and the timer stops, but the stored fields stay set until Cancel clears them. The
 * delegate-taking Cancel overloads compare only delegate targets.
 */
using Avalonia.Threading;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    public class TimerManager {
        DispatcherTimer timer;

        public TimerManager() {
            timer = new DispatcherTimer(DispatcherPriority.Normal);
            timer.Tick += OnTimerTick;
            ActionName = string.Empty;
        }
        /// <summary>
        /// Action takes precedence, and ActionWithParam runs only when Action is null.
        /// </summary>
        protected virtual void OnTimerTick(object sender, EventArgs e) {
            if(Action != null)
                Action();
            else if(ActionWithParam != null)
                ActionWithParam(Parameter);
            // Stopping after the call makes each ExecuteAfter fire at most once.
            timer.Stop();
        }
        public System.Action Action { get; private set; }
        public System.Action<object> ActionWithParam { get; private set; }
        public object Parameter { get; private set; }
        public object Context { get; private set; }

        public string ActionName { get; private set; }

        public void ExecuteAfter(string actionName, System.Action action, int delayInMs, object tag = null) {
            timer.Stop();
            ActionName = actionName;
            // ActionWithParam is left as it was, but OnTimerTick prefers Action, so the older one
            // does not run.
            Action = action;
            Context = tag;
            // For example, delayInMs 300 gives a tick about 300 ms after Start.
            timer.Interval = TimeSpan.FromMilliseconds(delayInMs);
            timer.Start();
        }

        public void ExecuteAfter(string actionName, System.Action<object> action, object parameter, int delayInMs, object tag = null) {
            timer.Stop();
            ActionName = actionName;
            Action = null;
            ActionWithParam = action;
            Parameter = parameter;
            Context = tag;
            timer.Interval = TimeSpan.FromMilliseconds(delayInMs);
            timer.Start();
        }

        public void Cancel(System.Action<IPopupOwner> action) {
            // Matches on the delegate's target object rather than its method, so any pending
            // action of the same instance is cancelled.
            if(ActionWithParam != null && ActionWithParam.Target == action.Target)
                Cancel();
        }

        public void Cancel(System.Action action) {
            if(Action != null && Action.Target == action.Target)
                Cancel();
        }
        /// <summary>
        /// Resets every stored field, not just the timer, so no stale parameter or tag outlives the
        /// request.
        /// </summary>
        public void Cancel() {
            timer.Stop();
            ActionName = string.Empty;
            Action = null;
            ActionWithParam = null;
            Parameter = null;
            Context = null;
        }
    }
}
