/*
 * Runs one delayed callback at a time on the UI dispatcher. Each ExecuteAfter call stops the
 * timer, replaces the stored callback, name, parameter and tag, and restarts the countdown, so
 * only the latest request fires. The tick handler invokes the callback once and then stops the
 * timer. The Cancel overloads drop the pending callback, either always or only when the callback
 * belongs to the given object.
 */
using Avalonia.Threading;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    public class TimerManager {
        DispatcherTimer timer;

        public TimerManager() {
            this.timer = new DispatcherTimer(DispatcherPriority.Normal);
            this.timer.Tick += OnTimerTick;
            this.ActionName = string.Empty;
        }

        protected virtual void OnTimerTick(object sender, EventArgs e) {
            // ExecuteAfter clears the other delegate, so at most one of Action and ActionWithParam
            // is set when this runs.
            if(Action != null)
                Action();
            else if(ActionWithParam != null)
                ActionWithParam(Parameter);
            // Stopping after the call makes the timer one-shot. The stored properties keep their
            // values until the next ExecuteAfter or Cancel.
            timer.Stop();
        }

        public Action Action { get; private set; }
        public Action<object> ActionWithParam { get; private set; }
        public object Parameter { get; private set; }
        public object Context { get; private set; }

        public string ActionName { get; private set; }

        /// <summary>
        /// Calling this again before the delay ends restarts the countdown. For example, a 500 ms
        /// request made 300 ms after an earlier 500 ms request fires 800 ms after the first call
        /// and runs only the newer action.
        /// </summary>
        public void ExecuteAfter(string actionName, Action action, int delayInMs, object tag = null) {
            this.timer.Stop();
            this.ActionName = actionName;
            this.Action = action;
            this.ActionWithParam = null;
            this.Context = tag;
            this.timer.Interval = TimeSpan.FromMilliseconds(delayInMs);
            this.timer.Start();
        }
        public void ExecuteAfter(string actionName, Action<object> action, object parameter, int delayInMs, object tag = null) {
            this.timer.Stop();
            this.ActionName = actionName;
            this.ActionWithParam = action;
            this.Action = null;
            this.Parameter = parameter;
            this.Context = tag;
            this.timer.Interval = TimeSpan.FromMilliseconds(delayInMs);
            this.timer.Start();
        }
        public void Cancel(Action<IPopupOwner> action) {
            // The match is on the delegate Target, the instance the method belongs to. A pending
            // callback from the same object is therefore cancelled even if it is a different
            // method.
            if(this.ActionWithParam != null && this.ActionWithParam.Target == action.Target) {
                Cancel();
            }
        }
        public void Cancel(Action action) {
            if(this.Action != null && this.Action.Target == action.Target)
                Cancel();
        }
        public void Cancel() {
            this.timer.Stop();
            // ActionName goes back to empty rather than null, the same state the constructor sets.
            this.ActionName = string.Empty;
            this.Action = null;
            this.ActionWithParam = null;
            this.Parameter = null;
            this.Context = null;
        }
    }
}
