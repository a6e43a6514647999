/*
 * Extension methods that let callers treat grid columns and rows alike, reading the actual size or
 * declared length and setting the length, by branching on whether the definition is a
 * ColumnDefinition.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Editors;

internal static class DefinitionBaseExtensions
{
    public static double GetActualLength(this DefinitionBase def)
    {
        if (def is ColumnDefinition columnDefinition)
            return columnDefinition.ActualWidth;
        // Anything that is not a ColumnDefinition is cast to RowDefinition, so any other
        // DefinitionBase type throws InvalidCastException.
        return ((RowDefinition)def).ActualHeight;
    }

    public static GridLength GetLength(this DefinitionBase def) {
if (def is ColumnDefinition columnDefinition)
    return columnDefinition.Width;
return ((RowDefinition)def).Height;
}

    public static void SetLength(this DefinitionBase def, GridLength length)
    {
        var dp = def is ColumnDefinition ? ColumnDefinition.WidthProperty : RowDefinition.HeightProperty;
        def.SetValue(dp, length);
    }
}
