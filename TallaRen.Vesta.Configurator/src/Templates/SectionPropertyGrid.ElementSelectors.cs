/*
 * Builds the tree-list controls that act as drop-down item pickers inside the section property
 * grid. A shared factory creates a multi-select tree list with check boxes and node images. It
 * binds the list's rows to the ItemsSource of the enclosing GridComboBoxEditor. Each builder then
 * adds its own equal-width columns. The element picker also nests rows by GUID and passes custom
 * column sorting to a command on this control's DataContext.
 */
using System.ComponentModel;
using TallaRen.Vesta.Common;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Configurator.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class SectionPropertyGrid : UserControl
{
    private const string ItemsSelectorName = "PART_ItemsSelector";

    private TreeListControl BuildElementSelector()
    {
        var treeList = CreateItemsSelector();
        // Each element is nested under the row whose ElementGuid equals its ParentGuid.
        treeList.KeyFieldName = "ElementGuid";
        treeList.ParentFieldName = "ParentGuid";

        // The CustomColumnSort event args are passed to the command. The binding's source is this
        // control, so the command is looked up on the grid's DataContext.
        var customSortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        customSortAction.Bind(InvokeCommandActionBase.CommandProperty,
            new Binding("DataContext.CustomSortCommand") { Source = this });
        var customSortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        customSortTrigger.Actions.Add(customSortAction);
        Interaction.GetBehaviors(treeList).Add(customSortTrigger);

        treeList.Columns.Add(CreateColumn(ResManager.Type, "Name", true));

        var addressColumn = CreateColumn(ResManager.Address, "AddressString", true);
        // Custom mode orders the address column through the CustomColumnSort trigger above,
        // starting ascending.
        addressColumn.SortMode = SortMode.Custom;
        addressColumn.SortDirection = ListSortDirection.Ascending;
        treeList.Columns.Add(addressColumn);

        // TextForLoading is the only editable column in this picker.
        treeList.Columns.Add(CreateColumn(ResManager.TextForLoading, "TextForLoading", false));
        return treeList;
    }

    private TreeListControl BuildAccessKeySelector()
    {
        var treeList = CreateItemsSelector();
        // The access-key pickers get no key or parent field, so their rows are not nested.
        treeList.Columns.Add(CreateColumn(ResManager.CodeAccessKeys, "Code", true));
        treeList.Columns.Add(CreateColumn(ResManager.NameAccessKeys, "Name", true));
        return treeList;
    }

    private TreeListControl BuildAccessKeyListSelector()
    {
        var treeList = CreateItemsSelector();
        treeList.Columns.Add(CreateColumn(ResManager.CodeAccessKeys, "Code", true));
        treeList.Columns.Add(CreateColumn(ResManager.NameAccessKeys, "Name", true));
        return treeList;
    }

    private TreeListControl CreateItemsSelector()
    {
        var treeList = new TreeListControl
        {
            Name = ItemsSelectorName,
            AllowColumnMoving = false,
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true
        };
        treeList.Bind(DataControlBase.ItemsSourceProperty,
            new Binding("ItemsSource")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
            });
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));
        return treeList;
    }

    private static TreeListColumn CreateColumn(object header, string fieldName, bool readOnly)
    {
        return new TreeListColumn
        {
            Header = header,
            FieldName = fieldName,
            Width = new GridLength(1d, GridUnitType.Star),
            ReadOnly = readOnly
        };
    }
}
