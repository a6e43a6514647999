/*
 * Supplies the fixed settings of the AMC_11_3 device type through IDeviceInfo, with every property
 * a constant and no instance state. Its numeric serial bounds, 13500000 and 13599999, match their
 * display strings digit for digit. Other code reads the flags and defaults to shape how such
 * devices are shown, edited and checked. Each list property returns a newly built List on every
 * read, so changes to it stay with the caller.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

public sealed class AMC_11_3 : IDeviceInfo
{
    public int MinSerialNumber => 13500000;
    public string ViewMinSerialNumber => "13500000";
    public int MaxSerialNumber => 13599999;
    public string ViewMaxSerialNumber => "13599999";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    /// <summary>
    /// A no-address group may count from 1 up to 99 of these devices.
    /// </summary>
    public int MinCountNoAddressDevice => 1;
    public int MaxCountNoAddressDevice => 99;
    public string TypeString => "amu";
    public string SensorType => default;
    public string SvgSourse => "Module";
    public string Mask => "D8";
    /// <summary>
    /// The prefix 135 followed by five X characters lines up with the serial range, whose numbers
    /// all share their first three digits, 135, and differ only in the last five.
    /// </summary>
    public string NullMask => "135XXXXX";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    /// <summary>
    /// Entry signal and entry type cannot be edited, so Failure and Defect are the values that
    /// apply.
    /// </summary>
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Defect;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    /// <summary>
    /// Active state cannot be edited and defaults to true, so it stays on.
    /// </summary>
    public bool EditDeviceActive => false;
    public bool DefaultDeviceActive => true;
    /// <summary>
    /// Auto-rearm is shown for this type but starts off false.
    /// </summary>
    public bool VisibleAutoRearm => true;
    public bool DefaultAutoRearm => false;
    public bool VisibleResetShl => false;
    public bool VisibleInvertAlarm => true;
    public bool VisibleDeviceBreak => false;
    public bool VisibleDeviceShort => false;
    public bool VisibleEditAlarm => true;
    public bool EditDeviceAlarm => false;
    public EAlarm DefaultAlarm => EAlarm.None;
    public bool VisibleActiveTime => true;
    public bool VisibleNoFailureIfOff => true;
    public bool DefaultNoFailureIfOff => false;
    public bool VisibleNoFailureIfOn => true;
    public bool EditNoFailureIfOn => true;
    public bool DefaultNoFailureIfOn => false;
    public bool VisibleNoFailureIfZoneAlarm => true;
    public bool VisibleAlarmAfterBad => false;
    public bool DefaultEnableAlarmAfterBad => false;
    public bool IsNeedCheckDeviceInRayA => false;
    public bool DragDeviceInRayA => false;
    public bool IsNeedCheckDeviceInRayC => false;
    public bool DragDeviceInRayC => false;
    public bool DropDeviceInGeneralGroup => true;
    public bool EntryKeyboardDevice => false;
    public bool EntryAccessKeyDevice => false;
    public bool ExitKeyboardDevice => true;
    public bool ExitAccessKeyDevice => true;
    public bool PowerKeyboardDevice => false;
    public bool FailureKeyboardDevice => false;
    /// <summary>
    /// Adds Blink to the Off and On modes that the other two descriptors offer.
    /// </summary>
    public List<EExitMode> ExitModes => new() { EExitMode.Off, EExitMode.On, EExitMode.Blink };
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC_11_3 };
    public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC_11_3 };
    public EDeviceType ExDeviceType => EDeviceType.AMC_11_3;
    public bool IsNeedCheckNoAddressDevice => false;
    public int MinTempFire => 0;
    public int MaxTempFire => 0;
    public int TempFireDefault => 0;
    public bool EditNoBadNet => false;
    public byte SubType => 0;
    public bool IsChildrenPanel => true;
    public bool NeedsDeviceType => false;
    public bool CanEditDescription => true;
    public bool IsSerialNumberEditable => false;
    public bool IsChildrenReadOnly => false;
    /// <summary>
    /// The m suffix makes this a decimal, matching the declared type, with a value of 2.0.
    /// </summary>
    public decimal ConsumptionValue => 2.0m;
    /// <summary>
    /// Power-off editing is disabled here, while the other two descriptors allow it.
    /// </summary>
    public bool EditOnPowerOff => false;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    /// <summary>
    /// Two alarm responses are offered, and None matches DefaultAlarm.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
}
