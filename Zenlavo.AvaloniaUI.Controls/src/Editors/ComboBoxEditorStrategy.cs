/*
 * Connects a ComboBoxEditor to its inner TextBox and its popup list. PreviewKeyDown and
 * ProcessEditableAutoSearchText turn Back, Enter, Escape, arrow, Home and End keys into changes to
 * the auto-search prefix and the text selection. The static UpDownPopupNavigate path moves the
 * popup's focus or selection, paging and skipping non-interactive rows. The update methods keep
 * EditorValue, SelectedItem and SelectedItems in step in both directions. Two lockers on the
 * editor keep a change made in one direction from echoing back. Results go back to the owner
 * through the updateEditorValue and updateDisplayText delegates.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Avalonia.Interactivity;
    using Avalonia.Threading;
    using Zenlavo.AvaloniaUI.Controls.Common;
    using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
    using Zenlavo.AvaloniaUI.Controls.Utils;
    using AvaloniaVector = Avalonia.Vector;

    internal class ComboBoxEditorStrategy {
        /// <summary>
        /// A single shared Reset notification; the same instance can be raised wherever a Reset is
        /// needed, without allocating a new one each time.
        /// </summary>
        internal static readonly NotifyCollectionChangedEventArgs ResetEventArgs =
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

        /// <summary>
        /// The owning editor; its properties are read and written directly, and it stays fixed for
        /// the lifetime of the strategy.
        /// </summary>
        private readonly ComboBoxEditor Editor;
        /// <summary>
        /// Called on every access instead of cached, so the current TextBox is used; the delegate
        /// or its result may be null, and every caller checks for that.
        /// </summary>
        private readonly Func<TextBox> getTextEditor;
        /// <summary>
        /// Hands a newly derived editor value back to the owner; it may be null, so it is invoked
        /// with ?.
        /// </summary>
        private readonly Action<object> updateEditorValue;
        /// <summary>
        /// Asks the owner to refresh the shown text after selection or value changes; may be null.
        /// </summary>
        private readonly Action updateDisplayText;

        /// <summary>
        /// The typed prefix used for auto-complete, stored on the editor itself.
        /// </summary>
        internal string AutoSearchText {
            get { return Editor.AutoSearchText; }
            set { Editor.AutoSearchText = value; }
        }
        /// <summary>
        /// Abs is used because SelectionEnd can be smaller than SelectionStart after a backward
        /// selection: start 5, end 2 gives 3.
        /// </summary>
        internal int SelectionLength {
            get {
                var textEditor = GetRealTextEditor();
                if(textEditor == null)
                    return 0;
                return Math.Abs(textEditor.SelectionStart - textEditor.SelectionEnd);
            }
        }
        /// <summary>
        /// Normalises to the left edge of the selection: start 5, end 2 gives 2.
        /// </summary>
        internal int SelectionStart {
            get {
                var textEditor = GetRealTextEditor();
                if(textEditor == null)
                    return 0;
                return Math.Min(textEditor.SelectionStart, textEditor.SelectionEnd);
            }
        }
        /// <summary>
        /// Auto-complete is turned off in Multiple selection mode even if the editor enables it.
        /// </summary>
        internal bool IsInAutoComplete {
            get { return Editor.AutoComplete && Editor.SelectionMode != ItemSelectionMode.Multiple; }
        }
        internal bool IsInTextEditable {
            get { return Editor.IsTextEditable && Editor.SelectionMode != ItemSelectionMode.Multiple; }
        }
        /// <summary>
        /// True when the selection reaches the end of the text, as it does after an
        /// auto-completion. For "Apple" with "Ap" typed, the selection is 2..5, and 2+3 equals 5. A
        /// caret at the end with nothing selected also counts. Empty or null text gives false.
        /// </summary>
        internal bool IsInAutoCompleteSelection {
            get {
                var textEditor = GetRealTextEditor();
                if (textEditor == null)
                    return false;
                return (SelectionStart + SelectionLength == textEditor.Text?.Length) && textEditor.Text?.Length > 0;
            }
        }

        /// <summary>
        /// Empty text gives false, because the length must also be above zero.
        /// </summary>
        internal bool AllTextSelected() {
            var textEditor = GetRealTextEditor();
            if (textEditor == null)
                return false;
            return SelectionLength == (textEditor.Text?.Length ?? 0) && SelectionLength > 0;
        }
        /// <summary>
        /// Returns whether the text mode of the editor is currently in a combolist mode. It's endless mode without searching and editing text
        /// </summary>
        /// <returns>true if text mode of the editor is currently in a combolist mode.</returns>
        internal bool IsInTextEditingComboMode() {
            return IsInTextEditingSearchMode() && String.IsNullOrEmpty(Editor.ActualDisplayMember) && String.IsNullOrEmpty(Editor.ActualValueMember);
        }
        /// <summary>
        ///  ComboBox text editing search mode resctrict any complex editing, deletion, backspace or something else...
        /// </summary>
        /// <returns>true if search mode available</returns>
        internal bool IsInTextEditingSearchMode() {
            return !IsInAutoComplete && IsInTextEditable;
        }
        internal bool IsInDisplayEditorValueMode() {
            return !IsInAutoComplete && !IsInTextEditable && String.IsNullOrEmpty(Editor.ActualDisplayMember) && String.IsNullOrEmpty(Editor.ActualValueMember);
        }

        /// <summary>
        /// The delegates may be null; each use checks for null before calling.
        /// </summary>
        public ComboBoxEditorStrategy(ComboBoxEditor comboBoxEditor, Func<TextBox> getTextEditor, Action<object> updateEditorValue, Action updateDisplayText) {
            Editor = comboBoxEditor;
            this.getTextEditor = getTextEditor;
            this.updateEditorValue = updateEditorValue;
            this.updateDisplayText = updateDisplayText;
        }

        #region Key processing
        /// <summary>
        /// In auto-complete mode Back becomes Left and is then processed below. It widens the
        /// completion selection one character to the left, which shortens the prefix by one. Enter
        /// is always marked handled, so it never reaches the auto-search processing.
        /// </summary>
        public void  PreviewKeyDown(KeyEventArgs e, Action openPopup, Action updateValue) {
            if (e.Key == Key.Back) {
                if(openPopup != null)
                    openPopup();
                if (IsInAutoComplete)
                    e.SetKey(Key.Left);
            }
            else if (e.Key == Key.Enter) {
                // Taken before ClosePopup so that it reflects the popup state at the moment Enter
                // was pressed.
                var callUpdateValue = IsInTextEditingEmptySelection() && !Editor.ReadOnly;
                if(!Editor.ReadOnly)
                    Editor.ClosePopup(PopupCloseMode.Apply);
                if (callUpdateValue && updateValue != null)
                    updateValue();
                e.Handled = true;
            }
            if (e.Handled)
                return;

            if (IsInAutoComplete)
                ProcessEditableAutoSearchText(e, openPopup);
        }

        /// <summary>
        /// Only search mode can give true. A missing items presenter also gives true, because the
        /// null-conditional call yields null.
        /// </summary>
        internal bool IsInTextEditingEmptySelection() {
            if (IsInTextEditingSearchMode())
                return Editor.getPopupItemsPresenter()?.GetSelectedItem() == null;
            return false;
        }

        private TextBox GetRealTextEditor() {
            if(getTextEditor != null)
                return getTextEditor();
            return null;
        }

        /// <summary>
        /// Returns at once when no TextBox is available.
        /// </summary>
        internal void ProcessEditableAutoSearchText(KeyEventArgs e, Action openPopup) {
            var textEditor = GetRealTextEditor();
            if(textEditor == null)
                return;
            // The first Escape clears the prefix and selects all. Once all text is selected,
            // Escape falls through and is left to other handling.
            if (e.Key == Key.Escape && !AllTextSelected() && !String.IsNullOrEmpty(AutoSearchText)) {
                AutoSearchText = String.Empty;
                textEditor.SelectAll();
                e.Handled = true;
                return;
            }
            // Remembers whether the key was already handled, so the popup opens only for keys this
            // method handles itself.
            var autoSearchHandled = e.Handled;
            if (IsInAutoCompleteSelection) {
                if (e.KeyModifiers == KeyModifiers.None) {
                    if (e.Key == Key.Left || e.Key == Key.Right) {
                        // Left grows the selection toward the start. With "Apple" selected from 2,
                        // Left gives start 1, length 4 and prefix "A". Right gives start 3, length
                        // 2 and prefix "App".
                        var forward = e.Key == Key.Left;
                        var selectionStart = SelectionStart;
                        var selectionLength = SelectionLength;
                        if (forward) {
                            if (selectionStart > 0) {
                                selectionStart--;
                                selectionLength++;
                            }
                        }
                        else {
                            // Right stops at the end of the text, and the length never goes below
                            // zero.
                            if (selectionStart < textEditor.Text.Length) {
                                selectionStart++;
                                selectionLength = Math.Max(0, selectionLength - 1);
                            }
                        }
                        textEditor.SelectionStart = selectionStart;
                        textEditor.SelectionEnd = selectionStart + selectionLength;
                        // The prefix becomes the unselected leading text; it is left unchanged
                        // when both start and length are zero.
                        if (selectionStart > 0 || selectionLength > 0)
                            AutoSearchText = textEditor.Text?.Substring(0, Math.Min(selectionStart, textEditor.Text.Length));
                        e.Handled = true;
                    }
                }
                // Only a plain Ctrl+A selects all; any other modifier fails the equality check.
                if (e.Key == Key.A && e.KeyModifiers == KeyModifiers.Control && ((e.KeyModifiers & KeyModifiers.Alt) == 0)) {
                    textEditor.SelectAll();
                    e.Handled = true;
                }
                // Removes one character from the prefix: with the selection starting at 3, the
                // prefix becomes the first 2 characters.
                if (e.Key == Key.Back && SelectionStart > 0) {
                    AutoSearchText = textEditor.Text?.Substring(0, Math.Max(0, SelectionStart - 1));
                    e.Handled = true;
                }
                // Delete is swallowed while a completion is selected, so the TextBox does not act
                // on it.
                if (e.Key == Key.Delete)
                    e.Handled = true;
                // Home selects everything and clears the prefix, unless everything is already
                // selected.
                if (e.Key == Key.Home && textEditor.SelectedText != textEditor.Text) {
                    textEditor.SelectAll();
                    AutoSearchText = String.Empty;
                    e.Handled = true;
                }
                // End moves the caret to the end, takes the whole text as the prefix and opens the
                // popup.
                if (e.Key == Key.End && !String.IsNullOrEmpty(textEditor.Text) && textEditor.SelectionStart != textEditor.Text.Length) {
                    textEditor.SelectionStart = textEditor.Text.Length;
                    textEditor.SelectionEnd = textEditor.Text.Length;
                    AutoSearchText = textEditor.Text;
                    Editor.IsPopupOpen = true;
                    e.Handled = true;
                }
            }
            else {
                // Outside a completion selection, Delete only clears the prefix and is marked
                // handled.
                if(e.Key == Key.Delete) {
                    FlushAutoSearchText();
                    e.Handled = true;
                }
            }
            if (!autoSearchHandled && e.Handled && openPopup != null)
                openPopup();
        }

        /// <summary>
        /// Tab and keys that open or close the popup are left alone. Left and Right are not used
        /// here, so they stay with the text box.
        /// </summary>
        public static void UpDownPopupNavigate(KeyEventArgs e, ComboBoxPopupControl itemsPresenter) {
            if(itemsPresenter == null || e.Key == Key.Tab || PopupEditor.IsKeyCausePopupStateChanged(true, e.Key, e.KeyModifiers))
                return;
            var direction = e.Key.ToNavigationDirection(e.KeyModifiers);
            if (direction != null && direction != NavigationDirection.Left && direction != NavigationDirection.Right) {
                NavigateCore(direction.Value, itemsPresenter);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Works only when the list uses a VirtualizingStackPanel. A disabled panel is just
        /// scrolled. PageUp and PageDown first try a page scroll and select the container at the
        /// new edge. Otherwise the start is the focused container in Multiple mode or the selected
        /// one in Single mode. If there is none, the selected or first realized container is taken
        /// and selected directly, except for Last, which walks to the end.
        /// </summary>
        private static void NavigateCore(NavigationDirection direction, ComboBoxPopupControl itemsPresenter) {
            var selector = itemsPresenter.itemsSelector;
            if(!(selector?.Presenter?.Panel is VirtualizingStackPanel panel))
                return;
            if (!panel.IsEffectivelyEnabled) {
                ScrollDisabledPanel(selector, panel, direction);
                return;
            }
            bool forcedPageScrolling = TryPageScroll(selector, panel, direction, itemsPresenter.SelectionMode, out var pageScrollContainer);
            var availableContainers = selector.GetRealizedContainers().ToArray();
            var currentContainer = forcedPageScrolling ? 
                pageScrollContainer : 
                FindInitialContainer(selector, itemsPresenter.SelectionMode, availableContainers);
            if (currentContainer != null && forcedPageScrolling && TrySelectContainer(selector, currentContainer, itemsPresenter.SelectionMode))
                return;
            if (currentContainer == null) {
                if (itemsPresenter.SelectionMode == ItemSelectionMode.Multiple)
                    currentContainer = selector.ContainerFromIndex(selector.SelectedIndex);
                currentContainer = currentContainer ?? availableContainers.FirstOrDefault();
                if (currentContainer != null && direction != NavigationDirection.Last && TrySelectContainer(selector, currentContainer, itemsPresenter.SelectionMode))
                    return;
            }
            if(currentContainer != null)
                SelectNextContainer(selector, currentContainer, direction, itemsPresenter.SelectionMode);
        }

        /// <summary>
        /// Steps through the panel without wrapping and skips containers that cannot take focus.
        /// After the first step, First becomes Down and Last becomes Up, so the search moves inward
        /// from the edge item. Reaching the end of the panel selects nothing.
        /// </summary>
        private static void SelectNextContainer(ListBox selector, Control container, NavigationDirection direction, ItemSelectionMode selectionMode) {
            if (!(selector.Presenter?.Panel is INavigableContainer panel))
                return;
            Control next = panel.GetControl(direction, container, wrap: false) as Control;
            while (next != null) {
                if (TrySelectContainer(selector, next, selectionMode))
                    break;
                container = next;
                next = null;
                switch (direction) {
                    case NavigationDirection.First:
                        direction = NavigationDirection.Down;
                        break;
                    case NavigationDirection.Last:
                        direction = NavigationDirection.Up;
                        break;
                }
                next = panel.GetControl(direction, container, wrap: false) as Control;
            }
        }

        /// <summary>
        /// In Multiple mode it focuses the row's CheckBox and writes back the IsChecked value saved
        /// before the focus call, so the check state after navigation matches the one before. In
        /// Single mode it sets SelectedIndex. Any interactive container returns true, even in other
        /// modes.
        /// </summary>
        private static bool TrySelectContainer(ListBox selector, Control container, ItemSelectionMode selectionMode) {
            if (!IsInteractiveContainer(container))
                return false;
            var itemIndex = selector.IndexFromContainer(container);
            if (selectionMode == ItemSelectionMode.Multiple) {
                var checkBox = container.FindVisualChild<CheckBox>();
                if (checkBox != null) {
                    var value = checkBox.IsChecked;
                    checkBox.Focus(NavigationMethod.Directional);
                    checkBox.IsChecked = value;
                }
            }
            else if (selectionMode == ItemSelectionMode.Single) {
                selector.SelectedIndex = itemIndex;
            }
            return true;
        }

        public static bool IsInteractiveContainer(Control container)
            => container.Focusable && container.IsEffectivelyEnabled && container.IsEffectivelyVisible;

        /// <summary>
        /// Takes an anchor, which is the focused container in Multiple mode or the selected index
        /// in Single mode, falling back to 0. For PageDown the anchor is scrolled to the top and
        /// the last realized container to the bottom; PageUp does the mirror. UpdateLayout runs
        /// after each offset change so the realized indices match the new offset. Returns the edge
        /// container for selection.
        /// </summary>
        private static bool TryPageScroll(ListBox selector, VirtualizingStackPanel panel, NavigationDirection direction, ItemSelectionMode selectionMode, out Control container) {
            container = null;
            if ((direction == NavigationDirection.PageUp || direction == NavigationDirection.PageDown) && panel.Children.Any()) {
                if (selector.FindVisualChild("PART_ScrollViewer") is ScrollViewer scrollViewer) {
                    Control foundContainer = null;
                    if (selectionMode == ItemSelectionMode.Multiple) {
                        var items = selector.GetRealizedContainers();
                        foundContainer = items.FirstOrDefault(x => x.IsFocused || x.IsKeyboardFocusWithin) ?? items.First();
                    }
                    else if (selectionMode == ItemSelectionMode.Single) {
                        var selectedIndex = selector.SelectedIndex;
                        // A SelectedIndex of -1, meaning no selection, starts paging from the
                        // first item.
                        var itemIndex = selectedIndex < 0 ? 0 : selectedIndex;
                        selector.ScrollIntoView(itemIndex);
                        foundContainer = selector.ContainerFromIndex(itemIndex);
                    }

                    if (direction == NavigationDirection.PageDown && foundContainer != null) {
                        ScrollContainerToTop(scrollViewer, foundContainer);
                        scrollViewer.UpdateLayout();
                        container = selector.ContainerFromIndex(panel.LastRealizedIndex);
                        if (container != null) {
                            ScrollContainerToBottom(scrollViewer, container);
                            scrollViewer.UpdateLayout();
                            return true;
                        }
                    }
                    if (direction == NavigationDirection.PageUp && foundContainer != null) {
                        ScrollContainerToBottom(scrollViewer, foundContainer);
                        scrollViewer.UpdateLayout();
                        container = selector.ContainerFromIndex(panel.FirstRealizedIndex);
                        if (container != null) {
                            ScrollContainerToTop(scrollViewer, container);
                            scrollViewer.UpdateLayout();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static void ScrollContainerToTop(ScrollViewer scrollViewer, Control container) {
            // Puts the container's top, less its top margin, at the top of the viewport: Bounds.Y
            // 120 with margin 2 gives offset 118.
            scrollViewer.Offset = new AvaloniaVector(scrollViewer.Offset.X, container.Bounds.Y - container.Margin.Top);
        }

        private static void ScrollContainerToBottom(ScrollViewer scrollViewer, Control container) {
            // Aligns the container's bottom with the bottom of the viewport: Bottom 300, viewport
            // height 200 and margin 2 give offset 102.
            scrollViewer.Offset = new AvaloniaVector(scrollViewer.Offset.X, container.Bounds.Bottom - scrollViewer.Viewport.Height + container.Margin.Top);
        }

        /// <summary>
        /// Scrolls without changing the selection. Up and Down bring the item just outside the
        /// realized range into view. Nothing happens unless both realized indices are set.
        /// </summary>
        private static void ScrollDisabledPanel(ListBox selector, VirtualizingStackPanel panel, NavigationDirection direction) {
            if (panel.FirstRealizedIndex >= 0 && panel.LastRealizedIndex >= 0) {
                if (selector.FindVisualChild("PART_ScrollViewer") is ScrollViewer scrollViewer) {
                    switch (direction) {
                        case NavigationDirection.Left:
                        case NavigationDirection.Right:
                            break;
                        case NavigationDirection.PageUp:
                            scrollViewer.PageUp();
                            break;
                        case NavigationDirection.PageDown:
                            scrollViewer.PageDown();
                            break;
                        case NavigationDirection.Up:
                            selector.ScrollIntoView(panel.FirstRealizedIndex - 1);
                            break;
                        case NavigationDirection.Down:
                            selector.ScrollIntoView(panel.LastRealizedIndex + 1);
                            break;
                        case NavigationDirection.First:
                            scrollViewer.ScrollToHome();
                            break;
                        case NavigationDirection.Last:
                            scrollViewer.ScrollToEnd();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Modes other than Multiple and Single give null.
        /// </summary>
        private static Control FindInitialContainer(ListBox selector, ItemSelectionMode selectionMode, Control[] containers) {
            Control result = null;
            if (selectionMode == ItemSelectionMode.Multiple)
                result = containers.FirstOrDefault(x => x.IsFocused || x.IsKeyboardFocusWithin);
            else if(selectionMode == ItemSelectionMode.Single)
                result = selector.ContainerFromIndex(selector.SelectedIndex);
            return result;
        }
        #endregion Key processing

        #region Update methods
        public void FlushAutoSearchText() {
            AutoSearchText = String.Empty;
        }
        /// <summary>
        /// Clears the prefix only while an auto-completed tail is selected.
        /// </summary>
        public void FlushAutoCompleteSelection() {
            if (IsInAutoComplete && IsInAutoCompleteSelection)
                FlushAutoSearchText();
        }

        /// <summary>
        /// Selection is re-synced only when the value change did not come from
        /// TryUpdateEditorValueFromSelectedItem, which holds the lock. The display text is
        /// refreshed in every case.
        /// </summary>
        public void EditorValueChangedProceed() {
            if (!Editor.EditorValueChangedLocker.IsLocked) {
                if (Editor.SelectionMode == ItemSelectionMode.Single)
                    TryUpdateSelectedItem();
                else if (Editor.SelectionMode == ItemSelectionMode.Multiple && Editor.EditorValue is IList source)
                    TryUpdateSelectedItems(source);
            }
            updateDisplayText?.Invoke();
        }

        public void TryUpdateEditorValueFromSelectedItem() {
            // Holding the lock keeps EditorValueChangedProceed from setting the selection again
            // from the value it just received.
            Editor.EditorValueChangedLocker.DoLockedAction(() => {
                // A selected item not found in ItemsSource leaves the value as it is, while a null
                // item clears it.
                if (EditorsDataHelper.SourceContainsItem(Editor.ItemsSource, Editor.SelectedItem) || Editor.SelectedItem == null)
                    TryUpdateValueProperty();
            });
        }

        public void TryUpdateEditorValueFromSelectedItems() {
            var newItems = EditorsDataHelper.CreateEditorValueFromSelectedItems(Editor.SelectedItems, Editor.ActualValueMember);
            updateEditorValue?.Invoke(newItems);
        }

        public void TryUpdateSelectedItem(object newItem = null) {
            // ParameterChangedLocker makes the selection-change handlers skip writing the value
            // back. A null newItem is looked up from the current EditorValue.
            Editor.ParameterChangedLocker.DoLockedAction(() => Editor.SelectedItem = newItem ?? FindItem(Editor.EditorValue));
        }

        /// <summary>
        /// Rebuilds SelectedItems under ParameterChangedLocker. Given items are used as they are;
        /// otherwise matches for source are looked up. When the collection supports ILockable, the
        /// clear and adds are bracketed by BeginUpdate and EndUpdate.
        /// </summary>
        public void TryUpdateSelectedItems(IList source, List<object> newItems = null) {
            Editor.ParameterChangedLocker.DoLockedAction(() => {
                (Editor.SelectedItems as ILockable)?.BeginUpdate();
                Editor.SelectedItems?.Clear();
                if(newItems != null)
                    newItems.ForEach(x => Editor.SelectedItems?.Add(x));
                else
                    EditorsDataHelper.FindItems(Editor.ItemsSource, Editor.ActualValueMember, Editor.EditorValueType, source).ForEach(x => Editor.SelectedItems?.Add(x));
                (Editor.SelectedItems as ILockable)?.EndUpdate();
            });
        }

        // Abstract sources (ex: integer[]) compatibility with selection machinery (object case)
        public object FindItem(object sourceValue) {
            return EditorsDataHelper.FindItem(Editor.ItemsSource, Editor.ActualValueMember, Editor.EditorValueType, sourceValue);
        }

        /// <summary>
        /// In Single mode, a value that maps to an item sets SelectedItem. When called on popup
        /// close, the item is set even when nothing matches, which clears it. If nothing matches
        /// and an item is still selected, the value is instead taken from that item. Multiple mode
        /// does the same with the item list. Display text is not refreshed on popup close.
        /// </summary>
        public void SyncParametersWithSelection(bool syncOnPopupClosed = false) {
            if (Editor.SelectionMode == ItemSelectionMode.Single) {
                var newItem = EditorsDataHelper.FindItem(Editor.ItemsSource, Editor.ActualValueMember, Editor.EditorValueType, Editor.EditorValue);
                if (newItem != null || syncOnPopupClosed)
                    TryUpdateSelectedItem(newItem);
                else if (Editor.SelectedItem != null)
                    TryUpdateValueProperty();
            }
            else if (Editor.SelectionMode == ItemSelectionMode.Multiple) {
                var newItems = FindItems(Editor.EditorValue);
                if (newItems.Any() || syncOnPopupClosed)
                    TryUpdateSelectedItems(null, newItems);
                else if (Editor.SelectedItems?.Count > 0)
                    TryUpdateEditorValueFromSelectedItems();
            }
            if(!syncOnPopupClosed)
                updateDisplayText?.Invoke();
        }

        public List<object> FindItems(object sourceValue) {
            // A value that is not an IList is passed on as null.
            return EditorsDataHelper.FindItems(Editor.ItemsSource, Editor.ActualValueMember, Editor.EditorValueType, sourceValue as IList);
        }

        void TryUpdateValueProperty() {
            // Uses the ValueMember property of the selected item, falling back to the item itself
            // when that property yields null.
            var newEditorValue = BaseEditorReflectionHelper.GetPropertyValue(Editor.SelectedItem, Editor.ActualValueMember) ?? Editor.SelectedItem;
            updateEditorValue?.Invoke(newEditorValue);
        }

        /// <summary>
        /// Mirrors the single selected item into SelectedItems, leaving it empty when nothing is
        /// selected.
        /// </summary>
        public void UpdateSelectedItemsOnSingleSelect() {
            (Editor.SelectedItems as LockableObservableCollection<object>)?.BeginUpdate();
            Editor.SelectedItems?.Clear();
            if (Editor.SelectedItem != null)
                Editor.SelectedItems?.Add(Editor.SelectedItem);
            (Editor.SelectedItems as LockableObservableCollection<object>)?.EndUpdate();
        }

        /// <summary>
        /// Runs the handler on the UI thread, posting it when called from another thread.
        /// </summary>
        public void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e) {
            if (Dispatcher.UIThread.CheckAccess())
                OnSelectedItemsChangedCore();
            else
                Dispatcher.UIThread.Post(() => OnSelectedItemsChangedCore());
        }

        public void OnSelectedItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (Dispatcher.UIThread.CheckAccess())
                OnSelectedItemPropertyChangedCore(sender, e);
            else
                Dispatcher.UIThread.Post(() => OnSelectedItemPropertyChangedCore(sender, e));
        }
        #region Auxilliary methods
        /// <summary>
        /// Acts only in Multiple mode. SelectedItem follows the first selected entry. The value and
        /// text are updated unless the change came from TryUpdateSelectedItems, which holds the
        /// lock.
        /// </summary>
        void OnSelectedItemsChangedCore() {
            if (Editor.SelectionMode == ItemSelectionMode.Multiple){
                UpdateSelectedItemOnMultiSelect();
                if (!Editor.ParameterChangedLocker.IsLocked) {
                    TryUpdateEditorValueFromSelectedItems();
                    updateDisplayText?.Invoke();
                }
            }
        }

        /// <summary>
        /// A change to the display member only refreshes the text. A change to the value member
        /// rebuilds EditorValue, unless selection is being updated from the value.
        /// </summary>
        void OnSelectedItemPropertyChangedCore(object sender, PropertyChangedEventArgs e) {
            if (!String.IsNullOrEmpty(Editor.ActualDisplayMember) && e.PropertyName == Editor.ActualDisplayMember) {
                updateDisplayText?.Invoke();
                return;
            }
            if (!String.IsNullOrEmpty(Editor.ActualValueMember) && e.PropertyName == Editor.ActualValueMember && !Editor.ParameterChangedLocker.IsLocked) {
                if (Editor.SelectionMode == ItemSelectionMode.Single)
                    TryUpdateEditorValueFromSelectedItem();
                else if (Editor.SelectionMode == ItemSelectionMode.Multiple)
                    TryUpdateEditorValueFromSelectedItems();
            }
        }

        void UpdateSelectedItemOnMultiSelect() {
            Editor.SelectedItem = Editor.SelectedItems?.Count > 0 ? Editor.SelectedItems[0] : null;
        }
        #endregion
        #endregion
    }
}
