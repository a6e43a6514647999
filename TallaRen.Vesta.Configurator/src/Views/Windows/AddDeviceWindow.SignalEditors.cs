/*
 * Builds the cell editors that the add-device window's grid creates for each row, one factory per
 * column. Each factory takes the item and a name scope, which is the shape a template builder
 * needs. Every editor registers itself in the given scope under one shared part name and binds to
 * paths under Row, so the cell's data context must expose a Row object. Enum values are shown by
 * name through EnumNameConverter, and the power supply editor lists each mode with its name and
 * its description.
 */
using System.Collections;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class AddDeviceWindow : MxWindow
{
	/// <summary>
	/// Every factory registers its editor under this one name, so the hosting cell can look the
	/// editor up in its template's own name scope.
	/// </summary>
	private const string EditorPartName = "PART_Editor";

	internal static Control CreateTypeEntryEditor(object? item, INameScope nameScope)
	{
		var editor = new ComboBoxEditor();
		editor.Name = EditorPartName;
		nameScope.Register(EditorPartName, editor);
		editor.IsTextEditable = false;
		// TwoWay with PropertyChanged writes a new choice back to Row.TypeEntry as soon as the
		// selection changes, not when focus is lost.
		editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.TypeEntry")
		{
			Mode = BindingMode.TwoWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
		editor.DisplayTextConverter = new EnumNameConverter();
		// The editor is shown only when the row's device info allows editing this value, and it is
		// enabled only while the row is active.
		editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceInfo.EditTypeEntry"));
		editor.Bind(InputElement.IsEnabledProperty, new Binding("Row.Active"));
		// The type entries come from the window's own DataContext, found by walking up to the
		// AddDeviceWindow ancestor, not from the row, so every row draws on the same list.
		editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("DataContext.TypeEntries")
		{
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
			RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(AddDeviceWindow) }
		});
		editor.ItemTemplate = new FuncDataTemplate<object?>(CreateEnumNameText);
		return editor;
	}

	internal static Control CreateEntrySignalEditor(object? item, INameScope nameScope)
	{
		var editor = new ComboBoxEditor();
		editor.Name = EditorPartName;
		nameScope.Register(EditorPartName, editor);
		editor.IsTextEditable = false;
		editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.TypeEntrySignal")
		{
			Mode = BindingMode.TwoWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
		editor.DisplayTextConverter = new EnumNameConverter();
		editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceInfo.EditEntrySignal"));
		editor.Bind(InputElement.IsEnabledProperty, new Binding("Row.Active"));
		// Unlike the type entry list, the signal choices are taken from each row.
		editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("Row.Signals"));
		editor.ItemTemplate = new FuncDataTemplate<object?>(CreateEnumNameText);
		return editor;
	}

	internal static Control CreateEnumNameText(object? item, INameScope nameScope)
	{
		var textBlock = new TextBlock();
		// A binding with no path takes the item itself, so the converter turns each enum value in
		// the drop-down into its name.
		textBlock.Bind(TextBlock.TextProperty, new Binding
		{
			Converter = new EnumNameConverter()
		});
		return textBlock;
	}

	internal static Control CreateExitSignalEditor(object? item, INameScope nameScope)
	{
		var editor = new GridComboBoxEditor();
		editor.Name = EditorPartName;
		nameScope.Register(EditorPartName, editor);
		editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceInfo.EditExitSignal"));
		editor.Bind(InputElement.IsEnabledProperty, new Binding("Row.Active"));
		editor.IsTextEditable = false;
		// Choosing an item yields its ElementMode as the value, while its Name property is the
		// text that is shown.
		editor.ValueMember = "ElementMode";
		editor.DisplayMember = "Name";
		editor.Bind(GridComboBoxEditor.ItemsSourceProperty, new Binding("Row.ExitAlgorithmModeTypes"));
		editor.PopupWidth = 850;
		var popup = new GridComboBoxPopupControl();
		editor.PopupContent = popup;
		// The keyboardElementMode style class lets styles select this popup apart from other grid
		// popups.
		popup.Classes.Add("keyboardElementMode");
		return editor;
	}

	internal static Control CreatePowerSupplyModeEditor(object? item, INameScope nameScope)
	{
		var editor = new ComboBoxEditor();
		editor.Name = EditorPartName;
		nameScope.Register(EditorPartName, editor);
		editor.VerticalAlignment = VerticalAlignment.Center;
		editor.DisplayMember = "Name";
		editor.IsTextEditable = false;
		// Items are built once here from the EPowerSupplyMode enum by calling EnumItemsSource
		// directly, with no service provider; the item template binds Name and Description on each
		// of them.
		editor.ItemsSource = (IEnumerable)new EnumItemsSource { EnumType = typeof(EPowerSupplyMode) }.ProvideValue(null!);
		editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.PowerSupplyMode")
		{
			Mode = BindingMode.TwoWay,
			UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});
		editor.ItemTemplate = new FuncDataTemplate<object?>(CreatePowerSupplyModeItem);
		return editor;
	}

	internal static Control CreatePowerSupplyModeItem(object? item, INameScope nameScope)
	{
		// Names sit in a fixed 400-pixel first column and descriptions take the remaining width,
		// so the descriptions line up across all items.
		var grid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(new GridLength(400, GridUnitType.Pixel)),
				new ColumnDefinition(new GridLength(1, GridUnitType.Star))
			}
		};

		var name = new TextBlock();
		grid.Children.Add(name);
		DockPanel.SetDock(name, Dock.Left);
		name.Bind(TextBlock.TextProperty, new Binding("Name"));
		name.VerticalAlignment = VerticalAlignment.Center;

		var description = new TextBlock();
		grid.Children.Add(description);
		// The name stays in the default first column, and only the description is moved to column
		// 1.
		Grid.SetColumn(description, 1);
		DockPanel.SetDock(description, Dock.Left);
		description.Bind(TextBlock.TextProperty, new Binding("Description"));
		description.VerticalAlignment = VerticalAlignment.Center;

		return grid;
	}
}
