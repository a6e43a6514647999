/*
 * Builds a TextBlock for any non-null item and binds its text one way to the item's property named
 * by DisplayPropertyName.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace TallaRen.Vesta.Configurator.Controls.DataTemplates;

internal sealed class ZalmefenDisplayValueDefaultTemplate : IDataTemplate
{
    internal string DisplayPropertyName { get; set; } = string.Empty;

    public Control Build(object? param)
    {
        return new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding(DisplayPropertyName) { Source = param, Mode = BindingMode.OneWay },
            Name = "PART_ItemDefaultPresenter",
        };
    }

    public bool Match(object? data)
    {
        return data is not null;
    }
}
