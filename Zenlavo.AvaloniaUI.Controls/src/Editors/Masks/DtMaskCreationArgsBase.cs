/*
 * Holds the options shared by date and time mask arguments: format string, culture, null allowance
 * and three nullable behaviour settings. Each nullable setting is paired with a mutable static
 * default. For caret and highlight modes, a constant holds the built-in value that seeds that
 * static. The generic subclass adds a delegate supplying the value used when clearing.
 */
#nullable enable

using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    internal abstract class DtMaskCreationArgsBase : MaskWithStateBaseCreationArgs {
        public abstract DtMaskKind Kind { get; }

        public string? FormatString { get; set; }
        public CultureInfo? CultureInfo { get; set; }
        public bool AllowNull { get; set; }

        public const DtMaskCaretMode CaretModeDefaultDefault = DtMaskCaretMode.Auto;
        /// <summary>
        /// Initialized from the constant, so assigning CaretModeDefaultDefault back to this static
        /// restores the built-in caret behaviour.
        /// </summary>
        public static DtMaskCaretMode CaretModeDefault = CaretModeDefaultDefault;
        public DtMaskCaretMode? CaretMode { get; set; }

        public const DtMaskPendingChangesHighlightMode PendingChangesHighlightModeDefaultDefault = DtMaskPendingChangesHighlightMode.Parenthesis;
        public static DtMaskPendingChangesHighlightMode PendingChangesHighlightModeDefault = PendingChangesHighlightModeDefaultDefault;
        public DtMaskPendingChangesHighlightMode? PendingChangesHighlightMode { get; set; }

        public static DtMaskSpinOverflowBehaviour SpinOverflowBehaviourDefault = DtMaskSpinOverflowBehaviour.Cycle;
        /// <summary>
        /// Unlike the caret and highlight pairs, both spin-overflow defaults are mutable statics,
        /// each set to Cycle on its own rather than one seeding the other.
        /// </summary>
        public static DtMaskSpinOverflowBehaviour SpinOverflowBehaviourDefaultDefault = DtMaskSpinOverflowBehaviour.Cycle;
        public DtMaskSpinOverflowBehaviour? SpinOverflowBehaviour { get; set; }

        /// <summary>
        /// Stores the three arguments as given; a null format or culture stays null, and the
        /// behaviour settings stay null until set.
        /// </summary>
        public DtMaskCreationArgsBase(
            string? formatString, CultureInfo? cultureInfo, bool allowNull
        ) {
            FormatString = formatString;
            CultureInfo = cultureInfo;
            AllowNull = allowNull;
        }
    }


    /// <summary>
    /// T must be a formattable value type, which lets GetClearValueFunc return it as a nullable T?.
    /// </summary>
    internal abstract class DtMaskCreationArgsBase<T> : DtMaskCreationArgsBase where T : struct, IFormattable {
        public Func<T?>? GetClearValueFunc { get; set; }

        public DtMaskCreationArgsBase(
            string? formatString, CultureInfo? cultureInfo, bool allowNull
        )
            : base(formatString, cultureInfo, allowNull) {
        }
    }
}
