/*
 * Supplies the factories for the cells and menu items in the device and loop trees; each call
 * builds a fresh control. The cells read through Row paths of their data context. The name and
 * signal cells call their editor PART_Editor and register it through RegisterEditorName. Menu
 * items take their header, glyph, visibility, command and hot key from the item model. Address,
 * loading-text and drag-popup content come from the editor builders.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

/// <summary>
/// The cells and menu items BuildLayout (RayGridTreeUserControl.xaml.cs)
/// puts in the device and loop trees: the editor builders of RayGridTreeUserControl.Editors.cs and, for
/// the cells they lack, the same cells as the zone page's templates (GroupTreeUserControl.axaml).
/// </summary>
internal sealed partial class RayGridTreeUserControl
{
    /// <summary>
    /// The device and logic menus build the same item.
    /// </summary>
    private static Control CreateDeviceMenuItem() => CreateMenuItem();

    private static Control CreateLogicMenuItem() => CreateMenuItem();

    private static Control CreateMenuItem()
    {
        var item = new ToolbarButtonItem();
        item.Bind(ToolbarItem.HeaderProperty, new Binding("HeaderName"));
        item.Bind(ToolbarItem.GlyphProperty, new Binding("Glyph"));
        // A false Visible hides the entry while it stays in the menu's items.
        item.Bind(IsVisibleProperty, new Binding("Visible"));
        item.Bind(ToolbarItem.CommandProperty, new Binding("Command"));
        item.Bind(ToolbarItem.HotKeyProperty, new Binding("KeyGesture"));
        return item;
    }

    /// <summary>
    /// Device rows color the name by Row.SystemState and element rows by Row.StatusElement;
    /// otherwise the two cells are identical.
    /// </summary>
    private static Control CreateDeviceNameCell() => CreateNameCell("Row.SystemState");

    private static Control CreateElementNameCell() => CreateNameCell("Row.StatusElement");

    private static Control CreateNameCell(string backgroundPath)
    {
        // ValidateFieldName is Name, the same property the editor's value binds to through
        // Row.Name.
        var editor = new ValidateTextEditor { Name = "PART_Editor", ValidateFieldName = "Name" };
        RegisterEditorName(editor);
        editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Name"));
        // Toggles the isLight style class as Row.IsLight changes.
        editor.BindClass("isLight", new Binding("Row.IsLight") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, null);
        // Example: for a device row, backgroundPath is Row.SystemState, so the editor's background
        // follows that value.
        editor.Bind(TemplatedControl.BackgroundProperty, new Binding(backgroundPath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        return editor;
    }

    private static Control CreateTypeSignalCell()
    {
        var editor = new ComboBoxEditor { Name = "PART_Editor", IsTextEditable = false, DisplayTextConverter = new EnumNameConverter() };
        RegisterEditorName(editor);
        // Keeps the tooltip working when Row.DeviceType.EditEntrySignal disables the editor.
        ToolTip.SetShowOnDisabled(editor, true);
        editor.Bind(IsEnabledProperty, new Binding("Row.DeviceType.EditEntrySignal"));
        // Non-entry devices show no combo at all, not just a disabled one.
        editor.Bind(IsVisibleProperty, new Binding("Row.IsEntryDevice"));
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("Row.Signals"));
        return editor;
    }

    private static Control CreateLinkZoneCountCell()
    {
        // A transparent background and foreground hide the bar itself, so only its text, formatted
        // with ResManager.ProgressBarZonesText, shows.
        var progress = new ProgressBar
        {
            Background = global::Avalonia.Media.Brushes.Transparent,
            Foreground = global::Avalonia.Media.Brushes.Transparent,
            ShowProgressText = true,
            ProgressTextFormat = ResManager.ProgressBarZonesText
        };
        progress.Bind(RangeBase.ValueProperty, new Binding("Row.FullLinkZoneCount"));
        // Rows that do not take part in zones show nothing in this column.
        progress.Bind(IsVisibleProperty, new Binding("Row.DoesParticipateInZones"));
        return progress;
    }

    /// <summary>
    /// The ray address uses the free address editor, while the detector count uses the read-only
    /// one.
    /// </summary>
    private static Control CreateRayAddressCell() => BuildFreeAddressEditor(null!);

    private static Control CreateCountDetectorCell() => BuildReadOnlyAddressEditor(null!);

    private static Control CreateDeviceAddressCell() => BuildDeviceEditor(null!);

    private static Control CreateTextForLoadingCell() => BuildDeviceLoadingTextEditor(null!);

    private static Control CreateDragInfoItem() => BuildDragPopupContent(null!);
}
