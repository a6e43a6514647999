/*
 * Declares the message kinds, whose display names come from ResManager resources, the two
 * connection kinds, and element states as combinable bit flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Monitoring.Models
{
    internal enum EMessageType
    {
        [Display(Name = "ShowError", ResourceType = typeof(ResManager))]
        Alarm,

        [Display(Name = "ShowCommand", ResourceType = typeof(ResManager))]
        Command,

        [Display(Name = "ShowWarning", ResourceType = typeof(ResManager))]
        Defect,

        [Display(Name = "ShowInfo", ResourceType = typeof(ResManager))]
        Info,
    }

    internal enum EConnect
    {
        RS485,
        Ethernet
    };

    /// <summary>
    /// Each member is one bit, so states combine: Fire | Defect gives 0x05, and None (0) means no
    /// bit is set.
    /// </summary>
    [Flags]
    internal enum EElementState
    {
        None = 0x00,
        Fire = 0x01,
        Launch = 0x02,
        Defect = 0x04,
        Disable = 0x08,
        AutoOff = 0x10,
        SuspendLaunch = 0x20,
    }
}
