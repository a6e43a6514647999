/*
 * Builds in code the settings panel for the selected logical element. It creates three property
 * grids and stacks them in one Grid cell: group settings, on/off group settings and ray settings.
 * Each grid edits `SelectedLogicalElement.Group` or `.Ray` and is shown or hidden by its own
 * `IsEdit*` flag. Rows inside each grid are shown, hidden or made read-only by bindings that
 * compare the group type, ray type or algorithm, or by converters given the whole element. The
 * control registers itself under the name "Property" so that the caption triggers on the ray rows
 * can reach its DataContext through an ElementName binding.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;
using Avalonia.Xaml.Interactivity;
using Avalonia.Xaml.Interactions.Core;
using CommunityToolkit.Mvvm.Messaging;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using System.Linq;
using TallaRen.Vesta.Configurator.ViewModels;
using System.Collections.Generic;
using Avalonia.Interactivity;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.Services.Converters;
using TallaRen.Vesta.Configurator.Models;
using System;

namespace TallaRen.Vesta.Configurator.Templates
{
    internal sealed partial class LogicalElementPropertyGrid : UserControl
    {
        /// <summary>
        /// Binding path to the selected group's type. Every `GroupTypeBinding` compares against it,
        /// so all type-based row visibility follows this one value.
        /// </summary>
        private const string GroupTypePath = "SelectedLogicalElement.Group.Type";

        /// <summary>
        /// Builds the whole visual tree. The name scope is created first and passed into the ray
        /// grid's caption triggers. It is attached and completed only after all three grids exist,
        /// so the ElementName bindings made in between resolve against the finished scope.
        /// </summary>
        private void InitializeLayout()
        {
            var nameScope = new NameScope();
            Name = "Property";
            nameScope.Register("Property", this);

            var scrollViewer = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Content = scrollViewer;
            // Hides the whole panel while no logical element is selected; `IsNotNull` turns a null
            // selection into false.
            scrollViewer.Bind(Visual.IsVisibleProperty, new Binding("SelectedLogicalElement") { Converter = ObjectConverters.IsNotNull });

            var grid = new Grid();
            scrollViewer.Content = grid;

            // Applies to every PropertyGridControl under this grid. With star widths of 10 and 3,
            // a 1300-pixel-wide grid gives 1000 pixels to captions and 300 to editors.
            var propertyGridStyle = new Style(x => x.OfType<PropertyGridControl>());
            propertyGridStyle.Add(new Setter(PropertyGridControl.CaptionColumnWidthProperty, new GridLength(10d, GridUnitType.Star)));
            propertyGridStyle.Add(new Setter(PropertyGridControl.EditorColumnWidthProperty, new GridLength(3d, GridUnitType.Star)));
            grid.Styles.Add(propertyGridStyle);

            // All three grids share the single cell of this Grid, so only their IsVisible bindings
            // decide which ones appear.
            grid.Children.Add(CreateGroupPropertyGrid());
            grid.Children.Add(CreateOnOffGroupPropertyGrid());
            grid.Children.Add(CreateRayPropertyGrid(nameScope));

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// Builds the grid for general group settings. The delay and stage spin-edit templates are
        /// each built once, shared by every row that uses them, and also stored in this grid's
        /// resources under fixed keys.
        /// </summary>
        private PropertyGridControl CreateGroupPropertyGrid()
        {
            var propertyGrid = CreatePropertyGrid("SelectedLogicalElement.Group", "SelectedLogicalElement.IsEditGroupSettings");
            var delaySpinEdit = CreateDelaySpinEdit();
            var stageSpinEdit = CreateStageSpinEdit();
            propertyGrid.Resources.Add("DelaySpinEdit", delaySpinEdit);
            propertyGrid.Resources.Add("StageSpinEdit", stageSpinEdit);

            var panelCommands = AddCategory(propertyGrid.Rows, ResManager.PanelCommandsSettings);
            // The panel-commands category is hidden for technological groups.
            panelCommands.Bind(Visual.IsVisibleProperty, GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Technological));
            AddRow(panelCommands.Rows, "IsSoundZone", ResManager.DisableNotificationCommand);

            var state = AddCategory(propertyGrid.Rows, ResManager.StateZoneSetting);
            AddRow(state.Rows, "Blocked", ResManager.InitialStateGroup);

            var functional = AddCategory(propertyGrid.Rows, ResManager.FunctionalSettings);

            var ignoreLackDevices = AddRow(functional.Rows, "IgnoreLackDevices", ResManager.IgnoreLackDevices);
            // This row appears only for security groups, using Equal where the other rows use
            // NotEqual.
            ignoreLackDevices.Bind(Visual.IsVisibleProperty, GroupTypeBinding(ObjectConverters.Equal, EZoneExitType.Security));

            var autoOnInit = AddRow(functional.Rows, "AutoOnInit", ResManager.AutoOnInit);
            autoOnInit.Bind(Visual.IsVisibleProperty, GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Extinguishing));

            var restoreAutoOnDoor = AddRow(functional.Rows, "RestoreAutoOnDoor", ResManager.RestoreAutoOnDoor);
            ToolTip.SetTip(restoreAutoOnDoor, ResManager.RestoreAutoOnDoorToolTip);
            restoreAutoOnDoor.Bind(Visual.IsVisibleProperty, NotExtinguishingOrSmokeRemoval());
            // Read-only state comes from IsReadOnlyGroupSettingsConverter, given the whole element
            // plus this row's own value and the DoorOpen signal as parameter. Binding the value as
            // well makes the result re-evaluate whenever that value changes.
            restoreAutoOnDoor.Bind(PropertyGridRow.ReadOnlyProperty,
                GroupSettingsReadOnly(EEntryTypeSignal.DoorOpen, "SelectedLogicalElement.Group.RestoreAutoOnDoor", false));

            // The three start-delay rows reuse the same template instance. Each use builds its own
            // editor.
            AddRow(functional.Rows, "StartDelay", ResManager.StartDelayGroup).CellTemplate = delaySpinEdit;
            AddRow(functional.Rows, "StartDelay2", ResManager.StartDelay2Group).CellTemplate = delaySpinEdit;
            AddRow(functional.Rows, "StartDelay3", ResManager.StartDelay3Group).CellTemplate = delaySpinEdit;

            var resumeStartRestart = AddRow(functional.Rows, "ResumeStartRestart", ResManager.ResumeStartRestart);
            // The leading "!" negates the bound flag, so the row is read-only whenever editing of
            // resume/restart is not allowed.
            resumeStartRestart.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("!SelectedLogicalElement.Group.IsEditResumeStartRestart"));
            resumeStartRestart.Bind(Visual.IsVisibleProperty, NotExtinguishingOrSmokeRemoval());

            var startStepTime = AddRow(functional.Rows, "StartStepTime", ResManager.StartStepTime);
            startStepTime.CellTemplate = stageSpinEdit;
            startStepTime.Bind(Visual.IsVisibleProperty, GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.SmokeRemoval));
            // Read-only state is worked out by ReadOnlyStartDoneConverter from the whole selected
            // element, not from a single field.
            startStepTime.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("SelectedLogicalElement")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new ReadOnlyStartDoneConverter()
            });

            AddRow(functional.Rows, "SkipStartMsg", ResManager.SkipStartMsg);

            // `StartSuccessTime` gets two rows bound to the same field. This one is always
            // read-only and shows a viewer template. The next row shows an editor. The two differ
            // only in whether the visibility converter has Invert set.
            var startSuccessTimeView = AddRow(functional.Rows, "StartSuccessTime", ResManager.StartSuccessTime);
            startSuccessTimeView.ReadOnly = true;
            // Visible only when all three inputs are true: the type is not Extinguishing, the type
            // is not SmokeRemoval, and the non-inverted settings converter returns true for the
            // StartSuccess signal.
            startSuccessTimeView.Bind(Visual.IsVisibleProperty, AllOf(
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Extinguishing),
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.SmokeRemoval),
                GroupSettingsReadOnly(EEntryTypeSignal.StartSuccess, "SelectedLogicalElement.Group.StartSuccessTime", false)));
            startSuccessTimeView.CellTemplate = Template(CreateStartSuccessTimeViewer);

            var startSuccessTimeEdit = AddRow(functional.Rows, "StartSuccessTime", ResManager.StartSuccessTime);
            // Same conditions as the viewer row, but the settings converter is inverted. This lets
            // the editor row's visibility flip relative to the viewer row's.
            startSuccessTimeEdit.Bind(Visual.IsVisibleProperty, AllOf(
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Extinguishing),
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.SmokeRemoval),
                GroupSettingsReadOnly(EEntryTypeSignal.StartSuccess, "SelectedLogicalElement.Group.StartSuccessTime", true)));
            startSuccessTimeEdit.CellTemplate = Template(CreateStartSuccessTimeEditor);

            var startReserveIfSuccessOff = AddRow(functional.Rows, "StartReserveIfSuccessOff", ResManager.StartReserveIfSuccessOff);
            // Both reserve-start rows below become read-only together when
            // `IsEditReservGroupsSettings` is false.
            startReserveIfSuccessOff.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("!SelectedLogicalElement.Group.IsEditReservGroupsSettings"));
            startReserveIfSuccessOff.Bind(Visual.IsVisibleProperty, NotExtinguishingOrSmokeRemoval());

            var stopIfStartReserve = AddRow(functional.Rows, "StopIfStartReserve", ResManager.StopIfStartReserve);
            stopIfStartReserve.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("!SelectedLogicalElement.Group.IsEditReservGroupsSettings"));
            stopIfStartReserve.Bind(Visual.IsVisibleProperty, NotExtinguishingOrSmokeRemoval());

            var reserveGroups = AddCategory(propertyGrid.Rows, ResManager.ReserveGroupsSettings);
            reserveGroups.Bind(Visual.IsVisibleProperty, NotExtinguishingOrSmokeRemoval());

            var reservGroupsList = AddRow(reserveGroups.Rows, "ReservGroupsList", ResManager.ReservGroups);
            // The reserve groups list takes its read-only state from the StartSuccess signal and
            // the `StartSuccessTime` value, through the same converter used for the success-time
            // rows.
            reservGroupsList.Bind(PropertyGridRow.ReadOnlyProperty,
                GroupSettingsReadOnly(EEntryTypeSignal.StartSuccess, "SelectedLogicalElement.Group.StartSuccessTime", false));
            reservGroupsList.CellTemplate = Template(CreateReserveGroupsEditor);

            var failureIfReserveFailure = AddRow(reserveGroups.Rows, "FailureIfReserveFailure", ResManager.FailureIfReserveFailure);
            failureIfReserveFailure.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("!SelectedLogicalElement.Group.IsEditReservGroupsSettings"));

            var additionalGroups = AddCategory(propertyGrid.Rows, ResManager.AdditionalGroupsSettings);
            // Additional groups are hidden for extinguishing and technological groups, unlike most
            // rows here, which exclude smoke removal.
            additionalGroups.Bind(Visual.IsVisibleProperty, AllOf(
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Extinguishing),
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Technological)));

            AddRow(additionalGroups.Rows, "AdditionalGroupsList", ResManager.AdditionalGroups).CellTemplate = Template(CreateAdditionalGroupsEditor);

            var failureIfAuxFailure = AddRow(additionalGroups.Rows, "FailureIfAuxFailure", ResManager.FailureIfAuxFailure);
            failureIfAuxFailure.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("!SelectedLogicalElement.Group.IsEditAdditionalGroupsSettings"));

            return propertyGrid;
        }

        /// <summary>
        /// Builds the grid for on/off groups. Its delay template comes from
        /// `CreateOnOffDelaySpinEdit` and is stored under the same "DelaySpinEdit" key. This does
        /// not clash because each grid has its own resource dictionary.
        /// </summary>
        private PropertyGridControl CreateOnOffGroupPropertyGrid()
        {
            var propertyGrid = CreatePropertyGrid("SelectedLogicalElement.Group", "SelectedLogicalElement.IsEditOnGroupSettings");
            var delaySpinEdit = CreateOnOffDelaySpinEdit();
            propertyGrid.Resources.Add("DelaySpinEdit", delaySpinEdit);

            var state = AddCategory(propertyGrid.Rows, ResManager.StateZoneSetting);
            AddRow(state.Rows, "Blocked", ResManager.InitialStateGroup);
            AddRow(state.Rows, "InitOn", ResManager.InitOn);
            AddRow(state.Rows, "IgnoreReset", ResManager.IgnoreReset);

            var functional = AddCategory(propertyGrid.Rows, ResManager.FunctionalSettings);
            AddRow(functional.Rows, "StopIfNoStart", ResManager.StopIfNoStart);
            AddRow(functional.Rows, "StartDelay", ResManager.StartDelayGroupON_OFF).CellTemplate = delaySpinEdit;
            AddRow(functional.Rows, "StopDelay", ResManager.StopDelayGroup).CellTemplate = delaySpinEdit;

            return propertyGrid;
        }

        /// <summary>
        /// Builds the grid for ray settings. The name scope is needed because the caption triggers
        /// on the reask rows find this control by name.
        /// </summary>
        private PropertyGridControl CreateRayPropertyGrid(INameScope nameScope)
        {
            var propertyGrid = CreatePropertyGrid("SelectedLogicalElement.Ray", "SelectedLogicalElement.IsEditRaySettings");
            propertyGrid.Resources.Add("ComboBoxItem", CreateComboBoxItemTemplate());

            var state = AddCategory(propertyGrid.Rows, ResManager.StateZoneSetting);
            AddRow(state.Rows, "Blocked", ResManager.InitialStateRay);

            var functional = AddCategory(propertyGrid.Rows, ResManager.FunctionalSettings);

            var algorithm = AddRow(functional.Rows, "Algorithm", ResManager.Algorithm);
            // The algorithm can be changed only for standard rays; any other `ERayType` makes the
            // row read-only.
            algorithm.Bind(PropertyGridRow.ReadOnlyProperty, new Binding("SelectedLogicalElement.Ray.ERayType")
            {
                Converter = ObjectConverters.NotEqual,
                ConverterParameter = ERayType.Standard
            });
            algorithm.CellTemplate = Template(CreateAlgorithmEditor);

            // A null caption leaves the row's caption unset here. The two triggers below then set
            // it from the ray type.
            var reask = AddRow(functional.Rows, "Reask", null);
            reask.Bind(Visual.IsVisibleProperty, new Binding("SelectedLogicalElement.Ray.Algorithm")
            {
                Converter = ObjectConverters.NotEqual,
                ConverterParameter = EAlgorithm.Standard
            });
            // The Equal and NotEqual triggers compare the same ray type with Standard, so at any
            // value one of the two sets the caption. A standard ray shows the plain text and any
            // other type shows the partition text.
            Interaction.GetBehaviors(reask).Add(CaptionTrigger(nameScope, ComparisonConditionType.Equal, ResManager.StateWhileReask));
            Interaction.GetBehaviors(reask).Add(CaptionTrigger(nameScope, ComparisonConditionType.NotEqual, ResManager.StateWhileReaskPartition));
            reask.CellTemplate = Template(CreateReaskEditor);

            var reaskTime = AddRow(functional.Rows, "ReaskTime", null);
            // Reask time is shown only when the algorithm is exactly Reask. The row above is shown
            // for any algorithm other than Standard.
            reaskTime.Bind(Visual.IsVisibleProperty, new Binding("SelectedLogicalElement.Ray.Algorithm")
            {
                Converter = ObjectConverters.Equal,
                ConverterParameter = EAlgorithm.Reask
            });
            Interaction.GetBehaviors(reaskTime).Add(CaptionTrigger(nameScope, ComparisonConditionType.Equal, ResManager.ReaskTime));
            Interaction.GetBehaviors(reaskTime).Add(CaptionTrigger(nameScope, ComparisonConditionType.NotEqual, ResManager.ReaskTimePartition));
            reaskTime.CellTemplate = Template(CreateReaskTimeEditor);

            var exitSignals = AddCategory(propertyGrid.Rows, ResManager.ExitSignalSettings);
            // The exit-signal relay lists are shown only when VisibilityRelayFireConverter returns
            // true for the selected element.
            exitSignals.Bind(Visual.IsVisibleProperty, new Binding("SelectedLogicalElement") { Converter = new VisibilityRelayFireConverter() });
            AddRow(exitSignals.Rows, "AttentionDevicesList", ResManager.RelayAttention).CellTemplate = Template(CreateAttentionDevicesEditor);
            AddRow(exitSignals.Rows, "FireDevicesList", ResManager.RelayFire).CellTemplate = Template(CreateFireDevicesEditor);
            AddRow(exitSignals.Rows, "DefectDevicesList", ResManager.RelayDefect).CellTemplate = Template(CreateDefectDevicesEditor);

            return propertyGrid;
        }

        /// <summary>
        /// Creates a grid with no search panel that posts editor values to the bound object as they
        /// change. Its edited object and its visibility come from the two given binding paths.
        /// </summary>
        private static PropertyGridControl CreatePropertyGrid(string selectedObjectPath, string isVisiblePath)
        {
            var propertyGrid = new PropertyGridControl
            {
                ShowSearchPanel = false,
                AllowImmediateEditorValuePosting = true
            };
            propertyGrid.Bind(PropertyGridControl.SelectedObjectProperty, new Binding(selectedObjectPath));
            propertyGrid.Bind(Visual.IsVisibleProperty, new Binding(isVisiblePath));
            return propertyGrid;
        }

        private static PropertyGridCategoryRow AddCategory(IList<PropertyGridRowBase> rows, string caption)
        {
            var category = new PropertyGridCategoryRow { Caption = caption };
            rows.Add(category);
            return category;
        }

        /// <summary>
        /// Adds a row that edits the property named by fieldName on the grid's selected object. A
        /// null caption leaves the row's own caption untouched.
        /// </summary>
        private static PropertyGridRow AddRow(IList<PropertyGridRowBase> rows, string fieldName, string caption)
        {
            var row = new PropertyGridRow { FieldName = fieldName };
            if (caption != null)
                row.Caption = caption;
            rows.Add(row);
            return row;
        }

        /// <summary>
        /// Produces a boolean from the group type. For example, NotEqual with Extinguishing gives
        /// false for an extinguishing group and true for any other type.
        /// </summary>
        private static Binding GroupTypeBinding(IValueConverter converter, EZoneExitType type) =>
            new Binding(GroupTypePath) { Converter = converter, ConverterParameter = type };

        private static MultiBinding NotExtinguishingOrSmokeRemoval() =>
            AllOf(GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.Extinguishing),
                GroupTypeBinding(ObjectConverters.NotEqual, EZoneExitType.SmokeRemoval));

        /// <summary>
        /// Combines boolean bindings with `BoolConverters.And`, so the result is true only when
        /// every input is true.
        /// </summary>
        private static MultiBinding AllOf(params IBinding[] bindings)
        {
            var multiBinding = new MultiBinding { Converter = BoolConverters.And };
            foreach (var binding in bindings)
                multiBinding.Bindings.Add(binding);
            return multiBinding;
        }

        /// <summary>
        /// Creates a new converter for each call, so setting Invert on one does not affect the
        /// other rows. The selected element and the watched value are passed in that order, with
        /// the signal as converter parameter.
        /// </summary>
        private static MultiBinding GroupSettingsReadOnly(EEntryTypeSignal signal, string valuePath, bool invert)
        {
            var converter = new IsReadOnlyGroupSettingsConverter();
            if (invert)
                converter.Invert = true;
            var multiBinding = new MultiBinding { Converter = converter, ConverterParameter = signal };
            multiBinding.Bindings.Add(new Binding("SelectedLogicalElement"));
            multiBinding.Bindings.Add(new Binding(valuePath));
            return multiBinding;
        }

        /// <summary>
        /// Creates a trigger that compares the selected ray's type with Standard using the given
        /// condition. When the condition holds, it sets the attached row's Caption. The binding
        /// goes through the element named "Property" and its DataContext instead of the row's own
        /// context. The scope is held through a WeakReference.
        /// </summary>
        private static DataTriggerBehavior CaptionTrigger(INameScope nameScope, ComparisonConditionType condition, string caption)
        {
            var trigger = new DataTriggerBehavior
            {
                ComparisonCondition = condition,
                Value = ERayType.Standard
            };
            trigger.Bind(DataTriggerBehavior.BindingProperty, new Binding("DataContext.SelectedLogicalElement.Ray.ERayType")
            {
                ElementName = "Property",
                NameScope = new WeakReference<INameScope>(nameScope)
            });
            trigger.Actions.Add(new ChangePropertyAction { PropertyName = "Caption", Value = caption });
            return trigger;
        }

        /// <summary>
        /// Wraps a builder as a data template that ignores its data item and calls the builder each
        /// time a cell is built, so no control instance is shared between cells.
        /// </summary>
        private static IDataTemplate Template(Func<Control> build) =>
            new FuncDataTemplate<object>((_, _) => build());
    }
}
