/*
 * Turns a custom or standard .NET numeric format string into FormatData, then answers each editing
 * request (insert, Delete, Backspace, spin, caret and selection moves) with a new immutable State.
 * A State holds a normalized invariant edit text made of digits and at most one '.', a caret and
 * anchor indexed into that text, a sign flag, and null and select-all flags. Every text change
 * passes through TryGetReplaceLogicResult and TryMakeValidLogicResult, which pad, trim or reject
 * the candidate against the format's digit limits. FormatData maps edit text and edit positions to
 * the culture-specific display text with literals, separators and grouping, and maps display
 * positions back. TryGetValue and StateFromValue convert between a State and a boxed number of the
 * bound type, moving the point two places for percent formats that multiply by 100.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal;
using System.Linq;
using System.IO;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal {
    /// <summary>
    /// All editing behaviour lives in the nested State type: the base class gets State.NullInstance
    /// as the starting state, and each Try* override returns true with the next State or false with
    /// NullInstance as a placeholder.
    /// </summary>
    internal class NumericMask : MaskWithStateBase<NumericMask.State> {
        /// <summary>
        /// Format must be assigned before the last two calls, because GetInitTypeCode and
        /// CalcTwoCanResetSign both read the parsed digit limits and submasks. Without a
        /// CultureInfo in args, the current culture supplies separators, symbols and patterns.
        /// FormatData.Parse throws ArgumentException when the positive and negative sections
        /// disagree on digit counts or on percent scaling.
        /// </summary>
        protected internal NumericMask(NumericMaskCreationArgs args)
            : base(args, State.NullInstance) {
            CultureInfo culture = args.CultureInfo ?? CultureInfo.CurrentCulture;
            Format = FormatData.Parse(culture, args.FormatString);
            AllowNull = args.AllowNull;
            AllowHideDecimalSeparatorWhenPossibleWithoutMeaningChange = args.AutoHideDecimalSeparator ?? NumericMaskCreationArgs.DefaultAutoHideDecimalSeparator;
            AllowConfusingNoDigitsFormats = args.HideInsignificantZeros ?? NumericMaskCreationArgs.DefaultHideInsignificantZeros;
            (ActualTypeCodePinned, ActualTypeCode) = GetInitTypeCode(args.ValueType);
            (CanResetSignWithBackspace, CanResetSignWithDelete) = CalcTwoCanResetSign(Format);
        }

        /// <summary>
        /// Parsed once; the digit limits, separators and sign capability used by every editing
        /// method come from here.
        /// </summary>
        protected FormatData Format { get; }
        /// <summary>
        /// When true, several clearing paths in Delete and Backspace, and blank text in
        /// StateFromEditText, produce the null state, whose value is null, instead of the
        /// normalized empty text.
        /// </summary>
        protected bool AllowNull { get; }
        /// <summary>
        /// Set from the HideInsignificantZeros option; when false, TryMakeValidLogicResult turns an
        /// empty or lone '.' body into one that shows at least one digit.
        /// </summary>
        protected bool AllowConfusingNoDigitsFormats { get; }
        /// <summary>
        /// Set from AutoHideDecimalSeparator; it lets TryMakeValidLogicResult drop a trailing '.'
        /// while the caret is not after it, and lets TryGetReplaceLogicResult remove a '.' between
        /// digits when no decimals are mandatory.
        /// </summary>
        protected bool AllowHideDecimalSeparatorWhenPossibleWithoutMeaningChange { get; }

        /// <summary>
        /// Pinned is true when args named a value type. Otherwise ActualTypeCode starts as Decimal
        /// for fractional or percent formats (else null), and BeforeSettingValue replaces it with
        /// the type of each value assigned, so TryGetValue returns the numeric type it was given.
        /// </summary>
        protected bool ActualTypeCodePinned { get; }
        protected TypeCode? ActualTypeCode { get; set; }

        /// <summary>
        /// Computed by CalcTwoCanResetSign: whether the negative display has extra text before the
        /// digits, so Backspace at the first digit can clear the sign, or after them, so Delete at
        /// the last digit can.
        /// </summary>
        protected bool CanResetSignWithBackspace { get; }
        protected bool CanResetSignWithDelete { get; }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt;, then keeps the TypeCode when it lies in the SByte..Decimal
        /// range of the enum, which covers the eleven built-in integral and floating types. Any
        /// other type, such as DateTime, maps to String, so TryGetValue then returns the signed
        /// digit string itself.
        /// </summary>
        private static TypeCode CalcGoodTypeCode(Type actualType) {
            var tc = Type.GetTypeCode(Nullable.GetUnderlyingType(actualType) ?? actualType);
            return tc is >= TypeCode.SByte and <= TypeCode.Decimal
                 ? tc
                 : TypeCode.String;
        }

        /// <summary>
        /// The null state shows as empty text with the caret at 0. For select-all, the whole
        /// display text is selected, including literals such as a currency symbol outside the
        /// digits, not just the mapped digit range. A caret at edit position 0 marks a reverse
        /// selection, so the anchor goes to the display end and the caret to 0.
        /// </summary>
        protected override (string, int, int) GetDisplayData(State state) {
            if (state.IsNull)
                return ("", 0, 0);

            // The submask for the current sign maps the edit anchor and caret to display
            // positions.
            var (dispText, p1, p2) = Format.CalcDisplayData(state.IsNegative, state.EditText, state.SelectionAnchorPosition, state.CursorPosition);
            if (state.IsSelectAll) {
                if (state.CursorPosition == 0)
                    return (dispText, dispText.Length, 0);
                return (dispText, 0, dispText.Length);
            }
            return (dispText, p1, p2);
        }

        /// <summary>
        /// Converts the edit text with the invariant culture, since the edit text always uses plain
        /// digits and '.'. Returns true with null for the null state. Returns false only when a
        /// known ActualTypeCode conversion throws, for example a fraction or an out-of-range number
        /// for an integral type. ExtractValue and IsValidState both rely on this result.
        /// </summary>
        protected bool TryGetValue(State state, out object value) {
            // Drops trailing fractional zeros, and the point too when nothing remains after it.
            // '12.500' has 3 decimals and 2 trailing zeros and becomes '12.5'. '12.00' has as many
            // zeros as decimals, so 3 characters go and '12' remains. '12.' becomes '12'.
            string TrimDecimals(string val) {
                int dotPos = val.IndexOf('.');
                if (dotPos < 0)
                    return val;

                int decimals = val.Length - dotPos - 1;
                int zeros = CountEndingZeros(val, decimals);
                int digitsToTrim = zeros == decimals ? decimals + 1 : zeros;
                return val[..(val.Length - digitsToTrim)];
            }

            // Looks at no more than limit characters from the end, so the scan stops before
            // reaching the point.
            int CountEndingZeros(string str, int limit) {
                for (int i = 0; i < limit; i++) {
                    if (str[str.Length - i - 1] != '0')
                        return i;
                }
                return limit;
            }

            if (state.IsNull) {
                value = null;
                return true;
            }

            string s = state.EditText;
            if (Format.IsMulDiv100) {
                // Divide by 100, AKA move the decimal point 2 digits left.
                // NOte we need to assure that the string is long enough
                s = Div100(s);
            }

            // An empty body becomes '0' so the conversions below have a number to parse, for
            // example after Div100 turns '' into '.00' and trimming leaves nothing.
            s = TrimDecimals(s);
            if (s.Length == 0)
                s = "0";
            // The sign is kept outside the edit text and only prefixed here.
            string v = state.IsNegative ? '-' + s : s;

            // A known type is tried once; a failure makes the whole state invalid.
            if (ActualTypeCode is { } tc) {
                try {
                    value = Convert.ChangeType(v, tc, CultureInfo.InvariantCulture);
                    return true;
                }
                catch {
                    value = null;
                    return false;
                }
            }
            else {
                // With no type known yet, Int32 is tried first and Decimal second. Text too large
                // even for Decimal falls through and is returned as the signed digit string.
                try {
                    value = Convert.ToInt32(v, CultureInfo.InvariantCulture);
                    return true;
                }
                catch {
                }
                try {
                    value = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    return true;
                }
                catch {
                }
            }

            value = v;
            return true;
        }

        /// <summary>
        /// A failed conversion yields null rather than an exception.
        /// </summary>
        protected override object ExtractValue(State state) =>
            TryGetValue(state, out object obj)
                ? obj
                : null;

        protected override MaskWithStateStatesDiffKind CompareStates(State x, State y) =>
            State.CompareStates(x, y);

        /// <summary>
        /// A state is valid exactly when its text converts to the current value type. Digits that
        /// overflow a pinned Int32 therefore make it invalid even though the format's digit limits
        /// allow them.
        /// </summary>
        protected override bool IsValidState(State state) =>
            TryGetValue(state, out _);

        /// <summary>
        /// Spins the digit just left of the caret by one unit. Moving up on a positive value or
        /// down on a negative one grows the magnitude through SpinInc. The other two cases shrink
        /// it through SpinDec, which sets isNegCand when the result crosses zero. For example,
        /// spinning down from '0.3' with the caret after the '0' gives magnitude '0.7' with
        /// isNegCand true, i.e. -0.7.
        /// </summary>
        protected override bool TryGetSpinState(State prevState, bool isUp, out State nextState) {
            string s = prevState.EditText;
            int pos = prevState.CursorPosition;

            string resText;
            int resPos;
            bool isNegCand;

            if (isUp ^ prevState.IsNegative) {
                (resText, resPos) = SpinInc(s, pos);
                isNegCand = false;
            }
            else {
                (resText, resPos, isNegCand) = SpinDec(s, pos);
                // An unsigned format cannot go below zero, so the spin lands on the normalized
                // empty result instead.
                if (isNegCand && !Format.IsSigned) {
                    // make a horrible clean-up
                    isNegCand = false;
                    (resText, resPos) = GetEmptyLogicResult();
                }
            }

            // The spun text is normalized like typed input and can still be rejected. For example,
            // with format '##0', '999' spun up at its end becomes '1000', which exceeds
            // DigitsBeforeDotMax, and the spin fails.
            if (TryMakeValidLogicResult(out var res, resText, resPos)) {
                // ^ binds tighter than &&, so the sign flips when zero was crossed, and an
                // all-zero result is always positive.
                bool willBeNeg = prevState.IsNegative ^ isNegCand && ContainsNonZeroDigits(res.body);
                return State.True(out nextState, res.body, res.cursorPos, willBeNeg);
            }

            return State.False(out nextState);
        }

        /// <summary>
        /// Delete removes the selection, or the character right of the caret. When that changes
        /// nothing, a negative sign is cleared if the display has sign text after the digits or the
        /// value is zero. Failing that, an all-zero text becomes null when AllowNull is set.
        /// Otherwise the call returns false and the state stays as it is.
        /// </summary>
        protected override bool TryGetDeleteState(State prevState, out State nextState) {
            if (prevState.IsNull)
                return State.False(out nextState);

            string s;
            int ss, sc;
            bool sn;

            // Select-all clears to null, or else to the normalized empty text while keeping the
            // sign.
            if (prevState.IsSelectAll) {
                if (AllowNull)
                    return State.Null(out nextState);
                var emptyStr = GetEmptyLogicResult();
                return State.True(out nextState, emptyStr.body, emptyStr.cursorPos, prevState.IsNegative);
            }
            s = prevState.EditText;
            ss = prevState.SelectionAnchorPosition;
            sc = prevState.CursorPosition;
            sn = prevState.IsNegative;

            // A range selection is replaced by nothing and normalized. For example, selecting the
            // '2' in '12.00' with format '0.00' gives '1.00'. Selecting the whole positive text
            // with AllowNull clears to null. A refused removal, such as a '.' between remaining
            // digits, returns false.
            if (ss != sc) {
                int p = Math.Min(ss, sc);
                int n = Math.Max(ss, sc);
                if (AllowNull && p == 0 && n == s.Length && !sn)
                    return State.Null(out nextState);
                if (TryGetReplaceLogicResult(out var res, s[..p], s[p..n], s[n..], ""))
                    return State.True(out nextState, res.body, res.cursorPos, sn);
                return State.False(out nextState);
            }

            // Now ss == sc
            if (sc < s.Length) {
                // With a collapsed caret, the one character after it is the range to remove.
                string head = s[..sc];
                string replaced = s.Substring(sc, 1);
                string tail = s[(sc + 1)..];
                // If removing that character is refused, typically a '.' between digits, the caret
                // steps right over it instead and the call still succeeds.
                if (!TryGetReplaceLogicResult(out var res, head, replaced, tail, "")) {
                    return State.True(out nextState, GetCursorMoveFarState(prevState, false));
                }
                // Deleting the only character of a positive text clears to null when allowed; the
                // check runs only after the removal was accepted.
                if (AllowNull && head.Length == 0 && tail.Length == 0 && !sn) {
                    return State.Null(out nextState);
                }
                // When normalization gives back exactly the old text and caret, nothing visible
                // changed, so the sign and null rules below decide instead.
                if (res.body != s || res.cursorPos != sc)
                    return State.True(out nextState, res.body, res.cursorPos, sn);
            }

            // With nothing else to delete, a negative value loses its sign when Delete can reach
            // trailing sign text (see CalcTwoCanResetSign) or when the value is zero anyway.
            if (sn) {
                if (CanResetSignWithDelete || !ContainsNonZeroDigits(s))
                    return State.True(out nextState, s, sc, false);
            }

            // A positive all-zero text with nothing left to delete becomes null.
            if (AllowNull && !ContainsNonZeroDigits(s))
                return State.Null(out nextState);

            return State.False(out nextState);
        }

        /// <summary>
        /// Mirrors TryGetDeleteState but works on the character left of the caret. A refused
        /// removal steps the caret left, and the sign reset uses CanResetSignWithBackspace, which
        /// is set when the negative display has sign text before the digits.
        /// </summary>
        protected override bool TryGetBackspaceState(State prevState, out State nextState) {
            if (prevState.IsNull)
                return State.False(out nextState);

            string s;
            int ss, sc;
            bool sn;

            if (prevState.IsSelectAll) {
                if (AllowNull)
                    return State.Null(out nextState);
                var emptyStr = GetEmptyLogicResult();
                return State.True(out nextState, emptyStr.body, emptyStr.cursorPos, prevState.IsNegative);
            }
            s = prevState.EditText;
            ss = prevState.SelectionAnchorPosition;
            sc = prevState.CursorPosition;
            sn = prevState.IsNegative;

            if (ss != sc) {
                int p = Math.Min(ss, sc);
                int n = Math.Max(ss, sc);
                if (AllowNull && p == 0 && n == s.Length && !sn)
                    return State.Null(out nextState);
                if (TryGetReplaceLogicResult(out var res, s[..p], s[p..n], s[n..], ""))
                    return State.True(out nextState, res.body, res.cursorPos, sn);
                return State.False(out nextState);
            }

            // Now ss == sc
            if (0 < sc) {
                // The character before the caret is the range to remove, and the caret ends up
                // where it started.
                string head = s[..(sc - 1)];
                string replaced = s.Substring(sc - 1, 1);
                string tail = s[sc..];
                if (!TryGetReplaceLogicResult(out var res, head, replaced, tail, "")) {
                    // For example, with '12.5' and AutoHideDecimalSeparator off, Backspace right
                    // after the '.' is refused, and the caret moves to 2, in front of the point.
                    return State.True(out nextState, GetCursorMoveNearState(prevState, false));
                }
                if (AllowNull && head.Length == 0 && tail.Length == 0 && !sn) {
                    return State.Null(out nextState);
                }
                if (res.body != s || res.cursorPos != sc)
                    return State.True(out nextState, res.body, res.cursorPos, sn);
            }

            if (sn) {
                if (CanResetSignWithBackspace || !ContainsNonZeroDigits(s))
                    return State.True(out nextState, s, sc, false);
            }

            if (AllowNull && !ContainsNonZeroDigits(s))
                return State.Null(out nextState);

            return State.False(out nextState);
        }

        /// <summary>
        /// Builds a state from invariant text such as '-1234.5'. Null text always becomes the null
        /// state, and so does blank text when AllowNull is set; blank text otherwise normalizes to
        /// the empty result. A leading '-' is stripped and becomes the sign only in a signed
        /// format. GetInitialLogicResult filters and normalizes the rest and starts the caret at
        /// the point.
        /// </summary>
        private State StateFromEditText(string rawValue, bool isSelectAll) {
            if (rawValue == null || AllowNull && string.IsNullOrWhiteSpace(rawValue))
                return State.NullInstance;

            string s = rawValue.Trim();
            bool isNeg = false;
            if (s.StartsWith('-')) {
                s = s[1..];
                if (Format.IsSigned)
                    isNeg = true;
            }

            var res = GetInitialLogicResult(s);

            if (isSelectAll) {
                return State.CreateSelectAll(res.body, isNeg, false);
            }
            else {
                return State.Create(res.body, res.cursorPos, isNeg);
            }
        }

        /// <summary>
        /// Unless args fixed a value type, each non-null value assigned re-targets ActualTypeCode,
        /// so a double in gives a double back from TryGetValue. A null value leaves the previous
        /// type in place.
        /// </summary>
        protected override void BeforeSettingValue(object value) {
            base.BeforeSettingValue(value);
            if (value != null && !ActualTypeCodePinned)
                ActualTypeCode = CalcGoodTypeCode(value.GetType());
        }

        /// <summary>
        /// Formats the value with invariant 'f' and DigitsAfterDotMax decimals, so rounding to the
        /// format's precision happens here. A multiplying percent format asks for two more
        /// decimals, because Mul100 then shifts two of them into the integer part. For example,
        /// 0.1234 with two percent decimals gives 'f4' = '0.1234', then Mul100 gives '012.34',
        /// normalized to '12.34'.
        /// </summary>
        protected override State StateFromValue(object value, bool isSelectAll) {
            if (value == null)
                return State.NullInstance;

            // use "f" format option, and apply the ancient 15-significant-digits-rule for floats and doubles
            var digitsToShow = Format.DigitsAfterDotMax;
            if (Format.IsMulDiv100)
                digitsToShow += 2;
            string vanillaFormat = "{0:f" + digitsToShow.ToString(CultureInfo.InvariantCulture) + "}";
            string vanillaStr;
            try {
                vanillaStr = String.Format(CultureInfo.InvariantCulture, vanillaFormat, value);
            }
            catch (FormatException) {
                // happens if the value is too large, in the case just use "G" format
                vanillaStr = String.Format(CultureInfo.InvariantCulture, "{0}", value);
            }

            // The 'f' text of a float or double can show more digits than the type carries.
            // NeedUseSpecialFormat picks a shorter 'f' precision that keeps at most 7 (float) or
            // 15 (double) significant digits, and the value is formatted again with it.
            if (value is float f && NeedUseSpecialFormat(vanillaStr, 7, out string specialFormatF))
                vanillaStr = f.ToString(specialFormatF, CultureInfo.InvariantCulture);
            else if (value is double d && NeedUseSpecialFormat(vanillaStr, 15, out string specialFormatD))
                vanillaStr = d.ToString(specialFormatD, CultureInfo.InvariantCulture);

            if (Format.IsMulDiv100)
                vanillaStr = Mul100(vanillaStr);

            return StateFromEditText(vanillaStr, isSelectAll);
        }

        /// <summary>
        /// Handles inserted text. In a signed format, an exact '-' or the culture's extra negative
        /// sign only changes the sign. It toggles the sign, forces it negative when everything is
        /// selected, and on the null state starts a negative empty value with its text selected.
        /// Any other text replaces the current selection, which may be empty, via
        /// TryGetReplaceLogicResult.
        /// </summary>
        protected override bool TryGetInsertState(State prevState, string inserted, out State nextState) {
            // Check special case
            if (Format.IsSigned) {
                // Cases '-' and the culture's negative sign
                if (inserted == "-" || inserted == Format.AuxNegSign) {
                    if (prevState.IsNull) {
                        var emptyStr = GetEmptyLogicResult();
                        // From null, the normalized empty text is created with the anchor at 0 and
                        // the caret at its end, so the whole body is selected.
                        return State.True(out nextState, emptyStr.body, 0, emptyStr.body.Length, true);
                    }
                    else {
                        return State.True(out nextState,
                                          prevState.EditText,
                                          prevState.SelectionAnchorPosition,
                                          prevState.CursorPosition,
                                          prevState.IsSelectAll || !prevState.IsNegative);  // change sign only
                    }
                }
            }

            string s = prevState.EditText;
            int pos = prevState.CursorPosition;
            int selAnchor = prevState.SelectionAnchorPosition;
            int beg, end;
            // The selection may run in either direction; beg..end is the ordered range to replace.
            if (pos > selAnchor)
                (beg, end) = (selAnchor, pos);
            else
                (beg, end) = (pos, selAnchor);

            // A refused replacement leaves the state unchanged, for example text with no digit or
            // separator, or a point inserted while the text outside the selection already has one.
            if (!TryGetReplaceLogicResult(out LogicResult res, s[..beg], s[beg..end], s[end..], inserted))
                return State.False(out nextState);

            bool isNeg;
            // Typing over a full selection starts from a positive sign. A '-' or the culture
            // negative sign anywhere in the inserted text then flips the sign, so pasting '-5'
            // over everything gives -5. The minus never reaches the body, because RefineInserted
            // keeps only digits and one separator.
            if (Format.IsSigned) {
                isNeg = prevState.IsNegative && !prevState.IsSelectAll;
                bool ins = inserted.IndexOf('-') >= 0
                        || Format.AuxNegSign is { } asnStr && inserted.IndexOf(asnStr, StringComparison.Ordinal) >= 0;
                isNeg = isNeg ^ ins;
            }
            else {
                isNeg = false;
            }

            return State.True(out nextState, res.body, res.cursorPos, isNeg);
        }

        /// <summary>
        /// Moves the caret to edit position 0. With forceSelection the old anchor stays, which
        /// extends the selection; otherwise the selection collapses. These cursor states always
        /// clear the select-all flag.
        /// </summary>
        protected override State GetCursorHomeState(State prevState, bool forceSelection) =>
            State.Create(
                prevState.EditText,
                forceSelection
                    ? prevState.SelectionAnchorPosition
                    : 0,
                0,
                prevState.IsNegative
            );

        /// <summary>
        /// Moves the caret to the end of the edit text, with the same anchor rule as
        /// GetCursorHomeState.
        /// </summary>
        protected override State GetCursorEndState(State prevState, bool forceSelection) {
            string s = prevState.EditText;
            int p = s.Length;
            return State.Create(
                s,
                forceSelection
                    ? prevState.SelectionAnchorPosition
                    : p,
                p,
                prevState.IsNegative
            );
        }

        /// <summary>
        /// Moves one edit position left, clamped at 0. A '.' counts as a position, while group
        /// separators and literals take none, because positions index the edit text.
        /// </summary>
        protected override State GetCursorMoveNearState(State prevState, bool forceSelection) {
            string s = prevState.EditText;
            int p = Math.Max(prevState.CursorPosition - 1, 0);
            return State.Create(
                s,
                forceSelection
                    ? prevState.SelectionAnchorPosition
                    : p,
                p,
                prevState.IsNegative
            );
        }

        /// <summary>
        /// Moves one edit position right, clamped at the text length. Delete also uses it to step
        /// over a character it may not remove.
        /// </summary>
        protected override State GetCursorMoveFarState(State prevState, bool forceSelection) {
            string s = prevState.EditText;
            int p = Math.Min(prevState.CursorPosition + 1, s.Length);
            return State.Create(
                s,
                forceSelection
                    ? prevState.SelectionAnchorPosition
                    : p,
                p,
                prevState.IsNegative
            );
        }

        /// <summary>
        /// The null state has nothing to select and is returned unchanged.
        /// </summary>
        protected override State GetSelectAllState(State prevState) =>
            prevState.IsNull
                ? prevState
                : State.CreateSelectAll(prevState.EditText, prevState.IsNegative, false);

        /// <summary>
        /// Translates a display selection into edit positions through the sign's submask. If it
        /// covers every edit character, starts at or before display 0, reaches the display end, and
        /// a plain full-digit selection would leave part of the display unselected (a prefix or
        /// suffix literal), it becomes select-all so the literals stay highlighted. A display caret
        /// at 0 makes that select-all reversed.
        /// </summary>
        protected override State GetSelectState(State prevState, int displaySelectionAnchorPosition, int displayCursorPosition) {
            if (prevState.IsNull)
                return prevState;
            var (newSA, newCp) = Format.CalcEditTextPositions(prevState.IsNegative, prevState.EditText, displaySelectionAnchorPosition, displayCursorPosition);

            if (Math.Min(newSA, newCp) == 0
             && Math.Max(newSA, newCp) == prevState.EditText.Length
             && Math.Min(displaySelectionAnchorPosition, displayCursorPosition) <= 0) {
                var state = State.Create(prevState.EditText, 0, prevState.EditText.Length, prevState.IsNegative);
                var (dispText, dispSA, dispCp) = GetDisplayData(state);
                if (dispSA > 0 || dispCp < dispText.Length) {
                    if (Math.Max(displaySelectionAnchorPosition, displayCursorPosition) >= dispText.Length) {
                        bool visualSAIsInvisibleCp = displayCursorPosition <= 0;
                        return State.CreateSelectAll(prevState.EditText, prevState.IsNegative, visualSAIsInvisibleCp);
                    }
                }
            }

            return State.Create(prevState.EditText, newSA, newCp, prevState.IsNegative);
        }

        /// <summary>
        /// True only when the caret is at the end with no selection and the last digit place is
        /// filled. With no '.' in the text, the format must allow no decimals, the integer part
        /// must use all DigitsBeforeDotMax places and must not start with '0'. With a '.', every
        /// allowed decimal must be present: in '##0.0#', '123.45' is final and '123.4' is not. A
        /// positive value in a format whose sign text only follows the digits is never final.
        /// </summary>
        protected override bool GetIsFinal(State state) {
            if (state.IsNull)
                return false;
            if (state.EditText.Length != state.CursorPosition)
                return false;
            if (state.SelectionAnchorPosition != state.CursorPosition)
                return false;
            if (CanResetSignWithDelete && !CanResetSignWithBackspace && Format.IsSigned && !state.IsNegative)
                return false;
            int decPos = state.EditText.IndexOf('.');
            if (decPos < 0) {
                // we have only digits on the left of the cursor, so we need to check whether
                // digits on right are not mandatory and the left number parts is normal
                return Format.DigitsAfterDotMax == 0
                    && state.CursorPosition == Format.DigitsBeforeDotMax
                    && !state.EditText.StartsWith('0');
            }
            else {
                // if digits on the right are mandatory and fully satisfiedm it's a final state
                return Format.DigitsAfterDotMax == state.EditText.Length - decPos - 1;
            }
        }

        /// <summary>
        /// Every state counts as a match.
        /// </summary>
        protected override bool GetIsMatch(State state) =>
            true;


        /// <summary>
        /// Caches the normalized empty body and caret; it depends only on options fixed in the
        /// constructor.
        /// </summary>
        private LogicResult? _empty = null;

        /// <summary>
        /// Returns what normalizing '' gives for this format. For format '0.00' that is '0.00' with
        /// the caret after the '0'. For format '#' with HideInsignificantZeros enabled it is ''
        /// with the caret at 0. The exception fires only if even that is rejected.
        /// </summary>
        private LogicResult GetEmptyLogicResult() {
            LogicResult CreateEmpty() {
                if (TryMakeValidLogicResult(out var res, "", 0))
                    return res;
                throw new InvalidOperationException("internal error: !TryMakeValidResult(out var res, \"\", 0)");
            }

            return _empty ??= CreateEmpty();
        }

        /// <summary>
        /// Normalizes a candidate body and caret against the format, returning false only when the
        /// integer part is longer than DigitsBeforeDotMax. The steps, in order, are: ensure a '.'
        /// when decimals exist, pad or strip leading zeros, check the integer length, pad or cut
        /// decimals and strip trailing zeros, optionally force a visible digit, and optionally hide
        /// a trailing '.'. Leading zeros go only left of the caret and trailing zeros only right of
        /// it, so zeros on the caret's near side survive.
        /// </summary>
        private bool TryMakeValidLogicResult(out LogicResult result, string candidate, int cursorPosition) {
            int CountStartingZeros(string str, int limit) {
                for (int i = 0; i < limit; i++) {
                    if (str[i] != '0')
                        return i;
                }
                return limit;
            }

            int CountEndingZeros(string str, int limit) {
                for (int i = 0; i < limit; i++) {
                    if (str[str.Length - i - 1] != '0')
                        return i;
                }
                return limit;
            }

            // Without a point, the whole text is the integer part; a point is appended when
            // decimals are allowed, so the fraction steps below always find one.
            int decPos = candidate.IndexOf('.');
            if (decPos < 0) {
                decPos = candidate.Length;
                if (Format.DigitsAfterDotMax > 0)
                    candidate += ".";
            }

            // With DigitsBeforeDotMin 3, '5.' becomes '005.', and the caret shifts right by the
            // two zeros added in front of it.
            if (Format.DigitsBeforeDotMin > decPos) {  // let's add zeros
                int missing = Format.DigitsBeforeDotMin - decPos;
                candidate = new string('0', missing) + candidate;
                decPos += missing;
                cursorPosition += missing;
            }
            else {  // let's cut off possible/allowed starting zeros
                // Only zeros left of the caret and beyond the mandatory count go. For '0012' in
                // format '###0' with the caret at 4, the limit is min(4, 3) = 3; two zeros are
                // found, giving '12' with the caret at 2. With the caret at 0, nothing is dropped.
                int startingZerosToDrop = CountStartingZeros(candidate, Math.Min(cursorPosition, decPos - Format.DigitsBeforeDotMin));
                if (startingZerosToDrop > 0) {
                    decPos -= startingZerosToDrop;
                    cursorPosition -= startingZerosToDrop;
                    candidate = candidate[startingZerosToDrop..];
                }
            }

            // Too many integer digits is the only rejection; callers then keep the old state or,
            // in GetInitialLogicResult, fall back to the empty result.
            if (decPos > Format.DigitsBeforeDotMax)
                return LogicResult.False(out result);

            // The Max with 0 covers a body with no point, where the expression would be -1.
            int digitsAfterDot = Math.Max(candidate.Length - decPos - 1, 0);
            if (digitsAfterDot < Format.DigitsAfterDotMin) {  // let'a add zeros
                int missing = Format.DigitsAfterDotMin - digitsAfterDot;
                digitsAfterDot += missing;
                candidate = candidate + new string('0', missing);
            }
            else {  // let'a cut off possible/allowed amount of digits after dot
                // Extra decimals are cut from the end, so typing into a full fraction acts like
                // overwrite. For example, in '1.25' with two decimals allowed, typing '7' right
                // after the point gives '1.725', which is cut to '1.72'.
                if (digitsAfterDot > Format.DigitsAfterDotMax) {
                    int require = digitsAfterDot - Format.DigitsAfterDotMax;
                    candidate = candidate[..^require];
                    if (cursorPosition > candidate.Length)
                        cursorPosition = candidate.Length;
                    digitsAfterDot -= require;
                }

                // Trailing zeros right of the caret, beyond DigitsAfterDotMin, are dropped. '1.50'
                // with the caret at 3 and no mandatory decimals has a limit of min(1, 2) = 1 and
                // becomes '1.5'. With the caret at 4, the zero stays.
                int endingZerosToDrop = CountEndingZeros(candidate, Math.Min(candidate.Length - cursorPosition, digitsAfterDot - Format.DigitsAfterDotMin));
                if (endingZerosToDrop > 0) {
                    digitsAfterDot -= endingZerosToDrop;
                    candidate = candidate[..^endingZerosToDrop];
                }
            }

            // With HideInsignificantZeros off, a body with no digit gets one. '' or '.' gains a
            // leading '0', and the caret moves past it. In a fraction-only format, '.' becomes
            // '.0'.
            if (!AllowConfusingNoDigitsFormats) {
                if (Format.DigitsBeforeDotMax > 0) {
                    if (candidate == "" || candidate == ".") {
                        decPos++;
                        cursorPosition++;
                        candidate = "0" + candidate;
                    }
                }
                else if (Format.DigitsAfterDotMax > 0) {
                    if (candidate == ".")
                        candidate += "0";
                    digitsAfterDot++;
                }
            }

            // With AutoHideDecimalSeparator, '12.' shows as '12' while the caret is at or before
            // the point. It keeps its '.' when the caret follows it, as right after the separator
            // was typed.
            if (AllowHideDecimalSeparatorWhenPossibleWithoutMeaningChange && candidate.EndsWith('.') && cursorPosition <= decPos)
                candidate = candidate[..^1];

            return LogicResult.True(out result, candidate, cursorPosition);
        }

        /// <summary>
        /// Intermediate normalization result: the edit body and the caret in body coordinates, with
        /// Try-style False and True helpers.
        /// </summary>
        private record struct LogicResult(string body, int cursorPos)
        {
            public static bool False(out LogicResult result) {
                result = default;
                return false;
            }

            public static bool True(out LogicResult result, string body, int cursorPos) {
                result = new LogicResult(body, cursorPos);
                return true;
            }
        };

        /// <summary>
        /// Builds head + inserted + tail, with inserted filtered by RefineInserted, and enforces
        /// the single-point rules. It then normalizes with the caret placed right after the
        /// inserted part. Delete and Backspace call it with an empty insertion.
        /// </summary>
        private bool TryGetReplaceLogicResult(out LogicResult result, string head, string replaced, string tail, string rawInserted) {
            // Keeps digits, turns the first decimal separator into '.', and drops everything else,
            // such as group separators, signs and spaces. If the text contains the culture decimal
            // separator, only that character counts as one; otherwise any character IsNonNativeDot
            // accepts does. With decimal ',' and group '.', '1.234,5' yields '1234.5', while '1.5'
            // yields '15'. A single ',' or '.' always means the point.
            string RefineInserted(FormatData formatData, string inserted) {
                if (inserted.Length == 0)
                    return "";
                if (inserted.Length == 1 && inserted[0] is ',' or '.')
                    return ".";

                var insBuf = new StringBuilder();
                bool wasDecPoint = false;
                char decsep = formatData.PosSubMask.DecimalSeparator[0];
                bool canUseDecimalSeparator = inserted.Contains(decsep);
                foreach (char x in inserted) {
                    if (x is >= '0' and <= '9')
                        insBuf.Append(x);
                    else if (!wasDecPoint) {
                        if (canUseDecimalSeparator
                                ? x == decsep
                                : IsNonNativeDot(formatData, x)) {
                            insBuf.Append('.');
                            wasDecPoint = true;
                        }
                    }
                }
                return insBuf.ToString();
            }

            // True for '.' followed only by zeros; such a tail adds nothing to the value, and
            // TryMakeValidLogicResult pads mandatory zeros back afterwards.
            bool IsTailDiscardable(string tail) {
                if (!tail.StartsWith('.'))
                    return false;
                for (int i = 1; i < tail.Length; i++) {
                    if (tail[i] != '0')
                        return false;
                }
                return true;
            }

            // Accepts either submask's decimal separator. A plain '.' is also accepted as long as
            // neither group separator begins with '.'.
            bool IsNonNativeDot(FormatData formatData, char ch) {
                if (ch == formatData.PosSubMask.DecimalSeparator[0])
                    return true;
                if (formatData.NegSubMask is { } negsm && negsm.DecimalSeparator[0] == ch)
                    return true;
                if (ch == '.'
                 && formatData.PosSubMask.GroupSeparator?.StartsWith('.') != true
                 && formatData.NegSubMask?.GroupSeparator?.StartsWith('.') != true) {
                    return true;
                }
                return false;
            }

            string inserted = RefineInserted(Format, rawInserted);

            // Input that had characters but none usable, such as letters, is refused rather than
            // treated as a no-op.
            if (inserted.Length == 0 && rawInserted.Length > 0)
                return LogicResult.False(out result);

            // Typing the separator with no selection, in a text that already has a point, moves
            // the caret just past that point and re-normalizes instead of inserting a second one.
            if (inserted == "." && replaced.Length == 0) {
                string text = head + tail;
                int decSepPos = text.IndexOf('.');
                if (decSepPos >= 0) {
                    return TryMakeValidLogicResult(out result, text, decSepPos + 1);
                }
            }

            // Dropping a zero-only fraction lets a pasted fraction take its place. For example,
            // with '12.00' and the '2' selected, inserting '3.5' gives '13.5', padded to '13.50';
            // with the tail kept, the point check below would refuse it.
            if (IsTailDiscardable(tail))
                tail = "";

            // A point may be inserted only when the format has decimals and neither remaining side
            // still holds one.
            if (inserted.IndexOf('.') >= 0) {  // not else
                if (Format.DigitsAfterDotMax == 0
                 || head.IndexOf('.') >= 0 || tail.IndexOf('.') >= 0)
                    return LogicResult.False(out result);
            }
            // Removing a point with digits on both sides would join the integer and fraction
            // digits, turning '12.5' into '125'. This is allowed only when
            // AutoHideDecimalSeparator is on and no decimals are mandatory.
            if (replaced.IndexOf('.') >= 0
             && head.Length > 0 && tail.Length > 0  // not the entire body removed...
             && inserted.IndexOf('.') < 0) {  // ...and not inserted
                                              // the body needs specific handling, also depends on AllowHideDecimalSeparatorWhenPossibleWithoutMeaningChange
                if (!AllowHideDecimalSeparatorWhenPossibleWithoutMeaningChange || Format.DigitsAfterDotMin != 0)
                    return LogicResult.False(out result);
            }

            // The caret is placed after the inserted text; normalization may shift it.
            return TryMakeValidLogicResult(out result, head + inserted + tail, head.Length + inserted.Length);
        }

        /// <summary>
        /// Normalizes invariant text coming from a value or from raw text. It keeps digits and the
        /// first '.', starts the caret at the point, and falls back to the empty result when the
        /// text does not fit. For example, 12345 in format '##0' exceeds three integer digits and
        /// becomes empty.
        /// </summary>
        private LogicResult GetInitialLogicResult(string raw) {
            string Refine(string raw) {
                var candidateBuf = new StringBuilder();
                bool decSepPresent = false;
                foreach (char ch in raw) {
                    if (ch is >= '0' and <= '9') {
                        candidateBuf.Append(ch);
                    }
                    else if (ch is '.') {
                        if (!decSepPresent) {
                            decSepPresent = true;
                            candidateBuf.Append(ch);
                        }
                    }
                }
                return candidateBuf.ToString();
            }

            string refinedRaw = Refine(raw);

            int pointPos = refinedRaw.IndexOf('.');
            if (pointPos < 0)
                pointPos = refinedRaw.Length;

            if (TryMakeValidLogicResult(out var result, refinedRaw, pointPos))
                return result;

            return GetEmptyLogicResult();
        }
        /// <summary>
        /// '1.5' is padded to '1.50' and becomes '150.'; '2' becomes '2.00' and then '200.'. The
        /// trailing point and any leading zeros are left for the normalization that follows.
        /// </summary>
        internal static string Mul100(string str) {
            // we need to assure that the string is long enough,
            // then move the decimal point 2 digits right

            int decPos = str.IndexOf('.');
            if (decPos < 0) {
                decPos = str.Length;
                str += ".00";
            }
            else {
                int missing = 2 - (str.Length - decPos - 1);
                if (missing > 0)
                    str += new string('0', missing);
            }

            return str.Remove(decPos, 1).Insert(decPos + 2, ".");
        }

        /// <summary>
        /// '150.' gives '1.50'. '5' becomes '5.', is padded to '05.', and gives '.05'. '' gives
        /// '.00'. TryGetValue trims the resulting zeros afterwards.
        /// </summary>
        internal static string Div100(string str) {
            // we need to assure that the string is long enough,
            // then move the decimal point 2 digits left

            int decPos = str.IndexOf('.');
            if (decPos < 0) {
                decPos = str.Length;
                str += ".";
            }
            int missing = 2 - decPos;
            if (missing > 0) {
                str = new string('0', missing) + str;
                decPos += missing;
            }

            return str.Remove(decPos, 1).Insert(decPos - 2, ".");
        }

        /// <summary>
        /// Decides whether an 'f'-formatted float or double shows more significant digits than
        /// meaningfulDigitsLimit and, if so, returns an 'f' precision that keeps that many. Text no
        /// longer than limit + 1 characters, text without a point, and text without a nonzero
        /// fraction digit need no change.
        /// </summary>
        internal static bool NeedUseSpecialFormat(string vanillaToString, int meaningfulDigitsLimit, out string specialFormat) {
            specialFormat = null;

            if (vanillaToString.Length <= meaningfulDigitsLimit + 1)
                return false;

            int decimalPointPos = vanillaToString.IndexOf('.');
            if (decimalPointPos < 0)
                return false;  // it's integral - nothing to do

            int lastNonZeroDigitPos = FindPrevNonZeroPos(vanillaToString);
            if (lastNonZeroDigitPos < 0 || lastNonZeroDigitPos <= decimalPointPos)
                return false;  // no non-zero digits after decimal point

            int firstNonZeroDigitPos = FindNextNonZeroPos(vanillaToString);  // is always >= 0
            if (firstNonZeroDigitPos < 0 || firstNonZeroDigitPos > lastNonZeroDigitPos)
                throw new InvalidOperationException("internal error: firstNonZeroDigitPos < 0 || firstNonZeroDigitPos > lastNonZeroDigitPos");

            // Digits on both sides: the span from the first to the last nonzero position includes
            // the point, so their difference equals the digit count. '123.456789' with limit 7
            // spans 9 digits, three of them integral, so 'f4' gives '123.4568'. With at least
            // limit integer digits, 'f0' drops the fraction.
            if (firstNonZeroDigitPos < decimalPointPos) {  // has non-zero digits both before and after the point
                int meaningfulDigitsActual = lastNonZeroDigitPos - firstNonZeroDigitPos;
                if (meaningfulDigitsActual <= meaningfulDigitsLimit)
                    return false;  // it has digits already less than the limit. fine

                int existingIntDigits = decimalPointPos - firstNonZeroDigitPos;
                if (existingIntDigits >= meaningfulDigitsLimit) {
                    specialFormat = "f0";
                }
                else {
                    specialFormat = $"f{meaningfulDigitsLimit - existingIntDigits}";
                }
                return true;
            }
            else {  // only non-zero digits after the point
                // Fraction only: zeros between the point and the first nonzero digit are not
                // counted. '0.12345678901234567' with limit 15 has 17 significant digits starting
                // at index 2, so 2 - 1 + 15 - 1 gives 'f15'.
                int meaningfulDigitsActual = lastNonZeroDigitPos - firstNonZeroDigitPos + 1;
                if (meaningfulDigitsActual <= meaningfulDigitsLimit)
                    return false;  // it has digits already less than the limit. fine

                int requiredDecs = firstNonZeroDigitPos - decimalPointPos + meaningfulDigitsLimit - 1;
                specialFormat = $"f{requiredDecs}";
                return true;
            }
        }

        /// <summary>
        /// Adds one to the digit left of incPos with a leftward carry. A '9' turns into '0' and the
        /// scan continues, non-digits such as '.' are skipped, and the first digit below '9' is
        /// incremented. Running off the left edge sets needPrepend1 so the caller inserts a leading
        /// '1'.
        /// </summary>
        private static void SpinIncCore(StringBuilder buf, int incPos, out bool needPrepend1) {
            for (int i = incPos - 1; ; i--) {
                if (i < 0) {
                    needPrepend1 = true;
                    break;
                }
                char ch = buf[i];
                if (ch >= '0') {
                    if (ch < '9') {
                        buf[i] = (char)(ch + 1);
                        needPrepend1 = false;
                        break;
                    }
                    if (ch == '9')
                        buf[i] = '0';
                }
            }
        }

        /// <summary>
        /// '19.5' with the caret at 2 gives '20.5'. '99' at 2 gives '100', with the caret moved to
        /// 3 so it stays after the same digit.
        /// </summary>
        internal static (string editValue, int cursorPos) SpinInc(string editValue, int incPos) {
            var buf = new StringBuilder(editValue, editValue.Length + 1);
            SpinIncCore(buf, incPos, out bool needPrepend1);

            if (needPrepend1) {
                buf.Insert(0, '1');
                return (buf.ToString(), incPos + 1);
            }
            return (buf.ToString(), incPos);
        }

        /// <summary>
        /// Subtracts one unit at the digit left of decPos, which is the caret. If a nonzero digit
        /// lies left of it, a plain borrow works: '20.5' at 2 gives '19.5'. Otherwise the magnitude
        /// becomes unit minus value: characters from the caret on are nines-complemented, then one
        /// is added at the last digit. '0.3' at 1 becomes '0.6', then '0.7', i.e. 0.3 - 1 = -0.7,
        /// and the true third element flags the sign change.
        /// </summary>
        internal static (string editValue, int cursorPos, bool normalized) SpinDec(string editValue, int decPos) {
            if (ContainsNonZeroDigits(editValue, 0, decPos)) {  // answer is known in advance
                var buf = new StringBuilder(editValue);
                // The loop has no bound because the check above guarantees a nonzero digit before
                // decPos for it to stop on.
                for (int i = decPos - 1; ; i--) {
                    char ch = buf[i];
                    if (ch > '0' && ch <= '9') {
                        buf[i] = (char)(ch - 1);
                        break;
                    }
                    if (ch == '0')
                        buf[i] = '9';
                }
                return (buf.ToString(), decPos, false);
            }

            var invBuf = new StringBuilder(editValue.Length + 1);  // will do SpinInc later
            foreach (char ch in editValue) {
                // invBuf.Length equals the index of the current character, so only characters at
                // or after decPos are complemented.
                if (ch >= '0' && ch <= '9' && invBuf.Length >= decPos)
                    invBuf.Append((char)('9' - ch + '0'));
                else
                    invBuf.Append(ch);
            }

            SpinIncCore(invBuf, invBuf.Length, out bool needPrepend1);

            if (needPrepend1) {
                invBuf.Insert(0, '1');
                return (invBuf.ToString(), decPos + 1, true);
            }
            return (invBuf.ToString(), decPos, true);
        }

        /// <summary>
        /// Only '1'..'9' count, so '0', '.' and any other character are ignored.
        /// </summary>
        private static bool ContainsNonZeroDigits(string str, int startPos, int posBeyondLast) {
            for (int i = startPos; i < posBeyondLast; i++) {
                char ch = str[i];
                if (ch > '0' && ch <= '9')
                    return true;
            }
            return false;
        }

        private static bool ContainsNonZeroDigits(string str) =>
            ContainsNonZeroDigits(str, 0, str.Length);

        /// <summary>
        /// An explicit ValueType pins the type. Otherwise fractional or percent formats default to
        /// Decimal, and integral formats start with no type, leaving TryGetValue to try Int32 and
        /// then Decimal.
        /// </summary>
        private (bool pinned, TypeCode? typeCode) GetInitTypeCode(Type valueType) {
            if (valueType != null)
                return (true, CalcGoodTypeCode(valueType));
            if (Format.DigitsAfterDotMax > 0 || Format.IsMulDiv100)
                return (false, TypeCode.Decimal);
            return (false, null);
        }

        /// <summary>
        /// Renders the minimal zero text, such as '0.00' for '0.00', fully selected through both
        /// submasks. If the negative selection starts later, sign text sits before the digits:
        /// '-0.00' puts the anchor at 1 rather than 0, so Backspace may reset the sign. If more
        /// text trails the negative selection, Delete may. '(0.00)' sets both. Unsigned formats
        /// allow neither.
        /// </summary>
        internal static (bool canResetSignWithBackspace, bool canResetSignWithDelete) CalcTwoCanResetSign(FormatData format) {
            if (!format.IsSigned)
                return (false, false);

            string zeroText = format.DigitsAfterDotMin == 0
                ? new string('0', format.DigitsBeforeDotMin)
                : new string('0', format.DigitsBeforeDotMin) + "." + new string('0', format.DigitsAfterDotMin);
            var (negText, negSelAnchor, negCursor) = format.CalcDisplayData(true, zeroText, 0, zeroText.Length);
            var (posText, posSelAnchor, posCursor) = format.CalcDisplayData(false, zeroText, 0, zeroText.Length);
            int negTrailing = negText.Length - negCursor;
            int posTrailing = posText.Length - posCursor;
            return (negSelAnchor > posSelAnchor, negTrailing > posTrailing);
        }

        /// <summary>
        /// Only '1'..'9' match, so zeros, the point and a leading '-' are skipped; -1 means none
        /// was found.
        /// </summary>
        internal static int FindNextNonZeroPos(string str, int startSearchAt = 0) {
            for (int i = startSearchAt; i < str.Length; i++) {
                char ch = str[i];
                if (ch >= '1' && ch <= '9')
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same test scanning backwards, from the end by default.
        /// </summary>
        internal static int FindPrevNonZeroPos(string str, int? startSearchAt = null) {
            for (int i = startSearchAt ?? str.Length - 1; i >= 0; i--) {
                char ch = str[i];
                if (ch >= '1' && ch <= '9')
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Immutable editor snapshot. EditText is the normalized invariant body (digits and at most
        /// one '.'), the two positions index into it, and the sign lives in IsNegative rather than
        /// in the text. Equality and the hash cover every field.
        /// </summary>
        public sealed class State : IEquatable<State> {
            /// <summary>
            /// Shared null state: empty text, caret 0, positive. State.False also hands it out next
            /// to false.
            /// </summary>
            public static readonly State NullInstance = new(
                editText: "",
                selectionAnchorPosition: 0,
                cursorPosition: 0,
                isNegative: false,
                isNull: true,
                isSelectAll: false
            );

            public readonly string EditText;
            public readonly int SelectionAnchorPosition;
            public readonly int CursorPosition;
            public readonly bool IsNull;
            public readonly bool IsNegative;
            public readonly bool IsSelectAll;

            private State(
                string editText,
                int selectionAnchorPosition,
                int cursorPosition,
                bool isNegative,
                bool isNull,
                bool isSelectAll
            ) {
                EditText = editText;
                SelectionAnchorPosition = selectionAnchorPosition;
                CursorPosition = cursorPosition;
                IsNull = isNull;
                IsNegative = isNegative;
                IsSelectAll = isSelectAll;
            }

            public static State Create(
                string editText,
                int selectionAnchorPosition,
                int cursorPosition,
                bool isNegative
            ) =>
                new(
                    editText: editText,
                    selectionAnchorPosition: selectionAnchorPosition,
                    cursorPosition: cursorPosition,
                    isNegative: isNegative,
                    isNull: false,
                    isSelectAll: false
                );

            /// <summary>
            /// Collapsed selection: the anchor equals the caret.
            /// </summary>
            public static State Create(
                string editText,
                int cursorPosition,
                bool isNegative
            ) =>
                Create(
                    editText: editText,
                    selectionAnchorPosition: cursorPosition,
                    cursorPosition: cursorPosition,
                    isNegative: isNegative
                );

            /// <summary>
            /// Covers the whole text; isReverseSelection puts the caret at 0 and the anchor at the
            /// end.
            /// </summary>
            public static State CreateSelectAll(
                string editText,
                bool isNegative,
                bool isReverseSelection = false
            ) =>
                new(
                    editText: editText,
                    selectionAnchorPosition: isReverseSelection ? editText.Length : 0,
                    cursorPosition: isReverseSelection ? 0 : editText.Length,
                    isNegative: isNegative,
                    isNull: false,
                    isSelectAll: true
                );

            private bool EqualsExceptSelection(State other) =>
                EditText == other.EditText
                && IsNegative == other.IsNegative
                && IsNull == other.IsNull;

            private bool EqualsRest(State other) =>
                SelectionAnchorPosition == other.SelectionAnchorPosition
                && CursorPosition == other.CursorPosition
                && IsSelectAll == other.IsSelectAll;

            /// <summary>
            /// Differences in text, sign or nullness are a Modification. Differences only in
            /// anchor, caret or the select-all flag are a Selection. Otherwise the states are
            /// Equals.
            /// </summary>
            public static MaskWithStateStatesDiffKind CompareStates(State x, State y) {
                if (!x.EqualsExceptSelection(y))
                    return MaskWithStateStatesDiffKind.Modification;
                if (!x.EqualsRest(y))
                    return MaskWithStateStatesDiffKind.Selection;
                return MaskWithStateStatesDiffKind.Equals;
            }

            public bool Equals(State other) =>
                other != null
                && EqualsExceptSelection(other)
                && EqualsRest(other);

            public override bool Equals(object obj) =>
                obj is State other && Equals(other);

            public override int GetHashCode() =>
                HashCode.Combine(EditText, SelectionAnchorPosition, CursorPosition, IsNull, IsNegative, IsSelectAll);

            /// <summary>
            /// The out value is only a placeholder for a refused edit.
            /// </summary>
            public static bool False(out State result) {
                result = NullInstance;
                return false;
            }

            public static bool True(out State result, State nextState) {
                result = nextState;
                return true;
            }

            /// <summary>
            /// Unlike False, this succeeds, with the null state as the real result.
            /// </summary>
            public static bool Null(out State result) {
                result = NullInstance;
                return true;
            }

            public static bool True(out State result, string editText, int selectionAnchorPosition, int cursorPosition, bool isNegative) =>
                True(out result, Create(editText, selectionAnchorPosition, cursorPosition, isNegative));

            public static bool True(out State result, string editText, int cursorPosition, bool isNegative) =>
                True(out result, Create(editText, cursorPosition, isNegative));
        }

        /// <summary>
        /// One parsed section of the format. FormatElements holds null for each digit slot and for
        /// the point slot, and a string for each run of literal text between them. The separators
        /// are the culture strings shown in the display.
        /// </summary>
        public class FormatSubMask {
            public string[] FormatElements { get; }
            public string DecimalSeparator { get; }
            public string GroupSeparator { get; }

            private readonly Func<int, bool> getIsGroupSeparatorAfterDotRelIndexFunc;
            /// <summary>
            /// relIndex counts digits back from the point: 1 is the ones digit, 4 the thousands
            /// digit. True means a group separator is shown after that digit.
            /// </summary>
            public bool GetIsGroupSeparatorAfterDotRelIndex(int dotRelIndex)
                => getIsGroupSeparatorAfterDotRelIndexFunc.Invoke(dotRelIndex);

            public FormatSubMask(string[] formatElements, string decimalSeparator, string groupSeparator, int[] groupSizes) {
                FormatElements = formatElements;
                DecimalSeparator = decimalSeparator;
                GroupSeparator = groupSeparator;
                getIsGroupSeparatorAfterDotRelIndexFunc = GetGetIsGroupSeparatorAfterDotRelIndexFunc(groupSizes);
            }

            /// <summary>
            /// Turns .NET-style group sizes into a predicate on relIndex. Each size except the last
            /// adds a fixed boundary, as a running total starting at 1. The last size repeats from
            /// the final boundary, and a last size of 0 means no repetition. [3] gives 4, 7, 10, …
            /// for 1,234,567. [3,2] gives 4, 6, 8, … for 12,34,567. [3,0] gives only 4, for
            /// 1234,567. Null or empty sizes mean no grouping.
            /// </summary>
            public static Func<int, bool> GetGetIsGroupSeparatorAfterDotRelIndexFunc(int[] groupSizes) {
                if (groupSizes == null)
                    return _ => false;

                int gsLn = groupSizes.Length;
                if (gsLn == 0)
                    return _ => false;

                int intpartsCount = gsLn - 1;
                var intparts = new List<int>(intpartsCount);
                int curPos = 1;
                for (int i = 0; i < intpartsCount; i++) {
                    curPos += groupSizes[i];
                    intparts.Add(curPos);
                }

                int repeatSize = groupSizes[intpartsCount];
                if (repeatSize == 0){
                    switch (intparts.Count) {
                        case 0:
                            return _ => false;
                        case 1: {
                                int onlyPos = intparts[0];
                                return (pos) => pos == onlyPos;
                            }
                        default: {
                                int[] positions = intparts.ToArray();
                                return (pos) => Array.BinarySearch(positions, pos) >= 0;
                            }
                    }
                }
                else {
                    switch (intparts.Count) {
                        case 0:
                            return (pos) => pos > 1 && pos % repeatSize == 1;
                        case 1: {
                                int basePos = intparts[0];
                                return (pos) => {
                                    int d = pos - basePos;
                                    return d >= 0 && d % repeatSize == 0;
                                };
                            }
                        // Two fixed boundaries: the first stands alone, and the second starts the
                        // repetition.
                        case 2: {
                                int firstPos = intparts[0];
                                int basePos = intparts[1];
                                return (pos) => {
                                    int d = pos - basePos;
                                    if (d < 0)
                                        return pos == firstPos;
                                    else
                                        return d % repeatSize == 0;
                                };
                            }
                        // Earlier boundaries are found by binary search, since running totals of
                        // positive sizes ascend; the last boundary starts the repetition.
                        default: {
                                int basePos = intparts[intpartsCount - 1];
                                intparts.RemoveAt(intpartsCount - 1);
                                int[] positions = intparts.ToArray();
                                return (pos) => {
                                    int d = pos - basePos;
                                    if (d < 0)
                                        return Array.BinarySearch(positions, pos) >= 0;
                                    return d % repeatSize == 0;
                                };
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Parsed numeric format. It holds one submask per sign (a null NegSubMask means unsigned),
        /// digit limits from the '0' count (minimum) and '0' plus '#' count (maximum) on each side
        /// of the point, the percent scaling flag, and an extra culture negative sign accepted as a
        /// sign key. It also converts between edit text and display text.
        /// </summary>
        public class FormatData {
            public FormatData(
                FormatSubMask posSubMask,
                FormatSubMask negSubMask,
                int digitsBeforeDotMin,
                int digitsBeforeDotMax,
                int digitsAfterDotMin,
                int digitsAfterDotMax,
                bool isMulDiv100,
                string auxNegSign
            ) {
                PosSubMask = posSubMask;
                NegSubMask = negSubMask;
                DigitsBeforeDotMin = digitsBeforeDotMin;
                DigitsBeforeDotMax = digitsBeforeDotMax;
                DigitsAfterDotMin = digitsAfterDotMin;
                DigitsAfterDotMax = digitsAfterDotMax;
                IsMulDiv100 = isMulDiv100;
                AuxNegSign = auxNegSign;
            }

            public FormatSubMask PosSubMask { get; }
            public FormatSubMask NegSubMask { get; }
            public bool IsSigned => NegSubMask != null;
            public int DigitsBeforeDotMin { get; }
            public int DigitsBeforeDotMax { get; }
            public int DigitsAfterDotMin { get; }
            public int DigitsAfterDotMax { get; }
            public bool IsMulDiv100 { get; }
            public string AuxNegSign { get; }

            /// <summary>
            /// Scans one section. '0' is a mandatory digit and '#' an optional one, each adding a
            /// slot; the first '.' adds the point slot; ',' before the point only turns grouping
            /// on. '$' inserts the culture currency symbol and '%' the percent symbol: '%%' shows
            /// the value as is, a single '%' multiplies it by 100. A backslash makes the next
            /// character literal. Everything else, including a second '.' and a ',' after the
            /// point, becomes literal text.
            /// </summary>
            private static (
                string[] FormatElements,
                string DecimalSeparator,
                string GroupSeparator,
                int[] GroupSizes,
                (int ngDigitsBeforeDecSep,
                 int mdDigitsBeforeDecSep,
                 int ngDigitsAfterDecSep,
                 int mdDigitsAfterDecSep) DigitsBeforeAfterDecSep,
                bool IsMulDiv100,
                string AuxNegSign
            ) ParseSubMaskCore(CultureInfo culture, string subMask) {
                // The last '$' or '%' seen decides which culture separators apply.
                var numSign = NumericMask.FormatSubMaskKind.Generic;
                var nf = culture.NumberFormat;
                bool afterDecSep = false;
                bool groupSpecHere = false;
                int ngDigitsBeforeDecSep = 0;
                int mdDigitsBeforeDecSep = 0;
                int ngDigitsAfterDecSep = 0;
                int mdDigitsAfterDecSep = 0;

                var formatElements = new List<string>();

                using var sr = new StringReader(subMask);
                while (true) {
                    int ch0 = sr.Read();
                    if (ch0 == -1) break;
                    char ch = (char)ch0;

                    switch (ch) {
                        case '0':
                            if (afterDecSep) {
                                ngDigitsAfterDecSep++;
                                mdDigitsAfterDecSep++;
                            }
                            else {
                                ngDigitsBeforeDecSep++;
                                mdDigitsBeforeDecSep++;
                            }
                            formatElements.Add(null);
                            continue;

                        case '#':
                            if (afterDecSep)
                                mdDigitsAfterDecSep++;
                            else
                                mdDigitsBeforeDecSep++;
                            formatElements.Add(null);
                            continue;

                        case '.':
                            if (!afterDecSep) {
                                afterDecSep = true;
                                formatElements.Add(null);
                                continue;
                            }
                            break;

                        case ',':
                            if (!afterDecSep) {
                                groupSpecHere = true;
                                continue;
                            }
                            break;

                        case '$': {
                                numSign = FormatSubMaskKind.Currency;
                                AddNextString(formatElements, nf.CurrencySymbol);
                                continue;
                            }

                        case '%':
                            if (sr.Peek() == '%') {
                                sr.Read();
                                numSign = FormatSubMaskKind.PercentAsIs;
                            }
                            else
                                numSign = FormatSubMaskKind.PercentDivMul100;
                            AddNextString(formatElements, nf.PercentSymbol);
                            continue;

                        // A trailing backslash with nothing after it is dropped.
                        case '\\':
                            int ch1 = sr.Peek();
                            if (ch1 == -1)
                                continue;
                            ch = (char)sr.Read();
                            break;

                        // These, like any unlisted character, leave the switch and become literal
                        // text.
                        case '-': break;
                        case '/': break;
                    }

                    // other/default branch
                    string extra = ch.ToString(culture);
                    AddNextString(formatElements, extra);
                }  // while true

                // Currency and multiplying-percent sections use the culture's currency or percent
                // separators; generic and '%%' sections use the number ones. An empty decimal
                // separator falls back to '.', a group separator equal to it is disabled, and a
                // section without ',' gets no grouping.
                string decimalSeparator, groupSeparator;
                int[] groupSizes;

                (decimalSeparator, groupSeparator, groupSizes) = numSign switch {
                    FormatSubMaskKind.Currency => (
                        nf.CurrencyDecimalSeparator, nf.CurrencyGroupSeparator, nf.CurrencyGroupSizes
                    ),
                    FormatSubMaskKind.PercentDivMul100 => (
                        nf.PercentDecimalSeparator, nf.PercentGroupSeparator, nf.PercentGroupSizes
                    ),
                    _ => (
                        nf.NumberDecimalSeparator, nf.NumberGroupSeparator, nf.NumberGroupSizes
                    ),
                };

                if (string.IsNullOrEmpty(decimalSeparator)) decimalSeparator = ".";

                if (groupSeparator == decimalSeparator || groupSeparator == null)
                    groupSeparator = "";

                if (groupSeparator == "" || !groupSpecHere)
                    groupSizes = null;

                return (
                    FormatElements: formatElements.ToArray(),
                    DecimalSeparator: decimalSeparator,
                    GroupSeparator: groupSeparator,
                    GroupSizes: groupSizes,
                    DigitsBeforeAfterDecSep: (
                        ngDigitsBeforeDecSep,
                        mdDigitsBeforeDecSep,
                        ngDigitsAfterDecSep,
                        mdDigitsAfterDecSep
                    ),
                    IsMulDiv100: numSign == FormatSubMaskKind.PercentDivMul100,
                    AuxNegSign: nf.NegativeSign
                );
            }

            /// <summary>
            /// Without a negative section, the format is unsigned and no extra sign key is
            /// accepted. With one, both sections must agree on all four digit counts and on percent
            /// scaling, otherwise ArgumentException is thrown; the limits come from the positive
            /// section. The culture negative sign is kept as an extra sign key unless it is blank
            /// or already '-'.
            /// </summary>
            public static NumericMask.FormatData Parse(CultureInfo culture, string posFormat, string negFormat) {
                if (culture == null) throw new ArgumentNullException(nameof(culture));

                var posFormatParsed = ParseSubMaskCore(culture, posFormat);

                if (string.IsNullOrEmpty(negFormat))
                    return new NumericMask.FormatData(
                            posSubMask: new NumericMask.FormatSubMask(
                                formatElements: posFormatParsed.FormatElements,
                                decimalSeparator: posFormatParsed.DecimalSeparator,
                                groupSeparator: posFormatParsed.GroupSeparator,
                                groupSizes: posFormatParsed.GroupSizes
                            ),
                            negSubMask: null,
                            digitsBeforeDotMin: posFormatParsed.DigitsBeforeAfterDecSep.ngDigitsBeforeDecSep,
                            digitsBeforeDotMax: posFormatParsed.DigitsBeforeAfterDecSep.mdDigitsBeforeDecSep,
                            digitsAfterDotMin: posFormatParsed.DigitsBeforeAfterDecSep.ngDigitsAfterDecSep,
                            digitsAfterDotMax: posFormatParsed.DigitsBeforeAfterDecSep.mdDigitsAfterDecSep,
                            isMulDiv100: posFormatParsed.IsMulDiv100,
                            auxNegSign: null
                        );

                var negFormatParsed = ParseSubMaskCore(culture, negFormat);

                var posDigits = posFormatParsed.DigitsBeforeAfterDecSep;
                var negDigits = negFormatParsed.DigitsBeforeAfterDecSep;
                if (posDigits.ngDigitsBeforeDecSep != negDigits.ngDigitsBeforeDecSep
                 || posDigits.mdDigitsBeforeDecSep != negDigits.mdDigitsBeforeDecSep
                 || posDigits.ngDigitsAfterDecSep  != negDigits.ngDigitsAfterDecSep
                 || posDigits.mdDigitsAfterDecSep != negDigits.mdDigitsAfterDecSep)
                    throw new ArgumentException($"inconsistent positive and negative submasks: numbers of digits around decimal separator: '{posFormat}' {posFormatParsed.DigitsBeforeAfterDecSep}, '{negFormat}' {negFormatParsed.DigitsBeforeAfterDecSep}");

                if (posFormatParsed.IsMulDiv100 != negFormatParsed.IsMulDiv100)
                    throw new ArgumentException($"inconsistent positive and negative submasks: isMulDiv100 (percent multiplied & not): '{posFormat}' {posFormatParsed.IsMulDiv100}, '{negFormat}' {negFormatParsed.IsMulDiv100}");

                string auxNegSign = culture.NumberFormat.NegativeSign;
                if (string.IsNullOrWhiteSpace(auxNegSign) || auxNegSign == "-")
                    auxNegSign = null;

                return new NumericMask.FormatData(
                        posSubMask: new NumericMask.FormatSubMask(
                            formatElements: posFormatParsed.FormatElements,
                            decimalSeparator: posFormatParsed.DecimalSeparator,
                            groupSeparator: posFormatParsed.GroupSeparator,
                            groupSizes: posFormatParsed.GroupSizes
                        ),
                        negSubMask: new NumericMask.FormatSubMask(
                            formatElements: negFormatParsed.FormatElements,
                            decimalSeparator: negFormatParsed.DecimalSeparator,
                            groupSeparator: negFormatParsed.GroupSeparator,
                            groupSizes: negFormatParsed.GroupSizes
                        ),
                        digitsBeforeDotMin: posFormatParsed.DigitsBeforeAfterDecSep.ngDigitsBeforeDecSep,
                        digitsBeforeDotMax: posFormatParsed.DigitsBeforeAfterDecSep.mdDigitsBeforeDecSep,
                        digitsAfterDotMin: posFormatParsed.DigitsBeforeAfterDecSep.ngDigitsAfterDecSep,
                        digitsAfterDotMax: posFormatParsed.DigitsBeforeAfterDecSep.mdDigitsAfterDecSep,
                        isMulDiv100: posFormatParsed.IsMulDiv100,
                        auxNegSign: auxNegSign
                    );
            }

            /// <summary>
            /// Expands standard formats, then splits at the first unescaped ';'. The replacements
            /// turn an escaped backslash and an escaped ';' into other two-character strings of
            /// equal length, so an escaped ';' is not found and the index still points into the
            /// unreplaced string.
            /// </summary>
            public static NumericMask.FormatData Parse(CultureInfo culture, string format) {
                var full = ExpandFormatStrings(culture, format);
                int sepPos = full.Replace("\\\\", "//")
                                 .Replace("\\;", "/:")
                                 .IndexOf(';');
                if (sepPos < 0)
                    return Parse(culture, full, null);
                return Parse(
                    culture,
                    full[..sepPos],
                    full[(sepPos + 1)..]
                );
            }

            /// <summary>
            /// Turns an empty format, or a standard one (C, D, F/G, N, p or P with up to two
            /// precision digits), into an explicit pattern built from the culture's patterns and
            /// digit counts. It adds a negative section in the culture's number negative pattern to
            /// any format lacking ';'. So a custom '0.00' becomes signed, and only an explicit
            /// empty negative section, as in '0.00;', yields an unsigned format.
            /// </summary>
            public static string ExpandFormatStrings(CultureInfo culture, string format) {
                // Integer places are 29 minus the precision, at least 1; all are optional except
                // the last, and they are grouped. '$' is replaced by the culture currency symbol
                // during parsing. With precision 2 this is 26 '#', then ',0', then '.00'. The
                // sections follow CurrencyPositivePattern and CurrencyNegativePattern numbering,
                // with the default arms covering pattern 0.
                string CreateCurrencyFormat(int? precision, CultureInfo culture) {
                    int precisionValue = precision ?? culture.NumberFormat.CurrencyDecimalDigits;
                    int digitsBeforeDot = Math.Max(29 - precisionValue, 1);
                    string posNum = new string('#', digitsBeforeDot - 1) + ",0";
                    if (precisionValue > 0)
                        posNum += "." + new string('0', precisionValue);

                    // Compose a standard positive currency format
                    string posFmt = culture.NumberFormat.CurrencyPositivePattern switch {
                        1 => posNum + "$",
                        2 => "$ " + posNum,
                        3 => posNum + " $",
                        _ => "$" + posNum,
                    };

                    // Compose a standard negative currency format
                    string negFmt = culture.NumberFormat.CurrencyNegativePattern switch {
                        1 => "-$" + posNum,
                        2 => "$-" + posNum,
                        3 => "$" + posNum + "-",
                        4 => "(" + posNum + "$)",
                        5 => "-" + posNum + "$",
                        6 => posNum + "-$",
                        7 => posNum + "$-",
                        8 => "-" + posNum + " $",
                        9 => "-$ " + posNum,
                        10 => posNum + " $-",
                        11 => "$ " + posNum + "-",
                        12 => "$ -" + posNum,
                        13 => posNum + "- $",
                        14 => "($ " + posNum + ")",
                        15 => "(" + posNum + " $)",
                        16 => "$- " + posNum,
                        _ => "($" + posNum + ")",
                    };

                    return posFmt + ";" + negFmt;
                }

                // Same integer sizing and grouping as currency, with NumberDecimalDigits as the
                // default precision; the negative section comes from NumberNegativePattern.
                string CreateNumberFormat(int? precision, CultureInfo culture) {
                    int precisionValue = precision ?? culture.NumberFormat.NumberDecimalDigits;
                    int digitsBeforeDot = Math.Max(29 - precisionValue, 1);
                    string posNum = new string('#', digitsBeforeDot - 1) + ",0";
                    if (precisionValue > 0)
                        posNum += "." + new string('0', precisionValue);

                    return CreateFullNumberFormatFromPositiveFormat(posNum, culture);
                }

                // The default arm covers NumberNegativePattern 0, the parenthesized form.
                string CreateFullNumberFormatFromPositiveFormat(string posNum, CultureInfo culture) {
                    // Compose a standard negative number format
                    string negFmt = culture.NumberFormat.NumberNegativePattern switch {
                        1 => "-" + posNum,
                        2 => "- " + posNum,
                        3 => posNum + "-",
                        4 => posNum + " -",
                        _ => "(" + posNum + ")",
                    };

                    return posNum + ";" + negFmt;
                }

                // 'D' has no fraction. 'D3' requires exactly three integer digits ('000'), while a
                // plain 'D' allows 1 to 29 digits without grouping. The negative section is always
                // a plain '-' prefix.
                string CreateDecimalFormat(int? precision, CultureInfo culture) {
                    int precisionValue = precision ?? 0;
                    string posNum = precisionValue > 0
                                ? new('0', precisionValue)
                                : new string('#', 28) + "0";

                    return posNum + ";-" + posNum;
                }

                // 'F' and 'G' share this pattern: integer places sized as above but ungrouped, all
                // precision decimals mandatory, and a '-' prefix for negatives.
                string CreateFixedPointFormat(int? precision, CultureInfo culture) {
                    int precisionValue = precision ?? culture.NumberFormat.NumberDecimalDigits;
                    int digitsBeforeDot = Math.Max(29 - precisionValue, 1);
                    string posNum = new string('#', digitsBeforeDot - 1) + "0";
                    if (precisionValue > 0)
                        posNum += "." + new string('0', precisionValue);

                    return posNum + ";-" + posNum;
                }

                // 'p' passes '%', so the value is multiplied by 100 for display, while 'P' passes
                // '%%', so it is shown as stored. The default precision is NumberDecimalDigits.
                // Patterns follow PercentPositivePattern and PercentNegativePattern, with the
                // default arms covering pattern 0 of each.
                string CreatePercentFormat(int? precision, CultureInfo culture, string percentSymbol) {
                    int precisionValue = precision ?? culture.NumberFormat.NumberDecimalDigits;
                    int digitsBeforeDot = Math.Max(29 - precisionValue, 1);
                    string posNum = new string('#', digitsBeforeDot - 1) + ",0";
                    if (precisionValue > 0)
                        posNum += "." + new string('0', precisionValue);

                    // Compose a standard positive percent format
                    string posFmt = culture.NumberFormat.PercentPositivePattern switch {
                        1 => posNum + percentSymbol,
                        2 => percentSymbol + posNum,
                        3 => percentSymbol + " " + posNum,
                        _ => posNum + " " + percentSymbol,
                    };

                    // Compose a standard negative percent format
                    string negFmt = culture.NumberFormat.PercentNegativePattern switch {
                        1 => "-" + posNum + percentSymbol,
                        2 => "-" + percentSymbol + posNum,
                        3 => percentSymbol + "-" + posNum,
                        4 => percentSymbol + posNum + "-",

                        5 => posNum + "-" + percentSymbol,
                        6 => posNum + percentSymbol + "-",
                        7 => "-" + percentSymbol + " " + posNum,
                        8 => posNum + " " + percentSymbol + "-",

                        9 => percentSymbol + " " + posNum + "-",
                        10 => percentSymbol + " -" + posNum,
                        11 => posNum + "- " + percentSymbol,

                        _ => "-" + posNum + " " + percentSymbol,
                    };

                    return posFmt + ";" + negFmt;
                }

                // An empty format allows up to 30 grouped integer digits (one mandatory) and up to
                // 30 optional decimals.
                if (string.IsNullOrEmpty(format)) {
                    format = new string('#', 29) + ",0." + new string('#', 30);
                }
                else {
                    if (IsStandardFormat(format, out char formatChar, out int? precision)) {
                        format = formatChar switch {
                            'C' or 'c' => CreateCurrencyFormat(precision, culture),
                            'D' or 'd' => CreateDecimalFormat(precision, culture),
                            'F' or 'G' or 'f' or 'g' => CreateFixedPointFormat(precision, culture),
                            'N' or 'n' => CreateNumberFormat(precision, culture),
                            'p' => CreatePercentFormat(precision, culture, "%"),
                            'P' => CreatePercentFormat(precision, culture, "%%"),
                            _ => format
                        };
                    }
                }

                // Check whether we have the format without ";"
                if (format.Replace("\\\\", "//")
                          .Replace("\\;", "/:")
                          .IndexOf(';') < 0)
                    format = CreateFullNumberFormatFromPositiveFormat(format, culture);

                return format;
            }

            /// <summary>
            /// Renders edit text through a submask and maps edit positions p1 and p2 to display
            /// positions. The edit text must already meet the digit limits, or it throws. startPos
            /// = pointPos - DigitsBeforeDotMax aligns the text's point with the format's point
            /// slot, so slots before the first present digit, where startPos is negative, emit
            /// nothing.
            /// </summary>
            private (string displayText, int dispSelAnchor, int dispCursor)
                DisplayDataCalcCore(FormatSubMask subMask, string editText, int p1, int p2) {
                int pointPos = editText.IndexOf('.');
                bool hasPoint = pointPos >= 0;
                if (!hasPoint)
                    pointPos = editText.Length;

                if (pointPos < DigitsBeforeDotMin)
                    throw new InvalidOperationException("internal error: digitsBeforeDot < DigitsBeforeDotMin");
                if (pointPos > DigitsBeforeDotMax)
                    throw new InvalidOperationException("internal error: digitsBeforeDot > DigitsBeforeDotMax");

                int digitsAfterPoint = hasPoint ? editText.Length - pointPos - 1 : 0;
                if (digitsAfterPoint < DigitsAfterDotMin)
                    throw new InvalidOperationException("internal error: digitsAfterDot < DigitsAfterDotMin");
                if (digitsAfterPoint > DigitsAfterDotMax)
                    throw new InvalidOperationException("internal error: digitsAfterDot > DigitsAfterDotMax");

                var dispTextBuf = new StringBuilder();
                int dispSelAnchor = -1, dispCursor = -1;

                int startPos = pointPos - DigitsBeforeDotMax;

                // Format '#,##0.00' with '1234.50' renders '1,234.50', with the ',' after relIndex
                // 4. '5.00' starts at -3, so three slots stay empty and it renders as '5.00'. Edit
                // caret 1 in '1234.50' maps to display 2, after the separator.
                foreach (string fmtElem0 in subMask.FormatElements) {
                    string fmtElem = fmtElem0;
                    if (fmtElem == null) {
                        if (p1 == startPos && dispSelAnchor < 0)
                            dispSelAnchor = dispTextBuf.Length;
                        if (p2 == startPos && dispCursor < 0)
                            dispCursor = dispTextBuf.Length;

                        // For text with a hidden point, startPos equals the text length at the
                        // point slot, so nothing is emitted there.
                        if (startPos >= 0 && startPos < editText.Length) {
                            int relIndex = pointPos - startPos;
                            if (relIndex == 0)
                                dispTextBuf.Append(subMask.DecimalSeparator);
                            else {
                                dispTextBuf.Append(editText[startPos]);
                                if (subMask.GetIsGroupSeparatorAfterDotRelIndex(relIndex))
                                    dispTextBuf.Append(subMask.GroupSeparator);
                            }
                        }

                        startPos++;
                        // A position equal to the text length is recorded right after the last
                        // character and before any trailing literal, so the caret stays next to
                        // the digits.
                        if (startPos == editText.Length) {
                            if (p1 == startPos && dispSelAnchor < 0)
                                dispSelAnchor = dispTextBuf.Length;
                            if (p2 == startPos && dispCursor < 0)
                                dispCursor = dispTextBuf.Length;
                        }
                    }
                    else {
                        dispTextBuf.Append(fmtElem);
                    }
                }

                string displayText = dispTextBuf.ToString();
                dispTextBuf.Clear();

                // Positions that were never matched fall back to the display end.
                if (dispSelAnchor < 0)
                    dispSelAnchor = displayText.Length;
                if (dispCursor < 0)
                    dispCursor = displayText.Length;

                return (displayText, dispSelAnchor, dispCursor);
            }

            /// <summary>
            /// Reverse mapping: walks the same slots while measuring display widths. Each display
            /// position gets the edit index of the first present slot whose display start is at or
            /// after it. A position inside a literal or group separator therefore snaps to the
            /// following digit: display 1 and 2 in '1,234.50' both map to edit 1. Anything past the
            /// last slot maps to the text end.
            /// </summary>
            private (int editSelAnchor, int editCursor)
                CalcEditTextPositionsCore(FormatSubMask subMask, string editText, int displayTextPos1, int displayTextPos2) {
                int pointPos = editText.IndexOf('.');
                bool hasPoint = pointPos >= 0;
                if (!hasPoint)
                    pointPos = editText.Length;

                if (pointPos < DigitsBeforeDotMin)
                    throw new InvalidOperationException("internal error: digitsBeforeDot < DigitsBeforeDotMin");
                if (pointPos > DigitsBeforeDotMax)
                    throw new InvalidOperationException("internal error: digitsBeforeDot > DigitsBeforeDotMax");

                int digitsAfterPoint = hasPoint ? editText.Length - pointPos - 1 : 0;
                if (digitsAfterPoint < DigitsAfterDotMin)
                    throw new InvalidOperationException("internal error: digitsAfterDot < DigitsAfterDotMin");
                if (digitsAfterPoint > DigitsAfterDotMax)
                    throw new InvalidOperationException("internal error: digitsAfterDot > DigitsAfterDotMax");

                int dispTextPos = 0;
                int editSelAnchor = -1, editCursor = -1;

                int startPos = pointPos - DigitsBeforeDotMax;

                foreach (string fmtElem0 in subMask.FormatElements) {
                    // Once every character has been placed, the remaining positions resolve to the
                    // end below.
                    if (startPos >= editText.Length)
                        break;
                    string fmtElem = fmtElem0;
                    if (fmtElem != null) {
                        dispTextPos += fmtElem.Length;
                    }
                    else {
                        if (startPos >= 0) {
                            if (editSelAnchor < 0 && displayTextPos1 <= dispTextPos) {
                                editSelAnchor = startPos;
                                if (editCursor >= 0)
                                    break;
                            }
                            if (editCursor < 0 && displayTextPos2 <= dispTextPos) {
                                editCursor = startPos;
                                if (editSelAnchor >= 0)
                                    break;
                            }

                            int relIndex = pointPos - startPos;
                            if (relIndex == 0)
                                dispTextPos += subMask.DecimalSeparator.Length;
                            else {
                                dispTextPos++;
                                if (subMask.GetIsGroupSeparatorAfterDotRelIndex(relIndex))
                                    dispTextPos += subMask.GroupSeparator.Length;
                            }
                        }

                        startPos++;
                    }
                }

                if (editSelAnchor < 0)
                    editSelAnchor = editText.Length;
                if (editCursor < 0)
                    editCursor = editText.Length;

                return (editSelAnchor, editCursor);
            }


            /// <summary>
            /// A negative state needs the negative section; asking for it on an unsigned format
            /// throws.
            /// </summary>
            private FormatSubMask GetSubMaskOrThrow(bool isNeg) =>
                isNeg
                    ? NegSubMask ?? throw new InvalidOperationException("no formatter for negative values")
                    : PosSubMask;

            public (string displayText, int dispSelAnchor, int dispCursor) CalcDisplayData(bool isNeg, string source, int p1, int p2) {
                var subMask = GetSubMaskOrThrow(isNeg);
                return DisplayDataCalcCore(subMask, source, p1, p2);
            }

            public (int editSelAnchor, int editCursor) CalcEditTextPositions(bool isNeg, string editText, int displayTextPos1, int displayTextPos2) {
                var subMask = GetSubMaskOrThrow(isNeg);
                return CalcEditTextPositionsCore(subMask, editText, displayTextPos1, displayTextPos2);
            }

            /// <summary>
            /// Literal text that follows another literal joins it, so a currency symbol and the
            /// space after it form one element; after a slot (null), a new element starts.
            /// </summary>
            internal static void AddNextString(List<string> elements, string nextString) {
                int count = elements.Count;
                if (count > 0) {
                    string lastElem = elements[count - 1];
                    if (lastElem != null) {
                        elements[count - 1] = lastElem + nextString;
                        return;
                    }
                }
                elements.Add(nextString);
            }

            /// <summary>
            /// Accepts one character followed by up to two digits, such as 'N2' or 'p'. The first
            /// character is not restricted here, and the switch in ExpandFormatStrings returns
            /// unrecognized ones unchanged.
            /// </summary>
            internal static bool IsStandardFormat(string format, out char formatChar, out int? precision) {
                if (format.Length >= 1 && format.Length <= 3) {
                    if (format.Skip(1).All(c => c >= '0' && c <= '9')) {
                        formatChar = format[0];
                        if (format.Length == 1)
                            precision = null;
                        else
                            precision = int.Parse(format.AsSpan(1), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        return true;
                    }
                }

                formatChar = default;
                precision = null;
                return false;
            }
        }

        /// <summary>
        /// Currency and PercentDivMul100 select the culture's currency or percent separators, and
        /// PercentDivMul100 also sets IsMulDiv100; Generic and PercentAsIs use the number
        /// separators.
        /// </summary>
        private enum FormatSubMaskKind {
            Generic,
            Currency,
            PercentDivMul100,
            PercentAsIs,
        }
    }
}
