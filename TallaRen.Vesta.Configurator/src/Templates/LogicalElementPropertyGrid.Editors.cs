using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Services.Converters;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Templates;

/// <summary>
/// The constructor and the editors InitializeLayout (LogicalElementPropertyGrid.axaml.cs) puts in
/// its rows; the device lists use the items selector of LogicalElementPropertyGrid.FireDevicesEditor.cs. A row's
/// editor is named PART_Editor; its value follows the row's field.
/// </summary>
internal sealed partial class LogicalElementPropertyGrid
{
    public LogicalElementPropertyGrid()
    {
        InitializeLayout();
    }

    /// <summary>
    /// The element named "Property" (this control, see InitializeLayout). A binding made in code
    /// has no name scope to find it by name in Avalonia 11, so it is found up the tree; from a
    /// popup only the logical tree leads back to it.
    /// </summary>
    private static RelativeSource PropertyElement(TreeType tree = TreeType.Visual) =>
        new(RelativeSourceMode.FindAncestor) { AncestorType = typeof(LogicalElementPropertyGrid), Tree = tree };

    private static IDataTemplate EditorTemplate(Func<Control> build) =>
        new FuncDataTemplate(_ => true, (_, scope) =>
        {
            var editor = build();
            scope.Register("PART_Editor", editor);
            return editor;
        });

    private static IDataTemplate CreateDelaySpinEdit() =>
        EditorTemplate(() => new SpinEditor { Name = "PART_Editor", Minimum = 0m, Maximum = 255m, DisplayTextConverter = new DelayTextConverter() });

    private static IDataTemplate CreateOnOffDelaySpinEdit() => CreateDelaySpinEdit();

    private static IDataTemplate CreateStageSpinEdit() =>
        EditorTemplate(() => new SpinEditor { Name = "PART_Editor", Minimum = 0m, Maximum = 99m });

    private static IDataTemplate CreateComboBoxItemTemplate() =>
        new FuncDataTemplate<object>((_, _) =>
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding { Converter = new EnumNameConverter() });
            return text;
        });

    private static Control CreateStartSuccessTimeViewer() =>
        new TextEditor { Name = "PART_Editor", ReadOnly = true, DisplayTextConverter = new DelayTextConverter() };

    private static Control CreateStartSuccessTimeEditor() =>
        new SpinEditor { Name = "PART_Editor", Minimum = 0m, Maximum = 255m, DisplayTextConverter = new DelayTextConverter() };

    private static Control CreateAlgorithmEditor()
    {
        var editor = new ComboBoxEditor { Name = "PART_Editor", IsTextEditable = false, DisplayTextConverter = new EnumNameConverter() };
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("DataContext.SelectedLogicalElement")
        {
            RelativeSource = PropertyElement(),
            Converter = new RayAlgorithmConverter()
        });
        editor.ItemTemplate = CreateComboBoxItemTemplate();
        return editor;
    }

    private static Control CreateReaskEditor()
    {
        var editor = new ComboBoxEditor { Name = "PART_Editor", IsTextEditable = false, DisplayTextConverter = new EnumNameConverter() };
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("DataContext.SelectedLogicalElement.Ray.Reasks") { RelativeSource = PropertyElement() });
        editor.ItemTemplate = CreateComboBoxItemTemplate();
        return editor;
    }

    private static Control CreateReaskTimeEditor() =>
        new SpinEditor { Name = "PART_Editor", Maximum = 60m, Increment = 5m, DisplayTextConverter = new DelayTextConverter() };

    private static Control CreateReserveGroupsEditor() => CreateListEditor("DataContext.ReservGroups", "IsNoFakeAndNoPanelZone");

    private static Control CreateAdditionalGroupsEditor() => CreateListEditor("DataContext.AdditionalGroups", "IsNoFakeAndNoPanelZone");

    private static Control CreateAttentionDevicesEditor() => CreateListEditor("DataContext.AttentionDevices", "IsNoFakeAndNoPanelZone");

    private static Control CreateDefectDevicesEditor() => CreateListEditor("DataContext.DefectDevices", "IsNoFakeAndNoPanelZone");

    private static Control CreateFireDevicesEditor() => CreateFireDevicesEditor(new NameScope(), null!);

    /// <summary>
    /// A multiple choice from a list of the view model (reached through the element "Property"),
    /// picked in the items selector of LogicalElementPropertyGrid.FireDevicesEditor.cs.
    /// </summary>
    private static Control CreateListEditor(string itemsPath, string checkBoxField)
    {
        var editor = new GridComboBoxEditor
        {
            Name = "PART_Editor",
            DisplayMember = "AddressString",
            IsTextEditable = false,
            PopupMaxWidth = 600,
            SelectionMode = ItemSelectionMode.Multiple,
            NullValueButtonPosition = ComponentPlacement.EditorBox
        };
        editor.Bind(GridComboBoxEditor.ItemsSourceProperty, new Binding(itemsPath) { RelativeSource = PropertyElement() });
        editor.PopupContent = new GridComboBoxPopupControl
        {
            SelectionMode = ItemSelectionMode.Multiple,
            CheckBoxFieldName = checkBoxField,
            Template = new FuncControlTemplate((_, scope) => CreateItemsSelector(scope))
        };
        return editor;
    }
}
