/*
 * Represents a system event reported by a panel: the frame constructor reads an event code and an
 * optional zone address, and ToString puts the panel number before a resource-based description of
 * that event. Most event codes map to a fixed phrase. The reset, accept-alarm, automation, launch
 * and block commands also append the zone or device address, and reset and accept-alarm fall back
 * to the All text when no address is present. Id matches PanelMessage's for the same panel, so
 * both kinds share one key per panel.
 */
using System;
using System.Collections.Generic;

namespace TallaRen.Vesta.VestaSdk.Messages
{
    public sealed class SystemMessage : Message
    {
        /// <summary>
        /// Byte 8 is cast straight to ESystemMessageType without an IsDefined check. An unlisted
        /// code therefore survives, GetMessageString returns an empty string for it, and only the
        /// panel prefix is left in ToString.
        /// </summary>
        public SystemMessage(DateTime dateTime, int panelAddress, IReadOnlyList<byte> message)
            : base(dateTime, panelAddress)
        {
            MessageType = (ESystemMessageType)message[8];
            // A zero byte 10 means no address; otherwise the text is byte 11, a dot, then byte 10,
            // so bytes 10 = 5 and 11 = 2 give "2.5".
            ZoneAddress = message[10] != 0 ? $"{ message[11] }.{ message[10] }" : string.Empty;
        }

        /// <summary>
        /// zoneAddress is stored as given; null or empty makes reset and accept-alarm read as
        /// applying to all.
        /// </summary>
        public SystemMessage(DateTime dateTime, int panelAddress, ESystemMessageType messageType, string zoneAddress) : base(dateTime, panelAddress)
        {
            MessageType = messageType;
            ZoneAddress = zoneAddress;
        }

        //тип сообщения
        public ESystemMessageType MessageType { get; set; }

        /// <summary>
        /// Holds a zone or a device address text depending on the event; block, unblock and reset
        /// of a device insert it after the Device word.
        /// </summary>
        public string ZoneAddress { get; set; }

        public override string ToString()
        {
            return $"Панель { PanelAddress } { GetMessageString(MessageType, ZoneAddress) }";
        }

