/*
 * Routes a TextEditor's input through an ITextEditMask, so that the mask, not the TextBox, decides
 * what text is shown. AssignToTextBox hooks tunneling text and key handlers, bubbling pointer
 * handlers, clipboard events and property changes. Most edits go through ExecuteInputAction: it
 * applies a mask operation, rewrites the TextBox text and caret from the mask, and then pushes the
 * mask's edit value to the editor. Every write to the TextBox runs under the shared Locker through
 * DoLockedAction. Selection changes raised by those writes reach OnPropertyChanged, which goes
 * back through the same Locker. CreateMask builds a numeric or date-time mask from the editor's
 * MaskType and returns null for any other type.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Input.Platform;
using Zenlavo.AvaloniaUI.Controls.Editors.Masks;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	internal class MasksHelper {
		TextEditor Editor { get; set; }
		public ITextEditMask CurrentMask { get; set; }
		TextBox TextBox { get; set; }
		public bool HasMask { get { return CurrentMask != null; } }
		/// <summary>
		/// Wheel spinning and arrow-key field navigation apply only to DateTime masks; with a
		/// numeric mask, those keys and the wheel are left to the TextBox.
		/// </summary>
		bool AllowMaskSpinAndNavigation { get { return HasMask && (Editor?.MaskType == MaskType.DateTime); } }
		/// <summary>
		/// Shared by every path that writes the mask state into the TextBox, and by the path that
		/// copies the TextBox selection back into the mask.
		/// </summary>
		Locker Locker = new Locker();

		public MasksHelper(TextEditor editor) {
			this.Editor = editor;
		}
		/// <summary>
		/// Rebuilds the mask from the editor's current settings and loads the editor value into it;
		/// the TextBox text is not refreshed here.
		/// </summary>
		public void UpdateMask() {
			CurrentMask = CreateMask(Editor);
			UpdateMaskEditValue();
		}
		public void UpdateMaskEditValue() {
			CurrentMask?.SetEditValue(Editor.EditorValue, false, false);
		}
		public void UpdateMaskEditValue(object value) {
			CurrentMask?.SetEditValue(value, false, false);
		}
		public string GetMaskDisplayText(object sourceValue) {
			// DBNull is passed to the formatter as null; the result is null when there is no mask.
			return CurrentMask?.GetGetDisplayTextFunc()(sourceValue != DBNull.Value ? sourceValue : null);
		}
		public object GetMaskEditorValue() {
			return CurrentMask?.GetEditValue();
		}
		public void AssignToTextBox(TextBox textBox) {
			if(textBox == null)
				return;
			TextBox = textBox;
			// Tunneling lets these handlers run before the TextBox's own processing, so setting
			// Handled keeps the raw input out of the box.
			TextBox.AddHandler<TextInputEventArgs>(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
			TextBox.AddHandler<KeyEventArgs>(InputElement.KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel);
			// Pointer handlers bubble, so they see the caret and selection after the TextBox has
			// placed them.
			TextBox.AddHandler<PointerPressedEventArgs>(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Bubble);
			TextBox.AddHandler<PointerReleasedEventArgs>(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Bubble);
			TextBox.AddHandler<PointerWheelEventArgs>(InputElement.PointerWheelChangedEvent, OnPointerWheelChanged, RoutingStrategies.Bubble);
			TextBox.PastingFromClipboard += OnPastingFromClipboard;
			TextBox.CuttingToClipboard += OnCuttingToClipboard;
			TextBox.PropertyChanged += OnPropertyChanged;
			// Shows the mask's display text and caret in the newly assigned box at once.
			UpdateTextBoxOnAssign();
		}
		public void UnassignFromTextBox() {
			if(TextBox == null)
				return;
			TextBox.RemoveHandler<TextInputEventArgs>(InputElement.TextInputEvent, OnTextInput);
			TextBox.RemoveHandler<KeyEventArgs>(InputElement.KeyDownEvent, OnKeyDown);
			TextBox.RemoveHandler<PointerPressedEventArgs>(InputElement.PointerPressedEvent, OnPointerPressed);
			TextBox.RemoveHandler<PointerReleasedEventArgs>(InputElement.PointerReleasedEvent, OnPointerReleased);
			TextBox.RemoveHandler<PointerWheelEventArgs>(InputElement.PointerWheelChangedEvent, OnPointerWheelChanged);
			TextBox.PastingFromClipboard -= OnPastingFromClipboard;
			TextBox.CuttingToClipboard -= OnCuttingToClipboard;
			TextBox.PropertyChanged -= OnPropertyChanged;
			// With no box, DoLockedAction does nothing, and the key and pointer-release handlers
			// return early.
			TextBox = null;
		}
		public void UpdateParametersOnValueChanged(object parameter, Action<TextBox> noneMaskAction = null) {
			// Without a mask, the caller's action handles the box. With a mask, DBNull becomes
			// null and the value goes into the mask; the box is refreshed only if one is assigned.
			if(CurrentMask == null && TextBox != null) {
				if(noneMaskAction != null)
					noneMaskAction(TextBox);
				return;
			}
			if(CurrentMask != null) {
				if(parameter == DBNull.Value)
					parameter = null;
				if(TextBox != null)
					ExecuteEditAction(mask => mask.SetEditValue(parameter, false, false));
				else
					CurrentMask.SetEditValue(parameter, false, false);
			}
		}
		public void FlushPendingAndUpdate(UpdateEditorValueSource updateValueSource = UpdateEditorValueSource.TextInput, bool updateTextBox = false) {
			// When flushing changes nothing, or input is not allowed, the mask selection can be
			// resynced from the TextBox instead.
			if(!ExecuteInputAction(mask => mask.FlushPendingChanges(), updateValueSource) && updateTextBox)
				UpdateMaskCaretAndSelection();
		}
		static ITextEditMask CreateMask(TextEditor editor) {
			if(editor?.MaskType == MaskType.Numeric)
				return MaskFactory.CreateNumericMask(new NumericMaskCreationArgs(editor.Mask, editor.MaskCulture, editor.AllowNullInput) {
					ValueType = editor.EditorValueType,
					AutoHideDecimalSeparator = NumericMaskOptions.GetAutoHideDecimalSeparator(editor),
					HideInsignificantZeros = NumericMaskOptions.GetHideInsignificantZeros(editor)
				});
			if(editor?.MaskType == MaskType.DateTime)
				return MaskFactory.CreateDateTimeMask(new DateTimeMaskCreationArgs(editor.Mask, editor.MaskCulture, editor.AllowNullInput));
			return null;
		}
		public void ClearValueFromInput() {
			// forceExecute makes clearing work even when AllowTextInput is false; returning false
			// for an already-null value skips a redundant editor update.
			ExecuteInputAction(mask => {
				if(mask.GetEditValue() == null)
					return false;
				mask.SetEditValue(null, true, false);
				return true;
			}, UpdateEditorValueSource.TextInput, true);
		}
		void OnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
			if(e.Property == TextBox.SelectionStartProperty || e.Property == TextBox.SelectionEndProperty) {
				// Only selection changes made while the box has focus are copied into the mask.
				if(TextBoxIsFocused())
					UpdateMaskCaretAndSelection();
			}
		}
		void OnTextInput(object sender, TextInputEventArgs e) {
			if(CurrentMask == null || string.IsNullOrEmpty(e.Text))
				return;
			ExecuteInputAction(mask => mask.Insert(e.Text));
			// Handled is set even when the mask rejects the text, so the TextBox never inserts
			// characters itself.
			e.Handled = true;
		}
		void OnPointerPressed(object sender, PointerPressedEventArgs e) {
			var textBox = sender as TextBox;
			if(textBox != null) {
				// A left press commits pending mask changes before the click moves the caret.
				if(e.GetCurrentPoint(textBox).Properties.IsLeftButtonPressed)
					FlushPendingAndUpdate();
			}
		}
		void OnPointerReleased(object sender, PointerReleasedEventArgs e) {
			if(CurrentMask == null || TextBox == null)
				return;
			// After a plain left click with no selection, the mask takes the clicked caret; the
			// box is then rewritten from the mask, which lets the mask move the caret to a
			// position it allows.
			if(e.InitialPressMouseButton == MouseButton.Left && TextBox.SelectionStart == TextBox.SelectionEnd) {
				UpdateMaskCaretAndSelection();
				ExecuteEditAction();
			}
		}
		void OnPointerWheelChanged(object sender, PointerWheelEventArgs e) {
			if(AllowMaskSpinAndNavigation) {
				ExecuteInputAction(mask => mask.Spin(e.Delta.Y > 0));
				e.Handled = true;
			}
		}
		void OnKeyDown(object sender, KeyEventArgs e) {
			if(CurrentMask == null || TextBox == null)
				return;
			var hotkeyConfiguration = Application.Current.PlatformSettings.HotkeyConfiguration;
			// Home, End, Backspace and Delete are checked before the platform hotkeys; keys that
			// match nothing are left to the TextBox.
			if(e.Key == Key.Home) {
				ExecuteHomeEndActions((mask, forceSelection) => mask.CursorHome(forceSelection), e);
				return;
			}
			if(e.Key == Key.End) {
				ExecuteHomeEndActions((mask, forceSelection) => mask.CursorEnd(forceSelection), e);
				return;
			}
			if(e.Key == Key.Back) {
				ExecuteInputAction(mask => mask.Backspace());
				e.Handled = true;
				return;
			}
			if(e.Key == Key.Delete) {
				ExecuteInputAction(mask => mask.Delete());
				e.Handled = true;
				return;
			}
			if(hotkeyConfiguration.SelectAll.Any(g => g.Matches(e))) {
				// Both selections change inside the lock, so the TextBox selection change is not
				// copied back into the mask.
				DoLockedAction((mask, textBox) => {
					mask.SelectAll();
					textBox.SelectAll();
				});
				e.Handled = true;
				return;
			}
			if(hotkeyConfiguration.Undo.Any(g => g.Matches(e))) {
				// Marked handled even when there is nothing to undo, so the TextBox's own undo
				// never runs while a mask is active.
				if(CurrentMask.CanUndo)
					ExecuteInputAction(mask => mask.Undo());
				e.Handled = true;
				return;
			}
			if(hotkeyConfiguration.Redo.Any(g => g.Matches(e))) {
				if(CurrentMask.CanRedo)
					ExecuteInputAction(mask => mask.Redo());
				e.Handled = true;
				return;
			}
			if(AllowMaskSpinAndNavigation) {
				if(e.Key == Key.Left) {
					DoLeftRightNavigation(CurrentMask, m => m.CursorMoveNear(false, false), e);
					return;
				}
				if(e.Key == Key.Right) {
					DoLeftRightNavigation(CurrentMask, m => m.CursorMoveFar(false, false), e);
					return;
				}
				if(e.Key == Key.Down || e.Key == Key.Up) {
					// Up spins forward and Down spins backward; in the wheel handler, a positive
					// Delta.Y spins forward.
					ExecuteInputAction(mask => mask.Spin(e.Key == Key.Up));
					e.Handled = true;
				}
			}
		}
		void DoLeftRightNavigation(ITextEditMask mask, Func<ITextEditMask, bool> action, KeyEventArgs args) {
			// If flushing changed the mask, the move goes through ExecuteInputAction so the
			// flushed value also reaches the editor. Otherwise only the caret and text are
			// refreshed, and the action's result is ignored.
			if(mask.FlushPendingChanges())
				ExecuteInputAction(action);
			else
				ExecuteEditAction(a => action(a));
			args.Handled = true;
		}
		async void OnPastingFromClipboard(object sender, RoutedEventArgs e) {
			if(CurrentMask == null)
				return;
			// Set before the await so the TextBox does not paste on its own; the pasted text then
			// takes the same path as typed text, and null or empty text is ignored there.
			e.Handled = true;
			var clipboard = TopLevel.GetTopLevel(Editor)?.Clipboard;
			if(clipboard != null)
				OnTextInput(sender, new TextInputEventArgs { Text = await clipboard.TryGetTextAsync() });
		}
		async void OnCuttingToClipboard(object sender, RoutedEventArgs e) {
			if(CurrentMask == null)
				return;
			if(CanCut()) {
				var clipboard = TopLevel.GetTopLevel(Editor)?.Clipboard;
				if(clipboard != null) {
					// The text is taken before Delete changes DisplayText. For example, anchor 5
					// and cursor 2 give Substring(2, 3). The clipboard is written only if Delete
					// changed the mask.
					var textToCopy = CurrentMask.DisplayText.Substring(
						Math.Min(CurrentMask.DisplaySelectionAnchor, CurrentMask.DisplayCursorPosition),
						Math.Abs(CurrentMask.DisplaySelectionAnchor - CurrentMask.DisplayCursorPosition));
					if(ExecuteInputAction(mask => mask.Delete()))
						await clipboard.SetTextAsync(textToCopy);
				}
			}
			e.Handled = true;
		}
		bool ExecuteInputAction(Func<ITextEditMask, bool> maskAction, UpdateEditorValueSource updateValueSource = UpdateEditorValueSource.TextInput, bool forceExecute = false) {
			// Returns true only when the mask action reports a change; in that case the box is
			// refreshed, and the value is pushed if ValidateOnInput holds at that time.
			if(CurrentMask == null || (!forceExecute && !Editor.AllowTextInput))
				return false;
			if(maskAction(CurrentMask)) {
				ExecuteEditActionOnInput(null, updateValueSource, () => Editor.ValidateOnInput);
				return true;
			}
			return false;
		}
		public void ExecuteEditActionOnInput(object sourceValue, UpdateEditorValueSource? updateSource, Func<bool> canUpdateFromMaskValue) {
			// Without a mask, sourceValue goes straight to the editor; with a mask, the box is
			// refreshed first and then the mask's edit value is pushed, still inside the lock.
			Action<object> updateFromValue = value => Editor.ValueContainer.DoUpdateValueAction(() => Editor.TryUpdateEditorValue(value), updateSource);
			if(CurrentMask == null)
				updateFromValue(sourceValue);
			else ExecuteEditAction(null, mask => {
				if(canUpdateFromMaskValue())
					updateFromValue(mask.GetEditValue());
			});
		}
		void DoLockedAction(Action<ITextEditMask, TextBox> action) {
			if(CurrentMask != null && TextBox != null)
				Locker.DoLockedActionIfNotLocked(() => action(CurrentMask, TextBox));
		}
		void ExecuteEditAction(Action<ITextEditMask> maskAction = null, Action<ITextEditMask> editAction = null) {
			DoLockedAction((mask, textBox) => {
				maskAction?.Invoke(mask);
				// The mask operation runs first, then the text, then the caret, so the caret is
				// placed within the new text; editAction sees the fully synced state.
				UpdateTextBoxText(textBox, mask);
				UpdateTextBoxCaretAndSelection();
				editAction?.Invoke(mask);
			});
		}
		void UpdateTextBoxOnAssign() {
			ExecuteEditAction();
		}
		void ExecuteHomeEndActions(Action<ITextEditMask, bool> action, KeyEventArgs args) {
			// Only Shift on its own counts; Shift combined with another modifier moves without
			// selecting.
			bool forceSelection = args.KeyModifiers == KeyModifiers.Shift;
			FlushPendingAndUpdate();
			DoLockedAction((mask, textBox) => {
				action(mask, forceSelection);
				// DateTime masks apply the mask's full caret and selection. Otherwise only the
				// TextBox is moved: it selects from its current caret to the mask cursor, or just
				// moves the caret there.
				if(AllowMaskSpinAndNavigation) {
					UpdateTextBoxCaretAndSelection();
					args.Handled = true;
				} else {
					if(forceSelection) {
						textBox.SelectionStart = textBox.CaretIndex;
						textBox.SelectionEnd = mask.DisplayCursorPosition;
					} else
						textBox.CaretIndex = mask.DisplayCursorPosition;
				}
			});
			args.Handled = true;
		}
		void UpdateMaskCaretAndSelection() {
			DoLockedAction((mask, textBox) => {
				// The first argument to Select is the caret end. With start 2, end 6 and caret 6,
				// Select(6, 2) is called; with the caret at 2, Select(2, 6) is called.
				var currentAnchor = textBox.CaretIndex == textBox.SelectionEnd ? textBox.SelectionEnd : textBox.SelectionStart;
				mask.Select(currentAnchor, textBox.SelectionStart == currentAnchor ? textBox.SelectionEnd : textBox.SelectionStart);
			});
		}
		void UpdateTextBoxCaretAndSelection() {
			if(TextBox == null || CurrentMask == null)
				return;
			TextBox.CaretIndex = CurrentMask.DisplayCursorPosition;
			if(TextBoxIsFocused()) {
				// SetCurrentValue sets the values without replacing bindings. The end is the
				// cursor, so a backward selection has its end before its start.
				TextBox.SetCurrentValue(TextBox.SelectionStartProperty, CurrentMask.DisplaySelectionAnchor);
				TextBox.SetCurrentValue(TextBox.SelectionEndProperty, CurrentMask.DisplayCursorPosition);
			}
		}
		void UpdateTextBoxText(TextBox textBox, ITextEditMask mask) {
			// The caret is reset before the text is replaced; its real position is set afterward
			// from the mask.
			textBox.CaretIndex = 0;
			textBox.Text = mask.DisplayText;
		}
		bool TextBoxIsFocused() { return TextBox != null && TextBox.IsFocused; }
		bool CanCut() {
			// Cutting needs a non-empty mask selection and permission to edit.
			return CurrentMask != null &&
				CurrentMask.DisplaySelectionAnchor != CurrentMask.DisplayCursorPosition &&
				Editor.AllowTextInput;
		}
	}
}
