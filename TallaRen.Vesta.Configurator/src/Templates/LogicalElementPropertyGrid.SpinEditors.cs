/*
 * Builds the property grid's editor controls in code: spin editors with fixed numeric ranges,
 * success-time spin editors, and multi-select group combo boxes whose popups hold a tree list.
 * Each factory names its control PART_Editor or PART_ItemsSelector and registers it in the name
 * scope that the template passes in. Group editors get their items from the DataContext of the
 * element named Property through PropertyBinding. The popup tree list then reads that same
 * collection back from the nearest GridComboBoxEditor ancestor, so both show one source. Sorting
 * of the tree's address column is handed to a command on that DataContext.
 */
using TallaRen.Vesta.Configurator.Avalonia.Controls.PropertyGrid;
using TallaRen.Vesta.Configurator.Common.Avalonia.Controls.PropertyGrid;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Services.Converters;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.RowValues;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.RowValues.Hardware;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.RowValues.HardwareLogics;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.RowValues.TieInPublics;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.RowValues.Zone;
using TallaRen.Vesta.Configurator.ViewModels.PropertyGrid.TreeData;
using TallaRen.Vesta.Configurator.Views;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.SDK.Enums;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.DateNavigator;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.ComponentModel;
namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class LogicalElementPropertyGrid : UserControl
{
    /// <summary>
    /// Loads the XAML markup paired with this control into the given instance.
    /// </summary>
    static void InitializeComponent(LogicalElementPropertyGrid c)
        => AvaloniaXamlLoader.Load(c);

    /// <summary>
    /// The predicate accepts every data item, so this template applies to any value, with inclusive
    /// bounds of 0 and 99.
    /// </summary>
    static IDataTemplate CreateTwoDigitEditorTemplate()
        => new FuncDataTemplate(_ => true, (_, scope) => CreateRangeEditor(scope, 0m, 99m));

    static IDataTemplate CreateSmallNumberEditorTemplate()
        => new FuncDataTemplate(_ => true, (_, scope) => CreateRangeEditor(scope, 0m, 15m));

    /// <summary>
    /// Shared by both range templates, which differ only in the bounds they pass.
    /// </summary>
    static SpinEditor CreateRangeEditor(INameScope scope, decimal minimum, decimal maximum)
        => new SpinEditor
        {
            Name = "PART_Editor",
            Minimum = minimum,
            Maximum = maximum
        }.RegisterInNameScope(scope);

    static SpinEditor CreateSuccessTimeEditor(INameScope scope)
        => CreateTimeEditor(scope, 0m);

    static SpinEditor CreateNonZeroSuccessTimeEditor(INameScope scope)
        => CreateTimeEditor(scope, 1m);

    /// <summary>
    /// Both success-time editors come from here and differ only in the minimum: 0 allows a zero
    /// time, 1 excludes it. The maximum is fixed at 4000, and the converter only formats the
    /// displayed text while the value stays a decimal.
    /// </summary>
    static SpinEditor CreateTimeEditor(INameScope scope, decimal minimum)
        => new SpinEditor
        {
            Name = "PART_Editor",
            Maximum = 4000m,
            Minimum = minimum,
            DisplayTextConverter = new SuccessTimeTextConverter(),
            HorizontalContentAlignment = HorizontalAlignment.Left
        }.RegisterInNameScope(scope);

    /// <summary>
    /// Differs from CreateGroupsEditor in three ways: its items come from FilteredGroups, it uses a
    /// different popup tree builder, and ShowPopupIfReadOnly is false, so the popup stays closed
    /// while the editor is read-only.
    /// </summary>
    GridComboBoxEditor CreateFilteredGroupsEditor(INameScope scope)
    {
        var editor = new GridComboBoxEditor
        {
            Name = "PART_Editor",
            ShowPopupIfReadOnly = false,
            DisplayMember = "AddressString",
            IsTextEditable = false,
            PopupMaxWidth = 600d,
            SelectionMode = ItemSelectionMode.Multiple,
            NullValueButtonPosition = ComponentPlacement.EditorBox,
            PopupContent = new GridComboBoxPopupControl
            {
                SelectionMode = ItemSelectionMode.Multiple,
                MaxCheckedCount = 4,
                CheckBoxFieldName = "IsNoFakeAndNoPanelZone",
                Template = new FuncControlTemplate((_, templateScope) => CreateGroupsTreeList(templateScope))
            }
        }.RegisterInNameScope(scope);
        // Resolves FilteredGroups on the DataContext of the element named Property in the
        // template's scope, not on this editor's own DataContext.
        editor.Bind(GridComboBoxEditor.ItemsSourceProperty, PropertyBinding("DataContext.FilteredGroups", scope));
        return editor;
    }

    GridComboBoxEditor CreateGroupsEditor(INameScope scope)
    {
        var editor = new GridComboBoxEditor
        {
            Name = "PART_Editor",
            DisplayMember = "AddressString",
            IsTextEditable = false,
            PopupMaxWidth = 600d,
            SelectionMode = ItemSelectionMode.Multiple,
            NullValueButtonPosition = ComponentPlacement.EditorBox,
            PopupContent = new GridComboBoxPopupControl
            {
                SelectionMode = ItemSelectionMode.Multiple,
                MaxCheckedCount = 4,
                CheckBoxFieldName = "IsNoFakeAndNoPanelZone",
                Template = new FuncControlTemplate((_, templateScope) => CreateAllGroupsTreeList(templateScope))
            }
        }.RegisterInNameScope(scope);
        editor.Bind(GridComboBoxEditor.ItemsSourceProperty, PropertyBinding("DataContext.Groups", scope));
        return editor;
    }

    TreeListControl CreateGroupsTreeList(INameScope scope)
    {
        var treeList = new TreeListControl
        {
            Name = "PART_ItemsSelector"
        }.RegisterInNameScope(scope);
        // Searches the logical tree for the owning combo editor, so the tree shows whatever list
        // that editor is bound to without a second binding to the view model.
        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(GridComboBoxEditor),
                Tree = TreeType.Logical
            }
        });
        treeList.AllowColumnMoving = false;
        // These two fields link rows into a hierarchy: a row whose ParentGuid equals another row's
        // ElementGuid is shown beneath it.
        treeList.KeyFieldName = "ElementGuid";
        treeList.ParentFieldName = "ParentGuid";
        treeList.SelectionMode = RowSelectionMode.Multiple;
        treeList.ShowNodeCheckBoxes = true;
        treeList.ShowNodeImages = true;
        // The ImageSelector resource is looked up from this control, so it must be reachable from
        // here in the resource tree.
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        // The Address column uses SortMode.Custom, so its order comes from here: each
        // CustomColumnSort event fires the trigger, which runs DataContext.CustomSortCommand and
        // passes it the event args to decide the order.
        var sortAction = new InvokeCommandAction();
        sortAction.Bind(InvokeCommandAction.CommandProperty, PropertyBinding("DataContext.CustomSortCommand", scope));
        sortAction.PassEventArgsToCommand = true;
        var sortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
        sortTrigger.Actions.Add(sortAction);
        Interaction.GetBehaviors(treeList).Add(sortTrigger);

        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            Width = new GridLength(0.5, GridUnitType.Star),
            ReadOnly = true,
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Type,
            FieldName = "Name",
            ReadOnly = true,
            Width = new GridLength(1d, GridUnitType.Star)
        });
        return treeList;
    }

    /// <summary>
    /// The name scope is held through a WeakReference, so a binding left alive does not keep the
    /// template's scope and its controls in memory.
    /// </summary>
    static ReflectionBinding PropertyBinding(string path, INameScope scope)
        => new(path)
        {
            ElementName = "Property",
            NameScope = new WeakReference<INameScope?>(scope)
        };
}
