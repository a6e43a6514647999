/*
 * Shows any non-null item as a TextBlock whose text binds one way to the item's property named by
 * DisplayPropertyName.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors;

class DisplayValueDefaultTemplate : IDataTemplate
{
    internal string DisplayPropertyName { get; set; } = String.Empty;

    public Control Build(object? param)
    {
        // The binding's Source is the item itself, not the DataContext.
        return new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding(DisplayPropertyName) { Source = param, Mode = BindingMode.OneWay },
            Name = "PART_ItemDefaultPresenter",
        };
    }
    public bool Match(object? data)
    {
        // Null items never match.
        return data != null;
    }
}
