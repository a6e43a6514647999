/*
 * Shows a color swatch as a toggle button whose tooltip and two derived styling properties follow
 * its Background. Template application and each later Background change run the same two steps:
 * set the tooltip from the brush color, then recompute IsTransparentBackground and
 * NonTransparentBackground. Non-solid brushes clear the tooltip.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class ColorToggleButton : ToggleButton {
        public static readonly StyledProperty<IBrush> NonTransparentBackgroundProperty =
            AvaloniaProperty.Register<ColorToggleButton, IBrush>(nameof(NonTransparentBackground));

        public IBrush NonTransparentBackground {
            get { return GetValue(NonTransparentBackgroundProperty); }
            set { SetValue(NonTransparentBackgroundProperty, value); }
        }
        public static readonly StyledProperty<bool> IsTransparentBackgroundProperty =
            AvaloniaProperty.Register<ColorToggleButton, bool>(nameof(IsTransparentBackground));

        public bool IsTransparentBackground {
            get { return GetValue(IsTransparentBackgroundProperty); }
            set { SetValue(IsTransparentBackgroundProperty, value); }
        }

        protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            SetBackgroundTip();
            UpdateBackgroundProperties();
        }

        /// <summary>
        /// While IsChecked is true the press is marked handled and the base ToggleButton press
        /// handling is skipped, so a pointer press on a checked button goes no further; unchecked
        /// and indeterminate states pass through normally.
        /// </summary>
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            if(IsChecked == true) {
                e.Handled = true;
                return;
            }
            base.OnPointerPressed(e);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == BackgroundProperty) {
                SetBackgroundTip();
                UpdateBackgroundProperties();
            }
        }

        private void UpdateBackgroundProperties() {
            var backgroundColor = (Background as ISolidColorBrush)?.Color;
            // Only a solid brush yields a color; for any other brush the lifted comparison against
            // null gives false. Example: alpha 0x80 with RGB FF0000 makes IsTransparentBackground
            // true and NonTransparentBackground an opaque brush with alpha 0xFF and the same RGB,
            // while exactly Colors.Transparent or a non-solid brush gives Brushes.Transparent.
            IsTransparentBackground = backgroundColor?.A < 255;
            NonTransparentBackground = backgroundColor != null && backgroundColor != Colors.Transparent
                ? new SolidColorBrush(new Color(0xFF, backgroundColor.Value.R, backgroundColor.Value.G, backgroundColor.Value.B))
                : Brushes.Transparent;
        }

        private void SetBackgroundTip() {
            var brush = Background as ISolidColorBrush;
            if(brush == null) {
                ToolTip.SetTip(this, null);
                return;
            }
            ToolTip.SetTip(this, PalettesHelper.GetColorName(brush?.Color));
        }
    }
}
