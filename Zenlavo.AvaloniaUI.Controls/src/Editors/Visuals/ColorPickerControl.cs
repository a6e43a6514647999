/*
 * Keeps one color in several synchronized forms for a templated picker: an RGB Color, an HSV
 * HsbColor, a hue value, an alpha value, three numeric component editors whose meaning follows
 * ColorMode, and a hex string. A change to any of them reaches OnPropertyChanged, which calls a
 * handler that recomputes the other forms inside the shared parameterLocker. The property sets
 * made there re-enter OnPropertyChanged while that same locker is in use. The
 * saturation/brightness area is driven through ColorPickerThumbHelper, which gets the PART_Thumb
 * and PART_ThumbCanvas template parts in OnApplyTemplate and turns thumb position into S and V
 * values. Thumb drags and clicks on the canvas feed back into the same sync path.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals
{
	public class ColorPickerControl : TemplatedControl
	{
		/// <summary>
		/// RGB color being edited; set from outside as well as by the hex, component, hue, alpha
		/// and pointer handlers below.
		/// </summary>
		public static readonly StyledProperty<Avalonia.Media.Color> ColorProperty;

		public static readonly StyledProperty<ColorPickerColorMode> ColorModeProperty;

		/// <summary>
		/// First editor value: hue in degrees in HSB mode, red byte value in RGB mode (Hex mode
		/// uses the RGB meaning, see componentColorMode).
		/// </summary>
		public static readonly StyledProperty<decimal> ColorComponent1ValueProperty;

		/// <summary>
		/// Second editor value: saturation percent in HSB mode, green in RGB mode.
		/// </summary>
		public static readonly StyledProperty<decimal> ColorComponent2ValueProperty;

		/// <summary>
		/// Third editor value: brightness percent in HSB mode, blue in RGB mode.
		/// </summary>
		public static readonly StyledProperty<decimal> ColorComponent3ValueProperty;

		/// <summary>
		/// Alpha as a percentage 0–100 in both modes, unlike ColorAlphaValue, which is a 0–1
		/// fraction.
		/// </summary>
		public static readonly StyledProperty<decimal> ColorComponentAlphaValueProperty;

		/// <summary>
		/// Upper bounds for the editors, read-only to callers; UpdateComponentEditors sets
		/// 360/100/100 for HSB and 255 for each RGB component.
		/// </summary>
		public static readonly DirectProperty<ColorPickerControl, decimal> ColorComponent1MaxValueProperty;

		public static readonly DirectProperty<ColorPickerControl, decimal> ColorComponent2MaxValueProperty;

		public static readonly DirectProperty<ColorPickerControl, decimal> ColorComponent3MaxValueProperty;

		private decimal colorComponent1MaxValue;

		private decimal colorComponent2MaxValue;

		private decimal colorComponent3MaxValue;

		/// <summary>
		/// Editor captions looked up per mode from ControlsResources; null when the resource is
		/// missing or empty.
		/// </summary>
		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent1CaptionProperty;

		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent2CaptionProperty;

		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent3CaptionProperty;

		private string colorComponent1Caption;

		private string colorComponent2Caption;

		private string colorComponent3Caption;

		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent1DescriptionProperty;

		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent2DescriptionProperty;

		public static readonly DirectProperty<ColorPickerControl, string> ColorComponent3DescriptionProperty;

		private string colorComponent1Description;

		private string colorComponent2Description;

		private string colorComponent3Description;

		/// <summary>
		/// Horizontal gradient from white to the current hue at full saturation and brightness,
		/// rebuilt on every hue change.
		/// </summary>
		public static readonly DirectProperty<ColorPickerControl, Brush> SelectorBackgroundProperty;

		private Brush selectorBackground;

		/// <summary>
		/// Hex text in the form #RRGGBB, or #AARRGGBB when ShowAlphaChannel is true; also accepts
		/// user input, parsed in UpdateColorOnHexValueChanged.
		/// </summary>
		public static readonly StyledProperty<string> ColorHexValueProperty;

		/// <summary>
		/// Hue in the same degree units as HsvColor.H.
		/// </summary>
		public static readonly StyledProperty<double> ColorHueValueProperty;

		public static readonly StyledProperty<double> ColorAlphaValueProperty;

		/// <summary>
		/// Passed to thumbHelper.SetCanvasOffset, then the thumb is repositioned for the current
		/// color.
		/// </summary>
		public static readonly StyledProperty<double> CanvasOffsetProperty;

		/// <summary>
		/// Shares its definition with ColorEditor.ShowAlphaChannelProperty through AddOwner.
		/// </summary>
		public static readonly StyledProperty<bool> ShowAlphaChannelProperty;

		public static readonly DirectProperty<ColorPickerControl, ValidationInfo> HexEditorValidationInfoProperty;

		/// <summary>
		/// Shared by every sync handler so that a chain of property changes started by one edit
		/// runs under a single lock.
		/// </summary>
		internal readonly Locker parameterLocker = new Locker();

		private ValidationInfo hexEditorValidationInfo;

		/// <summary>
		/// Converts between thumb position on the canvas and the S and V parts of HsbColor; created
		/// in the constructor, before any template parts exist.
		/// </summary>
		internal ColorPickerThumbHelper thumbHelper;

		/// <summary>
		/// Template parts; null until a template supplying both names is applied.
		/// </summary>
		protected Canvas thumbCanvas;

		protected Thumb thumb;

		/// <summary>
		/// Assigned RGB at the end of the static constructor; gives the component editors their
		/// meaning while ColorMode is Hex.
		/// </summary>
		private static ColorPickerColorMode defaultColorMode;

		public Avalonia.Media.Color Color
		{
			get
			{
				return GetValue(ColorProperty);
			}
			set
			{
				SetValue(ColorProperty, value, BindingPriority.LocalValue);
			}
		}

		public ColorPickerColorMode ColorMode
		{
			get
			{
				return GetValue(ColorModeProperty);
			}
			set
			{
				SetValue(ColorModeProperty, value, BindingPriority.LocalValue);
			}
		}

		public decimal ColorComponent1Value
		{
			get
			{
				return GetValue(ColorComponent1ValueProperty);
			}
			set
			{
				SetValue(ColorComponent1ValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public decimal ColorComponent2Value
		{
			get
			{
				return GetValue(ColorComponent2ValueProperty);
			}
			set
			{
				SetValue(ColorComponent2ValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public decimal ColorComponent3Value
		{
			get
			{
				return GetValue(ColorComponent3ValueProperty);
			}
			set
			{
				SetValue(ColorComponent3ValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public decimal ColorComponentAlphaValue
		{
			get
			{
				return GetValue(ColorComponentAlphaValueProperty);
			}
			set
			{
				SetValue(ColorComponentAlphaValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public double ColorAlphaValue
		{
			get
			{
				return GetValue(ColorAlphaValueProperty);
			}
			set
			{
				SetValue(ColorAlphaValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public double ColorHueValue
		{
			get
			{
				return GetValue(ColorHueValueProperty);
			}
			set
			{
				SetValue(ColorHueValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public decimal ColorComponent1MaxValue
		{
			get
			{
				return colorComponent1MaxValue;
			}
			protected set
			{
				SetAndRaise(ColorComponent1MaxValueProperty, ref colorComponent1MaxValue, value);
			}
		}

		public decimal ColorComponent2MaxValue
		{
			get
			{
				return colorComponent2MaxValue;
			}
			protected set
			{
				SetAndRaise(ColorComponent2MaxValueProperty, ref colorComponent2MaxValue, value);
			}
		}

		public decimal ColorComponent3MaxValue
		{
			get
			{
				return colorComponent3MaxValue;
			}
			protected set
			{
				SetAndRaise(ColorComponent3MaxValueProperty, ref colorComponent3MaxValue, value);
			}
		}

		public string ColorComponent1Caption
		{
			get
			{
				return colorComponent1Caption;
			}
			protected set
			{
				SetAndRaise(ColorComponent1CaptionProperty, ref colorComponent1Caption, value);
			}
		}

		public string ColorComponent2Caption
		{
			get
			{
				return colorComponent2Caption;
			}
			protected set
			{
				SetAndRaise(ColorComponent2CaptionProperty, ref colorComponent2Caption, value);
			}
		}

		public string ColorComponent3Caption
		{
			get
			{
				return colorComponent3Caption;
			}
			protected set
			{
				SetAndRaise(ColorComponent3CaptionProperty, ref colorComponent3Caption, value);
			}
		}

		public string ColorComponent1Description
		{
			get
			{
				return colorComponent1Description;
			}
			protected set
			{
				SetAndRaise(ColorComponent1DescriptionProperty, ref colorComponent1Description, value);
			}
		}

		public string ColorComponent2Description
		{
			get
			{
				return colorComponent2Description;
			}
			protected set
			{
				SetAndRaise(ColorComponent2DescriptionProperty, ref colorComponent2Description, value);
			}
		}

		public string ColorComponent3Description
		{
			get
			{
				return colorComponent3Description;
			}
			protected set
			{
				SetAndRaise(ColorComponent3DescriptionProperty, ref colorComponent3Description, value);
			}
		}

		public string ColorHexValue
		{
			get
			{
				return GetValue(ColorHexValueProperty);
			}
			set
			{
				SetValue(ColorHexValueProperty, value, BindingPriority.LocalValue);
			}
		}

		public double CanvasOffset
		{
			get
			{
				return GetValue(CanvasOffsetProperty);
			}
			set
			{
				SetValue(CanvasOffsetProperty, value, BindingPriority.LocalValue);
			}
		}

		public Brush SelectorBackground
		{
			get
			{
				return selectorBackground;
			}
			protected set
			{
				SetAndRaise(SelectorBackgroundProperty, ref selectorBackground, value);
			}
		}

		public ValidationInfo HexEditorValidationInfo
		{
			get
			{
				return hexEditorValidationInfo;
			}
			protected set
			{
				SetAndRaise(HexEditorValidationInfoProperty, ref hexEditorValidationInfo, value);
			}
		}

		public bool ShowAlphaChannel
		{
			get
			{
				return GetValue(ShowAlphaChannelProperty);
			}
			set
			{
				SetValue(ShowAlphaChannelProperty, value, BindingPriority.LocalValue);
			}
		}

		/// <summary>
		/// HSV form of the current color. The hue, alpha and pointer handlers take S and V from
		/// here, so every path that changes Color also refreshes it.
		/// </summary>
		internal Avalonia.Media.HsvColor HsbColor
		{
			get;
			set;
		}

		/// <summary>
		/// Hex mode has no numeric components of its own, so it maps to defaultColorMode; HSB and
		/// RGB pass through unchanged.
		/// </summary>
		private ColorPickerColorMode componentColorMode
		{
			get
			{
				if (ColorMode != ColorPickerColorMode.Hex)
				{
					return ColorMode;
				}
				return defaultColorMode;
			}
		}

		/// <summary>
		/// Captions and max values must be set before OnColorChanged fills the editors from the
		/// default Black color; the selector gradient is then built from the resulting hue.
		/// </summary>
		public ColorPickerControl()
		{
			thumbHelper = new ColorPickerThumbHelper();
			UpdateComponentEditors();
			OnColorChanged();
			UpdateSelectorBackground(new Avalonia.Media.HsvColor(1.0, ColorHueValue, 1.0, 1.0).ToRgb());
		}
		/// <summary>
		/// Every registered property defaults to OneWay binding; direct properties have getters
		/// only, so they change just through the protected setters.
		/// </summary>
		static ColorPickerControl()
		{
			ColorProperty = AvaloniaProperty.Register<ColorPickerControl, Avalonia.Media.Color>("Color", Colors.Black, defaultBindingMode: BindingMode.OneWay);
			ColorModeProperty = AvaloniaProperty.Register<ColorPickerControl, ColorPickerColorMode>("ColorMode", defaultColorMode, defaultBindingMode: BindingMode.OneWay);
			ColorComponent1ValueProperty = AvaloniaProperty.Register<ColorPickerControl, decimal>("ColorComponent1Value", 0m, defaultBindingMode: BindingMode.OneWay);
			ColorComponent2ValueProperty = AvaloniaProperty.Register<ColorPickerControl, decimal>("ColorComponent2Value", 0m, defaultBindingMode: BindingMode.OneWay);
			ColorComponent3ValueProperty = AvaloniaProperty.Register<ColorPickerControl, decimal>("ColorComponent3Value", 0m, defaultBindingMode: BindingMode.OneWay);
			ColorComponentAlphaValueProperty = AvaloniaProperty.Register<ColorPickerControl, decimal>("ColorComponentAlphaValue", 0m, defaultBindingMode: BindingMode.OneWay);
			ColorComponent1MaxValueProperty = AvaloniaProperty.RegisterDirect("ColorComponent1MaxValue", (ColorPickerControl o) => o.ColorComponent1MaxValue, null, 0m, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent2MaxValueProperty = AvaloniaProperty.RegisterDirect("ColorComponent2MaxValue", (ColorPickerControl o) => o.ColorComponent2MaxValue, null, 0m, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent3MaxValueProperty = AvaloniaProperty.RegisterDirect("ColorComponent3MaxValue", (ColorPickerControl o) => o.ColorComponent3MaxValue, null, 0m, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent1CaptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent1Caption", (ColorPickerControl o) => o.ColorComponent1Caption, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent2CaptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent2Caption", (ColorPickerControl o) => o.ColorComponent2Caption, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent3CaptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent3Caption", (ColorPickerControl o) => o.ColorComponent3Caption, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent1DescriptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent1Description", (ColorPickerControl o) => o.ColorComponent1Description, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent2DescriptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent2Description", (ColorPickerControl o) => o.ColorComponent2Description, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorComponent3DescriptionProperty = AvaloniaProperty.RegisterDirect("ColorComponent3Description", (ColorPickerControl o) => o.ColorComponent3Description, null, null, BindingMode.OneWay, enableDataValidation: false);
			SelectorBackgroundProperty = AvaloniaProperty.RegisterDirect("SelectorBackground", (ColorPickerControl o) => o.SelectorBackground, null, null, BindingMode.OneWay, enableDataValidation: false);
			ColorHexValueProperty = AvaloniaProperty.Register<ColorPickerControl, string>("ColorHexValue", null, defaultBindingMode: BindingMode.OneWay);
			ColorHueValueProperty = AvaloniaProperty.Register<ColorPickerControl, double>("ColorHueValue", 0.0, defaultBindingMode: BindingMode.OneWay);
			ColorAlphaValueProperty = AvaloniaProperty.Register<ColorPickerControl, double>("ColorAlphaValue", 0.0, defaultBindingMode: BindingMode.OneWay);
			CanvasOffsetProperty = AvaloniaProperty.Register<ColorPickerControl, double>("CanvasOffset", 0.0, defaultBindingMode: BindingMode.OneWay);
			ShowAlphaChannelProperty = ColorEditor.ShowAlphaChannelProperty.AddOwner<ColorPickerControl>();
			HexEditorValidationInfoProperty = AvaloniaProperty.RegisterDirect("HexEditorValidationInfo", (ColorPickerControl o) => o.HexEditorValidationInfo, null, null, BindingMode.OneWay, enableDataValidation: false);
			defaultColorMode = ColorPickerColorMode.RGB;
		}

		/// <summary>
		/// Detaches handlers from the previous template's parts before looking up the new ones, so
		/// an old thumb or canvas stops driving this control.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			if (thumb != null)
			{
				thumb.DragStarted -= OnThumbDragStarted;
				thumb.DragDelta -= OnThumbDragDelta;
				thumb.DragCompleted -= OnThumbDragCompleted;
				thumb.PropertyChanged -= OnThumbCanvasPropertyChanged;
			}
			if (thumbCanvas != null)
			{
				thumbCanvas.PropertyChanged -= OnThumbCanvasPropertyChanged;
			}
			// Clears the helper first so it holds no stale parts if the new template lacks either
			// one.
			thumbHelper.SetControls(null, null);
			thumb = e.NameScope.Find<Thumb>("PART_Thumb");
			thumbCanvas = e.NameScope.Find<Canvas>("PART_ThumbCanvas");
			// Both parts are required; with only one found, nothing is hooked and the helper keeps
			// no controls.
			if (thumb != null && thumbCanvas != null)
			{
				thumb.DragStarted += OnThumbDragStarted;
				thumb.DragDelta += OnThumbDragDelta;
				thumb.DragCompleted += OnThumbDragCompleted;
				thumb.PropertyChanged += OnThumbCanvasPropertyChanged;
				thumbCanvas.PropertyChanged += OnThumbCanvasPropertyChanged;
				thumbHelper.SetControls(thumb, thumbCanvas);
				// Order matters: the helper needs current bounds and offset before
				// UpdateParametersOnBoundsChanged places the thumb from HsbColor.
				thumbHelper.UpdateControlsBounds();
				thumbHelper.SetCanvasOffset(CanvasOffset);
				UpdateParametersOnBoundsChanged();
			}
		}

		/// <summary>
		/// Shared by the thumb and the canvas; only a real size change re-measures and repositions
		/// the thumb.
		/// </summary>
		private void OnThumbCanvasPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.Property == Visual.BoundsProperty && ShouldUpdateBounds(e.OldValue, e.NewValue))
			{
				thumbHelper.UpdateControlsBounds();
				UpdateParametersOnBoundsChanged();
			}
		}

		/// <summary>
		/// Returns true only when both values are present and the size differs, e.g. a canvas moved
		/// by 10 pixels at the same size yields false; a null old or new value also yields false.
		/// </summary>
		private bool ShouldUpdateBounds(object oldValue, object newValue)
		{
			Rect? rect = (Rect?)oldValue;
			Rect? rect2 = (Rect?)newValue;
			if (rect.HasValue && rect2.HasValue)
			{
				return rect.Value.Size != rect2.Value.Size;
			}
			return false;
		}

		private void OnThumbDragStarted(object sender, VectorEventArgs e)
		{
			thumbHelper.OnThumbDragStarted();
		}

		/// <summary>
		/// The helper moves the thumb by the drag vector, then the color is re-read from the
		/// thumb's new S and V.
		/// </summary>
		private void OnThumbDragDelta(object sender, VectorEventArgs e)
		{
			thumbHelper.OnThumbDragProcess(e.Vector);
			UpdateColorOnPointerOperations();
		}

		private void OnThumbDragCompleted(object sender, VectorEventArgs e)
		{
			thumbHelper.OnThumbDragCompleted();
			UpdateColorOnPointerOperations();
		}

		/// <summary>
		/// Reacts only when the canvas itself is the source, so presses on the thumb are left to
		/// the drag events; the click point is taken relative to the canvas.
		/// </summary>
		protected override void OnPointerPressed(PointerPressedEventArgs e)
		{
			base.OnPointerPressed(e);
			if (!(e.Source != thumbCanvas) && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
			{
				thumbHelper.OnPointerClick(e.GetPosition((Visual)e.Source));
				UpdateColorOnPointerOperations();
			}
		}

		/// <summary>
		/// Dispatches each tracked property to its sync handler; the handlers' own property sets
		/// come back through here.
		/// </summary>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == ColorProperty)
			{
				OnColorChanged();
			}
			else if (change.Property == ColorModeProperty)
			{
				// Captions and max values are switched before the values are recomputed for the
				// new mode.
				UpdateComponentEditors();
				OnColorModeChanged();
			}
			else if (change.Property == ColorComponent1ValueProperty || change.Property == ColorComponent2ValueProperty || change.Property == ColorComponent3ValueProperty || change.Property == ColorComponentAlphaValueProperty)
			{
				OnColorComponentChanged();
			}
			else if (change.Property == ColorHueValueProperty)
			{
				OnColorHueValueChanged();
			}
			else if (change.Property == ColorAlphaValueProperty)
			{
				OnColorAlphaValueChanged();
			}
			else if (change.Property == ColorHexValueProperty)
			{
				UpdateColorOnHexValueChanged();
			}
			else if (change.Property == ShowAlphaChannelProperty)
			{
				// Only the hex format changes (adding or dropping the AA pair); Color itself is
				// untouched.
				parameterLocker.DoLockedActionIfNotLocked(delegate
				{
					UpdateColorHexValue();
				});
			}
			else if (change.Property == CanvasOffsetProperty)
			{
				thumbHelper.SetCanvasOffset(CanvasOffset);
				UpdateParametersOnBoundsChanged();
			}
		}

		/// <summary>
		/// Derives every other form from Color: HSV first, because the hue, alpha, component values
		/// and thumb position all read HsbColor.
		/// </summary>
		private void OnColorChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				HsbColor = Color.ToHsv();
				ColorHueValue = HsbColor.H;
				ColorAlphaValue = HsbColor.A;
				UpdateColorComponents();
				thumbHelper.UpdateThumbPosition(HsbColor);
				UpdateColorHexValue();
			});
		}

		/// <summary>
		/// Rebuilds the color from the three editors and alpha; the mode decides whether the values
		/// are read as HSB or RGB.
		/// </summary>
		private void OnColorComponentChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				// With alpha hidden the color is forced opaque, so any alpha typed earlier is
				// discarded.
				if (!ShowAlphaChannel)
				{
					ColorComponentAlphaValue = 100m;
				}
				switch (componentColorMode)
				{
				// HsvColor takes alpha first, e.g. components 200, 50, 80 with alpha 100 give
				// HsvColor(1.0, 200, 0.5, 0.8).
				case ColorPickerColorMode.HSB:
					HsbColor = new Avalonia.Media.HsvColor((double)ColorComponentAlphaValue / 100.0, (double)ColorComponent1Value, (double)ColorComponent2Value / 100.0, (double)ColorComponent3Value / 100.0);
					ColorHueValue = (double)ColorComponent1Value;
					Color = HsbColor.ToRgb();
					break;
				// Alpha percent becomes a byte with rounding, e.g. 50 gives 127.5, rounded to 128;
				// the byte casts of the color values drop any fraction, so 12.7 becomes 12.
				case ColorPickerColorMode.RGB:
					Color = Avalonia.Media.Color.FromArgb((byte)Math.Round(255m * ColorComponentAlphaValue / 100m), (byte)ColorComponent1Value, (byte)ColorComponent2Value, (byte)ColorComponent3Value);
					HsbColor = Color.ToHsv();
					ColorHueValue = HsbColor.H;
					break;
				}
				// Keeps the 0–1 alpha in step with the percentage, e.g. 50 becomes 0.5.
				ColorAlphaValue = (double)ColorComponentAlphaValue / 100.0;
				thumbHelper.UpdateThumbPosition(HsbColor);
				UpdateColorHexValue();
			});
		}

		/// <summary>
		/// Re-expresses the current color in the new mode's components; the color itself does not
		/// change.
		/// </summary>
		private void OnColorModeChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				UpdateColorComponents();
			});
		}

		/// <summary>
		/// Repositions the thumb for the unchanged HsbColor after the canvas size or offset
		/// changes.
		/// </summary>
		private void UpdateParametersOnBoundsChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				thumbHelper.UpdateThumbPosition(HsbColor);
			});
		}

		/// <summary>
		/// Replaces only the hue, keeping S and V from HsbColor, so the thumb stays where it is
		/// while the color shifts.
		/// </summary>
		private void OnColorHueValueChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				HsbColor = new Avalonia.Media.HsvColor(GetActualColorAlphaValue(), ColorHueValue, HsbColor.S, HsbColor.V);
				Color = HsbColor.ToRgb();
				ColorAlphaValue = HsbColor.A;
				UpdateColorComponents();
				UpdateColorHexValue();
			});
			// Runs outside the locker, so the gradient follows hue changes made by any other
			// handler as well as direct ones.
			UpdateSelectorBackground(new Avalonia.Media.HsvColor(1.0, ColorHueValue, 1.0, 1.0).ToRgb());
		}

		/// <summary>
		/// Replaces only the alpha; hue, S and V come from the stored values.
		/// </summary>
		private void OnColorAlphaValueChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				HsbColor = new Avalonia.Media.HsvColor(ColorAlphaValue, ColorHueValue, HsbColor.S, HsbColor.V);
				Color = HsbColor.ToRgb();
				UpdateColorComponents();
				UpdateColorHexValue();
			});
		}

		/// <summary>
		/// Builds the color from the current hue plus the S and V the helper reads from the thumb
		/// position; alpha is 1.0 when the alpha channel is hidden.
		/// </summary>
		private void UpdateColorOnPointerOperations()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				HsbColor = new Avalonia.Media.HsvColor(GetActualColorAlphaValue(), ColorHueValue, thumbHelper.GetColorSValue(), thumbHelper.GetColorBValue());
				Color = HsbColor.ToRgb();
				UpdateColorComponents();
				UpdateColorHexValue();
			});
		}

		/// <summary>
		/// Applies typed hex text only when it has the exact length for the current alpha setting
		/// and parses as a color.
		/// </summary>
		private void UpdateColorOnHexValueChanged()
		{
			parameterLocker.DoLockedActionIfNotLocked(delegate
			{
				// Length 7 fits #RRGGBB and 9 fits #AARRGGBB, so short forms like #FFF are
				// rejected, as is #80FF0000 while alpha is hidden.
				if (ColorHexValue?.Length == ((!ShowAlphaChannel) ? 7 : 9) && Avalonia.Media.Color.TryParse(ColorHexValue, out var color))
				{
					HexEditorValidationInfo = null;
					Color = color;
					HsbColor = Color.ToHsv();
					ColorHueValue = HsbColor.H;
					ColorAlphaValue = HsbColor.A;
					UpdateColorComponents();
					thumbHelper.UpdateThumbPosition(HsbColor);
				}
				else
				{
					// On rejection the color and other forms stay as they were; only the
					// validation message is shown.
					HexEditorValidationInfo = new ValidationInfo(ControlsResources.ValidationError_EditorCommonMessage);
				}
			});
		}

		/// <summary>
		/// Fills the editors from HsbColor or Color according to the mode; callers must update both
		/// of those first.
		/// </summary>
		private void UpdateColorComponents()
		{
			switch (componentColorMode)
			{
			case ColorPickerColorMode.HSB:
				ColorComponent1Value = (decimal)Math.Round(HsbColor.H);
				ColorComponent2Value = (decimal)Math.Round(100.0 * HsbColor.S);
				ColorComponent3Value = (decimal)Math.Round(100.0 * HsbColor.V);
				// Hue, S and V are rounded to whole numbers, but alpha is not, e.g. A = 0.5 gives
				// 50.
				ColorComponentAlphaValue = (decimal)(100.0 * HsbColor.A);
				break;
			case ColorPickerColorMode.RGB:
				ColorComponent1Value = Color.R;
				ColorComponent2Value = Color.G;
				ColorComponent3Value = Color.B;
				// Byte alpha becomes a percentage without rounding, e.g. 128 gives about 50.196.
				ColorComponentAlphaValue = 100m * Color.A / 255m;
				break;
			}
		}

		/// <summary>
		/// Produces uppercase hex, e.g. red at alpha 128 gives #80FF0000 with alpha shown and
		/// #FF0000 without.
		/// </summary>
		private void UpdateColorHexValue()
		{
			ColorHexValue = ("#" + (ShowAlphaChannel ? Color.A.ToString("x2") : string.Empty) + Color.R.ToString("x2") + Color.G.ToString("x2") + Color.B.ToString("x2")).ToUpper();
			// Any text written here is valid, so an earlier hex error is cleared.
			HexEditorValidationInfo = null;
		}

		/// <summary>
		/// Loads captions and descriptions for the effective mode and sets the editor bounds to
		/// match.
		/// </summary>
		private void UpdateComponentEditors()
		{
			ColorComponent1Caption = GetComponentStringInfo("Caption", 1);
			ColorComponent2Caption = GetComponentStringInfo("Caption", 2);
			ColorComponent3Caption = GetComponentStringInfo("Caption", 3);
			ColorComponent1Description = GetComponentStringInfo("Description", 1);
			ColorComponent2Description = GetComponentStringInfo("Description", 2);
			ColorComponent3Description = GetComponentStringInfo("Description", 3);
			switch (componentColorMode)
			{
			case ColorPickerColorMode.HSB:
				ColorComponent1MaxValue = 360m;
				ColorComponent2MaxValue = ColorComponent3MaxValue = 100m;
				break;
			case ColorPickerColorMode.RGB:
				ColorComponent1MaxValue = ColorComponent2MaxValue = ColorComponent3MaxValue = 255m;
				break;
			}
		}

		private string GetComponentStringInfo(string headerType, int componentIndex)
		{
			// Builds a key such as ColorComponent1Caption_RGB from index, kind and effective mode.
			string text = ControlsResources.ResourceManager.GetString($"ColorComponent{componentIndex}{headerType}_{componentColorMode}");
			// An empty resource becomes null; a missing resource is already null and is returned
			// as is.
			if (!(text == string.Empty))
			{
				return text;
			}
			return null;
		}

		/// <summary>
		/// Gradient runs left to right in relative units, from white at 0 to the given color at 1.
		/// </summary>
		private void UpdateSelectorBackground(Avalonia.Media.Color color)
		{
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush
			{
				StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
				EndPoint = new RelativePoint(1.0, 0.0, RelativeUnit.Relative)
			};
			linearGradientBrush.GradientStops = new GradientStops
			{
				new GradientStop(Colors.White, 0.0),
				new GradientStop(Avalonia.Media.Color.FromArgb(byte.MaxValue, color.R, color.G, color.B), 1.0)
			};
			SelectorBackground = linearGradientBrush;
		}

		/// <summary>
		/// The 0–1 alpha to build colors with: 1.0 while the alpha channel is hidden, otherwise
		/// ColorAlphaValue.
		/// </summary>
		private double GetActualColorAlphaValue()
		{
			if (!ShowAlphaChannel)
			{
				return 1.0;
			}
			return ColorAlphaValue;
		}
	}
}
