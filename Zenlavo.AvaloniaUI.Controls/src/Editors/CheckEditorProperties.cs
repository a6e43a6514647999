/*
 * Holds the settings for a check editor: three-state mode, content, and the glyph images for the
 * checked, unchecked and indeterminate states. Each property is borrowed from ToggleButton,
 * ContentControl or CheckEditor through AddOwner. The static constructor also collects the five in
 * a list, which IsTrackedProperty checks alongside the base class's own answer.
 * AssignPropertiesToEditor runs the base assignment first and then hands each of the five, paired
 * with its CheckEditor property, to SetValueFromProperties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class CheckEditorProperties : BaseEditorProperties {
        #region static
        public static readonly StyledProperty<bool> IsThreeStateProperty;
        public static readonly StyledProperty<object> ContentProperty;
        public static readonly StyledProperty<IImage> CheckedGlyphProperty;
        public static readonly StyledProperty<IImage> UncheckedGlyphProperty;
        public static readonly StyledProperty<IImage> IndeterminateGlyphProperty;

        /// <summary>
        /// Set once in the static constructor and never changed after, so every instance shares the
        /// same five entries.
        /// </summary>
        private static IList<AvaloniaProperty> TrackedProperties { get; }
        
        static CheckEditorProperties() {
            // AddOwner reuses the existing registration rather than creating a new property, so
            // the value type and default come from the source property.
            IsThreeStateProperty = ToggleButton.IsThreeStateProperty.AddOwner<CheckEditorProperties>();
            ContentProperty = ContentControl.ContentProperty.AddOwner<CheckEditorProperties>();
            CheckedGlyphProperty = CheckEditor.CheckedGlyphProperty.AddOwner<CheckEditorProperties>();
            UncheckedGlyphProperty = CheckEditor.UncheckedGlyphProperty.AddOwner<CheckEditorProperties>();
            IndeterminateGlyphProperty = CheckEditor.IndeterminateGlyphProperty.AddOwner<CheckEditorProperties>();
            TrackedProperties = new List<AvaloniaProperty>() {
                IsThreeStateProperty,
                ContentProperty,
                CheckedGlyphProperty,
                UncheckedGlyphProperty,
                IndeterminateGlyphProperty,
            };
            // This overrides the inherited default only for this type, so a new instance starts
            // with Left alignment while other owners keep their own default.
            BaseEditorProperties.HorizontalContentAlignmentProperty.OverrideDefaultValue<CheckEditorProperties>(Avalonia.Layout.HorizontalAlignment.Left);
        }

        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            // The list check compares against the five fields, so only these exact property
            // objects count as tracked here.
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }
        #endregion	
        public bool IsThreeState {
            get { return GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }
        public object Content {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        public IImage CheckedGlyph {
            get { return GetValue(CheckedGlyphProperty); }
            set { SetValue(CheckedGlyphProperty, value); }
        }
        public IImage UncheckedGlyph {
            get { return GetValue(UncheckedGlyphProperty); }
            set { SetValue(UncheckedGlyphProperty, value); }
        }
        public IImage IndeterminateGlyph {
            get { return GetValue(IndeterminateGlyphProperty); }
            set { SetValue(IndeterminateGlyphProperty, value); }
        }

        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            // The cast throws InvalidCastException if the editor passed in is not a CheckEditor,
            // so callers must only pair this class with that editor type.
            CheckEditor checkEditor = (CheckEditor)editor;
            SetValueFromProperties(IsThreeStateProperty, CheckEditor.IsThreeStateProperty, checkEditor);
            SetValueFromProperties(ContentProperty, CheckEditor.ContentProperty, checkEditor);
            SetValueFromProperties(CheckedGlyphProperty, CheckEditor.CheckedGlyphProperty, checkEditor);
            SetValueFromProperties(UncheckedGlyphProperty, CheckEditor.UncheckedGlyphProperty, checkEditor);
            SetValueFromProperties(IndeterminateGlyphProperty, CheckEditor.IndeterminateGlyphProperty, checkEditor);
        }
    }
}
