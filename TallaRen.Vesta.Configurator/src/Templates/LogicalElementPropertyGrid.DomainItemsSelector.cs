/*
 * Builds the multi-select tree list that shows domain items inside a grid combo-box editor. The
 * rows come from that editor's ItemsSource, and the ElementGuid and ParentGuid fields arrange them
 * into a hierarchy with check boxes and node images. When a user sorts the Address column, the
 * CustomColumnSort event is sent to the CustomSortCommand on the DataContext of the element named
 * "Property" in this control's name scope.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.DB.DataAccess;
using TallaRen.Vesta.DB.Domain.Configuration.Workscheme;
using Avalonia.Controls.Templates;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.DB.Common;
using TallaRen.Vesta.Configurator.Common;
using TallaRen.Vesta.DB.Domain.Configuration.Hardware;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using TallaRen.Vesta.Configurator.Logic;
using TallaRen.Vesta.DB.Domain.Configuration.VirtualHardware;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class LogicalElementPropertyGrid : UserControl
{
	#region Items Selector

	/// <summary>
	/// Each call returns a new, unattached control, and the caller is responsible for placing it in
	/// the editor's template.
	/// </summary>
	private TreeListControl CreateItemsSelector()
    {
        // The ItemsSource binding looks for the nearest GridComboBoxEditor ancestor, so it
        // resolves only after the tree list sits inside such an editor.
        var treeList = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            [!DataControlBase.ItemsSourceProperty] = new Binding("ItemsSource")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(GridComboBoxEditor)
                }
            },
            [TreeListControl.AllowColumnMovingProperty] = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            [DataControlBase.SelectionModeProperty] = RowSelectionMode.Multiple,
            [TreeListControlBase.ShowNodeCheckBoxesProperty] = true,
            [TreeListControlBase.ShowNodeImagesProperty] = true
        };
        // The image selector is looked up once, at creation, starting from this control, so the
        // "ImageSelector" resource must be reachable from here when the method runs.
        treeList[TreeListControlBase.NodeImageSelectorProperty] = this.FindResource("ImageSelector");

        // Passing the event arguments gives the sort command the data it needs to order the rows.
        var sortCommandAction = new InvokeCommandAction
        {
            PassEventArgsToCommand = true
        };
        // The name scope is given explicitly because the tree list is built in code and lives
        // outside this control's scope. Without it, ElementName "Property" would not resolve.
        sortCommandAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand")
        {
            ElementName = "Property",
            NameScope = new WeakReference<INameScope?>(Avalonia.Controls.NameScope.GetNameScope(this))
        });
        var sortTrigger = new EventTriggerBehavior
        {
            EventName = "CustomColumnSort"
        };
        sortTrigger.Actions.Add(sortCommandAction);
        // Attaching the behavior makes the trigger fire on this tree list's own CustomColumnSort
        // event.
        Interaction.GetBehaviors(treeList).Add(sortTrigger);

        // Custom sort mode leaves the row order to the CustomColumnSort handler. The column starts
        // sorted ascending.
        treeList.Columns.Add(new TreeListColumn()
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            Width = new Avalonia.Controls.GridLength(0.5d, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = System.ComponentModel.ListSortDirection.Ascending
        });
        treeList.Columns.Add(new TreeListColumn()
        {
            Header = ResManager.Type,
            FieldName = "Name",
            Width = new Avalonia.Controls.GridLength(1.0d, GridUnitType.Star)
        });
        treeList.Columns.Add(new TreeListColumn()
        {
            Header = ResManager.TextForLoading,
            FieldName = "TextForLoading",
            Width = new Avalonia.Controls.GridLength(0.5d, GridUnitType.Star),
        });
        // The bar's colors are transparent, so only its formatted progress text shows. Its value,
        // maximum and visibility come from the row's LinkZoneCount and MaxLogicalElement.
        treeList.Columns.Add(new TreeListColumn()
        {
            Header = ResManager.LogicalElementContDevice,
            FieldName = "LinkZoneCount",
            Width = new Avalonia.Controls.GridLength(0.5d, GridUnitType.Star),
            CellTemplate = new FuncDataTemplate<object>((_, _) => new ProgressBar
            {
                Background = Avalonia.Media.Brushes.Transparent,
                Foreground = Avalonia.Media.Brushes.Transparent,
                [!ProgressBar.ValueProperty] = new Avalonia.Data.Binding("Row.LinkZoneCount"),
                [!ProgressBar.MaximumProperty] = new Avalonia.Data.Binding("Row.MaxLogicalElement"),
                [!IsVisibleProperty] = new Avalonia.Data.Binding("Row.MaxLogicalElement"),
                ShowProgressText = true,
                ProgressTextFormat = ResManager.ProgressBarText
            }),
        });

        return treeList;
    }

    #endregion
}
