/*
 * Describes one editor button as a control whose values are mirrored onto two lazily created
 * visuals: a real Button, or its toggle variant when ButtonKind is Toggle, and a plain
 * ContentControl shown as an inactive presenter. Each visual is built inside a locked action that
 * copies the current values, and OnPropertyChanged forwards later changes to whichever visuals
 * exist, ignoring changes while the lock is held. Clicks on the real button are re-raised as the
 * bubbling Click routed event, tooltip changes are pushed to both visuals, and a toggle's checked
 * state flows back into IsChecked. The delete methods unhook subscriptions and clear references so
 * the next GetOrCreate call builds a fresh visual.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Icons;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using Zenlavo.AvaloniaUI.Themes;
using Avalonia.Svg.Skia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	public class ButtonSettings : Control {
		public static readonly StyledProperty<IBrush> BorderBrushProperty =
			Border.BorderBrushProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<Thickness> BorderThicknessProperty =
			Border.BorderThicknessProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<IBrush> BackgroundProperty =
			Border.BackgroundProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<ClickMode> ClickModeProperty =
			Button.ClickModeProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<bool?> IsCheckedProperty =
			ToggleButton.IsCheckedProperty.AddOwner<ButtonSettings>(new StyledPropertyMetadata<bool?>(default(bool?)));
		public static readonly StyledProperty<System.Windows.Input.ICommand> CommandProperty =
			Button.CommandProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<object?> CommandParameterProperty =
			Button.CommandParameterProperty.AddOwner<ButtonSettings>();
		public static readonly DirectProperty<ButtonSettings, IImage?> GlyphProperty =
			AvaloniaProperty.RegisterDirect<ButtonSettings, IImage?>(nameof(Glyph), o => o.Glyph, (o, v) => o.Glyph = v, defaultBindingMode: BindingMode.OneWay);
		public static readonly StyledProperty<object?> ContentProperty =
			ContentControl.ContentProperty.AddOwner<ButtonSettings>();
		public static readonly StyledProperty<IDataTemplate?> ContentTemplateProperty =
			ContentControl.ContentTemplateProperty.AddOwner<ButtonSettings>();
		private IImage? glyph;
		public IBrush? BorderBrush { get => GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
		public Thickness BorderThickness { get => GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
		public IBrush? Background { get => GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
		public ClickMode ClickMode { get => GetValue(ClickModeProperty); set => SetValue(ClickModeProperty, value); }
		public bool? IsChecked { get => GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
		public System.Windows.Input.ICommand? Command { get => GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public IImage? Glyph { get => glyph; set => SetAndRaise(GlyphProperty, ref glyph, value); }
		public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
		public IDataTemplate? ContentTemplate { get => GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
		
		/// <summary>
		/// Plain CLR property read only in CreateButtonImage, so changing it does not resize images
		/// that already exist.
		/// </summary>
		public Size GlyphSize { get; set; } = new Size(16, 16);
		/// <summary>
		/// Together with AppearanceTrackedProperties, these are the properties OnPropertyChanged
		/// copies to the real button unchanged with SetValue.
		/// </summary>
		static IList<AvaloniaProperty> BaseTrackedProperties { get; } = new List<AvaloniaProperty> {
			Visual.IsVisibleProperty,
			CommandProperty,
			CommandParameterProperty,
			ClickModeProperty,
			IsCheckedProperty,
			ContentTemplateProperty,
			InputElement.IsEnabledProperty
		};
		/// <summary>
		/// At creation these are copied only when explicitly assigned and not default (see
		/// SetAppearancePropertyOnStartup), but every later change is forwarded.
		/// </summary>
		static IList<AvaloniaProperty> AppearanceTrackedProperties { get; } = new List<AvaloniaProperty> {
			Layoutable.MarginProperty,
			BorderBrushProperty,
			BorderThicknessProperty,
			BackgroundProperty
		};
		/// <summary>
		/// The presenter receives only this subset; it gets no command, click mode, checked state
		/// or appearance.
		/// </summary>
		static IList<AvaloniaProperty> InactiveButtonTrackedProperties { get; } = new List<AvaloniaProperty> {
			Visual.IsVisibleProperty,
			ContentTemplateProperty,
			InputElement.IsEnabledProperty
		};
		/// <summary>
		/// These cannot be copied as-is: Glyph must be wrapped in an Image, and a null Content
		/// falls back to that image.
		/// </summary>
		static IList<AvaloniaProperty> ComplexTrackedProperties { get; } = new List<AvaloniaProperty> {
			GlyphProperty,
			ContentProperty
		};
		public static readonly RoutedEvent<RoutedEventArgs> ClickEvent =
			RoutedEvent.Register<ButtonSettings, RoutedEventArgs>("Click", RoutingStrategies.Bubble);
		Button? button;
		ContentControl? inactiveButton;
		public ButtonKind ButtonKind { get; set; }
		public bool IsLeft { get; set; }
		public event EventHandler<RoutedEventArgs> Click {
			add => AddHandler(ClickEvent, value);
			remove => RemoveHandler(ClickEvent, value);
		}
		/// <summary>
		/// Held while a visual is being built, so OnPropertyChanged ignores changes raised in that
		/// window; the builder copies the values itself.
		/// </summary>
		protected Locker AssignAllTrackedPropertiesLocker { get; } = new Locker();
		IDisposable? checkedSubscriber;
		IDisposable? toolTipSubscriber;
		IDisposable? toolTipInactiveButtonSubscriber;
		/// <summary>
		/// A single slot shared by both visuals: SubscribeToSvgPalettes disposes the previous
		/// subscription, so only the latest attachment stays live, and deleting either visual
		/// disposes it.
		/// </summary>
		internal IDisposable? buttonPaletteSubscribers;

		internal Button GetOrCreateButton() => button ?? (button = CreateRealButton());
		/// <summary>
		/// Unsubscribes first, then clears command, data context and content so the discarded
		/// button keeps no references to this object's data.
		/// </summary>
		internal void DeleteRealButton() {
			if(button == null)
				return;
			UnsubscribeButtonEvents();
			button.Command = null;
			button.CommandParameter = null;
			button.DataContext = null;
			button.Content = null;
			button.ContentTemplate = null;
			button = null;
		}
		internal ContentControl? InactiveButton => inactiveButton;
		/// <summary>
		/// The inactive presenter (shown while the editor is inactive) is created lazily once and
		/// reused until DeleteInactiveButton clears it.
		/// </summary>
		internal ContentControl GetOrCreateInactiveButton() => inactiveButton ?? (inactiveButton = CreateInactiveButton());
		/// <summary>
		/// The presenter copies only visibility, enabled state, template, content (or the glyph
		/// image) and tooltip; it has no command and no appearance of its own.
		/// </summary>
		ContentControl CreateInactiveButton() {
			AssignAllTrackedPropertiesLocker.DoLockedAction(() => {
				inactiveButton = new ContentControl();
				inactiveButton.IsVisible = IsVisible;
				inactiveButton.IsEnabled = IsEnabled;
				inactiveButton.VerticalContentAlignment = VerticalAlignment.Center;
				inactiveButton.HorizontalContentAlignment = HorizontalAlignment.Center;
				inactiveButton.DataContext = DataContext;
				inactiveButton.ContentTemplate = ContentTemplate;
				inactiveButton.Content = Content;
				// When no Content is set, the glyph becomes the content; if both are null the
				// presenter stays empty.
				if(inactiveButton.Content == null && Glyph != null) {
					inactiveButton.Content = CreateButtonImage(inactiveButton);
				}
				ToolTip.SetTip(inactiveButton, ToolTip.GetTip(this));
				var presenter = inactiveButton;
				// Skip(1) drops the current value the observable emits on subscribing, since the
				// tip was copied just above; the local captures this presenter rather than the
				// field.
				toolTipInactiveButtonSubscriber = this.GetObservable(ToolTip.TipProperty).Skip(1).Subscribe(x => ToolTip.SetTip(presenter, x));
			});
			return inactiveButton;
		}
		internal void DeleteInactiveButton() {
			if(inactiveButton == null)
				return;
			toolTipInactiveButtonSubscriber?.Dispose();
			buttonPaletteSubscribers?.Dispose();
			inactiveButton.DataContext = null;
			inactiveButton.Content = null;
			inactiveButton.ContentTemplate = null;
			inactiveButton = null;
		}
		void SubscribeToSvgPalettes(ContentControl button) {
			buttonPaletteSubscribers?.Dispose();
			buttonPaletteSubscribers =
				new System.Reactive.Disposables.CompositeDisposable {
					SetPaletteMixin.Attach(button, InputElement.IsEffectivelyEnabledProperty)
				};
		}
		static bool IsBaseTrackedProperty(AvaloniaProperty property) {
			return BaseTrackedProperties.Contains(property);
		}
		static bool IsAppearanceTrackedProperty(AvaloniaProperty property) {
			return AppearanceTrackedProperties.Contains(property);
		}
		static bool IsInactiveButtonTrackedProperty(AvaloniaProperty property) {
			return InactiveButtonTrackedProperties.Contains(property);
		}
		static bool IsComplexTrackedProperty(AvaloniaProperty property) {
			return ComplexTrackedProperties.Contains(property);
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			// The presenter is updated before the real-button check below, so it stays in sync
			// even when no real button exists.
			if(inactiveButton != null && AssignAllTrackedPropertiesLocker.IsLocked == false) {
				if(IsInactiveButtonTrackedProperty(change.Property)) {
					inactiveButton.SetValue(change.Property, change.NewValue);
				}
				else if(IsComplexTrackedProperty(change.Property)) {
					UpdateComplexTrackedProperties(change.Property, change.NewValue, inactiveButton);
				}
			}
			// A plain Button is not a ToggleButton, so IsChecked is never copied to it.
			if(button == null || AssignAllTrackedPropertiesLocker.IsLocked || (change.Property == IsCheckedProperty && button is not ToggleButton))
				return;
			if(IsBaseTrackedProperty(change.Property) || IsAppearanceTrackedProperty(change.Property)) {
				button.SetValue(change.Property, change.NewValue);
			}
			else if(IsComplexTrackedProperty(change.Property)) {
				UpdateComplexTrackedProperties(change.Property, change.NewValue, button);
			}
		}
		Button CreateRealButton() {
			AssignAllTrackedPropertiesLocker.DoLockedAction(() => {
				// The kind is read only here; changing ButtonKind later takes effect only after
				// DeleteRealButton and a new GetOrCreateButton.
				button = ButtonKind == ButtonKind.Toggle
					? new EditorIconToggleButton()
					: new EditorIconButton();
				SetAppearancePropertyOnStartup(BorderBrushProperty, () => button.BorderBrush = BorderBrush);
				SetAppearancePropertyOnStartup(BorderThicknessProperty, () => button.BorderThickness = BorderThickness);
				SetAppearancePropertyOnStartup(BackgroundProperty, () => button.Background = Background);
				SetAppearancePropertyOnStartup(MarginProperty, () => button.Margin = Margin);
				button.IsVisible = IsVisible;
				button.Command = Command;
				button.CommandParameter = CommandParameter;
				button.ClickMode = ClickMode;
				button.IsEnabled = IsEnabled;
				button.VerticalContentAlignment = VerticalAlignment.Center;
				button.HorizontalContentAlignment = HorizontalAlignment.Center;
				button.DataContext = DataContext;
				// Only the toggle variant carries a checked state.
				if(button is ToggleButton toggleButton)
					toggleButton.IsChecked = IsChecked;
				button.ContentTemplate = ContentTemplate;
				button.Content = Content;
				if(button.Content == null && Glyph != null) {
					button.Content = CreateButtonImage(button);
				}
				ToolTip.SetTip(button, ToolTip.GetTip(this));
				// Subscriptions are made inside the lock, after all values are copied.
				SubscribeButtonEvents();
			});
			return button;
		}
		/// <summary>
		/// The event is raised from this ButtonSettings, so handlers attached to it or to its
		/// ancestors see it rather than the inner button.
		/// </summary>
		void OnButtonClick(object? sender, RoutedEventArgs e) {
			RaiseEvent(new RoutedEventArgs(ClickEvent));
		}
		internal void UnsubscribeButtonEvents() {
			if(button == null)
				return;
			button.Click -= OnButtonClick;
			toolTipSubscriber?.Dispose();
			buttonPaletteSubscribers?.Dispose();
			// checkedSubscriber is only created for toggle buttons, so it is only disposed for
			// them.
			if(button is ToggleButton) {
				checkedSubscriber?.Dispose();
			}
		}
		internal void SubscribeButtonEvents() {
			if(button == null)
				return;
			button.Click += OnButtonClick;
			// Skip(1) avoids reapplying the tip that CreateRealButton has already copied.
			IObservable<object?> toolTipObservable = this.GetObservable(ToolTip.TipProperty).Skip(1);
			toolTipSubscriber = toolTipObservable.Subscribe(x => ToolTip.SetTip(button, x));
			if(button is ToggleButton btn) {
				IObservable<bool?> ix = btn.GetObservable(ToggleButton.IsCheckedProperty).Skip(1);
				// Writes the toggle's new state back; OnPropertyChanged then forwards IsChecked to
				// the button, which already holds that value.
				checkedSubscriber = ix.Subscribe(x => {
					IsChecked = x;
				});
			}
		}
		/// <summary>
		/// For Content, a null value falls back to the glyph image. For Glyph, content is replaced
		/// only if it is empty or already an Image, so a glyph change never overwrites custom
		/// content such as a TextBlock.
		/// </summary>
		void UpdateComplexTrackedProperties(AvaloniaProperty property, object? newValue, ContentControl? button) {
			if(button == null)
				return;
			if(property == ContentProperty) {
				button.Content = newValue ?? CreateButtonImage(button);
				return;
			}
			if(property == GlyphProperty) {
				if(button.Content == null || button.Content is Image) {
					button.Content = CreateButtonImage(button);
					return;
				}
			}
		}
		Image? CreateButtonImage(ContentControl button) {
			if(Glyph == null)
				return null;
			// SVG glyphs get a palette attachment tied to the button's IsEffectivelyEnabled state;
			// other image types get none.
			if(Glyph is SvgImage || Glyph is CachedSvgImage) {
				SubscribeToSvgPalettes(button);
			}
			Image btnImage = new Image() {
				Source = Glyph,
				Height = GlyphSize.Height,
				Width = GlyphSize.Width,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(0)
			};
			return btnImage;
		}
		void SetAppearancePropertyOnStartup<T>(StyledProperty<T> property, Action action) {
			// Both checks must pass: for example, a property explicitly set to its default value
			// is not copied, so the button keeps its own style value.
			if(!BaseEditorProperties.IsDefaultValue(this, property) && BaseEditorProperties.IsPropertyAssigned(this, property)) {
				action();
			}
		}
	}
}
