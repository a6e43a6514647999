/*
 * Carries the settings for building a date-time mask: it fixes the base arguments to DateTime and
 * reports its kind as DtMaskKind.DateTime, so consumers can branch on Kind.
 */
#nullable enable

using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    internal class DateTimeMaskCreationArgs : DtMaskCreationArgsBase<DateTime> {
        public static DtMaskInvalidDateMonthAdjustmentRule InvalidDateMonthAdjustmentRuleDefault;
        /// <summary>
        /// The constant holds the built-in choice, NextMonth; the mutable static above starts at
        /// the enum's zero value.
        /// </summary>
        public const DtMaskInvalidDateMonthAdjustmentRule InvalidDateMonthAdjustmentRuleDefaultDefault = DtMaskInvalidDateMonthAdjustmentRule.NextMonth;

        public override DtMaskKind Kind => DtMaskKind.DateTime;

        public DtMaskInvalidDateMonthAdjustmentRule? InvalidDateMonthAdjustmentRule { get; }


        public DateTimeMaskCreationArgs(
            string? formatString, CultureInfo? cultureInfo, bool allowNull
        )
            : base(formatString, cultureInfo, allowNull) {
        }
    }
}
