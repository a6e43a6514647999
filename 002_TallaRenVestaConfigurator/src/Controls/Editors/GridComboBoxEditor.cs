using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Controls.Editors;

/// <summary>
/// Combo box editor whose drop-down is a grid (a GridComboBoxPopupControl set as PopupContent,
/// with its tree list of items). Selection, items, display/value members and the popup commands
/// are the combo box editor's; it looks like one, so it takes the combo box editor's theme.
/// </summary>
public class GridComboBoxEditor : ComboBoxEditor
{
    /// <summary>
    /// The member of the items the drop-down grid is meant to sort by (e.g. AddressPriority); the
    /// views set it, nothing in the popup reads it yet.
    /// </summary>
    public static readonly StyledProperty<string?> SortMemberProperty =
        AvaloniaProperty.Register<GridComboBoxEditor, string?>(nameof(SortMember));

    public string? SortMember
    {
        get => GetValue(SortMemberProperty);
        set => SetValue(SortMemberProperty, value);
    }

    protected override Type StyleKeyOverride => typeof(ComboBoxEditor);
}
