/*
 * Implements a templated color editor that offers four sources of color: a platform color list, a
 * grid of theme palette swatches, twelve standard swatches and a user-editable list of custom
 * colors, plus an embedded color picker. On each template application, the old parts are unhooked,
 * the new named parts are looked up, and the toggle buttons are rebuilt in that order. Every
 * swatch button goes into one shared list, and every toggle of a swatch writes the Color property.
 * Changes to Color flow back into the swatches through CheckColorButtons and SelectPlatformColor.
 * Edits made through the picker are written into the CustomColors list under a locker, while
 * changes made to that list from outside rebuild the custom buttons on the UI thread.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using ControlsResources = Zenlavo.AvaloniaUI.Controls.Localization.ControlsResources;


namespace Zenlavo.AvaloniaUI.Controls.Editors;

/// <summary>
/// Color editor control whose Color property is two-way bindable and may be null; the named
/// template parts are optional, and each one is null-checked before use.
/// </summary>
[TemplatePart("PART_PlatformColorsSelector", typeof(ListBox))]
[TemplatePart("PART_ColorPickerControl", typeof(ColorPickerControl))]
[TemplatePart("PART_StandardColorsPanel", typeof(StackPanel))]
[TemplatePart("PART_PaletteGradientColorsPanel", typeof(StackPanel))]
[TemplatePart("PART_CustomColorsPanel", typeof(WrapPanel))]
public class ColorEditor : TemplatedControl {
    public static readonly StyledProperty<Color?> ColorProperty =
        AvaloniaProperty.Register<ColorEditor, Color?>(
            nameof(Color),
            null,
            false,
            BindingMode.TwoWay);

    [Obsolete("This property is non-functional and will be removed.", false)]
    public static readonly StyledProperty<bool> ReadOnlyProperty = 
        BaseEditor.ReadOnlyProperty.AddOwner<ColorEditor>();

    public static readonly StyledProperty<ColorPalette> ThemePaletteProperty =
        AvaloniaProperty.Register<ColorEditor, ColorPalette>(
            nameof(ThemePalette),
            defaultValue: DefaultPalettes.DeltaDesign);

    public static readonly StyledProperty<ColorsShowMode> ColorsShowModeProperty =
        AvaloniaProperty.Register<ColorEditor, ColorsShowMode>(
            nameof(ColorsShowMode),
            defaultValue: ColorsShowMode.CustomColors);

    public static readonly StyledProperty<bool> ShowConfirmationButtonsProperty =
        AvaloniaProperty.Register<ColorEditor, bool>(
            nameof(ShowConfirmationButtons),
            defaultValue: true);

    public static readonly StyledProperty<bool> ShowAlphaChannelProperty = 
        AvaloniaProperty.Register<ColorEditor, bool>(
            nameof(ShowAlphaChannel),
            defaultValue: false);
    
    public static readonly DirectProperty<ColorEditor, IList?> CustomColorsProperty =
        AvaloniaProperty.RegisterDirect<ColorEditor, IList?>(
            nameof(CustomColors),
            o => o.CustomColors,
            (o, v) => o.CustomColors = v);

    public static readonly DirectProperty<ColorEditor, bool> IsColorPickerVisibleProperty =
        AvaloniaProperty.RegisterDirect<ColorEditor, bool>(
            nameof(IsColorPickerVisible),
            o => o.IsColorPickerVisible);

    public static readonly DirectProperty<ColorEditor, bool> IsCloseButtonVisibleProperty =
        AvaloniaProperty.RegisterDirect<ColorEditor, bool>(
            nameof(IsCloseButtonVisible),
            o => o.IsCloseButtonVisible);

    /// <summary>
    /// Template parts found in FindComponents; each stays null when the template does not provide
    /// it.
    /// </summary>
    ListBox? platformColorsSelector;
    WrapPanel? customColorsPanel;
    StackPanel? paletteGradientColorsPanel;
    StackPanel? standardsColorsPanel;
    ColorPickerControl? colorPicker;
    /// <summary>
    /// The custom color button currently being changed in the picker, or null when the picker will
    /// add a new custom color instead.
    /// </summary>
    ColorToggleButton? editedCustomColorButton;
    NotificationController? customColorsNotificationController;

    /// <summary>
    /// Backing field for CustomColors; it is created lazily by the getter.
    /// </summary>
    IList? customColors;
    bool isColorPickerVisible;
    bool isCloseButtonVisible;

    /// <summary>
    /// Wraps writes to CustomColors that this control makes itself, and is the same locker that
    /// OnCustomColorsChangedCore checks before rebuilding.
    /// </summary>
    readonly Locker customColorsLocker = new();
    /// <summary>
    /// Every swatch button in creation order: palette rows first, then standard colors, then custom
    /// colors; checking and focusing walk this list.
    /// </summary>
    private List<ColorToggleButton> ColorButtonsCollection { get; } = new();

    /// <summary>
    /// Index into CustomColors of the entry being edited; -1 means no existing entry is being
    /// edited.
    /// </summary>
    int editedCustomColorButtonIndex = -1;

    public ColorEditor() {
        // The command argument only sets visibility, so the picker opened this way has no edited
        // button and its result is added as a new custom color.
        ShowColorPickerCommand = new Zenlavo.Common.Contracts.Internal.Mvvm.DelegateCommand<bool>(arg => ShowColorPicker(arg));
        CloseCommand = new Zenlavo.Common.Contracts.Internal.Mvvm.DelegateCommand(ClosePopupIfExists);
        ApplyCustomColorCommand = new Zenlavo.Common.Contracts.Internal.Mvvm.DelegateCommand(ApplyCustomColor);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        // The old parts are released before the new ones are looked up, so handlers and buttons
        // from a previous template are not left attached.
        UnsubscribeComponents();
        FindComponents(e);
        SubscribeComponents();
    }

    protected virtual void UnsubscribeComponents() {
        RemoveColorButtons();
        if(platformColorsSelector is not null) {
            platformColorsSelector.PropertyChanged -= OnPlatformColorsSelectorPropertyChanged;
            platformColorsSelector.PointerReleased -= OnColorsSelectorPointerReleased;
        }
        if(colorPicker is not null) {
            colorPicker.PropertyChanged -= OnColorPickerPropertyChanged;
        }
        RemoveColorButtons();
        RemoveCustomColorButtons();
        platformColorsSelector = null;
        paletteGradientColorsPanel = null;
        standardsColorsPanel = null;
        customColorsPanel = null;
        colorPicker = null;
    }

    protected virtual void FindComponents(TemplateAppliedEventArgs e) {
        platformColorsSelector = e.NameScope.Find<ListBox>("PART_PlatformColorsSelector");
        if(platformColorsSelector is not null) {
            platformColorsSelector.ItemsSource = DefaultColorCollections.Platform;
        }
        paletteGradientColorsPanel = e.NameScope.Find<StackPanel>("PART_PaletteGradientColorsPanel");
        standardsColorsPanel = e.NameScope.Find<StackPanel>("PART_StandardColorsPanel");
        customColorsPanel = e.NameScope.Find<WrapPanel>("PART_CustomColorsPanel");
        colorPicker = e.NameScope.Find<ColorPickerControl>("PART_ColorPickerControl");
        // The close button is shown only when this editor sits inside a PopupColorEditor in the
        // logical tree.
        IsCloseButtonVisible = this.FindLogicalAncestorOfType<PopupColorEditor>() is not null;
    }

    protected virtual void SubscribeComponents() {
        if(platformColorsSelector is not null) {
            platformColorsSelector.PropertyChanged += OnPlatformColorsSelectorPropertyChanged;
            platformColorsSelector.PointerReleased += OnColorsSelectorPointerReleased;
        }
        if(colorPicker is not null) {
            colorPicker.PropertyChanged += OnColorPickerPropertyChanged;
        }
        AddColorButtons();
        AddCustomColorButtons();
        // Buttons are created unchecked, so the current Color is pushed into them and into the
        // platform list once they all exist.
        UpdateColorSelectors(Color);
    }

    internal void FocusColorSelector() {
        // Gives focus to the first swatch that can take it, in the order of
        // ColorButtonsCollection, so palette swatches win over standard and custom ones.
        ColorButtonsCollection.FirstOrDefault(button => button.IsEffectivelyVisible && button.IsEffectivelyEnabled)?.Focus();
    }

    void OnPlatformColorsSelectorPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
        if(e.Property == ListBox.SelectedItemProperty) {
            // A null selection is ignored, so clearing ItemsSource or selecting a Color that is
            // not in the list never resets Color to null.
            if(e.NewValue is not null) Color = (Color)e.NewValue;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if(change.Property == ColorProperty) {
            UpdateColorSelectors(change.GetNewValue<Color?>());
        } else if(change.Property == ThemePaletteProperty) {
            // A new palette means the swatch grid is rebuilt; RemoveColorButtons also clears the
            // platform list source, so that source is restored before the current Color is
            // reselected.
            RemoveColorButtons();
            AddColorButtons();
            if(platformColorsSelector is not null) platformColorsSelector.ItemsSource = DefaultColorCollections.Platform;
            SelectPlatformColor(Color);
            CheckColorButtons(Color); 
        }else if(change.Property == ReadOnlyProperty) {
            ColorButtonsCollection.ForEach(b => b.IsEnabled = !ReadOnly);
        }
    }

    void AddColorButtons() {
        // Fixed width of the swatch grid; for example, 30 palette colors give Math.Ceiling(30 /
        // 12) = 3 rows of 12, 12 and 6 buttons.
        int columnCount = 12;
        if(paletteGradientColorsPanel is not null) {
            IList<Color> colors = ThemePalette.Colors;
            decimal rows = Math.Ceiling((decimal)colors.Count / columnCount);
            if(rows > 1) {
                // With more than one row, the panel's own non-row children are shown;
                // RemoveColorButtonsRowPanels hides them again.
                paletteGradientColorsPanel.Children.ForEach(p => p.IsVisible = true);
            }
            for(int r = 0; r < rows; r++) {
                StackPanel rowPanel = new StackPanel {
                    Orientation = Orientation.Horizontal
                };
                for(int k = 0; k < columnCount; k++) {
                    int index = k + (columnCount * r);
                    // Stops the last row early when it is not full, such as after 6 buttons in the
                    // third row of a 30-color palette.
                    if(index == colors.Count) {
                        break;
                    }
                    ColorToggleButton button = CreateButton(new SolidColorBrush(colors[index]));
                    rowPanel.Children.Add(button);
                    ColorButtonsCollection.Add(button);
                }
                // The first row goes to the top and later rows go to r + 1, so the panel's first
                // existing child stays between row 0 and the remaining rows; for rows above 1 this
                // needs the panel to hold at least one such child already.
                paletteGradientColorsPanel.Children.Insert(r == 0 ? 0 : (r + 1), rowPanel);
            }
        }
        if(standardsColorsPanel is not null) {
            // Takes the first twelve entries of DefaultColorCollections.Standard, so that
            // collection needs at least twelve colors.
            for(int k = 0; k < columnCount; k++) {
                ColorToggleButton button = CreateButton(new SolidColorBrush(DefaultColorCollections.Standard[k]));
                ColorButtonsCollection.Add(button);
                standardsColorsPanel.Children.Add(button);
            }
        }
        // Attaches the check handler to every button in the shared list, including any custom
        // buttons it already holds.
        ColorButtonsCollection.ForEach(b => b.AddHandler(ColorToggleButton.IsCheckedChangedEvent, OnColorButtonChecked));
    }

    void RemoveColorButtons() {
        if(platformColorsSelector is not null) {
            platformColorsSelector.ItemsSource = null;
        }
        if(paletteGradientColorsPanel is not null) {
            // Each palette row panel is emptied and its buttons are unhooked before the row panels
            // themselves are removed.
            paletteGradientColorsPanel.Children.OfType<StackPanel>().ForEach(p => RemoveColorButtonsCore(p));
        }
        RemoveColorButtonsCore(standardsColorsPanel);
        RemoveColorButtonsRowPanels(paletteGradientColorsPanel);
    }

    /// <summary>
    /// Set when the user adds, changes or removes a custom color here, and cleared when
    /// CustomColors is rebuilt from an outside change.
    /// </summary>
    internal bool IsCustomColorsUserChanged { get; private set; } = false;

    void AddCustomColorButtons() {
        // Each entry is cast to Color, so CustomColors is expected to hold only Color values.
        if(CustomColors is not null) foreach(Color color in CustomColors) {
                AddCustomColorButton(color);
            }
    }

    ColorToggleButton? AddCustomColorButton(Color color) {
        if(customColorsPanel is null) {
            return null;
        }
        ColorToggleButton toggleButton = CreateButton(new SolidColorBrush(color));
        AddColorButtonMenu(toggleButton);
        // New buttons go before the panel's last child, which is kept as the picker button; this
        // keeps the button order within the panel equal to the order in CustomColors.
        customColorsPanel.Children.Insert(customColorsPanel.Children.Count - 1, toggleButton);
        ColorButtonsCollection.Add(toggleButton);
        toggleButton.AddHandler(ColorToggleButton.IsCheckedChangedEvent, OnColorButtonChecked);
        return toggleButton;
    }

    void AddNewCustomColorButton(Color color) {
        if(CustomColors is not null) {
            ColorToggleButton? toggleButton = AddCustomColorButton(color);
            if(toggleButton is not null) {
                // IList.Add returns the new entry's index, which becomes the edited index, so that
                // later live picker changes update this entry instead of adding more entries.
                customColorsLocker.DoLockedAction(() => editedCustomColorButtonIndex = CustomColors.Add(color));
                editedCustomColorButton = toggleButton;
                // Checking the new button raises OnColorButtonChecked, which copies its color into
                // Color.
                editedCustomColorButton.IsChecked = true;
                IsCustomColorsUserChanged = true;
            }
        }
    }

    void RemoveCustomColorButtons() {
        // Keeps the last child of the panel, matching the insert position used by
        // AddCustomColorButton.
        RemoveColorButtonsCore(customColorsPanel, 1/*save the button with a color picker*/);
    }

    void RemoveColorButtonsCore(Panel? panel, int savedItemsCount = 0) {
        // The buttons are unhooked and dropped from the shared list first; then all children are
        // removed except the last savedItemsCount.
        panel?.Children.OfType<ColorToggleButton>().ForEach(b => { RemoveColorButtonCore(b); });
        panel?.Children.RemoveRange(0, panel.Children.Count - savedItemsCount);
    }

    void RemoveColorButtonsRowPanels(Panel? panel) {
        if(panel is null) return;
        List<StackPanel> rowPanels = panel.Children.OfType<StackPanel>().ToList();
        panel.Children.RemoveAll(rowPanels);
        // After the row panels are gone, the remaining template children are hidden, undoing the
        // visibility set for grids with more than one row.
        panel.Children.ForEach(p => p.IsVisible = false);
    }

    void RemoveColorButtonCore(ColorToggleButton button) {
        button.RemoveHandler(ColorToggleButton.IsCheckedChangedEvent, OnColorButtonChecked);
        RemoveColorButtonMenu(button);
        ColorButtonsCollection.Remove(button);
    }

    void AddOrUpdateCustomColorButton(Color color) {
        // With no button under edit, the picker result becomes a new custom color; otherwise it
        // replaces the edited entry in place.
        if(editedCustomColorButton is null) {
            AddNewCustomColorButton(color);
        } else {
            UpdateCustomColorButton(color);
        }
        CheckColorButtons(color);
    }

    void AddColorButtonMenu(ColorToggleButton button) {
        PopupMenu menu = new() {
            Focusable = false,
            ShowIconStrip = false
        };
        ToolbarButtonItem changeItem = new() {
            Header = ControlsResources.ResourceManager.GetString(nameof(ControlsResources.ButtonContent_Change)),
            Tag = button,
        };
        changeItem.Click += OnChangeCustomColorClick;
        ToolbarButtonItem removeItem = new() {
            Header = ControlsResources.ResourceManager.GetString(nameof(ControlsResources.ButtonContent_Delete)),
            Tag = button
        };
        removeItem.Click += OnRemoveCustomColorClick;
        menu.Items.Add(changeItem);
        menu.Items.Add(removeItem);
        ToolbarManager.SetContextPopup(button, menu);
    }

    void RemoveColorButtonMenu(ColorToggleButton button) {
        // Only menus with exactly the two items built by AddColorButtonMenu are unhooked, so a
        // context popup of any other shape is left untouched.
        if(ToolbarManager.GetContextPopup(button) is PopupMenu menu && menu.Items.Count == 2) {
            menu.Items[0].Click -= OnChangeCustomColorClick;
            menu.Items[0].Tag = null;
            menu.Items[1].Click -= OnRemoveCustomColorClick;
            menu.Items[1].Tag = null;
            ToolbarManager.SetContextPopup(button, null);
        }
    }

    void OnChangeCustomColorClick(object? sender, RoutedEventArgs e) {
        if(customColorsPanel is not null) {
            ColorToggleButton? button = (sender as ToolbarButtonItem)?.Tag as ColorToggleButton;
            if(button is not null) {
                // The panel index is used as the CustomColors index; this holds because custom
                // buttons are kept in the same order as the list.
                int index = customColorsPanel.Children.IndexOf(button);
                ShowColorPicker(true, button, index);
            }
        }
    }

    void OnRemoveCustomColorClick(object? sender, RoutedEventArgs e) {
        if(customColorsPanel is not null) {
            ColorToggleButton? button = (sender as ToolbarButtonItem)?.Tag as ColorToggleButton;
            if(button is not null) {
                RemoveColorButtonCore(button);
                // The index is read before the button is removed from the panel, so it still
                // matches the entry's position in CustomColors.
                int index = customColorsPanel.Children.IndexOf(button);
                customColorsPanel.Children.Remove(button);
                customColorsLocker.DoLockedAction(() => CustomColors?.RemoveAt(index));
                IsCustomColorsUserChanged = true;
            }
        }
    }

    internal void ShowColorPicker(bool isVisible, ColorToggleButton? editedButton=null, int editedButtonIndex = -1) {
        // The edited button and index are replaced on every call; hiding the picker therefore also
        // resets them to null and -1.
        editedCustomColorButton = editedButton;
        editedCustomColorButtonIndex = editedButtonIndex;
        // The picker is seeded only when it goes from hidden to shown, and before
        // IsColorPickerVisible becomes true, so OnColorPickerPropertyChanged ignores this seeding
        // change.
        if(colorPicker is not null && isVisible && !IsColorPickerVisible) {
            if(editedButtonIndex != -1 && CustomColors is not null) {
                colorPicker.Color = (Color)CustomColors[editedButtonIndex];
            } else {
                // A new color starts from the current Color, or from Transparent when Color is
                // null.
                colorPicker.Color = Color.HasValue ? Color.Value : Colors.Transparent;
            }
        }
        IsColorPickerVisible = isVisible;
    }

    void OnColorPickerPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
        // Reacts only to user changes while the picker is attached and visible; with confirmation
        // buttons shown, nothing happens until ApplyCustomColor runs.
        if(colorPicker is not null && colorPicker.IsAttachedToVisualTree() && IsColorPickerVisible && e.Property == ColorPickerControl.ColorProperty) {
            if(!ShowConfirmationButtons) {
                // In live mode the first change adds a custom color and marks it as edited, so
                // each later drag step updates that same entry; for example, three changes give
                // one new entry holding the last color.
                AddOrUpdateCustomColorButton(colorPicker.Color);
                Color = colorPicker.Color;
            }
        }
    }

    void ApplyCustomColor() {
        if(colorPicker is not null) {
            Color = colorPicker.Color;
            AddOrUpdateCustomColorButton(colorPicker.Color);
            // Closing the picker also clears the edited button and index, so the next opening adds
            // a new color unless a Change menu item opens it.
            ShowColorPicker(false);
        }
    }

    void UpdateCustomColorButton(Color color) {
        if(editedCustomColorButton is not null) {
            editedCustomColorButton.Background = new SolidColorBrush(color);
        }
        if(CustomColors is not null) {
            // The entry at editedCustomColorButtonIndex is overwritten; this index must point into
            // CustomColors, as set by AddNewCustomColorButton or OnChangeCustomColorClick.
            customColorsLocker.DoLockedAction(() => CustomColors[editedCustomColorButtonIndex] = color);
        }
        IsCustomColorsUserChanged = true;
    }

    void UnsubscribeCustomColors(IList? items) {
        if(customColorsNotificationController != null) {
            // The previous subscription is disposed so that a list which is no longer used stops
            // rebuilding this control's buttons.
            customColorsNotificationController.Dispose();
            customColorsNotificationController = null;
        }
    }

    void SubscribeCustomColors(IList? colors) {
        if(colors == null)
            return;
        // The returned controller holds the subscription and is kept so it can be disposed when
        // CustomColors is replaced.
        customColorsNotificationController = NotificationController.Create(colors, SelectedItemsCollectionChanged);
    }

    void SelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
        OnCustomColorsChanged(e);
    }

    public void OnCustomColorsChanged(NotifyCollectionChangedEventArgs e) {
        // Collection changes may arrive on another thread; rebuilding the buttons touches visuals,
        // so it runs on the UI thread right away or is posted there.
        if(Avalonia.Threading.Dispatcher.UIThread.CheckAccess()) {
            OnCustomColorsChangedCore();
        }else {
            Avalonia.Threading.Dispatcher.UIThread.Post(() => OnCustomColorsChangedCore());
        }
    }

    void OnCustomColorsChangedCore() {
        // Only runs when customColorsLocker is not locked, so this control's own writes to
        // CustomColors do not tear down and rebuild the buttons that were just edited.
        customColorsLocker.DoIfNotLocked(() => {
            RemoveCustomColorButtons();
            AddCustomColorButtons();
            CheckColorButtons(Color);
            IsCustomColorsUserChanged = false;
        });
    }


    void OnColorsSelectorPointerReleased(object? sender, PointerReleasedEventArgs e) {
        // Releasing the pointer on the platform list counts as choosing a color, so a surrounding
        // popup is closed.
        if(!ReadOnly) {
            ClosePopupIfExists();
        }
    }

    ColorToggleButton CreateButton(IBrush background) {
        ColorToggleButton button = new() {
            Background = background,
            IsEnabled = !ReadOnly
        };
        return button;
    }

    void OnColorButtonChecked(object? sender, RoutedEventArgs e) {
        if(sender is ColorToggleButton button) {
            // Unchecking is ignored, so only the button that becomes checked writes Color.
            if(button.IsChecked != true) {
                return;
            }
            Color = ((SolidColorBrush?)button.Background)?.Color;
            // The popup closes only when the pointer is over the button, so checks made in code,
            // such as those from CheckColorButtons, do not close it.
            if(button.IsPointerOver && !ReadOnly) {
                ClosePopupIfExists();
            }
        }
    }

    /// <summary>
    /// Closes the popup of the nearest PopupColorEditor in the logical tree; this does nothing when
    /// there is no such ancestor or popup.
    /// </summary>
    void ClosePopupIfExists() => this.FindLogicalAncestorOfType<PopupColorEditor>()?.popup?.Close();

    void UpdateColorSelectors(Color? color) {
        CheckColorButtons(color);
        SelectPlatformColor(color);
    }

    void CheckColorButtons(Color? color) {
        // A button matches when its brush color equals the given color, and a button with no
        // background matches only a null color; for example, a red palette swatch and a red custom
        // color are both checked when Color is red.
        IEnumerable<ColorToggleButton> buttons = ColorButtonsCollection.Where(b => b.Background is not null ? ((SolidColorBrush)b.Background).Color == color : color == null);
        ColorButtonsCollection.ForEach(b => b.IsChecked = buttons.Contains(b));
    }

    void SelectPlatformColor(Color? color) {
        if(platformColorsSelector is not null) {
            platformColorsSelector.SelectedItem = color;
        }
    }

    public Color? Color {
        get => GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    [Obsolete("This property is non-functional and will be removed.", false)]
    public bool ReadOnly {
        get => GetValue(ReadOnlyProperty);
        set => SetValue(ReadOnlyProperty, value);
    }

    public ColorPalette ThemePalette {
        get => GetValue(ThemePaletteProperty);
        set => SetValue(ThemePaletteProperty, value);
    }

    public ColorsShowMode ColorsShowMode {
        get => GetValue(ColorsShowModeProperty);
        set => SetValue(ColorsShowModeProperty, value);
    }

    public bool ShowConfirmationButtons {
        get => GetValue(ShowConfirmationButtonsProperty);
        set => SetValue(ShowConfirmationButtonsProperty, value);
    }

    public bool ShowAlphaChannel {
        get => GetValue(ShowAlphaChannelProperty);
        set => SetValue(ShowAlphaChannelProperty, value);
    }

    /// <summary>
    /// Reading this property never returns null from a null field: the first read creates an empty
    /// lockable collection, raises the change and subscribes to it.
    /// </summary>
    public IList? CustomColors {
        get {
            if(customColors == null) {
                customColors = new LockableObservableCollection<Color>();
                RaisePropertyChanged(CustomColorsProperty, null, customColors);
                SubscribeCustomColors(customColors);
            }
            return customColors;
        }
        set {
            // Setting null leaves nothing subscribed, but the rebuild that follows reads the
            // getter, which then creates a fresh empty collection.
            UnsubscribeCustomColors(customColors);
            customColors = value;
            SubscribeCustomColors(customColors);
            // Triggers a full rebuild of the custom buttons by passing reset arguments, whether or
            // not the new list differs from the old one.
            OnCustomColorsChanged(ComboBoxEditorStrategy.ResetEventArgs);
        }
    }
    public bool IsColorPickerVisible {
        get => isColorPickerVisible;
        // Read-only from outside; it changes only through ShowColorPicker or derived classes.
        protected set => SetAndRaise(IsColorPickerVisibleProperty, ref isColorPickerVisible, value);
    }
    public bool IsCloseButtonVisible {
        get => isCloseButtonVisible;
        protected set => SetAndRaise(IsCloseButtonVisibleProperty, ref isCloseButtonVisible, value);
    }

    /// <summary>
    /// Takes a bool that shows or hides the embedded picker.
    /// </summary>
    public ICommand ShowColorPickerCommand { get; }
    public ICommand CloseCommand { get; }
    /// <summary>
    /// Copies the picker color into Color, stores it as a custom color and hides the picker.
    /// </summary>
    public ICommand ApplyCustomColorCommand { get; }
}
