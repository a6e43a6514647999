/*
 * Builds this control's whole visual tree in code instead of markup. A toolbar-managed grid holds
 * a dock layout in its star row and a legend-and-counters strip in its auto row. The dock layout
 * places a device tree on the left and, on the right, a logic tree above a settings pane. A
 * drag-hint list overlays the dock area. Almost every property, collection, selection and command
 * comes from bindings by path to the view model. Event triggers forward tree-list and layout
 * events to view-model commands. BuildLayout threads one NameScope through the tree-list builders
 * and completes it only after every name is registered.
 */
using System;
using System.ComponentModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Configurator.Services.Converters;
using TallaRen.Vesta.Configurator.Templates;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class RayGridTreeUserControl : UserControl
    {
        /// <summary>
        /// Static entry point for constructing the layout; serviceProvider is used only to
        /// materialise the settings-header converter. The NameScope is filled as the parts are
        /// created, then attached to the control and completed at the very end, so every Register
        /// call must happen before Complete.
        /// </summary>
        private static void BuildLayout(IServiceProvider serviceProvider, RayGridTreeUserControl control)
        {
            var nameScope = new NameScope();
            control.Name = "RayGridView";
            nameScope.Register("RayGridView", control);

            // Row 0 (star) is shared by the dock manager and the drag hint, and row 1 (auto) takes
            // the counters panel; each helper sets its own Grid.Row.
            var rootGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto") };
            control.Content = new ToolbarManager { Child = rootGrid };

            var dockManager = new DockManager();
            rootGrid.Children.Add(dockManager);
            // Initialized and Loaded pass no event args to their commands; SizeChanged passes its
            // args so the command can read the new size.
            AddCommandTrigger(dockManager, "Initialized", "WindowLoadedCommand", false);
            AddCommandTrigger(dockManager, "Loaded", "LoadedCommand", false);
            AddCommandTrigger(dockManager, "SizeChanged", "WindowGridSizeChangedCommand", true);

            var rootGroup = new DockGroup { Orientation = Orientation.Horizontal };
            dockManager.Root = rootGroup;

            var devicesGroup = new DockGroup { DockHeight = new GridLength(1, GridUnitType.Star) };
            rootGroup.Items.Add(devicesGroup);
            var devicesPane = new DocumentPane { AllowClose = false, Header = ResManager.DevicesRay };
            devicesGroup.Items.Add(devicesPane);
            devicesPane.Content = control.CreateDeviceTreeList(nameScope);

            // Right-hand column stacking the logic tree over the settings pane with star weights 2
            // and 1.
            var rayGroup = new DockGroup { DockHeight = new GridLength(1, GridUnitType.Star), Orientation = Orientation.Vertical };
            rootGroup.Items.Add(rayGroup);

            var logicGroup = new DockGroup { DockHeight = new GridLength(2, GridUnitType.Star) };
            rayGroup.Items.Add(logicGroup);
            var logicPane = new DocumentPane { AllowClose = false, Header = ResManager.CreatedRay };
            logicGroup.Items.Add(logicPane);
            logicPane.Content = control.CreateLogicTreeList(nameScope);

            var settingsGroup = new DockGroup { DockHeight = new GridLength(1, GridUnitType.Star) };
            rayGroup.Items.Add(settingsGroup);
            var settingsPane = new DocumentPane { AllowClose = false };
            settingsGroup.Items.Add(settingsPane);
            // The settings header tracks the focused logical element through the converter;
            // because of the 'as' cast, a ProvideValue result that is not an IValueConverter
            // leaves the binding without a converter.
            settingsPane.Bind(DockPane.HeaderProperty, new Binding("SelectedLogicalElement")
            {
                Converter = new SettingsNameConverter().ProvideValue(serviceProvider) as IValueConverter
            });
            settingsPane.Content = CreateSettingsPanel();

            // Added after the dock manager, so the drag hint draws above it in row 0.
            rootGrid.Children.Add(CreateDragHint());
            rootGrid.Children.Add(control.CreateCountersPanel());

            NameScope.SetNameScope(control, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// Device tree: a flat Devices collection is shown as a hierarchy by matching each item's
        /// ParentViewGuid against another item's ElementGuid. Focus and multi-selection write back
        /// to the view model.
        /// </summary>
        private TreeListControl CreateDeviceTreeList(INameScope nameScope)
        {
            var treeList = new TreeListControl { Name = "DeviceTreeList" };
            nameScope.Register("DeviceTreeList", treeList);
            treeList.Classes.Add("searchableTreeList");
            treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("Devices"));
            treeList.Bind(DataControlBase.FocusedItemProperty, TwoWayBinding("SelectedDevice"));
            treeList.Bind(DataControlBase.SelectedItemsProperty, TwoWayBinding("SelectedDevices"));
            treeList.KeyFieldName = "ElementGuid";
            treeList.ParentFieldName = "ParentViewGuid";
            treeList.SelectionMode = RowSelectionMode.Multiple;
            treeList.ShowAutoFilterRow = true;
            treeList.ShowConditionInAutoFilterRow = true;
            treeList.FilterMode = FilterMode.ShowBranchesWithMatches;
            treeList.ShowNodeImages = true;
            treeList.EditorShowMode = EditorShowMode.PointerReleased;
            treeList.AllowDragDrop = true;
            treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, FindStaticResource("ImageSelector"));

            // Refresh behaviour is driven by the view model's DeviceGridUpdateService.
            AddUpdateBehavior(treeList, "DeviceGridUpdateService");
            // These triggers use the default passEventArgs of true, so each command receives the
            // raw event args, such as the sort or filter arguments.
            AddCommandTrigger(treeList, "CustomColumnSort", "CustomSortCommand");
            AddCommandTrigger(treeList, "CustomNodeFilter", "CustomNodeFilterCommand");
            // Dragging out of this tree has its own start command, while DragOver and
            // CompleteDragDrop reuse the commands of the logic tree. No Drop trigger is attached
            // here.
            AddCommandTrigger(treeList, "StartDrag", "DragDeviceStartCommand");
            AddCommandTrigger(treeList, "CellValueChanged", "TreeListCellValueChangedCommand");
            AddCommandTrigger(treeList, "CompleteDragDrop", "CompleteDropElementCommand");
            AddCommandTrigger(treeList, "DragOver", "DragOverElementCommand");

            AttachContextMenu(treeList, "MenuItemsDevice", CreateDeviceMenuItem);

            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.Type,
                FieldName = "Name",
                ReadOnly = true,
                Width = new GridLength(1, GridUnitType.Star),
                SortMode = SortMode.Custom,
                AllowEditing = false,
                CellTemplate = CellTemplate(CreateDeviceNameCell)
            });
            // Custom sort mode routes ordering through the CustomColumnSort event, and hence
            // CustomSortCommand. Its ascending direction makes address the initial sort key.
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.AddressDevice,
                FieldName = "AddressString",
                ReadOnly = true,
                Width = new GridLength(0.5, GridUnitType.Star),
                SortMode = SortMode.Custom,
                SortDirection = ListSortDirection.Ascending,
                AllowEditing = false
            });
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.SerialNumber,
                FieldName = "SerialNumber",
                ReadOnly = true,
                Width = new GridLength(1, GridUnitType.Star),
                AllowEditing = false
            });
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.TextForLoading,
                FieldName = "TextForLoading",
                ReadOnly = true,
                Width = new GridLength(1, GridUnitType.Star),
                AllowEditing = false
            });
            // This is the only column in this tree not marked ReadOnly, so editor edits (opened on
            // pointer release) raise CellValueChanged and reach TreeListCellValueChangedCommand.
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.TypeSignal,
                FieldName = "TypeSignal",
                Width = new GridLength(1, GridUnitType.Star),
                CellTemplate = CellTemplate(CreateTypeSignalCell)
            });
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.ZonesCountDevice,
                FieldName = "LinkZoneCount",
                ReadOnly = true,
                Width = new GridLength(1, GridUnitType.Star),
                CellTemplate = CellTemplate(CreateLinkZoneCountCell)
            });

            return treeList;
        }

        /// <summary>
        /// Logic tree over LogicalElementsCollection, linked through ParentGuid rather than the
        /// device tree's ParentViewGuid. Unlike the device tree, it accepts drops, handles double
        /// taps and allows drag-drop among sorted nodes.
        /// </summary>
        private TreeListControl CreateLogicTreeList(INameScope nameScope)
        {
            var treeList = new TreeListControl { Name = "LogicTreeList" };
            nameScope.Register("LogicTreeList", treeList);
            treeList.Classes.Add("searchableTreeList");
            treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("LogicalElementsCollection"));
            treeList.Bind(DataControlBase.FocusedItemProperty, TwoWayBinding("SelectedLogicalElement"));
            treeList.Bind(DataControlBase.SelectedItemsProperty, TwoWayBinding("SelectedLogicalElements"));
            treeList.KeyFieldName = "ElementGuid";
            treeList.ParentFieldName = "ParentGuid";
            treeList.SelectionMode = RowSelectionMode.Multiple;
            treeList.ShowAutoFilterRow = true;
            treeList.ShowConditionInAutoFilterRow = true;
            treeList.ShowNodeImages = true;
            treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, FindStaticResource("ImageSelector"));
            treeList.AllowDragDrop = true;
            treeList.FilterMode = FilterMode.ShowBranchesWithMatches;
            treeList.EditorShowMode = EditorShowMode.PointerReleased;
            treeList.AllowImmediateEditorValuePosting = true;
            treeList.AllowDragDropSortedNodes = true;

            AddUpdateBehavior(treeList, "ZoneGridUpdateService");
            AddCommandTrigger(treeList, "CustomColumnSort", "CustomSortCommand");
            AddCommandTrigger(treeList, "CustomNodeFilter", "CustomNodeFilterCommand");
            AddCommandTrigger(treeList, "StartDrag", "DragStartElementCommand");
            AddCommandTrigger(treeList, "DragOver", "DragOverElementCommand");
            AddCommandTrigger(treeList, "Drop", "DropElementCommand");
            AddCommandTrigger(treeList, "CompleteDragDrop", "CompleteDropElementCommand");
            AddCommandTrigger(treeList, "DoubleTapped", "RowDoubleClickCommand");

            // Styles every row's FontWeight from the IsZone value of that row's data via the
            // FontWeightConverter resource. If the resource is missing, the cast yields null and
            // the raw value is used.
            var rowStyle = new Style(selector => selector.OfType<TreeListRowControl>());
            rowStyle.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, new Binding("IsZone")
            {
                Converter = FindStaticResource("FontWeightConverter") as IValueConverter
            }));
            treeList.Styles.Add(rowStyle);

            AttachContextMenu(treeList, "MenuItems", CreateLogicMenuItem);

            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.NameColumnRay,
                FieldName = "Name",
                Width = new GridLength(1, GridUnitType.Star),
                SortMode = SortMode.Custom,
                AllowEditing = false,
                CellTemplate = CellTemplate(CreateElementNameCell)
            });
            // Editable address column; a second column further down binds the same AddressString
            // field read-only under a different header and template.
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.AddressRay,
                FieldName = "AddressString",
                Width = new GridLength(0.4, GridUnitType.Star),
                SortMode = SortMode.Custom,
                SortDirection = ListSortDirection.Ascending,
                CellTemplate = CellTemplate(CreateRayAddressCell)
            });
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.CountDetectorInRay,
                FieldName = "CountDetector",
                Width = new GridLength(0.4, GridUnitType.Star),
                AllowEditing = false,
                CellTemplate = CellTemplate(CreateCountDetectorCell)
            });
            // Same AddressString field as the address column above, but read-only with its own
            // cell template. It sorts custom but has no initial direction.
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.AddressDevice,
                FieldName = "AddressString",
                Width = new GridLength(0.4, GridUnitType.Star),
                ReadOnly = true,
                SortMode = SortMode.Custom,
                AllowEditing = false,
                CellTemplate = CellTemplate(CreateDeviceAddressCell)
            });
            // Nested field path reads TextForLoading from the element's Device.
            treeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.TextForLoading,
                FieldName = "Device.TextForLoading",
                ReadOnly = true,
                Width = new GridLength(0.6, GridUnitType.Star),
                AllowEditing = false,
                CellTemplate = CellTemplate(CreateTextForLoadingCell)
            });

            return treeList;
        }

        /// <summary>
        /// Settings content: device-specific entry and exit grids are shown only while the focused
        /// logical element has a non-null Device. The general LogicalElementPropertyGrid is always
        /// present and takes its data from the inherited DataContext.
        /// </summary>
        private static Control CreateSettingsPanel()
        {
            var settingsPanel = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            var devicePanel = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            settingsPanel.Children.Add(devicePanel);
            // IsNotNull hides the whole device panel, both grids included, when
            // SelectedLogicalElement or its Device is null.
            devicePanel.Bind(Visual.IsVisibleProperty, new Binding("SelectedLogicalElement.Device")
            {
                Converter = ObjectConverters.IsNotNull
            });

            var entryGrid = new EntryPropertyGrid();
            devicePanel.Children.Add(entryGrid);
            entryGrid.Bind(EntryPropertyGrid.DeviceProperty, new Binding("SelectedLogicalElement.Device"));

            var exitGrid = new ExitPropertyGrid();
            devicePanel.Children.Add(exitGrid);
            exitGrid.Bind(ExitPropertyGrid.DeviceProperty, new Binding("SelectedLogicalElement.Device"));

            settingsPanel.Children.Add(new LogicalElementPropertyGrid());

            // The vertical scrollbar is always shown, so the width available to the property grids
            // does not change as content grows.
            return new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                Content = settingsPanel
            };
        }

        /// <summary>
        /// Floating list of the elements being dragged. Its visibility, height and position offset
        /// (via RenderTransform) all come from the view model, and its width is capped at 400. Each
        /// DragInfos item is rendered by CreateDragInfoItem.
        /// </summary>
        private static Control CreateDragHint()
        {
            var hint = new ListBox();
            Grid.SetRow(hint, 0);
            hint.Bind(ItemsControl.ItemsSourceProperty, new Binding("DragElements"));
            hint.CornerRadius = new CornerRadius(5);
            hint.Padding = new Thickness(10);
            hint.BorderBrush = Brushes.Black;
            hint.Bind(Visual.RenderTransformProperty, new Binding("RenderTransform"));
            hint.Bind(Visual.IsVisibleProperty, new Binding("HintVisible"));
            hint.Bind(Visual.BoundsProperty, new Binding("Bounds"));
            hint.BorderThickness = new Thickness(1.5);
            hint.MaxWidth = 400;
            hint.Bind(Layoutable.HeightProperty, new Binding("HintHeight"));
            hint.DataTemplates.Add(new FuncDataTemplate<Models.DragInfos>((_, _) => CreateDragInfoItem()));
            return hint;
        }

        /// <summary>
        /// Bottom strip with three columns and two rows. The legend fills column 0 across both rows
        /// with star width. The "Counters" header spans columns 1–2 in row 0, and the two counters
        /// sit beneath it in row 1.
        /// </summary>
        private Control CreateCountersPanel()
        {
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
                RowDefinitions = new RowDefinitions("Auto,*")
            };
            Grid.SetRow(grid, 1);

            var legend = new ContentControl();
            grid.Children.Add(legend);
            Grid.SetColumn(legend, 0);
            Grid.SetRowSpan(legend, 2);
            legend.Bind(Visual.IsVisibleProperty, new Binding("IsLegendVisible"));
            // The legend's visuals come entirely from the named template resource, and it is shown
            // only while IsLegendVisible is true.
            legend.SetValue(ContentControl.ContentTemplateProperty, FindStaticResource("EntriesExitsZonesTacticsStateLegendsControlTemplate"));
            // Passes SizeChangedEventArgs through, so the view model can react to the legend's new
            // size.
            AddCommandTrigger(legend, "SizeChanged", "LegendControlSizeChangedCommand");

            var header = new StackPanel { Orientation = Orientation.Vertical };
            grid.Children.Add(header);
            Grid.SetColumn(header, 1);
            Grid.SetRow(header, 0);
            Grid.SetColumnSpan(header, 2);
            header.Children.Add(new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                Text = ResManager.Counters
            });
            header.Children.Add(new Separator());

            // Link usage is measured against 256 and flags/partitions against 32. For example, a
            // Link value of 64 fills a quarter of its bar. Only the link counter can be hidden
            // through IsVisibleExternalDevicesCount.
            var linkCounter = CreateCounter(ResManager.Link, "CurrentPanel.Link", 256);
            grid.Children.Add(linkCounter);
            Grid.SetColumn(linkCounter, 1);
            Grid.SetRow(linkCounter, 1);
            linkCounter.Bind(Visual.IsVisibleProperty, new Binding("IsVisibleExternalDevicesCount"));

            var tacticCounter = CreateCounter(ResManager.FlagsAndPartitions, "GlobalTacticCount", 32);
            grid.Children.Add(tacticCounter);
            Grid.SetColumn(tacticCounter, 2);
            Grid.SetRow(tacticCounter, 1);

            return grid;
        }

        /// <summary>
        /// Builds a caption plus a one-way bound progress bar ranging from 0 to maximum. The bar's
        /// text format comes from the ProgressBarText resource.
        /// </summary>
        private static StackPanel CreateCounter(string caption, string valuePath, double maximum)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new TextBlock
            {
                Margin = new Thickness(5),
                VerticalAlignment = VerticalAlignment.Center,
                Text = caption
            });

            var progress = new ProgressBar { Margin = new Thickness(5) };
            panel.Children.Add(progress);
            progress.Bind(RangeBase.ValueProperty, new Binding(valuePath)
            {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            progress.Minimum = 0;
            progress.Maximum = maximum;
            progress.ShowProgressText = true;
            progress.MinWidth = 50;
            progress.Width = 150;
            progress.HorizontalAlignment = HorizontalAlignment.Right;
            progress.ProgressTextFormat = ResManager.ProgressBarText;
            return panel;
        }

        /// <summary>
        /// Looks through this control's resource lookup first, then the application's resources. It
        /// returns null when nothing is found locally and no Application exists.
        /// </summary>
        private object? FindStaticResource(string key) =>
            this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);

        /// <summary>
        /// Used for focus and selection so the tree lists push user changes back to the view model
        /// as soon as the property changes.
        /// </summary>
        private static Binding TwoWayBinding(string path) =>
            new Binding(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

        /// <summary>
        /// The match predicate accepts any data, and the build function ignores the data argument.
        /// Each cell gets a fresh control and relies on the inherited DataContext for its content.
        /// </summary>
        private static IDataTemplate CellTemplate(Func<Control> build) =>
            new FuncDataTemplate(_ => true, (_, _) => build());

        /// <summary>
        /// Registers a PopupMenu as the target's context popup through ToolbarManager. The menu's
        /// items come from the view model at itemsPath, and each Models.MenuItem is rendered by
        /// buildItem.
        /// </summary>
        private static void AttachContextMenu(AvaloniaObject target, string itemsPath, Func<Control> buildItem)
        {
            var menu = new PopupMenu();
            ToolbarManager.SetContextPopup(target, menu);
            menu.Bind(PopupMenu.ItemsSourceProperty, new Binding(itemsPath));
            menu.DataTemplates.Add(new FuncDataTemplate<Models.MenuItem>((_, _) => buildItem()));
        }

        /// <summary>
        /// Both bindings use the target itself as Source with a DataContext path. They therefore
        /// follow the tree list's current DataContext: the update service named by servicePath and
        /// the shared TreeListControlCommandsList.
        /// </summary>
        private static void AddUpdateBehavior(AvaloniaObject target, string servicePath)
        {
            var behavior = new TreeListControlBehavior();
            behavior.Bind(TreeListControlBehavior.ServiceProperty, new Binding("DataContext." + servicePath) { Source = target });
            behavior.Bind(TreeListControlBehavior.CommandsForUpdateProperty, new Binding("DataContext.TreeListControlCommandsList") { Source = target });
            Interaction.GetBehaviors(target).Add(behavior);
        }

        /// <summary>
        /// EventName must name an event on target. When passEventArgs is false the action's
        /// PassEventArgsToCommand is left at its default rather than explicitly cleared.
        /// </summary>
        private static void AddCommandTrigger(AvaloniaObject target, string eventName, string commandPath, bool passEventArgs = true)
        {
            var trigger = new EventTriggerBehavior { EventName = eventName };
            var action = new InvokeCommandAction();
            action.Bind(InvokeCommandAction.CommandProperty, new Binding(commandPath));
            if (passEventArgs)
                action.PassEventArgsToCommand = true;
            trigger.Actions.Add(action);
            Interaction.GetBehaviors(target).Add(trigger);
        }
    }
}
