/*
 * Turns connected peripheral devices into switch view models and keeps the input and output
 * selections used for routing. The constructor maps each device class to its switch classes and
 * subscribes to the peripheral manager's connect and disconnect events, which that manager raises
 * through its UI-thread dispatch. A switch is built only if its class was also passed to
 * RegisterDeviceTypeMonitoring. The mode property decides who routes: switching to Disable clears
 * the routes of the two selected switches, and withdrawing permission for auto mode forces manual
 * mode.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa.MessageBox;
using System.Collections.ObjectModel;

namespace ObdeTra
{
    /// <summary>
    /// The connected switches: each device type found by the peripheral manager gets the switch
    /// view models registered for it. One switch is chosen on the input side (signal into the
    /// analyser) and one on the output side. In manual mode the user routes them, in auto mode the
    /// ranges of each switch decide, and Disable routes them off (A0).
    /// </summary>
    public partial class ManagerSwitches : ObservableObject
    {
        /// <summary>
        /// The three collections always gain and lose the same switches; the connect and disconnect
        /// handlers keep them in step.
        /// </summary>
        [ObservableProperty] private ObservableCollection<SwitchBase> all = new();
        [ObservableProperty] private ObservableCollection<SwitchBase> allInput = new();
        [ObservableProperty] private ObservableCollection<SwitchBase> allOutput = new();
        /// <summary>
        /// Selections follow connects and disconnects: the input falls back to the first remaining
        /// switch, and the output is cleared.
        /// </summary>
        [ObservableProperty] private SwitchBase? selectedFromInput;
        [ObservableProperty] private SwitchBase? selectedFromOutput;

        [ObservableProperty] private bool allowAutoModeControl = true;
        [ObservableProperty] private bool allowInput = true;
        [ObservableProperty] private bool allowOutput = true;
        [ObservableProperty] private string inputName = "Вход";
        [ObservableProperty] private string outputName = "Выход";

        [ObservableProperty] private ObservableCollection<TypeModeControlSwitch> modeControlList =
            new() { TypeModeControlSwitch.Auto, TypeModeControlSwitch.Manual, TypeModeControlSwitch.Disable };
        /// <summary>
        /// Changing the mode also raises change notifications for IsAutoModeControl and
        /// IsManualModeControl, which both read it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsAutoModeControl), nameof(IsManualModeControl))]
        private TypeModeControlSwitch selectedModeControl = TypeModeControlSwitch.Manual;

        public bool IsAutoModeControl => SelectedModeControl.Type == TypeModeControlSwitch.Types.Auto;
        public bool IsManualModeControl => SelectedModeControl.Type == TypeModeControlSwitch.Types.Manual;

        /// <summary>
        /// Maps a device class to the switch classes built for it; one device can have several, as
        /// PelvizaCom2x4 has two.
        /// </summary>
        private readonly Dictionary<Type, List<Type>> dictionaryDeviceTypes = new();
        /// <summary>
        /// Switch classes enabled by RegisterDeviceTypeMonitoring; a mapped class that is not
        /// listed here is never built.
        /// </summary>
        private readonly List<Type> switchTypes = new();

        private void Register<T, S>() where T : PeripheralDeviceBase where S : SwitchBase
        {
            // Creates the list on first use of a device class; duplicate switch classes are not
            // filtered.
            if (!dictionaryDeviceTypes.TryGetValue(typeof(T), out var list))
                dictionaryDeviceTypes[typeof(T)] = list = new List<Type>();
            list.Add(typeof(S));
        }

        /// <summary>
        /// Connected devices get a switch view model only if its type was added here.
        /// </summary>
        public void RegisterDeviceTypeMonitoring<T>() where T : SwitchBase
        {
            if (!switchTypes.Contains(typeof(T)))
                switchTypes.Add(typeof(T));
        }

        public ManagerSwitches(ManagerPeripheralDevice comDeviceManager)
        {
            // Registration order is the order in which one device's switches are created, so
            // SPelvizaCom2x4A comes before SPelvizaCom2x4B.
            Register<SolbeLia, SSolbeLia>();
            Register<PelvizaCom2x4, SPelvizaCom2x4A>();
            Register<PelvizaCom2x4, SPelvizaCom2x4B>();
            Register<PelvizaGS12, SPelvizaGS12>();
            Register<PelvizaHF, SPelvizaHF>();

            comDeviceManager.DeviceConnected += (s, a) =>
            {
                // The lookup uses the exact runtime type, so a subclass of a mapped device class
                // gets no switches.
                if (!dictionaryDeviceTypes.TryGetValue(a.Device.GetType(), out var types)) return;
                foreach (var type in types.Where(switchTypes.Contains))
                {
                    // Each switch class needs a constructor that takes the device; GetInputOutput
                    // runs before the switch is listed.
                    var sw = (SwitchBase)Activator.CreateInstance(type, a.Device)!;
                    sw.GetInputOutput();
                    All.Add(sw);
                    AllInput.Add(sw);
                    AllOutput.Add(sw);
                    // The first switch becomes the input. A later switch becomes the output only
                    // if output is allowed, no output is set yet, and it differs from the input.
                    // With nothing selected, a PelvizaCom2x4 whose two switch classes are both
                    // enabled gives A as input and B as output.
                    SelectedFromInput ??= sw;
                    if (AllowOutput && SelectedFromOutput == null && sw != SelectedFromInput)
                        SelectedFromOutput = sw;
                }
            };
            comDeviceManager.DeviceDisconnected += (s, a) =>
            {
                // ToArray snapshots the matches because the loop removes from All; every switch
                // bound to the device is removed.
                foreach (var sw in All.Where(x => x.ComDevice == a.Device).ToArray())
                {
                    All.Remove(sw);
                    AllInput.Remove(sw);
                    AllOutput.Remove(sw);
                    if (SelectedFromInput == sw) SelectedFromInput = AllInput.FirstOrDefault();
                    // The output is not reassigned, so it stays empty until another switch
                    // connects.
                    if (SelectedFromOutput == sw) SelectedFromOutput = null;
                }
            };
        }

        /// <summary>
        /// Turning auto permission off while Auto is selected switches the mode to Manual, so Auto
        /// is never left active once it is disallowed.
        /// </summary>
        partial void OnAllowAutoModeControlChanged(bool value)
        {
            if (!value && IsAutoModeControl)
                SelectedModeControl = TypeModeControlSwitch.Manual;
        }

        partial void OnSelectedModeControlChanged(TypeModeControlSwitch value)
        {
            // Only Disable acts here: Auto and Manual keep the current routes, and switches other
            // than the two selected ones are not touched.
            if (value.Type != TypeModeControlSwitch.Types.Disable) return;
            if (SelectedFromInput != null) SelectedFromInput.SelectedInputOutput = null;
            if (SelectedFromOutput != null) SelectedFromOutput.SelectedInputOutput = null;
        }

        /// <summary>
        /// Releases the front-panel lock of every switch.
        /// </summary>
        public void UnlockAll()
        {
            foreach (var sw in All)
                sw.Unlock();
        }

        /// <summary>
        /// Shows the ranges of the input switch (port, frequency from/to) for editing, with its
        /// import, export and clear commands.
        /// </summary>
        [RelayCommand]
        private async Task OpenSettingsAutoMode()
        {
            // Ranges are edited for the input switch only; if none is selected, nothing opens.
            var sw = SelectedFromInput;
            if (sw == null) return;
            // Each row shows the range's port name and two frequency editors bound two-way, so
            // edits are written straight into the range view model with no separate save step.
            var rows = new ItemsControl
            {
                ItemsSource = sw.Ranges,
                ItemTemplate = new FuncDataTemplate<RangeAutoModeSwitchViewModel>((range, _) => new StackPanel
                {
                    Orientation = Avalonia.Layout.Orientation.Horizontal,
                    Margin = new Thickness(0, 2),
                    Children =
                    {
                        new TextBlock { Width = 40, [!TextBlock.TextProperty] = new Binding("InputOutput.Name") },
                        new SyvaRa.Editors.SpinFrequencyEditor { Width = 160, SelectedIndexUnit = 2, [!SyvaRa.Editors.SpinFrequencyEditor.ValueProperty] = new Binding(nameof(RangeAutoModeSwitchViewModel.FrequencyStart)) { Mode = BindingMode.TwoWay } },
                        new SyvaRa.Editors.SpinFrequencyEditor { Width = 160, SelectedIndexUnit = 2, [!SyvaRa.Editors.SpinFrequencyEditor.ValueProperty] = new Binding(nameof(RangeAutoModeSwitchViewModel.FrequencyStop)) { Mode = BindingMode.TwoWay } },
                    }
                }),
            };
            // The buttons run the switch's own commands, so import, export and clear act on the
            // same Ranges collection that the rows display.
            var buttons = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                Children =
                {
                    new Button { Content = "Импорт", Command = sw.ImportRangesCommand },
                    new Button { Content = "Экспорт", Command = sw.ExportRangesCommand },
                    new Button { Content = "Очистить", Command = sw.ClearRangesCommand },
                }
            };
            await MessageBoxWindow.ShowPanel(new StackPanel { Children = { buttons, rows } }, sw.Name);
        }
    }
}
