/*
 * Turns an SDK message, paired with its message kind, into a display event. The constructor
 * dispatches on the kind to a formatter. That formatter returns localized text and an EMessageType
 * severity, and the constructor keeps the message timestamp and the optional element alongside
 * them. System-message text joins panel and zone/device addresses with text from GetMessageString:
 * non-commands put the address first, commands put it last. Device and zone severities come from
 * the element priority ladder. FooEvent exports Date, Time, Type, element text and Message as five
 * CSV columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Messages;
using CommunityToolkit.Mvvm.ComponentModel;
using CsvHelper.Configuration;
using SdkMessageType = TallaRen.Vesta.VestaSdk.Messages.EMessageType;

namespace TallaRen.Vesta.Monitoring.Models
{
    internal sealed class Event : ObservableObject
    {
        /// <summary>
        /// Commands that carry no zone or device address part; being listed here still marks the
        /// message as a command, so any panel text is placed after the message text.
        /// </summary>
        private readonly List<ESystemMessageType> commonCommands = new()
        {
            ESystemMessageType.SilenceCommand,
            ESystemMessageType.FireTurnOffCommand
        };

        /// <summary>
        /// Device commands: when a zone address is present, it is rendered with the Device label.
        /// </summary>
        private readonly List<ESystemMessageType> deviceCommands = new()
        {
            ESystemMessageType.ABlockCommand,
            ESystemMessageType.AllowBlockCommand,
            ESystemMessageType.BlockHwCommand,
            ESystemMessageType.UnblockHwCommand,
            ESystemMessageType.StartBreakCommand
        };

        /// <summary>
        /// Zone commands: when a zone address is present, it is rendered with the Zone label.
        /// </summary>
        private readonly List<ESystemMessageType> zoneCommands = new()
        {
            ESystemMessageType.AutoOnCommand,
            ESystemMessageType.AutoOffCommand,
            ESystemMessageType.StartCfgDelayed,
            ESystemMessageType.StartBreakDelayedCommand,
            ESystemMessageType.StartCfgWithDelay,
            ESystemMessageType.UnBlockZoneCommand,
            ESystemMessageType.ResetCommand,
            ESystemMessageType.BlockZoneCommand
        };
        
        /// <summary>
        /// Settable and never assigned in this class; the CSV map ignores it.
        /// </summary>
        public int Number { get; set; }

        public DateTime DateTime { get; }

        /// <summary>
        /// Recomputed on each read from DateTime, using the current culture's short date format.
        /// </summary>
        public string Date => DateOnly.FromDateTime(DateTime).ToString();
        
        /// <summary>
        /// Recomputed on each read, using the current culture's long time pattern.
        /// </summary>
        public string Time => TimeOnly.FromDateTime(DateTime).ToLongTimeString();
        
        public EMessageType Type { get; }

        public string Message { get; }

        public VestaElement? Element { get; }

        /// <summary>
        /// The message is cast to the concrete type that matches the kind, so a mismatched pair
        /// throws InvalidCastException. Kinds without a formatter get empty text and Info, and an
        /// unlisted kind throws ArgumentOutOfRangeException.
        /// </summary>
        public Event((SdkMessageType messageType, Message message) data, VestaElement? element)
        {
            // The timestamp comes from the message itself, not from when the event is built.
            DateTime = data.message.DateTime;
            (string message, EMessageType messageType) = data.messageType switch
            {
                SdkMessageType.SystemMessage => GetSystemMessage((SystemMessage)data.message),
                SdkMessageType.DeviceState => GetDeviceMessage((DeviceMessage)data.message),
                SdkMessageType.DefectlessController => (string.Empty, EMessageType.Info),
                SdkMessageType.ProgrammLogicMessage => (string.Empty, EMessageType.Info),
                SdkMessageType.DiagnosticMessage => (string.Empty, EMessageType.Info),
                SdkMessageType.ZoneMessage => GetZoneMessage((ZoneMessage)data.message),
                SdkMessageType.Access => (string.Empty, EMessageType.Info),
                SdkMessageType.ManuallyOrKeyboard => (string.Empty, EMessageType.Info),
                SdkMessageType.PanelMessage => GetPanelMessage((PanelMessage)data.message),
                SdkMessageType.GSMModuleMessage => (string.Empty, EMessageType.Info),
                SdkMessageType.UnknownOrEmpty => (string.Empty, EMessageType.Info),
                _ => throw new ArgumentOutOfRangeException()
            };

            Message = message;
            Type = messageType;
            Element = element;
        }

        private (string, EMessageType) GetSystemMessage(SystemMessage message)
        {
            // True when ZoneAddress is null or empty, that is, when no zone address is present.
            bool isZoneAddress = string.IsNullOrEmpty(message.ZoneAddress);
            bool isZoneCommand = zoneCommands.Contains(message.MessageType);
            bool isDevCommand = deviceCommands.Contains(message.MessageType);
            bool isCommonCommand = commonCommands.Contains(message.MessageType);
            bool isCommand = isZoneCommand || isDevCommand || isCommonCommand;

            // Built only when a zone address exists and the type is a zone or device command. The
            // segment before the first dot is the central unit number, so "3.12" with a zone
            // command gives "{CentralUnit} 3 {Zone} 3.12".
            string addressPart = !isZoneAddress
                ? isZoneCommand
                    ? $"{ResManager.CentralUnit} {message.ZoneAddress.Split(".")[0]} {ResManager.Zone} {message.ZoneAddress}"
                    : isDevCommand
                        ? $"{ResManager.CentralUnit} {message.ZoneAddress.Split(".")[0]} {ResManager.Device} {message.ZoneAddress}"
                        : string.Empty
                : string.Empty;

            // A panel address of 0 means no panel part.
            string panel = message.PanelAddress == 0
                ? string.Empty
                : $"{ResManager.CentralUnit} {message.PanelAddress}";

            // The separator depends on what is present. With panel 5, no address part and a
            // non-command, this gives "{CentralUnit} 5,". With panel 5 and an address part, it
            // gives "{CentralUnit} 5, " followed by the address part. With panel 0, only the
            // address part remains.
            string addressString = panel + (string.IsNullOrEmpty(addressPart)
                    ? !isCommand && (message.PanelAddress != 0)
                        ? ","
                        : string.Empty
                    : (message.PanelAddress != 0
                        ? ", "
                        : string.Empty)
                + addressPart);

            // Passing the no-address flag lets reset and alarm-acceptance texts switch to their
            // "all" variants.
            var (messageString, messageType) = GetMessageString(message.MessageType, isZoneAddress);

            // Non-commands render as address, space, text, for example "{CentralUnit} 5,
            // {PowerOnState}". Commands render as text, space, address, so a command with no
            // address ends in a trailing space.
            return
            (
                (isCommand ? string.Empty : string.IsNullOrEmpty(addressString) ? string.Empty : addressString + " ") +
                messageString + (isCommand ? " " + addressString : string.Empty), messageType
            );
        }

        private static (string, EMessageType) GetDeviceMessage(DeviceMessage message)
        {
            // Only the first priority from GetPriority decides the severity.
            EPriority priority = DeviceElement.GetPriority(message.State, message.Flag).First();
            // Format arguments are the panel address, the dotted "panel.device" pair (for example
            // panel 2 and device 7 give "2.7"), and the status text.
            string deviceMessage = string.Format(ResManager.DeviceMessage, message.PanelAddress,
                $"{message.PanelAddress}.{message.DeviceAddress}",
                DeviceElement.GetStatusString(message.State, message.Flag));

            // Severity ladder, which relies on EPriority ordering: Attention or higher gives
            // Alarm. Search or higher, or ThirdService, gives Defect, except that the
            // InvalidAddress state stays Info. Everything else is Info.
            EMessageType messageType = priority >= EPriority.Attention
                ? EMessageType.Alarm
                : priority >= EPriority.Search || priority == EPriority.ThirdService
                    ? message.State != EDeviceState.InvalidAddress
                        ? EMessageType.Defect
                        : EMessageType.Info
                    : EMessageType.Info;

            return (deviceMessage, messageType);
        }

        private static (string, EMessageType) GetZoneMessage(ZoneMessage message)
        {
            EPriority priority = ZoneElement.GetPriority(message.State, message.IsDefect);
            // Same layout as device messages, with the zone number after the dot.
            string zoneMessage = string.Format(ResManager.ZoneMessage, message.PanelAddress, $"{message.PanelAddress}.{message.ZoneAddress}",
                ZoneElement.GetStatusString(message.State, message.IsDefect));
            // Same ladder as for devices, without the InvalidAddress exception.
            EMessageType messageType = priority >= EPriority.Attention
                ? EMessageType.Alarm
                : priority >= EPriority.Search || priority == EPriority.ThirdService
                    ? EMessageType.Defect
                    : EMessageType.Info;

            return (zoneMessage, messageType);
        }

        /// <summary>
        /// Panel message types 0–3 cover connect OK, connect lost and stop/start of a global
        /// tactic. FlagNumber is shown one-based, so flag 0 prints as 1. Any other type number is
        /// printed inside the UnknownMessage text.
        /// </summary>
        private static (string,EMessageType) GetPanelMessage(PanelMessage message) =>
            message.Type switch
            {
                0 => (string.Format(ResManager.PanelConnectOk, message.PanelAddress), EMessageType.Info),
                1 => (string.Format(ResManager.PanelConnectLost, message.PanelAddress), EMessageType.Defect),
                2 => (string.Format(ResManager.StopGlobalTactic, message.PanelAddress, message.FlagNumber+1), EMessageType.Info),
                3 => (string.Format(ResManager.StartGlobalTactic, message.PanelAddress, message.FlagNumber+1), EMessageType.Info),
                _ => (string.Format(ResManager.UnknownMessage, message.Type), EMessageType.Info),
            };

        /// <summary>
        /// Maps each system message type to resource text and a severity; unlisted types yield
        /// empty text and Info. KeyboardChooseAlarmLine appends "All" only when there is no zone
        /// address, and otherwise leaves a trailing space.
        /// </summary>
        private static (string, EMessageType) GetMessageString(ESystemMessageType type, bool isZoneAddress)
            => type switch
            {
                ESystemMessageType.PowerOn => (ResManager.PowerOnState, EMessageType.Info),
                ESystemMessageType.PowerOff => (ResManager.PowerOffState, EMessageType.Defect),
                ESystemMessageType.ResetCommand => (isZoneAddress ? ResManager.ResetAllCommand : ResManager.Reset, EMessageType.Command),
                ESystemMessageType.SilenceCommand => (ResManager.DisablingAlerts, EMessageType.Command),
                ESystemMessageType.FireTurnOffCommand => (ResManager.DisablingSmokeExtraction, EMessageType.Command),
                ESystemMessageType.PowerOffPrimary => (ResManager.MainPowerOff, EMessageType.Defect),
                ESystemMessageType.PowerOnPrimary => (ResManager.MainPowerOn, EMessageType.Info),
                ESystemMessageType.PowerOffReserve => (ResManager.AuxPowerOff, EMessageType.Defect),
                ESystemMessageType.PowerOnReserve => (ResManager.AuxPowerOn, EMessageType.Info),
                ESystemMessageType.ConnectionLost => (ResManager.ConnectionLost, EMessageType.Defect),
                ESystemMessageType.KeyboardChooseAlarmLine => (ResManager.AcceptAlarm + " " + (isZoneAddress ? ResManager.All : string.Empty), EMessageType.Command),
                ESystemMessageType.KeyboardAcceptSpoilLine => (ResManager.AcceptBadAll, EMessageType.Info),
                ESystemMessageType.ChangeTimeCommand => (ResManager.ChangeTimeCommand, EMessageType.Command),
                ESystemMessageType.BatteryLow => (ResManager.BatteryLow, EMessageType.Defect),
                ESystemMessageType.BatteryOk => (ResManager.BatteryOk, EMessageType.Info),
                ESystemMessageType.Rs485LoopBreak => (ResManager.RS485LoopBreak, EMessageType.Defect),
                ESystemMessageType.Rs485LoopOk => (ResManager.RS485LoopOk, EMessageType.Info),
                ESystemMessageType.Line1ShortCircuit => (ResManager.ShortCircuitLine1, EMessageType.Defect),
                ESystemMessageType.Line1ChannelOk => (ResManager.RestoredLine1, EMessageType.Info),
                ESystemMessageType.Line2ShortCircuit => (ResManager.ShortCircuitLine2, EMessageType.Defect),
                ESystemMessageType.Line2ChannelOk => (ResManager.RestoredLine2, EMessageType.Info),
                ESystemMessageType.LineBreak => (ResManager.BreakLine, EMessageType.Defect),
                ESystemMessageType.LineOk => (ResManager.RestoredLines, EMessageType.Info),
                ESystemMessageType.LineLeak => (ResManager.LeakeLine, EMessageType.Defect),
                ESystemMessageType.LineContactLeakClose => (ResManager.RestoredLinesAfterLeak, EMessageType.Info),
                ESystemMessageType.Rs485Lost => (ResManager.NotConnectRS1, EMessageType.Defect),
                ESystemMessageType.Rs485Ok => (ResManager.ConnectionRestoredLine1, EMessageType.Info),
                ESystemMessageType.CanLost => (ResManager.NotConnectRS2, EMessageType.Defect),
                ESystemMessageType.CanOk => (ResManager.ConnectionRestoredLine2, EMessageType.Info),
                ESystemMessageType.SwitchCheckState => (ResManager.SwitchToCfgMode, EMessageType.Info),
                ESystemMessageType.PanelReinitializing => (ResManager.ReInit, EMessageType.Info),
                ESystemMessageType.CheckError => (ResManager.ConfigError, EMessageType.Defect),
                ESystemMessageType.ConfigClear => (ResManager.EraseConfig, EMessageType.Defect),
                ESystemMessageType.AutoOnCommand => (ResManager.AutoOnCommandComment, EMessageType.Command),
                ESystemMessageType.AutoOffCommand => (ResManager.AutoOffCommandComment, EMessageType.Command),
                ESystemMessageType.StartCfgDelayed => (ResManager.DelayedStartCommand, EMessageType.Command),
                ESystemMessageType.StartBreakDelayedCommand => (ResManager.StartWithoutDelayCommand, EMessageType.Command),
                ESystemMessageType.StartCfgWithDelay => (ResManager.SuspendLaunchCommand, EMessageType.Command),
                ESystemMessageType.BlockZoneCommand => (ResManager.BlockZoneCommand, EMessageType.Command),
                ESystemMessageType.UnBlockZoneCommand => (ResManager.UnblockZoneCommand, EMessageType.Command),
                ESystemMessageType.ABlockCommand => (ResManager.BlockDeviceCommand, EMessageType.Command),
                ESystemMessageType.AllowBlockCommand => (ResManager.UnblockDeviceCommand, EMessageType.Command),
                ESystemMessageType.BlockHwCommand => (ResManager.Reset, EMessageType.Command),
                ESystemMessageType.UnblockHwCommand => (ResManager.StartTest, EMessageType.Command),
                ESystemMessageType.StartBreakCommand => (ResManager.StopTest, EMessageType.Command),
                ESystemMessageType.ChannelInit => (ResManager.PanelInit, EMessageType.Info),
                ESystemMessageType.ChannelStateOk => (ResManager.PanelInitComplete, EMessageType.Info),
                _ => (string.Empty, EMessageType.Info)
            };
    }

    /// <summary>
    /// CsvHelper class map fixing column order and localized headers for exported events.
    /// </summary>
    internal sealed class FooEvent : ClassMap<Event>
    {
        public FooEvent()
        {
            Map(m => m.Date).Index(0).Name(ResManager.Date);
            Map(m => m.Time).Index(1).Name(ResManager.Time);
            // EMessageTypeConverter turns the severity enum into the text written in the CSV cell.
            Map(m => m.Type).Index(2).Name(ResManager.TypeElement).TypeConverter<EMessageTypeConverter>();
            // Writes the row element's TextForLoaded, or an empty string when the event has no
            // element.
            Map(m => m.Element).Index(3).Name(ResManager.PanelText).Convert(vesta=> vesta.Value.Element?.TextForLoaded ?? string.Empty);
            Map(m => m.Message).Index(4).Name(ResManager.Message);

            // DateTime is already exported through Date and Time, and Number is left out of the
            // CSV.
            Map(m => m.DateTime).Ignore();
            Map(m => m.Number).Ignore();
        }
    }
}
