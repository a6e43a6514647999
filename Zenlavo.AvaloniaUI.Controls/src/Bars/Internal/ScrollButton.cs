/*
 * Button that repeats its command while held: a press executes once and starts a dispatcher timer
 * that executes again every ScrollTime milliseconds until release. It hides itself, stops hit
 * testing and stops repeating whenever its command reports it cannot execute.
 */
using System;
using Avalonia;
using Avalonia.Input;
using Avalonia.Threading;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ScrollButton : Avalonia.Controls.Button {
        /// <summary>
        /// Read only in the constructor, so a change affects only buttons created afterwards.
        /// </summary>
        static internal int ScrollTime = 15;
        public ScrollButton() {
            this.timer = new Avalonia.Threading.DispatcherTimer();
            this.timer.Tick += OnScrollTimer;
            timer.Interval = TimeSpan.FromMilliseconds(ScrollTime);
        }
        /// <summary>
        /// Does not check CanExecute; repeating ends only on release or a CanExecuteChanged
        /// reporting false.
        /// </summary>
        protected virtual void OnScrollTimer(object sender, EventArgs e) {
            if(base.Command != null)
                base.Command.Execute(null);
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            if(base.Command != null)
                base.Command.Execute(null);
            Timer.Start();
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            base.OnPointerReleased(e);
            Timer.Stop();
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // Visibility updates only once the new command raises CanExecuteChanged, not at
            // assignment.
            if(change.Property == CommandProperty) {
                if(base.Command != null) {
                    base.Command.CanExecuteChanged += OnCommandCanExecuteChangedCore;
                }
            }
        }
        private void OnCommandCanExecuteChangedCore(object sender, EventArgs e) {
            IsVisible = Command == null ? false : Command.CanExecute(null);
            IsHitTestVisible = IsVisible;
            if(IsVisible == false)
                Timer.Stop();
        }
        protected DispatcherTimer Timer {
            get { return timer; }
        }
        DispatcherTimer timer;
    }
}
