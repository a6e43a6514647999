/*
 * Supplies fixed configuration for the AMZ1_44Exit2 device type through IDeviceInfo, as getters
 * that return literals or fresh lists, so instances hold no state and reads need no order. Its
 * values match AMZ1_44Exit1 in this document except for serial number 5, the NullMask ending in 5,
 * and its enum value. It shares the exit modes, keyboard and access-key flags, addressless count
 * bounds of 1 to 99, and alarm list. Changing a shared value here without the same change in
 * AMZ1_44Exit1 makes the two exit devices report different settings.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMZ1_44Exit2 : IDeviceInfo
{
    /// <summary>
    /// Minimum and maximum serial numbers are both 5, a single value, matched by the last character
    /// of NullMask; the entry class uses 3 and Exit1 uses 4.
    /// </summary>
    public int MinSerialNumber
    {
        get
        {
            return 5;
        }
    }

    /// <summary>
    /// The display range strings are identical to those in the other two classes.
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
            return 5;
        }
    }

    public string ViewMaxSerialNumber
    {
        get
        {
            return "16299997";
        }
    }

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
            return EDeviceMode.Exit;
        }
    }

    public int MinCountNoAddressDevice
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// Addressless device count bounds are 1 and 99.
    /// </summary>
    public int MaxCountNoAddressDevice
    {
        get
        {
            return 99;
        }
    }

    /// <summary>
    /// TypeString and SvgSourse equal those of AMZ1_44Exit1, so only ExDeviceType and the serial
    /// values separate the two exit classes.
    /// </summary>
    public string TypeString
    {
        get
        {
            return "am44out";
        }
    }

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
            return "ModuleExit";
        }
    }

    /// <summary>
    /// "D8" has the form of the .NET format for eight zero-padded digits, the same length as
    /// NullMask, which has four X positions and ends with 5.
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
            return "162XXXX5";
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
    /// Entry signal and entry type are fixed at Fire and Firefighter because editing is off; the
    /// exit signal is editable with default OnStart.
    /// </summary>
    public bool EditEntrySignal
    {
        get
        {
            return false;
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
            return false;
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
            return true;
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

    public bool DefaultDeviceActive
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Auto rearm, the reset option, break and short are hidden, while invert alarm is shown.
    /// </summary>
    public bool VisibleAutoRearm
    {
        get
        {
            return false;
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
            return false;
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
            return false;
        }
    }

    public bool VisibleDeviceShort
    {
        get
        {
            return false;
        }
    }

    public bool VisibleEditAlarm
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The alarm stays visible but not editable, with default None.
    /// </summary>
    public bool EditDeviceAlarm
    {
        get
        {
            return false;
        }
    }

    public EAlarm DefaultAlarm
    {
        get
        {
            return EAlarm.None;
        }
    }

    /// <summary>
    /// Active time and the three NoFailure options are visible, NoFailureIfOn is editable, and both
    /// NoFailure defaults are false.
    /// </summary>
    public bool VisibleActiveTime
    {
        get
        {
            return true;
        }
    }

    public bool VisibleNoFailureIfOff
    {
        get
        {
            return true;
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
            return true;
        }
    }

    public bool EditNoFailureIfOn
    {
        get
        {
            return true;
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
            return true;
        }
    }

    /// <summary>
    /// Alarm after bad is hidden with a false default.
    /// </summary>
    public bool VisibleAlarmAfterBad
    {
        get
        {
            return false;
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
    /// Ray A and ray C accept no drag and request no check, while the general group accepts a drop.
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
            return false;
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
            return false;
        }
    }

    public bool DropDeviceInGeneralGroup
    {
        get
        {
            return true;
        }
    }

    public bool EntryKeyboardDevice
    {
        get
        {
            return false;
        }
    }

    public bool EntryAccessKeyDevice
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Exit keyboard and exit access key are true; entry, power and failure keyboard flags are
    /// false.
    /// </summary>
    public bool ExitKeyboardDevice
    {
        get
        {
            return true;
        }
    }

    public bool ExitAccessKeyDevice
    {
        get
        {
            return true;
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
            return false;
        }
    }

    /// <summary>
    /// Each read allocates a new list of Off, On and Blink, so callers may change it without
    /// affecting other reads.
    /// </summary>
    public List<EExitMode> ExitModes
    {
        get
        {
            return new List<EExitMode>
            {
                EExitMode.Off,
                EExitMode.On,
                EExitMode.Blink
            };
        }
    }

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
    /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMZ1_44Exit2.
    /// </summary>
    public List<EDeviceType> DeviceTypes
    {
        get
        {
            return new List<EDeviceType>
            {
                EDeviceType.AMZ1_44Exit2
            };
        }
    }

    public List<EDeviceType> UnknownDeviceTypes
    {
        get
        {
            return new List<EDeviceType>
            {
                EDeviceType.AMZ1_44Exit2
            };
        }
    }

    public EDeviceType ExDeviceType
    {
        get
        {
            return EDeviceType.AMZ1_44Exit2;
        }
    }

    /// <summary>
    /// Addressless devices are not checked, even though their count bounds are set above.
    /// </summary>
    public bool IsNeedCheckNoAddressDevice
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Fire temperature minimum, maximum and default are all 0.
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
    /// The constant 0 fits in a byte, so no cast is needed.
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
    /// Zero consumption, as a decimal with one place of scale.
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

    /// <summary>
    /// Both mode edits are enabled without power-on and active-mode validation.
    /// </summary>
    public bool EditActiveMode
    {
        get
        {
            return true;
        }
    }

    public bool EditPassiveMode
    {
        get
        {
            return true;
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
    /// Returns None and then Fire2 in a new list each time; DefaultAlarm None is the first of them.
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
