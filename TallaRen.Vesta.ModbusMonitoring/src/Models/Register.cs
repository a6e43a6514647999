/*
 * Models one monitored Modbus point as a pair of registers: a write register holding an encoded
 * panel/device/zone address, and a read register holding the state reported for it. Assigning
 * WriteValue decodes it into Type, PanelAddress and Address. Assigning a new ReadValue turns it
 * into a display text and a priority, and the priority picks the StateColor brush. Changing Type
 * on its own resets the addresses to defaults and refreshes the editability flags. CalcValue goes
 * the other way and rebuilds WriteValue from the type and addresses through ModbusHelper.
 */
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Monitoring.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using ModbusProtocol;

namespace TallaRen.Vesta.ModbusMonitoring.Models;

internal sealed partial class Register : ObservableObject
{
    #region Properties

    // Младший байт из моделбас регистра 4000-5xxx
    [ObservableProperty]
    private int? address;

    /// <summary>
    /// Index of this point, set once in the constructor and used as the offset for both register
    /// numbers.
    /// </summary>
    [ObservableProperty]
    private int number;

    // Старший байт из моделбас регистра 4000-5xxx
    [ObservableProperty]
    private int? panelAddress;

    // Входной проверочный регистр 5000-50xxx
    [ObservableProperty]
    private ushort readNumber;

