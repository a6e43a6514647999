using TallaRen.Vesta.Configurator.Services.Selectors.Base;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using System.Globalization;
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

	/// <summary>
	/// values: the element, the grid's selector, then the element's kind and type, which only make
	/// the binding run again when they change. Each run gives a new template, so the row's editor
	/// is built afresh for the new kind.
	/// </summary>
	public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
	{
		if (values.Count < 2 || values[0] is not TElement element || values[1] is not TSelector selector)
			return null;
		return new FuncDataTemplate<TElement>((_, _) => selector.Build(element));
	}
}
