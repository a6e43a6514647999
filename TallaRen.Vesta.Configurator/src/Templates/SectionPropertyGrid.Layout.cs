/*
 * Builds in code the settings panel shown for the selected keyboard section: a three-tab control
 * whose rows pair a label with an editor bound to that section. PopulateLayout defines local
 * factory functions that share the captured name scope, the transparent brush and the service
 * provider, then assembles the Indication, Control and Text description tabs from them. Edited
 * values bind two-way to the section, while item lists come through the root control's own data
 * context by element name. Several rows are shown only for a given device type or key access
 * value. The name scope is attached and completed only after the whole tree exists.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System;
using System.Collections;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class SectionPropertyGrid : UserControl
{
    /// <summary>
    /// Fills root with its entire content and must run once per instance, because it registers the
    /// root's name into a fresh scope.
    /// </summary>
    private static void PopulateLayout(IServiceProvider serviceProvider, SectionPropertyGrid root)
    {
        // Serves both as the root's registered name and as the ElementName in FromRoot bindings,
        // so the two always stay the same value.
        const string rootName = "SectionSettings";
        // Passed to popups built with checkBoxes set, as the item field that drives their check
        // boxes.
        const string deviceCheckBoxField = "IsNoFakeAndNoPanelDevice";
        // Label column takes twice the editor's share; in a 300 px row the label gets 200 and the
        // editor 100.
        const string wideLabel = "2*,*";
        // Reverse split used on the description tab: in a 300 px row the label gets 100 and the
        // editor 200.
        const string narrowLabel = "*,2*";

        var nameScope = new NameScope();
        // An alpha of zero makes this white fully transparent, so editors given it show neither
        // background nor border.
        IBrush noBrush = new ImmutableSolidColorBrush(0x00FFFFFFu);

        root.Name = rootName;
        nameScope.Register(rootName, root);

        // Two-way binding that writes each change to the section at once rather than on focus
        // loss.
        Binding Value(string path) => new Binding
        {
            Path = path,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };

        // Resolves against the root control instead of the inherited data context, so paths start
        // with "DataContext." to reach the root's view model while the editors sit under the
        // section.
        Binding FromRoot(string path) => new Binding
        {
            Path = path,
            ElementName = rootName,
            NameScope = new WeakReference<INameScope>(nameScope)
        };

        // Yields true only when the value at path equals value, which is what hides the
        // conditional rows.
        Binding VisibleWhen(string path, object value) => new Binding
        {
            Path = path,
            Converter = ObjectConverters.Equal,
            ConverterParameter = value
        };

        IEnumerable EnumItems(Type enumType) =>
            (IEnumerable)new EnumItemsSource { EnumType = enumType }.ProvideValue(serviceProvider);

        // Label lands in column 0 by default and the editor in column 1, so columns must define at
        // least two columns.
        Grid Row(string columns, object label, Control editor)
        {
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitions(columns) };
            grid.Children.Add(new Avalonia.Controls.Label { Content = label });
            grid.Children.Add(editor);
            Grid.SetColumn(editor, 1);
            return grid;
        }

        // The three flags switch on multi-select, check boxes and hierarchical selection; with all
        // false the popup keeps its default single selection.
        GridComboBoxPopupControl Popup(Func<IServiceProvider, object> buildTemplate, bool multiple, bool checkBoxes, bool hierarchical)
        {
            var popup = new GridComboBoxPopupControl();
            if (multiple)
                popup.SelectionMode = ItemSelectionMode.Multiple;
            if (checkBoxes)
                popup.CheckBoxFieldName = deviceCheckBoxField;
            if (hierarchical)
                popup.HierarchicalSelectionMode = true;
            popup.Template = new FuncControlTemplate((_, scope) =>
            {
                // The builder must return a Control with a non-null Name, because the cast and the
                // scope registration below depend on it.
                var selector = (Control)buildTemplate(serviceProvider);
                scope.Register(selector.Name!, selector);
                return selector;
            });
            return popup;
        }

        GridComboBoxEditor GridEditor(string valuePath, string itemsPath, string displayMember, string sortMember, bool multiple, GridComboBoxPopupControl popup)
        {
            var editor = new GridComboBoxEditor();
            editor.Bind(BaseEditor.EditorValueProperty, Value(valuePath));
            if (multiple)
                editor.SelectionMode = ItemSelectionMode.Multiple;
            // A null sortMember leaves the editor's default sort untouched; only the access-key
            // editors pass null.
            if (sortMember != null)
                editor.SortMember = sortMember;
            editor.DisplayMember = displayMember;
            editor.IsTextEditable = false;
            editor.PopupMaxWidth = 600d;
            editor.Background = noBrush;
            editor.BorderBrush = noBrush;
            editor.NullValueButtonPosition = ComponentPlacement.EditorBox;
            // Items come from the root's view model, while the selected value binds to the
            // section.
            editor.Bind(GridComboBoxEditor.ItemsSourceProperty, FromRoot(itemsPath));
            editor.PopupContent = popup;
            return editor;
        }

        // Every device-style editor shows AddressString and sorts by AddressPriority.
        GridComboBoxEditor DeviceEditor(string valuePath, string itemsPath, bool multiple, GridComboBoxPopupControl popup) =>
            GridEditor(valuePath, itemsPath, "AddressString", "AddressPriority", multiple, popup);

        // Returns an editor with no items; each caller supplies ItemsSource itself.
        ComboBoxEditor ComboEditor(string valuePath)
        {
            var editor = new ComboBoxEditor();
            editor.Bind(BaseEditor.EditorValueProperty, Value(valuePath));
            editor.IsTextEditable = false;
            editor.Background = noBrush;
            editor.BorderBrush = noBrush;
            return editor;
        }

        // accessPath is the property edited by the combo, and accessVisibilityPath is the one read
        // to show the keys row, e.g. "ResetKeyAccess" versus "ResetKey.Access".
        GroupBox KeyGroup(object header, string accessPath, string accessVisibilityPath, string keysPath, Func<IServiceProvider, object> buildTemplate)
        {
            var content = new StackPanel();

            var accessEditor = ComboEditor(accessPath);
            accessEditor.ItemsSource = EnumItems(typeof(EKeyAccess));
            content.Children.Add(Row(wideLabel, ResManager.AccessButton, accessEditor));

            var keysRow = Row(wideLabel, ResManager.NameAccessKeys,
                GridEditor(keysPath, "DataContext.KeyboardViewModel.AccessKeys", "Name", null, true,
                    Popup(buildTemplate, true, true, false)));
            // The keys list is shown only while access equals EKeyAccess.Enable.
            keysRow.Bind(Visual.IsVisibleProperty, VisibleWhen(accessVisibilityPath, EKeyAccess.Enable));
            content.Children.Add(keysRow);

            return new GroupBox { Header = header, Content = content };
        }

        // The whole panel is hidden while no section is selected.
        root.Bind(Visual.IsVisibleProperty, new Binding
        {
            Path = "KeyboardViewModel.SelectedSection",
            Converter = ObjectConverters.IsNotNull
        });

        var outer = new StackPanel();
        root.Content = outer;
        // From here down, relative paths such as "Zone" resolve on the selected section.
        outer.Bind(StyledElement.DataContextProperty, new Binding { Path = "KeyboardViewModel.SelectedSection" });

        // These styles reach every check editor and label in the panel, centring check boxes and
        // vertically centring labels.
        outer.Styles.Add(new Style(x => x.OfType<CheckEditor>())
        {
            Setters = { new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center) }
        });
        outer.Styles.Add(new Style(x => x.OfType<Avalonia.Controls.Label>())
        {
            Setters = { new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center) }
        });

        var tabs = new MxTabControl();
        outer.Children.Add(tabs);

        // Indication tab
        var indication = new StackPanel();
        tabs.Items.Add(new MxTabItem { Header = ResManager.Indication, Content = indication });

        // Group uses single selection with a plain popup and has no visibility condition.
        indication.Children.Add(Row(wideLabel, ResManager.Group,
            DeviceEditor("Zone", "DataContext.KeyboardViewModel.Groups", false,
                Popup(PopupBuilders.BuildZoneSelector, false, false, false))));

        var fireZonesRow = Row(wideLabel, ResManager.FireZone,
            DeviceEditor("FireZonesList", "DataContext.KeyboardViewModel.Rays", true,
                Popup(PopupBuilders.BuildFireZonesSelector, true, false, false)));
        // Shown only when the keyboard's device type is LeakageDevice; the door and done-ok rows
        // below use the same condition.
        fireZonesRow.Bind(Visual.IsVisibleProperty, VisibleWhen("Keyboard.Device.Type", EDeviceType.LeakageDevice));
        indication.Children.Add(fireZonesRow);

        // This row has no visibility condition, unlike its neighbours.
        indication.Children.Add(Row(wideLabel, ResManager.LeakageDevice,
            DeviceEditor("LeakageDevicesList", "DataContext.KeyboardViewModel.LeakageDevices", true,
                Popup(PopupBuilders.BuildLeakageDevicesSelector, true, true, true))));

        var doorDevicesRow = Row(wideLabel, ResManager.DoorDevice,
            DeviceEditor("DoorDevicesList", "DataContext.KeyboardViewModel.DoorDevices", true,
                Popup(PopupBuilders.BuildDoorDevicesSelector, true, true, true)));
        doorDevicesRow.Bind(Visual.IsVisibleProperty, VisibleWhen("Keyboard.Device.Type", EDeviceType.LeakageDevice));
        indication.Children.Add(doorDevicesRow);

        var doneOkDevicesRow = Row(wideLabel, ResManager.DoneOkDevice,
            DeviceEditor("DoneOkDevicesList", "DataContext.KeyboardViewModel.DoneOkDevices", true,
                Popup(PopupBuilders.BuildDoneOkDevicesSelector, true, true, true)));
        doneOkDevicesRow.Bind(Visual.IsVisibleProperty, VisibleWhen("Keyboard.Device.Type", EDeviceType.LeakageDevice));
        indication.Children.Add(doneOkDevicesRow);

        var leakageSoundEditor = new CheckEditor();
        leakageSoundEditor.Bind(BaseEditor.EditorValueProperty, Value("LeakageSound"));
        var leakageSoundRow = Row(wideLabel, ResManager.LeakageSound, leakageSoundEditor);
        // Unlike the other conditional rows, this one appears only for Sounder devices.
        leakageSoundRow.Bind(Visual.IsVisibleProperty, VisibleWhen("Keyboard.Device.Type", EDeviceType.Sounder));
        indication.Children.Add(leakageSoundRow);

        // Control tab
        var control = new StackPanel();
        tabs.Items.Add(new MxTabItem { Header = ResManager.Control, Content = control });

        // Only the reset group depends on device type; the start, stop and auto groups are always
        // shown.
        var resetGroup = KeyGroup(ResManager.ResetButton, "ResetKeyAccess", "ResetKey.Access", "ResetKeyAccessKeysList", PopupBuilders.BuildResetKeysSelector);
        resetGroup.Bind(Visual.IsVisibleProperty, VisibleWhen("Keyboard.Device.Type", EDeviceType.LeakageDevice));
        control.Children.Add(resetGroup);

        control.Children.Add(KeyGroup(ResManager.StartButton, "StartKeyAccess", "StartKey.Access", "StartKeyAccessKeysList", PopupBuilders.BuildStartKeysSelector));
        control.Children.Add(KeyGroup(ResManager.StopButton, "StopKeyAccess", "StopKey.Access", "StopKeyAccessKeysList", PopupBuilders.BuildStopKeysSelector));
        control.Children.Add(KeyGroup(ResManager.AutoOffButton, "AutoOffKeyAccess", "AutoOffKey.Access", "AutoOffKeyAccessKeysList", PopupBuilders.BuildAutoOffKeysSelector));
        control.Children.Add(KeyGroup(ResManager.AutoOnButton, "AutoOnKeyAccess", "AutoOnKey.Access", "AutoOnKeyAccessKeysList", PopupBuilders.BuildAutoOnKeysSelector));

        // Text description tab
        var description = new StackPanel();
        var descriptionTab = new MxTabItem { Header = ResManager.TextDescriptionSettings, Content = description };
        // The whole tab is hidden unless VisibilityDescription evaluates to true.
        descriptionTab.Bind(Visual.IsVisibleProperty, new Binding { Path = "VisibilityDescription" });
        tabs.Items.Add(descriptionTab);

        var textEditor = new TextEditor();
        textEditor.Bind(BaseEditor.EditorValueProperty, Value("Description"));
        textEditor.Background = noBrush;
        textEditor.BorderBrush = noBrush;
        description.Children.Add(Row(narrowLabel, ResManager.Text, textEditor));

        var fontSizeEditor = ComboEditor("FontSize");
        // Font sizes are read from the root's view model, while the chosen size binds to the
        // section.
        fontSizeEditor.Bind(ComboBoxEditor.ItemsSourceProperty, FromRoot("DataContext.KeyboardViewModel.FontSizes"));
        description.Children.Add(Row(narrowLabel, ResManager.FontSize, fontSizeEditor));

        var orientationEditor = ComboEditor("Orientation");
        orientationEditor.ItemsSource = EnumItems(typeof(EOrientation));
        description.Children.Add(Row(narrowLabel, ResManager.Orientation, orientationEditor));

        // Attached and completed last, after every name is registered, so that ElementName lookups
        // waiting on this scope can find the root.
        NameScope.SetNameScope(root, nameScope);
        nameScope.Complete();
    }
}
