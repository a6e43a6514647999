/*
 * Holds the memo editor's settings as styled properties and copies them onto a MemoEditor. Each
 * property is the MemoEditor property registered for this type as an extra owner with AddOwner, so
 * both types use the same property identifier. The six properties are listed so IsTrackedProperty
 * reports them along with the base class's own. AssignPropertiesToEditor runs the base assignment
 * first, then passes each property pair to SetValueFromProperties for the editor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class MemoEditorProperties : PopupEditorProperties {
        /// <summary>
        /// AddOwner adds this type as an owner of MemoEditor's property; the property object is not
        /// duplicated.
        /// </summary>
        public static readonly StyledProperty<TextWrapping> MemoTextWrappingProperty =
            MemoEditor.MemoTextWrappingProperty.AddOwner<MemoEditorProperties>();

        public static readonly StyledProperty<ScrollBarVisibility> MemoHorizontalScrollBarVisibilityProperty =
            MemoEditor.MemoHorizontalScrollBarVisibilityProperty.AddOwner<MemoEditorProperties>();

        public static readonly StyledProperty<ScrollBarVisibility> MemoVerticalScrollBarVisibilityProperty =
            MemoEditor.MemoVerticalScrollBarVisibilityProperty.AddOwner<MemoEditorProperties>();

        public static readonly StyledProperty<bool> MemoAcceptsReturnProperty =
            MemoEditor.MemoAcceptsReturnProperty.AddOwner<MemoEditorProperties>();

        public static readonly StyledProperty<bool> MemoAcceptsTabProperty =
            MemoEditor.MemoAcceptsTabProperty.AddOwner<MemoEditorProperties>();

        public static readonly StyledProperty<bool> ShowIconProperty =
            MemoEditor.ShowIconProperty.AddOwner<MemoEditorProperties>();

        /// <summary>
        /// Changes the horizontal content alignment default to Stretch for this type only, so an
        /// instance with no value set for it reads Stretch; other owners keep their own default.
        /// </summary>
        static MemoEditorProperties() {
            BaseEditorProperties.HorizontalContentAlignmentProperty.OverrideDefaultValue<MemoEditorProperties>(HorizontalAlignment.Stretch);
        }

        /// <summary>
        /// IsTrackedProperty consults this list, so a new property added to this class must also be
        /// added here to count as tracked.
        /// </summary>
        private static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>() {
            MemoTextWrappingProperty,
            MemoHorizontalScrollBarVisibilityProperty,
            MemoVerticalScrollBarVisibilityProperty,
            MemoAcceptsReturnProperty,
            MemoAcceptsTabProperty,
            ShowIconProperty,
        };

        /// <summary>
        /// The base check runs first and keeps its tracked properties; a property matching neither
        /// check returns false.
        /// </summary>
        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }

        public TextWrapping MemoTextWrapping {
            get => GetValue<TextWrapping>(MemoTextWrappingProperty);
            set => SetValue<TextWrapping>(MemoTextWrappingProperty, value);
        }
        public ScrollBarVisibility MemoHorizontalScrollBarVisibility {
            get => GetValue<ScrollBarVisibility>(MemoHorizontalScrollBarVisibilityProperty);
            set => SetValue<ScrollBarVisibility>(MemoHorizontalScrollBarVisibilityProperty, value);
        }
        public ScrollBarVisibility MemoVerticalScrollBarVisibility {
            get => GetValue<ScrollBarVisibility>(MemoVerticalScrollBarVisibilityProperty);
            set => SetValue<ScrollBarVisibility>(MemoVerticalScrollBarVisibilityProperty, value);
        }
        public bool MemoAcceptsReturn {
            get => GetValue<bool>(MemoAcceptsReturnProperty);
            set => SetValue<bool>(MemoAcceptsReturnProperty, value);
        }
        public bool MemoAcceptsTab {
            get => GetValue<bool>(MemoAcceptsTabProperty);
            set => SetValue<bool>(MemoAcceptsTabProperty, value);
        }
        public bool ShowIcon {
            get => GetValue<bool>(ShowIconProperty);
            set => SetValue<bool>(ShowIconProperty, value);
        }

        /// <summary>
        /// The base call comes first, so the inherited settings go to the editor before the
        /// memo-specific ones.
        /// </summary>
        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            // A direct cast: an editor that is not a MemoEditor throws InvalidCastException before
            // any memo property is set.
            var memoEditor = (MemoEditor)editor;

            // Each call pairs this object's property with the matching MemoEditor property; both
            // sides are the same AddOwner-shared property.
            SetValueFromProperties(MemoTextWrappingProperty, MemoEditor.MemoTextWrappingProperty, memoEditor);
            SetValueFromProperties(MemoHorizontalScrollBarVisibilityProperty, MemoEditor.MemoHorizontalScrollBarVisibilityProperty, memoEditor);
            SetValueFromProperties(MemoVerticalScrollBarVisibilityProperty, MemoEditor.MemoVerticalScrollBarVisibilityProperty, memoEditor);
            SetValueFromProperties(MemoAcceptsReturnProperty, MemoEditor.MemoAcceptsReturnProperty, memoEditor);
            SetValueFromProperties(MemoAcceptsTabProperty, MemoEditor.MemoAcceptsTabProperty, memoEditor);
            SetValueFromProperties(ShowIconProperty, MemoEditor.ShowIconProperty, memoEditor);
        }
    }
}
