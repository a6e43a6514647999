/*
 * Gathers the settings for a numeric mask: format, culture, null allowance, the numeric value type
 * and an optional starting value. It also holds two nullable display options, each with a static
 * default.
 */
#nullable enable

using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    internal class NumericMaskCreationArgs : MaskWithStateBaseCreationArgs {
        public string                  FormatString { get; set; }
        public CultureInfo?            CultureInfo  { get; set; }
        public bool                    AllowNull    { get; set; }

        public   bool?          AutoHideDecimalSeparator { get; set; }
        /// <summary>
        /// Static defaults are shared by every instance and start as false.
        /// </summary>
        public static bool DefaultAutoHideDecimalSeparator { get; set; }

        public   bool?          HideInsignificantZeros   { get; set; }
        public static bool DefaultHideInsignificantZeros { get; set; }


        /// <summary>
        /// Not set by the constructor; it remains null until assigned.
        /// </summary>
        public Type   ValueType   { get; set; }

        public object? InitialValue { get; set; }


        public NumericMaskCreationArgs(string formatString, CultureInfo? cultureInfo, bool allowNull) {
            FormatString = formatString;
            CultureInfo  = cultureInfo;
            AllowNull    = allowNull;
        }
    }
}
