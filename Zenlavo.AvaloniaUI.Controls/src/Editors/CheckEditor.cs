/*
 * A check-box editor that keeps a nullable boolean IsChecked in step with the base editor's
 * EditorValue and with an inner CheckBox, or shows a glyph when the presenter is an Image. Changes
 * travel three ways. The inner CheckBox's IsCheckedChanged pushes user input into the value
 * container. EditorValue changes are cast and written to IsChecked. IsChecked changes are mirrored
 * to the CheckBox and reported back as the editor value. Two lockers stop these paths from
 * re-entering each other, while appearance values are copied onto the presenter CheckBox or onto a
 * content presenter used in inactive mode.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Collections;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Icons;
using Zenlavo.AvaloniaUI.Themes;

namespace Zenlavo.AvaloniaUI.Controls.Editors;

public class CheckEditor : BaseEditor {
    private ContentPresenter inactiveContentPresenter;
    private Grid checkBoxInternalContainer;

    /// <summary>
    /// Created lazily by GetImage and keyed by (checked state, has validation error), so it holds
    /// at most six built-in icons: three states of bool? times two error flags.
    /// </summary>
    Dictionary<(bool?, bool), IImage> imageCache;

    /// <summary>
    /// Shares ToggleButton's IsChecked with data validation enabled, so binding errors on IsChecked
    /// reach this control; AllowDataValidation also admits this property.
    /// </summary>
    public static readonly StyledProperty<bool?> IsCheckedProperty = ToggleButton.IsCheckedProperty.AddOwner<CheckEditor>(new StyledPropertyMetadata<bool?>(enableDataValidation: true));
    public static readonly StyledProperty<bool> IsThreeStateProperty = ToggleButton.IsThreeStateProperty.AddOwner<CheckEditor>();
    public static readonly StyledProperty<object> ContentProperty = ContentControl.ContentProperty.AddOwner<CheckEditor>();


    public static readonly StyledProperty<IImage> CheckedGlyphProperty = AvaloniaProperty.Register<CheckEditor, IImage>(nameof(CheckedGlyph), null, false, BindingMode.OneWay);
    public static readonly StyledProperty<IImage> UncheckedGlyphProperty = AvaloniaProperty.Register<CheckEditor, IImage>(nameof(UncheckedGlyph), null, false, BindingMode.OneWay);
    public static readonly StyledProperty<IImage> IndeterminateGlyphProperty = AvaloniaProperty.Register<CheckEditor, IImage>(nameof(IndeterminateGlyph), null, false, BindingMode.OneWay);

    public static readonly StyledProperty<ICommand> CommandProperty = AvaloniaProperty.Register<Button, ICommand>(nameof(Command), enableDataValidation: true);
    public static readonly StyledProperty<object> CommandParameterProperty = AvaloniaProperty.Register<Button, object>(nameof(CommandParameter));

    /// <summary>
    /// Read-only outside the assembly and set through SetAndRaise by UpdateActualStateGlyph;
    /// OnPropertyChanged reacts to its change by calling UpdateImage.
    /// </summary>
    public static readonly DirectProperty<CheckEditor, IImage> ActualStateGlyphProperty = AvaloniaProperty.RegisterDirect<CheckEditor, IImage>("ActualStateGlyph", o => o.ActualStateGlyph);
    IImage actualStateGlyph;

    static CheckEditor() {
        // Background changes force a redraw because Render paints the background itself in
        // InplaceInactive mode.
        IsTabStopProperty.OverrideDefaultValue<CheckEditor>(false);
        BackgroundProperty.Changed.AddClassHandler<CheckEditor>((x, e) => x.InvalidateVisual());
    }
    public CheckEditor() {
        // Seeds EditorValue with the initial IsChecked, the property default, before any binding
        // has applied.
        SetCurrentValue(EditorValueProperty, IsChecked);
        // Handlers run in the tunnel phase, so OnKeyProcess sees Enter and Space before the inner
        // CheckBox and can mark them handled in read-only mode.
        AddHandler(KeyDownEvent, OnKeyProcess, RoutingStrategies.Tunnel);
        AddHandler(KeyUpEvent, OnKeyProcess, RoutingStrategies.Tunnel);
        // Any change to this editor's own classes re-syncs the warning class onto the inner check
        // boxes.
        Classes.CollectionChanged += (s, e) => UpdateClasses();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        // A new template brings a new inactiveContainer, so the old presenter reference is dropped
        // and OnContentChanged builds a fresh one there if Content is set.
        inactiveContentPresenter = null;
        OnContentChanged();
        UpdateImage();
    }
    /// <summary>
    /// Undoes SubscribeComponents on the current components; clearing the grid reference makes
    /// UpdateInternalContainerProperties return early until a check box template is applied again.
    /// </summary>
    protected override void UnsubscribeComponents() {
        base.UnsubscribeComponents();
        if (realEditor is CheckBox checkBox) {
            checkBox.IsCheckedChanged -= OnCheckBoxIsCheckedChanged;
            checkBox.TemplateApplied -= OnCheckBoxTemplateApplied;
        }
        if (realEditorPresenter is TemplatedControl checkBoxPresenter) {
            checkBoxPresenter.TemplateApplied -= OnCheckBoxTemplateApplied;
        }
        checkBoxInternalContainer = null;
    }

    /// <summary>
    /// TemplateApplied is hooked on both the real editor and the presenter, so whichever CheckBox
    /// gets templated supplies its RootGrid.
    /// </summary>
    protected override void SubscribeComponents() {
        base.SubscribeComponents();
        if (realEditor is CheckBox checkBox) {
            checkBox.IsCheckedChanged += OnCheckBoxIsCheckedChanged;
            checkBox.TemplateApplied += OnCheckBoxTemplateApplied;
        }
        if (realEditorPresenter is TemplatedControl checkBoxPresenter) {
            checkBoxPresenter.TemplateApplied += OnCheckBoxTemplateApplied;
        }
        UpdateClasses();
        UpdatePalette();
    }
    void UpdatePalette() {
        SetPaletteMixin.UpdatePalette(this, bat, false);
    }
    void OnCheckBoxIsCheckedChanged(object sender, RoutedEventArgs e) {
        // The locker is held while UpdateRealEditorValue or UpdateValuesAfterIsCheckedChanged
        // write the CheckBox, so those writes are not reported back as user edits.
        if (!RealEditorPropertyChangedLocker.IsLocked) {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null) {
                ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(checkBox.IsChecked), UpdateEditorValueSource.TextInput);
            }
        }
    }
    void OnCheckBoxTemplateApplied(object sender, TemplateAppliedEventArgs e) {
        // Find returns null when the template has no element named RootGrid;
        // UpdateInternalContainerProperties then does nothing.
        checkBoxInternalContainer = e.NameScope.Find<Grid>("RootGrid");
        UpdateInternalContainerProperties();
    }

    void UpdateClasses() {
        if (realEditor is CheckBox realCheckBox) {
            UpdateWarningAppearance(realCheckBox);
        }
        if (realEditorPresenter is CheckBox presenterCheckBox) {
            UpdateWarningAppearance(presenterCheckBox);
        }
    }

    /// <summary>
    /// Adds the warning class when this editor carries it or errors are shown in place, and removes
    /// it only when neither holds; the Contains checks keep it from being added twice. Example:
    /// Inplace error mode with no warning class on the editor still adds the class.
    /// </summary>
    void UpdateWarningAppearance(CheckBox checkBox) {
        if ((Classes.Contains(warningAppearanceClass) || ActualErrorShowMode == EditorErrorShowMode.Inplace) && !checkBox.Classes.Contains(warningAppearanceClass)) {
            checkBox.Classes.Add(warningAppearanceClass);
        }
        if (!Classes.Contains(warningAppearanceClass) && ActualErrorShowMode != EditorErrorShowMode.Inplace && checkBox.Classes.Contains(warningAppearanceClass)) {
            checkBox.Classes.Remove(warningAppearanceClass);
        }
    }
    /// <summary>
    /// Takes the user glyph for the current state only; if that state's glyph is unset the result
    /// is null even when other glyphs are set. Example: IsChecked null with only CheckedGlyph set
    /// gives null, so GetImage falls back to the built-in indeterminate icon.
    /// </summary>
    void UpdateActualStateGlyph() {
        if (CheckedGlyph != null && IsChecked == true) {
            ActualStateGlyph = CheckedGlyph;
        }
        else if (UncheckedGlyph != null && IsChecked == false) {
            ActualStateGlyph = UncheckedGlyph;
        }
        else if (IndeterminateGlyph != null && IsChecked == null) {
            ActualStateGlyph = IndeterminateGlyph;
        }
        else {
            ActualStateGlyph = null;
        }
    }
    protected override void DoValidate(bool updateEditorValue) {
        // The flag is negated, so DoValidate(false), as called from OnEditorValueChanged and
        // UpdateValuesAfterIsCheckedChanged, passes true to TryUpdateEditorValueFromSaved.
        ValueContainer.TryUpdateEditorValueFromSaved(!updateEditorValue);
    }
    protected override bool AllowDataValidation(AvaloniaProperty property) {
        return base.AllowDataValidation(property) || property == IsCheckedProperty;
    }
    protected override bool ConvertSourceToEditorValue(object sourceValue, out object result, ref string invalidMessage) {
        if (TryCastToTypedValue(sourceValue, out bool? castedValue)) {
            // While the container validates the editor value the raw source value is kept;
            // otherwise the cast bool? is stored.
            result = ValueContainer.IsInEditorValueValidate ? sourceValue : castedValue;
            return true;
        }
        return base.ConvertSourceToEditorValue(sourceValue, out result, ref invalidMessage);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        // Each branch returns, so a change is handled by the first matching branch only.
        if (change.Property == PaddingProperty || change.Property == HorizontalContentAlignmentProperty || change.Property == VerticalContentAlignmentProperty || change.Property == EditorModeProperty) {
            UpdateInternalContainerProperties();
            return;
        }
        if (change.Property == EditorValueProperty) {
            OnEditorValueChanged();
            return;
        }
        if (change.Property == IsCheckedProperty) {
            UpdateActualStateGlyph();
            UpdateValuesAfterIsCheckedChanged();
            return;
        }
        if (change.Property == ActualErrorShowModeProperty) {
            UpdateClasses();
            UpdateInternalContainerProperties();
            return;
        }
        if (change.Property == ContentProperty) {
            OnContentChanged();
            return;
        }
        if (change.Property == CheckedGlyphProperty || change.Property == UncheckedGlyphProperty || change.Property == IndeterminateGlyphProperty) {
            UpdateActualStateGlyph();
            return;
        }
        if (change.Property == ActualStateGlyphProperty || change.Property == DataValidationErrors.HasErrorsProperty) {
            UpdateImage();
            return;
        }
        // ActualThemeVariant is matched by property name rather than by property identity.
        if (change.Property == IsEffectivelyEnabledProperty || change.Property == ReadOnlyProperty || change.Property.Name == "ActualThemeVariant") {
            UpdatePalette();
        }
    }
    /// <summary>
    /// Content in inactive mode is shown by a ContentPresenter added to inactiveContainer on the
    /// first non-null Content and removed when Content becomes null; padding is reapplied
    /// afterwards because UpdateContentPadding depends on both Content and that presenter.
    /// </summary>
    void OnContentChanged() {
        if (inactiveContainer != null) {
            if (Content != null) {
                if (inactiveContentPresenter == null) {
                    inactiveContentPresenter = new ContentPresenter();
                    inactiveContainer.Children.Add(inactiveContentPresenter);
                    // A freshly created presenter needs the current alignment and padding copied
                    // onto it.
                    UpdateAppearanceProperties();
                }
                inactiveContentPresenter.Content = Content;
            }
            else {
                if (inactiveContentPresenter != null) {
                    inactiveContainer.Children.Remove(inactiveContentPresenter);
                    inactiveContentPresenter = null;
                }
            }
        }
        UpdateContentPadding();
    }
    IImage GetImage(bool? value, bool hasError) {
        // A user glyph for the current state wins over the built-in icons, whether or not there is
        // a validation error.
        if (ActualStateGlyph != null)
            return ActualStateGlyph;
        if (imageCache == null)
            imageCache = new Dictionary<(bool?, bool), IImage>();
        if (!imageCache.TryGetValue((value, hasError), out var image)) {
            if (!hasError) {
                if (!value.HasValue)
                    image = Basic.Checkbox_Indeterminate;
                else
                    image = value.Value ? Basic.Checkbox_True : Basic.Checkbox_False;
            }
            else {
                if (!value.HasValue)
                    image = Basic.Checkbox_Indeterminate_Error;
                else
                    image = value.Value ? Basic.Checkbox_True_Error : Basic.Checkbox_False_Error;
            }
            imageCache[(value, hasError)] = image;
        }
        return image;
    }
    void UpdateImage() {
        if (realEditorPresenter is Image image)
            image.Source = GetImage(IsChecked, DataValidationErrors.GetHasErrors(this));
    }
    void OnEditorValueChanged() {
        // When the change did not come from UpdateValuesAfterIsCheckedChanged, the saved value is
        // flushed, pushed to the real editor and validated. IsChecked is then set under
        // EditorValueChangedLocker, so its own change handler does not report it back as a new
        // editor value. An EditorValue that does not cast to bool? leaves IsChecked unchanged.
        ClearValidationInfoFromInput();
        if (!EditorValueChangedLocker.IsLocked) {
            ValueContainer.FlushSavedValue();
            UpdateRealEditorValue();
            DoValidate(false);
        }
        EditorValueChangedLocker.DoLockedAction(() => {
            if (TryCastToTypedValue<bool>(EditorValue, out bool? castedValue))
                IsChecked = castedValue;
        });
        UpdateImage();
    }
    protected override void UpdateRealEditorValue() {
        // Holding this locker makes OnCheckBoxIsCheckedChanged ignore the IsCheckedChanged raised
        // by this programmatic write; a pending post-update in the container is cancelled first.
        RealEditorPropertyChangedLocker.DoLockedAction(() => {
            ValueContainer.CancelPostUpdateValue();
            if (TryCastToTypedValue<bool>(ValueContainer.GetEditableEditorValue(), out bool? castedValue)) {
                if (realEditor is CheckBox editor)
                    editor.IsChecked = castedValue;
            }
        });
    }
    /// <summary>
    /// Mirrors IsChecked to the real editor under the locker, then, unless the change came from
    /// OnEditorValueChanged, reports it to the container as a ValueChanging update and validates.
    /// </summary>
    void UpdateValuesAfterIsCheckedChanged() {
        Control newControl = RealEditor;
        if (newControl is CheckBox checkBox) {
            RealEditorPropertyChangedLocker.DoLockedAction(() => checkBox.IsChecked = IsChecked);
        }
        if (!EditorValueChangedLocker.IsLocked) {
            ValueContainer.UpdateEditorValue(IsChecked, UpdateEditorValueSource.ValueChanging);
            DoValidate(false);
        }
    }

    protected override void UpdateAppearanceProperties() {
        UpdateAppearanceProperty(ForegroundProperty);
        UpdateAppearanceProperty(ContentProperty);
        UpdateAppearanceProperty(IsThreeStateProperty);
        UpdateAppearanceProperty(IsCheckedProperty);
        UpdateAppearanceProperty(PaddingProperty);
        UpdateAppearanceProperty(HorizontalContentAlignmentProperty);
        UpdateAppearanceProperty(VerticalContentAlignmentProperty);
    }

    /// <summary>
    /// Alignment goes to the inactive container and its presenter when they exist, and the listed
    /// values are copied onto the presenter only when it is a CheckBox; padding is always routed
    /// through UpdateContentPadding.
    /// </summary>
    protected override void UpdateAppearanceProperty(AvaloniaProperty property) {
        if (inactiveContainer != null) {
            if (property == HorizontalContentAlignmentProperty)
                inactiveContainer.HorizontalAlignment = HorizontalContentAlignment;
            if (property == VerticalContentAlignmentProperty)
                inactiveContainer.VerticalAlignment = VerticalContentAlignment;
        }
        if (inactiveContentPresenter != null && property == VerticalContentAlignmentProperty)
            inactiveContentPresenter.VerticalAlignment = VerticalContentAlignment;
        if (realEditorPresenter is CheckBox presenterCheckBox) {
            if (property == ForegroundProperty)
                presenterCheckBox.Foreground = Foreground;
            else if (property == ContentProperty)
                presenterCheckBox.Content = Content;
            else if (property == IsThreeStateProperty)
                presenterCheckBox.IsThreeState = IsThreeState;
            else if (property == IsCheckedProperty)
                presenterCheckBox.IsChecked = IsChecked;
            else if (property == HorizontalContentAlignmentProperty)
                presenterCheckBox.HorizontalContentAlignment = HorizontalContentAlignment;
            else if (property == VerticalContentAlignmentProperty)
                presenterCheckBox.VerticalContentAlignment = VerticalContentAlignment;
        }
        if (property == PaddingProperty) {
            UpdateContentPadding();
        }
    }
    void UpdateInternalContainerProperties() {
        if (checkBoxInternalContainer == null)
            return;
        // Outside Standalone mode the RootGrid follows the editor's content alignment; in
        // Standalone the values are cleared so the template's own layout applies.
        if (EditorMode != EditorMode.Standalone) {
            checkBoxInternalContainer.SetStyleValue(HorizontalAlignmentProperty, HorizontalContentAlignment);
            checkBoxInternalContainer.SetStyleValue(VerticalAlignmentProperty, VerticalContentAlignment);
        }
        else {
            checkBoxInternalContainer.ClearValue(HorizontalAlignmentProperty);
            checkBoxInternalContainer.ClearValue(VerticalAlignmentProperty);
        }
        UpdateContentPadding();
    }
    void UpdateContentPadding() {
        // Inactive mode pads only the content presenter. Otherwise padding goes to the presenter
        // CheckBox, or to the real editor when the presenter is not one. Example: Padding 4 in a
        // non-Standalone mode with Content null gives a zero Thickness, so the bare box is not
        // offset.
        if (EditorMode == EditorMode.InplaceInactive) {
            if (inactiveContentPresenter != null)
                inactiveContentPresenter.Padding = Padding;
        }
        else {
            var editor = (realEditorPresenter as CheckBox) ?? (realEditor as CheckBox);
            if (editor != null)
                editor.Padding = (EditorMode != EditorMode.Standalone && Content == null) ? new Thickness() : Padding;
        }
    }

    void OnKeyProcess(object sender, KeyEventArgs e) {
        // In read-only mode Enter and Space are marked handled so they cannot toggle the box;
        // other keys pass through.
        if (ReadOnly) {
            if (e.Key == Key.Enter || e.Key == Key.Space)
                e.Handled = true;
        }
    }
    /// <summary>
    /// Does nothing; this editor shows errors through the warning class in UpdateWarningAppearance
    /// and the error icons in GetImage.
    /// </summary>
    protected override void UpdateErrorIndicatorState() {
    }
    public override void Render(DrawingContext context) {
        base.Render(context);
        // Only InplaceInactive mode paints Background over the full bounds; other modes leave it
        // to the template.
        if (EditorMode != EditorMode.InplaceInactive)
            return;
        var bounds = new Rect(new Point(0, 0), Bounds.Size);
        context.DrawRectangle(Background, null, bounds);
    }
    public bool? IsChecked {
        get => GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }
    public bool IsThreeState {
        get => GetValue(IsThreeStateProperty);
        set => SetValue(IsThreeStateProperty, value);
    }
    [Content]
    public object Content {
        get => GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }
    public IImage CheckedGlyph {
        get => GetValue(CheckedGlyphProperty);
        set => SetValue(CheckedGlyphProperty, value);
    }
    public IImage UncheckedGlyph {
        get => GetValue(UncheckedGlyphProperty);
        set => SetValue(UncheckedGlyphProperty, value);
    }
    public IImage IndeterminateGlyph {
        get => GetValue(IndeterminateGlyphProperty);
        set => SetValue(IndeterminateGlyphProperty, value);
    }
    public ICommand Command {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
    public object CommandParameter {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }
    public IImage ActualStateGlyph {
        get => actualStateGlyph;
        internal set => SetAndRaise(ActualStateGlyphProperty, ref actualStateGlyph, value);
    }
    /// <summary>
    /// Gives UpdatePalette its state. ReadOnly dims the palette only when AllowReadOnlyAppearance
    /// is true. Example: enabled, ReadOnly true, AllowReadOnlyAppearance false gives Normal.
    /// </summary>
    PaletteState bat() {
        var readOnly = AllowReadOnlyAppearance && ReadOnly;
        return IsEffectivelyEnabled && !readOnly ? PaletteState.Normal : PaletteState.Disabled;
    }
}
