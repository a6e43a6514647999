/*
 * Binds the generic script element converter to action script elements and their template
 * selector.
 */
using TallaRen.Vesta.Configurator.Services.Selectors;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Configurator.Services.Converters;

public sealed class ActionElementConverter : ScriptElementConverter<ActionScriptElement, ActionElementTemplateSelector>
{
}
