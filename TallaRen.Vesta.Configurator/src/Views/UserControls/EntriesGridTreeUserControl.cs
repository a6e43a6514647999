/*
 * Builds the entries page's visual tree in code. A dock layout has a main pane with a category
 * selector above a multi-select device tree, plus a bottom auto-hide pane with a property grid for
 * the focused device, and a legend row sits beneath everything. Controls reach the view model
 * through string binding paths (Devices, SelectedDevice, EntryCategory, MenuItems and others) and
 * through event triggers that forward control events to named commands. Delay, option and signal
 * columns switch visibility through data triggers that watch EntryCategory on the control
 * registered as EntryGrid, while several other columns bind to IsShown. InitializeLayout drives
 * the build and completes the name scope only after every name is registered.
 */
#nullable enable

using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Configurator.Templates;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using MenuItemModel = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class EntriesGridTreeUserControl : UserControl
{
    /// <summary>
    /// Each table gives an explicit visibility for each of the four listed categories, so a
    /// category switch always sets IsVisible instead of keeping the previous value. For example,
    /// choosing Delays shows the delay columns and hides the option and signal columns, while All
    /// shows all three groups.
    /// </summary>
    private static readonly (EVisibleCategory Category, bool IsVisible)[] DelayColumnVisibility =
    {
        (EVisibleCategory.Options, false),
        (EVisibleCategory.All, true),
        (EVisibleCategory.Delays, true),
        (EVisibleCategory.Signals, false)
    };

    private static readonly (EVisibleCategory Category, bool IsVisible)[] OptionColumnVisibility =
    {
        (EVisibleCategory.Options, true),
        (EVisibleCategory.All, true),
        (EVisibleCategory.Delays, false),
        (EVisibleCategory.Signals, false)
    };

    private static readonly (EVisibleCategory Category, bool IsVisible)[] SignalColumnVisibility =
    {
        (EVisibleCategory.Options, false),
        (EVisibleCategory.All, true),
        (EVisibleCategory.Delays, false),
        (EVisibleCategory.Signals, true)
    };

    /// <summary>
    /// Replaces Content and fills a fresh name scope. The control is named and registered as
    /// EntryGrid because the category column triggers find it by that ElementName to read
    /// DataContext.EntryCategory. Renaming either side stops the columns from switching.
    /// </summary>
    private void InitializeLayout()
    {
        var nameScope = new NameScope();

        Name = "EntryGrid";
        nameScope.Register("EntryGrid", this);

        // Row 0 holds the dock manager and the Auto row 1 holds the legend added at the end.
        var rootGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto") };
        Content = rootGrid;

        var dockManager = new DockManager();
        rootGrid.Children.Add(dockManager);

        // The dock manager's Initialized and Loaded events invoke WindowLoadedCommand and
        // LoadedCommand without passing event args.
        var dockBehaviors = Interaction.GetBehaviors(dockManager);
        dockBehaviors.Add(CreateCommandTrigger("Initialized", "WindowLoadedCommand"));
        dockBehaviors.Add(CreateCommandTrigger("Loaded", "LoadedCommand"));

        var propertyGrid = new EntryPropertyGrid();
        propertyGrid.Bind(EntryPropertyGrid.DeviceProperty, new Binding("SelectedDevice"));

        var settingsScrollViewer = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
            Content = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Children = { propertyGrid }
            }
        };
        // The settings content is hidden while SelectedDevice is null, so the pane shows nothing
        // until a device is focused.
        settingsScrollViewer.Bind(Visual.IsVisibleProperty, new Binding("SelectedDevice") { Converter = ObjectConverters.IsNotNull });

        // Docked at the bottom with automatic height. The pane inside can be minimized or
        // maximized but not closed.
        var settingsGroup = new AutoHideGroup
        {
            Dock = global::Avalonia.Controls.Dock.Bottom,
            DockHeight = GridLength.Auto
        };
        settingsGroup.Items.Add(new DockPane
        {
            Header = ResManager.Settings,
            AllowClose = false,
            AllowMaximize = true,
            AllowMinimize = true,
            Content = settingsScrollViewer
        });
        dockManager.AutoHideGroups.Add(settingsGroup);

        // The Auto row 0 takes the category selector and row 1 takes the tree list, which sets its
        // own row.
        var systemsGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };

        var systemsPane = new DocumentPane
        {
            Name = "dockPaneSystems",
            AllowClose = false,
            Content = systemsGrid
        };
        // Registered under the same name as the pane's Name, so name lookups in this scope find
        // it.
        nameScope.Register("dockPaneSystems", systemsPane);

        var rootGroup = new DockGroup
        {
            Orientation = Orientation.Vertical,
            DockHeight = new GridLength(1, GridUnitType.Star)
        };
        rootGroup.Items.Add(systemsPane);
        dockManager.Root = rootGroup;

        var categoryEditor = new SegmentedEditor { Margin = new Thickness(10) };
        // Two-way with PropertyChanged, so picking a segment writes EntryCategory at once. The
        // category column data triggers react to that value.
        categoryEditor.Bind(BaseEditor.EditorValueProperty,
            new Binding("EntryCategory") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        // The enum items source markup extension is evaluated directly in code, with no service
        // provider, to list the EVisibleCategory values as segments.
        categoryEditor.SetValue(SegmentedEditor.ItemsSourceProperty,
            new EnumItemsSource { EnumType = typeof(EVisibleCategory) }.ProvideValue(null!));
        systemsGrid.Children.Add(categoryEditor);

        var treeList = CreateDeviceTreeList(nameScope);
        systemsGrid.Children.Add(treeList);

        // The legend's look comes only from the template resource found by key; if no resource
        // matches, the template is null.
        var legend = new ContentControl();
        Grid.SetRow(legend, 1);
        legend.SetValue(ContentControl.ContentTemplateProperty, FindStaticResource("EntriesExitsZonesTacticsStateLegendsControlTemplate"));
        rootGrid.Children.Add(legend);

        // The scope is attached and then completed only after every name is registered, including
        // the tree list and columns added inside CreateDeviceTreeList.
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Configures the device tree over Devices, with children read from ChildrenDevices and the
    /// HasChildren flag. Focus and multi-selection are written back to SelectedDevice and
    /// SelectedDevices as soon as they change. Sorting, node filtering and cell edits are not
    /// handled here: their events go to view model commands with the event args passed along.
    /// </summary>
    private TreeListControl CreateDeviceTreeList(INameScope nameScope)
    {
        var treeList = new TreeListControl
        {
            Name = "DeviceTreeList",
            AutoGenerateColumns = false,
            HasChildrenFieldName = "HasChildren",
            ChildrenFieldName = "ChildrenDevices",
            // All nodes built at once: the page's node filter hides the panel, which only shows as an entry's ancestor
            AllowDynamicDataLoading = false,
            SelectionMode = RowSelectionMode.Multiple,
            ShowAutoFilterRow = true,
            ShowConditionInAutoFilterRow = true,
            FilterMode = (FilterMode)1,
            AllowImmediateEditorValuePosting = true,
            ShowNodeImages = true
        };
        Grid.SetRow(treeList, 1);
        nameScope.Register("DeviceTreeList", treeList);
        treeList.Classes.Add("searchableTreeList");
        treeList.Classes.Add("hierarchicalTreeList");

        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("Devices"));
        treeList.Bind(DataControlBase.FocusedItemProperty,
            new Binding("SelectedDevice") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        treeList.Bind(DataControlBase.SelectedItemsProperty,
            new Binding("SelectedDevices") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, FindStaticResource("ImageSelector"));

        var treeListBehaviors = Interaction.GetBehaviors(treeList);

        var updateBehavior = new TreeListControlBehavior();
        // These bindings use the tree list as source and go through its DataContext explicitly to
        // reach GridUpdateService and TreeListControlCommandsList.
        updateBehavior.Bind(TreeListControlBehavior.ServiceProperty, new Binding("DataContext.GridUpdateService") { Source = treeList });
        updateBehavior.Bind(TreeListControlBehavior.CommandsForUpdateProperty, new Binding("DataContext.TreeListControlCommandsList") { Source = treeList });
        treeListBehaviors.Add(updateBehavior);

        treeListBehaviors.Add(CreateCommandTrigger("CustomColumnSort", "CustomSortCommand", true));
        treeListBehaviors.Add(CreateCommandTrigger("CustomNodeFilter", "CustomNodeFilterCommand", true));
        treeListBehaviors.Add(CreateCommandTrigger("CellValueChanged", "TreeListCellValueChangedCommand", true));

        // Context menu entries come from MenuItems. Each MenuItemModel is rendered by
        // BuildMenuItemContent, and the template ignores the item and parent arguments it
        // receives.
        var contextMenu = new PopupMenu();
        contextMenu.Bind(PopupMenu.ItemsSourceProperty, new Binding("MenuItems"));
        contextMenu.DataTemplates.Add(new FuncDataTemplate<MenuItemModel>((_, _) => BuildMenuItemContent()));
        ToolbarManager.SetContextPopup(treeList, contextMenu);

        AddColumns(treeList, nameScope);

        return treeList;
    }

    /// <summary>
    /// Adds the columns in display order and registers most of them by name in the shared scope.
    /// Description, Floor, NumberRoom, NameRoom and Notation follow IsShown, and the twelve
    /// category columns follow the visibility tables. Name, AddressString, TypeEntry and TypeSignal
    /// have no visibility binding here.
    /// </summary>
    private void AddColumns(TreeListControl treeList, INameScope nameScope)
    {
        var star = new GridLength(1, GridUnitType.Star);

        // Starts sorted ascending, using the custom sort mode whose CustomColumnSort event the
        // tree list's trigger forwards to CustomSortCommand.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Type,
            FieldName = "Name",
            SortMode = SortMode.Custom,
            AllowEditing = false,
            SortDirection = ListSortDirection.Ascending,
            ReadOnly = true,
            Width = star,
            CellTemplate = CreateCellTemplate(BuildNameCell)
        });

        var descriptionColumn = new TreeListColumn
        {
            Header = ResManager.Description,
            Name = "Description",
            FieldName = "Description",
            Width = star,
            ReadOnly = true,
            CellTemplate = CreateCellTemplate(BuildDescriptionCell)
        };
        nameScope.Register("Description", descriptionColumn);
        descriptionColumn.Bind(ColumnBase.IsVisibleProperty, CreateIsShownBinding());
        treeList.Columns.Add(descriptionColumn);

        // Uses custom sort mode like the Name column, so its sorting also goes through the
        // CustomColumnSort trigger.
        var addressColumn = new TreeListColumn
        {
            Header = ResManager.AddressDevice,
            Name = "AddressString",
            FieldName = "AddressString",
            ReadOnly = true,
            AllowEditing = false,
            Width = star,
            SortMode = SortMode.Custom
        };
        nameScope.Register("AddressString", addressColumn);
        treeList.Columns.Add(addressColumn);

        // Half the width of the other star-sized columns.
        var floorColumn = new TreeListColumn
        {
            Header = ResManager.Floor,
            Name = "Floor",
            FieldName = "Floor",
            Width = new GridLength(0.5, GridUnitType.Star),
            ReadOnly = true
        };
        nameScope.Register("Floor", floorColumn);
        floorColumn.Bind(ColumnBase.IsVisibleProperty, CreateIsShownBinding());
        treeList.Columns.Add(floorColumn);

        var numberRoomColumn = new TreeListColumn
        {
            Header = ResManager.NumberRoom,
            Name = "NumberRoom",
            FieldName = "NumberRoom",
            ReadOnly = true,
            Width = star
        };
        nameScope.Register("NumberRoom", numberRoomColumn);
        numberRoomColumn.Bind(ColumnBase.IsVisibleProperty, CreateIsShownBinding());
        treeList.Columns.Add(numberRoomColumn);

        var nameRoomColumn = new TreeListColumn
        {
            Header = ResManager.NameRoom,
            Name = "NameRoom",
            FieldName = "NameRoom",
            Width = star
        };
        nameScope.Register("NameRoom", nameRoomColumn);
        nameRoomColumn.Bind(ColumnBase.IsVisibleProperty, CreateIsShownBinding());
        treeList.Columns.Add(nameRoomColumn);

        treeList.Columns.Add(CreateTemplatedColumn(ResManager.TypeEntry, "TypeEntry", BuildTypeEntryCell));
        treeList.Columns.Add(CreateTemplatedColumn(ResManager.TypeSignal, "TypeSignal", BuildTypeSignalCell));

        // Five delay columns, three option columns (EnableAlarmAfterBad, EnableAutoRearm,
        // EnableResetShl) and four signal columns. For example, with EntryCategory at Signals,
        // only InvertAlarm, EBreak, EShort and EAlarm stay visible among these twelve.
        AddCategoryColumn(treeList, nameScope, ResManager.AlarmDelay, "AlarmDelay", BuildAlarmDelayCell, DelayColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.AlarmOffDelay, "AlarmOffDelay", BuildAlarmOffDelayCell, DelayColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.FailureDelay, "FailureDelay", BuildFailureDelayCell, DelayColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.FailureOffDelay, "FailureOffDelay", BuildFailureOffDelayCell, DelayColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.NoAnswerDelay, "NoAnswerDelay", BuildNoAnswerDelayCell, DelayColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.EnableAlarmAfterBad, "EnableAlarmAfterBad", BuildEnableAlarmAfterBadCell, OptionColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.EnableAutoRearm, "EnableAutoRearm", BuildEnableAutoRearmCell, OptionColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.InvertAlarm, "InvertAlarm", BuildInvertAlarmCell, SignalColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.Break, "EBreak", BuildBreakCell, SignalColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.Short, "EShort", BuildShortCell, SignalColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.Alarm, "EAlarm", BuildAlarmCell, SignalColumnVisibility);
        AddCategoryColumn(treeList, nameScope, ResManager.EnableResetShl, "EnableResetShl", BuildEnableResetShlCell, OptionColumnVisibility);

        var notationColumn = new TreeListColumn
        {
            Header = ResManager.Notation,
            Name = "Notation",
            FieldName = "Notation",
            Width = star,
            ReadOnly = true
        };
        nameScope.Register("Notation", notationColumn);
        notationColumn.Bind(ColumnBase.IsVisibleProperty, CreateIsShownBinding());
        treeList.Columns.Add(notationColumn);
    }

    /// <summary>
    /// A star-width column whose cells are built by the given factory. It is used for the two type
    /// columns and every category column.
    /// </summary>
    private static TreeListColumn CreateTemplatedColumn(object header, string fieldName, Func<Control> buildCell) =>
        new()
        {
            Header = header,
            FieldName = fieldName,
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCellTemplate(buildCell)
        };

    /// <summary>
    /// For each table entry, a data trigger compares EntryCategory with that entry's category and,
    /// on a match, sets the column's IsVisible to the entry's flag. The binding names EntryGrid and
    /// carries the scope explicitly as a weak reference, so the lookup resolves in this control's
    /// scope although the trigger sits on a column.
    /// </summary>
    private static void AddCategoryColumn(TreeListControl treeList,
                                          INameScope nameScope,
                                          object header,
                                          string fieldName,
                                          Func<Control> buildCell,
                                          (EVisibleCategory Category, bool IsVisible)[] visibility)
    {
        var column = CreateTemplatedColumn(header, fieldName, buildCell);
        var behaviors = Interaction.GetBehaviors(column);

        foreach (var (category, isVisible) in visibility)
        {
            var trigger = new DataTriggerBehavior();
            trigger.Bind(DataTriggerBehavior.BindingProperty,
                new Binding("DataContext.EntryCategory")
                {
                    ElementName = "EntryGrid",
                    NameScope = new WeakReference<INameScope?>(nameScope)
                });
            trigger.ComparisonCondition = ComparisonConditionType.Equal;
            trigger.Value = category;
            trigger.Actions.Add(new ChangePropertyAction
            {
                PropertyName = "IsVisible",
                Value = isVisible ? "True" : "False"
            });
            behaviors.Add(trigger);
        }

        treeList.Columns.Add(column);
    }

    /// <summary>
    /// Builds an event trigger that, when the named event fires, invokes the command bound at
    /// commandPath on the data context. It passes the event args as the parameter only when asked.
    /// </summary>
    private static EventTriggerBehavior CreateCommandTrigger(string eventName, string commandPath, bool passEventArgsToCommand = false)
    {
        var trigger = new EventTriggerBehavior { EventName = eventName };

        var action = new InvokeCommandAction { PassEventArgsToCommand = passEventArgsToCommand };
        action.Bind(InvokeCommandAction.CommandProperty, new Binding(commandPath));
        trigger.Actions.Add(action);

        return trigger;
    }

    /// <summary>
    /// One-way from IsShown, refreshed on property change.
    /// </summary>
    private static Binding CreateIsShownBinding() =>
        new("IsShown") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

    /// <summary>
    /// The template matches every data item and builds a new control from the factory for each
    /// cell, ignoring the data argument.
    /// </summary>
    private static IDataTemplate CreateCellTemplate(Func<Control> buildCell) =>
        new FuncDataTemplate(_ => true, (_, _) => buildCell());

    /// <summary>
    /// Searches this control and its ancestors first, then the application resources. It returns
    /// null when neither has the key or when there is no current application.
    /// </summary>
    private object? FindStaticResource(string key) =>
        this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);
}
