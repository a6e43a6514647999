/*
 * Drives edge auto-scrolling of a ScrollViewer, such as during a drag. Callers pass a pointer
 * coordinate to ScrollHorizontally or ScrollVertically, which choose a direction when the point
 * lies in the band near an edge and otherwise stop scrolling. The chosen per-tick delta is kept in
 * nullable fields. A DispatcherTimer adds it to the viewer's Offset on each tick until
 * StopScrolling clears both deltas and stops the timer.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Threading;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class AutoScrollHelper {
        /// <summary>
        /// The timer ticks every 10 ms, so a 10-unit step moves content roughly 1000 units per
        /// second.
        /// </summary>
        readonly TimeSpan DefaultScrollTimerInterval = TimeSpan.FromSeconds(0.01d);
        const double DefaultScrollingStep = 10d;
        /// <summary>
        /// Width of the edge band is 8 units: a coordinate within 8 of either viewport edge
        /// triggers scrolling.
        /// </summary>
        const double DefaultScrollingOffset = DefaultScrollingStep * 0.8;
        /// <summary>
        /// A null delta means no scrolling on that axis; a value is the offset added on every tick.
        /// </summary>
        double? horizontalScrollDelta;
        double? verticalScrollDelta;

        public AutoScrollHelper(ScrollViewer scrollViewer) {
            ScrollViewer = scrollViewer;
            ScrollTimer = new DispatcherTimer() { Interval = DefaultScrollTimerInterval };
            ScrollTimer.Tick += OnScrollTimerTick;
        }
        protected DispatcherTimer ScrollTimer { get; }
        protected ScrollViewer ScrollViewer { get; }
        public bool IsScrollingHorizontally { get { return horizontalScrollDelta.HasValue; } }
        public bool IsScrollingVertically { get { return verticalScrollDelta.HasValue; } }
        void OnScrollTimerTick(object? sender, EventArgs e) {
            if (ScrollViewer == null) return;
            ScrollViewer.Offset += new Avalonia.Vector(horizontalScrollDelta ?? 0, verticalScrollDelta ?? 0);
        }
        /// <summary>
        /// Both deltas are replaced, so starting one axis clears the other; the timer is started
        /// only if it is not already running.
        /// </summary>
        protected void StartScrolling(double? horizontalScrollDelta, double? verticalScrollDelta) {
            this.horizontalScrollDelta = horizontalScrollDelta;
            this.verticalScrollDelta = verticalScrollDelta;
            if (!ScrollTimer.IsEnabled && ScrollViewer != null)
                ScrollTimer.Start();
        }
        public void StopScrolling() {
            ScrollTimer.Stop();
            horizontalScrollDelta = null;
            verticalScrollDelta = null;
        }
        public void ScrollHorizontally(double x) {
            // When all content already fits horizontally this does nothing, and any scrolling
            // already in progress keeps going.
            if (ScrollViewer == null || ScrollViewer.Viewport.Width >= ScrollViewer.Extent.Width) return;
            if (x <= DefaultScrollingOffset) {
                StartScrolling(-DefaultScrollingStep, null);
                return;
            }
            // With a viewport width of 300, x ≥ 292 scrolls right, x ≤ 8 scrolls left, and
            // anything in between stops.
            if (x >= ScrollViewer.Viewport.Width - DefaultScrollingOffset) {
                StartScrolling(DefaultScrollingStep, null);
                return;
            }
            StopScrolling();
        }
        public void ScrollVertically(double y) {
            if (ScrollViewer == null || ScrollViewer.Viewport.Height >= ScrollViewer.Extent.Height) return;
            if (y <= DefaultScrollingOffset) {
                StartScrolling(null, -DefaultScrollingStep);
                return;
            }
            if (y >= ScrollViewer.Viewport.Height - DefaultScrollingOffset) {
                StartScrolling(null, DefaultScrollingStep);
                return;
            }
            StopScrolling();
        }
    }
}
