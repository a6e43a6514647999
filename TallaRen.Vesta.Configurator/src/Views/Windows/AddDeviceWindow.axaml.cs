/*
 * Builds the add-device window entirely in code: a fixed 1100 by 700 window with a device-type
 * picker and count spinner, a tree list of per-device settings, two warnings and a save button,
 * all bound by path to the window's data context. The constructor runs InitializeComponent, which
 * registers the template resources, stacks the five rows and then sets up the name scope. Columns
 * are hidden or shown through bindings to boolean view-model properties. Some columns also get
 * their cell template or header from data triggers that compare the selected device type.
 */
using System;
using System.Collections;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using Avalonia;
using Avalonia.Media;
using Avalonia.Xaml.Interactivity;

using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Avalonia.Media.Immutable;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    public sealed partial class AddDeviceWindow : MxWindow
    {
        public AddDeviceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. The two temperature templates go into Resources before
        /// CreateSettingsGrid runs, because the column triggers read them by key. The window and
        /// the save button are registered in the name scope before it is attached and completed.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();

            Height = 700;
            Width = 1100;
            ShowInTaskbar = false;
            CanResize = false;
            Name = "AddDevice";
            nameScope.Register("AddDevice", this);
            Title = ResManager.AddDevice;
            Resources.Add("IPTempFire", CreateIPTempFireTemplate());
            Resources.Add("IPTTempFire", CreateIPTTempFireTemplate());

            var rootGrid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*,Auto,Auto,Auto"),
                Margin = new Thickness(10)
            };
            Content = rootGrid;

            rootGrid.Children.Add(CreateHeaderGrid());
            rootGrid.Children.Add(CreateSettingsGrid());
            rootGrid.Children.Add(CreateAddressWarning());
            rootGrid.Children.Add(CreatePipeCalculatorWarning());
            rootGrid.Children.Add(CreateSaveButton(nameScope));

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// The 5*,* columns give the type picker five sixths of the width. With the 1100 window and
        /// the root grid's 10 margin on each side, that is roughly 900 against 180.
        /// </summary>
        private Grid CreateHeaderGrid()
        {
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("5*,*") };

            var deviceTypePanel = new StackPanel { Margin = new Thickness(10) };
            deviceTypePanel.Children.Add(new Label { Content = ResManager.TypeDevice });

            // The picker shows each item's Name and does not allow typing, so a value can only be
            // chosen from DeviceTypes.
            var deviceTypeEditor = new GridComboBoxEditor
            {
                DisplayMember = "Name",
                IsTextEditable = false
            };
            // The two-way binding writes the choice back to SelectedDeviceType on every change.
            // That property drives the settings grid's visibility and every device-type trigger on
            // the columns.
            deviceTypeEditor.Bind(BaseEditor.EditorValueProperty, CreateTwoWayBinding("SelectedDeviceType"));
            deviceTypeEditor.PopupWidth = 1060;
            deviceTypeEditor.PopupHeight = 550;
            deviceTypeEditor.Bind(GridComboBoxEditor.ItemsSourceProperty, new Binding("DeviceTypes"));
            // The drop-down shows a grid-style popup whose layout comes from
            // CreateDeviceTypePopupTemplate instead of a plain list.
            deviceTypeEditor.PopupContent = new GridComboBoxPopupControl { Template = CreateDeviceTypePopupTemplate() };
            deviceTypePanel.Children.Add(deviceTypeEditor);
            grid.Children.Add(deviceTypePanel);

            var countPanel = new StackPanel { Margin = new Thickness(10) };
            Grid.SetColumn(countPanel, 1);
            countPanel.Children.Add(new Label { Content = ResManager.DeviceCount });

            var countEditor = new SpinEditor();
            countEditor.Bind(BaseEditor.EditorValueProperty, CreateTwoWayBinding("DeviceCount"));
            // The count is held between a fixed minimum of 1 and the view model's MaxDeviceCount,
            // stepping by whole units.
            countEditor.Minimum = 1m;
            countEditor.Bind(SpinEditor.MaximumProperty, CreateTwoWayBinding("MaxDeviceCount"));
            countEditor.Increment = 1m;
            countPanel.Children.Add(countEditor);
            grid.Children.Add(countPanel);

            return grid;
        }

        private Grid CreateSettingsGrid()
        {
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*"),
                Margin = new Thickness(10)
            };
            Grid.SetRow(grid, 1);
            // The whole settings area stays hidden while SelectedDeviceType is null, so no columns
            // show before a type is chosen.
            grid.Bind(IsVisibleProperty, new Binding("SelectedDeviceType") { Converter = ObjectConverters.IsNotNull });

            var rangeText = new TextBlock();
            // The resource string is the format: its first placeholder receives the minimum serial
            // and its second the maximum. Both paths start with DataContext and use the window as
            // source, so they resolve against the window's data context.
            var rangeBinding = new MultiBinding { StringFormat = ResManager.RangeSerial };
            rangeBinding.Bindings.Add(new Binding("DataContext.DeviceInfo.ViewMinSerialNumber") { Source = this });
            rangeBinding.Bindings.Add(new Binding("DataContext.DeviceInfo.ViewMaxSerialNumber") { Source = this });
            rangeText.Bind(TextBlock.TextProperty, rangeBinding);
            grid.Children.Add(rangeText);

            grid.Children.Add(CreateDeviceSettingsList());

            return grid;
        }

        /// <summary>
        /// The tree list turns the flat DeviceSettings collection into a hierarchy by matching each
        /// row's ParentId to another row's Id. Sorting and column moving are turned off, so columns
        /// keep the order they are added in.
        /// </summary>
        private TreeListControl CreateDeviceSettingsList()
        {
            var treeList = new TreeListControl();
            Grid.SetRow(treeList, 1);
            treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("DeviceSettings"));
            treeList.AllowColumnMoving = false;
            treeList.KeyFieldName = "Id";
            treeList.ParentFieldName = "ParentId";
            treeList.AllowSorting = false;
            treeList.ValidateCellValuesOnShowAndUpdate = true;
            // With validation on show and update plus immediate posting, edited values reach the
            // bound rows as they change rather than only when the cell is left.
            treeList.AllowImmediateEditorValuePosting = true;

            // The arguments are field, header, star width and a visibility path. For example, 0.4
            // gives this column a 0.4 share of the star widths of the visible columns.
            var serialColumn = CreateColumn("Serial", ResManager.SerialNumber, 0.4, null);
            serialColumn.CellTemplate = CreateSerialCellTemplate();
            treeList.Columns.Add(serialColumn);

            var deviceTypeColumn = CreateColumn("DeviceType", ResManager.Device, null, null);
            deviceTypeColumn.AllowEditing = false;
            // This column's visibility comes from its own binding, so CreateColumn receives no
            // visibility path for it.
            deviceTypeColumn.Bind(ColumnBase.IsVisibleProperty, new Binding("NeedsDeviceType") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            deviceTypeColumn.CellTemplate = CreateDeviceTypeCellTemplate();
            treeList.Columns.Add(deviceTypeColumn);

            // The leading ! negates the path, so the address column is visible exactly when the
            // two power-supply columns below are hidden.
            var addressColumn = CreateColumn("Address", ResManager.Address, null, "!IsVisiblePowerSupplySettings");
            addressColumn.CellTemplate = CreateAddressCellTemplate();
            treeList.Columns.Add(addressColumn);

            var activeColumn = CreateColumn("Active", ResManager.TurnOn, 0.2, "DeviceInfo.EditDeviceActive");
            activeColumn.CellTemplate = CreateActiveCellTemplate();
            treeList.Columns.Add(activeColumn);

            var typeEntryColumn = CreateColumn("TypeEntry", ResManager.TypeEntry, 0.3, "DeviceInfo.EditTypeEntry");
            typeEntryColumn.CellTemplate = CreateTypeEntryCellTemplate();
            treeList.Columns.Add(typeEntryColumn);

            var typeEntrySignalColumn = CreateColumn("TypeEntrySignal", ResManager.TypeSignal, 1, "DeviceInfo.EditTypeEntry");
            typeEntrySignalColumn.CellTemplate = CreateTypeEntrySignalCellTemplate();
            treeList.Columns.Add(typeEntrySignalColumn);

            var typeExitSignalColumn = CreateColumn("TypeExitSignal", ResManager.Algorithm, 1, "DeviceInfo.EditExitSignal");
            typeExitSignalColumn.CellTemplate = CreateTypeExitSignalCellTemplate();
            treeList.Columns.Add(typeExitSignalColumn);

            var powerSupplyModeColumn = CreateColumn("PowerSupplyMode", ResManager.AddressCount, 1, "IsVisiblePowerSupplySettings");
            powerSupplyModeColumn.CellTemplate = CreatePowerSupplyModeCellTemplate();
            treeList.Columns.Add(powerSupplyModeColumn);

            var caseOpeningColumn = CreateColumn("PsCaseOpening", ResManager.PSCaseOpening, 1, "IsVisiblePowerSupplySettings");
            caseOpeningColumn.CellTemplate = CreatePsCaseOpeningCellTemplate();
            treeList.Columns.Add(caseOpeningColumn);

            // This column gets no fixed cell template. When the selected type is IP or IPT, a
            // trigger assigns the matching resource template; for other types it keeps the
            // column's default cell.
            var tempFireColumn = CreateColumn("TempFire", ResManager.TermFire, 0.9, "IsVisibleTermSettings");
            AddDeviceTypeTrigger(tempFireColumn, EDeviceType.IP, "CellTemplate", Resources["IPTempFire"]);
            AddDeviceTypeTrigger(tempFireColumn, EDeviceType.IPT, "CellTemplate", Resources["IPTTempFire"]);
            treeList.Columns.Add(tempFireColumn);

            var powerOffColumn = CreateColumn("PowerOff", ResManager.EditOnPowerOff, 1, "DeviceInfo.EditOnPowerOff");
            powerOffColumn.CellTemplate = CreatePowerOffCellTemplate();
            treeList.Columns.Add(powerOffColumn);

            var riseFireColumn = CreateColumn("RiseFire", ResManager.RiseFire, 1, "IsVisibleTermSettings");
            riseFireColumn.EditorProperties = CreateEnumEditorProperties(typeof(ERiseFire));
            treeList.Columns.Add(riseFireColumn);

            var isHeatingColumn = CreateColumn("IsHeating", ResManager.IsHeating, 0.4, "IsVisibleAllFireSettings");
            isHeatingColumn.CellTemplate = CreateIsHeatingCellTemplate();
            treeList.Columns.Add(isHeatingColumn);

            var thresholdLevelColumn = CreateColumn("ThresholdLevel", ResManager.ThresholdLevel, 0.6, "IsVisibleAllFireSettings");
            thresholdLevelColumn.EditorProperties = CreateEnumEditorProperties(typeof(EThresholdLevel));
            treeList.Columns.Add(thresholdLevelColumn);

            var fireDetectorTypeColumn = CreateColumn("FireDetectorType", ResManager.FireDetectorType, 0.4, "IsVisibleFireSettings");
            fireDetectorTypeColumn.EditorProperties = CreateEnumEditorProperties(typeof(EFireDetectorType));
            treeList.Columns.Add(fireDetectorTypeColumn);

            var performanceModeColumn = CreateColumn("PerformanceMode", ResManager.PerformanceMode, 0.4, "IsVisibleAllFireSettings");
            performanceModeColumn.EditorProperties = CreateEnumEditorProperties(typeof(EPerformanceMode));
            treeList.Columns.Add(performanceModeColumn);

            var tonalityColumn = CreateColumn("Tonality", ResManager.Tonality, 0.4, "IsVisibleAllBCSettings");
            tonalityColumn.EditorProperties = CreateEnumEditorProperties(typeof(ETonality));
            treeList.Columns.Add(tonalityColumn);

            var lightModeColumn = CreateColumn("LightMode", ResManager.LightMode, 0.55, "IsVisibleBCSettings");
            lightModeColumn.EditorProperties = CreateEnumEditorProperties(typeof(ELightMode));
            treeList.Columns.Add(lightModeColumn);

            // The header is null here because a header template supplies it; the same holds for
            // the sensitivity column.
            var smokeDayColumn = CreateColumn("SmokeDay", null, 0.7, "IsVisibleIPDSettings");
            smokeDayColumn.HeaderTemplate = CreateSmokeDayHeaderTemplate();
            smokeDayColumn.EditorProperties = CreateEnumEditorProperties(typeof(ESmokeDay));
            treeList.Columns.Add(smokeDayColumn);

            var sensitivityColumn = CreateColumn("Sensitivity", null, 0.7, "IsVisibleIPDLSettings");
            sensitivityColumn.HeaderTemplate = CreateSensitivityHeaderTemplate();
            sensitivityColumn.EditorProperties = CreateEnumEditorProperties(typeof(ESensitivity));
            treeList.Columns.Add(sensitivityColumn);

            var preDustColumn = CreateColumn("PreDust", ResManager.PreDust, 0.7, "DeviceInfo.EditPreDust");
            preDustColumn.EditorProperties = CreateEnumEditorProperties(typeof(EPreDust));
            treeList.Columns.Add(preDustColumn);

            var slowCompColumn = CreateColumn("SlowComp", ResManager.SlowComp, 0.7, "IsVisibleIPDLSettings");
            slowCompColumn.EditorProperties = CreateEnumEditorProperties(typeof(ESlowComp));
            treeList.Columns.Add(slowCompColumn);

            var flowSensitivityColumn = CreateColumn("FlowSensitivity", ResManager.FlowSensitivityShortName, 0.55, "IsVisibleIPDASettings");
            flowSensitivityColumn.CellTemplate = CreateFlowSensitivityCellTemplate();
            treeList.Columns.Add(flowSensitivityColumn);

            var flowRateColumn = CreateColumn("FlowRate", ResManager.FlowRateShortName, 0.55, "IsVisibleIPDASettings");
            flowRateColumn.CellTemplate = CreateFlowRateCellTemplate();
            treeList.Columns.Add(flowRateColumn);

            var baudRateColumn = CreateColumn("BaudRate", ResManager.BaudRate, 0.4, "IsVisibleICSettings");
            baudRateColumn.EditorProperties = CreateEnumEditorProperties(typeof(EBaudRate));
            treeList.Columns.Add(baudRateColumn);

            var parityColumn = CreateColumn("Parity", ResManager.Parity, 0.4, "IsVisibleICSettings");
            parityColumn.EditorProperties = CreateEnumEditorProperties(typeof(EParity));
            treeList.Columns.Add(parityColumn);

            // This column sets no template or editor properties, so the tree list uses its default
            // cell for the field.
            var internalLedOffColumn = CreateColumn("InternalLedOff", ResManager.InternalLedOff, null, "DeviceInfo.InternalLedOff");
            treeList.Columns.Add(internalLedOffColumn);

            // This column has no fixed header. A trigger sets the IPT or IPD header text when that
            // type is selected.
            var noBadNetColumn = CreateColumn("NoBadNet", null, 0.7, "DeviceInfo.EditNoBadNet");
            AddDeviceTypeTrigger(noBadNetColumn, EDeviceType.IPT, "Header", ResManager.NoBadNetIPT);
            AddDeviceTypeTrigger(noBadNetColumn, EDeviceType.IPD, "Header", ResManager.NoBadNetIPD);
            noBadNetColumn.CellTemplate = CreateNoBadNetCellTemplate();
            treeList.Columns.Add(noBadNetColumn);

            var textForLoadingColumn = CreateColumn("TextForLoading", ResManager.TextForLoading, null, null);
            textForLoadingColumn.CellTemplate = CreateTextForLoadingCellTemplate();
            treeList.Columns.Add(textForLoadingColumn);

            return treeList;
        }

        /// <summary>
        /// The text is opaque red (ARGB FF, FF, 00, 00). It appears whenever CanSaveDevicesSettings
        /// is false.
        /// </summary>
        private TextBlock CreateAddressWarning()
        {
            var warning = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Foreground = new ImmutableSolidColorBrush(0xFFFF0000),
                Text = ResManager.AddDeviceAddressWarning
            };
            Grid.SetRow(warning, 2);
            warning.Bind(IsVisibleProperty, new Binding("!CanSaveDevicesSettings") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return warning;
        }

        /// <summary>
        /// This note is shown under the same condition as the flow sensitivity and flow rate
        /// columns, IsVisibleIPDASettings.
        /// </summary>
        private TextBlock CreatePipeCalculatorWarning()
        {
            var warning = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Text = ResManager.PipeCalculatorValuesWarning
            };
            Grid.SetRow(warning, 3);
            warning.Bind(IsVisibleProperty, new Binding("IsVisibleIPDASettings") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return warning;
        }

        /// <summary>
        /// The command is bound from the data context. The binding without a path and with the
        /// window as source passes the window itself as the command parameter.
        /// </summary>
        private Button CreateSaveButton(NameScope nameScope)
        {
            var saveButton = new Button
            {
                Width = 200,
                Height = 30,
                Margin = new Thickness(5),
                Name = "SaveDevicesSettingsButton",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Content = ResManager.Add
            };
            Grid.SetRow(saveButton, 4);
            // The button is registered under the same name as its Name property, so it can be
            // found through the window's name scope.
            nameScope.Register("SaveDevicesSettingsButton", saveButton);
            saveButton.Bind(Button.CommandProperty, new Binding("SaveDevicesSettingsCommand"));
            saveButton.Bind(Button.CommandParameterProperty, new Binding { Source = this });
            return saveButton;
        }

        /// <summary>
        /// Used for view-model properties the controls must write back to. PropertyChanged pushes
        /// each change at once rather than on focus loss.
        /// </summary>
        private static Binding CreateTwoWayBinding(string path) =>
            new Binding(path)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

        /// <summary>
        /// Each optional argument is applied only when it is not null, so the column keeps its own
        /// default header, width or visibility otherwise. A width becomes a star share, never a
        /// pixel size.
        /// </summary>
        private static TreeListColumn CreateColumn(string fieldName, object? header, double? width, string? isVisiblePath)
        {
            var column = new TreeListColumn { FieldName = fieldName };
            if (header != null)
                column.Header = header;
            if (width.HasValue)
                column.Width = new GridLength(width.Value, GridUnitType.Star);
            if (isVisiblePath != null)
                column.Bind(ColumnBase.IsVisibleProperty, new Binding(isVisiblePath));
            return column;
        }

        /// <summary>
        /// The enum's values are produced once, through the markup extension called with no service
        /// provider, and handed to a combo box that does not accept typed text.
        /// </summary>
        private static ComboBoxEditorProperties CreateEnumEditorProperties(Type enumType) =>
            new ComboBoxEditorProperties
            {
                IsTextEditable = false,
                ItemsSource = (IEnumerable?)new EnumItemsSource { EnumType = enumType }.ProvideValue(null!)
            };

        /// <summary>
        /// The trigger compares the window's DataContext.SelectedDeviceType.Type with deviceType.
        /// When they are equal, the action assigns value to the column property named by
        /// propertyName, so that name must match a real property of the column.
        /// </summary>
        private void AddDeviceTypeTrigger(TreeListColumn column, EDeviceType deviceType, string propertyName, object? value)
        {
            var trigger = new DataTriggerBehavior
            {
                ComparisonCondition = ComparisonConditionType.Equal,
                Value = deviceType
            };
            trigger.Bind(DataTriggerBehavior.BindingProperty, new Binding("DataContext.SelectedDeviceType.Type") { Source = this });
            trigger.Actions.Add(new ChangePropertyAction { PropertyName = propertyName, Value = value });
            // The behavior is attached to the column itself, so it evaluates independently of any
            // row.
            Interaction.GetBehaviors(column).Add(trigger);
        }
    }
}
