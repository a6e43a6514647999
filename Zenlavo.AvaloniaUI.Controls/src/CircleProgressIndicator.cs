/*
 * Shows progress as a circular arc, with an optional spinning start angle. The ProgressIndicator
 * base computes NormalizedValue, and each change to it sets ActualSweepAngle through
 * CalcSweepAngle. While IsAnimated is true and the control is in the visual tree, a 10 ms
 * dispatcher timer turns elapsed time into StartAngle. Detaching from the tree or clearing
 * IsAnimated stops the timer. The stroke width comes from Thickness when that is nonzero,
 * otherwise from the arranged size, and is recomputed on every arrange. Changes to StartAngle or
 * ActualSweepAngle invalidate the visual so it is redrawn.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using System;
using System.Diagnostics;

namespace Zenlavo.AvaloniaUI.Controls {
    public class CircleProgressIndicator : ProgressIndicator {
        public static readonly DirectProperty<CircleProgressIndicator, double> ThicknessProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, double>(nameof(Thickness),
                o => o.Thickness, (o, v) => o.Thickness = v);

        /// <summary>
        /// Read-only from outside, because the private setter is the only writer; it holds the
        /// thickness worked out by UpdateActualThickness.
        /// </summary>
        public static readonly DirectProperty<CircleProgressIndicator, double> ActualThicknessProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, double>(nameof(ActualThickness),
                o => o.ActualThickness);

        public static readonly DirectProperty<CircleProgressIndicator, bool> IsAnimatedProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, bool>(nameof(IsAnimated),
                o => o.IsAnimated, (o, v) => o.IsAnimated = v, true);

        public static readonly DirectProperty<CircleProgressIndicator, double> ActualSweepAngleProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, double>(nameof(ActualSweepAngle),
                o => o.ActualSweepAngle);

        public static readonly DirectProperty<CircleProgressIndicator, double> StartAngleProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, double>(nameof(StartAngle),
                o => o.StartAngle, (o, v) => o.StartAngle = v);

        /// <summary>
        /// Degrees of rotation per second, since OnTimerTick multiplies elapsed seconds by it; the
        /// default of 360 is one full turn per second, and the field initializer below matches this
        /// registered default.
        /// </summary>
        public static readonly DirectProperty<CircleProgressIndicator, double> AnimationSpeedProperty =
            AvaloniaProperty.RegisterDirect<CircleProgressIndicator, double>(nameof(AnimationSpeed),
                o => o.AnimationSpeed, (o, v) => o.AnimationSpeed = v, 360.0d);

        double animationSpeed = 360.0d;
        bool isAnimated = true;
        double startAngle;
        double actualSweepAngle;
        double actualThickness;
        double thickness;
        public double AnimationSpeed {
            get { return animationSpeed; }
            set { SetAndRaise(AnimationSpeedProperty, ref animationSpeed, value); }
        }
        public double StartAngle {
            get { return startAngle; }
            set { SetAndRaise(StartAngleProperty, ref startAngle, value); }
        }
        /// <summary>
        /// Normally set from CalcSweepAngle whenever NormalizedValue changes, so a value set
        /// directly lasts only until the next value change.
        /// </summary>
        public double ActualSweepAngle {
            get { return actualSweepAngle; }
            set { SetAndRaise(ActualSweepAngleProperty, ref actualSweepAngle, value); }
        }
        public bool IsAnimated {
            get { return isAnimated; }
            set { SetAndRaise(IsAnimatedProperty, ref isAnimated, value); }
        }
        public double ActualThickness {
            get { return actualThickness; }
            private set { SetAndRaise(ActualThicknessProperty, ref actualThickness, value); }
        }
        public double Thickness {
            get { return thickness; }
            set { SetAndRaise(ThicknessProperty, ref thickness, value); }
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == ThicknessProperty) {
                OnThicknessChanged();
                return;
            }
            if(change.Property == ActualSweepAngleProperty ||
                change.Property == StartAngleProperty) {
                InvalidateVisual();
                return;
            }
            if(change.Property == IsAnimatedProperty) {
                OnIsAnimatedPropertyChanged();
            }
        }
        void OnIsAnimatedPropertyChanged() {
            UpdateAnimation();
        }
        /// <summary>
        /// Attaching starts the timer when IsAnimated is true, and detaching stops it, so the angle
        /// does not tick while the control is out of the tree.
        /// </summary>
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            UpdateAnimation();
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            StopAnimation();
        }
        protected virtual void UpdateAnimation() {
            if(IsAnimated)
                StartAnimation();
            else
                StopAnimation();
        }
        /// <summary>
        /// Created lazily on the first start and then reused, so stopping and starting never builds
        /// a second timer.
        /// </summary>
        DispatcherTimer timer;
        double startTime;
        void StopAnimation() {
            timer?.Stop();
        }
        void StartAnimation() {
            if(timer == null) {
                timer = new DispatcherTimer(TimeSpan.FromMilliseconds(10), DispatcherPriority.Render, OnTimerTick);
            }
            timer.Start();
            // The origin is reset on every start, so the spin begins again from 0 degrees rather
            // than resuming; it is kept in milliseconds derived from Stopwatch ticks.
            startTime = Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency;
        }
        void OnTimerTick(object sender, EventArgs e) {
            // Elapsed milliseconds times 0.001 gives seconds, and times AnimationSpeed gives the
            // degrees turned since the start.
            double currentTime = (Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency - startTime) * 0.001 * AnimationSpeed;
            // Example: 2.5 s at 360 degrees per second gives 900; (int)900 / 360 is 2 whole turns,
            // so StartAngle becomes 900 - 720 = 180, which keeps it in [0, 360) for positive
            // speeds.
            int div = (int)currentTime / 360;
            StartAngle = currentTime - div * 360;
        }
        protected virtual void OnThicknessChanged() {
            UpdateActualThickness(Bounds.Size);
            InvalidateVisual();
        }
        /// <summary>
        /// A nonzero Thickness is used as is; zero means automatic: one eighth of the shorter side,
        /// at least 2, divided by the layout scale. Example: a 64x48 size at scale 1 gives 48/16*2
        /// = 6, and a 10x10 size gives 1.25, raised to 2; at scale 2 these become 3 and 1.
        /// </summary>
        void UpdateActualThickness(Size size) {
            if(Thickness != 0)
                ActualThickness = Thickness;
            else {
                var scale = LayoutHelper.GetLayoutScale(this);
                ActualThickness = Math.Max(2, Math.Min(size.Width, size.Height) / 16 * 2) / scale;
            }
        }
        /// <summary>
        /// Runs on every arrange so an automatic thickness follows the final size;
        /// OnThicknessChanged uses Bounds instead, which holds the last arranged size.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            var result = base.ArrangeOverride(finalSize);
            UpdateActualThickness(finalSize);
            return result;
        }
        /// <summary>
        /// The base class calls this when NormalizedValue changes, so the arc's sweep follows
        /// Value, MinValue and MaxValue.
        /// </summary>
        protected override void OnValueChanged() {
            base.OnValueChanged();
            UpdateSweepAngle();
        }
        void UpdateSweepAngle() {
            ActualSweepAngle = CalcSweepAngle();
        }
        /// <summary>
        /// Example: a NormalizedValue of 0.25 gives a 90 degree sweep; the cap at 360 keeps values
        /// at or above 1 to a single full circle.
        /// </summary>
        protected virtual double CalcSweepAngle() {
            return Math.Min(360, NormalizedValue * 360);
        }
    }
}
