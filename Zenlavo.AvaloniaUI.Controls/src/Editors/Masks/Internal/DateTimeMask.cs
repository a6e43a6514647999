/*
 * Implements a date-and-time edit mask over a parsed pattern of indexed parts, where editable
 * parts are identified by a group character (y, M, d, t, h, H, m, s, f, F). Each MaskWithStateBase
 * override builds a next DateTimeMaskState from the previous one for a key, caret move, selection
 * or spin. Typed digits build up in the state's InputValue and InputLength until the part is full
 * or the caret advances. ApplyInputCore writes one part into the DateTime. When that write would
 * shift the day, ApplyInput and ApplyValue keep the old value and mark the input as pending, and
 * FlushToActive later commits it.
 */
using Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal;

using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal {
    /// <summary>
    /// The generic argument is the state type that the base class passes into each override and
    /// stores back from it.
    /// </summary>
    internal class DateTimeMask : MaskWithStateBase<DateTimeMaskState> {

        /// <summary>
        /// Parsed format pattern that supplies part indices, editable parts, the calendar, month
        /// and AM/PM names, and display text.
        /// </summary>
        protected DtMaskPatternInfo Pattern { get; }
        private Boolean AllowNull { get; }
        private Func<DateTime?> ClearValueSource { get; }
        private DtMaskCaretMode CaretMode { get; }
        private DtMaskInvalidDateMonthAdjustmentRule InvalidDateMonthAdjustmentRule { get; }
        private DtMaskSpinOverflowBehaviour SpinOverflowBehaviour { get; }

        public DateTimeMask(DateTimeMaskCreationArgs args)
          : base(args, DateTimeMaskState.NullInstance) {
            // The pattern is parsed before the highlight mode is assigned to it, because the
            // property is set on the parsed object itself.
            Pattern = DtMaskPatternInfo.Parse(args);
            Pattern.PendingChangesHighlightMode = args.PendingChangesHighlightMode ?? DateTimeMaskCreationArgs.PendingChangesHighlightModeDefault;
            AllowNull = args.AllowNull;
            ClearValueSource = args.GetClearValueFunc;
            // Each mode falls back to the creation-args default when the caller leaves it null.
            CaretMode = args.CaretMode ?? DateTimeMaskCreationArgs.CaretModeDefault;
            InvalidDateMonthAdjustmentRule = args.InvalidDateMonthAdjustmentRule ?? DateTimeMaskCreationArgs.InvalidDateMonthAdjustmentRuleDefault;
            SpinOverflowBehaviour = args.SpinOverflowBehaviour ?? DateTimeMaskCreationArgs.SpinOverflowBehaviourDefault;
        }

        /// <summary>
        /// The out-parameter helpers let every branch below assign the state and return its success
        /// flag in one statement; False always yields the null state.
        /// </summary>
        public static bool False(out DateTimeMaskState result) {
            result = DateTimeMaskState.NullInstance;
            return false;
        }
        public static bool True(out DateTimeMaskState result, DateTimeMaskState nextState) {
            result = nextState;
            return true;
        }
        public static bool True(out DateTimeMaskState result, DateTime value, Int32? activePartIndex) {
            result = DateTimeMaskState.Create(value, activePartIndex);
            return true;
        }
        public static bool True(out DateTimeMaskState result, DateTime value, Int32 activePartIndex, Int32 inputValue, Int32 noOfDigitsEntered, Boolean pendingChanges) {
            result = DateTimeMaskState.Create(value, activePartIndex, inputValue, noOfDigitsEntered, pendingChanges);
            return true;
        }
        /// <summary>
        /// Unlike False, Null reports success, so the caller accepts a null value as the next
        /// state.
        /// </summary>
        public static bool Null(out DateTimeMaskState result) {
            result = DateTimeMaskState.NullInstance;
            return true;
        }

        /// <summary>
        /// Commits any pending digits on the active part and returns the resulting value together
        /// with the part to keep active. A null or select-all state falls back to the clear value
        /// and the first editable part. ApplyInputCore's Value is taken even when its Changed flag
        /// is set, so a clipped day is accepted at this point. For example, pending day 31 in
        /// February becomes the month-adjusted date.
        /// </summary>
        protected (DateTime FlushedValue, Int32? NextActivePartIndex) FlushToActive(DateTimeMaskState prevState) {
            if (prevState.Value == null || prevState.IsSelectAll)
                return (prevState.Value ?? GetClearValue(), Pattern.FirstEditablePartIndex);
            if (prevState.InputLength == null)
                return (prevState.Value.Value, prevState.ActivePartIndex);
            // Pending input implies an active part, because input is only recorded against one.
            Debug.Assert(prevState.ActivePartIndex != null);
            var activePartIndex = prevState.ActivePartIndex.Value;
            return (ApplyInputCore(prevState.Value.Value, activePartIndex, prevState.InputValue, prevState.InputLength.Value).Value, activePartIndex);
        }

        protected override MaskWithStateStatesDiffKind CompareStates(DateTimeMaskState x, DateTimeMaskState y)
            => DateTimeMaskState.CompareStates(x, y);
        protected override Object ExtractValue(DateTimeMaskState state)
            => state.Value;

        /// <summary>
        /// Moving to the end or the home position first flushes pending digits, so typed input is
        /// never lost when the caret jumps.
        /// </summary>
        protected override DateTimeMaskState GetCursorEndState(DateTimeMaskState prevState, Boolean forceSelection) {
            if (prevState.IsNull)
                return prevState;
            return DateTimeMaskState.Create(FlushToActive(prevState).FlushedValue, Pattern.LastEditablePartIndex);
        }
        protected override DateTimeMaskState GetCursorHomeState(DateTimeMaskState prevState, Boolean forceSelection) {
            if (prevState.IsNull)
                return prevState;
            return DateTimeMaskState.Create(FlushToActive(prevState).FlushedValue, Pattern.FirstEditablePartIndex);
        }
        /// <summary>
        /// Selects the next editable part after the active one and skips non-editable separators.
        /// From select-all it goes to the home state instead. When there is no later editable part,
        /// the value is still flushed and the caret stays where FlushToActive leaves it.
        /// </summary>
        protected override DateTimeMaskState GetCursorMoveFarState(DateTimeMaskState prevState, Boolean forceSelection) {
            if (prevState.IsNull)
                return prevState;
            if (prevState.IsSelectAll)
                return GetCursorHomeState(prevState, forceSelection);
            if (prevState.ActivePartIndex != null && Pattern.LastEditablePartIndex != null) {
                var activeIndex = prevState.ActivePartIndex.Value;
                var lastEditableIndex = Pattern.LastEditablePartIndex.Value;
                var flushedValue = FlushToActive(prevState);
                for (var i = activeIndex + 1; i <= lastEditableIndex; i++) {
                    if (Pattern.IsEditable(i))
                        return DateTimeMaskState.Create(flushedValue.FlushedValue, i);
                }
                return DateTimeMaskState.Create(flushedValue.FlushedValue, flushedValue.NextActivePartIndex);
            }
            return prevState;
        }
        /// <summary>
        /// Mirror of GetCursorMoveFarState: searches backwards down to the first editable part.
        /// </summary>
        protected override DateTimeMaskState GetCursorMoveNearState(DateTimeMaskState prevState, Boolean forceSelection) {
            if (prevState.IsNull)
                return prevState;
            if (prevState.IsSelectAll)
                return GetCursorHomeState(prevState, forceSelection);
            if (prevState.ActivePartIndex != null && Pattern.FirstEditablePartIndex != null) {
                var activeIndex = prevState.ActivePartIndex.Value;
                var firstEditableIndex = Pattern.FirstEditablePartIndex.Value;
                var flushedValue = FlushToActive(prevState);
                for (var i = activeIndex - 1; i >= firstEditableIndex; i--) {
                    if (Pattern.IsEditable(i))
                        return DateTimeMaskState.Create(flushedValue.FlushedValue, i);
                }
                return DateTimeMaskState.Create(flushedValue.FlushedValue, flushedValue.NextActivePartIndex);
            }
            return prevState;
        }

        protected override (String, Int32, Int32) GetDisplayData(DateTimeMaskState state)
            => Pattern.GetDisplayData(state);

        protected override DateTimeMaskState GetSelectAllState(DateTimeMaskState prevState) {
            if (prevState.IsNull || prevState.IsSelectAll)
                return prevState;
            return DateTimeMaskState.SelectAll(FlushToActive(prevState).FlushedValue);
        }
        /// <summary>
        /// If the display selection covers the whole text, the result is the select-all state.
        /// Otherwise the part under the selection becomes active after the pending input is
        /// flushed.
        /// </summary>
        protected override DateTimeMaskState GetSelectState(DateTimeMaskState prevState, int displaySelectionAnchorPosition, int displayCursorPosition) {
            if (prevState.IsNull)
                return prevState;
            var data = Pattern.GetSelectionDisplayData(prevState, displaySelectionAnchorPosition, displayCursorPosition);
            if (data.renderWholeText)
                return GetSelectAllState(prevState);
            return DateTimeMaskState.Create(FlushToActive(prevState).FlushedValue, data.formatSelectedIndex);
        }
        /// <summary>
        /// Every state is accepted; invalid dates are avoided by the pending-input mechanism
        /// instead of being rejected here.
        /// </summary>
        protected override bool IsValidState(DateTimeMaskState state)
            => true;

        /// <summary>
        /// Accepts a DateTime, or a string parsed with the invariant culture. Any other value, or a
        /// string that does not parse, yields the null state.
        /// </summary>
        protected override DateTimeMaskState StateFromValue(Object value, Boolean isSelectAll) {
            var parsedValue =
                value is DateTime dateTime ? dateTime :
                (value as String is String s) && DateTime.TryParse(
                    s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? parsed :
                (DateTime?)null;
            if (parsedValue == null)
                return DateTimeMaskState.NullInstance;
            if (isSelectAll)
                return DateTimeMaskState.SelectAll(parsedValue);
            return DateTimeMaskState.Create(parsedValue.Value, Pattern.FirstEditablePartIndex);
        }

        /// <summary>
        /// The returned minimum applies to the 12-hour 'h' part as well, matching the 1 to 12 range
        /// that GetPartValue produces for it.
        /// </summary>
        Int32 GetMinSpinOrDeleteValueForPart(Int32 partIndex) {  //dd and MM spin or delete to 1, not 0
            var groupChar = Pattern.GetEditablePart(partIndex).GroupChar;
            return groupChar is 'd' or 'M' or 'h' ? 1 : 0;
        }
        /// <summary>
        /// Backspace on select-all or null clears the editor. It yields the clear value with the
        /// first part active, or the null state when AllowNull is set.
        /// </summary>
        protected override bool TryGetBackspaceState(DateTimeMaskState prevState, out DateTimeMaskState nextState) {
            //ignored delete states
            if (prevState.IsSelectAll || prevState.IsNull) {
                if (!AllowNull)
                    return True(out nextState, GetClearValue(), Pattern.FirstEditablePartIndex);
                return True(out nextState, DateTimeMaskState.NullInstance);
            }

            if (Pattern.FirstEditablePartIndex == null)
                return False(out nextState);

            // A non-null, non-select-all state is assumed to have an active part here.
            var activePartIndex = prevState.ActivePartIndex.Value;
            if (!Pattern.TryGetEditablePart(activePartIndex, out var editedPart)) {
                // On a separator, backspace moves forward to the next editable part and retries
                // there. If there is nowhere further to go, the key is rejected.
                var moveFarState = GetCursorMoveFarState(prevState, false);
                if (moveFarState.ActivePartIndex > activePartIndex)
                    return TryGetBackspaceState(moveFarState, out nextState);
                return False(out nextState);
            }

            var value = prevState.Value.Value;
            // With two or more digits typed, the last digit is dropped. For example, input 12 of
            // length 2 becomes 1 of length 1, and it is re-applied as pending input.
            if (prevState.InputLength >= 2)
                return ApplyInput(out nextState, value, activePartIndex, prevState.InputValue / 10, prevState.InputLength.Value - 1);
            // A single digit or no digits resets the part to its minimum, 1 for d, M and h and 0
            // otherwise.
            return ApplyValue(out nextState, value, activePartIndex, GetMinSpinOrDeleteValueForPart(activePartIndex));
        }
        /// <summary>
        /// Same clearing and separator rules as backspace, except that delete always resets the
        /// active part to its minimum rather than dropping one digit.
        /// </summary>
        protected override bool TryGetDeleteState(DateTimeMaskState prevState, out DateTimeMaskState nextState) {
            //ignored delete states
            if (prevState.IsSelectAll || prevState.IsNull) {
                if (!AllowNull)
                    return True(out nextState, GetClearValue(), Pattern.FirstEditablePartIndex);
                return True(out nextState, DateTimeMaskState.NullInstance);
            }

            if (Pattern.FirstEditablePartIndex == null)
                return False(out nextState);

            var activePartIndex = prevState.ActivePartIndex.Value;
            if (!Pattern.TryGetEditablePart(activePartIndex, out var editedPart)) {
                var moveFarState = GetCursorMoveFarState(prevState, false);
                if (moveFarState.ActivePartIndex > activePartIndex)
                    return TryGetDeleteState(moveFarState, out nextState);
                return False(out nextState);
            }

            return ApplyValue(out nextState, prevState.Value.Value, activePartIndex, GetMinSpinOrDeleteValueForPart(activePartIndex));
        }

        protected override bool TryGetInsertState(DateTimeMaskState prevState, String inserted, out DateTimeMaskState nextState) {
            // A space acts as a part separator. It advances to the next editable part, or starts
            // from the clear value when the editor is null.
            if (inserted == " ") {
                if (prevState.Value != null)
                    return True(out nextState, GetCursorMoveFarState(prevState, false));
                else
                    return True(out nextState, GetClearValue(), Pattern.FirstEditablePartIndex);
            }
            if (inserted.Length == 0 || Pattern.FirstEditablePartIndex == null)
                return False(out nextState);
            // A long string inserted while the input length is exactly zero is rejected outright.
            // Shorter strings are fed through character by character.
            if (inserted.Length > 4 && prevState.InputLength == 0)
                return False(out nextState);

            var someInsertUpdated = false;
            // Insertion into a null or select-all state starts over at the first editable part,
            // using the existing value or the clear value.
            var initState =
                prevState.IsNull || prevState.IsSelectAll ? DateTimeMaskState.Create(prevState.Value ?? GetClearValue(), Pattern.FirstEditablePartIndex) : prevState;
            var tempState = initState;
            // Each character is applied to the state produced by the previous one. Characters that
            // InsertCore rejects are skipped, and the whole insert succeeds if at least one
            // character was taken.
            foreach (var c in inserted) {
                if (InsertCore(tempState, c, out var insertedState)) {
                    someInsertUpdated = true;
                    tempState = insertedState;
                }
            }
            if (someInsertUpdated)
                return True(out nextState, tempState);
            return False(out nextState);
        }

        /// <summary>
        /// Applies a single typed character. Digits accumulate into the active part, letters select
        /// month names or AM/PM, and separator characters move the caret.
        /// </summary>
        private Boolean InsertCore(DateTimeMaskState prevState, Char insert, out DateTimeMaskState nextState) {
            var activePartIndex = prevState.ActivePartIndex.Value;
            var value = prevState.Value.Value;

            // On a separator part, typing a character contained in its text steps past it.
            // Otherwise the character is retried on the next part, so typing 5 while on a
            // separator lands in the following field.
            if (!Pattern.TryGetEditablePart(activePartIndex, out var editedPart)) {
                var prevMoveFarState = GetCursorMoveFarState(prevState, false);
                if (Pattern.FormatPart(activePartIndex, value, prevState.UnapplyableInput).Contains(insert, StringComparison.CurrentCultureIgnoreCase))
                    return True(out nextState, prevMoveFarState);
                if (prevMoveFarState.ActivePartIndex > activePartIndex && InsertCore(prevMoveFarState, insert, out var insertOkState))
                    return True(out nextState, insertOkState);

                return False(out nextState);
            }

            #region numbers
            if ('0' <= insert && insert <= '9') {
                var insertedDigit = insert - '0';
                //actual value to calculate
                var inputLength = prevState.InputLength ?? 0;
                inputLength++;
                // Each digit shifts the running input left by one decimal place. For example, 1
                // then 2 gives inputValue 12 with inputLength 2.
                var inputValue = inputLength > 1 ? prevState.InputValue * 10 + insertedDigit : insertedDigit;
                //max length restrictions
                var maxInputLength = editedPart.GetMaxDigits();
                // Once the part's digit limit is exceeded, only the trailing digits are kept. With
                // a 2-digit part, 1, 2, 3 gives 123, which becomes 23 with length 2.
                if (inputLength > maxInputLength) {
                    inputValue %= Pow10Int(maxInputLength);
                    inputLength = maxInputLength;
                }

                var maxValue = GetMaxEditablePartValue(editedPart, activePartIndex, value);
                if (inputValue > maxValue) {
                    // A single digit that already exceeds the maximum is clamped to it. For
                    // example, 5 on the 't' part, whose maximum is 1, becomes 1.
                    if (insertedDigit > maxValue) {
                        inputValue = maxValue;
                        inputLength = 1;
                    } else {
                        // Otherwise the combined number is too large but the new digit alone fits.
                        // For example, month input 1 then 3 gives 13. In Auto or Advancing mode
                        // the 3 is moved into the next part. Otherwise the older digits are
                        // dropped and only the 3 remains.
                        if (CaretMode is DtMaskCaretMode.Auto or DtMaskCaretMode.Advancing) {
                            //activate next part
                            var nextMoveFarState = GetCursorMoveFarState(prevState, false);
                            if (nextMoveFarState.ActivePartIndex > activePartIndex && InsertCore(nextMoveFarState, insert, out var insertOkState))
                                return True(out nextState, insertOkState);
                        }
                        inputValue %= Pow10Int(maxInputLength - 1);
                        inputLength = maxInputLength - 1;
                    }
                }

                // A zero-valued input that fills the whole part, such as 00 for month or day, or
                // 0000 for a year of four or more digits, is refused unless the caret is manual. A
                // partial zero for M or d is kept only as pending input, because no month or day 0
                // exists.
                if (inputValue == 0) {
                    if (inputLength == maxInputLength && CaretMode != DtMaskCaretMode.Manual && (editedPart.GroupChar is 'M' or 'd' || editedPart.GroupChar == 'y' && maxInputLength > 3))
                        return False(out nextState);
                    if (editedPart.GroupChar is 'M' or 'd') //should allow to input 0 for autofill, etc
                        return True(out nextState, value, activePartIndex, inputValue, inputLength, true);
                }

                //check caret
                if (CaretMode == DtMaskCaretMode.Manual || inputLength < maxInputLength && inputValue * 10 <= maxValue
                    || activePartIndex == Pattern.LastEditablePartIndex && !(inputLength == 1 && (maxInputLength == 1 || inputValue * 10 > maxValue)))
                    return ApplyInput(out nextState, value, activePartIndex, inputValue, inputLength);
                // When the caret leaves the part, the input is committed and the next part becomes
                // active. On the last part it stays active with its input cleared. Auto steps to
                // the very next index, which may be a separator, while Advancing jumps to the next
                // editable part.
                var nextActivePartIndex =
                    activePartIndex == Pattern.LastEditablePartIndex ? activePartIndex :
                    CaretMode switch {
                        DtMaskCaretMode.Auto => activePartIndex + 1,
                        DtMaskCaretMode.Advancing => Enumerable.Range(activePartIndex + 1, Pattern.LastEditablePartIndex.Value - activePartIndex).First(Pattern.IsEditable),
                        _ => throw new InvalidOperationException($"internal error: unexpected {nameof(CaretMode)} '{CaretMode}'"),
                    };
                var inputState = ApplyInputCore(value, activePartIndex, inputValue, inputLength).Value;
                return True(out nextState, inputState, nextActivePartIndex);
            }

            #endregion

            //month name or am/pm designator
            if (TryGetNameState(prevState, out nextState))
                return true;
            // While digits are pending, a letter that matches no name in this part is tried as a
            // name in the next part.
            if (prevState.InputLength != null && activePartIndex < Pattern.LastEditablePartIndex && TryGetNameState(GetCursorMoveFarState(prevState, false), out nextState))
                return true;

            //duplicate input advance focus
            if (activePartIndex < Pattern.LastEditablePartIndex && Pattern.FormatPart(activePartIndex + 1, value, prevState.UnapplyableInput).Contains(insert, StringComparison.CurrentCultureIgnoreCase))
                return True(out nextState, GetCursorMoveFarState(prevState, false));

            return False(out nextState);

            // Handles letter input for month-name and AM/PM parts. Month names come from the full
            // or the abbreviated list, chosen by the part's width and by whether the pattern
            // contains a day part.
            Boolean TryGetNameState(DateTimeMaskState state, out DateTimeMaskState result) {
                var stateActivePartIndex = state.ActivePartIndex.Value;
                var stateValue = state.Value.Value;
                var part = Pattern.GetEditablePart(stateActivePartIndex);
                if (part.GroupChar == 'M') {
                    var monthArr = part.GroupCount > 3 ? Pattern.GetMonthArr(Pattern.FirstDayPartIndex is not null) : Pattern.GetAbbreviatedMonthArr(Pattern.FirstDayPartIndex is not null);
                    return TryGetMonthNameState(state, stateActivePartIndex, stateValue, monthArr, out result);
                }
                if (part.GroupChar == 't') {
                    var amPmArr = part.GroupCount == 1 ? Pattern.GetAmPmAbbreviatedArr() : Pattern.GetAmPmFullArr();
                    return TryGetAmPmState(stateActivePartIndex, stateValue, amPmArr, out result);
                }
                return False(out result);
            }

            // The search starts after the current month, so repeated presses of one letter cycle
            // through matches. Starting from January, J first finds June. Pressing J again at June
            // starts the search at July and wraps round to January.
            Boolean TryGetMonthNameState(DateTimeMaskState state, Int32 stateActivePartIndex, DateTime stateValue, String[] monthArr, out DateTimeMaskState result) {
                var stringInsert = insert.ToString();
                var month = state.InputLength != null ? state.InputValue : stateValue.Month;
                for (var step = 0; step < 12; step++) {
                    var i = (month + step) % 12;
                    if (monthArr[i].StartsWith(stringInsert, StringComparison.CurrentCultureIgnoreCase)) {
                        var monthNumber = i + 1;
                        return ApplyValue(out result, stateValue, stateActivePartIndex, monthNumber);
                    }
                }
                return False(out result);
            }

            // The designator other than the current one is checked first, so a letter shared by
            // both names toggles between them. The index maps to the first or second 12-hour half
            // of the day.
            Boolean TryGetAmPmState(Int32 stateActivePartIndex, DateTime stateValue, String[] amPmArr, out DateTimeMaskState result) {
                var am = stateValue.Hour >= 12 /*meridiem*/ ? 1 : 0;
                foreach (var index in new[] { 1 - am, am }) {
                    if (amPmArr[index].Contains(insert, StringComparison.CurrentCultureIgnoreCase)) {
                        var newValue = ApplyTicksBasedValue(stateValue, index, TimeSpan.TicksPerHour * 12, 2);
                        if (CaretMode == DtMaskCaretMode.Advancing)
                            return True(out result, GetCursorMoveFarState(DateTimeMaskState.Create(newValue, stateActivePartIndex), false));
                        if (CaretMode == DtMaskCaretMode.Auto && stateActivePartIndex < Pattern.LastEditablePartIndex)
                            return True(out result, newValue, stateActivePartIndex + 1);
                        return True(out result, newValue, stateActivePartIndex);
                    }
                }
                return False(out result);
            }
        }

        /// <summary>
        /// Returns the largest value that can be typed into a part. The day limit depends on where
        /// the month part sits. If the month part comes before the day part, the limit is that
        /// month's length, using year 2000 (a leap year) when no year part precedes the day.
        /// Otherwise the limit is 31.
        /// </summary>
        Int32 GetMaxEditablePartValue(DtMaskPatternPart.EditablePart part, Int32 partIndex, DateTime value) {
            return part.GroupChar switch {
                'y' => part.GroupCount >= 4 ? 9999 : 99,
                'M' => 12,
                'd' => Pattern.FirstMonthPartIndex < partIndex
                    ? (Pattern.FirstYearPartIndex < partIndex
                        ? Pattern.Calendar.GetDaysInMonth(value.Year, value.Month)
                        : Pattern.Calendar.GetDaysInMonth(2000, value.Month))
                    : 31,
                't' => 1,
                'h' => 12,
                'H' => 23,
                'm' => 59,
                's' => 59,
                'F' or 'f' => Pow10Int(part.GroupCount) - 1,
                _ => throw new NotSupportedException($"internal error: unexpected {nameof(GetMaxEditablePartValue)}('{part.GroupChar}', {part.GroupCount})"),
            };
        }

        (DateTime Value, Boolean Changed) ApplyInputCore(DateTime oldValue, Int32 partIndex, Int32 input, Int32 inputLength) {
            var part = Pattern.GetEditablePart(partIndex);
            switch (part.GroupChar) {
            case 'y': {
                // A year of one or two typed digits, or zero, goes through the calendar's
                // two-digit-year rule. Whole values passed by ApplyValue have length 0 and are
                // used as they stand, such as 2000. Changed is true when the year change moved the
                // day, for example from 29 February to 28 February.
                var newYear = input == 0 || input <= 99 && inputLength > 0 && inputLength <= 2 ? Pattern.Calendar.ToFourDigitYear(input) : input;
                var value = oldValue.AddYears(newYear - oldValue.Year);
                return (value, value.Day != oldValue.Day);
                }
            case 'M': {
                if (input == 0)
                    input = 1;
                var oldDay = oldValue.Day;
                var oldMonth = oldValue.Month;
                // Choosing February on 29 February, when the year part comes after the month part,
                // moves to a leap year. This keeps the day, and the year can still be corrected
                // when the user reaches the year field.
                if (input == 2 && oldDay == 29 && Pattern.FirstYearPartIndex > partIndex && !DateTime.IsLeapYear(oldValue.Year)) {
                    var year = ToLeapYear(oldValue.Year);
                    return (oldValue.AddYears(year - oldValue.Year).AddMonths(input - oldMonth), true);
                }
                var value = oldValue.AddMonths(input - oldMonth);
                return (value, oldDay != value.Day);
                }
            case 'd': {
                if (input == 0)
                    input = 1;
                var oldDay = oldValue.Day;
                var oldMonth = oldValue.Month;
                // The day fits in the current month, so it is set directly and nothing is pending.
                if (Pattern.Calendar.GetDaysInMonth(oldValue.Year, oldMonth) >= input)
                    return (oldValue.AddDays(input - oldDay), false);
                // Day 29 in February moves to a leap year when the year part has not been reached
                // yet, or when there is no month part and the pattern has a year.
                if (input == 29 && oldMonth == 2 && Pattern.FirstYearPartIndex != null && (Pattern.FirstMonthPartIndex == null || Pattern.FirstMonthPartIndex < partIndex && Pattern.FirstYearPartIndex > partIndex)) {
                    var year = ToLeapYear(oldValue.Year);
                    return (oldValue.AddYears(year - oldValue.Year).AddDays(input - oldDay), true);
                }
                // Otherwise the overflowing day is placed in a neighbouring month chosen by the
                // adjustment rule. AddDays then carries it on. For example, with NextMonth, day 31
                // in April becomes 31 May.
                var month = InvalidDateMonthAdjustmentRule switch {
                    DtMaskInvalidDateMonthAdjustmentRule.PrevMonth => oldMonth - 1,
                    DtMaskInvalidDateMonthAdjustmentRule.January => 1,
                    _ /*DtMaskInvalidDateMonthAdjustmentRule.NextMonth*/ => oldMonth + 1,
                };
                return (oldValue.AddMonths(month - oldMonth).AddDays(input - oldDay), true);
                }
            case 't':
                return (ApplyTicksBasedValue(oldValue, input, TimeSpan.TicksPerHour * 12, 2), false);
            case 'h':
                // The 'h' input is applied modulo 12 within the current half of the day, so 12
                // maps to hour 0 or 12 and the AM/PM half is kept.
                return (ApplyTicksBasedValue(oldValue, input % 12, TimeSpan.TicksPerHour, 12), false);
            case 'H':
                return (ApplyTicksBasedValue(oldValue, input, TimeSpan.TicksPerHour, 24), false);
            case 'm':
                return (ApplyTicksBasedValue(oldValue, input, TimeSpan.TicksPerMinute, 60), false);
            case 's':
                return (ApplyTicksBasedValue(oldValue, input, TimeSpan.TicksPerSecond, 60), false);
            case 'F' or 'f':
                // For fraction parts with n digits, one unit is 10^(7-n) ticks and there are 10^n
                // units. For fff this gives 10000 ticks, or one millisecond, times 1000.
                return (ApplyTicksBasedValue(oldValue, input, Pow10Int(7 - part.GroupCount), Pow10Int(part.GroupCount)), false);
            default:
                throw new InvalidOperationException($"internal error: unexpected ('{part.GroupChar}', {part.GroupCount})");
            }
        }

        /// <summary>
        /// If writing the input would shift the day, the old DateTime is kept and the digits are
        /// stored as pending changes. Otherwise the new value is stored with the input still
        /// attached to the part.
        /// </summary>
        bool ApplyInput(out DateTimeMaskState result, DateTime oldValue, Int32 partIndex, Int32 inputValue, Int32 inputLength) {
            var (value, pendingChanges) = ApplyInputCore(oldValue, partIndex, inputValue, inputLength);
            if (pendingChanges)
                return True(out result, oldValue, partIndex, inputValue, inputLength, true);
            return True(out result, value, partIndex, inputValue, inputLength, false);
        }
        /// <summary>
        /// Like ApplyInput, but for a whole value such as a spin or reset result. On success no
        /// input is left pending, and a refused write keeps the value with input length 0.
        /// </summary>
        bool ApplyValue(out DateTimeMaskState result, DateTime oldValue, Int32 partIndex, Int32 value) {
            var (newValue, pendingChanges) = ApplyInputCore(oldValue, partIndex, value, 0);
            if (pendingChanges)
                return True(out result, oldValue, partIndex, value, 0, true);
            return True(out result, newValue, partIndex);
        }

        /// <summary>
        /// Reads the number shown in a part. A year of two digits or fewer reads as year modulo
        /// 100. The 'h' part maps hour 0 to 12 through (x + 11) % 12 + 1.
        /// </summary>
        Int32 GetPartValue(DateTime value, Int32 partIndex) {
            var part = Pattern.GetEditablePart(partIndex);
            return part.GroupChar switch {
                'y' => part.GroupCount <= 2 ? value.Year % 100 : value.Year,
                'M' => value.Month,
                'd' => value.Day,
                't' => GetTicksBasedPartValue(value, TimeSpan.TicksPerHour * 12, 2),
                'h' => (GetTicksBasedPartValue(value, TimeSpan.TicksPerHour, 12) + 11) % 12 + 1,
                'H' => GetTicksBasedPartValue(value, TimeSpan.TicksPerHour, 24),
                'm' => GetTicksBasedPartValue(value, TimeSpan.TicksPerMinute, 60),
                's' => GetTicksBasedPartValue(value, TimeSpan.TicksPerSecond, 60),
                'F' or 'f' => GetTicksBasedPartValue(value, Pow10Int(7 - part.GroupCount), Pow10Int(part.GroupCount)),
                _ => throw new InvalidOperationException($"internal error: unexpected ('{part.GroupChar}')"),
            };
        }

        /// <summary>
        /// Covers powers 0 to 9, the range of Int32 powers of ten.
        /// </summary>
        public static int Pow10Int(int power) {
            switch (power) {
            case 0:
                return 1;
            case 1:
                return 10;
            case 2:
                return 100;
            case 3:
                return 1000;
            case 4:
                return 10000;
            case 5:
                return 100000;
            case 6:
                return 1000000;
            case 7:
                return 10000000;
            case 8:
                return 100000000;
            case 9:
                return 1000000000;
            default:
                throw new ArgumentException($"internal error: power = {power}");
            }
        }

        /// <summary>
        /// Replaces one unit digit of the tick count without touching other fields. For example,
        /// for minutes with value 10:37 and input 5, the part is 37, so -32 minutes are added,
        /// giving 10:05.
        /// </summary>
        private static DateTime ApplyTicksBasedValue(DateTime oldValue, Int32 input, long ticksPerUnit, Int32 unitsCount) {
            var part = oldValue.Ticks / ticksPerUnit % unitsCount;
            return oldValue.AddTicks((input - part) * ticksPerUnit);
        }
        private static Int32 GetTicksBasedPartValue(DateTime value, long ticksPerUnit, Int32 unitsCount) {
            return (Int32)(value.Ticks / ticksPerUnit % unitsCount);
        }
        /// <summary>
        /// 9996 is the last leap year before DateTime's maximum year of 9999. Below that, the first
        /// leap year at or after the given year is returned.
        /// </summary>
        private static Int32 ToLeapYear(Int32 someYear) {
            if (someYear >= 9996)
                return 9996;
            for (var i = someYear; true; i++) {
                if (DateTime.IsLeapYear(i))
                    return i;
            }
        }

        /// <summary>
        /// Spinning a null, select-all or caret-less state only flushes and activates a part. On a
        /// separator, spinning moves forward to the next editable part and retries there.
        /// </summary>
        protected override bool TryGetSpinState(DateTimeMaskState prevState, bool isUp, out DateTimeMaskState nextState) {
            if (prevState.ActivePartIndex == null || prevState.IsNull || prevState.IsSelectAll) {
                var (flushedValue, next) = FlushToActive(prevState);
                return True(out nextState, flushedValue, next);
            }

            var activePartIndex = prevState.ActivePartIndex.Value;
            if (!Pattern.TryGetEditablePart(activePartIndex, out var part)) {
                var moveFarState = GetCursorMoveFarState(prevState, false);
                if (moveFarState.ActivePartIndex > activePartIndex)
                    return TryGetSpinState(moveFarState, isUp, out nextState);
                return False(out nextState);
            }

            var prevValue = prevState.Value.Value;
            return SpinOverflowBehaviour switch {
                DtMaskSpinOverflowBehaviour.Carry => SpinOverflowLimit(out nextState),
                DtMaskSpinOverflowBehaviour.Cycle => SpinOverflowCycle(out nextState),
                _ => throw new NotImplementedException($"internal error: unexpected {SpinOverflowBehaviour}"),
            };

            // Carry behaviour: the month spins into the adjacent year when the pattern has a year
            // part and the year is not at DateTime's bound. Other parts add one unit of ticks, so
            // 23:59 plus one minute rolls over to the next day.
            Boolean SpinOverflowLimit(out DateTimeMaskState result) {
                if (part.GroupChar == 'M') {
                    var month = prevState.InputLength == null ? prevValue.Month : prevState.InputValue;
                    var updatedMonth = isUp ? month + 1 : month - 1;
                    if (updatedMonth < 1) {
                        if (prevValue.Year != DateTime.MinValue.Year && Pattern.FirstYearPartIndex != null)
                            return True(out result, prevValue.AddMonths(-1), activePartIndex);
                        return False(out result);
                    }
                    if (updatedMonth > 12) {
                        if (prevValue.Year != DateTime.MaxValue.Year && Pattern.FirstYearPartIndex != null)
                            return True(out result, prevValue.AddMonths(1), activePartIndex);
                        return False(out result);
                    }
                    return ApplyValue(out result, prevValue, activePartIndex, updatedMonth);
                }
                if (part.GroupChar == 'y') {
                    // Pending year digits are expanded with the calendar's two-digit-year rule
                    // before the step.
                    var oldYear = prevState.InputLength == null ? prevValue.Year : Pattern.Calendar.ToFourDigitYear(prevState.InputValue);
                    var newYear = isUp ? oldYear + 1 : oldYear - 1;
                    if (newYear < 0 || newYear > DateTime.MaxValue.Year)
                        return False(out result);
                    // The spun year is applied as a full year, also for a two-digit year part.
                    var newYearValue = newYear;
                    return ApplyValue(out result, prevValue, activePartIndex, newYearValue);
                }
                var ticks = part.GroupChar switch {
                    'd' => TimeSpan.TicksPerDay,
                    't' => TimeSpan.TicksPerHour * 12,
                    'H' or 'h' => TimeSpan.TicksPerHour,
                    'm' => TimeSpan.TicksPerMinute,
                    's' => TimeSpan.TicksPerSecond,
                    'F' or 'f' => Pow10Int(7 - part.GroupCount),
                    _ => throw new InvalidOperationException($"internal error: unexpected {part.GroupChar}"),
                };
                var ticksUpdated = isUp ? prevValue.Ticks + ticks : prevValue.Ticks - ticks;
                if (ticksUpdated < DateTime.MinValue.Ticks || ticksUpdated > DateTime.MaxValue.Ticks)
                    return False(out result);
                var valueUpdated = new DateTime(ticksUpdated);
                // The step is kept only if the change stays within parts the pattern shows.
                if (IsPartDiffWithNoIgnore(prevValue, valueUpdated))
                    return True(out result, valueUpdated, activePartIndex);
                return False(out result);

                // Normalises both values part by part, setting year to 2000 and every other part
                // to 1, and returns true as soon as they match. If they still differ after all
                // editable parts are normalised, a hidden field changed. For example, with pattern
                // dd.MM, spinning 31 December up to 1 January changes the year, so it is refused.
                Boolean IsPartDiffWithNoIgnore(DateTime v1, DateTime v2) {
                    if (v1 == v2)
                        return true;
                    for (var i = 0; i < Pattern.Parts.Length; i++) {
                        if (Pattern.TryGetEditablePart(i, out var editablePart)) {
                            var incrementor = editablePart.GroupChar == 'y' ? 2000 : 1;
                            var term1 = ApplyInputCore(v1, i, incrementor, 0);
                            var term2 = ApplyInputCore(v2, i, incrementor, 0);
                            v1 = term1.Value;
                            v2 = term2.Value;
                            if (v1 == v2)
                                return true;
                        }
                    }
                    return false;
                }
            }

            // Cycle behaviour: the active part wraps within its own range, from the minimum to the
            // maximum. For example, minute 59 up becomes 0, and month 1 down becomes 12.
            Boolean SpinOverflowCycle(out DateTimeMaskState result) {
                var value = prevState.InputLength == null ? GetPartValue(prevValue, activePartIndex) : prevState.InputValue;
                var (min, max) = (GetMinSpinOrDeleteValueForPart(activePartIndex), GetMaxEditablePartValue(part, activePartIndex, prevValue));
                var updatedValue = isUp ? (value >= max ? min : value + 1) : (value <= min ? max : value - 1);
                // A two-digit year part is applied as a full year, as in SpinOverflowLimit.
                if (part.GroupChar == 'y' && part.GroupCount <= 2)
                    updatedValue = Pattern.Calendar.ToFourDigitYear(updatedValue);
                return ApplyValue(out result, prevValue, activePartIndex, updatedValue);
            }
        }

        /// <summary>
        /// Uses the configured clear-value callback, falling back to today when the callback is
        /// absent, returns null or throws.
        /// </summary>
        protected DateTime GetClearValue() {
            try {
                return ClearValueSource?.Invoke() ?? DateTime.Today;
            } catch { }
            return DateTime.Today;
        }

        /// <summary>
        /// Only a state with pending digits or unapplyable input has anything to commit. Other
        /// states report no change.
        /// </summary>
        protected override bool TryGetFlushPendingChangesState(DateTimeMaskState prevState, out DateTimeMaskState nextState) {
            if (prevState.UnapplyableInput || prevState.InputLength != null) {
                var (flushedValue, next) = FlushToActive(prevState);
                return True(out nextState, flushedValue, next);
            }
            return False(out nextState);
        }
    }
}
