/*
 * Keeps an Avalonia control's SVG CSS in step with its theme variant and its enabled and selected
 * state. Attach subscribes to the control's property and theme-variant changes, applies a palette
 * once, and returns a disposable that removes both handlers. On each relevant change, a palette
 * type and state are recomputed and the matching CSS is taken from PaletteManager.Default. That
 * CSS is written only when it differs from the current value or when forced.
 */
using Avalonia;
using Avalonia.Styling;
using System;

namespace Zenlavo.AvaloniaUI.Themes
{
	internal class SetPaletteMixin
	{
		private readonly Avalonia.Controls.Control control;
		private readonly Avalonia.AvaloniaProperty<bool> isEnabledProperty;
		private readonly Avalonia.AvaloniaProperty<bool> isSelectedProperty;

		public static IDisposable Attach(Avalonia.Controls.Control control, Avalonia.AvaloniaProperty<bool> isEnabledProperty = null, Avalonia.AvaloniaProperty<bool> isSelectedProperty = default, bool setForcibly = false)
		{
			// With no enabled property given, IsEffectivelyEnabledProperty is watched, so the
			// disabled palette also follows ancestors being disabled.
			return new SetPaletteMixin(control, isEnabledProperty ?? Avalonia.Input.InputElement.IsEffectivelyEnabledProperty, isSelectedProperty)
				.AttachCore(setForcibly);
		}

		private SetPaletteMixin(Avalonia.Controls.Control control, Avalonia.AvaloniaProperty<bool> isEnabledProperty, Avalonia.AvaloniaProperty<bool> isSelectedProperty)
		{
			this.control = control;
			this.isEnabledProperty = isEnabledProperty;
			this.isSelectedProperty = isSelectedProperty;
		}

		private IDisposable AttachCore(bool setForcibly = false)
		{
			control.PropertyChanged += this.ControlOnPropertyChanged;
			control.ActualThemeVariantChanged += this.ControlOnActualThemeVariantChanged;
			this.UpdatePalette(setForcibly);
			return new Zenlavo.AvaloniaUI.Controls.Docking.Internal.Unsubscriber(() =>
			{
				control.PropertyChanged -= this.ControlOnPropertyChanged;
				control.ActualThemeVariantChanged -= this.ControlOnActualThemeVariantChanged;
			});
		}

		private void ControlOnActualThemeVariantChanged(object sender, EventArgs e)
		{
			this.UpdatePalette();
		}

		private void ControlOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			// Other property changes are ignored, so unrelated updates cost no palette lookup.
			if (e.Property == this.isEnabledProperty || e.Property == this.isSelectedProperty)
			{
				this.UpdatePalette();
			}
		}

		private void UpdatePalette(bool setForcibly = false)
		{
			UpdatePalette(this.control, this.GetPaletteState, setForcibly);
		}

		public static void UpdatePalette(Avalonia.Controls.Control control, Func<PaletteState> getPaletteState, bool setForcibly = false)
		{
			var actualThemeVariant = control.ActualThemeVariant;
			if (actualThemeVariant == null)
			{
				// Before a theme variant is resolved, nothing is applied unless forced, in which
				// case Light is assumed.
				if (!setForcibly) { return; }
				actualThemeVariant = Avalonia.Styling.ThemeVariant.Light;
			}
			// Any variant other than Light, including custom ones, selects the dark palette.
			var paletteType = actualThemeVariant == Avalonia.Styling.ThemeVariant.Light ? PaletteType.Regular : PaletteType.Dark;
			var paletteState = getPaletteState();

			var oldValue = Avalonia.Svg.Skia.Svg.GetCss(control);
			var newValue = PaletteManager.Default.FindPalette(control, paletteType, paletteState);

			if ((oldValue != newValue) || setForcibly)
			{
				Avalonia.Svg.Skia.Svg.SetCss(control, newValue);
			}
		}

		private PaletteState GetPaletteState()
		{
			// Disabled outranks selected: a disabled, selected control gets the Disabled palette.
			if (!this.GetIsEnabled()) { return PaletteState.Disabled; }
			if (!this.GetIsSelected()) { return PaletteState.Normal; }
			return PaletteState.Selected;
		}

		private bool GetIsSelected()
		{
			// Without a selection property the control never counts as selected.
			if (this.isSelectedProperty != null)
			{
				var value = this.control.GetValue(isSelectedProperty);
				return (value is true);
			}
			return false;
		}

		private bool GetIsEnabled()
		{
			var value = this.control.GetValue(isEnabledProperty);
			// A value that is not a bool counts as enabled.
			return !(value is bool) || (bool)value;
		}
	}
}
