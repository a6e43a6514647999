/*
 * Turns a device event into a message object, either by unpacking a raw panel frame or by copying
 * the current state of a Device. It renders the message as a Russian line whose state text comes
 * from Common.ResManager resources. The frame constructor reads the device address and splits one
 * status byte into a state code and flag bits. ToString combines the two, and the flags only
 * refine the Ok state. Id groups all messages about the same panel and device address under one
 * key.
 */
using System;
using System.Collections.Generic;

namespace TallaRen.Vesta.VestaSdk.Messages
{
    using TallaRen.Vesta.VestaSdk.Elements;
    using TallaRen.Vesta.VestaSdk.Elements.State;

    //сообщение об устройстве
    public sealed class DeviceMessage : Message
    {
        
        /// <summary>
        /// Expects at least 11 bytes. Byte 8 holds the device address, and byte 10 packs the state
        /// in its low five bits (mask 31) and flags in its high three bits (mask 224): 67 gives
        /// state code 3 and flag bits 64. A state code not defined in EDeviceState becomes
        /// UnknownState, while flag bits are cast without such a check.
        /// </summary>
        public DeviceMessage(DateTime dateTime, int panelAddress, IReadOnlyList<byte> message)
            : base(dateTime, panelAddress)
        {
            DeviceAddress = message[8];
            State = Enum.IsDefined(typeof(EDeviceState), message[10] & 31) ? (EDeviceState)(message[10] & 31) : EDeviceState.UnknownState;
            Flag = (EDeviceFlag)(message[10] & 224);
        }

        /// <summary>
        /// A null State or Flag on the device becomes the enum's zero value.
        /// </summary>
        public DeviceMessage(DateTime dateTime, Device device)
            : base(dateTime, device.PanelAddress)
        {
            DeviceAddress = device.Address;
            State = device.State.GetValueOrDefault();
            Flag = device.Flag.GetValueOrDefault();
        }

        //адрес устройства
        public int DeviceAddress { get; set; }

        //состояние устройства
        public EDeviceState State { get; set; }
        
        public EDeviceFlag Flag { get; set; }

        /// <summary>
        /// Panel 2, device 15 gives "Device2.15", so every message about that device shares one Id.
        /// </summary>
        public override string Id => $"Device{ PanelAddress }.{ DeviceAddress }";

        public override string ToString() => $"Устройство { PanelAddress }.{ DeviceAddress }, {GetStateString()}";

        private string GetStateString()
        {
            string result;
            // Only Ok looks at the flags; every other state maps to a fixed resource string
            // whatever Flag holds.
            switch (State)
            {
                case EDeviceState.Ok:
                    // Defect outranks Atten, which outranks Alarm, when several flag bits are set.
                    // The Ok text appears only with no flags, and any other flag combination
                    // yields an empty string.
                    if (Flag.HasFlag(EDeviceFlag.Defect))
                        result = Common.ResManager.DefectStateDevice;
                    else if (Flag.HasFlag(EDeviceFlag.Atten))
                        result = Common.ResManager.AttenState;
                    else if (Flag.HasFlag(EDeviceFlag.Alarm))
                        result = Common.ResManager.AlarmState;
                    else if (Flag == 0)
                        result = Common.ResManager.OkState;
                    else
                        result = string.Empty;
                    break;
                case EDeviceState.NotConnect: result = Common.ResManager.NotConnectState; break;
                case EDeviceState.Dust: result = Common.ResManager.DustState; break;
                case EDeviceState.BadNet: result = Common.ResManager.BadNetState; break;
                case EDeviceState.BadNetCs: result = Common.ResManager.BadNetCsState; break;
                case EDeviceState.BadNetBrake: result = Common.ResManager.BadNetBrakeState; break;
                case EDeviceState.Test: result = Common.ResManager.TestState; break;
                case EDeviceState.PreDust: result = Common.ResManager.PreDustState; break;
                case EDeviceState.ReRequest: result = Common.ResManager.ReRequestState; break;
                case EDeviceState.ExitActive: result = Common.ResManager.ExitActiveState; break;
                case EDeviceState.ExitOff: result = Common.ResManager.ExitOffState; break;
                case EDeviceState.Bad: result = Common.ResManager.BadState; break;
                case EDeviceState.Block: result = Common.ResManager.BlockState; break;
                case EDeviceState.UnknownType: result = Common.ResManager.UnknownTypeState; break;
                case EDeviceState.Init: result = Common.ResManager.InitState; break;
                case EDeviceState.FireIp: result = Common.ResManager.FireIpState; break;
                case EDeviceState.Alarm: result = Common.ResManager.AlarmState; break;
                case EDeviceState.NoPower: result = Common.ResManager.NoPowerState; break;
                case EDeviceState.FailAddress: result = Common.ResManager.FailAddressState; break;
                case EDeviceState.UnknownProtocol: result = Common.ResManager.UnknownProtocolState; break;
                case EDeviceState.DoesntWork: result = Common.ResManager.DoesntWork; break;
                case EDeviceState.Undefined: result = Common.ResManager.UndefinedState; break;
                case EDeviceState.CodeState: result = Common.ResManager.CodeStateState; break;
                case EDeviceState.NotPolled: result = Common.ResManager.NotPolledState; break;
                case EDeviceState.UnknownState: result = Common.ResManager.UnknownState; break;
                // Reached only for a State value, set directly, that matches none of the cases.
                default: result = string.Empty; break;
            }
            return result;
        }
    }
}
