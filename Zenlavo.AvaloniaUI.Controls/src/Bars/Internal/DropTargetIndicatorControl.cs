/*
 * Draws a drop marker for a toolbar by positioning itself through its Margin. It centers its own
 * width or height on the leading or trailing edge of TargetControl, and TargetPosition picks which
 * edge. When Orientation is Vertical it sets a left margin against the target's Left or Right
 * edge; otherwise it sets a top margin against Top or Bottom. Changing the target or the position
 * repositions the marker at once, while changing Orientation only toggles the :vertical
 * pseudo-class. Show sets the target, makes the marker visible and repositions it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.VisualTree;
using System;
using System.Runtime.CompilerServices;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class DropTargetIndicatorControl : TemplatedControl {
        public static readonly DirectProperty<DropTargetIndicatorControl, Orientation> OrientationProperty =
            AvaloniaProperty.RegisterDirect<DropTargetIndicatorControl, Orientation>(nameof(Orientation), o => o.Orientation, (o, v) => o.Orientation = v);
        public static readonly DirectProperty<DropTargetIndicatorControl, Control?> TargetControlProperty =
            AvaloniaProperty.RegisterDirect<DropTargetIndicatorControl, Control?>(nameof(TargetControl), o => o.TargetControl, (o, v) => o.TargetControl = v);
        public static readonly DirectProperty<DropTargetIndicatorControl, DropTargetPosition> TargetPositionProperty =
            AvaloniaProperty.RegisterDirect<DropTargetIndicatorControl, DropTargetPosition>(nameof(TargetPosition), o => o.TargetPosition, (o, v) => o.TargetPosition = v, DropTargetPosition.Before);

        DropTargetPosition targetPosition;
        Control? targetControl;
        Orientation orientation;
        public DropTargetPosition TargetPosition {
            get => targetPosition;
            set {
                SetAndRaise(TargetPositionProperty, ref targetPosition, value);
            }
        }
        public Control? TargetControl {
            get => targetControl;
            set {
                SetAndRaise(TargetControlProperty, ref targetControl, value);
            }
        }
        public Orientation Orientation {
            get => orientation;
            set {
                SetAndRaise(OrientationProperty, ref orientation, value);
            }
        }
        protected override void OnPropertyChanged(Avalonia.AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == OrientationProperty) OnOrientationChanged();
            else if(change.Property == TargetControlProperty) OnTargetControlChanged();
            else if(change.Property == TargetPositionProperty) OnTargetPositionChanged();
        }
        void OnTargetPositionChanged() {
            UpdatePosition();
        }
        void OnTargetControlChanged() {
            UpdatePosition();
        }
        /// <summary>
        /// Example, vertical and Before: target Left 40 and indicator width 4 give a left margin of
        /// 40 - 2 = 38. Math.Round uses banker's rounding, so a width of 3 gives round(1.5) = 2 and
        /// a width of 5 gives round(2.5) = 2. The horizontal After case subtracts one extra pixel.
        /// Centering uses this control's current Bounds, so it follows whatever size the last
        /// layout gave the indicator.
        /// </summary>
        void UpdatePosition() {
            if(TargetControl == null) return;
            var bounds = TargetControl.Bounds;
            if(Orientation == Orientation.Vertical) {
                if(TargetPosition == DropTargetPosition.After) {
                    Margin = new Thickness(ConstrainOffset(bounds.Right - Math.Round(Bounds.Width / 2)), 0, 0, 0);
                } else {
                    Margin = new Thickness(ConstrainOffset(bounds.Left - Math.Round(Bounds.Width / 2)), 0, 0, 0);
                }
            } else {
                if(TargetPosition == DropTargetPosition.After) {
                    Margin = new Thickness(0, ConstrainOffset(bounds.Bottom - Math.Round(Bounds.Height / 2) - 1), 0, 0);
                } else {
                    Margin = new Thickness(0, ConstrainOffset(bounds.Top - Math.Round(Bounds.Height / 2)), 0, 0);
                }
            }
        }
        /// <summary>
        /// Clamps negative offsets to 0. If the indicator would overrun the visual parent's right
        /// or bottom edge, the offset moves back by one pixel only, not fully inside the parent.
        /// With no visual parent, only the zero clamp applies.
        /// </summary>
        double ConstrainOffset(double value) {
            if(value < 0) {
                value = 0;
            }
            var parent = this.GetVisualParent();
            if(parent == null) return value;
            if(Orientation == Orientation.Vertical) {
                if(value + Bounds.Width > parent.Bounds.Right)
                    value--;
            } else {
                if(value + Bounds.Height > parent.Bounds.Bottom)
                    value--;
            }
            return value;
        }
        void OnOrientationChanged() {
            PseudoClasses.Set(":vertical", Orientation == Orientation.Vertical);
        }
        /// <summary>
        /// Hiding leaves TargetControl as it was. UpdatePosition is called explicitly because
        /// assigning the same target again raises no change and so would not reposition.
        /// </summary>
        public void Show(Control item, bool show) {
            if(!show) {
                IsVisible = false;
                return;
            }
            TargetControl = item;
            IsVisible = true;
            UpdatePosition();
        }
    }
}
