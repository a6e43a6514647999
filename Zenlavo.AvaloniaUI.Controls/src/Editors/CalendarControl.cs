/*
 * A Calendar subclass, used inside a DateEditor popup, closes that popup with the Apply mode when
 * a single date is clicked, and it turns off hit testing while ReadOnly is set. CalendarHelper
 * copies the editor's MinValue, MaxValue, DateTime and ShowToday into a calendar. It selects the
 * date and highlights today only when they fall inside the range. When the popup opens,
 * UpdateCalendarOnPopupOpen runs UpdateCalendar first and then picks the month to show from the
 * values just written.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using System;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class CalendarControl : Calendar {
        public static readonly StyledProperty<bool> ReadOnlyProperty =
            AvaloniaProperty.Register<BaseEditor, bool>
            (nameof(ReadOnly));

        DateEditor parentDateEditor;

        public bool ReadOnly {
            get { return GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        /// <summary>
        /// Uses the theme and styles keyed to the base Calendar type, so this subclass looks like a
        /// plain Calendar.
        /// </summary>
        protected override Type StyleKeyOverride {
            get { return typeof(Calendar); }
        }

        public CalendarControl() : base() {
            // Listens in both the tunnel and bubble phases; the handler skips events already
            // marked handled.
            AddHandler(PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
        }

        /// <summary>
        /// The ??= assigns only while the cache is null, so a failed lookup is retried on the next
        /// release and a found editor is reused from then on.
        /// </summary>
        DateEditor FindDateEditor() {
            return parentDateEditor ??= this.FindLogicalAncestorOfType<DateEditor>();
        }

        void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
            if (e.Source is Control c) {
                var button = c.FindAncestorOfType<CalendarDayButton>();
                if (button != null && SelectionMode == CalendarSelectionMode.SingleDate && !e.Handled) {
                    var pointerPoint = e.GetCurrentPoint(c);
                    // Hit-tests at the pointer position in the button's coordinates, so releasing
                    // after dragging off the day button does not count as a click.
                    var inside = button.GetVisualsAt(e.GetPosition(button))
                        .Any(x => x == button || button.IsVisualAncestorOf(x));
                    if (pointerPoint.Properties.PointerUpdateKind == PointerUpdateKind.LeftButtonReleased && inside) {
                        var mode = PopupCloseMode.Apply;
                        var dateEditor = FindDateEditor();
                        // With no DateEditor ancestor, or with CanExecute false, the popup stays
                        // open.
                        if (dateEditor?.ClosePopupCommand.CanExecute(mode) == true) {
                            dateEditor.ClosePopupCommand.Execute(mode);
                        }
                    }
                }
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ReadOnlyProperty) {
                // Without hit testing the calendar receives no pointer input, so no day can be
                // clicked or selected while it is read-only.
                IsHitTestVisible = !ReadOnly;
            }
        }
    }

    internal static class CalendarHelper {
        internal static void UpdateCalendar(DateEditor dateEditor, CalendarControl calendar) {
            if (calendar == null) return;

            if (dateEditor.MinValue == calendar.DisplayDateStart &&
                dateEditor.MaxValue == calendar.DisplayDateEnd &&
                dateEditor.DateTime == calendar.SelectedDate &&
                dateEditor.ShowToday == calendar.IsTodayHighlighted)
                return;
            // Clearing first means a date outside the new range stays unselected. For example,
            // with Min 1 March, Max 31 March and DateTime 5 April, SelectedDate remains null.
            ResetCalendarProperties(calendar);
            calendar.DisplayDateStart = dateEditor.MinValue;
            calendar.DisplayDateEnd = dateEditor.MaxValue;
            if (DateInRange(dateEditor.DateTime, dateEditor.MinValue, dateEditor.MaxValue))
                calendar.SelectedDate = dateEditor.DateTime;
            if (DateInRange(DateTime.Now.Date, dateEditor.MinValue, dateEditor.MaxValue))
                calendar.IsTodayHighlighted = dateEditor.ShowToday;
        }

        internal static void UpdateCalendarOnPopupOpen(DateEditor dateEditor, CalendarControl calendar) {
            if (calendar == null) return;
            calendar.DisplayMode = CalendarMode.Month;
            var today = DateTime.Now.Date;
            UpdateCalendar(dateEditor, calendar);
            // DisplayDate is chosen in this order: the selected date, then today if it is in
            // range, then the range end, then the range start. With no selection and no bounds it
            // is left unchanged.
            if (calendar.SelectedDate.HasValue) {
                calendar.DisplayDate = calendar.SelectedDate.Value;
                return;
            }
            if (DateInRange(today, calendar.DisplayDateStart, calendar.DisplayDateEnd)) {
                calendar.DisplayDate = today;
                return;
            }
            if (calendar.DisplayDateEnd.HasValue) {
                calendar.DisplayDate = calendar.DisplayDateEnd.Value;
                return;
            }
            if (calendar.DisplayDateStart.HasValue) {
                calendar.DisplayDate = calendar.DisplayDateStart.Value;
            }
        }

        /// <summary>
        /// Both bounds are inclusive and a null bound is open, while a null date is never in range.
        /// Time of day counts, so today's midnight falls below a MinValue of today at 09:00.
        /// </summary>
        internal static bool DateInRange(DateTime? date, DateTime? minValue, DateTime? maxValue) {
            if (date == null) return false;
            if (minValue != null && date.Value < minValue.Value) return false;
            if (maxValue != null && date.Value > maxValue.Value) return false;
            return true;
        }

        internal static void ResetCalendarProperties(CalendarControl calendar) {
            calendar.SelectedDate = null;
            calendar.IsTodayHighlighted = false;
            calendar.DisplayDateStart = null;
            calendar.DisplayDateEnd = null;
        }
    }
}
