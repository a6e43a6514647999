/*
 * Holds date-specific editor settings that can be assigned to a DateEditor. It reuses DateEditor's
 * ShowToday, MinValue and MaxValue properties and Calendar's FirstDayOfWeek through AddOwner, so
 * the same property identities apply on both types. These settings are reported as tracked
 * alongside the base tracked properties. AssignPropertiesToEditor copies them onto the target
 * editor after the base assignment, and the static defaults match DateEditor's mask settings.
 */
using Avalonia;
using Avalonia.Controls;
using System.Collections.Generic;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class DateEditorProperties : PopupEditorProperties {
        public static readonly StyledProperty<bool> ShowTodayProperty = DateEditor.ShowTodayProperty.AddOwner<DateEditorProperties>();
        public static readonly StyledProperty<DateTime?> MinValueProperty = DateEditor.MinValueProperty.AddOwner<DateEditorProperties>();
        public static readonly StyledProperty<DateTime?> MaxValueProperty = DateEditor.MaxValueProperty.AddOwner<DateEditorProperties>();
        public static readonly StyledProperty<DayOfWeek> FirstDayOfWeekProperty = Calendar.FirstDayOfWeekProperty.AddOwner<DateEditorProperties>();

        /// <summary>
        /// Extends the base tracked set, so each new date setting needs an entry here and a
        /// matching SetValueFromProperties call in AssignPropertiesToEditor.
        /// </summary>
        static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>()
        {
            ShowTodayProperty,
            MinValueProperty,
            MaxValueProperty,
            FirstDayOfWeekProperty
        };

        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }

        public bool ShowToday {
            get { return GetValue<bool>(ShowTodayProperty); }
            set { SetValue(ShowTodayProperty, value); }
        }

        public DateTime? MinValue {
            get { return GetValue<DateTime?>(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public DateTime? MaxValue {
            get { return GetValue<DateTime?>(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public DayOfWeek FirstDayOfWeek {
            get { return GetValue<DayOfWeek>(FirstDayOfWeekProperty); }
            set { SetValue(FirstDayOfWeekProperty, value); }
        }

        static DateEditorProperties() {
            // Uses the same DateTime mask type and "d" pattern defaults as DateEditor, so both
            // types start with the same date format.
            TextEditorProperties.MaskTypeProperty.OverrideDefaultValue<DateEditorProperties>(MaskType.DateTime);
            TextEditorProperties.MaskProperty.OverrideDefaultValue<DateEditorProperties>("d");
        }

        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            // A hard cast, so passing any editor that is not a DateEditor throws
            // InvalidCastException after the base properties have already been assigned.
            DateEditor dateEdit = (DateEditor)editor;

            // Copies each date setting onto the matching DateEditor property, pairing this type's
            // property with the editor's one.
            SetValueFromProperties(ShowTodayProperty, DateEditor.ShowTodayProperty, dateEdit);
            SetValueFromProperties(MinValueProperty, DateEditor.MinValueProperty, dateEdit);
            SetValueFromProperties(MaxValueProperty, DateEditor.MaxValueProperty, dateEdit);
            SetValueFromProperties(FirstDayOfWeekProperty, DateEditor.FirstDayOfWeekProperty, dateEdit);
        }
    }
}
