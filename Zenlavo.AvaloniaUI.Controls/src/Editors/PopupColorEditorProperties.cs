/*
 * Holds the palette, show-mode and alpha-channel settings for a popup color editor, and copies
 * them onto a PopupColorEditor in AssignPropertiesToEditor. These three properties are added to
 * the tracked set on top of whatever the base class tracks. The footer defaults to OK/Cancel, as
 * on the editor itself.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class PopupColorEditorProperties : PopupEditorProperties {
        public static readonly StyledProperty<ColorPalette> ThemePaletteProperty =
            ColorEditor.ThemePaletteProperty.AddOwner<PopupColorEditorProperties>();
        public static readonly StyledProperty<ColorsShowMode> ColorsShowModeProperty =
            ColorEditor.ColorsShowModeProperty.AddOwner<PopupColorEditorProperties>();
        public static readonly StyledProperty<bool> ShowAlphaChannelProperty =
            ColorEditor.ShowAlphaChannelProperty.AddOwner<PopupColorEditorProperties>();

        static PopupColorEditorProperties() {
            // Static field initializers run before this constructor body, so the three property
            // objects already exist when the list is built.
            TrackedProperties = new List<AvaloniaProperty> { ThemePaletteProperty, ColorsShowModeProperty, ShowAlphaChannelProperty };
            PopupFooterButtonsProperty.OverrideDefaultValue<PopupColorEditorProperties>(Editors.PopupFooterButtons.OkCancel);
        }
        static IList<AvaloniaProperty> TrackedProperties { get; }

        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            // A property counts as tracked if the base class tracks it or it is one of the three
            // color settings.
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }

        public ColorPalette ThemePalette {
            get { return GetValue(ThemePaletteProperty); }
            set { SetValue(ThemePaletteProperty, value); }
        }
        public ColorsShowMode ColorsShowMode {
            get { return GetValue(ColorsShowModeProperty); }
            set { SetValue(ColorsShowModeProperty, value); }
        }
        public bool ShowAlphaChannel {
            get { return GetValue(ShowAlphaChannelProperty); }
            set { SetValue(ShowAlphaChannelProperty, value); }
        }

        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            // The cast throws if the editor is not a PopupColorEditor.
            PopupColorEditor colorEditor = (PopupColorEditor)editor;
            // Each setting is passed from this object's property to the same-named property on the
            // editor.
            this.SetValueFromProperties(ThemePaletteProperty, PopupColorEditor.ThemePaletteProperty, colorEditor);
            this.SetValueFromProperties(ColorsShowModeProperty, PopupColorEditor.ColorsShowModeProperty, colorEditor);
            this.SetValueFromProperties(ShowAlphaChannelProperty, PopupColorEditor.ShowAlphaChannelProperty, colorEditor);
        }
    }
}
