/*
 * Lets the user pick one item or several from ItemsSource, using ValueMember to map an item to the
 * editor value and DisplayMember to map it to shown text. A ComboBoxEditorStrategy, built in the
 * constructor, decides the text modes (auto-complete, search, combo) and keeps SelectedItem,
 * SelectedItems and EditorValue in step. The ComboBoxEditorValueContainer holds the editable
 * value. When the popup opens, UpdateItemsPresenterDataProperties filters ItemsSource by
 * AutoSearchText and pushes the items and the selection into the ComboBoxPopupControl; a commit
 * close writes them back through SaveItem or SaveItems. Typed characters are caught in a
 * tunnelling TextInput handler for auto-complete, and the caret and selection are restored later
 * through a dispatcher post. Enum item sources switch the member names to "Id" and "Name" and set
 * the :enumSelector pseudo-class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors.Internal;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    public class ComboBoxEditor : PopupEditor
    {
        /// <summary>
        /// Pseudo-class that UpdateEnumSettings turns on while ItemsSource is an enum items source,
        /// and off otherwise.
        /// </summary>
        internal const string isEnumSelector = ":enumSelector";
        /// <summary>
        /// Binding from the inplace ContentPresenter's ContentTemplate to ItemTemplate;
        /// ClearRealEditorPresenter disposes it when that presenter is cleared.
        /// </summary>
        IDisposable? inplaceInactiveContentTemplateSubscriber;
        /// <summary>
        /// Fallback item template that shows ActualDisplayMember; UpdateDefaultItemTemplate
        /// rebuilds it and leaves it null when there is no display member, and both the popup and
        /// the edit box fall back to it when ItemTemplate is null.
        /// </summary>
        IDataTemplate? propertyViewTemplate;
        (int, int, int, string, bool)? textBoxUpdateInfo;
        /// <summary>
        /// While this reports IsLocked, a SelectedItem change in Single mode does not push a new
        /// editor value (see OnPropertyChanged).
        /// </summary>
        internal readonly Locker ParameterChangedLocker = new();
        /// <summary>
        /// Wraps programmatic writes to the text box; OnTextBoxPropertyChanged and
        /// TryUpdateValueProperty ignore changes while it reports IsLocked, so those writes are not
        /// treated as user input.
        /// </summary>
        internal readonly Locker TextBoxTextLocker = new();
        /// <summary>
        /// Observes an IList ItemsSource. It is created in SubscribeItemsSource and disposed in
        /// UnsubscribeItemsSource.
        /// </summary>
        NotificationController? itemsSourceNotificationController;
        /// <summary>
        /// Returns null whenever PopupContent is anything other than a ComboBoxPopupControl, so
        /// every caller checks for null.
        /// </summary>
        internal Func<ComboBoxPopupControl?> getPopupItemsPresenter => () => PopupContent as ComboBoxPopupControl;
        /// <summary>
        /// Raised once per candidate item during filtering through the delegate from
        /// GetItemFiltered; a handler sets IsVisible to hide or keep the item.
        /// </summary>
        public event EventHandler<ComboBoxFilterEventArgs>? FilterItem;

        internal ComboBoxEditorStrategy EditorStrategy { get; set; }

        /// <summary>
        /// Observes the current SelectedItems list for collection and item property changes; it is
        /// replaced each time SelectedItems is reassigned.
        /// </summary>
        NotificationController? selectedItemsNotificationController;

        public static readonly StyledProperty<string?> ValueMemberProperty =
            AvaloniaProperty.Register<ComboBoxEditor, string?>(nameof(ValueMember));

        public static readonly StyledProperty<string?> DisplayMemberProperty =
            AvaloniaProperty.Register<ComboBoxEditor, string?>(nameof(DisplayMember));

        public static readonly DirectProperty<ComboBoxEditor, IEnumerable?> ItemsSourceProperty =
            AvaloniaProperty.RegisterDirect<ComboBoxEditor, IEnumerable?>(nameof(ItemsSource),
                o => o.ItemsSource, (o, v) => o.ItemsSource = v);

        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty =
            ItemsControl.ItemTemplateProperty.AddOwner<ComboBoxEditor>();

        /// <summary>
        /// The final true enables data validation on this property, which AllowDataValidation also
        /// accepts.
        /// </summary>
        public static readonly DirectProperty<ComboBoxEditor, object?> SelectedItemProperty =
            SelectingItemsControl.SelectedItemProperty.AddOwner<ComboBoxEditor>(o => o.SelectedItem,
                (o, v) => o.SelectedItem = v, null, BindingMode.Default, true);

        /// <summary>
        /// Registered without a setter, so only this control's internal setter changes it, through
        /// typing in search mode or a pending auto-complete update.
        /// </summary>
        public static readonly DirectProperty<ComboBoxEditor, string?> AutoSearchTextProperty =
            AvaloniaProperty.RegisterDirect<ComboBoxEditor, string?>(nameof(AutoSearchText),
                o => o.AutoSearchText);

        public static readonly StyledProperty<bool> ApplyItemTemplateToEditBoxProperty =
            AvaloniaProperty.Register<ComboBoxEditor, bool>(nameof(ApplyItemTemplateToEditBox), false);

        public static readonly StyledProperty<bool> AutoCompleteProperty =
            AvaloniaProperty.Register<ComboBoxEditor, bool>(nameof(AutoComplete), false);

        public static readonly StyledProperty<FilterCondition?> FilterConditionProperty =
            AvaloniaProperty.Register<ComboBoxEditor, FilterCondition?>(nameof(FilterCondition));

        public static readonly StyledProperty<ItemSelectionMode> SelectionModeProperty =
            AvaloniaProperty.Register<ComboBoxEditor, ItemSelectionMode>(nameof(SelectionMode),
                ItemSelectionMode.Single);

        public static readonly StyledProperty<bool?> ShowPredefinedSelectItemProperty =
            AvaloniaProperty.Register<ComboBoxEditor, bool?>(nameof(ShowPredefinedSelectItem), null, false);

        /// <summary>
        /// Text placed between the display texts of the selected items in Multiple mode; changing
        /// it refreshes the display text only in that mode.
        /// </summary>
        public static readonly StyledProperty<string> SeparatorStringProperty =
            AvaloniaProperty.Register<ComboBoxEditor, string>(nameof(SeparatorString), ";");

        public static readonly StyledProperty<string?> SelectAllItemTextProperty =
            AvaloniaProperty.Register<ComboBoxEditor, string?>(nameof(SelectAllItemText), null, false);

        public static readonly StyledProperty<string?> ClearValueItemTextProperty =
            AvaloniaProperty.Register<ComboBoxEditor, string?>(nameof(ClearValueItemText), null, false);

        /// <summary>
        /// Data validation is enabled here too. The getter passed in uses the lazily creating
        /// SelectedItems getter, so reading the property always yields a list.
        /// </summary>
        public static readonly DirectProperty<ComboBoxEditor, IList?> SelectedItemsProperty =
            ListBox.SelectedItemsProperty.AddOwner<ComboBoxEditor>(o => o.SelectedItems!, (o, v) => o.SelectedItems = v,
                null!, BindingMode.Default, true);

        IEnumerable? itemsSource;
        object? selectedItem;
        string? autoSearchText;
        IList? selectedItems;
        /// <summary>
        /// A single instance reused for every FilterItem call; it is created on first use and reset
        /// with SetArgs afterwards.
        /// </summary>
        ComboBoxFilterEventArgs? filterEventArgs;

        public string? ValueMember
        {
            get { return GetValue(ValueMemberProperty); }
            set { SetValue(ValueMemberProperty, value); }
        }

        public string? DisplayMember
        {
            get { return GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }

        /// <summary>
        /// Marked as content, so items declared as children in markup populate ItemsSource.
        /// </summary>
        [Content]
        public IEnumerable? ItemsSource
        {
            get { return itemsSource; }
            set { SetAndRaise(ItemsSourceProperty, ref itemsSource, value); }
        }

        public IDataTemplate ItemTemplate
        {
            get { return GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public object? SelectedItem
        {
            get { return selectedItem; }
            set { SetAndRaise(SelectedItemProperty, ref selectedItem, value); }
        }

        public string? AutoSearchText
        {
            get { return autoSearchText; }
            internal set { SetAndRaise(AutoSearchTextProperty, ref autoSearchText, value); }
        }

        public bool ApplyItemTemplateToEditBox
        {
            get { return GetValue(ApplyItemTemplateToEditBoxProperty); }
            set { SetValue(ApplyItemTemplateToEditBoxProperty, value); }
        }

        bool IsEnumSource() =>
            EnumItemsSource.IsEnumItemsSource(ItemsSource);

        /// <summary>
        /// An enum source overrides the user setting: the item template is applied to the edit box
        /// in Single mode and not in Multiple mode.
        /// </summary>
        internal bool ActualApplyItemTemplateToEditBox
        {
            get
            { 
                if (IsEnumSource())
                    return SelectionMode == ItemSelectionMode.Single;
                return ApplyItemTemplateToEditBox;
            }
        }

        /// <summary>
        /// Enum items are matched by their "Id" member; other sources use ValueMember, which may be
        /// null so that the item itself becomes the value.
        /// </summary>
        internal string? ActualValueMember
        {
            get 
            { 
                if (IsEnumSource())
                    return "Id";
                
                return ValueMember;
            } 
        }

        /// <summary>
        /// With an enum source, Multiple mode shows the "Name" member, while Single mode returns
        /// null and relies on the item template in the edit box.
        /// </summary>
        internal string? ActualDisplayMember 
        {
            get 
            {
                if (IsEnumSource())
                {
                    return SelectionMode switch 
                    {
                        ItemSelectionMode.Multiple => "Name",
                        _ => null
                    };
                }
    
                return DisplayMember;
            } 
        }

        /// <summary>
        /// True when the base requests formatting or either member name is set, because then the
        /// display text must be resolved from an item rather than from the raw value.
        /// </summary>
        protected internal override bool HasDisplayTextFormatting =>
            base.HasDisplayTextFormatting ||
            !string.IsNullOrEmpty(ActualDisplayMember) ||
            !string.IsNullOrEmpty(ActualValueMember);

        public bool AutoComplete
        {
            get { return GetValue(AutoCompleteProperty); }
            set { SetValue(AutoCompleteProperty, value); }
        }

        public FilterCondition? FilterCondition
        {
            get { return GetValue(FilterConditionProperty); }
            set { SetValue(FilterConditionProperty, value); }
        }

        public ItemSelectionMode SelectionMode
        {
            get { return GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public bool? ShowPredefinedSelectItem
        {
            get { return GetValue(ShowPredefinedSelectItemProperty); }
            set { SetValue(ShowPredefinedSelectItemProperty, value); }
        }

        public string SeparatorString
        {
            get { return GetValue(SeparatorStringProperty); }
            set { SetValue(SeparatorStringProperty, value); }
        }

        public string? SelectAllItemText
        {
            get { return GetValue(SelectAllItemTextProperty); }
            set { SetValue(SelectAllItemTextProperty, value); }
        }

        public string? ClearValueItemText
        {
            get { return GetValue(ClearValueItemTextProperty); }
            set { SetValue(ClearValueItemTextProperty, value); }
        }

        /// <summary>
        /// Created and subscribed on first read, so the getter returns a list until someone assigns
        /// null; after that, the next read creates a fresh list.
        /// </summary>
        public IList? SelectedItems
        {
            get
            {
                if (selectedItems is null)
                {
                    selectedItems = new LockableObservableCollection<object>();
                    SubscribeSelectedItems(selectedItems);
                }

                return selectedItems;
            }
            // Moves the subscription to the new list before telling the strategy with Reset
            // arguments, so the strategy never sees a list that is not observed.
            set
            {
                UnsubscribeSelectedItems(selectedItems);
                selectedItems = value;
                SubscribeSelectedItems(selectedItems);

                EditorStrategy.OnSelectedItemsChanged(ComboBoxEditorStrategy.ResetEventArgs);
            }
        }

        /// <summary>
        /// Text editing is off by default for this editor.
        /// </summary>
        static ComboBoxEditor()
        {
            ButtonEditor.IsTextEditableProperty.OverrideDefaultValue<ComboBoxEditor>(false);
        }

        /// <summary>
        /// Creates the strategy and hooks typed-text value changes.
        /// </summary>
        public ComboBoxEditor()
        {
            itemsSource = new AvaloniaList<object>(); // Empty one for default values

            // Tunnel routing lets OnTextInput run before the TextBox inserts the text, so it can
            // replace e.Text or mark the event handled.
            AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
            // The strategy must exist before OnPropertyChanged and the handlers below dereference
            // it.
            EditorStrategy = CreateEditorStrategy();
            // Only values that come from typed text in combo mode re-run the strategy's value
            // handling; other sources are handled elsewhere, for example in OnPropertyChanged for
            // EditorValue.
            ValueContainer.OnValueChangedAction = source =>
            {
                if (EditorStrategy.IsInTextEditingComboMode() && source == UpdateEditorValueSource.TextInput)
                    EditorStrategy.EditorValueChangedProceed();
            };
        }

        protected override EditorValueContainer CreateEditorValueContainer() =>
            new ComboBoxEditorValueContainer(this, EditorValueChangedLocker);

        internal ComboBoxEditorValueContainer ComboBoxValueContainer =>
            (ComboBoxEditorValueContainer)ValueContainer;

        public void ScrollIntoView(object item) =>
            getPopupItemsPresenter()?.ScrollIntoView(item);

        /// <summary>
        /// Gives the strategy this editor, an accessor that yields the text box or null, a callback
        /// that converts a source value and applies and validates it, and the display text
        /// refresher.
        /// </summary>
        ComboBoxEditorStrategy CreateEditorStrategy() =>
            new(this,
                () => realEditor as TextBox,
                source =>
                {
                    // The error text is discarded; a failed conversion leaves the editor value
                    // unchanged.
                    string errorText = "";
                    if (ConvertSourceToEditorValue(source, out object? editorValue, ref errorText))
                    {
                        ValueContainer.UpdateEditorValue(editorValue, UpdateEditorValueSource.ValueChanging);
                        DoValidate(false);
                    }
                },
                UpdateDisplayText);

        /// <summary>
        /// Fills the new text box under the lock so the write is not taken as input, then clears
        /// its undo stack so the user cannot undo back to an empty box.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            TextBoxTextLocker.DoLockedAction(UpdateTextBoxText);
            ClearUndoStack(realEditor as TextBox);
        }

        /// <summary>
        /// Detaches the pointer handler and the text box listener, and drops any pending caret
        /// update, which belongs to the old text box.
        /// </summary>
        protected override void UnsubscribeComponents()
        {
            if (realEditorTextPresenterPanel != null)
                realEditorTextPresenterPanel.RemoveHandler(InputElement.PointerPressedEvent,
                    OnTextPresenterPointerPressed);
            
            base.UnsubscribeComponents();
            
            if (realEditor is TextBox textBox)
            {
                textBoxUpdateInfo = null;
                textBox.PropertyChanged -= OnTextBoxPropertyChanged;
            }

            // Releases the presenter's content and binding, then forgets it so the next template
            // gets a new presenter.
            ClearRealEditorPresenter();
            realEditorPresenter = null;
        }

        protected override void SubscribeComponents()
        {
            base.SubscribeComponents();
            
            if (realEditor is TextBox textBox)
                textBox.PropertyChanged += OnTextBoxPropertyChanged;
        }

        /// <summary>
        /// Order matters: UpdateDefaultItemTemplate must run before UpdateEditBoxContentTemplate,
        /// which may fall back to the template it builds.
        /// </summary>
        protected override void OnRealEditorTemplateApplied(object? sender, TemplateAppliedEventArgs e)
        {
            base.OnRealEditorTemplateApplied(sender, e);
            UpdateDefaultItemTemplate();
            UpdateEditBoxContentTemplate();

            if (realEditorTextPresenterPanel != null)
                realEditorTextPresenterPanel.AddHandler(InputElement.PointerPressedEvent,
                    OnTextPresenterPointerPressed, RoutingStrategies.Tunnel);
        }

        /// <summary>
        /// A click in the text area commits any pending auto-complete selection before the pointer
        /// changes the caret.
        /// </summary>
        void OnTextPresenterPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            EditorStrategy.FlushAutoCompleteSelection();
        }
        
        /// <summary>
        /// Removes the content template only when the container holds no explicit content, so a
        /// template supplied with real content survives detaching.
        /// </summary>
        protected override void ClearOnDetachFromLogicalTree()
        {
            if (editBoxContentContainer is { Content: null } && editBoxContentPresenter is not null)
                editBoxContentPresenter.ClearValue(ContentPresenter.ContentTemplateProperty);

            base.ClearOnDetachFromLogicalTree();
        }

        /// <summary>
        /// Reapplies the edit box template on reattach, since detaching may have cleared it.
        /// </summary>
        protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
        {
            base.OnAttachedToLogicalTree(e);
            UpdateEditBoxContentTemplate();
        }

        /// <summary>
        /// In Single mode with the template applied to the edit box, the selected item object
        /// itself becomes the content so the template renders it; otherwise the presenter gets
        /// plain display text or the watermark.
        /// </summary>
        protected override void UpdateEditBoxContent()
        {
            bool useItemTemplateOnEditBox = ActualApplyItemTemplateToEditBox && SelectionMode == ItemSelectionMode.Single;
            if (editBoxContentPresenter is not null)
                editBoxContentPresenter.Content = useItemTemplateOnEditBox
                    ? ComboBoxValueContainer.GetEditableSelectedItem()
                    : GetDisplayTextOrWatermark();

            if (realEditorPresenter is ContentPresenter contentPresenter && useItemTemplateOnEditBox)
                contentPresenter.Content = ComboBoxValueContainer.GetEditableSelectedItem();
        }

        /// <summary>
        /// The edit box and the text box presenter are shown in turn: exactly one is visible,
        /// chosen by whether the strategy allows text editing.
        /// </summary>
        protected override void UpdateRealEditorComponentsVisibility()
        {
            editBoxContentContainer?.SetValue(IsVisibleProperty, !EditorStrategy.IsInTextEditable);
            realEditorTextPresenterPanel?.SetValue(IsVisibleProperty, EditorStrategy.IsInTextEditable);
        }

        protected override void FindOrCreateRealEditorPresenter(TemplateAppliedEventArgs e)
        {
            TryUpdateRealEditorPresenter();
        }

        /// <summary>
        /// Installs a templated ContentPresenter when the item template is to be applied in Single
        /// mode and a template exists; otherwise it installs an MxTextBlock. It returns true when a
        /// new presenter was installed, so callers know to attach it.
        /// </summary>
        bool TryUpdateRealEditorPresenter()
        {
            bool result = false;
            if (ActualApplyItemTemplateToEditBox && SelectionMode == ItemSelectionMode.Single && 
                ItemTemplate != null &&
                realEditorPresenter is not ContentPresenter)
            {
                RemoveRealEditorPresenterFromPanel();
                var newPresenter = new ContentPresenter();
                // OneWay binding to this editor's ItemTemplate, so later template changes reach
                // the presenter without rebuilding it.
                inplaceInactiveContentTemplateSubscriber = newPresenter.Bind(ContentPresenter.ContentTemplateProperty,
                    new Binding($"{nameof(ItemTemplate)}") { Mode = BindingMode.OneWay, Source = this });

                SetRealEditorPresenter(newPresenter);
                result = true;
            }
            else if (realEditorPresenter is not MxTextBlock)
            {
                RemoveRealEditorPresenterFromPanel();
                ClearRealEditorPresenter();

                SetRealEditorPresenter(new MxTextBlock());
                result = true;
            }

            return result;
        }

        void RemoveRealEditorPresenterFromPanel()
        {
            if (realEditorPresenter is not null &&
                realEditorPresenter.Parent is Panel panelContainer)
                panelContainer.Children.Remove(realEditorPresenter);
        }
        
        /// <summary>
        /// Sets the attached DockPanel and Grid layout values so the presenter lands in the left or
        /// second-column slot under either panel type, then refreshes its content and highlighting.
        /// </summary>
        void SetRealEditorPresenter(Control newPresenter)
        {
            newPresenter.Name = "PART_RealEditorPresenter";
            DockPanel.SetDock(newPresenter, Dock.Left);
            Grid.SetColumn(newPresenter, 1);

            realEditorPresenter = newPresenter;

            UpdateEditBoxContent();
            UpdateHighlightedText();
        }

        /// <summary>
        /// Works only for the inactive inplace presentation with an existing container, and
        /// reattaches only when TryUpdateRealEditorPresenter actually swapped the presenter.
        /// </summary>
        void UpdateAndAttachRealEditorPresenter()
        {
            if (EditorMode != EditorMode.InplaceInactive || inactiveContainer == null)
                return;

            if (TryUpdateRealEditorPresenter())
            {
                UpdatePresenterText();
                AttachRealEditorPresenter();
                UpdateAppearanceProperties();
            }
        }

        void ClearRealEditorPresenter()
        {
            // Only a ContentPresenter carries item content and a template binding that need
            // releasing.
            if (realEditorPresenter is ContentPresenter presenter)
            {
                presenter.Content = null;
                inplaceInactiveContentTemplateSubscriber?.Dispose();
            }
        }

        /// <summary>
        /// An explicit ItemTemplate wins over the display member template, which may itself be
        /// null.
        /// </summary>
        void UpdateItemTemplate(ComboBoxPopupControl? popupItemsPresenter)
        {
            if (popupItemsPresenter != null)
                popupItemsPresenter.ItemTemplate = ItemTemplate ?? propertyViewTemplate;
        }

        /// <summary>
        /// Example: ApplyItemTemplateToEditBox true, ItemTemplate null and DisplayMember "Title"
        /// give the "Title" display template; with ApplyItemTemplateToEditBox false the template is
        /// null and the edit box shows text.
        /// </summary>
        void UpdateEditBoxContentTemplate()
        {
            if (editBoxContentPresenter != null)
            {
                var editBoxItemTemplate = ActualApplyItemTemplateToEditBox
                    ? ItemTemplate ?? 
                      (string.IsNullOrEmpty(ActualDisplayMember) ? null : propertyViewTemplate)
                    : null;
                AvaloniaPropertyHelper.SetStyleValue(editBoxContentPresenter, ContentPresenter.ContentTemplateProperty,
                    editBoxItemTemplate);
            }
        }

        void UpdateDefaultItemTemplate()
        {
            propertyViewTemplate = !string.IsNullOrEmpty(ActualDisplayMember)
                ? new DisplayValueDefaultTemplate { DisplayPropertyName = ActualDisplayMember }
                : null;
        }

        /// <summary>
        /// Sets the popup's item template first, selects the whole text when auto-complete is
        /// active but no auto-complete selection is pending, and then fills and selects the items.
        /// </summary>
        protected override void OnPopupOpened()
        {
            base.OnPopupOpened();

            var popupItemsPresenter = getPopupItemsPresenter();
            if (popupItemsPresenter != null)
                UpdateItemTemplate(popupItemsPresenter);

            if (EditorStrategy.IsInAutoComplete && !EditorStrategy.IsInAutoCompleteSelection)
                SelectAll();

            UpdateItemsPresenterDataProperties();
        }

        /// <summary>
        /// Multiple mode needs a confirm step: read-only with no buttons or OkCancel becomes Close,
        /// and no buttons becomes OkCancel. Any explicit choice, and Single mode, falls through to
        /// the base rules.
        /// </summary>
        protected override void UpdateActualPopupFooterButtons()
        {
            if (SelectionMode == ItemSelectionMode.Multiple)
            {
                if (ReadOnly && (PopupFooterButtons == null || PopupFooterButtons == Editors.PopupFooterButtons.OkCancel))
                {
                    ActualPopupFooterButtons = Editors.PopupFooterButtons.Close;
                    return;
                }
                if (PopupFooterButtons == null)
                {
                    ActualPopupFooterButtons = Editors.PopupFooterButtons.OkCancel;
                    return;
                }
            }

            base.UpdateActualPopupFooterButtons();
        }

        /// <summary>
        /// Typing opens the popup when auto-complete or text editing is on; only auto-complete
        /// rewrites the typed input.
        /// </summary>
        void OnTextInput(object? sender, TextInputEventArgs e)
        {
            if (realEditor is TextBox textBox)
            {
                if (AutoComplete || IsTextEditable)
                    OpenPopup();
                if (AutoComplete)
                    TextInputProcessing(e, textBox);
            }
        }

        /// <summary>
        /// Builds the text the user would have, the prefix before the selection plus the typed
        /// characters, and looks for a matching item. Example: items "Apple" and "Pear", with "A"
        /// before the caret, typing "p" gives "Ap". If the helper reports "Apple", the box is
        /// cleared, "Apple" is inserted instead, and the pending update selects 2..5 and sets
        /// AutoSearchText to "Ap".
        /// </summary>
        void TextInputProcessing(TextInputEventArgs e, TextBox textBox)
        {
            // The smallest of caret, selection start and selection end is where the typed text
            // replaces the selection.
            int position = Math.Min(Math.Min(textBox.CaretIndex, textBox.SelectionStart), textBox.SelectionEnd);
            string inputText = textBox.Text.Substring(0, position) + ConvertNullInputText(e.Text);
            if (!EditorsDataHelper.FindFirstFilteredItem(ItemsSource!, ActualDisplayMember!, inputText, out _,
                    out string autoSearchValue))
            {
                if (EditorStrategy is not null && !EditorStrategy.IsInAutoCompleteSelection)
                {
                    // Example: "Apple" with the caret at 1 and "x" typed gives "Ax" with no match;
                    // the key is swallowed and the pending update selects 2..5, keeping the rest
                    // of the text selected. The Math.Min keeps the index within the text.
                    int selectionStart = Math.Min(textBox.Text.Length, position + ConvertNullInputText(e.Text).Length);
                    textBoxUpdateInfo = (selectionStart, selectionStart, textBox.Text.Length, string.Empty, false);
                    UpdateTextBoxAsync();
                }

                e.Handled = true;
            }
            else
            {
                if (ReadOnly)
                    e.Handled = true;
                else
                {
                    // Clearing first means the inserted e.Text becomes the whole content; the
                    // resulting non-empty Text change then triggers UpdateTextBoxAsync through
                    // OnTextBoxPropertyChanged.
                    textBox.Clear();
                    e.Text = autoSearchValue;
                    textBoxUpdateInfo = (inputText.Length, inputText.Length,
                        ConvertNullInputText(e.Text).Length, inputText, true);
                }
            }
        }

        /// <summary>
        /// Treats null text as empty so that lengths and concatenation work.
        /// </summary>
        static string ConvertNullInputText(string? inputText) =>
            inputText ?? string.Empty;

        /// <summary>
        /// The strategy gets the first chance at the key. Up and down navigation in the open popup
        /// runs only if the strategy left the key unhandled, and the base handler runs last.
        /// </summary>
        protected override void OnKeyDown(object? sender, KeyEventArgs e)
        {
            EditorStrategy?.PreviewKeyDown(e, OpenPopup, 
                () => TryUpdateValueProperty(realEditor, UpdateEditorValueSource.TextInput));

            if (IsPopupOpen && !e.Handled)
            {
                var itemsPresenter = getPopupItemsPresenter();
                if (itemsPresenter != null)
                    ComboBoxEditorStrategy.UpDownPopupNavigate(e, itemsPresenter);
            }

            base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// Ignores locked, programmatic writes. A pending auto-complete update is applied once the
        /// new text is non-empty; otherwise, in search mode and when editable, the typed text
        /// becomes AutoSearchText, which refilters the popup through OnPropertyChanged.
        /// </summary>
        void OnTextBoxPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property == TextBox.TextProperty && !TextBoxTextLocker.IsLocked)
            {
                if (textBoxUpdateInfo != null && !string.IsNullOrEmpty(e.NewValue as string))
                    UpdateTextBoxAsync();
                else
                {
                    if (EditorStrategy.IsInTextEditingSearchMode() && !ReadOnly)
                        AutoSearchText = ConvertNullInputText(e.NewValue as string);
                }
            }
        }
        
        /// <summary>
        /// In combo mode the box shows the editable value itself and skips the write when it
        /// already holds that value; in other modes it shows the display object of the selected
        /// item.
        /// </summary>
        void UpdateTextBoxText()
        {
            if (realEditor is TextBox textBox)
            {
                var sourceValue = ComboBoxValueContainer.GetEditableEditorValue();
                if (!EditorStrategy.IsInTextEditingComboMode())
                    sourceValue = EditorsDataHelper.GetDisplayObjectFromItem(
                        ComboBoxValueContainer.GetEditableSelectedItem()!, ActualDisplayMember);
                else
                {
                    if (textBox.Text == sourceValue)
                        return;
                }

                textBox.Text = DisplayTextHelper.GetText(sourceValue, string.Empty);
            }
        }

        /// <summary>
        /// Posted to the UI dispatcher so the caret and selection are set after the TextBox has
        /// finished handling the current input, which would otherwise overwrite them.
        /// </summary>
        void UpdateTextBoxAsync()
        {
            Dispatcher.UIThread.Post(() =>
            {
                if (textBoxUpdateInfo != null)
                {
                    if (realEditor is TextBox textBox)
                    {
                        var info = textBoxUpdateInfo.Value;
                        textBox.CaretIndex = info.Item1;
                        textBox.SelectionStart = info.Item2;
                        textBox.SelectionEnd = info.Item3;

                        if (info.Item5)
                            AutoSearchText = info.Item4;
                        textBoxUpdateInfo = null;
                    }
                }
            });
        }

        protected override void UpdateRealEditorValue()
        {
        }

        /// <summary>
        /// In combo mode without ValidateOnInput the base commits the typed text. In search mode
        /// with a display member and a closed popup, the box reverts to the selected item's text;
        /// the search text is then dropped unless the popup is still open.
        /// </summary>
        protected override void OnRealTextEditorLostFocus(object? sender, RoutedEventArgs e)
        {
            if (EditorStrategy.IsInTextEditingComboMode() && !ValidateOnInput)
                base.OnRealTextEditorLostFocus(sender, e);
            else if (EditorStrategy.IsInTextEditingSearchMode() && !string.IsNullOrEmpty(ActualDisplayMember))
            {
                if (popup?.IsOpen != true)
                    TextBoxTextLocker.DoLockedAction(() => UpdateTextBoxText());
            }

            if (popup?.IsOpen != true)
                EditorStrategy.FlushAutoSearchText();
        }

        /// <summary>
        /// Only combo mode turns typed text into a value, and never while the text box is being
        /// written programmatically.
        /// </summary>
        protected override void TryUpdateValueProperty(object? sourceControl,
            UpdateEditorValueSource? updateSource = default)
        {
            if (EditorStrategy.IsInTextEditingComboMode() && !TextBoxTextLocker.IsLocked)
                base.TryUpdateValueProperty(sourceControl, updateSource);
        }

        protected override void UpdateUnfocusedRealEditorText()
        {
        }

        /// <summary>
        /// After the base resets the value, the text box is rewritten under the lock to match it.
        /// </summary>
        public override void ResetInvalidUserInput()
        {
            base.ResetInvalidUserInput();
            TextBoxTextLocker.DoLockedAction(() => UpdateTextBoxText());
        }

        /// <summary>
        /// Commits the popup's selection unless the editor is read-only: a single item is saved,
        /// the search is cleared and the text selected, while multiple items are saved as a list
        /// and the display text is refreshed.
        /// </summary>
        internal void TrySaveSelectedItemsOnPopupAction()
        {
            var popupItemsPresenter = getPopupItemsPresenter();
            if (popupItemsPresenter == null || ReadOnly)
                return;

            if (SelectionMode == ItemSelectionMode.Single)
            {
                SaveItem(popupItemsPresenter.GetSelectedItem());
                EditorStrategy.FlushAutoSearchText();
                SelectAll();
            }
            else if (SelectionMode == ItemSelectionMode.Multiple)
            {
                SaveItems(popupItemsPresenter?.GetSelectedItems()?.ToList());
                UpdateDisplayText();
            }
        }

        /// <summary>
        /// The value is the item's ValueMember property, or the item itself when that lookup yields
        /// null. Example: item {Id = 5} with value member "Id" gives 5. If the container refuses
        /// the item, the strategy re-syncs the selection from the value.
        /// </summary>
        void SaveItem(object? item)
        {
            object? valueCandidate = BaseEditorReflectionHelper.GetPropertyValue(item, ActualValueMember) ?? item;

            ComboBoxValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(valueCandidate),
                UpdateEditorValueSource.ValueChanging);

            if (ComboBoxValueContainer.TrySaveSelectedItem(item))
                UpdateDisplayText();
            else
            {
                EditorStrategy.SyncParametersWithSelection(true);
                UpdateEditBoxContent();
            }
        }

        /// <summary>
        /// Builds a value list from the items' value members, applies it, and re-syncs the
        /// selection if the container does not accept the items.
        /// </summary>
        void SaveItems(IList? items)
        {
            IList? valueCandidate = EditorsDataHelper.CreateEditorValueFromSelectedItems(items, ActualValueMember);

            ComboBoxValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(valueCandidate),
                UpdateEditorValueSource.ValueChanging);

            if (!ComboBoxValueContainer.TrySaveSelectedItems(items))
                EditorStrategy.SyncParametersWithSelection(true);
        }

        /// <summary>
        /// Only validation that also updated the editor value re-runs the strategy's value
        /// handling.
        /// </summary>
        protected override void DoValidate(bool updateEditorValue)
        {
            base.DoValidate(updateEditorValue);

            if (updateEditorValue)
                EditorStrategy.EditorValueChangedProceed();
        }
        
        /// <summary>
        /// SelectedItem and SelectedItems also accept binding validation errors.
        /// </summary>
        protected override bool AllowDataValidation(AvaloniaProperty property) =>
            base.AllowDataValidation(property) || 
            property == SelectedItemProperty ||
            property == SelectedItemsProperty;

        /// <summary>
        /// Filters ItemsSource by AutoSearchText, forcing StartsWith during auto-complete, and
        /// chooses the item to highlight before pushing the list and selection into the popup.
        /// </summary>
        internal void UpdateItemsPresenterDataProperties()
        {
            var popupItemsPresenter = getPopupItemsPresenter();
            if (popupItemsPresenter != null)
            {
                var filteredItems = EditorsDataHelper.GetFilteredItems(ItemsSource!, ActualDisplayMember!, AutoSearchText,
                    EditorStrategy.IsInAutoComplete
                        ? Editors.FilterCondition.StartsWith
                        : FilterCondition, GetItemFiltered());

                var editableSelectedItem = ComboBoxValueContainer.GetEditableSelectedItem();
                object? itemForSelection = null;

                // In search mode without an explicit filter condition, the item matching the
                // search text is preferred, falling back to the selected item outside combo mode.
                if (EditorStrategy.IsInTextEditingSearchMode() && FilterCondition == null)
                {
                    itemForSelection = FindItemInTextEditingSearchMode() ??
                                       (EditorStrategy.IsInTextEditingComboMode() ? null : editableSelectedItem);
                }
                else
                {
                    // When the text is editable and the selected item was filtered out, outside
                    // auto-complete or during an auto-complete selection, the first filtered item
                    // is highlighted instead. Example: selected "Pear" with search "Ap" highlights
                    // "Apple".
                    bool isSelectedItemExist = editableSelectedItem != null &&
                                               filteredItems.Contains(editableSelectedItem);
                    itemForSelection =
                        EditorStrategy.IsInTextEditable &&
                        ((EditorStrategy.IsInAutoCompleteSelection && !isSelectedItemExist) ||
                         (!EditorStrategy.IsInAutoComplete && !isSelectedItemExist))
                            ? filteredItems.FirstOrDefault() : editableSelectedItem;
                }

                filterEventArgs?.Clear();

                popupItemsPresenter.UpdateItemsWithLocker(filteredItems.ToList());

                if (SelectionMode == ItemSelectionMode.Single)
                    popupItemsPresenter.InitSelectedItem(itemForSelection);
                else if (SelectionMode == ItemSelectionMode.Multiple)
                    popupItemsPresenter.InitSelectedItems(ComboBoxValueContainer.GetEditableSelectedItems());

                popupItemsPresenter.ScrollIntoView();
            }
        }

        /// <summary>
        /// Looks up an item by AutoSearchText, or by the text box text when the search text is
        /// empty.
        /// </summary>
        object? FindItemInTextEditingSearchMode() =>
            EditorsDataHelper.FindItem(ItemsSource!, 
                ActualDisplayMember!, 
                EditorValueType, 
                string.IsNullOrEmpty(AutoSearchText) ? ConvertNullInputText((realEditor as TextBox)?.Text) : AutoSearchText);

        /// <summary>
        /// Returns null when nobody handles FilterItem. Otherwise it returns a delegate that reuses
        /// one args object for every item, so handlers should read it during the call rather than
        /// keep it.
        /// </summary>
        Func<object, string?, bool, bool>? GetItemFiltered()
        {
            if (FilterItem != null)
            {
                return (item, searchText, isVisible) =>
                {
                    if (filterEventArgs == null)
                        filterEventArgs = new ComboBoxFilterEventArgs(item, searchText, isVisible);
                    else
                        filterEventArgs.SetArgs(item, searchText, isVisible);

                    FilterItem(this, filterEventArgs);
                    return filterEventArgs.IsVisible;
                };
            }

            return null;
        }

        /// <summary>
        /// In Single mode, combo and display-value modes show the value as is; otherwise the value
        /// is mapped back to its item and the item's display member is shown. Multiple mode joins
        /// the display texts of the matching items with SeparatorString.
        /// </summary>
        protected override string GetDisplayTextCore(object? sourceValue)
        {
            object? item = null;
            if (SelectionMode == ItemSelectionMode.Single)
            {
                if (EditorStrategy.IsInTextEditingComboMode() ||
                    EditorStrategy.IsInDisplayEditorValueMode())
                {
                    item = sourceValue;
                }
                else
                {
                    item = EditorStrategy.FindItem(sourceValue);
                    if (item is not null)
                        item = EditorsDataHelper.GetDisplayObjectFromItem(item, ActualDisplayMember);
                }
            }
            else if (SelectionMode == ItemSelectionMode.Multiple)
            {
                item = EditorsDataHelper.GetDisplayTextFromSelectedItems(EditorStrategy.FindItems(sourceValue),
                    ActualDisplayMember, SeparatorString);
            }

            return base.GetDisplayTextCore(item);
        }

        /// <summary>
        /// Combo mode clears the typed value through the base. Selection modes save a null item or
        /// an empty list, so the selection and value clear together.
        /// </summary>
        protected override void SetNullValue()
        {
            if (EditorStrategy!.IsInTextEditingComboMode())
            {
                base.SetNullValue();
                return;
            }
            
            if (SelectionMode == ItemSelectionMode.Single)
                SaveItem(null);
            else if (SelectionMode == ItemSelectionMode.Multiple)
            {
                SaveItems(new List<object>());
                UpdateDisplayText();
            }

            UpdateNullValueButtonVisibility();
        }

        /// <summary>
        /// Hidden during auto-complete; a list value shows the button only when it has entries, so
        /// an empty Multiple selection hides it.
        /// </summary>
        protected override bool IsNullValueButtonVisibleCore(TextBox? textBox)
        {
            if (EditorStrategy!.IsInAutoComplete)
                return false;

            if (ValueContainer.GetEditableEditorValue() is IList list)
                return list.Count > 0;
            
            return base.IsNullValueButtonVisibleCore(textBox);
        }

        void UnsubscribeItemsSource()
        {
            if (itemsSourceNotificationController is not null)
            {
                itemsSourceNotificationController.Dispose();
                itemsSourceNotificationController = null;
            }
        }

        /// <summary>
        /// Only IList sources are observed; any change in them re-syncs the selection, and other
        /// enumerables are read only when the source is replaced.
        /// </summary>
        void SubscribeItemsSource(IEnumerable? itemsSource)
        {
            if (itemsSource is null)
                return;

            if (itemsSource is IList list)
            {
                itemsSourceNotificationController = NotificationController.Create(list,
                    (s, e) => EditorStrategy.SyncParametersWithSelection(false), null);
            }
        }
        
        internal protected override void SetIsTextEditable(bool value) { }
        /// <summary>
        /// The checks form one else-if chain, so each change takes a single branch; ReadOnly is
        /// checked again at the end so it can also refresh the footer buttons.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            
            if (change.Property == DisplayMemberProperty)
                OnDisplayMemberChanged();
            else if (change.Property == ItemTemplateProperty)
            {
                UpdateEditBoxContentTemplate();
                UpdateAndAttachRealEditorPresenter();
            }
            else if (change.Property == ApplyItemTemplateToEditBoxProperty)
                OnApplyItemTemplateToEditBoxChanged();
            else if (change.Property == SelectedItemProperty && SelectionMode == ItemSelectionMode.Single)
            {
                // Keeps SelectedItems in line with the single selection, derives the value unless
                // ParameterChangedLocker is held, and then rewrites the text under the lock.
                EditorStrategy.UpdateSelectedItemsOnSingleSelect();
                if (!ParameterChangedLocker.IsLocked)
                    EditorStrategy.TryUpdateEditorValueFromSelectedItem();
                TextBoxTextLocker.DoLockedAction(() => UpdateTextBoxText());
                UpdateDisplayText();
            }
            else if (change.Property == ValueMemberProperty || change.Property == EditorValueTypeProperty)
                OnValueMemberChanged();
            else if (change.Property == EditorValueProperty)
            {
                // A new editor value re-runs the strategy; in search mode the text box is
                // rewritten to follow it.
                EditorStrategy.EditorValueChangedProceed();
                if (EditorStrategy.IsInTextEditingSearchMode())
                    TextBoxTextLocker.DoLockedAction(() => UpdateTextBoxText());
            }
            else if (change.Property == AutoSearchTextProperty && IsTextEditable)
                UpdateItemsPresenterDataProperties();
            else if (change.Property == AutoCompleteProperty)
            {
                EditorStrategy?.FlushAutoSearchText();
                UpdateNullValueButtonVisibility();
                
                // Turning auto-complete on empties the text box so matching starts from scratch.
                if (AutoComplete && realEditor is TextBox textBox)
                    textBox.Text = string.Empty;
                
            }
            else if (change.Property == ReadOnlyProperty && ReadOnly ||
                     change.Property == ButtonEditor.IsTextEditableProperty && !EditorStrategy!.IsInAutoComplete)
                EditorStrategy?.FlushAutoSearchText();
            else if (change.Property == ItemsSourceProperty)
            {
                // The old value goes to UpdateEnumSettings so that switching from an enum source
                // back to a plain one also resets the enum-specific members; the old list is
                // unsubscribed before the new one is observed.
                UnsubscribeItemsSource();
                UpdateEnumSettings(change.OldValue);
                EditorStrategy.SyncParametersWithSelection(false);
                SubscribeItemsSource(itemsSource);
            }
            else if (change.Property == SelectionModeProperty)
            {
                // A saved value from the other selection mode no longer applies, so it is dropped
                // before the selection is re-synced and the presenters, visibility and footers are
                // rebuilt.
                ValueContainer.FlushSavedValue();
                
                if (IsEnumSource())
                    UpdateEnumDisplaySettings();
                EditorStrategy.SyncParametersWithSelection(false);
                UpdateRealEditorComponentsVisibility();
                UpdateActualPopupFooterButtons();
                UpdateAndAttachRealEditorPresenter();
            }
            else if (change.Property == SeparatorStringProperty && SelectionMode == ItemSelectionMode.Multiple)
                UpdateDisplayText();
            else if (change.Property == ActualErrorShowModeProperty)
            {
                // Removes the current error indicator and rebuilds it under the new show mode.
                TryRemoveErrorIndicator(null);
                UpdateAppearanceProperties();
                UpdateErrorIndicatorState();
            }

            if (change.Property == ReadOnlyProperty)
                UpdateActualPopupFooterButtons();
        }

        /// <summary>
        /// The edit box content is updated before the template switch when the template turns on,
        /// and after it when it turns off, so content and template stay compatible.
        /// </summary>
        private void OnApplyItemTemplateToEditBoxChanged()
        {
            if (ActualApplyItemTemplateToEditBox)
                UpdateEditBoxContent(); // to have non-default editbox content
            UpdateEditBoxContentTemplate();
            UpdateAndAttachRealEditorPresenter();
            if (ActualApplyItemTemplateToEditBox == false)
                UpdateEditBoxContent(); // to change editbox content to string default text
        }

        /// <summary>
        /// Rebuilds the display template first, because the edit box template and the texts below
        /// depend on it.
        /// </summary>
        private void OnDisplayMemberChanged()
        {
            UpdateDefaultItemTemplate();
            UpdateEditBoxContentTemplate();
            UpdateTextBoxText();
            UpdateDisplayText();
        }

        private void OnValueMemberChanged()
        {
            EditorStrategy.SyncParametersWithSelection(false);
        }

        /// <summary>
        /// Runs the member and display updates when either the new or the old source is an enum
        /// source, so entering or leaving enum mode both refresh them.
        /// </summary>
        void UpdateEnumSettings(object? oldItems)
        {
            var isEnum = IsEnumSource();
            PseudoClasses.Set(isEnumSelector, isEnum);
            if (isEnum || EnumItemsSource.IsEnumItemsSource(oldItems))
            {
                OnValueMemberChanged();
                UpdateEnumDisplaySettings();
            }
        }

        void UpdateEnumDisplaySettings()
        {
            OnApplyItemTemplateToEditBoxChanged();
            OnDisplayMemberChanged(); 
        }
        
        /// <summary>
        /// IList.Add returns -1 when the item was not added, and then no change is reported.
        /// </summary>
        public void SelectItem(object item)
        {
            if (item != null && SelectedItems?.Add(item) != -1)
                RaiseSelectedItemsChanged(NotifyCollectionChangedAction.Add, item);
        }

        /// <summary>
        /// The removal is reported even if the item was not in the list.
        /// </summary>
        public void UnselectItem(object item)
        {
            if (item != null && SelectedItems != null)
            {
                SelectedItems.Remove(item);
                RaiseSelectedItemsChanged(NotifyCollectionChangedAction.Remove, item);
            }
        }

        /// <summary>
        /// Lists that raise their own notifications already reach the strategy through the
        /// notification controller, so a manual event is raised only for plain lists to avoid
        /// reporting a change twice.
        /// </summary>
        void RaiseSelectedItemsChanged(NotifyCollectionChangedAction action, object item)
        {
            if (SelectedItems is not INotifyCollectionChanged && SelectedItems is not IBindingList)
                EditorStrategy.OnSelectedItemsChanged(new NotifyCollectionChangedEventArgs(action, new[] { item }));
        }

        void UnsubscribeSelectedItems(IList? items)
        {
            if (selectedItemsNotificationController is not null)
            {
                selectedItemsNotificationController.Dispose();
                selectedItemsNotificationController = null;
            }
        }

        /// <summary>
        /// Refreshes the clear button even for a null list, then observes both collection changes
        /// and property changes of the items.
        /// </summary>
        void SubscribeSelectedItems(IList? items)
        {
            UpdateNullValueButtonVisibility();
            if (items is null)
                return;

            selectedItemsNotificationController = NotificationController.Create(items, SelectedItemsCollectionChanged,
                SelectedItemPropertyChanged);
        }

        void SelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            EditorStrategy.OnSelectedItemsChanged(e);
            UpdateNullValueButtonVisibility();
        }

        void SelectedItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            EditorStrategy.OnSelectedItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// Nothing is saved while text editing has left an empty selection. A commit saves the
        /// popup selection, and in search mode also rewrites the text under the lock and selects
        /// it.
        /// </summary>
        protected override void OnPopupClosed(ClosingPopupEventArgs? args)
        {
            if (EditorStrategy!.IsInTextEditingEmptySelection())
                return;
            
            if (args != null && args.CloseMode == PopupCloseMode.Commit)
                TrySaveSelectedItemsOnPopupAction();

            if (EditorStrategy.IsInTextEditingSearchMode() && args != null && args.CloseMode == PopupCloseMode.Commit)
            {
                TextBoxTextLocker.DoLockedAction(() => UpdateTextBoxText());
                SelectAll();
            }
        }
    }
}
