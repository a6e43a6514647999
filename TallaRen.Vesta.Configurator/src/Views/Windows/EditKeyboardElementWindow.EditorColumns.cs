/*
 * Builds, in code, a tree list meant to sit inside a GridComboBoxEditor, whose ItemsSource it
 * binds to, showing elements as a hierarchy linked by ElementGuid and ParentGuid with node
 * checkboxes, images and multiple selection. CreateItemsSelector assembles the control from the
 * static helpers: CreateColumn sets header, field and star width, CreateEditorColumn adds a cell
 * template, and CreateCellEditor makes the text editor that template returns for each cell. Custom
 * sorting is handed to a command on another element's data context through an event trigger.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Detail;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Detail;
using Microsoft.Extensions.Options;
using Monitoring;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Core;
using TallaRen.Vesta.Configurator.Helpers;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.Scan;
using TallaRen.Vesta.Configurator.Views.Controls;
using TallaRen.Vesta.Core.Entities;
using TallaRen.Vesta.Core.Entities.Devices;
using TallaRen.Vesta.Core.Helpers;
using TallaRen.Vesta.Core.Holders;
using TallaRen.Vesta.Core.Holders.Devices;
using TallaRen.Vesta.Core.Holders.VestaV7;
using DevExpress.Data.Helpers;
using System.ComponentModel;
using TallaRen.Vesta.Core.Entities.Keyboard;
using TallaRen.Vesta.Core.Entities.VestaV7;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    private TreeListControl CreateItemsSelector()
    {
        var itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
        };

        // The binding searches up the visual tree for a GridComboBoxEditor, so it only resolves
        // once the selector is placed under one.
        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
        });
        itemsSelector.SetValue(TreeListControl.AllowColumnMovingProperty, false);
        itemsSelector.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true);
        itemsSelector.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple);
        itemsSelector.SetValue(TreeListControlBase.ShowNodeImagesProperty, true);
        itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        // ElementName "EditKeyboard" takes the command from that element's DataContext rather than
        // the selector's own, and PassEventArgsToCommand hands the CustomColumnSort event args to
        // it.
        sortAction.Bind(InvokeCommandAction.CommandProperty, new Binding("DataContext.CustomSortCommand") { ElementName = "EditKeyboard" });
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        Interaction.GetBehaviors(itemsSelector).Add(sortTrigger);

        var typeColumn = CreateColumn(ResManager.Type, "Name", 1d);
        typeColumn.SetValue(ColumnBase.ReadOnlyProperty, true);
        itemsSelector.Columns.Add(typeColumn);

        var addressColumn = CreateColumn(ResManager.Address, "AddressString", 0.5);
        addressColumn.SetValue(ColumnBase.ReadOnlyProperty, true);
        // Custom sort mode pairs with the CustomColumnSort trigger above, and ascending direction
        // makes the list open sorted by address.
        addressColumn.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom);
        addressColumn.SortDirection = ListSortDirection.Ascending;
        itemsSelector.Columns.Add(addressColumn);

        // These columns name a field but show values through the template path, e.g.
        // "Row.LedsDevices.Count" shows the number of linked LED devices rather than the list.
        itemsSelector.Columns.Add(CreateEditorColumn(ResManager.TextForLoading, "TextForLoading", "Row.Device.TextForLoading"));
        itemsSelector.Columns.Add(CreateEditorColumn(ResManager.LinkLedsCount, "LedsDevices", "Row.LedsDevices.Count"));
        itemsSelector.Columns.Add(CreateEditorColumn(ResManager.LinkKeysCount, "KeysDevices", "Row.KeysDevices.Count"));

        return itemsSelector;
    }

    private static TreeListColumn CreateColumn(object header, string fieldName, double starWidth)
    {
        var column = new TreeListColumn
        {
            Header = header,
            FieldName = fieldName,
        };
        // Star widths split the width proportionally: with 1, 0.5, 1, 1, 1 the total is 4.5, so
        // the address column gets about 11% and each other column about 22%.
        column.SetValue(ColumnBase.WidthProperty, new GridLength(starWidth, GridUnitType.Star));
        return column;
    }

    private static TreeListColumn CreateEditorColumn(object header, string fieldName, string valuePath)
    {
        var column = CreateColumn(header, fieldName, 1d);
        // The factory runs once per cell, so each cell gets its own editor; the data argument is
        // unused because the binding reads the cell's DataContext.
        column.SetValue(ColumnBase.CellTemplateProperty, new FuncDataTemplate<object>((_, scope) => CreateCellEditor(valuePath, scope)));
        return column;
    }

    private static Control CreateCellEditor(string valuePath, INameScope scope)
    {
        var editor = new TextEditor { Name = "PART_Editor" };
        // Registering the name lets lookups find the editor by PART_Editor; when scope is null the
        // registration is skipped.
        scope?.Register("PART_Editor", editor);
        // With no source set, valuePath resolves against the cell's DataContext, which the "Row."
        // prefix in the paths reaches through.
        editor.Bind(BaseEditor.EditorValueProperty, new Binding(valuePath));
        return editor;
    }
}
