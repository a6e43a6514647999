using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

/// <summary>
/// The cells InitializeLayout puts in the device tree, as the page's markup fragments
/// (EntriesGridTreeUserControl.axaml / .EditorStyles.axaml) describe them. Each cell's editor is named
/// PART_Editor so the grid takes it as the cell editor; bindings start at "Row.".
/// </summary>
internal sealed partial class EntriesGridTreeUserControl
{
    private const string EditorName = "PART_Editor";

    private static Binding TwoWay(string path) =>
        new(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

    private static Control BuildMenuItemContent()
    {
        var item = new ToolbarButtonItem();
        item.Bind(ToolbarItem.HeaderProperty, new Binding("HeaderName"));
        item.Bind(ToolbarItem.GlyphProperty, new Binding("Glyph"));
        item.Bind(IsVisibleProperty, new Binding("Visible"));
        item.Bind(ToolbarItem.CommandProperty, new Binding("Command"));
        item.Bind(ToolbarItem.HotKeyProperty, new Binding("KeyGesture"));
        return item;
    }

    private static Control BuildNameCell()
    {
        var editor = new ValidateTextEditor { Name = EditorName, Focusable = false, ValidateFieldName = "Name" };
        editor.BindClass("isLight", new Binding("Row.IsLight") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, null);
        editor.Bind(TemplatedControl.BackgroundProperty, new Binding("Row.SystemState") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        return editor;
    }

    private static Control BuildDescriptionCell()
    {
        var editor = new TextEditor { Name = EditorName };
        editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Description.Abbreviation"));
        return editor;
    }

    private static Control BuildTypeEntryCell() => BuildEnumListCell("Row.TypeEntries", "Row.DeviceType.EditTypeEntry");

    private static Control BuildTypeSignalCell() => BuildEnumListCell("Row.Signals", "Row.DeviceType.EditEntrySignal");

    /// <summary>
    /// A drop-down of the row's allowed values, shown for entry devices only; the tooltip stays
    /// while the device type forbids editing.
    /// </summary>
    private static Control BuildEnumListCell(string itemsPath, string isEnabledPath)
    {
        var editor = new ComboBoxEditor { Name = EditorName, IsTextEditable = false, DisplayTextConverter = new EnumNameConverter() };
        ToolTip.SetShowOnDisabled(editor, true);
        editor.Bind(IsEnabledProperty, new Binding(isEnabledPath));
        editor.Bind(IsVisibleProperty, new Binding("Row.IsEntryDevice"));
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding(itemsPath));
        editor.ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildAlarmItem());
        return editor;
    }

    private static Control BuildAlarmDelayCell() => BuildDelayCell("Row.AlarmDelay");

    private static Control BuildAlarmOffDelayCell() => BuildDelayCell("Row.AlarmOffDelay");

    private static Control BuildFailureDelayCell() => BuildDelayCell("Row.FailureDelay");

    private static Control BuildFailureOffDelayCell() => BuildDelayCell("Row.FailureOffDelay");

    private static Control BuildNoAnswerDelayCell() => BuildDelayCell("Row.NoAnswerDelay");

    /// <summary>
    /// A delay of 0 to 255, shown for entry devices only.
    /// </summary>
    private static Control BuildDelayCell(string path)
    {
        var editor = new SpinEditor { Name = EditorName, Minimum = 0m, Maximum = 255m };
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay(path));
        editor.Bind(IsVisibleProperty, new Binding("Row.IsEntryDevice"));
        return editor;
    }

    private static Control BuildEnableAlarmAfterBadCell() => BuildCheckCell("Row.EnableAlarmAfterBad", "Row.DeviceType.VisibleAlarmAfterBad");

    private static Control BuildEnableAutoRearmCell() => BuildCheckCell("Row.EnableAutoRearm", "Row.VisibleAutoRearm");

    private static Control BuildInvertAlarmCell() => BuildCheckCell("Row.InvertAlarm", "Row.DeviceType.VisibleInvertAlarm");

    private static Control BuildCheckCell(string path, string isVisiblePath)
    {
        var editor = new CheckEditor { Name = EditorName, HorizontalAlignment = HorizontalAlignment.Center };
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay(path));
        editor.Bind(IsVisibleProperty, new Binding(isVisiblePath));
        return editor;
    }

    private static Control BuildBreakCell() => BuildEnumCell("Row.EBreak", typeof(EBreak), "Row.DeviceType.VisibleDeviceBreak");

    private static Control BuildShortCell() => BuildEnumCell("Row.EShort", typeof(EShort), "Row.DeviceType.VisibleDeviceShort");

    private static Control BuildEnumCell(string path, System.Type enumType, string isVisiblePath)
    {
        var editor = new ComboBoxEditor { Name = EditorName, IsTextEditable = false };
        editor.Bind(BaseEditor.EditorValueProperty, TwoWay(path));
        editor.ItemsSource = (System.Collections.IEnumerable)new EnumItemsSource { EnumType = enumType }.ProvideValue(null!);
        editor.Bind(IsVisibleProperty, new Binding(isVisiblePath));
        return editor;
    }

    private static Control BuildAlarmCell() => BuildAlarmEditor(new NameScope());

    private static Control BuildEnableResetShlCell() => BuildResetShlEditor(new NameScope());
}
