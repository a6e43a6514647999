using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>
    /// The drop-down grid opens on the current selection.
    /// </summary>
    protected override void OnPopupOpened()
    {
        base.OnPopupOpened();
        if (PopupContent is not GridComboBoxPopupControl grid)
            return;
        if (SelectionMode == ItemSelectionMode.Single)
            grid.InitSelectedItem(SelectedItem);
        else
            grid.InitSelectedItems(SelectedItems);
    }

    /// <summary>
    /// An applied close (a row picked, Enter) takes the grid's focused row, or its checked rows,
    /// as the selection; the combo box editor's own commit reads only its list popup.
    /// </summary>
    protected override void OnPopupClosed(ClosingPopupEventArgs? args)
    {
        base.OnPopupClosed(args);
        if (args?.CloseMode != PopupCloseMode.Apply || ReadOnly || PopupContent is not GridComboBoxPopupControl grid)
            return;
        if (SelectionMode == ItemSelectionMode.Single)
            SelectedItem = grid.GetSelectedItem();
        else
        {
            // A new list of the bound list's own kind (e.g. a view model's ObservableCollection<Device>),
            // raised, as the setter does not, so a two-way binding hands it to the view model.
            var old = SelectedItems!;
            var items = old.GetType().GetConstructor(Type.EmptyTypes) is null ? new List<object>() : (IList)Activator.CreateInstance(old.GetType())!;
            foreach (var item in grid.GetSelectedItems())
                items.Add(item);
            SelectedItems = items;
            RaisePropertyChanged(SelectedItemsProperty, old, items);
        }
    }
}
