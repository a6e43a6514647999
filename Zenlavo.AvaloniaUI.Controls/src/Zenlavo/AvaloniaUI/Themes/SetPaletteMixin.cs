/*
 * Keeps a control's Avalonia.Svg CSS in step with its theme and state by asking PaletteManager for
 * a palette. Attach builds a mixin, subscribes it to the control's property and theme-variant
 * changes, and applies the palette once straight away. Each change to the enabled or selected
 * property, or to the actual theme variant, works out a PaletteState and reapplies the CSS through
 * the static UpdatePalette. Other callers can also use UpdatePalette with their own state
 * function.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using System.Runtime.CompilerServices;
using ASvg = Avalonia.Svg.Skia.Svg;

namespace Zenlavo.AvaloniaUI.Themes {
    class SetPaletteMixin {
        readonly Control control;
        readonly AvaloniaProperty<bool> isEnabledProperty;
        readonly AvaloniaProperty<bool>? isSelectedProperty;
        /// <summary>
        /// When isEnabledProperty is null, InputElement.IsEffectivelyEnabledProperty is used, so a
        /// control inside a disabled parent also gets the disabled palette. Without
        /// isSelectedProperty the state is never Selected.
        /// </summary>
        public static IDisposable Attach(Control control, AvaloniaProperty<bool>? isEnabledProperty = null, AvaloniaProperty<bool>? isSelectedProperty = null, bool setForcibly = false)
            => new SetPaletteMixin(
                    control,
                    isEnabledProperty ?? InputElement.IsEffectivelyEnabledProperty,
                    isSelectedProperty
                )
                .AttachCore(setForcibly);
        private SetPaletteMixin(Control control, AvaloniaProperty<bool> isEnabledProperty, AvaloniaProperty<bool>? isSelectedProperty) {
            this.control = control;
            this.isEnabledProperty = isEnabledProperty;
            this.isSelectedProperty = isSelectedProperty;
        }
        IDisposable AttachCore(bool setForcibly = false) {
            control.PropertyChanged += ControlOnPropertyChanged;
            control.ActualThemeVariantChanged += ControlOnActualThemeVariantChanged;
            UpdatePalette(setForcibly);
            // The callback given to the returned object removes both handlers, which detaches the
            // mixin from the control.
            return new Unsubscriber(() => {
                control.PropertyChanged -= ControlOnPropertyChanged;
                control.ActualThemeVariantChanged -= ControlOnActualThemeVariantChanged;
            });
        }

        private void ControlOnActualThemeVariantChanged(object? sender, EventArgs e) {
            UpdatePalette();
        }

        void ControlOnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (
                e.Property == isEnabledProperty
                || e.Property == isSelectedProperty
            ) {
                UpdatePalette();
            }
        }
        void UpdatePalette(bool setForcibly = false) {
            UpdatePalette(control, GetPaletteState, setForcibly);
        }
        public static void UpdatePalette(Control control, Func<PaletteState> getPaletteState, bool setForcibly = false) {
            var themeVariant = control.ActualThemeVariant;
            // If the control has no theme variant yet, nothing is applied unless setForcibly is
            // true, in which case Light is used.
            if (themeVariant is null)
                if (setForcibly)
                    themeVariant = ThemeVariant.Light;
                else
                    return;
            // Only Light maps to White; Dark and any other variant map to Black.
            var paletteType = themeVariant == ThemeVariant.Light ? PaletteType.White : PaletteType.Black;
            var state = getPaletteState();
            var customCss = PaletteManager.Default.FindPalette(control, paletteType, state);
            // Writing only on a change skips redundant sets, while setForcibly writes even when
            // the CSS is already equal.
            if (ASvg.GetCss(control) != customCss || setForcibly) {
                ASvg.SetCss(control, customCss);
            }
        }
        /// <summary>
        /// Disabled is checked first, so a control that is both disabled and selected gets
        /// Disabled.
        /// </summary>
        PaletteState GetPaletteState() {
            if (!GetIsEnabled())
                return PaletteState.Disabled;
            if (!GetIsSelected())
                return PaletteState.Normal;
            return PaletteState.Selected;
        }
        private bool GetIsSelected() {
            if (isSelectedProperty != null) {
                var value = control.GetValue(isSelectedProperty);
                if (value is bool isSelected)
                    return isSelected;
            }
            return false;
        }
        private bool GetIsEnabled() {
            // A value that is not a bool counts as enabled, so only an explicit false gives
            // Disabled.
            return (control.GetValue(isEnabledProperty) is bool && (bool)(control.GetValue(isEnabledProperty))!) || !(control.GetValue(isEnabledProperty) is bool);
        }
    }
}
