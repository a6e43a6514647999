/*
 * Supplies the lists, LED lookups and context menu that the keyboard configuration view binds to,
 * and spreads a newly chosen keyboard's parts over numbered slot properties. RefreshCollection
 * rebuilds the device lists and the group, ray and access-key lists from the repository manager.
 * UpdateDevices clears nine device lists and refills each from the same device snapshot, using a
 * different filter for each list. Changing Keyboard sets its LEDs, keys and sections into
 * properties named by their address, found through reflection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    /// <summary>
    /// Eleven choices, from 6 to 11 in steps of 0.5.
    /// </summary>
    [ObservableProperty] private ObservableCollection<double> fontSizes = [6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5, 10, 10.5, 11];

    /// <summary>
    /// OnKeyboardChanged empties this, so the resource text appears only until a keyboard is first
    /// set.
    /// </summary>
    [ObservableProperty] private string settings = ResManager.Settings;

    [ObservableProperty] private SilentObservableCollection<LogicalElement> devices = [];

    [ObservableProperty] private ObservableCollection<LogicalElement> deviceLogicalElements = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> entryDeviceLogicalElements = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> exitDeviceLogicalElements = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> powerSupplyElements = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> failureElements = new();

    [ObservableProperty] private ObservableCollection<Group> groups = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> groupsElements = new();

    [ObservableProperty] private ObservableCollection<Ray> rays = new();

    [ObservableProperty] private ObservableCollection<LogicalElement> raysElements = new();

    [ObservableProperty] private ObservableCollection<Device> leakageDevices = new();

    [ObservableProperty] private ObservableCollection<Device> doorDevices = new();

    [ObservableProperty] private ObservableCollection<Device> doneOkDevices = new();

    [ObservableProperty] private ObservableCollection<AccessKey> accessKeys = new();

    public KeyboardViewModel(IRepositoryManager manager) : base(manager)
    {
        // The stored manager is the source that UpdateDevices reads its devices from.
        this.manager = manager;

        // Each entry binds to a command generated from a RelayCommand method; the two paste
        // entries share one glyph.
        MenuKeyItems =
        [
            new MenuItem
            {
                Command = CutKeySettingsCommand,
                Visible = true,
                HeaderName = ResManager.CutKeySettings,
                Glyph = Common.UI.Icons.Command.Cut
            },
            new MenuItem
            {
                Command = CopyKeySettingsCommand,
                Visible = true,
                HeaderName = ResManager.CopyKeySettings,
                Glyph = Common.UI.Icons.Command.Copy
            },
            new MenuItem
            {
                Command = PasteKeySettingsCommand,
                Visible = true,
                HeaderName = ResManager.PasteKeySettings,
                Glyph = Common.UI.Icons.Command.Paste
            },
            new MenuItem
            {
                Command = PasteAllKeySettingsCommand,
                Visible = true,
                HeaderName = ResManager.PasteAllKeySettings,
                Glyph = Common.UI.Icons.Command.Paste
            }
        ];
    }

    /// <summary>
    /// The first non-null slot wins, checked in this order: section, then key, then LED, then
    /// public LED.
    /// </summary>
    public override Entity GetSelected() =>
        (Entity?)SelectedSection ?? (Entity?)SelectedKey ?? (Entity?)SelectedLed ?? SelectedPublicLed;

    /// <summary>
    /// These are computed on every read, so the view only sees a new value when a change
    /// notification is raised for that property name.
    /// </summary>
    public PublicLed? LedFire => GetPublicLed(ELedType.FireLed);

    public PublicLed? LedFail => GetPublicLed(ELedType.FailLed);

    public PublicLed? LedStart => GetPublicLed(ELedType.StartLed);

    public PublicLed? LedAutoOff => GetPublicLed(ELedType.AutoOffLed);

    public PublicLed? LedBlock => GetPublicLed(ELedType.BlockLedLed);

    public PublicLed? LedLineFail1 => GetPublicLed(ELedType.LineFail1Led);

    public PublicLed? LedLineFail2 => GetPublicLed(ELedType.LineFail2Led);

    public PublicLed? LedPowerOwnFail => GetPublicLed(ELedType.PowerOwnFailLed);

    public PublicLed? LedPowerAll => GetPublicLed(ELedType.PowerLed);

    public PublicLed? LedStartStop => GetPublicLed(ELedType.StartStopLed);

    [RelayCommand]
    private void OnTouchMemory() => TouchMemory.Invoke();

    /// <summary>
    /// Each Update method rebuilds its lists from the manager, so this can be called again to
    /// resync after data changes.
    /// </summary>
    public override void RefreshCollection()
    {
        UpdateDevices();
        UpdateGroups();
        UpdateRays();
        UpdateAccessKeys();
    }

    /// <summary>
    /// Returns null when no keyboard is set; if several public LEDs share a type, the first one
    /// wins.
    /// </summary>
    private PublicLed? GetPublicLed(ELedType type) =>
        Keyboard?.PublicLeds.FirstOrDefault(item => item.Type == type);

    internal override void ClearGridsSelection() => ClearSelected();

    private void UpdateDevices()
    {
        // All lists are cleared first so that repeated refreshes do not pile up duplicates.
        Devices.Clear();
        DeviceLogicalElements.Clear();
        PowerSupplyElements.Clear();
        FailureElements.Clear();
        LeakageDevices.Clear();
        DoorDevices.Clear();
        DoneOkDevices.Clear();
        EntryDeviceLogicalElements.Clear();
        ExitDeviceLogicalElements.Clear();

        var dev = manager.AllDevices;
        // Every active device must have at least one logical element, because First throws on an
        // empty sequence; only the first element represents the device.
        Devices.AddRange(dev.Where(item => item.Active).Select(item => item.LogicalElements.First()));

        // Entry, exit and entry-keyboard device types are left out, and so are inactive devices.
        DeviceLogicalElements.AddRange(dev.Where(item => item is
        {
            Active: true,
            Type: not (EDeviceType.EntryDevice or EDeviceType.ExitDevice or
                EDeviceType.EntryKeyboardDevice)
        }).Select(item => item.LogicalElements.First()));

        // && binds tighter than ||. Any active power-supply-mode device qualifies, but active power blocks and
        // half-manual power blocks qualify only when a child is an entry or exit device.
        PowerSupplyElements.AddRange(dev.Where(item => item.Active && (
            item.DeviceType.Mode == EDeviceMode.PowerSupply ||
            (item.Type == EDeviceType.PowerBlock || item.Type == EDeviceType.HalfManualBlockPower) &&
            item.Children.Any(it => it.Type is EDeviceType.EntryDevice or EDeviceType.ExitDevice)))
            .Select(item => item.LogicalElements.First()));

        // A device that is not an EntryDevice gives a null TypeSignal and passes; an EntryDevice
        // passes only when its signal is null or the arm-rear-uncrashed signal.
        FailureElements.AddRange(dev.Where(item => item is
            {
                Active: true, DeviceType.FailureKeyboardDevice: true
            } && (item as EntryDevice)?.TypeSignal is null or EEntryTypeSignal.ArmRearUnCrashedSignal)
            .Select(item => item.LogicalElements.First()));

        // The next three lists are filtered from this non-entry/exit subset, not from all devices.
        var devicesWithChildren = DeviceLogicalElements.Select(item => item.Device).ToList();
        
        // Because && binds tighter than ||, a device qualifies in any of three cases: it is in
        // power-supply mode, it has entry/exit-signal mode and carries the arm-rear-uncrashed
        // signal itself, or any child has that mode and signal.
        LeakageDevices.AddRange(devicesWithChildren.Where(item =>
            item.DeviceType.Mode == EDeviceMode.PowerSupply ||
            item.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
            (item as EntryDevice)?.TypeSignal == EEntryTypeSignal.ArmRearUnCrashedSignal ||
            item.Children.Any(it => it.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
                                    (it as EntryDevice)?.TypeSignal == EEntryTypeSignal.ArmRearUnCrashedSignal)));

        // Same three-way test as the leakage list, but for the door signal.
        DoorDevices.AddRange(devicesWithChildren.Where(item =>
            item.DeviceType.Mode == EDeviceMode.PowerSupply ||
            item.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
            (item as EntryDevice)?.TypeSignal == EEntryTypeSignal.DoorSignal ||
            item.Children.Any(it => it.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
                                    (it as EntryDevice)?.TypeSignal == EEntryTypeSignal.DoorSignal)));

        // Same three-way test again, for the OK/done signal.
        DoneOkDevices.AddRange(devicesWithChildren.Where(item =>
            item.DeviceType.Mode == EDeviceMode.PowerSupply ||
            item.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
            (item as EntryDevice)?.TypeSignal == EEntryTypeSignal.OkDoneSignal ||
            item.Children.Any(it => it.DeviceType.Mode == EDeviceMode.EntryExitSignal &&
                                    (it as EntryDevice)?.TypeSignal == EEntryTypeSignal.OkDoneSignal)));

        // Chosen by the device type's entry-keyboard flag, not by the device Type enum used above.
        EntryDeviceLogicalElements.AddRange(dev.Where(item => item is { DeviceType: { EntryKeyboardDevice: true }, Active: true })
            .Select(item => item.LogicalElements.First()));

        ExitDeviceLogicalElements.AddRange(dev.Where(item => item is { DeviceType: { ExitKeyboardDevice: true }, Active: true })
            .Select(item => item.LogicalElements.First()));
    }

    // From KeyboardViewModel.PrimaryConstructor.cs (another version, left out): fills the Led/Key/Section slots.
    /// <summary>
    /// Slots are only overwritten, never cleared, so a null keyboard or one lacking some address
    /// leaves earlier values in place.
    /// </summary>
    partial void OnKeyboardChanged(Keyboard? value)
    {
        // Runs before the slots are filled, whatever the new keyboard is.
        Settings = string.Empty;

        // Led addresses must be 1–64; any other address finds no property and the null-forgiving
        // access throws.
        Keyboard?.Leds.ForEachM(item => GetType().GetProperty($"Led{item.Address}")!.SetValue(this, item));

        // Key slots are matched by address, like the LEDs; KeyReset and KeyTest are single slots,
        // so if there are several keys of one of these types, the last one processed wins.
        Keyboard?.Keys.ForEachM(item =>
        {
            switch (item.Type)
            {
                case EKeyType.Key:
                    GetType().GetProperty($"Key{item.Address}")!.SetValue(this, item);
                    break;
                case EKeyType.KeyReset:
                    KeyReset = item;
                    break;
                case EKeyType.KeyTest:
                    KeyTest = item;
                    break;
                // These key types have no slot and are skipped (a section's keys are drawn by the
                // section); any unlisted type throws.
                case EKeyType.ResetSection:
                case EKeyType.StartSection:
                case EKeyType.StopSection:
                case EKeyType.AutoOffSection:
                case EKeyType.AutoOnSection:
                case EKeyType.ShortKeyboard:
                case EKeyType.ShortKeyboardTest:
                case EKeyType.SpecialKeyboard:
                case EKeyType.SpecialKeyboardTest:
                case EKeyType.KeyLock:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        });

        // Raises a change notification for each value from 1 up to the number of ELedType names,
        // naming it "Led" plus the text of the value cast to ELedType.
        Enumerable.Range(1, Enum.GetNames(typeof(ELedType)).Length)
            .ForEach(item => OnPropertyChanged($"Led{(ELedType)item}"));

        // Sections use the same reflection scheme: "Section" plus the address must name an
        // existing property, or the null-forgiving access throws.
        Keyboard?.Sections.ForEachM(item => GetType().GetProperty($"Section{item.Address}")!.SetValue(this, item));
    }
}
