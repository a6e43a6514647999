/*
 * Delays expanding a row while a drag hovers over it. Update restarts a dispatcher timer each time
 * the hovered element changes and the data control allows expanding it. If the timer fires before
 * another change, that element is expanded once and then forgotten. Reset cancels any pending
 * expansion.
 */
using System;
using Avalonia.Controls;
using Avalonia.Threading;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class RowDragAndDropExpandHelper {
        public RowDragAndDropExpandHelper(RowDragAndDropController controller) {
            Controller = controller;
            timer = new DispatcherTimer();
            timer.Tick += OnTimerTick;
            UpdateInterval();
        }
        public void UpdateInterval() {
            timer.Interval = TimeSpan.FromMilliseconds(DataControl.AutoExpandDelayOnDragCore);
        }
        private void OnTimerTick(object? sender, EventArgs e) {
            timer.Stop();
            if(lastTargetElement == null) return;
            DataControl.ExpandRowOnDrag(lastTargetElement);
            // Clearing this stops a second expansion, and hovering the same element again starts a
            // fresh countdown.
            lastTargetElement = null;
        }
        DispatcherTimer timer;
        Control? lastTargetElement;
        RowDragAndDropController Controller { get; }
        DataControlBase DataControl { get { return Controller.DataControl; } }
        public void Update(Control targetElement) {
            // A repeat call for the same element leaves the running countdown alone, so repeated
            // pointer moves over one row never postpone its expansion.
            if(targetElement == lastTargetElement) return;
            timer.Stop();
            lastTargetElement = targetElement;
            if(lastTargetElement != null && DataControl.CanExpandRowOnDrag(lastTargetElement)) {
                timer.Start();
            }
        }
        public void Reset() {
            timer.Stop();
            lastTargetElement = null;
        }
    }
}
