/*
 * Keeps text-editor settings as Avalonia styled properties and copies them onto a TextEditor. Each
 * property is registered with AddOwner from an existing control property, so it reuses that
 * property's identity and metadata. IsTrackedProperty adds these seven properties to whatever the
 * base class already tracks. AssignPropertiesToEditor lets the base class assign its own settings
 * first, then pushes each of the seven values onto the target editor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class TextEditorProperties : BaseEditorProperties {
        public static readonly StyledProperty<bool> ValidateOnInputProperty = TextEditor.ValidateOnInputProperty.AddOwner<TextEditorProperties>();
        /// <summary>
        /// TextWrapping is borrowed from TextBlock and AcceptsReturn from TextBox, not from
        /// TextEditor, but AssignPropertiesToEditor still writes both into TextEditor's own
        /// properties.
        /// </summary>
        public static readonly StyledProperty<Avalonia.Media.TextWrapping> TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner<TextEditorProperties>();
        public static readonly StyledProperty<bool> AcceptsReturnProperty = TextBox.AcceptsReturnProperty.AddOwner<TextEditorProperties>();
        public static readonly StyledProperty<string> MaskProperty = TextEditor.MaskProperty.AddOwner<TextEditorProperties>();
        public static readonly StyledProperty<MaskType> MaskTypeProperty = TextEditor.MaskTypeProperty.AddOwner<TextEditorProperties>();
        public static readonly StyledProperty<CultureInfo> MaskCultureProperty = TextEditor.MaskCultureProperty.AddOwner<TextEditorProperties>();
        public static readonly StyledProperty<bool> MaskUseAsDisplayFormatProperty = TextEditor.MaskUseAsDisplayFormatProperty.AddOwner<TextEditorProperties>();

        /// <summary>
        /// One static list is shared by every instance. A new editor property must be added both
        /// here and in AssignPropertiesToEditor, or it will be either untracked or never copied.
        /// </summary>
        static IList<AvaloniaProperty> TrackedProperties { get; } = [
            ValidateOnInputProperty,
            TextWrappingProperty,
            AcceptsReturnProperty,
            MaskProperty,
            MaskTypeProperty,
            MaskCultureProperty,
            MaskUseAsDisplayFormatProperty
        ];
        public bool ValidateOnInput {
            get => GetValue(ValidateOnInputProperty);
            set => SetValue(ValidateOnInputProperty, value);
        }
        public Avalonia.Media.TextWrapping TextWrapping {
            get => GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }
        public bool AcceptsReturn {
            get => GetValue(AcceptsReturnProperty);
            set => SetValue(AcceptsReturnProperty, value);
        }
        public string Mask {
            get => GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }
        public MaskType MaskType {
            get => GetValue(MaskTypeProperty);
            set => SetValue(MaskTypeProperty, value);
        }
        public CultureInfo MaskCulture {
            get => GetValue(MaskCultureProperty);
            set => SetValue(MaskCultureProperty, value);
        }
        public bool MaskUseAsDisplayFormat {
            get => GetValue(MaskUseAsDisplayFormatProperty);
            set => SetValue(MaskUseAsDisplayFormatProperty, value);
        }
        /// <summary>
        /// A property counts as tracked if the base class or this list accepts it. Contains does a
        /// linear scan over the seven entries.
        /// </summary>
        protected override bool IsTrackedProperty(AvaloniaProperty property) => base.IsTrackedProperty(property) || 
            TrackedProperties.Contains(property);
        /// <summary>
        /// The cast throws InvalidCastException if it is given any IBaseEditor that is not a
        /// TextEditor, after the base assignment has already run.
        /// </summary>
        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            TextEditor textEditor = (TextEditor)editor;
            // Each call pairs a property on this object with the matching TextEditor property on
            // the target editor, in the same order the properties are declared.
            SetValueFromProperties<bool>(ValidateOnInputProperty, TextEditor.ValidateOnInputProperty, textEditor);
            SetValueFromProperties(TextWrappingProperty, TextEditor.TextWrappingProperty, textEditor);
            SetValueFromProperties<bool>(AcceptsReturnProperty, TextEditor.AcceptsReturnProperty, textEditor);
            SetValueFromProperties(MaskProperty, TextEditor.MaskProperty, textEditor);
            SetValueFromProperties(MaskTypeProperty, TextEditor.MaskTypeProperty, textEditor);
            SetValueFromProperties(MaskCultureProperty, TextEditor.MaskCultureProperty, textEditor);
            SetValueFromProperties(MaskUseAsDisplayFormatProperty, TextEditor.MaskUseAsDisplayFormatProperty, textEditor);
        }
    }
}
