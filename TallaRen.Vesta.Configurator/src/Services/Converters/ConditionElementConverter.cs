/*
 * Binds the generic script element converter to condition script elements and the condition
 * template selector.
 */
using TallaRen.Vesta.Configurator.Services.Selectors;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Configurator.Services.Converters;

public sealed class ConditionElementConverter : ScriptElementConverter<ConditionScriptElement, ConditionElementTemplateSelector>
{
}
