/*
 * Builds, in code, a multi-select tree list that serves as the drop-down item selector of a grid
 * combo box editor inside this window. Rows are nested by matching each row's ParentGuid to
 * another row's ElementGuid. The rows come from the ItemsSource of the enclosing
 * GridComboBoxEditor. Custom sorting of the address column is sent to the CustomSortCommand of the
 * view model behind the element named EditKeyboard. Two columns show zone counts through per-cell
 * text editors made by a shared template factory.
 */
using System;
using System.ComponentModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Components;
using TallaRen.Vesta.Configurator.Views.Editors;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Grid;
using Zenlavo.AvaloniaUI.Controls.Grid.GridColumns;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.TreeListColumns;


namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    public EditKeyboardElementWindow()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// The caller passes the name scope the control is registered in, so template code can find it
    /// as PART_ItemsSelector.
    /// </summary>
    private TreeListControl CreateItemsSelector(INameScope nameScope)
    {
        var itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true,
        };
        nameScope.Register("PART_ItemsSelector", itemsSelector);

        // ItemsSource stays empty until the control sits under a GridComboBoxEditor in the visual
        // tree, because the binding searches upward for that ancestor.
        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) },
        });
        // The image selector is looked up from this window's resources, not from the control's
        // eventual location.
        itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        var sortCommandAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        // The tree list lives in a different name scope from the window, so the ElementName lookup
        // is given the window's own scope. It is held through a weak reference.
        sortCommandAction.Bind(InvokeCommandAction.CommandProperty, new Binding("DataContext.CustomSortCommand")
        {
            ElementName = "EditKeyboard",
            NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this)),
        });
        // With PassEventArgsToCommand set, the command receives the CustomColumnSort event
        // arguments and can decide the row order itself.
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortCommandAction);
        Interaction.GetBehaviors(itemsSelector).Add(sortTrigger);

        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.DeviceAndRay,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true,
        });
        // SortMode.Custom hands ordering of this column to the CustomColumnSort handler above,
        // starting in ascending order.
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(0.5, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending,
        });
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkLedsCount,
            FieldName = "LedsDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCountTemplate("Row.LedsZones.Count"),
        });
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkKeysCount,
            FieldName = "KeysDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCountTemplate("Row.KeysZones.Count"),
        });

        return itemsSelector;
    }

    /// <summary>
    /// Each cell gets a new TextEditor whose value is bound to countPath relative to the cell's
    /// data context. For example, "Row.KeysZones.Count" shows how many key zones the row holds.
    /// </summary>
    private static IDataTemplate CreateCountTemplate(string countPath)
    {
        return new FuncDataTemplate<object>((_, nameScope) =>
        {
            var editor = new TextEditor { Name = "PART_Editor" };
            nameScope.Register("PART_Editor", editor);
            editor.Bind(BaseEditor.EditorValueProperty, new Binding(countPath));
            return editor;
        });
    }
}
