/*
 * Describes one sort key for a list view: the field to sort by, its direction and its SortIndex.
 * Each is a direct Avalonia property written through SetAndRaise, so bindings see every change,
 * and assigning the current value raises nothing.
 */
using Avalonia;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.ListView;
public class ListViewSortInfo : StyledElement {
    public ListViewSortInfo() : base() { }
    /// <summary>
    /// Only the field is given here; the direction stays Ascending and the index stays 0.
    /// </summary>
    public ListViewSortInfo(string fieldName) : this() {
        this.FieldName = fieldName;
    }

    private ListSortDirection sortDirection;
    private int sortIndex;
    private string fieldName;

    public static readonly DirectProperty<ListViewSortInfo, string> FieldNameProperty =
        AvaloniaProperty.RegisterDirect<ListViewSortInfo, string>(
            nameof(FieldName),
            o => o.FieldName,
            (o, v) => o.FieldName = v);

    public static readonly DirectProperty<ListViewSortInfo, int> SortIndexProperty =
        AvaloniaProperty.RegisterDirect<ListViewSortInfo, int>(
            nameof(SortIndex),
            o => o.SortIndex,
            (o, v) => o.SortIndex = v);

    /// <summary>
    /// Ascending is registered as the unset value, which matches the backing field's default, since
    /// ListSortDirection.Ascending is zero.
    /// </summary>
    public static readonly DirectProperty<ListViewSortInfo, ListSortDirection> SortDirectionProperty =
        AvaloniaProperty.RegisterDirect<ListViewSortInfo, ListSortDirection>(
            nameof(SortDirection),
            o => o.SortDirection,
            (o, v) => o.SortDirection = v,
            ListSortDirection.Ascending);

    public ListSortDirection SortDirection {
        get => this.sortDirection;
        set => SetAndRaise(SortDirectionProperty, ref this.sortDirection, value);
    }

    public int SortIndex {
        get => this.sortIndex;
        set => SetAndRaise(SortIndexProperty, ref this.sortIndex, value);
    }

    public string FieldName {
        get => this.fieldName;
        set => SetAndRaise(FieldNameProperty, ref this.fieldName, value);
    }
}