        /// <summary>
        /// Depends only on its two arguments. elementAddress is inserted verbatim into the command
        /// texts, and only the reset and accept-alarm cases test it for null or empty.
        /// </summary>
        private static string GetMessageString(ESystemMessageType type, string elementAddress)
        {
            string result;
            switch (type)
            {
                case ESystemMessageType.EvsysPowerOn: result = Common.ResManager.PowerOnState; break;
                case ESystemMessageType.EvsysPowerOff: result = Common.ResManager.PowerOffState; break;
                // With address "2.5" this yields the Reset text, a space, the Zone text, a space
                // and "2.5"; with no address it yields Reset, a space and All.
                case ESystemMessageType.EvsysResetAlarm: result = Common.ResManager.Reset + " " + (string.IsNullOrEmpty(elementAddress) ? Common.ResManager.All : Common.ResManager.Zone + " " + elementAddress); break;
                case ESystemMessageType.EvsysStopSound: result = Common.ResManager.DisablingAlerts; break;
                case ESystemMessageType.EvsysStopSmoke: result = Common.ResManager.DisablingSmokeExtraction; break;
                case ESystemMessageType.EvsysPowerMainOff: result = Common.ResManager.MainPowerOff; break;
                case ESystemMessageType.EvsysPowerMainOn: result = Common.ResManager.MainPowerOn; break;
                case ESystemMessageType.EvsysPowerAuxOff: result = Common.ResManager.AuxPowerOff; break;
                case ESystemMessageType.EvsysPowerAuxOn: result = Common.ResManager.AuxPowerOn; break;
                case ESystemMessageType.EvsysNoAnswer: result = Common.ResManager.ConnectionLost; break;
                case ESystemMessageType.EvsysAccAlarm: result = Common.ResManager.AcceptAlarm + " " + (string.IsNullOrEmpty(elementAddress) ? Common.ResManager.All : Common.ResManager.Zone + " " + elementAddress); break;
                case ESystemMessageType.EvsysAccBadAll: result = Common.ResManager.AcceptBadAll; break;
                case ESystemMessageType.EvsysTimeChange: result = Common.ResManager.ChangeTime; break;
                case ESystemMessageType.EvsysBatteryLow: result = Common.ResManager.BatteryLow; break;
                case ESystemMessageType.EvsysBatteryOk: result = Common.ResManager.BatteryOk; break;
                case ESystemMessageType.EvsysRS485LoopBreak: result = Common.ResManager.RS485LoopBreak; break;
                case ESystemMessageType.EvsysRS485LoopOk: result = Common.ResManager.RS485LoopOk; break;
                case ESystemMessageType.EvsysL1KzOn: result = Common.ResManager.ShortCircuitLine1; break;
                case ESystemMessageType.EvsysL1KzOff: result = Common.ResManager.RestoredLine1; break;
                case ESystemMessageType.EvsysL2KzOn: result = Common.ResManager.ShortCircuitLine2; break;
                case ESystemMessageType.EvsysL2KzOff: result = Common.ResManager.RestoredLine2; break;
                case ESystemMessageType.EvsysL12BreakOn: result = Common.ResManager.BreakLine; break;
                case ESystemMessageType.EvsysL12BreakOff: result = Common.ResManager.RestoredLines; break;
                case ESystemMessageType.EvsysL12LeakOn: result = Common.ResManager.LeakeLine; break;
                case ESystemMessageType.EvsysL12LeakOff: result = Common.ResManager.RestoredLinesAfterLeak; break;
                case ESystemMessageType.EvsysRS1FailOn: result = Common.ResManager.NotConnectRS1; break;
                case ESystemMessageType.EvsysRS1FailOff: result = Common.ResManager.ConnectionRestoredLine1; break;
                case ESystemMessageType.EvsysRS2FailOn: result = Common.ResManager.NotConnectRS2; break;
                case ESystemMessageType.EvsysRS2FailOff: result = Common.ResManager.ConnectionRestoredLine2; break;
                case ESystemMessageType.EvsysCfgModeOn: result = Common.ResManager.SwitchToCfgMode; break;
                case ESystemMessageType.EvsysReinit: result = Common.ResManager.ReInit; break;
                case ESystemMessageType.EvsysCfgError: result = Common.ResManager.ConfigError; break;
                case ESystemMessageType.EvsysEraseCfg: result = Common.ResManager.EraseConfig; break;
                // The command cases from here down always append the Zone or Device word and the
                // address, even when the address is empty.
                case ESystemMessageType.EvsysAutoOn: result = $"{ Common.ResManager.AutoOnCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysAutoOff: result = $"{ Common.ResManager.AutoOffCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysStartWithDelay: result = $"{ Common.ResManager.DelayedStartCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysStartWithoutDelay: result = $"{ Common.ResManager.StartWithoutDelayCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysStop: result = $"{ Common.ResManager.SuspendLaunchCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysBlockZone: result = $"{ Common.ResManager.BlockCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysUnblockZone: result = $"{ Common.ResManager.UnblockCommand } {Common.ResManager.Zone } {elementAddress}"; break;
                case ESystemMessageType.EvsysBlockDevice: result = $"{ Common.ResManager.BlockCommand } {Common.ResManager.Device } {elementAddress}"; break;
                case ESystemMessageType.EvsysUnblockDevice: result = $"{ Common.ResManager.UnblockCommand } {Common.ResManager.Device } {elementAddress}"; break;
                case ESystemMessageType.EvsysResetDevice: result = $"{ Common.ResManager.Reset} { Common.ResManager.Device} {elementAddress}"; break;
                // Codes not listed above produce an empty description rather than an exception.
                default: result = string.Empty; break;
            }
            return result;
        }

        /// <summary>
        /// Every message from panel 3 gets "Panel3", the same key PanelMessage uses.
        /// </summary>
        public override string Id => $"Panel{ PanelAddress }";
    }
}
