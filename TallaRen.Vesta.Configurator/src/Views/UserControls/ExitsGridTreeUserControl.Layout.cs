/*
 * Builds the exit page's visual tree in code. It has two rows: a dock manager on top, and a legend
 * below it. The dock manager holds the device tree list under a category selector, plus a settings
 * pane that auto-hides at the bottom and shows only while a device is selected. Fixed information
 * columns bind their visibility to IsShown. Setting columns instead get four data triggers that
 * show or hide them as the view model's ExitCategory changes. View events reach view-model
 * commands through event-trigger behaviors, and named elements collect in one name scope that is
 * attached to the control at the end.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Configurator.Services.Selectors;
using TallaRen.Vesta.Configurator.Templates;
using TallaRen.Vesta.Configurator.Models;
using MenuItemModel = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class ExitsGridTreeUserControl : UserControl
    {
        /// <summary>
        /// Every name must be registered before Complete at the end, because the scope rejects
        /// registration after that.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            Name = "ExitGrid";
            nameScope.Register("ExitGrid", this);

            var layoutGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto") };
            Content = layoutGrid;

            var dockManager = new DockManager();
            AddCommandTrigger(dockManager, "Initialized", "WindowLoadedCommand", false);
            AddCommandTrigger(dockManager, "Loaded", "LoadedCommand", false);

            var propertyGrid = new ExitPropertyGrid();
            propertyGrid.Bind(ExitPropertyGrid.DeviceProperty, new Binding("SelectedDevice"));

            var settingsScroll = new ScrollViewer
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
            settingsScroll.Bind(IsVisibleProperty, new Binding("SelectedDevice") { Converter = ObjectConverters.IsNotNull });

            var settingsPane = new DockPane
            {
                Header = ResManager.Settings,
                AllowClose = false,
                AllowMaximize = true,
                AllowMinimize = true,
                Content = settingsScroll
            };
            var autoHideGroup = new AutoHideGroup { Dock = Dock.Bottom, DockHeight = GridLength.Auto };
            autoHideGroup.Items.Add(settingsPane);
            dockManager.AutoHideGroups.Add(autoHideGroup);

            var categoryEditor = new SegmentedEditor { Margin = new Thickness(10) };
            categoryEditor.Bind(BaseEditor.EditorValueProperty, new Binding("ExitCategory")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            categoryEditor.SetValue(SegmentedEditor.ItemsSourceProperty,
                new EnumItemsSource { EnumType = typeof(EVisibleCategory) }.ProvideValue(null));

            var deviceTreeList = new TreeListControl
            {
                Name = "DeviceTreeList",
                AutoGenerateColumns = false,
                HasChildrenFieldName = "HasChildren",
                // All nodes built at once: the page's node filter hides the panel, which only shows as an exit's ancestor
                AllowDynamicDataLoading = false,
                SelectionMode = RowSelectionMode.Multiple,
                ChildrenFieldName = "ChildrenDevices",
                ShowAutoFilterRow = true,
                ShowConditionInAutoFilterRow = true,
                FilterMode = FilterMode.ShowMatchesWithAncestors,
                AllowImmediateEditorValuePosting = true,
                ShowNodeImages = true
            };
            Grid.SetRow(deviceTreeList, 1);
            nameScope.Register("DeviceTreeList", deviceTreeList);
            deviceTreeList.Classes.Add("searchableTreeList");
            deviceTreeList.Classes.Add("hierarchicalTreeList");
            deviceTreeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("Devices"));
            deviceTreeList.Bind(DataControlBase.FocusedItemProperty, new Binding("SelectedDevice") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            deviceTreeList.Bind(DataControlBase.SelectedItemsProperty, new Binding("SelectedDevices") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            deviceTreeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, FindStaticResource("ImageSelector"));

            deviceTreeList.Styles.Add(new Style(x => x.OfType<Button>().Class("checkBoxButton"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                    new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(0))
                },
                Children =
                {
                    new Style(x => Selectors.Or(
                        x.Nesting().Class(":pointerover"),
                        x.Nesting().Class(":focus"),
                        x.Nesting().Class(":pressed")))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                            new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent)
                        },
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BackgroundBorder"))
                            {
                                Setters = { new Setter(Border.BackgroundProperty, Brushes.Transparent) }
                            },
                            new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                            {
                                Setters = { new Setter(ContentPresenter.ForegroundProperty, Brushes.Transparent) }
                            },
                            new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ButtonBorder"))
                            {
                                Setters = { new Setter(Border.BorderBrushProperty, Brushes.Transparent) }
                            }
                        }
                    }
                }
            });

            var updateBehavior = new TreeListControlBehavior();
            updateBehavior.Bind(TreeListControlBehavior.ServiceProperty, new Binding("DataContext.GridUpdateService") { Source = deviceTreeList });
            updateBehavior.Bind(TreeListControlBehavior.CommandsForUpdateProperty, new Binding("DataContext.TreeListControlCommandsList") { Source = deviceTreeList });
            Interaction.GetBehaviors(deviceTreeList).Add(updateBehavior);
            AddCommandTrigger(deviceTreeList, "CustomColumnSort", "CustomSortCommand", true);
            AddCommandTrigger(deviceTreeList, "CustomNodeFilter", "CustomNodeFilterCommand", true);
            AddCommandTrigger(deviceTreeList, "CellValueChanging", "TreeListCellValueChangedCommand", true);

            var contextMenu = new PopupMenu();
            ToolbarManager.SetContextPopup(deviceTreeList, contextMenu);
            contextMenu.Bind(PopupMenu.ItemsSourceProperty, new Binding("MenuItems"));
            contextMenu.DataTemplates.Add(new FuncDataTemplate<MenuItemModel>((_, _) => BuildMenuItemContent()));

            deviceTreeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.Type,
                FieldName = "Name",
                SortMode = SortMode.Custom,
                AllowEditing = false,
                SortDirection = ListSortDirection.Ascending,
                ReadOnly = true,
                Width = GridLength.Star,
                CellTemplate = CreateCellTemplate(BuildTypeCell)
            });

            var descriptionColumn = new TreeListColumn
            {
                Header = ResManager.Description,
                Name = "Description",
                FieldName = "Description",
                Width = GridLength.Star,
                ReadOnly = true,
                CellTemplate = CreateCellTemplate(BuildDescriptionCell)
            };
            nameScope.Register("Description", descriptionColumn);
            BindIsShown(descriptionColumn);
            deviceTreeList.Columns.Add(descriptionColumn);

            var addressColumn = new TreeListColumn
            {
                Header = ResManager.AddressDevice,
                Name = "AddressString",
                FieldName = "AddressString",
                ReadOnly = true,
                AllowEditing = false,
                Width = GridLength.Star,
                SortMode = SortMode.Custom
            };
            nameScope.Register("AddressString", addressColumn);
            deviceTreeList.Columns.Add(addressColumn);

            deviceTreeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.TextForLoading,
                FieldName = "TextForLoading",
                AllowEditing = false,
                ReadOnly = true,
                Width = GridLength.Star
            });

            var floorColumn = new TreeListColumn
            {
                Header = ResManager.Floor,
                Name = "Floor",
                FieldName = "Floor",
                Width = new GridLength(0.5, GridUnitType.Star),
                ReadOnly = true
            };
            nameScope.Register("Floor", floorColumn);
            BindIsShown(floorColumn);
            deviceTreeList.Columns.Add(floorColumn);

            var numberRoomColumn = new TreeListColumn
            {
                Header = ResManager.NumberRoom,
                Name = "NumberRoom",
                FieldName = "NumberRoom",
                ReadOnly = true,
                Width = GridLength.Star
            };
            nameScope.Register("NumberRoom", numberRoomColumn);
            BindIsShown(numberRoomColumn);
            deviceTreeList.Columns.Add(numberRoomColumn);

            var nameRoomColumn = new TreeListColumn
            {
                Header = ResManager.NameRoom,
                Name = "NameRoom",
                FieldName = "NameRoom",
                Width = GridLength.Star
            };
            nameScope.Register("NameRoom", nameRoomColumn);
            BindIsShown(nameRoomColumn);
            deviceTreeList.Columns.Add(nameRoomColumn);

            deviceTreeList.Columns.Add(new TreeListColumn
            {
                Header = ResManager.Algorithm,
                FieldName = "Signal",
                CellTemplate = CreateCellTemplate(BuildSignalCell)
            });

            var activeTimeColumn = new TreeListColumn
            {
                Header = ResManager.ActiveTime,
                Width = GridLength.Star,
                FieldName = "ActiveTime",
                CellTemplate = CreateCellTemplate(BuildActiveTimeCell)
            };
            AddCategoryVisibility(activeTimeColumn, failures: false, all: true, timings: true, modes: false);
            deviceTreeList.Columns.Add(activeTimeColumn);

            var startStageColumn = new TreeListColumn
            {
                Header = ResManager.StartStage,
                Width = GridLength.Star,
                FieldName = "StartStage",
                CellTemplate = CreateCellTemplate(BuildStartStageCell)
            };
            AddCategoryVisibility(startStageColumn, failures: false, all: true, timings: true, modes: false);
            deviceTreeList.Columns.Add(startStageColumn);

            var noAnswerDelayColumn = new TreeListColumn
            {
                Header = ResManager.NoAnswerDelay,
                Width = GridLength.Star,
                FieldName = "NoAnswerDelay",
                CellTemplate = CreateCellTemplate(BuildNoAnswerDelayCell)
            };
            AddCategoryVisibility(noAnswerDelayColumn, failures: false, all: true, timings: true, modes: false);
            deviceTreeList.Columns.Add(noAnswerDelayColumn);

            var failureDelayColumn = new TreeListColumn
            {
                Header = ResManager.FailureDelay,
                Width = GridLength.Star,
                FieldName = "FailureDelay",
                CellTemplate = CreateCellTemplate(BuildFailureDelayCell)
            };
            AddCategoryVisibility(failureDelayColumn, failures: false, all: true, timings: true, modes: false);
            deviceTreeList.Columns.Add(failureDelayColumn);

            var failureOffDelayColumn = new TreeListColumn
            {
                Header = ResManager.FailureOffDelay,
                Width = GridLength.Star,
                FieldName = "FailureOffDelay",
                CellTemplate = CreateCellTemplate(BuildFailureOffDelayCell)
            };
            AddCategoryVisibility(failureOffDelayColumn, failures: false, all: true, timings: true, modes: false);
            deviceTreeList.Columns.Add(failureOffDelayColumn);

            var noFailureIfOffColumn = new TreeListColumn
            {
                Header = ResManager.NoFailureIfOff,
                Width = GridLength.Star,
                FieldName = "NoFailureIfOff",
                CellTemplate = new CheckBoxExitDeviceTemplateSelector
                {
                    AvailableTemplates =
                    {
                        { "CheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfOffCheckCell) },
                        { "ButtonCheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfOffButtonCell) }
                    }
                }
            };
            AddCategoryVisibility(noFailureIfOffColumn, failures: true, all: true, timings: false, modes: false);
            deviceTreeList.Columns.Add(noFailureIfOffColumn);

            var noFailureIfOnColumn = new TreeListColumn
            {
                Header = ResManager.NoFailureIfOn,
                Width = GridLength.Star,
                FieldName = "NoFailureIfOn",
                CellTemplate = new CheckBoxExitDeviceTemplateSelector
                {
                    AvailableTemplates =
                    {
                        { "CheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfOnCheckCell) },
                        { "ButtonCheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfOnButtonCell) }
                    }
                }
            };
            AddCategoryVisibility(noFailureIfOnColumn, failures: true, all: true, timings: false, modes: false);
            deviceTreeList.Columns.Add(noFailureIfOnColumn);

            var noFailureIfZoneAlarmColumn = new TreeListColumn
            {
                Header = ResManager.NoFailureIfZoneAlarm,
                Width = GridLength.Star,
                FieldName = "NoFailureIfZoneAlarm",
                CellTemplate = new CheckBoxExitDeviceTemplateSelector
                {
                    AvailableTemplates =
                    {
                        { "CheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfZoneAlarmCheckCell) },
                        { "ButtonCheckEditorTemplate", CreateCellTemplate(BuildNoFailureIfZoneAlarmButtonCell) }
                    }
                }
            };
            AddCategoryVisibility(noFailureIfZoneAlarmColumn, failures: true, all: true, timings: false, modes: false);
            deviceTreeList.Columns.Add(noFailureIfZoneAlarmColumn);

            var noBadToZoneColumn = new TreeListColumn
            {
                Header = ResManager.NoBadToGroup,
                Width = GridLength.Star,
                FieldName = "NoBadToZone",
                CellTemplate = CreateCellTemplate(BuildNoBadToZoneCell)
            };
            AddCategoryVisibility(noBadToZoneColumn, failures: true, all: true, timings: false, modes: false);
            deviceTreeList.Columns.Add(noBadToZoneColumn);

            var autoOffIfBadColumn = new TreeListColumn
            {
                Header = ResManager.AutoOffIfBad,
                Width = GridLength.Star,
                FieldName = "AutoOffIfBad",
                CellTemplate = CreateCellTemplate(BuildAutoOffIfBadCell)
            };
            AddCategoryVisibility(autoOffIfBadColumn, failures: true, all: true, timings: false, modes: false);
            deviceTreeList.Columns.Add(autoOffIfBadColumn);

            var passiveModeColumn = new TreeListColumn
            {
                Header = ResManager.Passive,
                Width = GridLength.Star,
                FieldName = "PassiveMode",
                CellTemplate = CreateCellTemplate(BuildPassiveModeCell)
            };
            AddCategoryVisibility(passiveModeColumn, failures: false, all: true, timings: false, modes: true);
            deviceTreeList.Columns.Add(passiveModeColumn);

            var activeModeColumn = new TreeListColumn
            {
                Header = ResManager.Active,
                Width = GridLength.Star,
                FieldName = "ActiveMode",
                CellTemplate = CreateCellTemplate(BuildActiveModeCell)
            };
            AddCategoryVisibility(activeModeColumn, failures: false, all: true, timings: false, modes: true);
            deviceTreeList.Columns.Add(activeModeColumn);

            var notationColumn = new TreeListColumn
            {
                Header = ResManager.Notation,
                Name = "Notation",
                FieldName = "Notation",
                Width = GridLength.Star,
                ReadOnly = true
            };
            nameScope.Register("Notation", notationColumn);
            BindIsShown(notationColumn);
            deviceTreeList.Columns.Add(notationColumn);

            var devicesGrid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*"),
                Children = { categoryEditor, deviceTreeList }
            };
            var systemsPane = new DocumentPane
            {
                Name = "dockPaneSystems",
                AllowClose = false,
                Content = devicesGrid
            };
            nameScope.Register("dockPaneSystems", systemsPane);

            var rootGroup = new DockGroup
            {
                Orientation = Orientation.Vertical,
                DockHeight = GridLength.Star
            };
            rootGroup.Items.Add(systemsPane);
            dockManager.Root = rootGroup;
            layoutGrid.Children.Add(dockManager);

            var legends = new ContentControl
            {
                ContentTemplate = FindStaticResource("EntriesExitsZonesTacticsStateLegendsControlTemplate") as IDataTemplate
            };
            Grid.SetRow(legends, 1);
            layoutGrid.Children.Add(legends);

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// Serves the tree's node image selector and the legend template; for the legend, a missing
        /// key leaves ContentTemplate null through the as cast.
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Looks in this control's resources first, then the application's, and returns null if
            // neither has the key.
            if (this.TryFindResource(key, out var value))
                return value;
            // The null check covers the case where no Application instance exists.
            return Application.Current != null && Application.Current.TryFindResource(key, out var appValue) ? appValue : null;
        }

        private static IDataTemplate CreateCellTemplate(Func<Control> build)
        {
            // The predicate accepts any data, and build runs once per cell, so each cell gets its
            // own control instance.
            return new FuncDataTemplate(_ => true, (_, _) => build());
        }

        /// <summary>
        /// Attaches to target an EventTriggerBehavior whose action invokes the command bound at
        /// commandPath when the named event fires.
        /// </summary>
        private static void AddCommandTrigger(AvaloniaObject target, string eventName, string commandPath, bool passEventArgs)
        {
            // Sort, filter and cell-change handlers need the event args, so those triggers pass
            // them.
            var action = new InvokeCommandAction { PassEventArgsToCommand = passEventArgs };
            // Binding the command, rather than reading it once, lets a DataContext that is set or
            // replaced later still reach the trigger.
            action.Bind(InvokeCommandAction.CommandProperty, new Binding(commandPath));
            var trigger = new EventTriggerBehavior { EventName = eventName };
            trigger.Actions.Add(action);
            // Repeated calls stack triggers on one target, as the three that sort, filter and
            // cell-change place on deviceTreeList.
            Interaction.GetBehaviors(target).Add(trigger);
        }

        private static void BindIsShown(TreeListColumn column)
        {
            // OneWay: the column never writes its visibility back to IsShown.
            column.Bind(ColumnBase.IsVisibleProperty, new Binding("IsShown")
            {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        /// <summary>
        /// Example: failures false, all true, timings true, modes false shows the column under All
        /// and Timings and hides it under Failures and Modes.
        /// </summary>
        private void AddCategoryVisibility(TreeListColumn column, bool failures, bool all, bool timings, bool modes)
        {
            // Call order does not matter, because each trigger acts only when ExitCategory equals
            // its own category.
            AddCategoryTrigger(column, EVisibleCategory.Failures, failures);
            AddCategoryTrigger(column, EVisibleCategory.All, all);
            AddCategoryTrigger(column, EVisibleCategory.Timings, timings);
            AddCategoryTrigger(column, EVisibleCategory.Modes, modes);
        }

        /// <summary>
        /// Example: for category Modes with isVisible true, the column becomes visible each time
        /// ExitCategory turns to Modes.
        /// </summary>
        private void AddCategoryTrigger(TreeListColumn column, EVisibleCategory category, bool isVisible)
        {
            var trigger = new DataTriggerBehavior
            {
                ComparisonCondition = ComparisonConditionType.Equal,
                Value = category
            };
            // Binds through this control rather than the column, so every column reacts to the
            // view model's ExitCategory.
            trigger.Bind(DataTriggerBehavior.BindingProperty, new Binding("DataContext.ExitCategory") { Source = this });
            // A trigger only fires when the category equals its value, so all four triggers are
            // needed for each category to set visibility explicitly.
            trigger.Actions.Add(new ChangePropertyAction { PropertyName = "IsVisible", Value = isVisible });
            // Behaviors attach to the column itself, so its IsVisible is what ChangePropertyAction
            // sets.
            Interaction.GetBehaviors(column).Add(trigger);
        }
    }
}
