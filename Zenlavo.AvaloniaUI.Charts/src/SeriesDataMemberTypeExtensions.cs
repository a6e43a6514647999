/*
 * Helpers that map each series data member kind to the axis it is plotted on and to its localized
 * label prefix.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts {
    internal static class SeriesDataMemberTypeExtensions {
        /// <summary>
        /// Only Argument maps to the argument axis; every value-like member (Value, Value1, Value2,
        /// Low, High, Open, Close) maps to the value axis. Any other enum value throws, so a new
        /// member kind must be added here.
        /// </summary>
        public static AxisType ToAxisType(this SeriesDataMemberType type) =>
            type switch {
                SeriesDataMemberType.Argument => AxisType.Argument,
                SeriesDataMemberType.Value => AxisType.Value,
                SeriesDataMemberType.Value1 => AxisType.Value,
                SeriesDataMemberType.Value2 => AxisType.Value,
                SeriesDataMemberType.Low => AxisType.Value,
                SeriesDataMemberType.High => AxisType.Value,
                SeriesDataMemberType.Open => AxisType.Value,
                SeriesDataMemberType.Close => AxisType.Value,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };

        /// <summary>
        /// Each member kind takes its text from the localized control resources. A kind missing
        /// from this switch throws instead of returning a default, so both switches must cover the
        /// same kinds.
        /// </summary>
        public static string GetPrefix(this SeriesDataMemberType type) =>
            type switch {
                SeriesDataMemberType.Argument => Localization.ControlResources.SeriesDataMemberType_Argument,
                SeriesDataMemberType.Value => Localization.ControlResources.SeriesDataMemberType_Value,
                SeriesDataMemberType.Value1 => Localization.ControlResources.SeriesDataMemberType_Value1,
                SeriesDataMemberType.Value2 => Localization.ControlResources.SeriesDataMemberType_Value2,
                SeriesDataMemberType.Low => Localization.ControlResources.SeriesDataMemberType_Low,
                SeriesDataMemberType.High => Localization.ControlResources.SeriesDataMemberType_High,
                SeriesDataMemberType.Open => Localization.ControlResources.SeriesDataMemberType_Open,
                SeriesDataMemberType.Close => Localization.ControlResources.SeriesDataMemberType_Close,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
    }
}
