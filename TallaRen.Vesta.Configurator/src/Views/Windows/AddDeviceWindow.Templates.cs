/*
 * Builds the data templates for the add-device cells and column headers. For each cell, a builder
 * creates one editor, registers it as PART_Editor in the template's name scope and binds its value
 * two-way to a property under Row on the cell's data context. Cell, CheckCell and SpinCell keep
 * that pattern in one place. Most editors are also disabled while Row.Active is false.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.Windows;

/// <summary>
/// The templates InitializeComponent (AddDeviceWindow.axaml.cs) puts in the window: the editor
/// builders of AddDeviceWindow.CellEditors.cs and .SignalEditors.cs and, for the cells they lack,
/// plain editors on the row's field.
/// </summary>
public sealed partial class AddDeviceWindow
{
    /// <summary>
    /// Adapts a builder that needs only the name scope: the row item passed by the template is
    /// discarded, so the editor reaches its data solely through bindings to the cell's data
    /// context.
    /// </summary>
    private static IDataTemplate Cell(System.Func<INameScope, Control> build) =>
        new FuncDataTemplate<object>((_, scope) => build(scope));

    private static IDataTemplate Cell(System.Func<object?, INameScope, Control> build) =>
        new FuncDataTemplate<object?>(build);

    /// <summary>
    /// The PropertyChanged trigger writes every edit to the row at once instead of waiting for the
    /// editor to lose focus; TwoWay also pushes row changes back into the editor.
    /// </summary>
    private static Binding TwoWay(string path) =>
        new(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

    /// <summary>
    /// Both temperature templates reuse the shared spin and combo builders, so changing those
    /// builders changes these columns too.
    /// </summary>
    private static IDataTemplate CreateIPTempFireTemplate() => CreateTempFireSpinTemplate();

    private static IDataTemplate CreateIPTTempFireTemplate() => CreateTempFireComboTemplate();

    private IControlTemplate CreateDeviceTypePopupTemplate() =>
        new FuncControlTemplate((_, scope) => CreateDeviceTypeSelector(scope));

    private static IDataTemplate CreateSerialCellTemplate() => Cell(CreateMaskedTextEditor);

    private static IDataTemplate CreateDeviceTypeCellTemplate() => Cell(CreateEnumNameEditor);

    private static IDataTemplate CreateAddressCellTemplate() => Cell(CreateAddressEditor);

    /// <summary>
    /// Ignores both item and scope, so this editor is not registered as PART_Editor like the
    /// others.
    /// </summary>
    private static IDataTemplate CreateActiveCellTemplate() => new FuncDataTemplate<object>((_, _) => CreateActiveEditor());

    private static IDataTemplate CreateTypeEntryCellTemplate() => Cell(CreateTypeEntryEditor);

    private static IDataTemplate CreateTypeEntrySignalCellTemplate() => Cell(CreateEntrySignalEditor);

    private static IDataTemplate CreateTypeExitSignalCellTemplate() => Cell(CreateExitSignalEditor);

    private static IDataTemplate CreatePowerSupplyModeCellTemplate() => Cell(CreatePowerSupplyModeEditor);

    private static IDataTemplate CreatePsCaseOpeningCellTemplate() => CheckCell("Row.PsCaseOpening");

    private static IDataTemplate CreateIsHeatingCellTemplate() => CheckCell("Row.IsHeating");

    private static IDataTemplate CreateNoBadNetCellTemplate() => CheckCell("Row.NoBadNet");

    private static IDataTemplate CreatePowerOffCellTemplate() => Cell(scope =>
    {
        var editor = new ComboBoxEditor { Name = "PART_Editor", IsTextEditable = false };
        scope.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay("Row.PowerOff"));
        // ProvideValue is called directly from code, with no service provider, to get the EPower
        // value list; its result is cast to IEnumerable for ItemsSource.
        editor.ItemsSource = (System.Collections.IEnumerable)new EnumItemsSource { EnumType = typeof(EPower) }.ProvideValue(null!);
        // One-way binding: the editor is greyed out while the row's Active flag is false.
        editor.Bind(IsEnabledProperty, new Binding("Row.Active"));
        return editor;
    });

    private static IDataTemplate CreateFlowSensitivityCellTemplate() => SpinCell("Row.FlowSensitivity");

    private static IDataTemplate CreateFlowRateCellTemplate() => SpinCell("Row.FlowRate");

    private static IDataTemplate CreateTextForLoadingCellTemplate() => Cell(scope =>
    {
        // Unlike the check and spin cells, this editor is never disabled by Row.Active.
        var editor = new TextEditor { Name = "PART_Editor" };
        scope.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay("Row.TextForLoading"));
        return editor;
    });

    private static IDataTemplate CreateSmokeDayHeaderTemplate() => Header(ResManager.SmokeDay);

    private static IDataTemplate CreateSensitivityHeaderTemplate() => Header(ResManager.Sensitivity);

    /// <summary>
    /// Headers ignore their data and show fixed resource text, wrapped onto several lines when it
    /// is wider than the space given.
    /// </summary>
    private static IDataTemplate Header(string text) =>
        new FuncDataTemplate<object>((_, _) => new TextBlock { Text = text, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap });

    private static IDataTemplate CheckCell(string path) => Cell(scope =>
    {
        var editor = new CheckEditor { Name = "PART_Editor", HorizontalAlignment = HorizontalAlignment.Center };
        scope.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay(path));
        editor.Bind(IsEnabledProperty, new Binding("Row.Active"));
        return editor;
    });

    private static IDataTemplate SpinCell(string path) => Cell(scope =>
    {
        var editor = new SpinEditor { Name = "PART_Editor" };
        scope.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay(path));
        editor.Bind(IsEnabledProperty, new Binding("Row.Active"));
        return editor;
    });
}
