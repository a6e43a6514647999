/*
 * Models one addressable device on a fire panel as a view-model element, turning its device state,
 * flag set and cached analog readings into a display colour, an element-state mask and a status
 * line, and passing operator commands to the panel SDK. Setting State or Flag triggers the
 * generated change hooks, which recompute StatusPriority and StateString from the same static
 * GetPriority and GetStatusString tables that other code can call directly. When a state maps to
 * more than one colour, the shared MainWindowViewModel.Index picks one, so IncStatus cycles the
 * colour as that index changes. Commands that query the device read its reply, hide the splash
 * screen and show the result in a message box on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Media;
using Avalonia.Threading;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Common.UI.Icons;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.Models.Interfaces;
using TallaRen.Vesta.Monitoring.Service.Interfaces;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements.State;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Monitoring.Models;

internal sealed partial class DeviceElement : VestaElement, IReset, IBlockToggle, IManyStatus, IGetAnalogSignal, IUpdateName, IGetDeviceType, ITurnToggle, IGetVersion
{
    /// <summary>
    /// Аналоговые сигналы устройства
    /// </summary>
    public Dictionary<EAnalogType, byte> AnalogSignals { get; } = new();

    /// <summary>
    /// Количество состояний
    /// </summary>
    public override int StateCount { get; set; } = 1;

    /// <summary>
    /// Backing field for the generated PanelAddress property; it forms the first half of every
    /// identifier string and the first argument of every SDK call below.
    /// </summary>
    [ObservableProperty]
    private int panelAddress;

    /// <summary>
    /// A null State means nothing has been received yet: it shows as the undefined text and the
    /// white colour, and it counts as not blocked, so Block is offered.
    /// </summary>
    [ObservableProperty]
    private EDeviceState? state;

    /// <summary>
    /// Flag bits are read only for FireState and ExitActiveState, and DefectMass also feeds
    /// ElementState; a null Flag is treated as the enum's default value by every reader below.
    /// </summary>
    [ObservableProperty]
    private EDeviceFlag? flag;

    /// <summary>
    /// Identity comes only from the two addresses, so two instances with the same pair get the same
    /// Id.
    /// </summary>
    public DeviceElement(int panelAddress, int address)
    {
        // Assigned through the generated property before the strings are built, since they read
        // PanelAddress; for example panel 2, address 15 gives Id "Device2.15", ParentId "Panel2"
        // and AddressString "2.15".
        PanelAddress = panelAddress;
        Address = address;

        Id = $"Device{PanelAddress}.{Address}";
        ParentId = $"Panel{PanelAddress}";
        AddressString = $"{PanelAddress}.{Address}";
        Name = ResManager.Device;
    }

    /// <summary>
    /// Runs after the generated State setter stores a new value, so colour and text always reflect
    /// the same pair of State and Flag.
    /// </summary>
    partial void OnStateChanged(EDeviceState? value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    /// <summary>
    /// Same recomputation as for State, because both the colour table and the text read the flag
    /// set alongside the state.
    /// </summary>
    partial void OnFlagChanged(EDeviceFlag? value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    /// <summary>
    /// Обновить строку состояния элемента
    /// </summary>
    public void UpdateStateString()
        => StateString = GetStateString();

    /// <summary>
    /// Chooses one colour from the list for the current state. For example, ExitActiveState with
    /// Alarm gives {DarkViolet, Red}; an Index of 3 gives 3 % 2 = 1, so Red; single-entry lists
    /// always give their one colour.
    /// </summary>
    private EPriority GetPriority()
    {
        var items = GetPriority(State, Flag ?? default);
        return items[MainWindowViewModel.Index % items.Count];
    }

    /// <summary>
    /// Base-class hook for a device-type change; refreshing the glyph and text here keeps the
    /// turn-on command and its confirmation prompt worded for entry or exit testing.
    /// </summary>
    protected override void OnDeviceTypeChangedVirtual(EPollerDeviceType value)
    {
        TurnOnGlyph = GetTurnOnGlyph(value);
        TurnOnText = GetTurnOnText(value);
    }

    /// <summary>
    /// Computed on each read from State and Flag, with no stored value. Blocked maps to Disable,
    /// the listed fault states to Defect, and everything else to None; a DefectMass flag then adds
    /// Defect, so BlockState with DefectMass yields Disable | Defect.
    /// </summary>
    public override EElementState ElementState
    {
        get
        {
            var elementState = EElementState.None;

            elementState |= State switch
            {
                EDeviceState.BlockState => EElementState.Disable,
                EDeviceState.NotConnectState => EElementState.Defect,
                EDeviceState.DustState => EElementState.Defect,
                EDeviceState.BadNetState => EElementState.Defect,
                EDeviceState.BadNetCsState => EElementState.Defect,
                EDeviceState.BadNetBrakeState => EElementState.Defect,
                EDeviceState.PreDustState => EElementState.Defect,
                EDeviceState.BadState => EElementState.Defect,
                EDeviceState.UnknownTypeState => EElementState.Defect,
                EDeviceState.NoPowerState => EElementState.Defect,
                EDeviceState.FailAddressState => EElementState.Defect,
                EDeviceState.UnknownProtocolState => EElementState.Defect,
                EDeviceState.DoesntWork => EElementState.Defect,
                _ => EElementState.None
            };

            if (Flag == EDeviceFlag.DefectMass)
            {
                elementState |= EElementState.Defect;
            }

            return elementState;
        }
    }

    /// <summary>
    /// Joins the state text and the analog summary with " | ", or returns the state text alone when
    /// the summary is empty, including when every cached signal is one GetAnalogInfo skips.
    /// </summary>
    private string GetStateString()
    {
        var stateString = GetStatusString(State, Flag ?? default);
        var analogInfo = GetAnalogInfo();
        return !string.IsNullOrEmpty(analogInfo)
            ? $"{stateString} | {analogInfo}"
            : stateString;
    }

    /// <summary>
    /// Builds the status text. For ExitActiveState the Alarm, Atten and DefectMass flags each add
    /// their own message ahead of the state text, so Alarm plus Atten gives the alarm, warning and
    /// exit-active texts joined with ", ". FireState instead shows one text, chosen in the order
    /// Alarm, Atten, DefectMass, and otherwise the OK text. A state value missing from the switch
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    internal static string GetStatusString(EDeviceState? state, EDeviceFlag deviceFlag)
    {
        var messages = new List<string>();

        if (state is EDeviceState.ExitActiveState)
        {
            if (deviceFlag.HasFlag(EDeviceFlag.Alarm))
                messages.Add(ResManager.AlarmState);

            if (deviceFlag.HasFlag(EDeviceFlag.Atten))
                messages.Add(ResManager.AttenState);

            if (deviceFlag.HasFlag(EDeviceFlag.DefectMass))
                messages.Add(ResManager.DefectStateDevice);

        }

        var text = state switch
        {
            null => ResManager.UndefinedState,
            EDeviceState.FireState => deviceFlag.HasFlag(EDeviceFlag.Alarm)
                ? ResManager.AlarmState
                : (deviceFlag.HasFlag(EDeviceFlag.Atten)
                    ? ResManager.AttenState : (deviceFlag.HasFlag(EDeviceFlag.DefectMass)
                        ? ResManager.DefectStateDevice : ResManager.OkState)),
            EDeviceState.NotConnectState => ResManager.NotConnectState,
            EDeviceState.DustState => ResManager.DustState,
            EDeviceState.BadNetState => ResManager.BadNetState,
            EDeviceState.BadNetCsState => ResManager.BadNetCsState,
            EDeviceState.BadNetBrakeState => ResManager.BadNetBrakeState,
            EDeviceState.TestState => ResManager.TestState,
            EDeviceState.PreDustState => ResManager.PreDustState,
            EDeviceState.ReRequestState => ResManager.ReRequestState,
            EDeviceState.ExitActiveState => ResManager.ExitActiveState,
            EDeviceState.ExitOffState => ResManager.ExitOffState,
            EDeviceState.BadState => ResManager.BadState,
            EDeviceState.BlockState => ResManager.BlockState,
            EDeviceState.UnknownTypeState => ResManager.UnknownTypeState,
            EDeviceState.InitState => ResManager.InitState,
            EDeviceState.FireIpState => ResManager.FireIpState,
            EDeviceState.AlarmState => ResManager.AlarmState,
            EDeviceState.NoPowerState => ResManager.NoPowerState,
            EDeviceState.FailAddressState => ResManager.FailAddressState,
            EDeviceState.UnknownProtocolState => ResManager.UnknownProtocolState,
            EDeviceState.DoesntWork => ResManager.DoesntWork,
            EDeviceState.UndefinedState => ResManager.UndefinedState,
            EDeviceState.Code => ResManager.CodeStateState,
            EDeviceState.NotPolledState => ResManager.NotPolledState,
            EDeviceState.UnknownState => ResManager.UnknownState,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };

        // The state text always comes last, after any flag messages added above.
        messages.Add(text);

        return string.Join($", ", messages);
    }

    /// <summary>
    /// Formats the cached AnalogSignals for the status line, with entries separated by "; ". An
    /// empty dictionary returns an empty string at once, and a key type outside the switch throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string GetAnalogInfo()
    {
        if (!AnalogSignals.Any())
            return string.Empty;

        var messages = new List<string>();

        AnalogSignals.ForEachM(item =>
        {
            switch (item.Key)
            {
                case EAnalogType.TemperatureState:
                    // Raw values below 70 add nothing; at 70 or above the value shifts down by 70,
                    // so a raw 95 reads as 25 °C.
                    if (item.Value >= 70)
                        messages.Add($"T = {item.Value - 70} °C");
                    break;
                case EAnalogType.SmokeState:
                    // The byte is divided by 100 and rounded to two places, so a raw 123 reads as
                    // 1.23.
                    messages.Add($"Дым = {Math.Round(item.Value / 100.0, 2)} дБ/м");
                    break;
                case EAnalogType.DustinessState:
                    messages.Add($"Пыль = {item.Value} %");
                    break;
                case EAnalogType.SignW:
                    // One byte carries two 4-bit fields: the low nibble is shown as smoke and the
                    // high nibble as dust, both converted by AnalogValueHelper.GetIPDLValue; a raw
                    // 0x35 passes 5 and 3.
                    messages.Add($"Дым = {AnalogValueHelper.GetIPDLValue(item.Value & 0x0F)} %");
                    messages.Add($"Пыль = {AnalogValueHelper.GetIPDLValue((item.Value >> 4) & 0x0F)} %");
                    break;
                case EAnalogType.SmokeIp101x:
                    messages.Add($"Дым = {item.Value}");
                    break;
                case EAnalogType.FlowIp101x:
                    messages.Add($"Поток = {item.Value}");
                    break;
                // These types carry bit sets that this summary does not show; they are listed so
                // that they skip output instead of reaching the throwing default.
                case EAnalogType.AmkState:
                case EAnalogType.ShuSsoi:
                case EAnalogType.Amk3:
                case EAnalogType.ModuleProhod:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        });

        return string.Join("; ", messages);
    }

    /// <summary>
    /// Maps a state and its flags to the colours to show. Arms are tried in order, so FireState
    /// with both Alarm and Atten resolves to Red, and plain FireState with no listed flag falls to
    /// Green. Only ExitActiveState with a flag returns two entries, and those are what IsManyStatus
    /// and the index cycling in the instance GetPriority depend on. An unlisted state throws.
    /// </summary>
    internal static List<EPriority> GetPriority(EDeviceState? state, EDeviceFlag deviceFlag)
        => state switch
        {
            null or EDeviceState.TestState or EDeviceState.InitState or EDeviceState.UndefinedState or
                EDeviceState.Code or EDeviceState.NotPolledState or EDeviceState.UnknownState => new List<EPriority> { EPriority.White },
            EDeviceState.NotConnectState => new List<EPriority> { EPriority.Gray },
            EDeviceState.FireState when deviceFlag.HasFlag(EDeviceFlag.Alarm) => new List<EPriority> { EPriority.Red },
            EDeviceState.FireState when deviceFlag.HasFlag(EDeviceFlag.Atten) => new List<EPriority> { EPriority.Orange },
            EDeviceState.FireState when deviceFlag.HasFlag(EDeviceFlag.DefectMass) => new List<EPriority> { EPriority.Brown },
            EDeviceState.FireState or EDeviceState.ExitOffState => new List<EPriority> { EPriority.Green },
            EDeviceState.ReRequestState => new List<EPriority> { EPriority.White },
            EDeviceState.BlockState => new List<EPriority> { EPriority.LightBlue },
            EDeviceState.DustState or EDeviceState.BadNetState or EDeviceState.BadNetCsState or
                EDeviceState.BadNetBrakeState or EDeviceState.PreDustState or EDeviceState.BadState => new List<EPriority> { EPriority.Yellow },
            EDeviceState.UnknownTypeState => new List<EPriority> { EPriority.Yellow },
            EDeviceState.NoPowerState => new List<EPriority> { EPriority.Yellow },
            EDeviceState.FailAddressState => new List<EPriority> { EPriority.Yellow },
            EDeviceState.UnknownProtocolState => new List<EPriority> { EPriority.Yellow },
            EDeviceState.DoesntWork => new List<EPriority> { EPriority.Yellow },
            EDeviceState.ExitActiveState when deviceFlag.HasFlag(EDeviceFlag.Alarm) => new List<EPriority> { EPriority.DarkViolet, EPriority.Red },
            EDeviceState.ExitActiveState when deviceFlag.HasFlag(EDeviceFlag.Atten) => new List<EPriority> { EPriority.DarkViolet, EPriority.Orange },
            EDeviceState.ExitActiveState when deviceFlag.HasFlag(EDeviceFlag.DefectMass) => new List<EPriority> { EPriority.DarkViolet, EPriority.Brown },
            EDeviceState.ExitActiveState => new List<EPriority> { EPriority.DarkViolet },
            EDeviceState.AlarmState => new List<EPriority> { EPriority.Brown },
            EDeviceState.FireIpState => new List<EPriority> { EPriority.Red },
            _ => throw new ArgumentOutOfRangeException()
        };

    /// <summary>
    /// Unblock and Block are offered in exact complement, based only on whether State is
    /// BlockState.
    /// </summary>
    public void Unblock(IPanelSdk sdk) => sdk.UnblockDevice(PanelAddress, Address);
    public bool CanUnblock() => State is EDeviceState.BlockState;

    public void Block(IPanelSdk sdk) => sdk.BlockDevice(PanelAddress, Address);
    public bool CanBlock() => State is not EDeviceState.BlockState;

    /// <summary>
    /// Sends the reset to the SDK and does not change State or Flag here.
    /// </summary>
    public void Reset(IPanelSdk sdk) => sdk.ResetDevice(PanelAddress, Address);

    /// <summary>
    /// True only for ExitActiveState with Alarm, Atten or DefectMass set, the cases whose colour
    /// list has two entries.
    /// </summary>
    public bool IsManyStatus() => GetPriority(State, Flag ?? default).Count > 1;

    /// <summary>
    /// Re-reads the colour through MainWindowViewModel.Index, so calling it after that index
    /// changes moves a multi-status device to its next colour.
    /// </summary>
    public void IncStatus()
        => StatusPriority = GetPriority();

    /// <summary>
    /// Queries the device's analog values live instead of using the cached AnalogSignals, and shows
    /// them through the localized resource formats instead of the fixed strings of GetAnalogInfo.
    /// </summary>
    public void GetAnalogSignal(IPanelSdk sdk, ISplashScreenService splashScreenService)
    {
        // Task.Run with .Result blocks the calling thread until the SDK returns; the splash screen
        // is hidden only after the value has arrived.
        var analog = Task.Run(() => sdk.GetAnalogValue(PanelAddress, Address)).Result;
        splashScreenService.HideSplashScreen();
        var messages = new List<string>();

        analog.ForEachM(item =>
        {
            switch (item.Key)
            {
                case EAnalogType.TemperatureState:
                    // Same offset rule as in GetAnalogInfo: below 70 produces no line, and 70 or
                    // more is shown as value minus 70.
                    if (item.Value >= 70)
                        messages.Add(string.Format(ResManager.TemperatureLevel, item.Value - 70));
                    break;
                case EAnalogType.SmokeState:
                    messages.Add(string.Format(ResManager.SmokeLevel, Math.Round(item.Value / 100.0, 2)));
                    break;
                case EAnalogType.DustinessState:
                    messages.Add(string.Format(ResManager.DustinessLevel, item.Value));
                    break;
                // Each of the eight bits, lowest first, adds its own defect message, so a raw
                // 0b00000101 adds the first and third messages in that order.
                case EAnalogType.AmkState:
                    if ((item.Value & 0b00000001) == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect1);
                    }

                    if ((item.Value & 0b00000010) >> 1 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect2);
                    }

                    if ((item.Value & 0b00000100) >> 2 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect3);
                    }

                    if ((item.Value & 0b00001000) >> 3 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect4);
                    }

                    if ((item.Value & 0b00010000) >> 4 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect5);
                    }

                    if ((item.Value & 0b00100000) >> 5 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect6);
                    }

                    if ((item.Value & 0b01000000) >> 6 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect7);
                    }

                    if ((item.Value & 0b10000000) >> 7 == 0b00000001)
                    {
                        messages.Add(ResManager.AMKDefect8);
                    }

                    break;
                // Low nibble is reported as signal weakening and high nibble as dust compensation,
                // each converted by AnalogValueHelper.GetIPDLValue.
                case EAnalogType.SignW:
                    messages.Add(string.Format(ResManager.SignalWeakening, AnalogValueHelper.GetIPDLValue(item.Value & 0x0F)));

                    messages.Add(string.Format(ResManager.CompensationDustLevel, AnalogValueHelper.GetIPDLValue((item.Value >> 4) & 0x0F)));

                    break;
                case EAnalogType.SmokeIp101x:
                    messages.Add($"Дым = {item.Value}");
                    break;
                case EAnalogType.FlowIp101x:
                    messages.Add($"Поток = {item.Value}");
                    break;
                // Bits map to defect messages as for AmkState, except bit 4: when set it adds
                // SHUDefect5 and when clear it adds SHUDefect5Manual, so every ShuSsoi reading
                // produces at least one line.
                case EAnalogType.ShuSsoi:
                    if ((item.Value & 0b00000001) == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect1);
                    }

                    if ((item.Value & 0b00000010) >> 1 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect2);
                    }

                    if ((item.Value & 0b00000100) >> 2 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect3);
                    }

                    if ((item.Value & 0b00001000) >> 3 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect4);
                    }

                    if ((item.Value & 0b00010000) >> 4 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect5);
                    }

                    if ((item.Value & 0b00010000) >> 4 == 0b00000000)
                    {
                        messages.Add(ResManager.SHUDefect5Manual);
                    }

                    if ((item.Value & 0b00100000) >> 5 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect6);
                    }

                    if ((item.Value & 0b01000000) >> 6 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect7);
                    }

                    if ((item.Value & 0b10000000) >> 7 == 0b00000001)
                    {
                        messages.Add(ResManager.SHUDefect8);
                    }

                    break;
                // These types produce no lines; if nothing at all is collected, the NoAnalogSignal
                // text is shown instead.
                case EAnalogType.Amk3:
                case EAnalogType.ModuleProhod:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        });

        // The message box is marshalled to the Avalonia UI thread, so this method can run on a
        // background thread.
        Dispatcher.UIThread.Invoke(() => MxMessageBox.Show(null, messages.Any()
            ? string.Join(Environment.NewLine, messages)
            : ResManager.NoAnalogSignal, buttons: MessageBoxButtons.Ok, icon: MessageBoxIcon.Information));
    }

    /// <summary>
    /// Calls the SDK synchronously and uses only Item1 of the returned tuple.
    /// </summary>
    public void GetVersion(IPanelSdk sdk, ISplashScreenService splashScreenService)
    {
        var firmwareInfo = sdk.GetFirmwareBoardVersionValue(PanelAddress, Address);
        splashScreenService.HideSplashScreen();
        var messages = new List<string>();

        // A zero Item1 adds no line, so the box then shows the NoFirmware text instead.
        if (firmwareInfo.Item1 != 0)
        {
            messages.Add($"{ResManager.Firmware} {firmwareInfo.Item1}");
        }

        Dispatcher.UIThread.Invoke(() => MxMessageBox.Show(null, messages.Any()
            ? string.Join(Environment.NewLine, messages)
            : ResManager.NoFirmware, buttons: MessageBoxButtons.Ok, icon: MessageBoxIcon.Information));
    }

    /// <summary>
    /// Both return false, so the command that would call GetAnalogSignal is neither shown nor
    /// enabled for this element.
    /// </summary>
    public bool VisibleGetAnalogSignal() => false;
    public bool CanGetAnalogSignal() => false;

    public void UpdateName(IPanelSdk sdk) => sdk.UpdateNameDevice(PanelAddress, Address);

    public void GetDeviceType(IPanelSdk sdk) => sdk.GetDeviceType(PanelAddress, Address);
    /// <summary>
    /// Fixed icon and label for the get-device-type command, not dependent on the current device
    /// type.
    /// </summary>
    public override IImage? GetDeviceTypeGlyph => Icons.Command.GetDevicesType;
    public override string GetDeviceTypeText => ResManager.GetDeviceType;

    /// <summary>
    /// Switches the device on. The types in the list below ask for confirmation first, worded with
    /// TurnOnText, while the five test-entry types accepted by IsActiveCommand skip the prompt.
    /// </summary>
    public void TurnOn(IPanelSdk sdk, ISplashScreenService screenService)
    {
        var type = DeviceType;
        var result = type is EPollerDeviceType.TestExitR01_1_3000 or EPollerDeviceType.SecurityRsr_02_30000 or EPollerDeviceType.SecurityRsr_03_30000 or
                         EPollerDeviceType.CombinationGuardSignV_850_09_4 or EPollerDeviceType.SecurityRssK_150L ||
                     type is EPollerDeviceType.AmkState or EPollerDeviceType.Amk3 or EPollerDeviceType.CombinationExitEs30V or EPollerDeviceType.CombinationExit ||
                     type is EPollerDeviceType.ShuSsoi or EPollerDeviceType.ModuleProhod or EPollerDeviceType.SmokeIp101x or EPollerDeviceType.FlowIp101x ||
                     type is EPollerDeviceType.ExitAlarmSignalingModuleWithRelayOutputs or EPollerDeviceType.ActivatingRelayModule ||
                     type is EPollerDeviceType.IndicationModule or EPollerDeviceType.IndicationModuleWithDualIndicator or EPollerDeviceType.TwoWireLoopModule or
                         EPollerDeviceType.SwitchingModule or EPollerDeviceType.SwitchingModuleSpecial or EPollerDeviceType.SwitchingModuleCascade or
                         EPollerDeviceType.DeviceController or EPollerDeviceType.ModuleApt2156 or EPollerDeviceType.ModuleApt2006;


        // The prompt runs on the UI thread; if the user declines, the method returns before the
        // splash screen is shown or anything is sent.
        if (result
            && Dispatcher.UIThread.Invoke(() => !Ask.RealyAskAreYouSure(TurnOnText)))
            return;

        // The splash screen stays up for the duration of the synchronous SDK call.
        screenService.ShowSplashScreen();
        sdk.TurnOnDevice(PanelAddress, Address);
        screenService.HideSplashScreen();
    }

    /// <summary>
    /// TurnOn and TurnOff share one rule: both are enabled exactly for the device types
    /// IsActiveCommand lists.
    /// </summary>
    public bool CanTurnOn() => IsActiveCommand();
    public bool CanTurnOff() => IsActiveCommand();

    /// <summary>
    /// Only the five test-entry types get the entry-test icon; every other type, and a null type,
    /// gets the exit-test icon.
    /// </summary>
    internal static IImage GetTurnOnGlyph(EPollerDeviceType? type)
        => type switch
        {
            EPollerDeviceType.TestEntryRs_NZ7_5V or EPollerDeviceType.TestEntryRto_700 or
                EPollerDeviceType.TestEntryRk_200 or EPollerDeviceType.TestEntryEs40V or
                EPollerDeviceType.TestEntryRdtos_IP107_4 => Icons.Command.StartTestEntry,
            _ => Icons.Command.StartTestExit
        };

    /// <summary>
    /// Uses the same five types as GetTurnOnGlyph, so the label and the icon always agree.
    /// </summary>
    internal static string GetTurnOnText(EPollerDeviceType? type)
        => type switch
        {
            EPollerDeviceType.TestEntryRs_NZ7_5V or EPollerDeviceType.TestEntryRto_700 or
                EPollerDeviceType.TestEntryRk_200 or EPollerDeviceType.TestEntryEs40V or
                EPollerDeviceType.TestEntryRdtos_IP107_4 => ResManager.StartTestEntry,
            _ => ResManager.StartTestExit
        };

    /// <summary>
    /// Sends the command with no confirmation and no splash screen, unlike TurnOn.
    /// </summary>
    public void TurnOff(IPanelSdk sdk) => sdk.TurnOffDevice(PanelAddress, Address);

    /// <summary>
    /// The set of device types that accept turn-on and turn-off commands: the TurnOn confirmation
    /// list plus the five test-entry types.
    /// </summary>
    private bool IsActiveCommand()
    {
        return DeviceType is EPollerDeviceType.TestExitR01_1_3000 or EPollerDeviceType.SecurityRsr_02_30000 or
            EPollerDeviceType.SecurityRsr_03_30000 or EPollerDeviceType.CombinationGuardSignV_850_09_4 or
            EPollerDeviceType.TestEntryRs_NZ7_5V or EPollerDeviceType.TestEntryRto_700 or
            EPollerDeviceType.SecurityRssK_150L or EPollerDeviceType.TestEntryRk_200 or
            EPollerDeviceType.TestEntryEs40V or EPollerDeviceType.TestEntryRdtos_IP107_4 or
            EPollerDeviceType.AmkState or EPollerDeviceType.ShuSsoi or EPollerDeviceType.Amk3 or
            EPollerDeviceType.ModuleProhod or EPollerDeviceType.CombinationExitEs30V or
            EPollerDeviceType.CombinationExit or EPollerDeviceType.ExitAlarmSignalingModuleWithRelayOutputs or
            EPollerDeviceType.ActivatingRelayModule or EPollerDeviceType.IndicationModule or
            EPollerDeviceType.IndicationModuleWithDualIndicator or EPollerDeviceType.TwoWireLoopModule or
            EPollerDeviceType.SmokeIp101x or EPollerDeviceType.FlowIp101x or EPollerDeviceType.SwitchingModule or
            EPollerDeviceType.SwitchingModuleSpecial or EPollerDeviceType.SwitchingModuleCascade or
            EPollerDeviceType.DeviceController or EPollerDeviceType.ModuleApt2156 or
            EPollerDeviceType.ModuleApt2006;
    }
}
