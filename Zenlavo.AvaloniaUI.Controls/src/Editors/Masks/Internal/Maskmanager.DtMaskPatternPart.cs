/*
 * Describes one parsed piece of a date/time mask pattern: either fixed literal text or a run of
 * one repeated format character with its repeat count. Group parts also carry a .NET custom format
 * string for that run. Read-only groups only carry that data, while editable groups also report
 * how many digits the user may type, based on the character and count. Unsupported combinations
 * raise InvalidOperationException instead of returning a value.
 */
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal {
    internal abstract class DtMaskPatternPart {
        protected DtMaskPatternPart() {
        }
        public class LiteralPart : DtMaskPatternPart {
            public string Literal { 
                get; 
            }
            public LiteralPart(string value) {
                Literal = value;
            }
        }
        public abstract class GroupPart : DtMaskPatternPart {
            public char GroupChar { 
                get; 
            }
            public int GroupCount { 
                get; 
            }
            public string FormatString {
                get;
            }
            protected GroupPart(char groupChar, int count) {
                this.GroupChar= groupChar;
                this.GroupCount = count;
                // A lone character such as "d" would be read by .NET as a standard format, so a
                // '%' prefix forces the custom meaning: ('d', 1) gives "%d", while ('d', 2) gives
                // "dd".
                this.FormatString = count == 1 ? '%'+groupChar.ToString() : new string(groupChar, count);
            }
        }
        public class ReadOnlyFormattablePart : GroupPart {
            public ReadOnlyFormattablePart(char groupChar, int count) : base(groupChar, count) {
            }
        }
        public class EditablePart : GroupPart {
            public EditablePart(char groupChar, int count) : base(groupChar, count) {
            }
            /// <summary>
            /// Fraction groups allow exactly their count of digits. 'y' allows 2 digits for counts
            /// 1–2 and 4 for counts 3–4. 't' allows 1, and the hour, minute, second, day and month
            /// characters allow 2 whatever the count.
            /// </summary>
            public int GetMaxDigits(){
                switch (GroupChar) {
                    case 'F':
                    case 'f':
                        // A count outside 1–7, such as "ffffffff", breaks out of the switch and
                        // reaches the throw below; any character not listed does the same.
                        if (GroupCount >= 1 && GroupCount <= 7)
                            return GroupCount;
                        else break;
                    case 'y':
                        switch (GroupCount) {
                            case 1: return 2;
                            case 2: return 2;
                            case 3: return 4;
                            case 4: return 4;
                        }
                        break;
                    case 't': return 1;
                    case 'H':
                    case 'M':
                    case 's':
                    case 'd':
                    case 'h':
                    case 'm': return 2;
                }
                throw new InvalidOperationException(string.Format("internal error: unexpected {0}('{1}', {2})",nameof(GetMaxDigits), GroupChar, GroupCount));
            }
            /// <summary>
            /// Mirrors GetMaxDigits, so each switch must handle the same cases. For example, 'm'
            /// with count 1 gives min 1 and max 2, and 'y' with count 3 gives min 1 and max 4.
            /// </summary>
            public int GetMinDigits() {
                switch (GroupChar) {
                    case 'F':
                    case 'f':
                        if (GroupCount >= 1 && GroupCount <= 7)
                            return GroupCount;
                        else break;
                    case 'y':
                        switch (GroupCount) {
                            case 1: return 1;
                            case 2: return 2;
                            case 3: return 1;
                            case 4: return 4;
                        }
                        break;
                    case 't': return 1;
                    case 'H':
                    case 'M':
                    case 's':
                    case 'd':
                    case 'h':
                    case 'm': return Math.Min(GroupCount, 2);
                }
                throw new InvalidOperationException(string.Format("internal error: unexpected {0}('{1}', {2})", nameof(GetMinDigits), GroupChar, GroupCount));
            }
        }
    }
}
