/*
 * Wraps a TextBox from the template as an editor that turns typed text into an editor value
 * through a MasksHelper, and shows formatted display text while the box is not being edited.
 * Subscribe and Unsubscribe attach focus, text-change and menu-close handlers to the inner box and
 * hand it to the mask helper. Typing, focus loss and Enter send the box text through
 * TryUpdateValueProperty. Editor value changes come back through OnEditorValueChanged and
 * UpdateRealEditorValue, whose text writes run under RealEditorPropertyChangedLocker so they do
 * not re-enter as input. In InplaceInactive mode the control draws its own background, border and
 * hover decorator.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
	public class TextEditor : BaseEditor {
		/// <summary>
		/// Pseudo-class set by UpdatePresenterText when DisplayText is null or empty, so styles can
		/// show the watermark.
		/// </summary>
		internal const string showWatermark = ":showWatermark";

		public static readonly StyledProperty<bool> ValidateOnInputProperty =
			AvaloniaProperty.Register<TextEditor, bool>(nameof(ValidateOnInput), true);
		public static readonly StyledProperty<string> WatermarkProperty = 
			AvaloniaProperty.Register<TextEditor, string>(nameof(Watermark), null);
		public static readonly StyledProperty<TextWrapping> TextWrappingProperty = 
			TextBlock.TextWrappingProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<bool> AcceptsReturnProperty = 
			TextBox.AcceptsReturnProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<int> SelectionStartProperty = 
			TextBox.SelectionStartProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<int> SelectionEndProperty = 
			TextBox.SelectionEndProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<string> MaskProperty = 
			AvaloniaProperty.Register<TextEditor, string>(nameof(Mask), null);
		public static readonly StyledProperty<MaskType> MaskTypeProperty = 
			AvaloniaProperty.Register<TextEditor, MaskType>(nameof(MaskType), MaskType.None);
		public static readonly StyledProperty<CultureInfo> MaskCultureProperty = 
			AvaloniaProperty.Register<TextEditor, CultureInfo>(nameof(MaskCulture), null);
		public static readonly StyledProperty<bool> MaskUseAsDisplayFormatProperty = 
			AvaloniaProperty.Register<TextEditor, bool>(nameof(MaskUseAsDisplayFormat), true);
		public static readonly DirectProperty<TextEditor, string> HighlightedTextProperty = 
			AvaloniaProperty.RegisterDirect<TextEditor, string>(
				nameof(HighlightedText),
				o => o.HighlightedText);
		private string? highlightedText;

		internal readonly Zenlavo.AvaloniaUI.Controls.Utils.Locker ValueChangedLocker = new Locker();
		internal MasksHelper MasksHelper { get; init; }

		/// <summary>
		/// Resolved by reflection on first use and cached. If the non-public method is not found it
		/// stays null and ClearUndoStack does nothing.
		/// </summary>
		private static MethodInfo? clearUndoRedoMethodInfo;
		private static MethodInfo? ClearUndoRedoMethodInfo =>
			clearUndoRedoMethodInfo ??= typeof(TextBox).GetMethod("OnUndoLimitChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

		/// <summary>
		/// The tunnel handler sees a pointer press before the inner TextBox does. The mask is built
		/// here so HasMask is valid before any template is applied.
		/// </summary>
		public TextEditor() {
			this.AddHandler<PointerPressedEventArgs>(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel, false);
			this.AddHandler<RequestBringIntoViewEventArgs>(Avalonia.Controls.Control.RequestBringIntoViewEvent, OnRequestBringIntoView, RoutingStrategies.Bubble, false);
			this.MasksHelper = new MasksHelper(this);
			this.MasksHelper.UpdateMask();
		}

		/// <summary>
		/// Set when a context menu or flyout of the inner box closes, and cleared by the next
		/// GotFocus so focus returning from the menu does not reload the box text.
		/// </summary>
		bool menuClosing;

		/// <summary>
		/// Handlers are removed from whichever menu and flyout are attached now. Ones swapped in
		/// after SubscribeComponents keep their handler.
		/// </summary>
		protected override void UnsubscribeComponents() {
			base.UnsubscribeComponents();
			if(realEditor is TextBox textBox) {
				textBox.GotFocus -= OnRealTextEditorGotFocus;
				textBox.LostFocus -= OnRealTextEditorLostFocus;
				realEditor.PropertyChanged -= OnRealEditorPropertyChanged;
				if(textBox.ContextFlyout != null) {
					textBox.ContextFlyout.Closed -= OnClosingMenu;
				}
				if(textBox.ContextMenu != null) {
					textBox.ContextMenu.Closing -= OnClosingMenu;
				}
				this.MasksHelper.UnassignFromTextBox();
			}
		}
		/// <summary>
		/// Menus are hooked only if they exist at this moment. UpdateHighlightedText runs even when
		/// the inner editor is not a TextBox.
		/// </summary>
		protected override void SubscribeComponents() {
			base.SubscribeComponents();
			if(realEditor is TextBox textBox) {
				textBox.GotFocus += OnRealTextEditorGotFocus;
				textBox.LostFocus += OnRealTextEditorLostFocus;
				realEditor.PropertyChanged += OnRealEditorPropertyChanged;
				if(textBox.ContextFlyout != null)
				{
					textBox.ContextFlyout.Closed += OnClosingMenu;
				}
				if(textBox.ContextMenu != null) {
					textBox.ContextMenu.Closing += OnClosingMenu;
				}
				this.MasksHelper.AssignToTextBox(textBox);
			}
			UpdateHighlightedText();
		}

		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			// A non-TextBox editor passes null here, which ClearUndoStack ignores.
			ClearUndoStack(realEditor as TextBox);
		}

		/// <summary>
		/// A right click on an editable box focuses it first. The context menu then opens over a
		/// focused editor, so the focus and menu checks keep the user's text.
		/// </summary>
		void OnPointerPressed(object sender, PointerPressedEventArgs e) {
			if(realEditor is TextBox textBox) {
				if(e.Source is Avalonia.Visual visual) {
					var point = e.GetCurrentPoint(visual);
					if(!textBox.IsReadOnly) {
						if(point.Properties.IsRightButtonPressed) {
							textBox.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null menu or flyout counts as closed.
		/// </summary>
		bool IsMenuActive()
		{
			return(realEditor?.ContextMenu?.IsOpen == true) || (realEditor?.ContextFlyout?.IsOpen == true);
		}

		void OnClosingMenu(object? sender, EventArgs e)
		{
			// Flyouts report their owner through Target and context menus through PlacementTarget.
			// Only menus of the inner editor set the flag.
			var source = (sender as FlyoutBase)?.Target ?? (sender as ContextMenu)?.PlacementTarget;
			if (realEditor != null && source == realEditor)
				menuClosing = true;
		}

		protected override string GetDisplayTextCore(object? sourceValue) {
			// Mask formatting applies only when a mask exists and MaskUseAsDisplayFormat is on.
			// Otherwise the base formatting is used.
			if(!this.MasksHelper.HasMask || !MaskUseAsDisplayFormat)
				return base.GetDisplayTextCore(sourceValue);
			return this.MasksHelper.GetMaskDisplayText(sourceValue);
		}

		protected override bool ConvertSourceToEditorValue(object? sourceValue, out object result, ref string invalidMessage) {
			// With a mask, or while the value container is validating, the value passes through
			// unchanged and invalidMessage is left as it is.
			if(this.MasksHelper.HasMask || ValueContainer.IsInEditorValueValidate) {
				result = sourceValue;
				return true;
			}
			return base.ConvertSourceToEditorValue(sourceValue, out result, ref invalidMessage);
		}
		protected virtual void OnRealEditorPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
			// Only user text changes of an unmasked editor that validates on input are pushed at
			// once. Programmatic writes under the locker are skipped, and so are changes made
			// while the box is neither focused nor showing a menu.
			if(!this.MasksHelper.HasMask && this.ValidateOnInput && !RealEditorPropertyChangedLocker.IsLocked && e.Property == TextBox.TextProperty) {
				if(RealEditorIsFocused(sender) || IsMenuActive()) {
					if(AllowTextInput)
						TryUpdateValueProperty(sender, UpdateEditorValueSource.TextInput);
				}
			}
		}
		/// <summary>
		/// On ordinary focus the display text is replaced by editable text, unless a mask doubles
		/// as the display format. The flag is reset in every case.
		/// </summary>
		private void OnRealTextEditorGotFocus(object? sender, GotFocusEventArgs e) {
			if (!this.menuClosing)
			{
				if (!this.MasksHelper.HasMask || !this.MaskUseAsDisplayFormat)
					UpdateRealEditorValue();
			}
			menuClosing = false;
		}
		protected virtual void OnRealTextEditorLostFocus(object? sender, RoutedEventArgs e) {
			// Focus moving into the box's own menu does not commit. With ValidateOnInput the value
			// was already sent while typing, so only the pending update is flushed; otherwise the
			// text is committed now.
			if(!AllowTextInput || IsMenuActive())
				return;
			if(ValidateOnInput)
				ValueContainer.FlushEditorValueImmediately();
			else TryUpdateValueProperty(sender, UpdateEditorValueSource.TextInput);
			UpdateUnfocusedRealEditorText();
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			// Enter commits the current text whether or not ValidateOnInput is set.
			if(e.Key == Key.Enter && realEditor != null && AllowTextInput)
				TryUpdateValueProperty(realEditor, UpdateEditorValueSource.TextInput);
		}
		protected virtual void TryUpdateValueProperty(object? sourceControl, UpdateEditorValueSource? updateSource = null) {
			// Text is null when the source is not a TextBox. The lambda reports whether
			// ValidateOnInput is off at the time the helper calls it.
			var text = (sourceControl as TextBox)?.Text;
			this.MasksHelper.ExecuteEditActionOnInput(text, updateSource, () => !this.ValidateOnInput);
		}
		protected override void UpdateRealEditorValue() {
			var sourceValue = ValueContainer.GetEditableEditorValue();
			// Writing under the locker keeps the Text change from coming back through
			// OnRealEditorPropertyChanged. A pending post-update is cancelled first.
			RealEditorPropertyChangedLocker.DoLockedAction(() => {
				ValueContainer.CancelPostUpdateValue();
				this.MasksHelper.UpdateParametersOnValueChanged(sourceValue, (realTextEditor) => realTextEditor.Text = GetRealEditorEditableText(sourceValue));
			});
		}
		
		protected virtual string? GetRealEditorEditableText(object? sourceValue) {
			// Unfocused or read-only boxes get DisplayText. An active box gets the raw value in
			// the current culture, so 3.5 becomes "3,5" under a comma-decimal culture, and null
			// becomes an empty string.
			if(!RealEditorIsActive())
				return DisplayText;
			return Convert.ToString(sourceValue, CultureInfo.CurrentCulture) ;
		}
		public override void SelectAll() {
			if(realEditor is TextBox textEditor) {
				textEditor.SelectAll();
				// The mask is also told to select all, alongside the box.
				this.MasksHelper.CurrentMask?.SelectAll();
			}
		}
		public override void ClearSelection() {
			if(realEditor is TextBox textEditor) {
				textEditor.ClearSelection();
			}
		}
		/// <summary>
		/// Order matters: drop the saved value, rebuild the mask, revalidate without writing the
		/// editor value, then refresh the text that is shown.
		/// </summary>
		internal void UpdateMask() {
			ValueContainer.FlushSavedValue();
			this.MasksHelper.UpdateMask();
			DoValidate(false);
			UpdateDisplayText();
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(change.Property == EditorValueProperty) {
				OnEditorValueChanged();
			} else if(change.Property == ReadOnlyProperty) {
				// A ReadOnly change switches the box between editable and display text, except
				// while an editor value change holds the locker.
				EditorValueChangedLocker.DoIfNotLocked(() => {
					UpdateRealEditorValue();
				});
			} else if(change.Property == EditorValueTypeProperty || change.Property == MaskProperty || change.Property == MaskTypeProperty || change.Property == MaskCultureProperty || change.Property == AllowNullInputProperty) {
				UpdateMask();
			} else if(change.Property == MaskUseAsDisplayFormatProperty) {
				UpdateDisplayText();
			}
			if(change.Property == WatermarkProperty)
				UpdatePresenterText();
			if(change.Property == HighlightedTextProperty)
				UpdateHighlightedText();
		}
		protected override void UpdateDisplayText() {
			base.UpdateDisplayText();
			UpdatePresenterText();
			UpdateUnfocusedRealEditorText();
		}

		/// <summary>
		/// Validation from input is always cleared and the display text always refreshed. The inner
		/// box is rewritten only when the change did not come from inside the locked section.
		/// </summary>
		private void OnEditorValueChanged() {
			ClearValidationInfoFromInput();
			EditorValueChangedLocker.DoIfNotLocked(() => {
				ValueContainer.FlushSavedValue();
				UpdateRealEditorValue();
				DoValidate(false);
			});
			UpdateDisplayText();
		}
		protected override void DoValidate(bool updateEditorValue) {
			// When input is not validated as typed, a focused editor asked to update its value
			// reads the box text rather than the saved value.
			if(!this.ValidateOnInput && RealEditorIsFocused() && updateEditorValue && AllowTextInput) {
				TryUpdateValueProperty(realEditor, UpdateEditorValueSource.ValueChanging);
				return;
			}
			ValueContainer.TryUpdateEditorValueFromSaved(!updateEditorValue);
		}
		protected void UpdatePresenterText() {
			// The watermark state follows DisplayText, not the inner box's current text.
			PseudoClasses.Set(showWatermark, string.IsNullOrEmpty(DisplayText));
			if(realEditorPresenter is MxTextBlock textBlock) 
				textBlock.Text = GetDisplayTextOrWatermark();
		}
		protected virtual string? GetDisplayTextOrWatermark() {
			if(!string.IsNullOrEmpty(DisplayText))
				return DisplayText;
			return Watermark;
		}
		protected void UpdateHighlightedText() {
			TextBlockHelper.SetHighlightedText(realEditorPresenter, HighlightedText);
		}
		protected virtual void UpdateUnfocusedRealEditorText() {
			if(realEditor is TextBox textBox) {
				// Read-only boxes always show DisplayText. A focused box, or one with an open
				// menu, keeps the user's text.
				if((!RealEditorIsFocused() && !IsMenuActive()) ||  ReadOnly) {
					textBox.Text = DisplayText;
				}
			}
		}
		/// <summary>
		/// Subclasses may narrow this; the base only blocks input when ReadOnly is set.
		/// </summary>
		internal virtual bool AllowTextInput {
			get {
				return !ReadOnly;
			}
		}
		protected bool RealEditorIsFocused(object? editor = null) {
			// Focus anywhere inside the box counts, so a focused inner part still counts as
			// focused.
			return (editor ?? realEditor) is TextBox textBox && (textBox.IsFocused || textBox.IsKeyboardFocusWithin);
		}
		protected bool RealEditorIsActive() {
			return RealEditorIsFocused() && !ReadOnly;
		}
		protected void ClearUndoStack(TextBox? textBox) {
			if(textBox != null)
				ClearUndoRedoMethodInfo?.Invoke(textBox, new object? [] { textBox.UndoLimit });
		}
		protected internal override void SetIsTextEditable(bool value) {
			// SetIsTextEditable(false) sets ReadOnly to true, and true clears it.
			ReadOnly = value == false;
		}

		void OnRequestBringIntoView(object? sender, Avalonia.Controls.RequestBringIntoViewEventArgs e) {
			// Requests raised by the inner TextPresenter are marked handled so they do not bubble
			// further.
			if(e.Source is Avalonia.Controls.Presenters.TextPresenter) {
				e.Handled = true;
			}
		}
		public bool ValidateOnInput {
			get { return GetValue(ValidateOnInputProperty); }
			set { SetValue(ValidateOnInputProperty, value); }
		}
		public string Watermark {
			get { return GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}
		public TextWrapping TextWrapping {
			get { return GetValue(TextWrappingProperty); }
			set { SetValue(TextWrappingProperty, value); }
		}
		public bool AcceptsReturn {
			get { return GetValue(AcceptsReturnProperty); }
			set { SetValue(AcceptsReturnProperty, value); }
		}
		public int SelectionStart {
			get { return GetValue(SelectionStartProperty); }
			set { SetValue(SelectionStartProperty, value); }
		}
		public int SelectionEnd {
			get { return GetValue(SelectionEndProperty); }
			set { SetValue(SelectionEndProperty, value); }
		}
		public string Mask {
			get { return GetValue(MaskProperty); }
			set { SetValue(MaskProperty, value); }
		}
		public MaskType MaskType {
			get { return GetValue(MaskTypeProperty); }
			set { SetValue(MaskTypeProperty, value); }
		}
		public CultureInfo MaskCulture {
			get { return GetValue(MaskCultureProperty); }
			set { SetValue(MaskCultureProperty, value); }
		}
		public bool MaskUseAsDisplayFormat {
			get { return GetValue(MaskUseAsDisplayFormatProperty); }
			set { SetValue(MaskUseAsDisplayFormatProperty, value); }
		}
		[Browsable(false)]
		public string? HighlightedText {
			get { return highlightedText; }
			internal set { SetAndRaise(HighlightedTextProperty, ref highlightedText, value); }
		}

		internal protected override bool HasDisplayTextFormatting {
			get {
				// True when the mask formats display text or the base reports its own formatting.
				return (this.MasksHelper.HasMask && MaskUseAsDisplayFormat) || base.HasDisplayTextFormatting;
			}
		}

		static TextEditor() {
			// The outer control is not a tab stop by default. Background changes redraw because
			// Render paints the background itself in inactive mode.
			TextBox.IsTabStopProperty.OverrideDefaultValue<TextEditor>(false);
			TemplatedControl.BackgroundProperty.Changed.AddClassHandler<TextEditor>((x, e) => x.InvalidateVisual());
		}
		protected override void OnPointerEntered(PointerEventArgs e) {
			base.OnPointerEntered(e);
			// The hover decorator is drawn only in InplaceInactive mode, so only then does
			// hovering need a redraw.
			if(ShowHoverDecorator && this.EditorMode == EditorMode.InplaceInactive)
				InvalidateVisual();
		}
		protected override void OnPointerExited(PointerEventArgs e) {
			base.OnPointerExited(e);
			if(ShowHoverDecorator && this.EditorMode == EditorMode.InplaceInactive)
				InvalidateVisual();
		}
		protected override Size MeasureOverride(Size availableSize) {
			Size size = base.MeasureOverride(availableSize);
			// Render draws the border in this mode, so room is added for it; 100x20 with thickness
			// 1 measures 102x22.
			if(this.EditorMode == EditorMode.InplaceInactive)
				size = size.Inflate(this.BorderThickness);
			return size;
		}
		public override void Render(DrawingContext context) {
			base.Render(context);
			if(this.EditorMode != EditorMode.InplaceInactive)
				return;
			if(this.Background != null || this.BorderThickness != default(Thickness)) {
				// Only the Top thickness is used for every side. Deflating by half of it keeps the
				// centred stroke inside the bounds; Top 2 gives a 1-unit inset and a 2-unit pen.
				var borderRect = new Rect(new Point(0, 0), this.Bounds.Size).Deflate(this.BorderThickness.Top * 0.5);
				var borderPen = new Pen(this.BorderBrush, this.BorderThickness.Top);
				context.DrawRectangle(Background, borderPen, new RoundedRect(borderRect, this.CornerRadius));
			}
			if(ShowHoverDecorator && this.IsPointerOver) {
				var hoverDecoratorBrush = TryFindHoverDecoratorBrush();
				this.TryFindResource("EditorCornerRadius", out var cornerRadiusObject);
				// The decorator is drawn only when both the brush and the EditorCornerRadius
				// resource resolve.
				if(hoverDecoratorBrush != null && cornerRadiusObject is CornerRadius cornerRadius) {
					context.DrawRectangle(hoverDecoratorBrush, null, new RoundedRect(new Rect(this.Bounds.Size), cornerRadius));
				}
			}
		}
		IBrush? TryFindHoverDecoratorBrush() {
			// The secondary-appearance class selects a different resource. Lookup uses the current
			// theme variant, and a result that is not a brush gives null.
			var resourceName = Classes.Contains(secondaryAppearanceClass) ? "TextEditorSecondaryInactiveDecoratorBackground" : "TextEditorInactiveDecoratorBackground";
			this.TryFindResource(resourceName, this.ActualThemeVariant, out var result);
			return result as IBrush;
		}
	}
}
