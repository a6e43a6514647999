/*
 * Edits a nullable Color through a popup that hosts a ColorEditor, and paints the current value
 * onto a template part named PART_ColorValuePresenter. Changes to Color flow into the editor value
 * through ValueContainer, and editor value changes flow back into Color. Picks made in the popup's
 * ColorEditor arrive through a subscription to its Color. EditorValueChangedLocker and
 * RealEditorPropertyChangedLocker stop each of these updates from echoing back into the side it
 * came from. Custom colors are copied into the popup editor when it opens, and copied back on
 * close only if the user changed them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;
using Avalonia.Media;
using System;
using System.Collections;
using System.Reactive.Linq;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Utils;
namespace Zenlavo.AvaloniaUI.Controls.Editors;
public class PopupColorEditor : PopupEditor {
    #region static
    /// <summary>
    /// Data validation is enabled in this metadata and also allowed by AllowDataValidation, so
    /// binding errors on Color reach the editor.
    /// </summary>
    public static readonly StyledProperty<Color?> ColorProperty =
       ColorEditor.ColorProperty.AddOwner<PopupColorEditor>(new StyledPropertyMetadata<Color?>(enableDataValidation: true));
    public static readonly StyledProperty<ColorPalette> ThemePaletteProperty =
        ColorEditor.ThemePaletteProperty.AddOwner<PopupColorEditor>();
    public static readonly StyledProperty<ColorsShowMode> ColorsShowModeProperty =
        ColorEditor.ColorsShowModeProperty.AddOwner<PopupColorEditor>();
    public static readonly StyledProperty<bool> ShowAlphaChannelProperty =
        ColorEditor.ShowAlphaChannelProperty.AddOwner<PopupColorEditor>();
    /// <summary>
    /// The getter never returns null: it creates an empty collection when the field is null.
    /// </summary>
    public static readonly DirectProperty<PopupColorEditor, IList> CustomColorsProperty =
        ColorEditor.CustomColorsProperty.AddOwner<PopupColorEditor>(
            o => o.CustomColors,
            (o, v) => o.CustomColors = v);

    private IList customColors;

    /// <summary>
    /// By default the popup has OK/Cancel footer buttons, the text cannot be typed, and the editor
    /// value is typed as Color.
    /// </summary>
    static PopupColorEditor() {
        PopupFooterButtonsProperty.OverrideDefaultValue<PopupColorEditor>(Editors.PopupFooterButtons.OkCancel);
        ButtonEditor.IsTextEditableProperty.OverrideDefaultValue<PopupColorEditor>(false);
        EditorValueTypeProperty.OverrideDefaultValue<PopupColorEditor>(typeof(Color));
    }
    #endregion
    /// <summary>
    /// Found either by name in the template's name scope or by searching editBoxPanel's visual
    /// children, depending on which template was applied last.
    /// </summary>
    internal ContentControl colorValuePresenter;
    /// <summary>
    /// Holds the subscription to the popup ColorEditor's Color so it can be disposed before a new
    /// one is made.
    /// </summary>
    private IDisposable colorEditorColorSubscriber;
    public Color? Color { get { return GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
    public ColorPalette ThemePalette { get { return GetValue(ThemePaletteProperty); } set { SetValue(ThemePaletteProperty, value); } }
    public ColorsShowMode ColorsShowMode { get { return GetValue(ColorsShowModeProperty); } set { SetValue(ColorsShowModeProperty, value); } }
    public bool ShowAlphaChannel { get { return GetValue(ShowAlphaChannelProperty); } set { SetValue(ShowAlphaChannelProperty, value); } }
    public IList CustomColors {
        get {
            // A null field, including after the setter assigns null, makes this read create an
            // empty collection and announce it as a change from null.
            if(customColors == null) {
                customColors = new LockableObservableCollection<Color>();
                RaisePropertyChanged(CustomColorsProperty, null, customColors);
            }
            return customColors;
        }
        set { customColors = value; }
    }
    protected override void UnsubscribeComponents() {
        UnsubscribeColorEditorColorChanged();
        colorValuePresenter = null;
        base.UnsubscribeComponents();
    }
    protected override void FindComponents(TemplateAppliedEventArgs e) {
        base.FindComponents(e);
        // Refreshed immediately so the swatch shows the current value as soon as the template is
        // applied.
        colorValuePresenter = e.NameScope.Find<ContentControl>("PART_ColorValuePresenter");
        UpdateColorValuePresenter();
    }
    protected override void SubscribeComponents() {
        base.SubscribeComponents();
        SubscribeColorEditorColorChanged();
    }
    private void UnsubscribeColorEditorColorChanged() {
        colorEditorColorSubscriber?.Dispose();
    }
    private void SubscribeColorEditorColorChanged() {
        if(PopupContent is ColorEditor editor) {
            // Seeds the popup editor with the current Color before listening to it.
            editor.Color = Color; 
            // GetObservable emits the current value on subscribe; doing this under the lock makes
            // the handler ignore that first emission.
            RealEditorPropertyChangedLocker.DoLockedAction(() => { 
                colorEditorColorSubscriber = editor.GetObservable(ColorEditor.ColorProperty).Subscribe(color => {
                    if(!RealEditorPropertyChangedLocker.IsLocked) {
                        // A pick in the popup is applied like typed input, then the display text
                        // and swatch follow it.
                        ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(color), UpdateEditorValueSource.TextInput);
                        UpdateDisplayText();
                        UpdateColorValuePresenter();
                    }
                });
            });
        }
    }
    protected override void ClearOnDetachFromLogicalTree() {
        base.ClearOnDetachFromLogicalTree();
        UnsubscribeColorEditorColorChanged();
        colorValuePresenter = null;
    }
    protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
        base.OnAttachedToLogicalTree(e);
        // Disposing first keeps a re-attach from leaving two live subscriptions.
        UnsubscribeColorEditorColorChanged();
        SubscribeColorEditorColorChanged();
        FindAndUpdateColorValuePresenter();
    }
    protected override void OnRealEditorTemplateApplied(object sender, TemplateAppliedEventArgs e) {
        base.OnRealEditorTemplateApplied(sender, e);
        FindAndUpdateColorValuePresenter();
    }
    private void FindAndUpdateColorValuePresenter() {
        // Before the edit box panel exists, the earlier presenter reference is kept and only the
        // refresh runs.
        if(editBoxPanel != null) {
            colorValuePresenter = editBoxPanel.FindVisualChild("PART_ColorValuePresenter") as ContentControl;
        }
        UpdateColorValuePresenter();
    }
    private void UpdateColorValuePresenter() {
        // The background changes only when a presenter exists and the value casts to Color. A null
        // color clears the background. The null-value button is refreshed in every case.
        if(colorValuePresenter != null && TryCastToTypedValue<Color>(ValueContainer.GetEditableEditorValue(), out var color)) {
            colorValuePresenter.Background = color != null ? new SolidColorBrush((Color)color) : null;
        }
        UpdateNullValueButtonVisibility();
    }
    protected override void OnPopupOpened() {
        base.OnPopupOpened();
        if(PopupContent is ColorEditor editor) {
            // Only a LockableObservableCollection is refilled. BeginUpdate/EndUpdate wrap the
            // clear and adds as one batch, and an item that is not a Color throws on the cast.
            if(editor.CustomColors is LockableObservableCollection<Color> collection) {
                collection.BeginUpdate();
                collection.Clear();
                if(CustomColors != null) {
                    foreach(object item in CustomColors) {
                        collection.Add((Color)item);
                    }
                }
                collection.EndUpdate();
            }
            editor.FocusColorSelector();
        }
    }
    protected override void OnPopupClosed(ClosingPopupEventArgs args) {
        base.OnPopupClosed(args);
        if(PopupContent is ColorEditor editor) {
            // Hides the picker so the popup can reopen without it showing.
            editor.ShowColorPicker(false);
            // Copies back only when both lists exist and IsCustomColorsUserChanged is set.
            // Batching applies only when the host list is a LockableObservableCollection.
            if(CustomColors != null && editor.CustomColors != null && editor.IsCustomColorsUserChanged) {
                (CustomColors as LockableObservableCollection<Color>)?.BeginUpdate();
                CustomColors.Clear();
                foreach(object color in editor.CustomColors) {
                    CustomColors.Add((Color)color);
                }
                (CustomColors as LockableObservableCollection<Color>)?.EndUpdate();
            }
        }
    }
    protected override bool AllowSingleButtonsContainer => false;
    protected override bool AllowDataValidation(AvaloniaProperty property) {
        return base.AllowDataValidation(property) || property == ColorProperty;
    }
    public override void ResetInvalidUserInput() {
        base.ResetInvalidUserInput();
        UpdateColorValuePresenter();
    }
    protected override bool ConvertSourceToEditorValue(object sourceValue, out object result, ref string invalidMessage) {
        if(TryCastToTypedValue<Color>(sourceValue, out var color)) {
            // During editor value validation the untouched source value is passed on; otherwise
            // the typed color is returned. Non-color values fall through to the base conversion.
            result = ValueContainer.IsInEditorValueValidate ? sourceValue : color;
            return true;
        }
        return base.ConvertSourceToEditorValue(sourceValue, out result, ref invalidMessage);
    }
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if(change.Property == BaseEditor.EditorValueProperty) {
            UpdateColorAfterEditorValueChanged();
        } else if(change.Property == ColorProperty) {
            UpdateValuesAfterColorChanged();
        } else if(change.Property == ButtonEditor.ShowTextProperty) {
            UpdatePresenterText();
            UpdateAppearanceProperties();
        }
    }
    void UpdateColorAfterEditorValueChanged() {
        // Running under this lock stops the Color change handler from writing the editor value
        // back. Color is set only when the cast succeeds, but the swatch is refreshed either way.
        EditorValueChangedLocker.DoLockedAction(() => {
            if(TryCastToTypedValue<Color>(EditorValue, out var color)) {
                Color = color;
            }
            UpdateColorValuePresenter();
        });
    }
    void UpdateValuesAfterColorChanged() {
        if(PopupContent is ColorEditor editor) {
            // The popup editor is updated under the lock so its subscription does not treat the
            // change as a user pick.
            RealEditorPropertyChangedLocker.DoLockedAction(() => editor.Color = Color);
        }
        // Skipped when Color was set from an editor value change, since that value is already
        // current.
        if(!EditorValueChangedLocker.IsLocked) {
            ValueContainer.UpdateEditorValue(Color, UpdateEditorValueSource.ValueChanging);
            DoValidate(false);
            UpdateDisplayText();
            UpdateColorValuePresenter();
        }
    }

    protected override string GetDisplayTextCore(object sourceValue) {
        // The shown text is the palette name that PalettesHelper gives for the color.
        return base.GetDisplayTextCore(PalettesHelper.GetColorName(sourceValue as Color?));
    }
    protected override void UpdateAppearanceProperties() {
        base.UpdateAppearanceProperties();
        if(realEditorPresenter is MxTextBlock presenter) {
            // With text shown, the right margin equals Padding.Right; otherwise it is zero.
            presenter.CustomContentMargin = ShowText ? new Thickness(0, 0, Padding.Right, 0) : default;
        }
    }
    protected override string GetDisplayTextOrWatermark() {
        // Hiding text also hides the watermark.
        if(!ShowText) {
            return string.Empty;
        }
        return base.GetDisplayTextOrWatermark();
    }
    protected override string GetRealEditorEditableText(object sourceValue) {
        // Editable text is upper-cased; a null result stays null.
        return base.GetRealEditorEditableText(sourceValue)?.ToUpper();
    }
    protected override void SetNullValue() {
        // Clears the value through the same path as typed input.
        ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(null), UpdateEditorValueSource.TextInput);
        UpdateNullValueButtonVisibility();
    }
}
