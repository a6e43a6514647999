/*
 * Extends the text editor with configurable buttons, a command that clears the value, and a
 * read-only display box that replaces the text area when text editing is turned off. Each
 * ButtonSettings item in Buttons is added as a logical child and turned into a Button. That button
 * goes into the inner TextBox's InnerLeftContent or InnerRightContent stack panels, or into one
 * grid part with a column per button when ShowText is false. The template lifecycle drives the
 * work: UnsubscribeComponents tears the buttons down and locks buttonsCreateLocker, and
 * FindComponents locates the grid, builds the buttons and resets the locker. Afterwards, changes
 * to Buttons, ShowText or ShowEditorButtons rebuild every button through
 * UpdateButtonInfoCollections. When the inner editor's own template is applied, the read-only
 * parts are located, and IsTextEditable switches which of them is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class ButtonEditor : TextEditor {
        public static readonly DirectProperty<ButtonEditor, IAvaloniaList<ButtonSettings>> ButtonsProperty =
            AvaloniaProperty.RegisterDirect<ButtonEditor, IAvaloniaList<ButtonSettings>>(nameof(Buttons),
                o => o.Buttons, (o,v) => o.Buttons = v);
        public static readonly DirectProperty<ButtonEditor, bool> ShowTextProperty =
            AvaloniaProperty.RegisterDirect<ButtonEditor, bool>(nameof(ShowText), o => o.ShowText, (o, v) => o.ShowText = v);
        public static readonly DirectProperty<ButtonEditor, ComponentPlacement> NullValueButtonPositionProperty =
            AvaloniaProperty.RegisterDirect<ButtonEditor, ComponentPlacement>(nameof(NullValueButtonPosition), o => o.NullValueButtonPosition,
                (o, v) => o.NullValueButtonPosition = v);
        /// <summary>
        /// A styled property with default true, unlike the field-backed direct properties around
        /// it, so styles and templates can set it.
        /// </summary>
        public static readonly StyledProperty<bool> IsTextEditableProperty =
            AvaloniaProperty.Register<ButtonEditor, bool>(nameof(IsTextEditable), true);
        /// <summary>
        /// Registered without a setter, so outside code can only read it;
        /// UpdateNullValueButtonVisibility recomputes it through the internal setter.
        /// </summary>
        public static readonly DirectProperty<ButtonEditor, bool> IsNullValueButtonVisibleProperty =
            AvaloniaProperty.RegisterDirect<ButtonEditor, bool>(nameof(IsNullValueButtonVisible), o => o.IsNullValueButtonVisible);
        /// <summary>
        /// Read-only like the property above; UpdateHasButtons recalculates it after FindComponents
        /// and when the Buttons instance is replaced.
        /// </summary>
        public static readonly DirectProperty<ButtonEditor, bool> HasButtonsProperty =
            AvaloniaProperty.RegisterDirect<ButtonEditor, bool>(nameof(HasButtons), o => o.HasButtons);

        /// <summary>
        /// Tracks each realized Button by side, so RemoveOldButtons can take it out of whichever
        /// container holds it and unhook its handler.
        /// </summary>
        private readonly List<Button> leftButtons = new List<Button>();
        private readonly List<Button> rightButtons = new List<Button>();
        /// <summary>
        /// The PART_ButtonsContainer grid; it holds every button only when ShowText is false and
        /// AllowSingleButtonsContainer is true.
        /// </summary>
        private Grid separateButtonsContainer;
        internal Panel realEditorTextPresenterPanel;
        internal ContentPresenter editBoxContentContainer;
        internal Panel editBoxPanel;
        internal ContentPresenter editBoxContentPresenter;
        private IAvaloniaList<ButtonSettings> buttons = new AvaloniaList<ButtonSettings>();
        private bool showText = true;
        /// <summary>
        /// Lazily created presenters inside the base inactiveContainer, kept so UpdateEditorButtons
        /// can update or remove them later.
        /// </summary>
        private ButtonEditorInactiveButtonsContainer leftButtonPresenter, rightButtonPresenter;
        private ComponentPlacement nullValueButtonPosition;
        private bool isNullValueButtonVisible;
        private bool hasButtons;
        /// <summary>
        /// UnsubscribeComponents locks it and FindComponents resets it; UpdateButtonInfoCollections
        /// runs its rebuild only through DoIfNotLocked on it.
        /// </summary>
        private readonly Locker buttonsCreateLocker = new Locker();

        /// <summary>
        /// The command's CanExecute reads IsNullValueButtonVisible, and
        /// UpdateNullValueButtonVisibility raises NotifyCanExecuteChanged whenever that value is
        /// recomputed.
        /// </summary>
        public ButtonEditor() {
            SetNullValueCommand = new DelegateCommand(SetNullValue, () => IsNullValueButtonVisible);
            // The default collection is subscribed here because OnPropertyChanged only handles a
            // replaced Buttons list, and the initial list never passes through it.
            SubscribeButtonCollection(buttons);
        }

        protected override void UnsubscribeComponents() {
            base.UnsubscribeComponents();
            // Locks before the parts are cleared, so rebuild requests that arrive while the grid
            // and inner editor parts are null go through a locked locker until FindComponents
            // resets it.
            buttonsCreateLocker.Lock();
            RemoveOldButtons();
            separateButtonsContainer = null;
            if (realEditor is TemplatedControl realEditorTemplatedControl) {
                // Unhooked so that a later template pass on the discarded inner editor cannot fill
                // this control's part fields again.
                realEditorTemplatedControl.TemplateApplied -= OnRealEditorTemplateApplied;
            }

            realEditorTextPresenterPanel = null;
            editBoxContentContainer = null;
            editBoxPanel = null;
            editBoxContentPresenter = null;
        }
        /// <summary>
        /// Sets visibility first so CreateButtons sees the current ShowText layout, then builds the
        /// buttons directly, not via the locker, and only afterwards resets the locker and
        /// refreshes HasButtons.
        /// </summary>
        protected override void FindComponents(TemplateAppliedEventArgs e) {
            base.FindComponents(e);
            separateButtonsContainer = e.NameScope.Find<Grid>("PART_ButtonsContainer");
            UpdateEditorComponentsVisibility();
            AddSettingsToLogicalTree();
            if(ShowEditorButtons) {
                CreateButtons();
            }
            buttonsCreateLocker.Reset();
            UpdateHasButtons();
        }
        protected override void SubscribeComponents() {
            base.SubscribeComponents();
            UpdateNullValueButtonVisibility();
            if (realEditor is TemplatedControl realEditorTemplatedControl) {
                // The read-only parts live in the inner editor's template, which can be applied
                // after this control's own template, so they are located in that event handler.
                realEditorTemplatedControl.TemplateApplied += OnRealEditorTemplateApplied;
            }
        }
        /// <summary>
        /// Finds the inner text panel and the read-only container in the inner editor's template,
        /// then refreshes the edit box content and the error indicator placement.
        /// </summary>
        protected virtual void OnRealEditorTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            realEditorTextPresenterPanel = e.NameScope.Find<Panel>("PART_InnerDockPanel");
            editBoxContentContainer = e.NameScope.Find<ContentPresenter>("PART_ReadOnlyContentContainer");
            UpdateEditBoxComponents();
            UpdateErrorIndicatorState();
        }
        /// <summary>
        /// Derived editors return false to keep the inner editor always visible and always place
        /// buttons inside the TextBox, never in the grid.
        /// </summary>
        protected virtual bool AllowSingleButtonsContainer => true;
        protected override void TryCreateErrorIndicator(Panel container) {
            // A null container falls back to the read-only edit box panel, but in Full error mode
            // the indicator is never created in that panel.
            var resultContainer = container ?? editBoxPanel;
            if(resultContainer == editBoxPanel && ErrorShowMode is EditorErrorShowMode.Full) return;
            base.TryCreateErrorIndicator(resultContainer);
        }
        protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
            base.OnDetachedFromLogicalTree(e);
            ClearOnDetachFromLogicalTree();
        }
        /// <summary>
        /// Clears only when the read-only container has lost its content: the indicator is removed
        /// from the old panel and both references are dropped, to be found again in
        /// OnAttachedToLogicalTree.
        /// </summary>
        protected virtual void ClearOnDetachFromLogicalTree() {
            if(editBoxContentContainer != null && editBoxContentContainer.Content == null) {
                TryRemoveErrorIndicator(null);
                editBoxPanel = null;
                editBoxContentPresenter = null;
            }
        }
        protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
            base.OnAttachedToLogicalTree(e);
            UpdateEditBoxComponents();
            UpdateErrorIndicatorState();
        }
        private void UpdateEditBoxComponents() {
            if (editBoxContentContainer != null) {
                // Before the presenter has made its content its logical child, the panel is found as that content.
                editBoxPanel = editBoxContentContainer.FindInLogicalTree<DockPanel>(panel => panel.Name == "PART_NonEditablePanel")
                    ?? editBoxContentContainer.Content as DockPanel;
            }
            // The presenter is looked up inside the panel, so it stays null until the panel itself
            // has been found.
            if (editBoxPanel != null) {
                editBoxContentPresenter = editBoxPanel.FindInLogicalTree<ContentPresenter>(panel => panel.Name == "PART_NonEditablePresenter");
            }
            UpdateEditBoxContent();
            UpdateRealEditorComponentsVisibility();
        }
        /// <summary>
        /// Shows the display text or the watermark in the read-only presenter; WatermarkProperty
        /// changes and UpdateDisplayText call this.
        /// </summary>
        protected virtual void UpdateEditBoxContent() {
            if(editBoxContentPresenter != null) {
                editBoxContentPresenter.Content = GetDisplayTextOrWatermark();
            }
        }

        protected override void TryRemoveErrorIndicator(Panel container) {
            base.TryRemoveErrorIndicator(container ?? editBoxPanel);
        }
        /// <summary>
        /// Buttons appear only when the TextBox's InnerLeftContent is a StackPanel; any other
        /// content yields null, and CreateButtonsInSeparateContainers then places nothing.
        /// </summary>
        private StackPanel GetLeftButtonsContainer() {
            if(realEditor is TextBox textBox)
                return textBox.InnerLeftContent as StackPanel;
            return null;
        }
        private StackPanel GetRightButtonsContainer() {
            if(realEditor is TextBox textBox)
                return textBox.InnerRightContent as StackPanel;
            return null;
        }
        /// <summary>
        /// For example, ShowText false with AllowSingleButtonsContainer true hides the inner editor
        /// and shows the grid; ShowText true, or AllowSingleButtonsContainer false, shows the
        /// editor and hides the grid.
        /// </summary>
        private void UpdateEditorComponentsVisibility() {
            if(realEditor != null) { 
                realEditor.IsVisible = ShowText || !AllowSingleButtonsContainer;
            }
            if(separateButtonsContainer != null)
                separateButtonsContainer.IsVisible = !ShowText && AllowSingleButtonsContainer;
        }
        /// <summary>
        /// IsTextEditable true shows the inner dock panel holding the text; false hides it and
        /// shows the read-only container with the display text instead.
        /// </summary>
        protected virtual void UpdateRealEditorComponentsVisibility() {
            if(realEditorTextPresenterPanel != null) {
                realEditorTextPresenterPanel.IsVisible = IsTextEditable;
            }
            if(editBoxContentContainer != null) {
                editBoxContentContainer.IsVisible = !IsTextEditable;
            }
        }
        private void RemoveOldButtons() {
            RemoveSettingsFromLogicalTree();
            var leftContainer = GetLeftButtonsContainer();
            var rightContainer = GetRightButtonsContainer();
            // Each button is removed from both possible containers, because its placement depended
            // on ShowText when it was created, which may have changed since.
            leftButtons.ForEach(x => {
                if(leftContainer != null)
                    leftContainer.Children.Remove(x);
                if(separateButtonsContainer != null)
                    separateButtonsContainer.Children.Remove(x);
                x.PropertyChanged -= OnButtonPropertyChanged;
            });
            rightButtons.ForEach(x => {
                if(rightContainer != null)
                    rightContainer.Children.Remove(x);
                if(separateButtonsContainer != null)
                    separateButtonsContainer.Children.Remove(x);
                x.PropertyChanged -= OnButtonPropertyChanged;
            });
            if(Buttons != null) {
                foreach(var infoItem in Buttons) {
                    // Lets each settings item drop its realized button, so the next
                    // GetOrCreateButton call can return a button that is not tied to its old
                    // container.
                    infoItem.DeleteRealButton();
                }
            }
            leftButtons.Clear();
            rightButtons.Clear();
            // Clearing the column definitions restarts grid column numbering at 0, matching the
            // column++ counter in CreateButtonsInSingleContainer.
            if(separateButtonsContainer != null)
                separateButtonsContainer.ColumnDefinitions.Clear();
        }
        private void CreateButtons() {
            if(Buttons == null) return;
            foreach(var info in Buttons) {
                // The editor's DataContext is copied onto each settings item before its button is
                // realized.
                info.DataContext = DataContext;
            }
            var leftButtonSettings = Buttons.Where(x => x.IsLeft);
            var rightButtonSettings = Buttons.Where(x => !x.IsLeft);
            // When ShowText is false, AllowSingleButtonsContainer is true and the grid part is
            // missing, neither branch runs and no buttons are created.
            if(!ShowText && separateButtonsContainer != null && AllowSingleButtonsContainer) {
                CreateButtonsInSingleContainer(leftButtonSettings, rightButtonSettings);
                return;
            }
            if(ShowText || !AllowSingleButtonsContainer) {
                 CreateButtonsInSeparateContainers(leftButtonSettings, rightButtonSettings);
            }
        }
        /// <summary>
        /// Places the left buttons, then the right ones, one grid column each; a null button is
        /// skipped without using a column.
        /// </summary>
        private void CreateButtonsInSingleContainer(IEnumerable<ButtonSettings> leftButtonSettings, IEnumerable<ButtonSettings> rightButtonSettings) {
            if(separateButtonsContainer == null) return;
            int column = 0;
            var sortedButtons = leftButtonSettings.Concat(rightButtonSettings);
            foreach(var settings in sortedButtons) {
                var button = settings.GetOrCreateButton();
                if(button == null)
                    continue;
                Grid.SetColumn(button, column++);
                // A visible button gets a star column and a hidden one an Auto column, so visible
                // buttons share the width equally. For example, with three buttons where the
                // second is hidden, the columns are *, Auto, *, and each visible button takes
                // half.
                separateButtonsContainer.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = button.IsVisible ? GridLength.Star : GridLength.Auto
                });
                separateButtonsContainer.Children.Add(button);
                button.PropertyChanged += OnButtonPropertyChanged;
                button.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch;
                // Contains re-runs the lazy Where over Buttons, putting the button into the
                // tracking list for its side.
                if(leftButtonSettings.Contains(settings))
                    leftButtons.Add(button);
                else rightButtons.Add(button);
            }
        }

        /// <summary>
        /// Runs only when both TextBox side panels are StackPanels. Left buttons are inserted at
        /// indices 0, 1, … ahead of existing children, and right buttons are appended after them.
        /// For example, a right panel that already has two children receives its buttons at indices
        /// 2 and 3.
        /// </summary>
        private void CreateButtonsInSeparateContainers(
            IEnumerable<ButtonSettings> leftButtonSettings,
            IEnumerable<ButtonSettings> rightButtonSettings) {
            var left = GetLeftButtonsContainer();
            if(left != null) {
                var right = GetRightButtonsContainer();
                if(right != null) {
                    int leftCount = 0;
                    foreach(var settings in leftButtonSettings) {
                        var button = settings.GetOrCreateButton();
                        if(button == null) continue;
                        left.Children.Insert(leftCount++, button);
                        leftButtons.Add(button);
                    }

                    int rightCount = right.Children.Count;
                    foreach(var settings in rightButtonSettings) {
                        var button = settings.GetOrCreateButton();
                        if(button == null) continue;
                        right.Children.Insert(rightCount++, button);
                        rightButtons.Add(button);
                    }
                }
            }
        }
        protected override void UpdateDisplayText() {
            base.UpdateDisplayText();
            UpdateEditBoxContent();
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {            
            base.OnPropertyChanged(change);
            // A replaced list moves the CollectionChanged subscription from the old list to the
            // new one before the buttons are rebuilt.
            if(change.Property == ButtonsProperty) {
                UnsubscribeButtonCollection(change.OldValue as IAvaloniaList<ButtonSettings>);
                SubscribeButtonCollection(change.NewValue as IAvaloniaList<ButtonSettings>);
                UpdateButtonInfoCollections();
                UpdateHasButtons();
                return;
            }
            // The button placement depends on ShowText, so visibility is updated first and then
            // all the buttons are rebuilt.
            if(change.Property == ShowTextProperty || change.Property == ShowEditorButtonsProperty) {
                UpdateEditorComponentsVisibility();
                UpdateButtonInfoCollections();
                return;
            }
            if(change.Property == ReadOnlyProperty || change.Property == MaskProperty || change.Property == AllowNullInputProperty || change.Property == NullValueButtonPositionProperty) {
                UpdateNullValueButtonVisibility();
                return;
            }
            if(change.Property == IsTextEditableProperty) {
                UpdateNullValueButtonVisibility();
                UpdateRealEditorComponentsVisibility();
                return;
            }
            if(change.Property == WatermarkProperty) {
                UpdateEditBoxContent();
            }
        }
        /// <summary>
        /// Typed or cleared text can switch the null-value button on or off.
        /// </summary>
        protected override void OnRealEditorPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            base.OnRealEditorPropertyChanged(sender, e);
            if(e.Property == TextBox.TextProperty) {
                UpdateNullValueButtonVisibility();
            }
        }
        /// <summary>
        /// Only buttons in the grid are subscribed. Their column index finds the matching
        /// definition, which resizes between star and Auto as the button is shown or hidden.
        /// </summary>
        private void OnButtonPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == IsVisibleProperty) {
                if (sender is Button button && separateButtonsContainer != null && e.NewValue is not null) {
                    var newValue = (bool)e.NewValue;
                    int col  = Grid.GetColumn(button);
                    separateButtonsContainer.ColumnDefinitions[col].Width = newValue ? GridLength.Star : GridLength.Auto;
                }
            }
        }
        private void SubscribeButtonCollection(IAvaloniaList<ButtonSettings> newButtons) {
            if(newButtons != null)
                newButtons.CollectionChanged += ButtonsCollectionChanged;
        }
        private void UnsubscribeButtonCollection(IAvaloniaList<ButtonSettings> oldButtons) {
            if(oldButtons != null)
                oldButtons.CollectionChanged -= ButtonsCollectionChanged;
        }
        /// <summary>
        /// Any change to the collection, whether add, remove, move or reset, triggers a full
        /// rebuild; there are no incremental updates.
        /// </summary>
        private void ButtonsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            UpdateButtonInfoCollections();
        }

        private void UpdateButtonInfoCollections() {
            buttonsCreateLocker.DoIfNotLocked(() => {
                RemoveOldButtons();
                AddSettingsToLogicalTree();
                if(ShowEditorButtons) {
                    CreateButtons();
                }
            });
        }
        private void RemoveSettingsFromLogicalTree() {
            // ToList takes a copy first, because removing items from LogicalChildren while
            // enumerating it would modify the collection during enumeration.
            var items = LogicalChildren.Where(x => x is ButtonSettings).ToList();
            foreach(var item in items) {
                LogicalChildren.Remove(item);
            }
        }
        private void AddSettingsToLogicalTree() {
            // Removes any existing settings first, so repeated calls from FindComponents and
            // UpdateButtonInfoCollections never add duplicate logical children.
            if(LogicalChildren.Any(x => x is ButtonSettings)) {
                RemoveSettingsFromLogicalTree();
            }
            if(Buttons != null) {
                foreach(var item in Buttons) {
                    LogicalChildren.Add(item);
                }
            }
        }
        /// <summary>
        /// With a mask, clearing goes through the mask helper; otherwise the TextBox is cleared and
        /// the value is pushed as text input. Visibility is then recomputed, which lets the
        /// command's CanExecute follow the cleared state.
        /// </summary>
        protected virtual void SetNullValue() {
            if(MasksHelper.HasMask) {
                MasksHelper.ClearValueFromInput();
            }
            else if(realEditor is TextBox textBox) {
                textBox.Clear();
                TryUpdateValueProperty(textBox, UpdateEditorValueSource.TextInput);
            }
            UpdateNullValueButtonVisibility();
        }
        protected void UpdateNullValueButtonVisibility() {
            // Requires a placement other than None, a TextBox inner editor, a writable state, and
            // either no mask or AllowNullInput. For example, a masked editor with AllowNullInput
            // false never shows the button.
            IsNullValueButtonVisible = NullValueButtonPosition != ComponentPlacement.None
                                       && RealEditor is TextBox textBox && !ReadOnly 
                                       && (!MasksHelper.HasMask || AllowNullInput)
                                       && IsNullValueButtonVisibleCore(textBox);
            (SetNullValueCommand as IDelegateCommand)?.NotifyCanExecuteChanged();
        }
        /// <summary>
        /// By default the button shows when the editable value, converted to a string, is
        /// non-empty; derived editors can override this test.
        /// </summary>
        protected virtual bool IsNullValueButtonVisibleCore(TextBox textBox) {
            return !string.IsNullOrEmpty(ValueContainer.GetEditableEditorValue()?.ToString());
        }
        protected internal override void SetIsTextEditable(bool value) {
            IsTextEditable = value;
        }
        /// <summary>
        /// Marked as the content property, so ButtonSettings elements written as XAML children of
        /// the editor go into this list.
        /// </summary>
        [Avalonia.Metadata.Content]
        public IAvaloniaList<ButtonSettings> Buttons {
            get { return buttons; }
            set { SetAndRaise(ButtonsProperty, ref buttons, value); }
        }
        public bool ShowText {
            get { return showText; }
            set { SetAndRaise(ShowTextProperty, ref showText, value); }
        }
        public ComponentPlacement NullValueButtonPosition {
            get => nullValueButtonPosition;
            set => SetAndRaise(NullValueButtonPositionProperty, ref nullValueButtonPosition, value);
        }
        public bool IsTextEditable {
            get => GetValue(IsTextEditableProperty);
            set => SetValue(IsTextEditableProperty, value);
        }
        /// <summary>
        /// Typing is allowed only when the editor is neither read-only nor switched to the
        /// non-editable display.
        /// </summary>
        internal override bool AllowTextInput => !ReadOnly && IsTextEditable;
        public bool IsNullValueButtonVisible {
            get => isNullValueButtonVisible;
            internal set => SetAndRaise(IsNullValueButtonVisibleProperty, ref isNullValueButtonVisible, value);
        }
        public bool HasButtons {
            get => hasButtons;
            internal set => SetAndRaise(HasButtonsProperty, ref hasButtons, value);
        }
        public ICommand SetNullValueCommand { get; }

        private void UpdateHasButtons() {
            HasButtons = Buttons != null && Buttons.Any();
        }

        /// <summary>
        /// Keeps the presenters in the base inactiveContainer in step with Buttons. The left
        /// presenter exists only when there are left buttons and ShowEditorButtons is true. The
        /// right presenter exists when ShowEditorButtons is true and there is either a default
        /// image or at least one right button.
        /// </summary>
        protected override void UpdateEditorButtons() {
            if(inactiveContainer == null) return;
            var hasLeftButtons = ShowEditorButtons && Buttons?.Where(x => x.IsLeft).Any() == true;
            if(hasLeftButtons && leftButtonPresenter == null) {
                leftButtonPresenter = new ButtonEditorInactiveButtonsContainer() {
                    Buttons = Buttons,
                    IsLeft = true,
                    [DockPanel.DockProperty] = Dock.Left
                };
                // The presenter is inserted at index 0, and a right presenter created in the same
                // call is also inserted at 0, ending up ahead of it.
                inactiveContainer.Children.Insert(0, leftButtonPresenter);
            }
            else if(!hasLeftButtons && leftButtonPresenter != null) {
                inactiveContainer.Children.Remove(leftButtonPresenter);
                leftButtonPresenter = null;
            }
            var hasRightButtons = Buttons?.Where(x => !x.IsLeft).Any() == true;
            var hasRightButtonsContainer = ShowEditorButtons && (DefaultButtonImage != null || hasRightButtons);
            if(hasRightButtonsContainer) {
                if(rightButtonPresenter == null) {
                    rightButtonPresenter = new ButtonEditorInactiveButtonsContainer() {
                        [DockPanel.DockProperty] = Dock.Right
                    };
                    inactiveContainer.Children.Insert(0, rightButtonPresenter);
                }
                // Both values are refreshed on every call, so the presenter follows changes to the
                // image and the buttons; with no right buttons it gets a null list and shows only
                // the default image.
                rightButtonPresenter.DefaultButtonIcon = DefaultButtonImage;
                rightButtonPresenter.Buttons = hasRightButtons ? Buttons : null;
            }
            else if(!hasRightButtonsContainer && rightButtonPresenter != null) {
                inactiveContainer.Children.Remove(rightButtonPresenter);
                rightButtonPresenter = null;
            }
        }
        /// <summary>
        /// Null here, so only a right button in Buttons brings up the right presenter; derived
        /// editors return an image to show a default button.
        /// </summary>
        public virtual IImage DefaultButtonImage => null;
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // The new template brings a new inactive container, so the old presenters are
            // forgotten before the base runs, and the next UpdateEditorButtons call creates fresh
            // ones.
            leftButtonPresenter = null;
            rightButtonPresenter = null;
            base.OnApplyTemplate(e);
        }
    }
}
