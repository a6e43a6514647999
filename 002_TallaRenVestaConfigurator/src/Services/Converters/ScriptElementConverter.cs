using TallaRen.Vesta.Configurator.Services.Selectors.Base;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Configurator.Services.Converters;

public abstract partial class ScriptElementConverter<TElement, TSelector> : MarkupExtension, IMultiValueConverter where TElement : ScriptElement where TSelector : ScriptElementTemplateSelector
{
	/// <summary>
	/// Shared base for markup converters that pick a template for one kind of script element;
	/// subclasses only fix the type pair.
	/// </summary>
	protected ScriptElementConverter() { }

	public override object ProvideValue(IServiceProvider serviceProvider) => this;
}
