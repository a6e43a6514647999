/*
 * Connects a templated inner TextBox to the editor's value: typed text flows into the value, and
 * value changes flow back out as text. Editing on the TextBox reaches TryUpdateValueProperty by
 * three routes: Text changes, losing focus and pressing Return. That method hands the text to
 * MasksHelper. Value changes come back through OnEditorValueChanged and UpdateRealEditorValue,
 * which write the TextBox under RealEditorPropertyChangedLocker so the write is not read back as
 * input. An unfocused TextBox shows DisplayText instead. The menuClosing flag links OnClosingMenu
 * to the next GotFocus. In InplaceInactive mode the control draws its own background, border and
 * hover decorator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;


namespace Zenlavo.AvaloniaUI.Controls.Editors {
	public class TextEditor : BaseEditor {
		/// <summary>
		/// Pseudo-class set by UpdatePresenterText whenever DisplayText is null or empty, not when
		/// the TextBox text is empty.
		/// </summary>
		internal const string showWatermark = ":showWatermark";
		/// <summary>
		/// Set when the inner TextBox's own context menu or flyout closes; the next GotFocus reads
		/// it to skip reloading the text, then always clears it.
		/// </summary>
		bool menuClosing;
		internal MasksHelper MasksHelper { get; init; }
		internal readonly Zenlavo.AvaloniaUI.Controls.Utils.Locker ValueChangedLocker;
		/// <summary>
		/// When true, each Text change is pushed toward the value as it is typed; when false, text
		/// is committed only on lost focus, Return, or DoValidate(true) while focused.
		/// </summary>
		public static readonly StyledProperty<bool> ValidateOnInputProperty = AvaloniaProperty.Register<TextEditor, bool>("ValidateOnInput", true);
		public static readonly StyledProperty<string?> WatermarkProperty = AvaloniaProperty.Register<TextEditor, string?>("Watermark", null);
		public static readonly StyledProperty<TextWrapping> TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<bool> AcceptsReturnProperty = TextBox.AcceptsReturnProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<int> SelectionStartProperty = TextBox.SelectionStartProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<int> SelectionEndProperty = TextBox.SelectionEndProperty.AddOwner<TextEditor>();
		public static readonly StyledProperty<string?> MaskProperty = AvaloniaProperty.Register<TextEditor, string?>("Mask", null);
		public static readonly StyledProperty<MaskType> MaskTypeProperty = AvaloniaProperty.Register<TextEditor, MaskType>("MaskType", MaskType.None);
		public static readonly StyledProperty<CultureInfo?> MaskCultureProperty = AvaloniaProperty.Register<TextEditor, CultureInfo?>("MaskCulture", null);
		public static readonly StyledProperty<bool> MaskUseAsDisplayFormatProperty = AvaloniaProperty.Register<TextEditor, bool>("MaskUseAsDisplayFormat", true);
		public static readonly DirectProperty<TextEditor, string?> HighlightedTextProperty = AvaloniaProperty.RegisterDirect<TextEditor, string?>(
			nameof(HighlightedText),
			o => o.HighlightedText
		);
		string? highlightedText;
		static TextEditor() {
			// Background changes repaint the control because Render paints Background itself in
			// InplaceInactive mode.
			TextBox.IsTabStopProperty.OverrideDefaultValue<TextEditor>(false);
			TextBox.BackgroundProperty.Changed.AddClassHandler<TextEditor>((x, e) => {
				x.InvalidateVisual();
			});
		}
		public TextEditor() {
			this.ValueChangedLocker = new Zenlavo.AvaloniaUI.Controls.Utils.Locker();
			// Tunnel routing sees a right press before the TextBox handles it, so an editable
			// TextBox takes focus before its context menu opens.
			this.AddHandler<PointerPressedEventArgs>(TextBox.PointerPressedEvent, OnPointerPressed, Avalonia.Interactivity.RoutingStrategies.Tunnel);
			this.AddHandler<RequestBringIntoViewEventArgs>(TextBox.RequestBringIntoViewEvent, OnRequestBringIntoView, Avalonia.Interactivity.RoutingStrategies.Bubble, false);
			MasksHelper = new MasksHelper(this);
			MasksHelper.UpdateMask();
		}
		public bool ValidateOnInput {
			get => GetValue(ValidateOnInputProperty);
			set => SetValue(ValidateOnInputProperty, value);
		}
		public string? Watermark {
			get => GetValue(WatermarkProperty);
			set => SetValue(WatermarkProperty, value);
		}
		public TextWrapping TextWrapping {
			get => GetValue(TextWrappingProperty);
			set => SetValue(TextWrappingProperty, value);
		}
		public bool AcceptsReturn {
			get => GetValue(AcceptsReturnProperty);
			set => SetValue(AcceptsReturnProperty, value);
		}
		public int SelectionStart {
			get => GetValue(SelectionStartProperty);
			set => SetValue(SelectionStartProperty, value);
		}
		public int SelectionEnd {
			get => GetValue(SelectionEndProperty);
			set => SetValue(SelectionEndProperty, value);
		}
		public string? Mask {
			get => GetValue(MaskProperty);
			set => SetValue(MaskProperty, value);
		}
		public MaskType MaskType {
			get => GetValue(MaskTypeProperty);
			set => SetValue(MaskTypeProperty, value);
		}
		public CultureInfo? MaskCulture {
			get => GetValue(MaskCultureProperty);
			set => SetValue(MaskCultureProperty, value);
		}
		public bool MaskUseAsDisplayFormat {
			get => GetValue(MaskUseAsDisplayFormatProperty);
			set => SetValue(MaskUseAsDisplayFormatProperty, value);
		}
		[Browsable(false)]
		public string? HighlightedText {
			get => highlightedText;
			internal set => SetAndRaise(HighlightedTextProperty, ref highlightedText, value);
		}
		/// <summary>
		/// Display text counts as formatted when a mask exists and is used as display format, or
		/// when the base class says so.
		/// </summary>
		protected internal override bool HasDisplayTextFormatting => MasksHelper.HasMask && MaskUseAsDisplayFormat || base.HasDisplayTextFormatting;
		/// <summary>
		/// Must stay the mirror of SubscribeComponents. Menu handlers attach only if the menu or
		/// flyout existed at subscribe time, and are detached the same way.
		/// </summary>
		protected override void UnsubscribeComponents() {
			base.UnsubscribeComponents();
			if(realEditor is TextBox realTextBox) {
				realTextBox.GotFocus -= OnRealTextEditorGotFocus;
				realTextBox.LostFocus -= OnRealTextEditorLostFocus;
				realEditor.PropertyChanged -= OnRealEditorPropertyChanged;
				if (realTextBox.ContextFlyout != null) realTextBox.ContextFlyout.Closed -= OnClosingMenu;
				if (realTextBox.ContextMenu != null) realTextBox.ContextMenu.Closing -= OnClosingMenu;
				MasksHelper.UnassignFromTextBox();
			}
		}
		protected override void SubscribeComponents() {
			base.SubscribeComponents();
			if(realEditor is TextBox realTextBox) {
				realTextBox.GotFocus += OnRealTextEditorGotFocus;
				realTextBox.LostFocus += OnRealTextEditorLostFocus;
				realEditor.PropertyChanged += OnRealEditorPropertyChanged;
				if (realTextBox.ContextFlyout != null) realTextBox.ContextFlyout.Closed += OnClosingMenu;
				if (realTextBox.ContextMenu != null) realTextBox.ContextMenu.Closing += OnClosingMenu;
				MasksHelper.AssignToTextBox(realTextBox);
			}
			// Runs even when the inner editor is not a TextBox, so the presenter still gets the
			// current highlight.
			UpdateHighlightedText();
		}
		void OnPointerPressed(Object? sender, PointerPressedEventArgs e) {
			if(realEditor is TextBox realTextBox) {
				if(e.Source is Visual sourceVisual) {
					PointerPoint currentPoint = e.GetCurrentPoint(sourceVisual);
					if(!realTextBox.IsReadOnly) {
						if(currentPoint.Properties.IsRightButtonPressed) {
							realTextBox.Focus();
						}
					}
				}
			}
		}
		/// <summary>
		/// While a menu is open, focus has moved to the menu, so callers treat the TextBox as still
		/// being edited.
		/// </summary>
		bool IsMenuActive() => realEditor?.ContextMenu?.IsOpen == true || realEditor?.ContextFlyout?.IsOpen == true;
		void OnClosingMenu(Object? sender, EventArgs e) {
			// Only a menu whose Target or PlacementTarget is this inner editor sets the flag;
			// menus of other controls are ignored.
			Control? menuOwner = (sender as FlyoutBase)?.Target ?? (sender as ContextMenu)?.PlacementTarget;
			if (realEditor != null && menuOwner == realEditor) {
				this.menuClosing = true;
			}
		}
		protected override string GetDisplayTextCore(object? sourceValue) {
			if (MasksHelper.HasMask && MaskUseAsDisplayFormat) {
				return this.MasksHelper.GetMaskDisplayText(sourceValue);
			}
			return base.GetDisplayTextCore(sourceValue);
		}
		protected override bool ConvertSourceToEditorValue(object? sourceValue, out object? result, ref string? invalidMessage) {
			// With a mask, or while the container validates an editor value, the value passes
			// through unchanged and conversion always succeeds.
			if (MasksHelper.HasMask || ValueContainer.IsInEditorValueValidate) {
				result = sourceValue;
				return true;
			}
			return base.ConvertSourceToEditorValue(sourceValue, out result, ref invalidMessage);
		}
		protected virtual void OnRealEditorPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
			// Masked input is handled by MasksHelper. The locker is held while
			// UpdateRealEditorValue writes Text, so programmatic writes are not taken as typing.
			if (!this.MasksHelper.HasMask && this.ValidateOnInput && !RealEditorPropertyChangedLocker.IsLocked && e.Property == TextBox.TextProperty) {
				// The menu check lets a paste or cut from the context menu count as input although
				// focus is on the menu.
				if (RealEditorIsFocused(sender) || IsMenuActive()) {
					if(AllowTextInput) {
						TryUpdateValueProperty(sender, UpdateEditorValueSource.TextInput);
					}
				}
			}
		}
		void OnRealTextEditorGotFocus(object? sender, GotFocusEventArgs e) {
			// Focus normally swaps the shown DisplayText for the raw editable text. This is
			// skipped right after a menu closes, so pending edits are kept, and when the mask
			// formats the display.
			if (!this.menuClosing &&
				(!this.MasksHelper.HasMask || !this.MaskUseAsDisplayFormat)) {
				UpdateRealEditorValue();
			}
			this.menuClosing = false;
		}
		protected virtual void OnRealTextEditorLostFocus(object? sender, RoutedEventArgs e) {
			// Losing focus to an open menu is not treated as leaving the editor.
			if (!AllowTextInput || IsMenuActive())
				return;
			// Text has already been pushed while typing, so only the pending value is flushed;
			// otherwise the text is committed now.
			if (ValidateOnInput) {
				ValueContainer.FlushEditorValueImmediately();
			}
			else {
				TryUpdateValueProperty(sender, UpdateEditorValueSource.TextInput);
			}
			// Runs after the commit so the TextBox shows the new DisplayText.
			this.UpdateUnfocusedRealEditorText();
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			// Return commits the text whatever ValidateOnInput is; base handling runs first.
			if (e.Key == Key.Return && realEditor != null && AllowTextInput) {
				TryUpdateValueProperty(realEditor, UpdateEditorValueSource.TextInput);
			}
		}
		protected virtual void TryUpdateValueProperty(object? sourceControl, UpdateEditorValueSource? updateSource = null) {
			// Text is null when the source is not a TextBox. The lambda reads ValidateOnInput when
			// MasksHelper invokes it, not when this call is made.
			string? inputString = (sourceControl as TextBox)?.Text;
			MasksHelper.ExecuteEditActionOnInput(inputString, updateSource, () => !ValidateOnInput);
		}
		protected override void UpdateRealEditorValue() {
			// The value is read before taking the lock. Inside it, any pending post-update is
			// cancelled and MasksHelper calls back with the TextBox whose Text it should set.
			var sourceValue = ValueContainer.GetEditableEditorValue();
			this.RealEditorPropertyChangedLocker.DoLockedAction(() => {
				ValueContainer.CancelPostUpdateValue();
				MasksHelper.UpdateParametersOnValueChanged(sourceValue, (TextBox realTextEditor) => {
					realTextEditor.Text = this.GetRealEditorEditableText(sourceValue);
				});
			});
		}
		protected virtual string GetRealEditorEditableText(object? sourceValue) {
			// An inactive editor shows the formatted DisplayText. An active one shows
			// Convert.ToString in the current culture: the double 1234.5 gives "1234.5" under
			// en-US and "1234,5" under de-DE.
			if (!RealEditorIsActive()) {
				return this.DisplayText;
			}
			return Convert.ToString(sourceValue, CultureInfo.CurrentCulture);
		}
		public override void SelectAll() {
			if(realEditor is TextBox realTextBox) {
				realTextBox.SelectAll();
				// Selection is reset on the mask too, so its state matches the TextBox.
				this.MasksHelper.CurrentMask?.SelectAll();
			}
		}
		public override void ClearSelection() {
			if(realEditor is TextBox realTextBox) {
				realTextBox.ClearSelection();
			}
		}
		internal void UpdateMask() {
			// Order matters: the saved value is flushed before the mask is rebuilt, then validated
			// against the new mask without updating the value, then redisplayed.
			this.ValueContainer.FlushSavedValue();
			this.MasksHelper.UpdateMask(); 
			this.DoValidate(false); 
			this.UpdateDisplayText();
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if (change.Property == EditorValueProperty) {
				this.OnEditorValueChanged();
			}
			else if (change.Property == ReadOnlyProperty) {
				// The editable text depends on ReadOnly (see GetRealEditorEditableText), so it is
				// reloaded unless the value-change locker is held.
				EditorValueChangedLocker.DoIfNotLocked(() => {
					this.UpdateRealEditorValue();
				});
			}
			else if (change.Property == EditorValueTypeProperty || change.Property == MaskProperty || change.Property == MaskTypeProperty || change.Property == MaskCultureProperty || change.Property == AllowNullInputProperty) {
				this.UpdateMask();
			}
			else if (change.Property == MaskUseAsDisplayFormatProperty) {
				UpdateDisplayText();
			}
			// Checked separately from the chain above, since these properties are independent of
			// it.
			if (change.Property == WatermarkProperty) {
				this.UpdatePresenterText();
			}
			if (change.Property == HighlightedTextProperty) {
				this.UpdateHighlightedText();
			}
		}
		protected override void UpdateDisplayText() {
			base.UpdateDisplayText();
			UpdatePresenterText();
			UpdateUnfocusedRealEditorText();
		}
		void OnEditorValueChanged() {
			// Input validation info is cleared even when the locker is held. Display text is
			// refreshed in both cases; only the TextBox update and revalidation are skipped while
			// locked.
			this.ClearValidationInfoFromInput();
			EditorValueChangedLocker.DoIfNotLocked(() => {
				this.ValueContainer.FlushSavedValue();
				this.UpdateRealEditorValue();
				this.DoValidate(false);
			});
			UpdateDisplayText();
		}
		protected override void DoValidate(bool updateEditorValue) {
			// If an update is requested, text is not pushed while typing, and the TextBox is
			// focused and editable, the typed text is committed as ValueChanging. Otherwise the
			// saved value is revalidated, or also applied when updateEditorValue is true.
			if (updateEditorValue && !ValidateOnInput && RealEditorIsFocused() && AllowTextInput) {
				TryUpdateValueProperty(this.realEditor, UpdateEditorValueSource.ValueChanging);
				return;
			}
			ValueContainer.TryUpdateEditorValueFromSaved(onlyValidate: !updateEditorValue);
		}
		protected void UpdatePresenterText() {
			this.PseudoClasses.Set(showWatermark, string.IsNullOrEmpty(this.DisplayText));
			// If the presenter is not an MxTextBlock, only the pseudo-class changes.
			if (this.realEditorPresenter is MxTextBlock realTextBlock) {
				realTextBlock.Text = this.GetDisplayTextOrWatermark();
			}
		}
		protected virtual string? GetDisplayTextOrWatermark() {
			if (!String.IsNullOrEmpty(this.DisplayText))
				return this.DisplayText;
			return Watermark;
		}
		protected void UpdateHighlightedText() {
			Zenlavo.AvaloniaUI.Controls.Common.TextBlockHelper.SetHighlightedText(realEditorPresenter, this.HighlightedText);
		}
		protected virtual void UpdateUnfocusedRealEditorText() {
			// Text is replaced when the TextBox is unfocused with no menu open, and always when
			// ReadOnly, even while focused.
			if (realEditor is TextBox realTextBox && (!RealEditorIsFocused() && !IsMenuActive() || this.ReadOnly)) {
				realTextBox.Text = this.DisplayText;
			}
		}
		internal virtual bool AllowTextInput => !ReadOnly;
		/// <summary>
		/// Handlers pass their sender; IsKeyboardFocusWithin also counts focus held by parts inside
		/// the TextBox.
		/// </summary>
		protected bool RealEditorIsFocused(object? editor = null) => (editor ?? realEditor) is TextBox realTextBox && (realTextBox.IsFocused || realTextBox.IsKeyboardFocusWithin);
		protected bool RealEditorIsActive() => RealEditorIsFocused() && !ReadOnly;
		protected internal override void SetIsTextEditable(bool value) {
			// Editability is stored only as the inverse of ReadOnly.
			ReadOnly = !value;
		}
		void OnRequestBringIntoView(object? sender, RequestBringIntoViewEventArgs e) {
			// Requests raised by the TextPresenter, such as caret moves, are marked handled so
			// ancestors do not scroll; requests from other sources keep bubbling.
			if (e.Source is Avalonia.Controls.Presenters.TextPresenter) {
				e.Handled = true;
			}
		}
		protected override void OnPointerEntered(PointerEventArgs e) {
			base.OnPointerEntered(e);
			// The hover decorator is drawn only in InplaceInactive mode, so only then does
			// hovering need a repaint.
			if (ShowHoverDecorator && this.EditorMode == Editors.EditorMode.InplaceInactive)
				this.InvalidateVisual();
		}
		protected override void OnPointerExited(PointerEventArgs e) {
			base.OnPointerExited(e);
			if (ShowHoverDecorator && this.EditorMode == Editors.EditorMode.InplaceInactive)
				this.InvalidateVisual();
		}
		protected override Size MeasureOverride(Size availableSize) {
			Size sz = base.MeasureOverride(availableSize);
			// Render draws the border itself in this mode, so the size grows by the border: 100x20
			// with thickness 1 becomes 102x22.
			if (this.EditorMode == Editors.EditorMode.InplaceInactive)
				sz = sz.Inflate(BorderThickness);
			return sz;
		}
		public override void Render(DrawingContext context) {
			base.Render(context);
			if (this.EditorMode != EditorMode.InplaceInactive) return;
			if (Background != null || BorderThickness != default) {
				var shift = 0.5;
				// The pen width is Top thickness on every side. Deflating by half of it keeps the
				// centred stroke inside the bounds; thickness 2 deflates by 1.
				var borderRect = new Rect(new Point(0, 0), Bounds.Size).Deflate(BorderThickness.Top * shift);
				var pen = new Pen(BorderBrush, BorderThickness.Top);
				context.DrawRectangle(Background, pen, new (borderRect, CornerRadius));
			}
			if (ShowHoverDecorator && this.IsPointerOver) {
				var decoratorBackground = TryFindHoverDecoratorBrush();
				// Nothing is drawn unless both the brush and an EditorCornerRadius resource of
				// type CornerRadius are found.
				if (decoratorBackground != null && this.TryFindResource("EditorCornerRadius", out var cornerRadius) && cornerRadius is CornerRadius cornerRadiusValue) {
					context.DrawRectangle(decoratorBackground, null, new (new Rect(Bounds.Size), cornerRadiusValue));
				}
			}
		}
		Avalonia.Media.IBrush? TryFindHoverDecoratorBrush() {
			// The secondary appearance class selects the other key. Lookup uses the actual theme
			// variant, and a resource that is not a brush yields null.
			var resourceKey = Classes.Contains(secondaryAppearanceClass) ? "TextEditorSecondaryInactiveDecoratorBackground" : "TextEditorInactiveDecoratorBackground";
			if (this.TryFindResource(resourceKey, ActualThemeVariant, out var resourceValue)) {
				return resourceValue as Avalonia.Media.IBrush;
			}
			return null;
		}
	}
}
