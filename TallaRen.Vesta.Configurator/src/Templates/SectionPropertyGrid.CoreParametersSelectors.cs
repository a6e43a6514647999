/*
 * Builds the multi-select tree list that fills the drop-down of a grid combo box editor. It
 * registers the list in the template's name scope under a part name and takes its rows from the
 * nearest ancestor GridComboBoxEditor. Rows nest by their GUID fields. Sorting on the address
 * column is sent through the CustomColumnSort event to a command on the DataContext of the element
 * named SectionSettings. Both builders set up the list the same way.
 */
using TallaRen.Vesta.Configurator.Helpers;
using TallaRen.Vesta.Core.Model.Parameters.SpecialParameters;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactivity;
using Avalonia.Xaml.Interactions.Core;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Core.ViewModels;
using TallaRen.Vesta.Core.Model.Parameters;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.ComponentModel;

namespace TallaRen.Vesta.Configurator.Templates;

/// <summary>
/// Represents a user control for configuring section properties within the application.
/// </summary>
internal sealed partial class SectionPropertyGrid : UserControl
{
    /// <summary>
    /// Builds the tree list shown in the drop-down of a grid combo box editor.
    /// </summary>
    /// <param name="nameScope">Name scope of the template.</param>
    private TreeListControl BuildFirstItemsSelector(INameScope nameScope)
    {
        // A row whose ParentGuid equals another row's ElementGuid is shown as that row's child.
        // Node checkboxes together with Multiple selection let the user pick several nodes at
        // once.
        var itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true
        };
        // Registering puts the list in the template's scope, so lookups by the part name find it.
        // Both builders register the same name, so each call expects a fresh scope for its
        // template instance.
        nameScope.Register("PART_ItemsSelector", itemsSelector);

        // FindAncestor walks up to the nearest GridComboBoxEditor, so the list shows that editor's
        // ItemsSource and updates when it changes.
        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
        });
        // The resource is looked up starting from this SectionPropertyGrid, not from the new list,
        // which is not yet in a tree.
        itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        // Passing the event args lets the command read which column and rows are being compared.
        var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        // The binding finds SectionSettings in the given template scope and calls the
        // CustomSortCommand of its DataContext. The scope is held through a WeakReference.
        sortAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand")
        {
            ElementName = "SectionSettings",
            NameScope = new WeakReference<INameScope>(nameScope)
        });
        // When the list raises CustomColumnSort, this trigger runs the action above, so the view
        // model decides the order.
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        global::Avalonia.Xaml.Interactivity.Interaction.GetBehaviors(itemsSelector).Add(sortTrigger);

        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Type,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true
        });
        // Custom sort mode with an ascending direction means even the first ordering of addresses
        // comes from the CustomSortCommand handler.
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(1, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        // Unlike the two columns before it, this one is not marked read-only, so TextForLoading is
        // the only column a user can edit.
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.TextForLoading,
            FieldName = "TextForLoading",
            Width = new GridLength(1, GridUnitType.Star)
        });

        return itemsSelector;
    }

    /// <summary>
    /// Builds the tree list shown in the drop-down of a grid combo box editor.
    /// </summary>
    /// <param name="nameScope">Name scope of the template.</param>
    private TreeListControl BuildSecondItemsSelector(INameScope nameScope)
    {
        // The setup matches BuildFirstItemsSelector, with the same key, parent, checkbox and
        // selection settings.
        var itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true
        };
        nameScope.Register("PART_ItemsSelector", itemsSelector);

        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
        });
        itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        // Resolved through the same SectionSettings lookup as in the first builder, so both lists
        // share one sort command.
        sortAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand")
        {
            ElementName = "SectionSettings",
            NameScope = new WeakReference<INameScope>(nameScope)
        });
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        global::Avalonia.Xaml.Interactivity.Interaction.GetBehaviors(itemsSelector).Add(sortTrigger);

        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Type,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true
        });
        // Custom ascending sort, ordered by the bound command, as in the first builder.
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(1, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.TextForLoading,
            FieldName = "TextForLoading",
            Width = new GridLength(1, GridUnitType.Star)
        });

        return itemsSelector;
    }
}
