/*
 * Builds, in code, a multi-select combo-box editor for picking fire devices, together with the
 * tree list shown in its popup. CreateFireDevicesEditor binds the editor's items to FireDevices on
 * the data context of the element reached through PropertyElement, and its popup template calls
 * CreateItemsSelector. That tree list reads the same items back from the editor ancestor and
 * arranges them into a hierarchy of device rows with check boxes. Sorting by address is sent to a
 * command on that element's data context, and CreateLinkZoneCountCell supplies the progress-bar
 * cells that show the link zone count.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media.Immutable;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Templates;

sealed partial class LogicalElementPropertyGrid : UserControl
{
    /// <summary>
    /// Runs each time the popup template is applied, so every call returns a new tree list that is
    /// registered in the name scope it is given.
    /// </summary>
    static TreeListControl CreateItemsSelector(INameScope nameScope)
    {
        var treeList = new TreeListControl { Name = "PART_ItemsSelector" };
        // Registering under the PART_ name lets template code find this control by name within the
        // template scope.
        nameScope.Register("PART_ItemsSelector", treeList);

        // Takes its rows from the enclosing GridComboBoxEditor found through the logical tree, so
        // the popup lists the same FireDevices items the editor is bound to.
        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(GridComboBoxEditor),
                Tree = TreeType.Logical
            }
        });
        // Template priority lets a local value set later still override these defaults.
        treeList.SetValue(TreeListControl.AllowColumnMovingProperty, false, BindingPriority.Template);
        // The hierarchy is built by matching each row's ParentGuid to another row's ElementGuid.
        treeList.KeyFieldName = "ElementGuid";
        treeList.ParentFieldName = "ParentGuid";
        treeList.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple, BindingPriority.Template);
        treeList.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true, BindingPriority.Template);
        treeList.SetValue(TreeListControlBase.ShowNodeImagesProperty, true, BindingPriority.Template);
        treeList.Bind(TreeListControlBase.NodeImageSelectorProperty, treeList.GetResourceObservable("ImageSelector"));

        var customSortTrigger = new EventTriggerBehavior();
        customSortTrigger.SetValue(EventTriggerBehavior.EventNameProperty, "CustomColumnSort", BindingPriority.Template);
        var customSortAction = new InvokeCommandAction();
        // The command is looked up through the element named "Property", so that element must
        // be a logical ancestor of the popup or custom sorting does nothing.
        customSortAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand") { RelativeSource = PropertyElement(TreeType.Logical) });
        // With this set, the command receives the CustomColumnSort event arguments.
        customSortAction.PassEventArgsToCommand = true;
        customSortTrigger.Actions.Add(customSortAction);
        Interaction.GetBehaviors(treeList).Add(customSortTrigger);

        var addressColumn = new TreeListColumn { Header = ResManager.Address, FieldName = "AddressString" };
        addressColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
        // Custom sort mode combined with an initial ascending direction makes address ordering go
        // through the CustomColumnSort event and so through the command bound above.
        addressColumn.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom, BindingPriority.Template);
        addressColumn.SortDirection = ListSortDirection.Ascending;
        treeList.Columns.Add(addressColumn);

        var typeColumn = new TreeListColumn { Header = ResManager.Type, FieldName = "Name" };
        typeColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
        treeList.Columns.Add(typeColumn);

        var textForLoadingColumn = new TreeListColumn { Header = ResManager.TextForLoading, FieldName = "TextForLoading" };
        textForLoadingColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
        treeList.Columns.Add(textForLoadingColumn);

        var linkZoneCountColumn = new TreeListColumn { Header = ResManager.LogicalElementContDevice, FieldName = "LinkZoneCount" };
        linkZoneCountColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
        // The factory ignores its arguments and builds a new cell for each use, and the cell binds
        // to its row on its own.
        linkZoneCountColumn.SetValue(ColumnBase.CellTemplateProperty, new FuncDataTemplate<object>((_, _) => CreateLinkZoneCountCell()), BindingPriority.Template);
        treeList.Columns.Add(linkZoneCountColumn);

        return treeList;
    }

    static Control CreateLinkZoneCountCell()
    {
        var progressBar = new ProgressBar();
        progressBar.SetValue(ProgressBar.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF), BindingPriority.Template);
        progressBar.SetValue(ProgressBar.ForegroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF), BindingPriority.Template);
        // Value and Maximum both come from the row, so the bar shows LinkZoneCount measured
        // against MaxLogicalElement.
        progressBar.Bind(ProgressBar.ValueProperty, new Binding("Row.LinkZoneCount"));
        progressBar.Bind(ProgressBar.MaximumProperty, new Binding("Row.MaxLogicalElement"));
        // Visibility follows the same MaxLogicalElement value that sets the maximum.
        progressBar.Bind(ProgressBar.IsVisibleProperty, new Binding("Row.MaxLogicalElement"));
        progressBar.SetValue(ProgressBar.ShowProgressTextProperty, true, BindingPriority.Template);
        // The text format comes from resources, and ShowProgressText is turned on so the text is
        // drawn.
        progressBar.SetValue(ProgressBar.ProgressTextFormatProperty, ResManager.ProgressBarText, BindingPriority.Template);
        return progressBar;
    }

    static GridComboBoxEditor CreateFireDevicesEditor(INameScope nameScope, IServiceProvider serviceProvider)
    {
        var editor = new GridComboBoxEditor { Name = "PART_Editor" };
        nameScope.Register("PART_Editor", editor);

        editor.DisplayMember = "AddressString";
        editor.IsTextEditable = false;
        editor.PopupMaxWidth = 600;
        editor.SelectionMode = ItemSelectionMode.Multiple;
        editor.NullValueButtonPosition = ComponentPlacement.EditorBox;
        // Items come from the same Property element that also supplies the custom sort command.
        editor.Bind(GridComboBoxEditor.ItemsSourceProperty, new Binding("DataContext.FireDevices") { RelativeSource = PropertyElement() });

        var popup = new GridComboBoxPopupControl();
        editor.PopupContent = popup;
        popup.SelectionMode = ItemSelectionMode.Multiple;
        // Row check boxes in the popup are tied to the IsNoFakeAndNoPanelZone field of each item.
        popup.CheckBoxFieldName = "IsNoFakeAndNoPanelZone";
        // The template rebuilds the tree list each time it is applied and registers it in that
        // template's name scope.
        popup.Template = new FuncControlTemplate((_, scope) => CreateItemsSelector(scope));

        return editor;
    }
}
