/*
 * Backs a dialog that bulk-edits a keyboard: the user picks an LED mode and/or a key access and
 * action, numeric address ranges, and logical elements from device lists, and Apply writes those
 * choices onto the LEDs and block-opening keys in the ranges. The constructor reads the candidate
 * logical elements from the repository once, and the view binds to them and to the selection
 * lists. Changing LedMode or KeyAction empties the matching selection lists. Through the derived
 * switch element, it also decides which captions and selectors show and which of the two address
 * ranges Apply fills. Apply splits each selection over the addresses with Partition and closes the
 * window with true.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.Extensions;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;
internal sealed partial class EditKeyboardElementViewModel : ViewModelBase
{
    /// <summary>
    /// Design-time constructor: it builds a keyboard from a DC3232 device type so the previewer has
    /// LEDs and keys to count. Devices, Rays, Groups, Entries and Exits stay null here.
    /// </summary>
    [Obsolete("Только для дизанера")]
    public EditKeyboardElementViewModel()
    {
        Keyboard = TallaRen.Vesta.Vesta.DB.EntitiesHelper.KeyboardHelper.AddKeyboard(TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.DC3232));
        MaxLed = Keyboard.Leds.Count;
        MaxKey = Keyboard.Keys.Count(item => item.Type == EKeyType.BlockOpening);
    }

    /// <summary>
    /// Runtime constructor. The lists below are built with ToList, so their membership is fixed at
    /// construction and does not follow later repository changes.
    /// </summary>
    public EditKeyboardElementViewModel(Keyboard keyboard, IRepositoryManager manager)
    {
        Keyboard = keyboard;
        MaxLed = Keyboard.Leds.Count;
        // MaxKey counts only BlockOpening keys, the same key type Apply looks up by address; other
        // key types are neither counted nor edited.
        MaxKey = Keyboard.Keys.Count(item => item.Type == EKeyType.BlockOpening);

        // One element per active device, its first logical element, sorted by AddressPriority.
        // First throws if an active device has no logical element. Entries and Exits are filtered
        // from this list, so they keep its order.
        Devices = manager.AllDevices.Where(item => item.Active).Select(item => item.LogicalElements.First()).OrderBy(item => item.AddressPriority).ToList();
        // Power keyboard devices are admitted alongside entry keyboard devices.
        Entries = Devices.Where(item => item.Device.DeviceType.EntryKeyboardDevice || item.Device.DeviceType.PowerKeyboardDevice).ToList();
        Exits = Devices.Where(item => item.Device.DeviceType.ExitKeyboardDevice).ToList();

        // Rays and Groups draw on all logical elements, not just the first one per device.
        // Simple-reader devices enter both lists even without a ray or group.
        Rays = manager.AllLogicalElements.Where(item => item.Ray is not null || item.Device?.DeviceType.Mode == EDeviceMode.SimpleReader).OrderBy(item => item.AddressPriority).ToList();
        // General groups are excluded. A null Group fails the property pattern, so such an element
        // can only get in through the simple-reader clause.
        Groups = manager.AllLogicalElements.Where(item => item.Group is { IsGeneralGroup: false } || item.Device?.DeviceType.Mode == EDeviceMode.SimpleReader).OrderBy(item => item.AddressPriority).ToList();
    }

    #region Светодиод
    public Keyboard Keyboard { get; }
    public List<LogicalElement> Devices { get; set; }
    public List<LogicalElement> Rays { get; set; }
    public List<LogicalElement> Groups { get; set; }
    public List<LogicalElement> Entries { get; set; }
    public List<LogicalElement> Exits { get; set; }

    public int MaxLed { get; }

    /// <summary>
    /// Besides the dependent display properties, this re-announces the four LED selection lists and
    /// rechecks Apply's CanExecute.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ESwitchElementLed), nameof(EntriesLedElement), nameof(ExitLedElement), nameof(RayLedElement), nameof(GroupLedElement), nameof(EntryLedCaption), nameof(EntryLedVisible), nameof(ExitLedCaption), nameof(ExitLedVisible))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    private ELedMode? ledMode;

    /// <summary>
    /// Runs inside the generated setter before the dependent notifications. It picks a default
    /// colour (Red only for Fire, Green for every other value, null included) and empties the LED
    /// selections so choices made under the previous mode do not reach Apply.
    /// </summary>
    partial void OnLedModeChanged(ELedMode? value)
    {
        LedColor = value switch
        {
            ELedMode.Fire => ELedColor.Red,
            ELedMode.EndedFire => ELedColor.Green,
            _ => ELedColor.Green,
        };

        // Clear empties the existing lists in place rather than replacing them, so these
        // properties raise nothing themselves; the view learns of it through the
        // NotifyPropertyChangedFor list on ledMode.
        EntriesLedElement?.Clear();
        ExitLedElement?.Clear();
        RayLedElement?.Clear();
        GroupLedElement?.Clear();
    }

    [ObservableProperty]
    private ELedColor ledColor;

    [ObservableProperty]
    private int minLedNum = 1;

    /// <summary>
    /// Keeps MaxLedNum &gt;= MinLedNum when the minimum rises, so Apply's count MaxLedNum -
    /// MinLedNum + 1 stays at least 1. For example, min 5 with max 3 moves max to 5, giving a count
    /// of 1.
    /// </summary>
    partial void OnMinLedNumChanged(int value)
    {
        if (value > MaxLedNum)
        {
            MaxLedNum = value;
        }
    }

    [ObservableProperty]
    private int maxLedNum = 1;

    /// <summary>
    /// Second LED address range: Apply uses it for exits and groups, while MinLedNum/MaxLedNum
    /// carry entries and rays.
    /// </summary>
    [ObservableProperty]
    private int minLedNum2 = 1;

    partial void OnMinLedNum2Changed(int value)
    {
        if (value > MaxLedNum2)
        {
            MaxLedNum2 = value;
        }
    }

    [ObservableProperty]
    private int maxLedNum2 = 1;

    /// <summary>
    /// Selected items bound from the view's tree lists; Apply splits them across the LEDs of the
    /// first range.
    /// </summary>
    [ObservableProperty]
    private List<object> entriesLedElement = [];

    [ObservableProperty]
    private List<object> exitLedElement = [];

    [ObservableProperty]
    private List<object> groupLedElement = [];

    [ObservableProperty]
    private List<object> rayLedElement = [];
    
    /// <summary>
    /// Caption of the first LED selector: the entry text only for RingingEntryFromMenu and
    /// RingingRay, the ray text otherwise, so one selector serves entries or rays.
    /// </summary>
    public string EntryLedCaption =>
        ESwitchElementLed is EKeyboardSwitchElement.RingingEntryFromMenu or EKeyboardSwitchElement.RingingRay
            ? ResManager.RangeLedEntry
            : ResManager.RangeLedRay;

    /// <summary>
    /// True for the switch values whose first range Apply fills, except Off, which Apply still
    /// processes with empty selections.
    /// </summary>
    public bool EntryLedVisible =>
        ESwitchElementLed is EKeyboardSwitchElement.UnlockedManager
           or EKeyboardSwitchElement.RingingEntryFromMenu
           or EKeyboardSwitchElement.RingingRay
           or EKeyboardSwitchElement.Manager;

    public string ExitLedCaption =>
        ESwitchElementLed is EKeyboardSwitchElement.RingingExitFromMenu or EKeyboardSwitchElement.RingingRay
            ? ResManager.RangeLedExit
            : ResManager.RangeLedGroup;

    /// <summary>
    /// Matches exactly the switch values for which Apply writes the second LED range.
    /// </summary>
    public bool ExitLedVisible =>
        ESwitchElementLed is EKeyboardSwitchElement.RingingExitFromMenu or EKeyboardSwitchElement.RingingRay
            or EKeyboardSwitchElement.UnlockedExit or EKeyboardSwitchElement.UnlockedManager;

    /// <summary>
    /// Maps each LED mode to a selector layout; null and the plain lighting modes give Off. An
    /// ELedMode value not listed here throws ArgumentOutOfRangeException, and since the dependent
    /// notifications re-read this getter, that happens as soon as such a mode is selected.
    /// </summary>
    public EKeyboardSwitchElement ESwitchElementLed =>
        LedMode switch
        {
            null or
            ELedMode.NotLit or
            ELedMode.Normal or
            ELedMode.RedMoving or
            ELedMode.GreenMoving or
            ELedMode.YellowMoving or
            ELedMode.Blast => EKeyboardSwitchElement.Off,
            ELedMode.RangeLedRay => EKeyboardSwitchElement.Manager,
            ELedMode.RangeLedGroup or ELedMode.Fire or ELedMode.EndedFire or ELedMode.Armed or ELedMode.Disarmed => EKeyboardSwitchElement.UnlockedExit,
            ELedMode.BrokenOnPressed or ELedMode.BrokenEndless or ELedMode.BrokenFirst or ELedMode.RangeLedEntry => EKeyboardSwitchElement.RingingRay,
            ELedMode.UnlockedEntry => EKeyboardSwitchElement.RingingEntryFromMenu,
            ELedMode.RangeLedExit or ELedMode.UnlockedExit => EKeyboardSwitchElement.RingingExitFromMenu,
            ELedMode.UnlockedManager => EKeyboardSwitchElement.UnlockedManager,
            _ => throw new ArgumentOutOfRangeException(),
        };

    #endregion

    #region Ключ
    public int MaxKey { get; }

    [ObservableProperty]
    private int minKeyNum = 1;

    /// <summary>
    /// Same clamp as for the LEDs: raising MinKeyNum above MaxKeyNum pulls the maximum up to it.
    /// </summary>
    partial void OnMinKeyNumChanged(int value)
    {
        if (value > MaxKeyNum)
        {
            MaxKeyNum = value;
        }
    }

    [ObservableProperty]
    private int maxKeyNum = 1;

    [ObservableProperty]
    private int minKeyNum2 = 1;

    partial void OnMinKeyNum2Changed(int value)
    {
        if (value > MaxKeyNum2)
        {
            MaxKeyNum2 = value;
        }
    }

    [ObservableProperty]
    private int maxKeyNum2 = 1;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    private EKeyAccess keyAccess;

    /// <summary>
    /// Any access change resets the action. The generated setter calls OnKeyActionChanged only when
    /// the value differs, so the key selections are cleared only if an action was set.
    /// </summary>
    partial void OnKeyAccessChanged(EKeyAccess value)
    {
        KeyAction = null;
    }

    /// <summary>
    /// Re-announces the derived key layout and the key selection lists emptied in
    /// OnKeyActionChanged, and rechecks Apply.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ESwitchElementKey), nameof(EntriesKeyElement), nameof(ExitKeyElement), nameof(RayKeyElement), nameof(GroupKeyElement), nameof(EntryKeyCaption), nameof(EntryKeyVisible), nameof(ExitKeyCaption), nameof(ExitKeyVisible))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    private EKeyAction? keyAction;

    partial void OnKeyActionChanged(EKeyAction? value)
    {
        EntriesKeyElement?.Clear();
        ExitKeyElement?.Clear();
        RayKeyElement?.Clear();
        GroupKeyElement?.Clear();
    }

    [ObservableProperty]
    private List<object> entriesKeyElement = [];

    [ObservableProperty]
    private List<object> exitKeyElement = [];

    [ObservableProperty]
    private List<object> groupKeyElement = [];

    [ObservableProperty]
    private List<object> rayKeyElement = [];

    public string EntryKeyCaption =>
        ESwitchElementKey is EKeyboardSwitchElement.RingingEntryFromMenu or EKeyboardSwitchElement.RingingRay
            ? ResManager.RangeKeyEntry
            : ResManager.RangeKeyRay;

    public bool EntryKeyVisible =>
        ESwitchElementKey is EKeyboardSwitchElement.UnlockedManager
            or EKeyboardSwitchElement.RingingEntryFromMenu
            or EKeyboardSwitchElement.RingingRay
            or EKeyboardSwitchElement.Manager;

    public string ExitKeyCaption =>
        ESwitchElementKey is EKeyboardSwitchElement.RingingExitFromMenu or EKeyboardSwitchElement.RingingRay
            ? ResManager.RangeKeyExit
            : ResManager.RangeKeyGroup;
    
    public bool ExitKeyVisible =>
        ESwitchElementKey is EKeyboardSwitchElement.RingingExitFromMenu or EKeyboardSwitchElement.RingingRay
            or EKeyboardSwitchElement.UnlockedExit or EKeyboardSwitchElement.UnlockedManager;

    /// <summary>
    /// Unlike the LED mapping, this switch has a default arm, so null and unlisted actions give Off
    /// instead of throwing. Off still lets Apply write Access and Action over the first key range.
    /// </summary>
    public EKeyboardSwitchElement ESwitchElementKey =>
        KeyAction switch
        {
            EKeyAction.OpenFromExit or
            EKeyAction.OpenFromExitOneTimeIgnoreBlock or
            EKeyAction.OpenFromManager or
            EKeyAction.Aproach or
            EKeyAction.OpenFromRay or
            EKeyAction.GenerateAlarmFromMemory or
            EKeyAction.GenerateAlarmFromMemoryIgnoreKeyboard => EKeyboardSwitchElement.UnlockedExit,
            EKeyAction.AlarmFromEntry or
            EKeyAction.AlarmFromExit or
            EKeyAction.AlarmFromGroup or
            EKeyAction.RingingEntryFromMenu => EKeyboardSwitchElement.UnlockedManager,
            EKeyAction.RingingRay or
            EKeyAction.RingingEntryOpenFromMenu or
            EKeyAction.RingingRayOpenFromMenu => EKeyboardSwitchElement.RingingRay,
            _ => EKeyboardSwitchElement.Off,
        };

    #endregion

    /// <summary>
    /// Receives the dialog window as its parameter and runs only while CanApply holds.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanApply))]
    private void Apply(Window window)
    {
        // The key part runs under the same key condition CanApply uses: an action, or any access
        // other than NoAccess.
        if (KeyAction is not null || KeyAccess is not EKeyAccess.NoAccess)
        {
            // Inclusive count of addresses: 3..6 gives 4.
            var range = MaxKeyNum - MinKeyNum + 1;

            // If the list is null, ?. skips the whole call, including the Count in its argument,
            // and an empty result is used. Partition receives ceil(Count / range) and range: 7
            // items over 3 addresses passes 3 and 3. Its result is indexed by ind, one slot per
            // edited key.
            var entries = EntriesKeyElement?.Partition((int)Math.Ceiling((double)EntriesKeyElement.Count / range), range) ?? [];
            var rays = RayKeyElement?.Partition((int)Math.Ceiling((double)RayKeyElement.Count / range), range) ?? [];

            // ind advances only for keys actually found, so a missing address uses no slot and the
            // next existing key takes it.
            var ind = 0;

            // The first range carries entries and rays. Off is included, so access and action
            // alone are still written.
            if (ESwitchElementKey is EKeyboardSwitchElement.Off or
                EKeyboardSwitchElement.RingingEntryFromMenu or
                EKeyboardSwitchElement.RingingRay or
                EKeyboardSwitchElement.Manager or
                EKeyboardSwitchElement.UnlockedManager)
            {
                Enumerable.Range(MinKeyNum, range)
                    .ForEach(item =>
                    {
                        var key = Keyboard.Keys.FirstOrDefault(i => i.Type == EKeyType.BlockOpening && i.Address == item);

                        if (key is null)
                        {
                            // return leaves only this lambda call and moves on to the next
                            // address.
                            return;
                        }

                        key.Access = KeyAccess;
                        key.Action = KeyAction;
                        // A key past the last slot gets an empty list, replacing whatever it held.
                        key.EntriesLogicalElementsList = entries.Count >= ind + 1 ? entries[ind].ToList() : [];
                        key.RaysLogicalElementsList = rays.Count >= ind + 1 ? rays[ind].ToList() : [];
                        ind++;
                    });
            }

            // For RingingRay and UnlockedManager both loops run. Keys in both ranges get Access
            // and Action twice but keep the entries and rays from the first pass, since the second
            // pass sets only exits and groups.
            var range2 = MaxKeyNum2 - MinKeyNum2 + 1;

            var exits = ExitKeyElement?.Partition((int)Math.Ceiling((double)ExitKeyElement.Count / range2), range2) ?? [];
            var groups = GroupKeyElement?.Partition((int)Math.Ceiling((double)GroupKeyElement.Count / range2), range2) ?? [];

            // Slot numbering restarts at the first key of the second range.
            ind = 0;

            if (ESwitchElementKey is EKeyboardSwitchElement.RingingExitFromMenu or
                EKeyboardSwitchElement.RingingRay or
                EKeyboardSwitchElement.UnlockedExit or
                EKeyboardSwitchElement.UnlockedManager)
            {
                Enumerable.Range(MinKeyNum2, range2)
                    .ForEach(item =>
                    {
                        var key = Keyboard.Keys.FirstOrDefault(i => i.Type == EKeyType.BlockOpening && i.Address == item);

                        if (key is null)
                        {
                            return;
                        }

                        key.Access = KeyAccess;
                        key.Action = KeyAction;
                        key.ExitsLogicalElementsList = exits.Count >= ind + 1 ? exits[ind].ToList() : [];
                        key.GroupsLogicalElementsList = groups.Count >= ind + 1 ? groups[ind].ToList() : [];
                        ind++;
                    });
            }
        }

        // The LED part is independent of the key part; one call may apply both.
        if (LedMode.HasValue)
        {
            var range = MaxLedNum - MinLedNum + 1;

            var entries = EntriesLedElement?.Partition((int)Math.Ceiling((double)EntriesLedElement.Count / range), range) ?? [];
            var rays = RayLedElement?.Partition((int)Math.Ceiling((double)RayLedElement.Count / range), range) ?? [];

            var ind = 0;

            if (ESwitchElementLed is EKeyboardSwitchElement.Off or
                EKeyboardSwitchElement.RingingEntryFromMenu or
                EKeyboardSwitchElement.RingingRay or
                EKeyboardSwitchElement.Manager or
                EKeyboardSwitchElement.UnlockedManager)
            {
                Enumerable.Range(MinLedNum, range)
                    .ForEach(item =>
                    {
                        // LEDs are matched by address alone, with no type filter.
                        var el = Keyboard.Leds.FirstOrDefault(i => i.Address == item);

                        if (el is null)
                        {
                            return;
                        }

                        // The nullable mode is stored as is; Apply does not copy LedColor onto the
                        // LED.
                        el.Mode = LedMode;
                        el.EntriesLogicalElementsList = entries.Count >= ind + 1 ? entries[ind].ToList() : [];
                        el.RaysLogicalElementsList = rays.Count >= ind + 1 ? rays[ind].ToList() : [];
                        ind++;
                    });
            }

            var range2 = MaxLedNum2 - MinLedNum2 + 1;

            var exits = ExitLedElement?.Partition((int)Math.Ceiling((double)ExitLedElement.Count / range2), range2) ?? [];
            var groups = GroupLedElement?.Partition((int)Math.Ceiling((double)GroupLedElement.Count / range2), range2) ?? [];

            ind = 0;

            if (ESwitchElementLed is EKeyboardSwitchElement.RingingExitFromMenu or
                EKeyboardSwitchElement.RingingRay or
                EKeyboardSwitchElement.UnlockedExit or
                EKeyboardSwitchElement.UnlockedManager)
            {
                Enumerable.Range(MinLedNum2, range2)
                    .ForEach(item =>
                    {
                        var it = Keyboard.Leds.FirstOrDefault(i => i.Address == item);

                        if (it is null)
                        {
                            return;
                        }

                        it.Mode = LedMode;
                        it.ExitsLogicalElementsList = exits.Count >= ind + 1 ? exits[ind].ToList() : [];
                        it.GroupsLogicalElementsList = groups.Count >= ind + 1 ? groups[ind].ToList() : [];
                        ind++;
                    });
            }
        }

        // Reached only after both parts finish; true becomes the dialog result for the caller.
        window.Close(true);
    }

    /// <summary>
    /// Apply is enabled once an LED mode, a non-NoAccess access or an action is chosen. The
    /// NotifyCanExecuteChangedFor attributes on those three fields keep this current.
    /// </summary>
    private bool CanApply()
    {
        return LedMode is not null || KeyAccess is not EKeyAccess.NoAccess || KeyAction is not null;
    }

    /// <summary>
    /// Forwards tree-list column sorting to the shared device-grid sorter.
    /// </summary>
    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        CustomSortDeviceGrid.CustomSort(e);
    }

    /// <summary>
    /// Each LED filter asks the static KeyboardViewModel helper whether the node is visible under
    /// the current LedMode.
    /// </summary>
    [RelayCommand]
    private void EntryLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        e.Visible = KeyboardViewModel.EntryLedNodeVisible(e, LedMode);
    }

    [RelayCommand]
    private void ExitLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        e.Visible = KeyboardViewModel.ExitLedNodeVisible(e, LedMode);
    }

    [RelayCommand]
    private void GroupLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        e.Visible = KeyboardViewModel.GroupLedNodeVisible(e, LedMode);
    }

    /// <summary>
    /// The key filter passes KeyAction in place of LedMode.
    /// </summary>
    [RelayCommand]
    private void GroupKeyNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        e.Visible = KeyboardViewModel.GroupKeyNodeVisible(e, KeyAction);
    }
}
