/*
 * Expands a row once a dragged item has hovered over it for a set delay. Update restarts a
 * dispatcher timer only when the hover target changes, and the timer's tick stops the timer and
 * then expands that last target once. The delay is read from the data control at construction and
 * again whenever UpdateInterval is called.
 */
using Avalonia.Controls;
using System;
using Avalonia.Threading;
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class RowDragAndDropExpandHelper {
        Control lastTargetElement;
        DispatcherTimer timer;
        public RowDragAndDropExpandHelper(RowDragAndDropController controller) {
            this.Controller = controller;
            this.timer = new DispatcherTimer();
            this.timer.Tick += OnTimerTick;
            this.UpdateInterval();
        }
        public void UpdateInterval() {
            this.timer.Interval = TimeSpan.FromMilliseconds(DataControl.AutoExpandDelayOnDragCore);
        }
        void OnTimerTick(object sender, EventArgs e) {
            timer.Stop();
            if(lastTargetElement == null)
                return;
            DataControl.ExpandRowOnDrag(lastTargetElement);
            lastTargetElement = null;
        }
        RowDragAndDropController Controller { get; }
        DataControlBase DataControl { get => Controller.DataControl; }
        public void Update(Control targetElement) {
            // When the target is unchanged, the method returns so the running timer is not
            // restarted and the delay keeps counting from the first hover.
            if(targetElement == lastTargetElement)
                return;
            timer.Stop();
            this.lastTargetElement = targetElement;
            if(lastTargetElement != null && DataControl.CanExpandRowOnDrag(lastTargetElement))
                timer.Start();
        }
        public void Reset() {
            timer.Stop();
            lastTargetElement = null;
        }
    }
}
