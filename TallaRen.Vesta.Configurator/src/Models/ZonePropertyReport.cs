
namespace TallaRen.Vesta.Configurator.Models;

/// <summary>
/// Описывает свойство зоны для формирования отчета по всем свойства доступных зон
/// </summary>
internal sealed class ZonePropertyReport(string propName, string propValue)
{
    /// <summary>
    /// Both values are stored as display text, so the report needs no type-specific formatting.
    /// </summary>
    public string Name { get; set; } = propName;

    public string Value { get; set; } = propValue;
}
