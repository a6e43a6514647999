/*
 * Provides a date-entry editor that pairs a masked text box with a calendar popup and keeps a
 * nullable DateTime styled property in step with the base editor value. When the editor value
 * changes, it is mirrored into DateTime while ValueChangedLocker is held. A DateTime change pushes
 * back into the value container, mask state, validation and display text unless that lock is held,
 * so the two handlers never feed each other. The calendar is refreshed through CalendarHelper when
 * components are subscribed, when the popup opens and when the date, ShowToday or range properties
 * change. A date picked in the calendar is committed only when the popup closes in Apply mode, and
 * incoming source values must fall within the optional MinValue and MaxValue bounds.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Controls;
using System;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Zenlavo.AvaloniaUI.Icons.Other;


namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class DateEditor : PopupEditor {
        /// <summary>
        /// Registered with a two-way default binding mode so bindings write the picked date back,
        /// and with the final argument enabling data validation on this property.
        /// </summary>
        public static readonly StyledProperty<DateTime?> DateTimeProperty = AvaloniaProperty.Register<DateEditor, DateTime?>(nameof(DateTime), null, false, BindingMode.TwoWay, null, null, true);
        public static readonly StyledProperty<bool> ShowTodayProperty = AvaloniaProperty.Register<DateEditor, bool>(nameof(ShowToday), true);
        public static readonly StyledProperty<DateTime?> MinValueProperty = AvaloniaProperty.Register<DateEditor, DateTime?>(nameof(MinValue), null);
        public static readonly StyledProperty<DateTime?> MaxValueProperty = AvaloniaProperty.Register<DateEditor, DateTime?>(nameof(MaxValue), null);
        /// <summary>
        /// Shares Avalonia's Calendar.FirstDayOfWeek property through AddOwner, so it uses the same
        /// property identity and metadata.
        /// </summary>
        public static readonly StyledProperty<DayOfWeek> FirstDayOfWeekProperty = Avalonia.Controls.Calendar.FirstDayOfWeekProperty.AddOwner<DateEditor>();

        public override IImage DefaultButtonImage => _12.Calendar;

        public DateTime? DateTime {
            get { return GetValue<DateTime?>(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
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

        /// <summary>
        /// Created once in the constructor; its can-execute state is re-queried each time the popup
        /// opens.
        /// </summary>
        public System.Windows.Input.ICommand SetTodayCommand { get; }

        /// <summary>
        /// Null whenever the popup content is not a CalendarControl, so members that use it check
        /// for null first.
        /// </summary>
        internal CalendarControl Calendar { get { return PopupContent as CalendarControl; } }

        /// <summary>
        /// Gives every DateEditor a DateTime value type, a DateTime mask with the "d" pattern and
        /// null input allowed by default.
        /// </summary>
        static DateEditor() {
            EditorValueTypeProperty.OverrideDefaultValue<DateEditor>(typeof(DateTime));
            TextEditor.MaskTypeProperty.OverrideDefaultValue<DateEditor>(MaskType.DateTime);
            AllowNullInputProperty.OverrideDefaultValue<DateEditor>(true);
            TextEditor.MaskProperty.OverrideDefaultValue<DateEditor>("d");
        }

        public DateEditor() {
            // Today uses midnight of the current local date, so any time part is dropped, and
            // commits through the same Apply close as a calendar pick.
            SetTodayCommand = new DelegateCommand(() => UpdateCalendarAndClosePopup(System.DateTime.Now.Date), CanSetToday);
            NullValueButtonPosition = ComponentPlacement.Popup;
        }

        protected override void SubscribeComponents() {
            base.SubscribeComponents();
            CalendarHelper.UpdateCalendar(this, Calendar);
        }

        protected override void OnPopupOpened() {
            base.OnPopupOpened();
            // Re-evaluates CanSetToday on each opening because ReadOnly, ShowToday, the range or
            // the current date may have changed since the last one.
            CalendarHelper.UpdateCalendarOnPopupOpen(this, Calendar);
            (SetTodayCommand as IDelegateCommand)?.NotifyCanExecuteChanged();
        }

        protected override void OnPopupClosed(ClosingPopupEventArgs? args) {
            // Only an Apply close saves the calendar selection; a null argument or any other close
            // mode discards it.
            if (args is not null && args.CloseMode == PopupCloseMode.Apply)
                TrySaveSelectedDateOnPopupClosed();
        }

        protected override void SetNullValue() {
            // With the null button inside the popup, clearing selects null in the calendar and
            // closes with Apply, so TrySaveSelectedDateOnPopupClosed commits the null.
            if (NullValueButtonPosition == ComponentPlacement.Popup) {
                UpdateCalendarAndClosePopup(null);
                return;
            }
            base.SetNullValue();
        }

        protected override bool IsNullValueButtonVisibleCore(TextBox textBox) {
            // A popup-placed null button is always reported visible, whatever the base logic
            // decides for the text box.
            return NullValueButtonPosition == ComponentPlacement.Popup || base.IsNullValueButtonVisibleCore(textBox);
        }

        protected override bool AllowDataValidation(AvaloniaProperty property) {
            // Adds DateTime to the properties that surface binding validation errors.
            return base.AllowDataValidation(property) || property == DateTimeProperty;
        }

        /// <summary>
        /// An empty source leaves result null: it is accepted during editor-value validation, and
        /// otherwise only when AllowNullInput is true. A non-empty source needs a successful base
        /// conversion, a non-null value and a passing range check. For example, a source one day
        /// before MinValue fails SourceValueIsValid, so success is false and the out-of-range
        /// message is set.
        /// </summary>
        protected override bool ConvertSourceToEditorValue(object? sourceValue, out object? result, ref string? invalidMessage) {
            result = null;
            bool success = base.ConvertSourceToEditorValue(sourceValue, out object? editorValue, ref invalidMessage);
            if (BaseEditorProperties.IsEmptySource(sourceValue)) {
                if (ValueContainer.IsInEditorValueValidate) {
                    success = true;
                    result = sourceValue;
                }
                else
                    success = AllowNullInput;
            } else if (success && editorValue is not null && SourceValueIsValid(editorValue, ref invalidMessage)) {
                result = editorValue;
            } else
                success = false;
            return success;
        }

        /// <summary>
        /// Each unset bound is open and both bounds are inclusive. A source that does not convert
        /// to a DateTime returns false without touching invalidMessage.
        /// </summary>
        private bool SourceValueIsValid(object source, ref string? invalidMessage) {
            bool valid = false;
            DateTime? dateTimeValue = GetDateTimeValue(source);
            if (dateTimeValue.HasValue) {
                if ((!MinValue.HasValue || MinValue <= dateTimeValue) && (!MaxValue.HasValue || MaxValue >= dateTimeValue))
                    valid = true;
                if (!valid)
                    invalidMessage = ControlsResources.ResourceManager.GetString("ValidationError_OutOfRangeMessage");
            }
            return valid;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // Syncs the editor value and DateTime first, so the calendar refresh below sees the
            // updated DateTime.
            if (change.Property == EditorValueProperty)
                UpdateDateTimeAfterEditorValueChanged();
            if (change.Property == DateTimeProperty)
                UpdateEditorValueAfterDateTimeChanged();
            if (change.Property == DateTimeProperty || change.Property == ShowTodayProperty)
                CalendarHelper.UpdateCalendar(this, Calendar);
            // A range change can make the current value invalid, so it revalidates as well as
            // refreshing the calendar.
            if (change.Property == MinValueProperty || change.Property == MaxValueProperty) {
                CalendarHelper.UpdateCalendar(this, Calendar);
                DoValidate();
            }
        }

        private void UpdateDateTimeAfterEditorValueChanged() {
            // The lock makes the DateTimeProperty change raised here return early instead of
            // writing the same value back into the editor.
            ValueChangedLocker.DoLockedAction(() => DateTime = GetDateTimeValue(EditorValue));
        }

        private void UpdateEditorValueAfterDateTimeChanged() {
            if (ValueChangedLocker.IsLocked)
                return;
            ValueContainer.UpdateEditorValue(DateTime, UpdateEditorValueSource.ValueChanging);
            MasksHelper.UpdateParametersOnValueChanged(DateTime, null);
            DoValidate(false);
            UpdateDisplayText();
        }

        protected override void OnRealTextEditorLostFocus(object? sender, Avalonia.Interactivity.RoutedEventArgs e) {
            // Flushes pending masked input before focus leaves, so a partly typed date is
            // committed, then reformats the text unless the editor is read-only.
            MasksHelper.FlushPendingAndUpdate(UpdateEditorValueSource.ValueChanging, true);
            if (!ReadOnly)
                UpdateDisplayText();
            base.OnRealTextEditorLostFocus(sender, e);
        }

        protected override string? GetDisplayTextCore(object? sourceValue) {
            // A boxed DateTime passes through unchanged, while any other source type is formatted
            // as null.
            return base.GetDisplayTextCore(sourceValue as DateTime?);
        }

        private void TrySaveSelectedDateOnPopupClosed() {
            // A read-only editor, or one without a calendar, keeps its current value.
            if (Calendar is null || ReadOnly)
                return;
            MasksHelper.UpdateParametersOnValueChanged(Calendar.SelectedDate, null);
            // Commits the selection as TextInput through TryUpdateEditorValue, so it goes through
            // the same conversion and range checks as typed input.
            ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(Calendar.SelectedDate), UpdateEditorValueSource.TextInput);
            UpdateDisplayText();
        }

        internal void UpdateCalendarAndClosePopup(DateTime? newValue) {
            if (Calendar is not null) {
                // Leaves the calendar in month view with the new value selected before closing.
                Calendar.DisplayMode = CalendarMode.Month;
                Calendar.SelectedDate = newValue;
            }
            // When the close command refuses Apply, the calendar selection changes but nothing is
            // committed.
            if (ClosePopupCommand.CanExecute(PopupCloseMode.Apply))
                ClosePopupCommand.Execute(PopupCloseMode.Apply);
        }

        private bool CanSetToday() {
            // Today is enabled only when the editor is editable, ShowToday is on and today's date
            // lies within MinValue and MaxValue.
            return !ReadOnly && ShowToday && CalendarHelper.DateInRange(System.DateTime.Now.Date, MinValue, MaxValue);
        }

        private DateTime? GetDateTimeValue(object? source) {
            // Native nulls and any value Convert.ToDateTime rejects, such as an unparseable
            // string, both become null rather than throwing.
            if (BaseEditorProperties.IsNativeNull(source))
                return null;
            try {
                return Convert.ToDateTime(source);
            } catch {
                return null;
            }
        }
    }
}
