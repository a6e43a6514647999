/*
 * Builds the multi-select tree list that serves as the item picker in the keyboard element editor.
 * Rows nest by matching each row's ParentGuid to another row's ElementGuid. Items come from the
 * enclosing GridComboBoxEditor. Sorting by address is handed to a command on the DataContext of
 * the element named EditKeyboard, and two columns show counts of a row's LED and key zones.
 */
using System.ComponentModel;
using TallaRen.Vesta.Common;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    private TreeListControl BuildItemsSelector(INameScope nameScope)
    {
        var treeList = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true
        };
        // Registering the tree list under its part name lets the surrounding template and bindings
        // find it by name within the given scope.
        nameScope.Register("PART_ItemsSelector", treeList);

        // The tree list gets no items until it sits inside a GridComboBoxEditor, because the
        // binding looks up to the nearest ancestor of that type.
        treeList.Bind(DataControlBase.ItemsSourceProperty,
            new Binding("ItemsSource")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(GridComboBoxEditor)
                }
            });
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        // The command receives the CustomColumnSort event arguments, so it decides the order of
        // the rows.
        var sortCommandAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        sortCommandAction.Bind(InvokeCommandActionBase.CommandProperty,
            new Binding("DataContext.CustomSortCommand") { ElementName = "EditKeyboard" });
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortCommandAction);
        Interaction.GetBehaviors(treeList).Add(sortTrigger);

        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.DeviceAndRay,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true
        });
        // Custom sort mode makes the address order come from the CustomColumnSort command rather
        // than from comparing strings, starting in ascending order.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(0.5, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        // The cell shows the count of the row's LedsZones through the template, not the value of
        // the LedsDevices field.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkLedsCount,
            FieldName = "LedsDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCountCellTemplate("Row.LedsZones.Count")
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkKeysCount,
            FieldName = "KeysDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCountCellTemplate("Row.KeysZones.Count")
        });

        return treeList;
    }

    /// <summary>
    /// Each cell gets its own TextEditor, registered in that cell's scope. The path resolves
    /// against the cell's data, so a row with three LED zones shows 3.
    /// </summary>
    private static IDataTemplate CreateCountCellTemplate(string countPath) =>
        new FuncDataTemplate<object>((_, scope) =>
        {
            var editor = new TextEditor { Name = "PART_Editor" };
            scope.Register("PART_Editor", editor);
            editor.Bind(BaseEditor.EditorValueProperty, new Binding(countPath));
            return editor;
        });
}
