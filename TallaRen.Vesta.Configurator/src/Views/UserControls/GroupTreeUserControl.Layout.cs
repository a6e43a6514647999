/*
 * Builds the whole group-tree screen in code. It creates two multi-select tree lists, one over the
 * view-model's Devices and one over its LogicalElementsCollection, docks them side by side with a
 * settings pane under the second list, and adds a drag hint overlay and a bottom strip with a
 * legend and a link counter. Populate creates the controls and registers the root and both lists
 * by name in one NameScope, which it attaches to the root and completes only after the tree is
 * assembled. CommandTrigger turns tree events such as sorting, filtering, drag and drop, cell
 * edits and double taps into view-model commands. Context menus draw their entries through
 * MenuItemContent, text cells come from TextCellTemplate, and FindStaticResource looks up
 * converters and templates on the root first and the application second.
 */
#pragma warning disable 1591

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Controls.Templates;
    using global::Avalonia.Data;
    using global::Avalonia.Data.Converters;
    using global::Avalonia.Layout;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Immutable;
    using global::Avalonia.Markup.Xaml.MarkupExtensions;
    using global::Avalonia.Styling;
    using global::Avalonia.Xaml.Interactions.Core;
    using global::Avalonia.Xaml.Interactivity;
    using global::Zenlavo.AvaloniaUI.Controls.Bars;
    using global::Zenlavo.AvaloniaUI.Controls.DataControl;
    using global::Zenlavo.AvaloniaUI.Controls.Docking;
    using global::Zenlavo.AvaloniaUI.Controls.TreeList;
    using global::Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
    using global::TallaRen.Vesta.Common.UI.Behaviors;
    using global::TallaRen.Vesta.Configurator.Services.Converters;
    using global::TallaRen.Vesta.Configurator.Templates;
    using ResManager = global::TallaRen.Vesta.Common.ResManager;


    internal sealed partial class GroupTreeUserControl : global::Avalonia.Controls.UserControl
    {
        /// <summary>
        /// A context-menu entry as the other pages build it: a toolbar button bound to the item's
        /// header, glyph, visibility, command and hot key.
        /// </summary>
        private static Control MenuItemContent()
        {
            // Each call returns a new button, so every menu entry gets its own control. The
            // bindings carry no source, so they resolve against the data context the popup gives
            // the entry, which is the Models.MenuItem the template matched.
            var item = new ToolbarButtonItem();
            item.Bind(ToolbarItem.HeaderProperty, new Binding("HeaderName"));
            item.Bind(ToolbarItem.GlyphProperty, new Binding("Glyph"));
            // Visible only hides the entry's button; the entry itself stays in the menu's items.
            item.Bind(Visual.IsVisibleProperty, new Binding("Visible"));
            item.Bind(ToolbarItem.CommandProperty, new Binding("Command"));
            item.Bind(ToolbarItem.HotKeyProperty, new Binding("KeyGesture"));
            return item;
        }

        /// <summary>
        /// The steps run in a fixed order: create the controls and register their names, attach
        /// behaviors and popups, assemble the dock layout and the outer grid, assign the content,
        /// and only then attach and complete the name scope.
        /// </summary>
        private static void Populate(global::System.IServiceProvider serviceProvider, GroupTreeUserControl rootInstance)
        {
            // One scope collects every name for this control. It is attached to the root at the
            // end rather than here, and Complete comes last because Avalonia rejects registrations
            // on a completed scope.
            var nameScope = new NameScope();
            // Setting Name and registering the same string keep the root's own Name and its entry
            // in the scope in step, so a lookup of GroupGridView finds rootInstance.
            rootInstance.Name = "GroupGridView";
            nameScope.Register("GroupGridView", rootInstance);

            // ElementGuid identifies each row and ParentViewGuid names its parent's key, which is
            // how the flat Devices collection becomes a tree. The focused item and the selected
            // items are both bound two-way and pushed on every property change, so the view-model
            // sees each change at once and can also move the focus or selection itself.
            var deviceTreeList = new TreeListControl
            {
                Name = "DeviceTreeList",
                Classes = { "searchableTreeList" },
                [!DataControlBase.ItemsSourceProperty] = new Binding("Devices"),
                [!!DataControlBase.FocusedItemProperty] = new Binding("SelectedDevice")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                [!DataControlBase.SelectedItemsProperty] = new Binding("SelectedDevices")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                KeyFieldName = "ElementGuid",
                ParentFieldName = "ParentViewGuid",
                SelectionMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.RowSelectionMode.Multiple,
                ShowAutoFilterRow = true,
                ShowConditionInAutoFilterRow = true,
                FilterMode = global::Zenlavo.AvaloniaUI.Controls.TreeList.FilterMode.ShowMatchesWithAncestors,
                ShowNodeImages = true,
                EditorShowMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.EditorShowMode.PointerPressedInFocusedCell,
                AllowDragDrop = true,
                [TreeListControlBase.NodeImageSelectorProperty] = FindStaticResource(rootInstance, "ImageSelector"),
                Columns =
                {
                    new TreeListColumn
                    {
                        // Five of the eight columns are read-only; only the TypeEntry, TypeSignal
                        // and Signal columns leave editing on, each with its own editor template.
                        // Name and Address use SortMode.Custom, whose order comes from the
                        // CustomColumnSort trigger wired after the list, and Address starts sorted
                        // ascending. Widths are star shares, so the address column's .5 gets half
                        // the width of each 1* column.
                        Header = ResManager.Type,
                        FieldName = "Name",
                        ReadOnly = true,
                        Width = new GridLength(1, GridUnitType.Star),
                        SortMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.SortMode.Custom,
                        AllowEditing = false,
                        CellTemplate = TextCellTemplate("Name")
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.AddressDevice,
                        FieldName = "AddressString",
                        ReadOnly = true,
                        Width = new GridLength(.5, GridUnitType.Star),
                        SortMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.SortMode.Custom,
                        SortDirection = global::System.ComponentModel.ListSortDirection.Ascending,
                        AllowEditing = false
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.SerialNumber,
                        FieldName = "SerialNumber",
                        ReadOnly = true,
                        Width = new GridLength(1, GridUnitType.Star),
                        AllowEditing = false
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.TextForLoading,
                        FieldName = "TextForLoading",
                        ReadOnly = true,
                        Width = new GridLength(1, GridUnitType.Star),
                        AllowEditing = false
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.TypeEntry,
                        FieldName = "TypeEntry",
                        Width = new GridLength(1, GridUnitType.Star),
                        CellTemplate = new FuncDataTemplate<object>((_, _) => CreateTypeEntryEditor(new NameScope()))
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.TypeSignal,
                        FieldName = "TypeSignal",
                        Width = new GridLength(1, GridUnitType.Star),
                        CellTemplate = new FuncDataTemplate<object>((_, _) => CreateEntrySignalEditor(new NameScope()))
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.Algorithm,
                        FieldName = "Signal",
                        CellTemplate = new FuncDataTemplate<object>((_, _) => CreateExitModeEditor(new NameScope()))
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.ZonesCountDevice,
                        FieldName = "LinkZoneCount",
                        ReadOnly = true,
                        Width = new GridLength(1, GridUnitType.Star),
                        CellTemplate = FindStaticResource(rootInstance, "ZonesProgressTemplate") as IDataTemplate
                    }
                }
            };
            // The editor columns above pass a fresh NameScope on every cell build, so names inside
            // one row's editor never clash with those of another row.
            nameScope.Register("DeviceTreeList", deviceTreeList);

            // The first behavior receives the device update service and the shared command list.
            // Its bindings name the tree list as Source and read DataContext paths, so they follow
            // whatever view-model the list currently holds.
            var deviceBehaviors = Interaction.GetBehaviors(deviceTreeList);
            deviceBehaviors.Add(new TreeListControlBehavior
            {
                [!TreeListControlBehavior.ServiceProperty] = new Binding("DataContext.DeviceGridUpdateService") { Source = deviceTreeList },
                [!TreeListControlBehavior.CommandsForUpdateProperty] = new Binding("DataContext.TreeListControlCommandsList") { Source = deviceTreeList }
            });
            // Each trigger turns a tree list event into a view-model command and passes the event
            // args along, so the command receives the sort, filter or drag details. Drag start
            // uses a device-specific command, while drag over and drag completion share their
            // commands with the logic list.
            deviceBehaviors.Add(CommandTrigger("CustomColumnSort", "CustomSortCommand", true));
            deviceBehaviors.Add(CommandTrigger("CustomNodeFilter", "CustomNodeFilterCommand", true));
            deviceBehaviors.Add(CommandTrigger("StartDrag", "DragDeviceStartCommand", true));
            // Only the device list forwards CellValueChanged to a command.
            deviceBehaviors.Add(CommandTrigger("CellValueChanged", "TreeListCellValueChangedCommand", true));
            deviceBehaviors.Add(CommandTrigger("CompleteDragDrop", "CompleteDropElementCommand", true));
            deviceBehaviors.Add(CommandTrigger("DragOver", "DragOverElementCommand", true));

            // The popup is attached through ToolbarManager, which also wraps the whole screen at
            // the end. Its items come from MenuItemsDevice, and each Models.MenuItem is drawn by
            // MenuItemContent.
            ToolbarManager.SetContextPopup(deviceTreeList, new PopupMenu
            {
                [!PopupMenu.ItemsSourceProperty] = new Binding("MenuItemsDevice"),
                DataTemplates =
                {
                    new FuncDataTemplate<Models.MenuItem>((_, _) => MenuItemContent())
                }
            });

            // Built like the device list but over LogicalElementsCollection, keyed by ElementGuid
            // with ParentGuid as the parent link. It also turns on immediate posting of editor
            // values and drag and drop between sorted nodes.
            var logicTreeList = new TreeListControl
            {
                Name = "LogicTreeList",
                Classes = { "searchableTreeList" },
                [!DataControlBase.ItemsSourceProperty] = new Binding("LogicalElementsCollection"),
                [!!DataControlBase.FocusedItemProperty] = new Binding("SelectedLogicalElement")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                [!DataControlBase.SelectedItemsProperty] = new Binding("SelectedLogicalElements")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                KeyFieldName = "ElementGuid",
                ParentFieldName = "ParentGuid",
                SelectionMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.RowSelectionMode.Multiple,
                ShowAutoFilterRow = true,
                ShowConditionInAutoFilterRow = true,
                FilterMode = global::Zenlavo.AvaloniaUI.Controls.TreeList.FilterMode.ShowMatchesWithAncestors,
                ShowNodeImages = true,
                [TreeListControlBase.NodeImageSelectorProperty] = FindStaticResource(rootInstance, "ImageSelector"),
                AllowDragDrop = true,
                EditorShowMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.EditorShowMode.PointerPressedInFocusedCell,
                AllowImmediateEditorValuePosting = true,
                AllowDragDropSortedNodes = true,
                Styles =
                {
                    new Style(s => s.OfType<TreeListRowControl>())
                    {
                        // Every row's font weight follows its item's IsZone through
                        // FontWeightConverter. If that resource is missing or isn't an
                        // IValueConverter, the as cast leaves Converter null.
                        Setters =
                        {
                            new Setter(TemplatedControl.FontWeightProperty, new Binding("IsZone")
                            {
                                Converter = FindStaticResource(rootInstance, "FontWeightConverter") as IValueConverter
                            })
                        }
                    }
                },
                Columns =
                {
                    new TreeListColumn
                    {
                        // The group address column sorts on, shows and, having no ReadOnly flag,
                        // allows editing of AddressString. The device address column shares
                        // AddressString as its field but shows NAddressDevice. With widths of 1,
                        // .4, .4 and .6, the name column gets 1/2.4 of the star space, about 42%.
                        Header = ResManager.NameColumnGroup,
                        FieldName = "Name",
                        Width = new GridLength(1, GridUnitType.Star),
                        SortMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.SortMode.Custom,
                        ReadOnly = true,
                        AllowEditing = false,
                        CellTemplate = TextCellTemplate("Name")
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.AddressGroup,
                        FieldName = "AddressString",
                        Width = new GridLength(.4, GridUnitType.Star),
                        SortMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.SortMode.Custom,
                        SortDirection = global::System.ComponentModel.ListSortDirection.Ascending,
                        CellTemplate = TextCellTemplate("AddressString")
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.AddressDevice,
                        FieldName = "AddressString",
                        Width = new GridLength(.4, GridUnitType.Star),
                        ReadOnly = true,
                        SortMode = global::Zenlavo.AvaloniaUI.Controls.DataControl.SortMode.Custom,
                        AllowEditing = false,
                        CellTemplate = TextCellTemplate("NAddressDevice")
                    },
                    new TreeListColumn
                    {
                        Header = ResManager.TextForLoading,
                        FieldName = "Device.TextForLoading",
                        ReadOnly = true,
                        Width = new GridLength(.6, GridUnitType.Star),
                        AllowEditing = false,
                        CellTemplate = TextCellTemplate("Device.TextForLoading")
                    }
                }
            };
            // Registered like the device list, so both lists can be found by name in the same
            // scope.
            nameScope.Register("LogicTreeList", logicTreeList);

            // The logic list's update behavior takes ZoneGridUpdateService but the same
            // TreeListControlCommandsList as the device list.
            var logicBehaviors = Interaction.GetBehaviors(logicTreeList);
            logicBehaviors.Add(new TreeListControlBehavior
            {
                [!TreeListControlBehavior.ServiceProperty] = new Binding("DataContext.ZoneGridUpdateService") { Source = logicTreeList },
                [!TreeListControlBehavior.CommandsForUpdateProperty] = new Binding("DataContext.TreeListControlCommandsList") { Source = logicTreeList }
            });
            logicBehaviors.Add(CommandTrigger("CustomColumnSort", "CustomSortCommand", true));
            logicBehaviors.Add(CommandTrigger("CustomNodeFilter", "CustomNodeFilterCommand", true));
            // Dragging starts from its own command here, and unlike the device list this list also
            // forwards Drop, to DropElementCommand.
            logicBehaviors.Add(CommandTrigger("StartDrag", "DragStartElementCommand", true));
            logicBehaviors.Add(CommandTrigger("DragOver", "DragOverElementCommand", true));
            logicBehaviors.Add(CommandTrigger("Drop", "DropElementCommand", true));
            logicBehaviors.Add(CommandTrigger("CompleteDragDrop", "CompleteDropElementCommand", true));
            // Double tapping a row calls RowDoubleClickCommand with the event args; the device
            // list has no such trigger.
            logicBehaviors.Add(CommandTrigger("DoubleTapped", "RowDoubleClickCommand", true));

            // This popup reads MenuItems rather than MenuItemsDevice, so each list keeps its own
            // menu while sharing the entry template.
            ToolbarManager.SetContextPopup(logicTreeList, new PopupMenu
            {
                [!PopupMenu.ItemsSourceProperty] = new Binding("MenuItems"),
                DataTemplates =
                {
                    new FuncDataTemplate<Models.MenuItem>((_, _) => MenuItemContent())
                }
            });

            // The settings header is built from SelectedLogicalElement by SettingsNameConverter.
            // It therefore changes with the focus in the logic list, whose focused item is bound
            // two-way to that same property.
            var settingsPane = new DocumentPane
            {
                AllowClose = false,
                [!DockPane.HeaderProperty] = new Binding("SelectedLogicalElement")
                {
                    Converter = new SettingsNameConverter()
                },
                Content = new ScrollViewer
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                    Content = new StackPanel
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Children =
                        {
                            new StackPanel
                            {
                                // The entry and exit grids sit in a panel shown only while
                                // SelectedLogicalElement.Device is not null; otherwise the panel
                                // is hidden and only the logical element grid below it remains.
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                VerticalAlignment = VerticalAlignment.Stretch,
                                [!Visual.IsVisibleProperty] = new Binding("SelectedLogicalElement.Device")
                                {
                                    Converter = ObjectConverters.IsNotNull
                                },
                                Children =
                                {
                                    new EntryPropertyGrid
                                    {
                                        // Both grids read the element's Device rather than the
                                        // element itself. LogicalElementPropertyGrid has no
                                        // explicit binding and works from the data context it
                                        // inherits.
                                        [!EntryPropertyGrid.DeviceProperty] = new Binding("SelectedLogicalElement.Device")
                                    },
                                    new ExitPropertyGrid
                                    {
                                        [!ExitPropertyGrid.DeviceProperty] = new Binding("SelectedLogicalElement.Device")
                                    }
                                }
                            },
                            new LogicalElementPropertyGrid()
                        }
                    }
                }
            };

            // The root splits horizontally: the device list sits on the left, and on the right a
            // vertical group holds the logic list over the settings pane. Inside the right half
            // the 2* and 1* heights give the logic list two thirds of the height, for example 400
            // of 600 pixels, and the settings pane the remaining 200.
            var dockManager = new DockManager
            {
                Root = new DockGroup
                {
                    Orientation = Avalonia.Layout.Orientation.Horizontal,
                    Items =
                    {
                        new DockGroup
                        {
                            DockHeight = new GridLength(1, GridUnitType.Star),
                            Items =
                            {
                                new DocumentPane
                                {
                                    // AllowClose is false on all three panes, so none of them can
                                    // be closed.
                                    AllowClose = false,
                                    Header = ResManager.DevicesGroup,
                                    Content = deviceTreeList
                                }
                            }
                        },
                        new DockGroup
                        {
                            DockHeight = new GridLength(1, GridUnitType.Star),
                            Orientation = Avalonia.Layout.Orientation.Vertical,
                            Items =
                            {
                                new DockGroup
                                {
                                    DockHeight = new GridLength(2, GridUnitType.Star),
                                    Items =
                                    {
                                        new DocumentPane
                                        {
                                            AllowClose = false,
                                            Header = ResManager.CreatedGroup,
                                            Content = logicTreeList
                                        }
                                    }
                                },
                                new DockGroup
                                {
                                    DockHeight = new GridLength(1, GridUnitType.Star),
                                    Items =
                                    {
                                        settingsPane
                                    }
                                }
                            }
                        }
                    }
                }
            };

            // Initialized maps to WindowLoadedCommand and Loaded to LoadedCommand. Neither passes
            // its event args to the command.
            var dockManagerBehaviors = Interaction.GetBehaviors(dockManager);
            dockManagerBehaviors.Add(CommandTrigger("Initialized", "WindowLoadedCommand", false));
            dockManagerBehaviors.Add(CommandTrigger("Loaded", "LoadedCommand", false));

            // The hint list shares row 0 with the dock manager, which sets no row, and it comes
            // later among the grid's children, so it is drawn over the docked panes instead of
            // taking its own space. Its position, visibility and height come from RenderTransform,
            // HintVisible and HintHeight. Each DragInfos item shows its Text on its own
            // Background, and the list is capped at 400 pixels wide.
            var hintListBox = new ListBox
            {
                [Grid.RowProperty] = 0,
                [!ItemsControl.ItemsSourceProperty] = new Binding("DragElements"),
                CornerRadius = new CornerRadius(5, 5, 5, 5),
                Padding = new Thickness(10, 10, 10, 10),
                BorderBrush = new ImmutableSolidColorBrush(Avalonia.Media.Color.FromRgb(0, 0, 0)),
                [!Visual.RenderTransformProperty] = new Binding("RenderTransform"),
                [!Visual.IsVisibleProperty] = new Binding("HintVisible"),
                [!Visual.BoundsProperty] = new Binding("Bounds"),
                BorderThickness = new Thickness(1.5, 1.5, 1.5, 1.5),
                MaxWidth = 400,
                [!Layoutable.HeightProperty] = new Binding("HintHeight"),
                DataTemplates =
                {
                    new FuncDataTemplate<Models.DragInfos>((_, _) => new ListBoxItem
                    {
                        [!ListBoxItem.ContentProperty] = new Binding("Text"),
                        [!ListBoxItem.BackgroundProperty] = new Binding("Background"),
                        CornerRadius = new CornerRadius(0)
                    })
                }
            };

            // The legend spans both rows of the bottom grid in column 0 and takes its look from a
            // template resource; if that resource is absent, the content template is null.
            var legendControl = new ContentControl
            {
                [Grid.ColumnProperty] = 0,
                [Grid.RowSpanProperty] = 2,
                [ContentControl.ContentTemplateProperty] = FindStaticResource(rootInstance, "EntriesExitsZonesTacticsStateLegendsControlTemplate")
            };
            // Legend size changes reach the view-model with the event args, which carry the new
            // size.
            Interaction.GetBehaviors(legendControl).Add(CommandTrigger("SizeChanged", "LegendControlSizeChangedCommand", true));

            // The bottom grid sits in the outer grid's Auto row, so it takes only the height its
            // content needs. Column 0 stretches for the legend, and column 1 sizes to the two
            // counter panels, which are hidden together when IsVisibleExternalDevicesCount is
            // false.
            var bottomGrid = new Grid
            {
                [Grid.RowProperty] = 1,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1, GridUnitType.Star))
                },
                Children =
                {
                    legendControl,
                    new StackPanel
                    {
                        [Grid.ColumnProperty] = 1,
                        [Grid.RowProperty] = 0,
                        Orientation = Avalonia.Layout.Orientation.Vertical,
                        [!Visual.IsVisibleProperty] = new Binding("IsVisibleExternalDevicesCount"),
                        Children =
                        {
                            new TextBlock
                            {
                                // Row 0 of column 1 holds the heading and a separator above the
                                // link counter.
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center,
                                TextAlignment = TextAlignment.Center,
                                Text = ResManager.Counters
                            },
                            new Separator()
                        }
                    },
                    new StackPanel
                    {
                        [Grid.ColumnProperty] = 1,
                        [Grid.RowProperty] = 1,
                        Orientation = Avalonia.Layout.Orientation.Horizontal,
                        [!Visual.IsVisibleProperty] = new Binding("IsVisibleExternalDevicesCount"),
                        Children =
                        {
                            new TextBlock
                            {
                                // The bar shows CurrentPanel.Link one-way on a fixed 0 to 256
                                // scale, so a value of 64 fills a quarter of it, and the bar never
                                // writes back. Its text format comes from ProgressBarText.
                                Margin = new Thickness(5, 5, 5, 5),
                                VerticalAlignment = VerticalAlignment.Center,
                                Text = ResManager.Link
                            },
                            new ProgressBar
                            {
                                Margin = new Thickness(5, 5, 5, 5),
                                [!RangeBase.ValueProperty] = new Binding("CurrentPanel.Link")
                                {
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                },
                                Minimum = 0,
                                Maximum = 256,
                                ShowProgressText = true,
                                MinWidth = 50,
                                Width = 150,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                ProgressTextFormat = ResManager.ProgressBarText
                            }
                        }
                    }
                }
            };

            // The star row holds the dock manager with the hint overlay, and the Auto row holds
            // the bottom grid. Assigning Content makes the whole tree the control's content in one
            // step.
            rootInstance.Content = new ToolbarManager
            {
                Child = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition(new GridLength(1, GridUnitType.Star)),
                        new RowDefinition(GridLength.Auto)
                    },
                    Children =
                    {
                        dockManager,
                        hintListBox,
                        bottomGrid
                    }
                }
            };

            // The scope is attached only after every name is registered and the tree is built.
            // Complete then seals it, so any later Register on it fails.
            NameScope.SetNameScope(rootInstance, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// Builds one event-to-command link: when the named event fires on the control the behavior
        /// is attached to, the command found at commandPath runs, and it gets the event args only
        /// if passEventArgsToCommand is true. The command binding has no source, so it resolves
        /// against the data context of that control.
        /// </summary>
        private static EventTriggerBehavior CommandTrigger(string eventName, string commandPath, bool passEventArgsToCommand)
        {
            return new EventTriggerBehavior
            {
                EventName = eventName,
                Actions =
                {
                    new InvokeCommandAction
                    {
                        [!InvokeCommandAction.CommandProperty] = new Binding(commandPath),
                        PassEventArgsToCommand = passEventArgsToCommand
                    }
                }
            };
        }

        /// <summary>
        /// Builds a cell template that shows the value at the given binding path, resolved by
        /// reflection against the row's data object. The path can differ from the column's
        /// FieldName, so a column can sort and filter on one member while showing another.
        /// </summary>
        private static FuncDataTemplate<object> TextCellTemplate(string path)
        {
            // Each cell gets a new TextBlock, and the path is prefixed with "Row.", so the cell's
            // data context must expose the row object as Row. For example, a nested path
            // Device.TextForLoading becomes Row.Device.TextForLoading.
            return new FuncDataTemplate<object>((_, _) => new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("Row." + path)
            });
        }

        /// <summary>
        /// Searches owner's resources first and then the application's. It returns null when
        /// neither has the key, and callers either store that null or get null again from an as
        /// cast.
        /// </summary>
        private static object? FindStaticResource(StyledElement owner, string key)
        {
            if (owner.TryFindResource(key, out var value))
            {
                return value;
            }

            // The pattern match skips the application lookup when Application.Current is null and
            // returns null in that case.
            return Application.Current is { } application && application.TryFindResource(key, out value) ? value : null;
        }
    }
}
#pragma warning restore 1591
