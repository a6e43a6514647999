/*
 * Keeps a grid combo box editor's editor value, selected item or items, and display text in step
 * with each other. The strategy holds the editor and three delegates supplied at construction: one
 * fetches the inner TextBox, one writes a new editor value and one refreshes the display text.
 * Value-to-selection paths look items up in ItemsSource by ValueMember. Selection-to-value paths
 * read the value back out of the selected items. Both kinds of update run inside the editor's
 * ParameterChangedLocker, and the change handlers check IsLocked so a change made by one path is
 * not echoed back by the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Avalonia.Controls;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Controls.Helpers
{

    public sealed class GridComboBoxEditorStrategy
    {
        /// <summary>
        /// Set once in the constructor; only _getTextEditor is invoked with a null check, so the
        /// other two delegates must be non-null.
        /// </summary>
        private GridComboBoxEditor _comboBoxEditor;
        private Func<TextBox> _getTextEditor;
        private Action<object> _updateEditorValue;
        private Action _updateDisplayText;


        public GridComboBoxEditorStrategy(GridComboBoxEditor comboBoxEditor, Func<TextBox> getTextEditor, Action<object> updateEditorValue, Action updateDisplayText)
        {
            _comboBoxEditor = comboBoxEditor;
            _getTextEditor = getTextEditor;
            _updateEditorValue = updateEditorValue;
            _updateDisplayText = updateDisplayText;
        }


        /// <summary>
        /// Shared Reset arguments for other code in the assembly; nothing in this class raises
        /// them.
        /// </summary>
        internal static readonly NotifyCollectionChangedEventArgs ResetEventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

        internal string AutoSearchText { get => _comboBoxEditor.AutoSearchText; set => _comboBoxEditor.AutoSearchText = value; }

        /// <summary>
        /// Abs covers backward selections, where SelectionStart is past SelectionEnd: start 7 and
        /// end 3 give a length of 4. Without a TextBox the length is 0.
        /// </summary>
        internal int SelectionLength
        {
            get
            {
                var standardEditor = GetRealTextEditor();
                return standardEditor != null ? Math.Abs(standardEditor.SelectionStart - standardEditor.SelectionEnd) : 0;
            }
        }

        /// <summary>
        /// Takes the leftmost end of the selection, so start 7 and end 3 yield 3.
        /// </summary>
        internal int SelectionStart
        {
            get
            {
                var standardEditor = GetRealTextEditor();
                return standardEditor != null ? Math.Min(standardEditor.SelectionStart, standardEditor.SelectionEnd) : 0;
            }
        }

        /// <summary>
        /// Multiple selection turns off both autocomplete and free text editing, whatever the
        /// editor's own flags say.
        /// </summary>
        internal bool IsInAutoComplete => _comboBoxEditor.AutoComplete && _comboBoxEditor.SelectionMode != Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple;

        internal bool IsInTextEditable => _comboBoxEditor.IsTextEditable && _comboBoxEditor.SelectionMode != Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple;

        internal bool IsInAutoCompleteSelection
        {
            get
            {
                var editor = GetRealTextEditor();
                if (editor == null)
                    return false;

                // True when the selection runs to the end of the text. For "Apple", start 2 with
                // length 3 gives 5, which matches. A bare caret at the end (start 5, length 0)
                // also matches. Null text compares as not equal.
                var ended = SelectionStart + SelectionLength == editor.Text?.Length;
                return ended && !string.IsNullOrEmpty(editor.Text);
            }
        }


        internal bool AllTextSelected()
        {
            var standardEditor = GetRealTextEditor();
            // A selection that covers the whole text is required, and it must not be empty. Empty
            // text therefore returns false.
            return standardEditor != null && SelectionLength == (standardEditor.Text?.Length ?? 0) && SelectionLength > 0;
        }

        /// <summary>
        /// Text editing where items carry no display or value member, so items are compared as
        /// plain values.
        /// </summary>
        internal bool IsInTextEditingComboMode() => IsInTextEditingSearchMode() && string.IsNullOrEmpty(_comboBoxEditor.DisplayMember) && string.IsNullOrEmpty(_comboBoxEditor.ValueMember);

        internal bool IsInTextEditingSearchMode() => !IsInAutoComplete && IsInTextEditable;

        internal bool IsInDisplayEditorValueMode() => !IsInAutoComplete && !IsInTextEditable && string.IsNullOrEmpty(_comboBoxEditor.DisplayMember) && string.IsNullOrEmpty(_comboBoxEditor.ValueMember);

        /// <summary>
        /// In search mode this is also true when there is no popup presenter, because the
        /// null-conditional then leaves the selection null.
        /// </summary>
        internal bool IsInTextEditingEmptySelection()
        {
            if (IsInTextEditingSearchMode())
            {
                var presenter = _comboBoxEditor.GetPopupItemsPresenter.Invoke();
                var selection = presenter?.GetSelectedItem();
                return selection == null;
            }
            return false;
        }

        private TextBox GetRealTextEditor() => _getTextEditor?.Invoke();

        public void FlushAutoSearchText()
        {
            AutoSearchText = string.Empty;
        }

        /// <summary>
        /// Clears the search text only while autocomplete is active and the selection or caret
        /// reaches the end of the text.
        /// </summary>
        public void FlushAutoCompleteSelection()
        {
            if (!(IsInAutoComplete && IsInAutoCompleteSelection))
                return;
            FlushAutoSearchText();
        }

        public void EditorValueChangedProceed()
        {
            // A locked state means this value change came from a selection update, so re-selecting
            // is skipped. The display text is still refreshed below.
            if (!_comboBoxEditor.ParameterChangedLocker.IsLocked)
            {
                if (_comboBoxEditor.SelectionMode == Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Single)
                    TryUpdateSelectedItem();
                else if (_comboBoxEditor is {SelectionMode: Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple} && _comboBoxEditor.EditorValue is IList source)
                    TryUpdateSelectedItems(source);
            }
            _updateDisplayText();
        }

        public void TryUpdateEditorValueFromSelectedItem()
        {
            _comboBoxEditor.ParameterChangedLocker.DoLockedAction(() =>
            {
                // The value is written back only when the selected item is null or is present in
                // ItemsSource. An item from outside the source leaves the value unchanged.
                if (!(GridEditorsDataHelper.SourceContainsItem(_comboBoxEditor.ItemsSource, _comboBoxEditor.SelectedItem) || _comboBoxEditor.SelectedItem == null))
                    return;
                TryUpdateValueProperty();
            });
        }

        public void TryUpdateEditorValueFromSelectedItems()
        {
            // Builds the editor value from all selected items, using ValueMember to pick what each
            // contributes.
            var item = GridEditorsDataHelper.CreateEditorValueFromSelectedItems(_comboBoxEditor.SelectedItems, _comboBoxEditor.ValueMember);
            _updateEditorValue(item);
        }

        public void TryUpdateSelectedItem(object newItem = null)
        {
            _comboBoxEditor.ParameterChangedLocker.DoLockedAction(() =>
            {
                // An explicit newItem wins. Otherwise the item matching EditorValue is looked up,
                // and a failed lookup clears SelectedItem.
                var editorValue = newItem ?? GridEditorsDataHelper.FindItem(_comboBoxEditor.ItemsSource, _comboBoxEditor.ValueMember, _comboBoxEditor.EditorValueType, _comboBoxEditor.EditorValue);
                _comboBoxEditor.SelectedItem = editorValue;
                return editorValue;
            });
        }

        public void TryUpdateSelectedItems(IList source, List<object> newItems = null)
        {
            _comboBoxEditor.ParameterChangedLocker.DoLockedAction(() =>
            {
                (_comboBoxEditor.SelectedItems as ILockable)?.BeginUpdate();
                _comboBoxEditor.SelectedItems?.Clear();
                // When newItems is given it replaces the lookup of source against ItemsSource.
                if (newItems != null)
                    newItems.ForEach(x => _comboBoxEditor.SelectedItems?.Add(x));
                else GridEditorsDataHelper.FindItems(_comboBoxEditor.ItemsSource, _comboBoxEditor.ValueMember, _comboBoxEditor.EditorValueType, source).ForEach(x => _comboBoxEditor.SelectedItems?.Add(x));
                (_comboBoxEditor.SelectedItems as ILockable)?.EndUpdate();
            });
        }

        /// <summary>
        /// Reconciles value and selection in the direction that can succeed. If the value matches
        /// an item, or the popup has just closed, the selection follows the value, and a missing
        /// match then clears the selection. If there is no match but a selection exists, the value
        /// is rewritten from that selection. With neither, nothing changes. The display text is
        /// refreshed only when not called on popup close.
        /// </summary>
        public void SyncParametersWithSelection(bool syncOnPopupClosed = false)
        {
            switch (_comboBoxEditor.SelectionMode)
            {
                case Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Single:
                    var foundItem = GridEditorsDataHelper.FindItem(_comboBoxEditor.ItemsSource, _comboBoxEditor.ValueMember, _comboBoxEditor.EditorValueType, _comboBoxEditor.EditorValue);
                    if (foundItem != null || syncOnPopupClosed)
                    {
                        TryUpdateSelectedItem(foundItem);
                    }
                    else
                    {
                        if (_comboBoxEditor.SelectedItem != null)
                        {
                            TryUpdateValueProperty();
                        }
                    }
                    break;
                case Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple:
                    var newItems = GridEditorsDataHelper.FindItems(_comboBoxEditor.ItemsSource, _comboBoxEditor.ValueMember, _comboBoxEditor.EditorValueType, _comboBoxEditor.EditorValue as IList);
                    if (newItems.Any() || syncOnPopupClosed)
                    {
                        TryUpdateSelectedItems(null, newItems);
                    }
                    else
                    {
                        if (_comboBoxEditor.SelectedItems?.Count > 0)
                        {
                            TryUpdateEditorValueFromSelectedItems();
                        }
                    }
                    break;
                default:
                    // Any selection mode other than Single or Multiple is rejected.
                    throw new ArgumentOutOfRangeException();
            }
            if (syncOnPopupClosed)
                return;
            _updateDisplayText();
        }

        private void TryUpdateValueProperty()
        {
            // If the member lookup yields null, the selected item itself becomes the editor value.
            var newValue = GridEditorsDataHelper.GetPropertyValue(_comboBoxEditor.SelectedItem, _comboBoxEditor.ValueMember) ?? _comboBoxEditor.SelectedItem;
            _updateEditorValue(newValue);
        }

        /// <summary>
        /// Mirrors single selection into SelectedItems, which afterwards holds either nothing or
        /// just SelectedItem.
        /// </summary>
        public void UpdateSelectedItemsOnSingleSelect()
        {
            (_comboBoxEditor.SelectedItems as LockableObservableCollection<object>)?.BeginUpdate();
            _comboBoxEditor.SelectedItems?.Clear();

            if (_comboBoxEditor.SelectedItem != null)
                _comboBoxEditor.SelectedItems?.Add(_comboBoxEditor.SelectedItem);

            (_comboBoxEditor.SelectedItems as LockableObservableCollection<object>)?.EndUpdate();
        }

        public void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Handling is moved onto the UI thread when the notification arrives from another
            // thread.
            if (Dispatcher.UIThread.CheckAccess())
                OnSelectedItemsChangedCore();
            else Dispatcher.UIThread.Post(OnSelectedItemsChangedCore);
        }


        public void OnSelectedItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Dispatcher.UIThread.CheckAccess())
                OnSelectedItemPropertyChangedCore(e);
            else Dispatcher.UIThread.Post((() => OnSelectedItemPropertyChangedCore(e)));
        }

        private void OnSelectedItemsChangedCore()
        {
            // SelectedItem follows the collection even while locked. The editor value and display
            // text are updated only when unlocked.
            if (_comboBoxEditor.SelectionMode != Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple)
                return;
            UpdateSelectedItemOnMultiSelect();
            if (_comboBoxEditor.ParameterChangedLocker.IsLocked)
                return;
            TryUpdateEditorValueFromSelectedItems();
            _updateDisplayText();
        }

        private void OnSelectedItemPropertyChangedCore(PropertyChangedEventArgs e)
        {
            // A DisplayMember change only refreshes the text. It is checked first, so a member
            // named both as display and value member never rewrites the value.
            if (!string.IsNullOrEmpty(_comboBoxEditor.DisplayMember) && e.PropertyName == _comboBoxEditor.DisplayMember)
            {
                _updateDisplayText();
                return;
            }

            // Only an unlocked change to the ValueMember property rewrites the editor value.
            if (string.IsNullOrEmpty(_comboBoxEditor.ValueMember) || e.PropertyName != _comboBoxEditor.ValueMember ||
                _comboBoxEditor.ParameterChangedLocker.IsLocked)
                return;

            if (_comboBoxEditor.SelectionMode == Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Single)
            {
                TryUpdateEditorValueFromSelectedItem();
                return;
            }

            if (_comboBoxEditor.SelectionMode != Zenlavo.AvaloniaUI.Controls.Editors.ItemSelectionMode.Multiple)
                return;
            TryUpdateEditorValueFromSelectedItems();
        }

        private void UpdateSelectedItemOnMultiSelect()
        {
            // The first selected item becomes SelectedItem, and an empty or missing collection
            // gives null.
            var newItem = _comboBoxEditor.SelectedItems?.Count > 0 ? _comboBoxEditor.SelectedItems[0] : null;
            _comboBoxEditor.SelectedItem = newItem;
        }
    }
}
