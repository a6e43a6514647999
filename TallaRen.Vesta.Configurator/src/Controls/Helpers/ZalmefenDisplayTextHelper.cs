/*
 * Turns an edit value into display text. A bare format spec such as "N2" is wrapped as "{0:N2}",
 * while a string containing a brace is used as a full composite format. With no format, or when
 * string.Format throws, the text is the value's ToString, or empty for null.
 */
using System.Globalization;

namespace TallaRen.Vesta.Configurator.Controls.Helpers;

internal static class ZalmefenDisplayTextHelper
{
    public static string GetText(object? editValue, string? displayFormatString)
    {
        var dFormat = GetDisplayFormat(displayFormatString);

        try
        {
            return string.IsNullOrEmpty(dFormat) ? GetDisplayTextSimple(editValue) : TryFormatDisplayTextInternal(dFormat, editValue);
        }
        catch (Exception)
        {
            return GetDisplayTextSimple(editValue);
        }
    }

    private static string TryFormatDisplayTextInternal(string formatString, object? editValue)
    {
        // Decimal values with the "d" or "D" format skip string.Format and use plain ToString,
        // because decimal rejects that format with a FormatException.
        if (editValue is decimal && (formatString == "{0:d}" || formatString == "{0:D}"))
        {
            return editValue.ToString()!;
        }

        return string.Format(CultureInfo.CurrentCulture, formatString, editValue);
    }

    private static string GetDisplayFormat(string? displayFormat) => string.IsNullOrEmpty(displayFormat)
        ? string.Empty
        : !displayFormat.Contains('{')
            ? "{0:" + displayFormat + "}"
            : displayFormat;

    private static string GetDisplayTextSimple(object? editValue) => editValue is not null ? editValue.ToString()! : string.Empty;
}
