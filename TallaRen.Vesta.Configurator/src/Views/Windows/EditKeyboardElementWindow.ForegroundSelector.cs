/*
 * Builds, in code, a tree list for picking several devices and rays at once, with check boxes and
 * node images. It shows a name column, an address column with custom sorting, and two columns that
 * count each row's linked LED zones and key zones. The tree takes its items from the
 * GridComboBoxEditor that hosts it and sends its CustomColumnSort event to the CustomSortCommand
 * of the element named EditKeyboard.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.ViewModels.Entities;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Dialogs;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Common.UI.ForegroundSelector;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Data.Filtering.Exceptions;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.ComponentModel;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    /// <summary>
    /// Each row is placed under the row whose ElementGuid matches its ParentGuid. Registering the
    /// tree in the scope lets it be found as PART_ItemsSelector; when the scope is null, this step
    /// is skipped.
    /// </summary>
    private TreeListControl BuildItemsSelector(INameScope scope)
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
        scope?.Register("PART_ItemsSelector", treeList);

        // This binding resolves only when the tree sits inside a GridComboBoxEditor in the logical
        // tree.
        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor), Tree = TreeType.Logical }
        });
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        // The command receives the CustomColumnSort event args, so it can set the order for
        // columns whose SortMode is Custom.
        var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        var windowScope = NameScope.GetNameScope(this);
        var commandBinding = new Binding("DataContext.CustomSortCommand") { ElementName = "EditKeyboard" };
        // The window's name scope is set on the binding so that the ElementName lookup of
        // EditKeyboard searches that scope. It is held weakly, so the binding does not keep the
        // scope alive.
        if (windowScope != null)
            commandBinding.NameScope = new WeakReference<INameScope?>(windowScope);
        sortAction.Bind(InvokeCommandActionBase.CommandProperty, commandBinding);

        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        Interaction.GetBehaviors(treeList).Add(sortTrigger);

        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.DeviceAndRay,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true
        });
        // The address column starts in ascending order, and its order comes from the sort command,
        // not from plain text comparison of AddressString.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(0.5, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkLedsCount,
            FieldName = "LedsDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = BuildCountCellTemplate("Row.LedsZones.Count")
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkKeysCount,
            FieldName = "KeysDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = BuildCountCellTemplate("Row.KeysZones.Count")
        });

        return treeList;
    }

    /// <summary>
    /// Each cell gets a new TextEditor bound to countPath on the cell's data. For example,
    /// "Row.LedsZones.Count" shows how many items the row's LedsZones holds.
    /// </summary>
    private static IDataTemplate BuildCountCellTemplate(string countPath)
    {
        return new FuncDataTemplate<object>((_, cellScope) =>
        {
            var editor = new TextEditor { Name = "PART_Editor" };
            cellScope?.Register("PART_Editor", editor);
            editor.Bind(BaseEditor.EditorValueProperty, new Binding(countPath));
            return editor;
        });
    }
}
