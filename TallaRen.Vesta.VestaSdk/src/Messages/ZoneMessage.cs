/*
 * Represents a zone state change, read from a frame or given directly, and renders it as Russian
 * text with one resource string per state. The frame constructor splits byte 12 into a state code
 * and a defect bit. ToString shows only the state and does not use IsDefect.
 */
using System;
using System.Collections.Generic;

namespace TallaRen.Vesta.VestaSdk.Messages
{
    using TallaRen.Vesta.VestaSdk.Elements.State;

    //сообщение об ЗС
    public sealed class ZoneMessage : Message
    {
        /// <summary>
        /// Byte 8 is the zone address. Byte 12 keeps the state in its low five bits and the defect
        /// flag in bit 7 (mask 128), and bits 5 and 6 are ignored. For example, 130 gives state
        /// code 2 and IsDefect true. Undefined codes become UnknownState.
        /// </summary>
        public ZoneMessage(DateTime dateTime, int panelAddress, IReadOnlyList<byte> message)
            : base(dateTime, panelAddress)
        {
            ZoneAddress = message[8];
            State = Enum.IsDefined(typeof(EZoneState), message[12] & 31) ? (EZoneState)(message[12] & 31) : EZoneState.UnknownState;
            IsDefect = (message[12] & 128) != 0;
        }

        /// <summary>
        /// Values are taken as given; a state outside EZoneState makes ToString throw.
        /// </summary>
        public ZoneMessage(DateTime dateTime, int panelAddress, int address, EZoneState state, bool isDefect) : base(dateTime, panelAddress)
        {
            ZoneAddress = address;
            State = state;
            IsDefect = isDefect;
        }

        //адрес ЗС
        public int ZoneAddress { get; set; }

        //новое состояние ЗС
        public EZoneState State { get; set; }

        public bool IsDefect { get; set; }

        public override string ToString() => $"Зона { PanelAddress }.{ ZoneAddress }, { GetStateString(State) }";

        private static string GetStateString(EZoneState state)
        {
            string result;
            switch (state)
            {
                case EZoneState.Ok: result = Common.ResManager.OkZoneState; break;
                case EZoneState.AutoOff: result = Common.ResManager.AutoOffState; break;
                case EZoneState.AutoOn: result = Common.ResManager.AutoOnState; break;
                case EZoneState.Attention: result = Common.ResManager.AttenState; break;
                case EZoneState.Alarm: result = Common.ResManager.FireState; break;
                case EZoneState.AlarmAutoOff: result = Common.ResManager.AlarmAutoOffState; break;
                // Each paired state and its 2 variant share one text, so both codes read the same.
                case EZoneState.PauseCountdown:
                case EZoneState.PauseCountdown2: result = Common.ResManager.PauseCountdownState; break;
                case EZoneState.DelayCountdown:
                case EZoneState.DelayCountdown2: result = Common.ResManager.DelayCountdownState; break;
                case EZoneState.StartFail:
                case EZoneState.StartFail2: result = Common.ResManager.StartFailState; break;
                case EZoneState.StartSuccess:
                case EZoneState.StartSuccess2: result = Common.ResManager.StartSuccesState; break;
                case EZoneState.Blocked: result = Common.ResManager.BlockZoneState; break;
                case EZoneState.Init: result = Common.ResManager.InitState; break;
                case EZoneState.Unknown: result = Common.ResManager.UndefinedState; break;
                case EZoneState.NotUsed: result = Common.ResManager.NotPolledState; break;
                case EZoneState.Activated: result = Common.ResManager.ActivatedState; break;
                case EZoneState.NoActivated: result = Common.ResManager.NoActivatedState; break;
                case EZoneState.StopStart:
                case EZoneState.StopStart2: result = Common.ResManager.StopStartState; break;
                // UnknownState yields an empty description, so the line ends after the comma.
                case EZoneState.UnknownState: result = string.Empty; break;
                // Reachable only through the second constructor or the setter, since the frame
                // constructor maps undefined codes to UnknownState.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
            return result;
        }

        /// <summary>
        /// Panel 1, zone 4 gives "Zone1.4".
        /// </summary>
        public override string Id => $"Zone{ PanelAddress }.{ ZoneAddress }";
    }
}
