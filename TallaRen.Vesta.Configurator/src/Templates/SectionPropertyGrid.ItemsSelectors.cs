/*
 * Builds the tree-list control that a GridComboBoxEditor shows as its drop-down selector, either
 * as a flat list or as a checkable tree. Both builder methods call one factory that differs only
 * by the hierarchical flag. The factory registers the control in the given name scope and binds
 * its rows to the ancestor editor's ItemsSource. It routes the control's CustomColumnSort event to
 * the view model's CustomSortCommand and adds two read-only star-width columns, type and then
 * address.
 */
using System.ComponentModel;
using TallaRen.Vesta.Common;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Configurator.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Templates;

/// <summary>
/// Представление элементов выбора.
/// </summary>
internal sealed partial class SectionPropertyGrid : UserControl
{
    /// <summary>
    /// Used both as the control's Name and as its registration key in the name scope.
    /// </summary>
    private const string ItemsSelectorPartName = "PART_ItemsSelector";

    /// <summary>
    /// Список выбора элементов.
    /// </summary>
    private TreeListControl BuildItemsSelector(INameScope nameScope) => CreateItemsSelector(nameScope, false);

    /// <summary>
    /// Дерево выбора элементов с отметками и множественным выбором.
    /// </summary>
    private TreeListControl BuildHierarchicalItemsSelector(INameScope nameScope) => CreateItemsSelector(nameScope, true);

    /// <summary>
    /// When hierarchical is false, the key and parent fields, node check boxes and multiple
    /// selection are left at the control's defaults.
    /// </summary>
    private TreeListControl CreateItemsSelector(INameScope nameScope, bool hierarchical)
    {
        var treeList = new TreeListControl { Name = ItemsSelectorPartName };
        ((ISupportInitialize)treeList).BeginInit();
        nameScope.Register(ItemsSelectorPartName, treeList);

        // Rows come from the nearest GridComboBoxEditor ancestor, so the list shows data only once
        // it is placed inside such an editor.
        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
        });
        // Template priority values yield to values set locally on the control.
        treeList.SetValue(TreeListControl.AllowColumnMovingProperty, false, BindingPriority.Template);

        if (hierarchical)
        {
            // Rows nest by matching each row's ParentGuid to another row's ElementGuid.
            treeList.KeyFieldName = "ElementGuid";
            treeList.ParentFieldName = "ParentGuid";
            treeList.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true, BindingPriority.Template);
            treeList.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple, BindingPriority.Template);
        }

        treeList.SetValue(TreeListControlBase.ShowNodeImagesProperty, true, BindingPriority.Template);
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"), BindingPriority.Template);

        var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
        // Source is this control, so the command resolves from this control's DataContext rather
        // than the tree list's, and the command receives the sort event arguments.
        sortAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand") { Source = this });
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        Interaction.GetBehaviors(treeList).Add(sortTrigger);

        treeList.Columns.Add(CreateTypeColumn());
        treeList.Columns.Add(CreateAddressColumn());

        ((ISupportInitialize)treeList).EndInit();
        return treeList;
    }

    private static TreeListColumn CreateTypeColumn()
    {
        var column = new TreeListColumn();
        ((ISupportInitialize)column).BeginInit();
        column.Header = ResManager.Type;
        column.FieldName = "Name";
        column.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
        column.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
        ((ISupportInitialize)column).EndInit();
        return column;
    }

    private static TreeListColumn CreateAddressColumn()
    {
        var column = new TreeListColumn();
        ((ISupportInitialize)column).BeginInit();
        column.Header = ResManager.Address;
        column.FieldName = "AddressString";
        column.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
        column.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
        // Custom sort mode leaves the address ordering to the CustomColumnSort handler wired
        // above, starting in ascending direction.
        column.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom, BindingPriority.Template);
        column.SortDirection = ListSortDirection.Ascending;
        ((ISupportInitialize)column).EndInit();
        return column;
    }
}