    /// <summary>
    ///     Входной регистр 3xxx входной
    ///     (Зона - Пожар)
    ///     5xxx входной
    ///     (Зона - Автоматика, Пусковая, Оповещатель)
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDelayed), nameof(IsBlocked), nameof(IsAutoOff))]
    private ushort readValue;

    /// <summary>
    /// Text produced by GetStatus, refreshed only when ReadValue actually changes.
    /// </summary>
    [ObservableProperty]
    private string state;

    // State цвет
    [ObservableProperty]
    private SolidColorBrush stateColor;

    // Тип регистра
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsEditAddress), nameof(IsEditPanelAddress))]
    private ERegisterType type;

    // Выходной проверочный регистр 4000-4xxx
    [ObservableProperty]
    private ushort writeNumber;

    // Выходной регистр 3xxx - выходной
    [ObservableProperty]
    private ushort writeValue;

    #endregion

    /// <summary>
    /// Builds a point from its index; WriteValue and ReadValue start at 0, so Type stays at its
    /// default until a value is written.
    /// </summary>
    public Register(int number)
    {
        Number = number;
        // Write register number is the SDK base for address registers plus the index, narrowed to
        // ushort.
        WriteNumber = (ushort)(ModbusSDK.AddressRegisters + number);
        // Read register number is the SDK base for state registers plus the index, narrowed the
        // same way.
        ReadNumber = (ushort)(ModbusSDK.StateRegisters + number);
        // Sets the backing fields directly, so no change notification is raised for the initial
        // text and colour.
        state = string.Empty;
        // Starts with the Technological brush, the same colour GetStatus gives an undefined
        // register.
        stateColor = StatusPriority[EPriority.Technological];
    }

    #region Calc

    /// <summary>
    /// Decodes a written value into type and addresses; called from OnWriteValueChanged. Type is
    /// assigned first because OnTypeChanged resets PanelAddress and Address to defaults, and the
    /// decoded values written after it must overwrite those defaults.
    /// </summary>
    private void CalcType(ushort value)
    {
        switch (value)
        {
            // Device range: the high byte is the panel and the low byte the address. For example,
            // 513 gives panel 2, address 1, and 16383 gives panel 63, address 255; 256 (address 0)
            // falls to the default case.
            case >= 257 and <= 16383: // Пожарный извещатель или оповещатель
                Type = ERegisterType.Pi;
                PanelAddress = value / 256;
                Address = value - (PanelAddress * 256);
                break;
            // Zone values carry bit 15 (32768) on top of panel*256+address. For example, 33025 =
            // 32768 + 1*256 + 1 gives panel 1, zone 1, and 49151 - 32768 = 16383 gives panel 63,
            // address 255.
            case >= 33025 and <= 49151: // Зона
                Type = ERegisterType.Zone;
                PanelAddress = (value - 32768) / 256;
                Address = value - 32768 - (PanelAddress * 256);
                break;
            // A bare panel number 1..63 with no device address.
            case > 0 and <= 63: // Адрес панели
                Type = ERegisterType.ControlPanel;
                PanelAddress = value;
                Address = null;
                break;
            // Covers 0, 64..256, 16384..33024 and values above 49151, which clears both addresses.
            default:
                Type = ERegisterType.Undefined;
                PanelAddress = null;
                Address = null;
                break;
        }
    }

    /// <summary>
    /// Re-encodes WriteValue from the current Type, PanelAddress and Address, passing the old value
    /// to the helper. The assignment fires OnWriteValueChanged and so runs CalcType on the result.
    /// </summary>
    internal void CalcValue()
    {
        WriteValue = ModbusHelper.CalcValue(Type, PanelAddress, Address, WriteValue);
    }

    /// <summary>
    /// WriteValue is cleared first, so Type becomes Undefined before ReadValue is reset and the
    /// status is recomputed. If ReadValue was already 0, no change event fires and State keeps its
    /// previous text.
    /// </summary>
    internal void Clear()
    {
        WriteValue = 0;
        ReadValue = 0;
    }

    #endregion

    #region Changed

    /// <summary>
    /// The generated setter calls this only when the value differs, and then recomputes the text
    /// and colour together.
    /// </summary>
    partial void OnReadValueChanged(ushort value)
    {
        var (status, priority) = GetStatus();
        State = status;
        // The dictionary indexer throws KeyNotFoundException if GetStatus ever returns a priority
        // that has no brush.
        StateColor = StatusPriority[priority];
    }

    /// <summary>
    /// Puts the addresses into a default that suits the new type, so the editors bound to
    /// IsEditAddress and IsEditPanelAddress start from valid values. When Type is set from
    /// CalcType, those defaults are overwritten right after this runs.
    /// </summary>
    partial void OnTypeChanged(ERegisterType value)
    {
        switch (value)
        {
            case ERegisterType.Undefined:
                PanelAddress = null;
                Address = null;
                return;
            case ERegisterType.ControlPanel:
                PanelAddress = 1;
                Address = null;
                return;
            case ERegisterType.Zone:
            case ERegisterType.Pi:
                PanelAddress = 1;
                Address = 1;
                return;
            default:
                // Any EPriority-like value outside the four handled types is rejected.
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
        }
    }

    partial void OnWriteValueChanged(ushort value)
    {
        CalcType(value);
    }

    #endregion

    /// <summary>
    /// Maps ReadValue to a display text and a priority according to Type. Pi and Zone read only the
    /// low byte, and ControlPanel reads the whole 16-bit value as panel flags.
    /// </summary>
    private (string, EPriority) GetStatus()
    {
        // A zero reading on a defined register means nothing has been received yet, so it is
        // reported before any decoding.
        if (ReadValue == 0 && Type != ERegisterType.Undefined)
            return (ResManager.NoInformationState, EPriority.Technological);

        switch (Type)
        {
            case ERegisterType.Undefined: return (string.Empty, EPriority.Technological);
            case ERegisterType.Pi: return Pi((byte)ReadValue);
            case ERegisterType.Zone: return Zone((byte)ReadValue);
            case ERegisterType.ControlPanel: return Panel(ReadValue);
            default: return (string.Empty, EPriority.Technological);
        }

        #region PiState

        // Device state uses only the low six bits, 0..63, of the byte. Any code not listed falls
        // to the no-information text with Technological priority.
        static (string, EPriority) Pi(byte value)
        {
            return (value & 0b_0011_1111) switch
            {
                (byte)EResultState.NotConnectState => (ResManager.NotConnectState, EPriority.Common),
                (byte)EResultState.DustState => (ResManager.DustState, EPriority.Important),
                (byte)EResultState.BadNetState => (ResManager.BadNetState, EPriority.Important),
                (byte)EResultState.BadNetCsState => (ResManager.BadNetCsState, EPriority.Important),
                (byte)EResultState.BadNetBrakeState => (ResManager.BadNetBrakeState, EPriority.Important),
                (byte)EResultState.TestState => (ResManager.TestState, EPriority.Important),
                (byte)EResultState.PreDustState => (ResManager.PreDustState, EPriority.Important),
                (byte)EResultState.ReRequestState => (ResManager.ReRequestState, EPriority.Technological),
                (byte)EResultState.ExitActiveState => (ResManager.ExitActiveState, EPriority.End),
                (byte)EResultState.ExitOffState => (ResManager.ExitOffState, EPriority.Low),
                (byte)EResultState.BadState => (ResManager.BadState, EPriority.Important),
                (byte)EResultState.BlockState => (ResManager.BlockState, EPriority.Medium),
                (byte)EResultState.UnknownTypeState => (ResManager.UnknownTypeState, EPriority.Important),
                (byte)EResultState.InitState => (ResManager.InitState, EPriority.Technological),
                (byte)EResultState.FireIpState => (ResManager.FireIpState, EPriority.Critical),
                (byte)EResultState.AlarmState => (ResManager.AlarmState, EPriority.Critical),
                (byte)EResultState.NoPowerState => (ResManager.NoPowerState, EPriority.Important),
                (byte)EResultState.FailAddressState => (ResManager.FailAddressState, EPriority.Important),
                (byte)EResultState.UnknownProtocolState => (ResManager.UnknownProtocolState, EPriority.Technological),
                (byte)EResultState.DoesntWork => (ResManager.DoesntWork, EPriority.Important),
                (byte)EResultState.UndefinedState => (ResManager.UndefinedState, EPriority.Technological),
                (byte)EResultState.CodeState => (ResManager.CodeStateState, EPriority.Technological),
                (byte)EResultState.NotPolledState => (ResManager.NotPolledState, EPriority.Technological),
                (byte)EResultState.OkState => (ResManager.OkState, EPriority.Low),
                (byte)EResultState.AtteState => (ResManager.AttenState, EPriority.Major),
                (byte)EResultState.UnknownState => (ResManager.NoInformationState, EPriority.Technological),
                (byte)EResultState.NoConnectPanel => (ResManager.NoLinkPanel, EPriority.Common),
                _ => (ResManager.NoInformationState, EPriority.Technological)
            };
        }

        #endregion


        #region ZoneState

        // Zone state: the low six bits select the base state, and bit 7 adds a defect mark.
        static (string, EPriority) Zone(byte value)
        {
            // If the low six bits match no case, the text stays empty and the priority stays
            // Technological before the defect check.
            var state = string.Empty;
            var priority = EPriority.Technological;

            switch (value & 0b_0011_1111) // старшие 2-бита статус пакета ПЦН
            {
                case (byte)EStateManager.AutoOffState:
                    state = ResManager.AutoOffState;
                    priority = EPriority.High;
                    break;

                case (byte)EStateManager.AutoOnState:
                    state = ResManager.AutoOnState;
                    priority = EPriority.Low;
                    break;

                case (byte)EStateManager.AtteState:
                    state = ResManager.AttenState;
                    priority = EPriority.Major;
                    break;

                case (byte)EStateManager.FireState:
                    state = ResManager.FireState;
                    priority = EPriority.Critical;
                    break;

                case (byte)EStateManager.AlarmAutoOffState:
                    state = ResManager.AlarmAutoOffState;
                    priority = EPriority.Shutdown;
                    break;

                case (byte)EStateManager.PauseCountdownState:
                    state = ResManager.PauseCountdownState;
                    priority = EPriority.Shutdown;
                    break;

                case (byte)EStateManager.DelayCountdownState:
                    state = ResManager.DelayCountdownState;
                    priority = EPriority.Shutdown;
                    break;

                case (byte)EStateManager.StartFailState:
                    state = ResManager.StartFailState;
                    priority = EPriority.Important;
                    break;

                case (byte)EStateManager.StartSuccesState:
                    state = ResManager.StartSuccesState;
                    priority = EPriority.Shutdown;
                    break;

                case (byte)EStateManager.BlockZoneState:
                    state = ResManager.BlockZoneState;
                    priority = EPriority.Medium;
                    break;

                case (byte)EStateManager.InitState:
                    state = ResManager.InitState;
                    priority = EPriority.Technological;
                    break;

                case (byte)EStateManager.ActivatedState:
                    state = ResManager.ActivatedState;
                    priority = EPriority.Shutdown;
                    break;

                case (byte)EStateManager.NoActivatedState:
                    state = ResManager.NoActivatedState;
                    priority = EPriority.Low;
                    break;

                case (byte)EStateManager.PollState:
                    state = ResManager.NotPolledState;
                    priority = EPriority.Technological;
                    break;

                case (byte)EStateManager.OkState:
                    state = ResManager.OkZoneState;
                    priority = EPriority.Low;
                    break;

                case (byte)EStateManager.NoConnectPanel:
                    state = ResManager.NoLinkPanel;
                    priority = EPriority.Common;
                    break;

                case (byte)EStateManager.UnknownState:
                    state = ResManager.UnknownZoneState;
                    priority = EPriority.Technological;
                    break;
            }

            // Bit 7 (128) marks a zone defect, independent of the base state. For example, a byte
            // of 128 plus the OK code yields the OK zone text followed by the defect text.
            if ((value & 0b_1000_0000) != 0)
            {
                state += ", " + ResManager.DefectStateZone;
                // The defect lifts the priority to Important only when the base priority sorts
                // below Misfunction in EPriority order; higher base priorities are kept.
                if (priority < EPriority.Misfunction)
                {
                    priority = EPriority.Important;
                }
            }

            return (state, priority);
        }

        #endregion

        #region PanelState

        // Panel state is a flag set, and each flag present adds its text in the fixed order below.
        static (string, EPriority) Panel(ushort value)
        {
            var priority = EPriority.Technological;

            // A value of exactly 1 is handled before any flag test and always means no link to the
            // panel.
            if (value == 1)
            {
                return (ResManager.NoLinkPanel, EPriority.Common);
            }

            var stateMessage = new List<string>();

            // The fire, start and stop checks assign the priority directly, so when several of
            // them are set the last one matched decides the base. Every later check only raises
            // the priority, using EPriority ordering.
            if (((EPanelState)value).HasFlag(EPanelState.FireState))
            {
                stateMessage.Add(ResManager.FireState);
                priority = EPriority.Critical;
            }

            if (((EPanelState)value).HasFlag(EPanelState.StartState))
            {
                stateMessage.Add(ResManager.StartState);
                priority = EPriority.Shutdown;
            }

            if (((EPanelState)value).HasFlag(EPanelState.StopState))
            {
                stateMessage.Add(ResManager.StopState);
                priority = EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.AutoOffPanelState))
            {
                stateMessage.Add(ResManager.AutoOffPanelState);
                // Keeps the current priority if it already sorts above High, otherwise raises it
                // to High.
                priority = priority > EPriority.High ? priority : EPriority.High;
            }

            if (((EPanelState)value).HasFlag(EPanelState.AttenState))
            {
                stateMessage.Add(ResManager.AttenState);
                priority = priority > EPriority.Critical ? priority : EPriority.Critical;
            }

            if (((EPanelState)value).HasFlag(EPanelState.ShortCircuitLine1State))
            {
                stateMessage.Add(ResManager.ShortCircuitLine1State);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.ShortCircuitLine2State))
            {
                stateMessage.Add(ResManager.ShortCircuitLine2State);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.BreakLineState))
            {
                stateMessage.Add(ResManager.BreakLineState);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.LeakeLineState))
            {
                stateMessage.Add(ResManager.LeakeLineState);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.NotConnectRS1State))
            {
                stateMessage.Add(ResManager.NotConnectRS1State);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.NotConnectRS2State))
            {
                stateMessage.Add(ResManager.NotConnectRS2State);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.IsLossMainPowerState))
            {
                stateMessage.Add(ResManager.IsLossMainPowerState);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.IsLossReservePowerState))
            {
                stateMessage.Add(ResManager.IsLossReservePowerState);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            if (((EPanelState)value).HasFlag(EPanelState.DefectState))
            {
                stateMessage.Add(ResManager.DefectState);
                priority = priority > EPriority.Important ? priority : EPriority.Important;
            }

            // Without the block flag the result is returned here; with no flags at all this gives
            // the OK text at Low priority.
            if (!((EPanelState)value).HasFlag(EPanelState.BlockState))
            {
                return !stateMessage.Any() ? (ResManager.OkState, EPriority.Low) : (string.Join(", ", stateMessage), priority);
            }

            // Block is always appended last and raises the priority to at least Medium.
            stateMessage.Add(ResManager.BlockState);
            priority = priority > EPriority.Medium ? priority : EPriority.Medium;

            // The list always holds the block text at this point, so the joined branch is the one
            // taken.
            return !stateMessage.Any() ? (ResManager.OkState, EPriority.Low) : (string.Join(", ", stateMessage), priority);
        }

        #endregion
    }

    #region Properties

    /// <summary>
    /// Compares the whole ReadValue against the code, so a reading with bit 7 or any higher bit set
    /// is false even when the low six bits match.
    /// </summary>
    public bool IsAutoOff => Type == ERegisterType.Zone && ReadValue == (byte)EStateManager.AutoOffState;

    /// <summary>
    /// True only for a zone whose raw reading equals the pause-countdown code exactly.
    /// </summary>
    public bool IsDelayed => Type == ERegisterType.Zone && ReadValue == (byte)EStateManager.PauseCountdownState;

    /// <summary>
    /// True for a blocked device or a blocked zone, each compared against its own code table and
    /// the full ReadValue.
    /// </summary>
    public bool IsBlocked => Type == ERegisterType.Pi && ReadValue == (byte)EResultState.BlockState
                             || Type == ERegisterType.Zone && ReadValue == (byte)EStateManager.BlockZoneState;

    /// <summary>
    /// Only devices and zones have an editable device address, which matches the types for which
    /// CalcType and OnTypeChanged set Address.
    /// </summary>
    public bool IsEditAddress => Type is ERegisterType.Pi or ERegisterType.Zone;

    /// <summary>
    /// Every defined type has a panel address; only Undefined hides the panel editor.
    /// </summary>
    public bool IsEditPanelAddress => Type != ERegisterType.Undefined;

    /// <summary>
    /// An expression-bodied property, so each read builds a new dictionary with new brushes, and
    /// callers never share brush instances. Misfunction has a brush but serves in GetStatus only as
    /// a comparison threshold.
    /// </summary>
    private static Dictionary<EPriority, SolidColorBrush> StatusPriority =>
        new()
        {
            { EPriority.Technological, new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF), 1) },
            { EPriority.Common, new SolidColorBrush(Color.FromRgb(0x78, 0x78, 0x78), 1) },
            { EPriority.Low, new SolidColorBrush(Color.FromRgb(0x46, 0xE0, 0x46), 1) },
            { EPriority.Medium, new SolidColorBrush(Color.FromRgb(0x3F, 0xAB, 0xF7), 1) },
            { EPriority.High, new SolidColorBrush(Color.FromRgb(0x5A, 0x76, 0xDF), 1) },
            { EPriority.Important, new SolidColorBrush(Color.FromRgb(0xF5, 0xF5, 0x29), 1) },
            { EPriority.Misfunction, new SolidColorBrush(Color.FromRgb(0xB8, 0x92, 0x11), 1) },
            { EPriority.Major, new SolidColorBrush(Color.FromRgb(0xFA, 0x9D, 0x2B), 1) },
            { EPriority.Critical, new SolidColorBrush(Color.FromRgb(0xF4, 0x3A, 0x3D), 1) },

            { EPriority.Shutdown, new SolidColorBrush(Color.FromRgb(0xF4, 0x4B, 0xF4), 1) },
            { EPriority.End, new SolidColorBrush(Color.FromRgb(0xA3, 0x6E, 0x9C), 1) }
        };

    #endregion
}
