/*
 * Writes CSV fields for CsvHelper: an EMessageType becomes its display value, any other value its
 * ToString text, and null an empty string.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums.Extension;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace TallaRen.Vesta.Monitoring.Models;

internal sealed class EMessageTypeConverter : DefaultTypeConverter
{
    public override string ConvertToString(object? value, IWriterRow row, MemberMapData memberMapData)
        => value is EMessageType type 
            ? type.GetDisplayValue() 
            : value?.ToString() ?? string.Empty;
}
