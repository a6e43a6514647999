/*
 * Keeps a Value within MinValue and MaxValue and exposes it as a 0 to 1 NormalizedValue for
 * derived controls. Any change to Value, MinValue or MaxValue reruns UpdateValue, which either
 * clamps Value or recomputes NormalizedValue. A change in NormalizedValue then calls the
 * OnValueChanged hook that subclasses override.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using System;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ProgressIndicator : TemplatedControl {
        public static readonly DirectProperty<ProgressIndicator, double> ValueProperty =
            AvaloniaProperty.RegisterDirect<ProgressIndicator, double>(nameof(Value),
                o => o.Value, (o, v) => o.Value = v);

        public static readonly StyledProperty<double> MinValueProperty =
            AvaloniaProperty.Register<ProgressIndicator, double>(nameof(MinValue), 0.0d);

        public static readonly StyledProperty<double> MaxValueProperty =
            AvaloniaProperty.Register<ProgressIndicator, double>(nameof(MaxValue), 100.0d);

        public static readonly DirectProperty<ProgressIndicator, double> NormalizedValueProperty =
            AvaloniaProperty.RegisterDirect<ProgressIndicator, double>(nameof(NormalizedValue),
                o => o.NormalizedValue);

        double normalizedValue;
        public double NormalizedValue {
            get { return normalizedValue; }
            protected set { SetAndRaise(NormalizedValueProperty, ref normalizedValue, value); }
        }
        public double MaxValue {
            get { return GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public double MinValue {
            get { return GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        double val;
        public double Value {
            get { return val; }
            set { SetAndRaise(ValueProperty, ref val, value); }
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            if(change.Property == ValueProperty ||
                change.Property == MinValueProperty ||
                change.Property == MaxValueProperty) {
                UpdateValue();
            }
            else if(change.Property == NormalizedValueProperty) {
                OnValueChanged();
            }
            base.OnPropertyChanged(change);
        }
        /// <summary>
        /// Clamping sets Value, which re-enters this method through OnPropertyChanged, so the early
        /// return avoids computing twice. Example: with a range of 0 to 100, a Value of 150 is set
        /// to 100 and the nested call yields 1, while a Value of 25 yields 0.25. An inverted range
        /// gives 0 and leaves Value unclamped.
        /// </summary>
        void UpdateValue() {
            if(MaxValue < MinValue) {
                NormalizedValue = 0;
                return;
            }
            if(Value > MaxValue) {
                Value = MaxValue;
                return;
            }
            if(Value < MinValue) {
                Value = MinValue;
                return;
            }
            // A range narrower than 0.0001 gives 0 rather than dividing by nearly zero.
            if(Math.Abs(MaxValue - MinValue) < 0.0001) {
                NormalizedValue = 0;
                return;
            }
            NormalizedValue = Math.Min(1, (Value - MinValue) / (MaxValue - MinValue));
        }
        /// <summary>
        /// Reached only when NormalizedValue actually changes, because SetAndRaise raises nothing
        /// for an equal value.
        /// </summary>
        protected virtual void OnValueChanged() {
        }
    }
}
