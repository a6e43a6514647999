using Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal;
using System;

#nullable enable

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal {
    /// <summary>
    /// Represents the state of <see cref="DateTimeMask"/>.
    /// </summary>
    sealed class DateTimeMaskState {
        /// <summary>
        /// An immutable instance of the state with a <see langword="null"/> value.
        /// </summary>
        public static readonly DateTimeMaskState NullInstance = SelectAll(null);


        /// <summary>
        /// Gets the value of the mask.
        /// </summary>
        public DateTime? Value { get; }
        /// <summary>
        /// Only a missing Value counts as null.
        /// </summary>
        public bool IsNull => !Value.HasValue;

        /// <summary>
        /// Gets a value specifying whether the value is selected as a whole and may thus be discarded via del.
        /// </summary>
        public bool IsSelectAll { get; }

        /// <summary>
        /// Gets the zero based index of the active date part of the mask.
        ///
        /// If the active date part spans over a range of characters,
        /// the caret is supposed to be placed at, or behind, the last character of that range.
        ///
        /// <see langword="null"/> denotes the caret positioned at the begining of the mask.
        /// </summary>
        public int? ActivePartIndex { get; }

        /// <summary>
        /// Gets a value that is yielded by consecutively processing digit keys
        /// and is reset whenever the <see cref="ActivePartIndex"/> is modified.
        ///
        /// E.g. if the active date part is a numeric day, the input "03" results to <c>3</c>.
        /// </summary>
        public int InputValue { get; }

        /// <summary>
        /// Gets the number of digits entered, i.e. the length of <see cref="InputValue"/>;
        /// used to determine whether to overwrite or shift the input.
        ///
        /// Should be set to the length of the potential active date part range
        /// to simulate the initial selection and thus force overwrite.
        ///
        /// <see langword="null"/> denotes an uninitialized <see cref="ActivePartIndex"/>.
        /// </summary>
        public int? InputLength { get; }

        /// <summary>
        /// Gets a value indicating whether an unapplyable input is pending to be applied
        /// upon correcting the value.
        ///
        /// Unresolved unapplyable input, e.g. yielding Feb 31 given "29 Feb", cause the mask value to change,
        /// thus triggering preprocessing of the external value. Such input is retained
        /// in a <see cref="DateTimeMaskState"/> instance until the subsequent appliance succeeds regardless
        /// whether caused by adjusting or completing the input.
        /// </summary>
        public bool UnapplyableInput { get; }


        /// <summary>
        /// digitsEntered fills InputValue and noOfDigitsEntered fills InputLength, despite the
        /// parameter names.
        /// </summary>
        private DateTimeMaskState(DateTime? value, bool isSelectAll, int? activePartIndex, int digitsEntered, int? noOfDigitsEntered, bool unapplyableInput) {
            Value = value;
            IsSelectAll = isSelectAll;
            ActivePartIndex = activePartIndex;
            InputValue = digitsEntered;
            InputLength = noOfDigitsEntered;
            UnapplyableInput = unapplyableInput;
        }


        /// <summary>
        /// Used for typed input: IsSelectAll is always false, and pendingChanges sets
        /// UnapplyableInput.
        /// </summary>
        public static DateTimeMaskState Create(DateTime value, int activePartIndex, int inputValue, int noOfDigitsEntered, bool pendingChanges)
            => new DateTimeMaskState(value, false, activePartIndex, inputValue, noOfDigitsEntered, pendingChanges);

        /// <summary>
        /// Moves the caret without input, so InputValue is 0 and InputLength is null, which marks
        /// no digits entered yet.
        /// </summary>
        public static DateTimeMaskState Create(DateTime? value, int? activePartIndex)
            => new DateTimeMaskState(value, false, activePartIndex, 0, null, false);

        /// <summary>
        /// Drops the active part so the whole value is selected. NullInstance uses this with a null
        /// value.
        /// </summary>
        public static DateTimeMaskState SelectAll(DateTime? value)
            => new DateTimeMaskState(value, true, null, 0, null, false);


        /// <summary>
        /// Value, InputValue or InputLength differing counts as Modification. A change in only
        /// ActivePartIndex counts as Modification when x had input (InputLength not null),
        /// otherwise as Selection. Only IsSelectAll differing counts as Selection. IsNull follows
        /// from Value, and UnapplyableInput is never compared.
        /// </summary>
        public static MaskWithStateStatesDiffKind CompareStates(DateTimeMaskState x, DateTimeMaskState y)
            => x.Value != y.Value
                || x.InputValue != y.InputValue
                || x.InputLength != y.InputLength
                ? MaskWithStateStatesDiffKind.Modification
                : x.ActivePartIndex != y.ActivePartIndex
                    ? x.InputLength is not null
                        ? MaskWithStateStatesDiffKind.Modification
                        : MaskWithStateStatesDiffKind.Selection
                    : x.IsSelectAll != y.IsSelectAll
                        ? MaskWithStateStatesDiffKind.Selection
                        : MaskWithStateStatesDiffKind.Equals;
    }
}
