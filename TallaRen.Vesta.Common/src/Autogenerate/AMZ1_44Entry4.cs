/*
 * Supplies fixed configuration for the AMZ1_44Entry4 device type through IDeviceInfo. Every getter
 * returns either a literal or a newly built list, so the class holds no state and its members can
 * be read in any order. Serial bounds, view strings and masks describe the device's numbering. The
 * Edit, Visible and Default getters come in groups that share a setting name. The list getters
 * name the enum values the device accepts. The entry-side options are enabled here: entry signal,
 * entry type, and keyboard and access key on entry. The exit-side options are turned off.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMZ1_44Entry4 : IDeviceInfo
{
    /// <summary>
    /// MinSerialNumber and MaxSerialNumber both return 3, so the pair bounds a single value rather
    /// than a span, and NullMask ends with the same digit.
    /// </summary>
    public int MinSerialNumber
    {
        get
        {
            return 3;
        }
    }

    /// <summary>
    /// The display bounds are kept as eight-character strings, separate from the integer bounds, so
    /// changing one pair leaves the other unchanged.
    /// </summary>
    public string ViewMinSerialNumber
    {
        get
        {
            return "16200000";
        }
    }

    public int MaxSerialNumber
    {
        get
        {
            return 3;
        }
    }

    public string ViewMaxSerialNumber
    {
        get
        {
            return "16299997";
        }
    }

    /// <summary>
    /// HasChildrenDevice false agrees with MaxChildrenDevice 0 and with IsChildrenPanel false
    /// further down; the three describe the same absence of child devices.
    /// </summary>
    public bool HasChildrenDevice
    {
        get
        {
            return false;
        }
    }

    public int MaxChildrenDevice
    {
        get
        {
            return 0;
        }
    }

    public EDeviceMode Mode
    {
        get
        {
            return EDeviceMode.Entry;
        }
    }

    /// <summary>
    /// The bounds for devices without an address are 1 and 32 here, against 1 and 99 in the two
    /// exit classes of this document.
    /// </summary>
    public int MinCountNoAddressDevice
    {
        get
        {
            return 1;
        }
    }

    public int MaxCountNoAddressDevice
    {
        get
        {
            return 32;
        }
    }

    public string TypeString
    {
        get
        {
            return "am44in";
        }
    }

    /// <summary>
    /// Returns null, not an empty string, so readers of SensorType must handle a missing value.
    /// </summary>
    public string SensorType
    {
        get
        {
            return null;
        }
    }

    public string SvgSourse
    {
        get
        {
            return "ModuleEntry";
        }
    }

    /// <summary>
    /// "D8" has the form of the .NET standard format for eight zero-padded decimal digits, the same
    /// length as the view strings and NullMask. NullMask keeps X in four positions and ends with 3,
    /// the serial value above.
    /// </summary>
    public string Mask
    {
        get
        {
            return "D8";
        }
    }

    public string NullMask
    {
        get
        {
            return "162XXXX3";
        }
    }

    public bool EnabledState
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Entry signal and entry type are both editable, starting from Fire and Firefighter. The exit
    /// signal is not editable but still reports OnStart as its default.
    /// </summary>
    public bool EditEntrySignal
    {
        get
        {
            return true;
        }
    }

    public EEntryTypeSignal DefaultEntryTypeSignal
    {
        get
        {
            return EEntryTypeSignal.Fire;
        }
    }

    public bool EditTypeEntry
    {
        get
        {
            return true;
        }
    }

    public ETypeEntry DefaultTypeEntry
    {
        get
        {
            return ETypeEntry.Firefighter;
        }
    }

    public bool EditExitSignal
    {
        get
        {
            return false;
        }
    }

    public EExitTypeSignal DefaultExitTypeSignal
    {
        get
        {
            return EExitTypeSignal.OnStart;
        }
    }

    public bool EditDeviceActive
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Device activity is editable but starts as false.
    /// </summary>
    public bool DefaultDeviceActive
    {
        get
        {
            return false;
        }
    }

    public bool VisibleAutoRearm
    {
        get
        {
            return true;
        }
    }

    public bool DefaultAutoRearm
    {
        get
        {
            return false;
        }
    }

    public bool VisibleResetShl
    {
        get
        {
            return true;
        }
    }

    public bool VisibleInvertAlarm
    {
        get
        {
            return true;
        }
    }

    public bool VisibleDeviceBreak
    {
        get
        {
            return true;
        }
    }

    public bool VisibleDeviceShort
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// DefaultAlarm Fire2 is one of the two values listed by AlarmResponseModes at the end of the
    /// class, so the default is among the offered modes.
    /// </summary>
    public bool VisibleEditAlarm
    {
        get
        {
            return true;
        }
    }

    public bool EditDeviceAlarm
    {
        get
        {
            return true;
        }
    }

    public EAlarm DefaultAlarm
    {
        get
        {
            return EAlarm.Fire2;
        }
    }

    /// <summary>
    /// Active time and the NoFailure group are all hidden with false defaults here, while the exit
    /// classes show them.
    /// </summary>
    public bool VisibleActiveTime
    {
        get
        {
            return false;
        }
    }

    public bool VisibleNoFailureIfOff
    {
        get
        {
            return false;
        }
    }

    public bool DefaultNoFailureIfOff
    {
        get
        {
            return false;
        }
    }

    public bool VisibleNoFailureIfOn
    {
        get
        {
            return false;
        }
    }

    public bool EditNoFailureIfOn
    {
        get
        {
            return false;
        }
    }

    public bool DefaultNoFailureIfOn
    {
        get
        {
            return false;
        }
    }

    public bool VisibleNoFailureIfZoneAlarm
    {
        get
        {
            return false;
        }
    }

    public bool VisibleAlarmAfterBad
    {
        get
        {
            return true;
        }
    }

    public bool DefaultEnableAlarmAfterBad
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// No check is requested for ray A or ray C, yet dragging into either ray is allowed, as is
    /// dropping into the general group.
    /// </summary>
    public bool IsNeedCheckDeviceInRayA
    {
        get
        {
            return false;
        }
    }

    public bool DragDeviceInRayA
    {
        get
        {
            return true;
        }
    }

    public bool IsNeedCheckDeviceInRayC
    {
        get
        {
            return false;
        }
    }

    public bool DragDeviceInRayC
    {
        get
        {
            return true;
        }
    }

    public bool DropDeviceInGeneralGroup
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Keyboard and access-key flags are true for entry and failure use and false for exit and
    /// power use.
    /// </summary>
    public bool EntryKeyboardDevice
    {
        get
        {
            return true;
        }
    }

    public bool EntryAccessKeyDevice
    {
        get
        {
            return true;
        }
    }

    public bool ExitKeyboardDevice
    {
        get
        {
            return false;
        }
    }

    public bool ExitAccessKeyDevice
    {
        get
        {
            return false;
        }
    }

    public bool PowerKeyboardDevice
    {
        get
        {
            return false;
        }
    }

    public bool FailureKeyboardDevice
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns a new empty list on each read, so the device offers no exit modes, and anything a
    /// caller adds is not seen by later reads.
    /// </summary>
    public List<EExitMode> ExitModes
    {
        get
        {
            return new List<EExitMode>();
        }
    }

    /// <summary>
    /// 255 is the largest value a byte can hold.
    /// </summary>
    public int MaxAddress
    {
        get
        {
            return 255;
        }
    }

    public bool BlockedRay
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMZ1_44Entry4; each list getter
    /// builds a fresh one-element list per call.
    /// </summary>
    public List<EDeviceType> DeviceTypes
    {
        get
        {
            return new List<EDeviceType>
            {
                EDeviceType.AMZ1_44Entry4
            };
        }
    }

    public List<EDeviceType> UnknownDeviceTypes
    {
        get
        {
            return new List<EDeviceType>
            {
                EDeviceType.AMZ1_44Entry4
            };
        }
    }

    public EDeviceType ExDeviceType
    {
        get
        {
            return EDeviceType.AMZ1_44Entry4;
        }
    }

    /// <summary>
    /// Checking of addressless devices is requested here, unlike in both exit classes.
    /// </summary>
    public bool IsNeedCheckNoAddressDevice
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Fire temperature minimum, maximum and default are all 0, leaving no range.
    /// </summary>
    public int MinTempFire
    {
        get
        {
            return 0;
        }
    }

    public int MaxTempFire
    {
        get
        {
            return 0;
        }
    }

    public int TempFireDefault
    {
        get
        {
            return 0;
        }
    }

    public bool EditNoBadNet
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The literal 0 converts to byte implicitly because it is a constant within byte's range.
    /// </summary>
    public byte SubType
    {
        get
        {
            return 0;
        }
    }

    public bool IsChildrenPanel
    {
        get
        {
            return false;
        }
    }

    public bool NeedsDeviceType
    {
        get
        {
            return false;
        }
    }

    public bool CanEditDescription
    {
        get
        {
            return true;
        }
    }

    public bool IsSerialNumberEditable
    {
        get
        {
            return false;
        }
    }

    public bool IsChildrenReadOnly
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The m suffix makes this a decimal literal, and 0.0m keeps one decimal place of scale.
    /// </summary>
    public decimal ConsumptionValue
    {
        get
        {
            return 0.0m;
        }
    }

    public bool EditOnPowerOff
    {
        get
        {
            return false;
        }
    }

    public bool EditPreDust
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Flow, LED and mode settings are fixed: Fast compensation, zero flow values, LED not off,
    /// both mode edits disabled and light mode Off.
    /// </summary>
    public ESlowComp SlowComp
    {
        get
        {
            return ESlowComp.Fast;
        }
    }

    public int MaxFlowRate
    {
        get
        {
            return 0;
        }
    }

    public double MaxFlowSensitivity
    {
        get
        {
            return 0.0;
        }
    }

    public bool InternalLedOff
    {
        get
        {
            return false;
        }
    }

    public bool NeedsPowerOnAndActiveModeValidation
    {
        get
        {
            return false;
        }
    }

    public bool EditActiveMode
    {
        get
        {
            return false;
        }
    }

    public bool EditPassiveMode
    {
        get
        {
            return false;
        }
    }

    public ELightMode DefaultLightMode
    {
        get
        {
            return ELightMode.Off;
        }
    }

    /// <summary>
    /// Lists None and then Fire2, in a new list on each read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes
    {
        get
        {
            return new List<EAlarm>
            {
                EAlarm.None,
                EAlarm.Fire2
            };
        }
    }
}
