/*
 * Turns a .NET date and time format string into an ordered list of literal, editable and read-only
 * parts for a date/time mask, and renders a mask state back into text. Parse resolves the culture.
 * ExpandPattern replaces a one-letter standard specifier or a "%x" pattern with a custom pattern,
 * and ParseExpandedPattern splits that pattern into parts. The constructor records where the first
 * editable, day, month and year parts are. GetDisplayData and GetSelectionDisplayData walk the
 * same parts with FormatPart and FormatActivePart, so both lay out identical text, including the
 * pending-input markers. Month names and AM/PM designators come from the culture's
 * DateTimeFormatInfo, and the AM/PM arrays are built once and cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal
{
    partial class DtMaskPatternInfo {
        /// <summary>
        /// Parts in pattern order. Every partIndex argument below indexes this array, so an index
        /// outside it throws.
        /// </summary>
        public DtMaskPatternPart[] Parts { get; }
        /// <summary>
        /// Null when the pattern has no editable part. The constructor sets this and the other
        /// index properties.
        /// </summary>
        public int? FirstEditablePartIndex { get; }
        public int? LastEditablePartIndex { get; }
        /// <summary>
        /// Counts only editable 'd' groups of one or two letters. "ddd" and "dddd" become read-only
        /// parts and leave this null. When it is set, month names are shown in genitive form.
        /// </summary>
        public int? FirstDayPartIndex { get; }
        public int? FirstMonthPartIndex { get; }
        public int? FirstYearPartIndex { get; }
        /// <summary>
        /// The culture's DateTimeFormat, used for dt.ToString, month names and AM/PM designators.
        /// </summary>
        public DateTimeFormatInfo FormatInfo { get; }
        /// <summary>
        /// Chosen by GetCalendar. FormatPart reads the month and the hour from it.
        /// </summary>
        public Calendar Calendar { get; }
        /// <summary>
        /// Only Parenthesis and Brackets add a marker character. Both display methods read this
        /// while laying out text, so they stay in step.
        /// </summary>
        public DtMaskPendingChangesHighlightMode PendingChangesHighlightMode { get; set; }

        /// <summary>
        /// Reached only through ParseExpandedPattern. One pass over the parts fills the index
        /// properties. For example, [dd, "/", MM, "/", yyyy] gives first editable 0, last editable
        /// 4, day 0, month 2 and year 4.
        /// </summary>
        DtMaskPatternInfo(DateTimeFormatInfo formatInfo, Calendar calendar, DtMaskPatternPart[] parts) {
            Parts = parts;
            FormatInfo = formatInfo;
            Calendar = calendar;
            for(var i = 0; i < Parts.Length; i++) {
                if(TryGetEditablePart(i, out var editablePart)) {
                    // ??= keeps the first hit, while LastEditablePartIndex is overwritten on every
                    // editable part.
                    FirstEditablePartIndex ??= i;
                    LastEditablePartIndex = i;
                    // Groups such as 'H' or 'm' affect only the first and last editable index.
                    // Here continue just moves on to the next part.
                    switch(editablePart.GroupChar) {
                        case 'M':
                            FirstMonthPartIndex ??= i;
                            continue;
                        case 'd':
                            FirstDayPartIndex ??= i;
                            continue;
                        case 'y':
                            FirstYearPartIndex ??= i;
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the pattern used when the caller gives none. ExpandPattern then expands the
        /// three single-letter results. An unknown kind throws.
        /// </summary>
        static string GetDefaultFormatPattern(DtMaskKind kind, DateTimeFormatInfo formatInfo) {
            switch(kind) {
                case DtMaskKind.DateTime:
                    return "G";
                case DtMaskKind.DateOnly:
                    return "d";
                case DtMaskKind.TimeOnly:
                    return "t";
                case DtMaskKind.DateTimeOffset:
                    // "G" would expand to date and time with no offset. The offset kind therefore
                    // gets an explicit pattern ending in " zzz", which the parser turns into an
                    // editable offset part.
                    return formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern + " zzz";
                default:
                    throw new NotImplementedException($"internal error: '{kind}'");
            }
        }
        /// <summary>
        /// Maps a standard format letter to a custom pattern for the kind. It returns false where
        /// the letter has no meaning for that kind, for example "d" or "D" for TimeOnly. A false
        /// result leaves the letter to be parsed as a custom pattern.
        /// </summary>
        private static bool TryExpandPattern(DtMaskKind kind, CultureInfo cultureInfo, char standardFormatSymbol, out string? expanded) {
            string? Expand(char standardFormatSymbol) {
                var formatInfo = cultureInfo.DateTimeFormat;
                switch (standardFormatSymbol) {
                    case 'd':
                        return kind == DtMaskKind.TimeOnly ? null : formatInfo.ShortDatePattern;
                    case 'D':
                        return kind == DtMaskKind.TimeOnly ? null : formatInfo.LongDatePattern;
                    case 'f':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.LongDatePattern + " " + formatInfo.ShortTimePattern;
                            default:
                                return null;
                        }
                    case 'F':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.FullDateTimePattern;
                            default:
                                return null;
                        }
                    case 'g':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern;
                            default:
                                return null;
                        }
                    case 'G':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern;
                            default:
                                return null;
                        }
                    case 'm':
                    case 'M':
                        return kind == DtMaskKind.TimeOnly ? null : formatInfo.MonthDayPattern;
                    case 'o':
                    case 'O':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                                // For DateTime the round-trip pattern ends in K, which is parsed
                                // as a read-only part. For DateTimeOffset it ends in zzz, which is
                                // parsed as an editable offset.
                                return "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";
                            case DtMaskKind.DateTimeOffset:
                                return "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffzzz";
                            default:
                                return null;
                        }
                    case 'r':
                    case 'R':
                        switch(kind) {
                            case DtMaskKind.DateOnly:
                                return "ddd, dd MMM yyyy";
                            case DtMaskKind.TimeOnly:
                                return "HH':'mm':'ss";
                            default:
                                // The default branch covers DateTime and DateTimeOffset, which use
                                // the culture's RFC1123 pattern.
                                return formatInfo.RFC1123Pattern;
                        }
                    case 's':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.SortableDateTimePattern;
                            default:
                                return null;
                        }
                    case 'u':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                                // Only DateTime expands "u"; every other kind gets false.
                                return formatInfo.UniversalSortableDateTimePattern;
                            default:
                                return null;
                        }
                    case 't':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.TimeOnly:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.ShortTimePattern;
                            default:
                                return null;
                        }
                    case 'T':
                        switch(kind) {
                            case DtMaskKind.DateTime:
                            case DtMaskKind.TimeOnly:
                            case DtMaskKind.DateTimeOffset:
                                return formatInfo.LongTimePattern;
                            default:
                                return null;
                        }
                    case 'y':
                    case 'Y':
                        return kind == DtMaskKind.TimeOnly ? null : formatInfo.YearMonthPattern;
                    default:
                        return null;
                }
            }

            var res = Expand(standardFormatSymbol);
            if(res == null) {
                expanded = null;
                return false;
            }
            expanded = res;
            return true;
        }
        /// <summary>
        /// Resolves the pattern that is actually parsed. Null or empty falls back to
        /// GetDefaultFormatPattern. A single expandable letter such as "d" becomes the culture's
        /// short date pattern. "%d" becomes the custom pattern "d". Anything else, such as "dd",
        /// passes through unchanged.
        /// </summary>
        internal static string ExpandPattern(DtMaskKind kind, CultureInfo cultureInfo, string? pattern) {
            var actualPattern = string.IsNullOrEmpty(pattern) ? GetDefaultFormatPattern(kind, cultureInfo.DateTimeFormat) : pattern;
            // A single letter that does not expand, such as "H", is returned as is and parsed as a
            // one-letter custom pattern.
            if(actualPattern.Length == 1 && TryExpandPattern(kind, cultureInfo, actualPattern[0], out var expanded))
                return expanded;
            // The percent sign forces a one-letter custom pattern. Stripping it here means the
            // parser never sees it.
            if(actualPattern.Length == 2 && actualPattern[0] == '%')
                return actualPattern.Substring(1);
            return actualPattern;
        }
        internal static DtMaskPatternInfo Parse(DtMaskKind kind, CultureInfo cultureInfo, string? pattern) {
            return ParseExpandedPattern(kind, cultureInfo, ExpandPattern(kind, cultureInfo, pattern));
        }
        /// <summary>
        /// A null CultureInfo on the arguments falls back to the current culture. An
        /// ArgumentException from a malformed pattern propagates to the caller.
        /// </summary>
        public static DtMaskPatternInfo? Parse(DtMaskCreationArgsBase args) {
            return Parse(args.Kind, args.CultureInfo ?? CultureInfo.CurrentCulture, args.FormatString);
        }
        /// <summary>
        /// Prefers a GregorianCalendar. It tries the calendar the culture formats with, then the
        /// culture's default calendar, then the first Gregorian one among its optional calendars,
        /// and otherwise uses the invariant culture's calendar.
        /// </summary>
        static Calendar GetCalendar(CultureInfo ci) {
            bool IsGood(Calendar cal) => cal is GregorianCalendar;

            if(IsGood(ci.DateTimeFormat.Calendar))
                return ci.DateTimeFormat.Calendar;
            if(IsGood(ci.Calendar))
                return ci.Calendar;
            if(ci.OptionalCalendars.FirstOrDefault(IsGood) is var optional and not null)
                return optional;
            return CultureInfo.InvariantCulture.Calendar;
        }
        /// <summary>
        /// Reads the pattern one character at a time. A run of one format letter becomes a single
        /// group part; its length is capped per letter, but the whole run is consumed. Separators,
        /// quoted text, escaped characters and letters that do not apply to the kind are buffered
        /// and merged into one literal part between groups.
        /// </summary>
        static DtMaskPatternInfo ParseExpandedPattern(DtMaskKind kind, CultureInfo culture, string pattern) {
            var pattern1 = pattern;
            var formatInfo = culture.DateTimeFormat;
            var parts = new List<DtMaskPatternPart>();
            var reader = new StringReader(pattern);
            StringBuilder? literalsBuff = null;
            // Kept outside the loop because the local helpers below read nextRead and ch of the
            // current group. They must therefore be called right after the group's first letter is
            // read.
            int nextRead;
            char ch;
            while(true) {
                nextRead = reader.Read();
                if(nextRead == -1)
                    break;
                ch = (char)nextRead;
                switch(ch) {
                    case 'y':
                    case 'M':
                        // Date letters in a TimeOnly pattern break out of the switch and end up as
                        // literal text. Time letters in a DateOnly pattern are handled the same
                        // way.
                        if(kind == DtMaskKind.TimeOnly)
                            break;
                        // Year and month runs are capped at four letters. "yyyyy" consumes five
                        // characters and yields an editable group of four.
                        AppendEditableSimilarCharGroup(4);
                        continue;
                    case 'd':
                        if(kind == DtMaskKind.TimeOnly)
                            break;
                        {
                            var repeatCount = CountRepeatsAndAdv(ref reader, nextRead);
                            // One or two 'd' letters are an editable day number. Three or more are
                            // a weekday name, shown read-only with the count capped at four.
                            if(repeatCount > 2)
                                Append(new DtMaskPatternPart.ReadOnlyFormattablePart(ch, Math.Min(repeatCount, 4)));
                            else
                                Append(new DtMaskPatternPart.EditablePart(ch, repeatCount));

                            continue;
                        }
                    case 'g':
                        if(kind == DtMaskKind.TimeOnly)
                            break;
                        // Era letters are display-only, capped at two.
                        AppendReadOnlySimilarCharGroup(2);
                        continue;
                    case '/':
                        if(kind == DtMaskKind.TimeOnly)
                            break;
                        // '/' is replaced by the culture's date separator, and ':' below by its
                        // time separator, both as literal text.
                        OnDateSeparatorChar();
                        continue;
                    case 'h':
                    case 'H':
                    case 'm':
                    case 's':
                    case 't':
                        if(kind == DtMaskKind.DateOnly)
                            break;
                        AppendEditableSimilarCharGroup(2);
                        continue;
                    case 'f':
                    case 'F':
                        if(kind == DtMaskKind.DateOnly)
                            break;
                        // Fraction-of-second runs are capped at seven digits.
                        AppendEditableSimilarCharGroup(7);
                        continue;
                    case ':':
                        if(kind == DtMaskKind.DateOnly)
                            break;
                        OnTimeSeparatorChar();
                        continue;
                    // An offset is display-only for DateTime, editable for DateTimeOffset, and
                    // literal text for the other kinds.
                    case 'z':
                        if(kind == DtMaskKind.DateTime) {
                            AppendReadOnlySimilarCharGroup(3);
                            continue;
                        }
                        if(kind == DtMaskKind.DateTimeOffset) {
                            AppendEditableSimilarCharGroup(3);
                            continue;
                        }
                        break;
                    case 'K':
                        if(kind == DtMaskKind.DateTime) {
                            // A run of K is consumed and stored as one read-only K part.
                            AppendReadOnlySimilarCharGroup(1);
                            continue;
                        }
                        if(kind == DtMaskKind.DateTimeOffset) {
                            // For DateTimeOffset, a run of K is consumed and replaced by an
                            // editable three-letter 'z' part, so it is edited like "zzz".
                            CountRepeatsAndAdv(ref reader, nextRead);
                            Append(new DtMaskPatternPart.EditablePart('z', 3));
                            continue;
                        }
                        break;
                    case '\\':
                        // The character after a backslash is literal even if it is a format
                        // letter. A backslash at the end of the pattern throws.
                        var escaped = reader.Read();
                        if(escaped == -1)
                            throw new ArgumentException($"Incorrect pattern '{pattern1}'. Character expected after '{ch}'.");
                        AppendLiteralChar((char)escaped);
                        continue;
                    // Everything up to the matching quote of the same kind is literal. A doubled
                    // quote inside yields one quote character, so 'o''clock' gives the literal
                    // o'clock. A missing closing quote throws.
                    case '\'':
                    case '"':
                        var quotaChar = ch;
                        while(true) {
                            var literalChRead = reader.Read();
                            if(literalChRead == -1)
                                throw new ArgumentException($"Incorrect pattern '{pattern1}'. Unbalansed quota ({quotaChar}).");
                            var literalCh = (char)literalChRead;
                            if(literalCh == quotaChar) {
                                // The second quote of a pair is consumed here. The first then
                                // falls through and is appended as text.
                                if(reader.Peek() == literalChRead)
                                    reader.Read();
                                else
                                    break;
                            }
                            AppendLiteralChar(literalCh);
                        }
                        continue;
                }
                AppendLiteralChar(ch);
            }
            // Flushes trailing literal text, which no later group part would flush.
            FlushLiterals();
            return new DtMaskPatternInfo(formatInfo, GetCalendar(culture), parts.ToArray());

            void Append(DtMaskPatternPart newPart) {
                // Pending literal text must be emitted before the group so that the parts keep
                // pattern order.
                FlushLiterals();
                parts.Add(newPart);
            }
            void OnDateSeparatorChar() {
                AppendLiterals(formatInfo.DateSeparator);
            }
            void OnTimeSeparatorChar() {
                AppendLiterals(formatInfo.TimeSeparator);
            }
            void AppendLiterals(string str) {
                // Append with buffering!
                literalsBuff ??= new();
                literalsBuff.Append(str);
            }
            void AppendLiteralChar(char ch) {
                literalsBuff ??= new();
                literalsBuff.Append(ch);
            }
            // ch is the group letter read by the main loop. The run length counts that letter plus
            // every identical letter after it.
            void AppendReadOnlySimilarCharGroup(int actualGroupLenCeiling = int.MaxValue) {
                var groupLen = CountRepeatsAndAdv(ref reader, nextRead);
                Append(new DtMaskPatternPart.ReadOnlyFormattablePart(ch, Math.Min(groupLen, actualGroupLenCeiling)));
            }
            void AppendEditableSimilarCharGroup(int actualGroupLenCeiling = int.MaxValue) {
                var groupLen = CountRepeatsAndAdv(ref reader, nextRead);
                Append(new DtMaskPatternPart.EditablePart(ch, Math.Min(groupLen, actualGroupLenCeiling)));
            }
            // An empty buffer adds no part, so adjacent groups such as "HHmm" get no empty literal
            // between them.
            void FlushLiterals() {
                if(literalsBuff?.Length > 0) {
                    parts.Add(new DtMaskPatternPart.LiteralPart(literalsBuff.ToString()));
                    literalsBuff.Clear();
                }
            }
        }
        /// <summary>
        /// Maps a text selection to the editable part that should be highlighted. Anchor and cursor
        /// are positions in the text GetDisplayData builds. A true first value with a null index
        /// means the whole text is meant. That happens when the state is null, a position is
        /// negative or outside the text, or the selection covers everything.
        /// </summary>
        public (bool renderWholeText, int? formatSelectedIndex) GetSelectionDisplayData(DateTimeMaskState state, int anchor, int cursor) {
            if(state.IsNull || anchor < 0 || cursor < 0)
                return (true, null);
            var dt = state.Value.GetValueOrDefault();
            var activePartIndex = state.ActivePartIndex;
            var shouldBeginHighlight = false;
            int? firstIndex = null;
            int? lastIndex = null;
            var minIndex = Math.Min(anchor, cursor);
            var maxIndex = Math.Max(anchor, cursor);
            var startStringIndex = 0;
            // Each part spans from its start to its end position, both inclusive, in the rebuilt
            // text. The walk stops once the spans pass the larger position, so later parts are
            // never measured.
            for(var i = 0; i < Parts.Length && startStringIndex <= maxIndex; i++) {
                var saveFormatStringIndex = startStringIndex;
                // The opening marker counts toward the active part's span. The closing marker
                // below counts toward the span of the first editable part at or after it, matching
                // what GetDisplayData appends. Changing the markers in one method means changing
                // them in the other.
                if(activePartIndex == i) {
                    if(state.UnapplyableInput)
                        switch(PendingChangesHighlightMode) {
                            case DtMaskPendingChangesHighlightMode.Parenthesis:
                                startStringIndex += 1;
                                break;
                            case DtMaskPendingChangesHighlightMode.Brackets:
                                startStringIndex += 1;
                                break;
                        }
                    shouldBeginHighlight = true;
                }
                var partStr =
                    state.InputLength != null && state.ActivePartIndex == i ?
                    FormatActivePart(i, state.InputValue, state.InputLength.Value) :
                    FormatPart(i, dt, state.UnapplyableInput);
                startStringIndex += partStr.Length;

                var isEditable = IsEditable(i);
                if(isEditable && shouldBeginHighlight) {
                    shouldBeginHighlight = false;

                    if(state.UnapplyableInput)
                        switch(PendingChangesHighlightMode) {
                            case DtMaskPendingChangesHighlightMode.Parenthesis:
                                startStringIndex += 1;
                                break;
                            case DtMaskPendingChangesHighlightMode.Brackets:
                                startStringIndex += 1;
                                break;
                        }
                }
                // A position on the boundary between two parts lies in both spans. The later part
                // wins when the selection runs forward, or when the caret is collapsed and the
                // later part is editable. Example: with a two-character day part, a one-character
                // literal and then a month part, a caret at 2 stays on the day, while a caret at 3
                // moves to the month.
                if(saveFormatStringIndex <= anchor && anchor <= startStringIndex && (firstIndex == null || (cursor > anchor || cursor == anchor && isEditable))) {
                    firstIndex = i;
                }
                // The cursor end follows the same rule. It moves to the later part on a boundary
                // when the selection runs backward or is collapsed on an editable part.
                if(saveFormatStringIndex <= cursor && cursor <= startStringIndex && (lastIndex == null || anchor > cursor || anchor == cursor && isEditable)) {
                    lastIndex = i;
                }
            }
            // The whole-text test holds only when the selection runs from 0 to the end of the
            // text, because only then does the walk reach the end.
            if(minIndex == 0 && maxIndex == startStringIndex || lastIndex == null || firstIndex == null) {
                return (true, null);
            }
            // A pattern without editable parts returns false with no index.
            if(FirstEditablePartIndex == null)
                return (false, null);
            // The cursor's part is preferred, then the anchor's part, then the first editable part
            // between them. After that comes the nearest editable part before the lower one, and
            // finally the nearest one after the higher one.
            if(IsEditable(lastIndex.Value))
                return (false, lastIndex);
            if(IsEditable(firstIndex.Value))
                return (false, firstIndex);
            var n1 = Math.Min(lastIndex.Value, firstIndex.Value);
            var n2 = Math.Max(lastIndex.Value, firstIndex.Value);
            for(var i = n1 + 1; i < n2; i++) {
                if(IsEditable(i))
                    return (false, i);
            }
            for(var i = n1 - 1; i >= 0; i--) {
                if(IsEditable(i))
                    return (false, i);
            }
            for(var i = n2 + 1; i < Parts.Length; i++) {
                if(IsEditable(i))
                    return (false, i);
            }
            return (false, FirstEditablePartIndex);
        }
        /// <summary>
        /// Builds the mask text from the formatted parts, plus the range to select. That range runs
        /// from the start of the active part to the end of the first editable part at or after it.
        /// A null state gives empty text. When no part is active, the range stays 0 to 0 unless
        /// IsSelectAll is set.
        /// </summary>
        public (string text, int selectionStart, int selectionEnd) GetDisplayData(DateTimeMaskState state) {
            if(state.IsNull) {
                return ("", 0, 0);
            }
            var dt = state.Value.GetValueOrDefault();
            var activePartIndex = state.ActivePartIndex;
            var shouldBeginHighlight = false;
            var sb = new StringBuilder();
            var startSelection = 0;
            var endSelection = 0;
            for(var i = 0; i < Parts.Length; i++) {
                if(activePartIndex == i) {
                    // Pending input that cannot be applied wraps the active part in parentheses or
                    // brackets; any other mode adds no marker. The selection starts after the
                    // opening marker and ends before the closing one.
                    if(state.UnapplyableInput)
                        switch(PendingChangesHighlightMode) {
                            case DtMaskPendingChangesHighlightMode.Parenthesis:
                                sb.Append("(");
                                break;
                            case DtMaskPendingChangesHighlightMode.Brackets:
                                sb.Append("[");
                                break;
                        }
                    shouldBeginHighlight = true;
                    startSelection = sb.Length;
                }
                // While the user is typing into the active part, its text comes from the typed
                // value and digit count rather than from the stored date.
                if(state.InputLength != null && state.ActivePartIndex == i)
                    sb.Append(FormatActivePart(i, state.InputValue, state.InputLength.Value));
                else
                    sb.Append(FormatPart(i, dt, state.UnapplyableInput));

                if(shouldBeginHighlight && IsEditable(i)) {
                    endSelection = sb.Length;
                    shouldBeginHighlight = false;
                    if(state.UnapplyableInput)
                        switch(PendingChangesHighlightMode) {
                            case DtMaskPendingChangesHighlightMode.Parenthesis:
                                sb.Append(")");
                                break;
                            case DtMaskPendingChangesHighlightMode.Brackets:
                                sb.Append("]");
                                break;
                        }
                }
            }
            // Select-all covers the whole text, markers included.
            if(state.IsSelectAll) {
                startSelection = 0;
                endSelection = sb.Length;
            }
            return (sb.ToString(), startSelection, endSelection);
        }
        /// <summary>
        /// Genitive names are the forms used next to a day number. FormatActivePart asks for them
        /// whenever the pattern has an editable day part.
        /// </summary>
        public string[] GetMonthArr(bool isGenetive) {
            return isGenetive ? FormatInfo.MonthGenitiveNames : FormatInfo.MonthNames;
        }
        public string[] GetAbbreviatedMonthArr(bool isGenetive) {
            return isGenetive ? FormatInfo.AbbreviatedMonthGenitiveNames : FormatInfo.AbbreviatedMonthNames;
        }
        /// <summary>
        /// Built by CreateAmPmFullArr on first use and reused afterwards.
        /// </summary>
        string[]? amPmFull;
        public string[] GetAmPmFullArr() {
            return amPmFull ?? (amPmFull = CreateAmPmFullArr());
        }
        string[] CreateAmPmFullArr() {
            var am = FormatInfo.AMDesignator;
            var pm = FormatInfo.PMDesignator;
            // When both designators are equal, for example both empty, distinct suffixes are added
            // so that entries 0 and 1 can be told apart.
            if(am == pm) {
                am += "<☼";
                pm += ">☼";
            }
            return new string [] { am, pm };
        }
        string[]? amPmShort;
        public string[] GetAmPmAbbreviatedArr() {
            return amPmShort ?? (amPmShort = CreateAmPmAbbreviatedArr());
        }
        /// <summary>
        /// Produces the shortest prefixes that tell the two designators apart: each keeps the
        /// shared prefix plus its first differing character. "AM" and "PM" give "A" and "P". If one
        /// designator is a prefix of the other, such as "a" and "ab", the shorter stays whole and
        /// the longer keeps one extra character.
        /// </summary>
        string[] CreateAmPmAbbreviatedArr() {
            var ampm = GetAmPmFullArr();
            var am = ampm[0];
            var pm = ampm[1];
            var abamLgth = "";
            var abpmLgth = "";
            for(int i = 0; ; i++) {
                bool isAmEnd = i >= am.Length;
                bool isPmEnd = i >= pm.Length;
                if(isAmEnd && isPmEnd)
                    return new string [] { abamLgth + "<", abpmLgth + ">" };
                if(isAmEnd)
                    return new string [] { abamLgth, abpmLgth + pm[i] };
                if(isPmEnd)
                    return new string [] { abamLgth + am[i], abpmLgth };
                if(am[i] != pm[i])
                    return new string [] { abamLgth + am[i], abpmLgth + pm[i] };
                abamLgth += am[i];
                abpmLgth += pm[i];
            }
        }
        /// <summary>
        /// Text of one part for a stored value: a literal part gives its literal; month names and
        /// AM/PM come from the same arrays as FormatActivePart, so typed and stored text match;
        /// every other part uses its own format string. The pending-input flag does not change
        /// the text of a part (its markers are added by the callers).
        /// </summary>
        public string FormatPart(int partIndex, DateTime dt, bool unapplyableInput) {
            switch(Parts[partIndex]) {
                case DtMaskPatternPart.LiteralPart literal:
                    return literal.Literal;
                case DtMaskPatternPart.GroupPart group:
                    if(group is DtMaskPatternPart.EditablePart && group.GroupChar == 'M' && group.GroupCount > 2)
                        return FormatActivePart(partIndex, Calendar.GetMonth(dt), 0);
                    if(group is DtMaskPatternPart.EditablePart && group.GroupChar == 't')
                        return FormatActivePart(partIndex, Calendar.GetHour(dt) < 12 ? 0 : 1, 0);
                    // Numeric and read-only parts format the whole DateTime with the group's own
                    // format string.
                    return dt.ToString(group.FormatString, FormatInfo);
            }
            // Reached only by a part that is neither a literal nor a group.
            return string.Empty;
        }
        /// <summary>
        /// Formats an editable part from a number. digits is the typed or stored value, and
        /// noOfDigitsEntered is how many digits the user has typed so far, where 0 means none.
        /// </summary>
        string FormatActivePart(int partIndex, int digits, int noOfDigitsEntered) {
            var editable = GetEditablePart(partIndex);
            switch(editable.GroupChar) {
                case 'M':
                    if(editable.GroupCount > 2 && digits >= 1 && digits <= 12) {
                        // Month names are genitive when the pattern also has an editable day, and
                        // abbreviated for three letters. A value outside 1 to 12, such as a
                        // half-typed 0, falls through to plain digits.
                        var daySpecifiedExternally = FirstDayPartIndex != null;
                        return editable.GroupCount == 3 ? GetAbbreviatedMonthArr(daySpecifiedExternally)[digits - 1] : GetMonthArr(daySpecifiedExternally)[digits - 1];
                    }
                    break;
                case 't':
                    // A single 't' takes the abbreviated AM/PM text; two take the full designator.
                    if(digits is >= 0 and <= 1)
                        return editable.GroupCount == 1 ? GetAmPmAbbreviatedArr()[digits] : GetAmPmFullArr()[digits];
                    break;
            }
            // Digits use the invariant culture, so they are formatted the same way whatever the
            // mask's culture.
            var str = digits.ToString(CultureInfo.InvariantCulture);
            var minDigs = editable.GetMinDigits();
            // Typed digits are zero-padded to the number of digits typed. An untouched zero in a
            // month, day, 'h' or year part gets no padding zeros. Any other untouched value is
            // padded to the minimum digit count. With GetMinDigits at 2: 5 with one digit typed
            // gives a figure space plus "5", an untouched 5 gives "05", and an untouched 0 day
            // gives a figure space plus "0".
            var actualLen = (noOfDigitsEntered > 0 || (digits == 0 && editable.GroupChar is 'M' or 'd' or 'h' or 'y')) ? noOfDigitsEntered : minDigs;
            var zerosToInsert = actualLen - str.Length;
            if(zerosToInsert > 0)
                str = new string('0', zerosToInsert) + str;
            // Any shortfall against the minimum is filled with figure spaces on the left, so the
            // part keeps its width.
            var figureSpacesCount = minDigs - str.Length;
            return figureSpacesCount <= 0 ? str : new string(FigureSpace, figureSpacesCount) + str;
        }
        public bool IsEditable(int partIndex) {
            return Parts[partIndex] is DtMaskPatternPart.EditablePart;
        }
        /// <summary>
        /// Casts without a check, so an index of a non-editable part throws InvalidCastException.
        /// TryGetEditablePart is the checked form.
        /// </summary>
        public DtMaskPatternPart.EditablePart GetEditablePart(int partIndex) {
            return (DtMaskPatternPart.EditablePart)Parts[partIndex];
        }
        public bool TryGetEditablePart(int partIndex, out DtMaskPatternPart.EditablePart editablePart) {
            if(Parts[partIndex] is DtMaskPatternPart.EditablePart ep) {
                editablePart = ep;
                return true;
            }
            editablePart = null;
            return false;
        }
        /// <summary>
        /// Counts the character already read plus each identical character after it, consuming
        /// them, so the result is at least 1. For "MMM-", called after the first M, it returns 3
        /// and leaves the reader on '-'.
        /// </summary>
        static int CountRepeatsAndAdv(ref StringReader reader, int nextReadCh) {
            var repeatCount = 1;
            while(repeatCount < int.MaxValue && reader.Peek() == nextReadCh) {
                repeatCount++;
                reader.Read();
            }
            return repeatCount;
        }

        const string UnsureWeekdayText = "?";
        /// <summary>
        /// Padding for numeric parts. Unicode defines the figure space as the width of a digit, so
        /// a partly typed number keeps its width.
        /// </summary>
        const char FigureSpace = '\u2007';
    }
}
