/*
 * Gives the constant settings of the AMC_22_A device type through IDeviceInfo; there are no
 * fields, so all instances report the same values. Two device type enums, AMC_22_A and AMK_DC,
 * share this one descriptor, with AMC_22_A as its sole ExDeviceType. Callers use the flags to
 * decide what to show, what may be edited and which defaults apply. Every list it hands out is
 * built anew on each read.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

public sealed class AMC_22_A : IDeviceInfo
{
    public int MinSerialNumber => 15000000;
    public string ViewMinSerialNumber => "15000000";
    /// <summary>
    /// Serials run from 15000000 to 15479999, so every number in the range begins with the digits
    /// 15.
    /// </summary>
    public int MaxSerialNumber => 15479999;
    public string ViewMaxSerialNumber => "15479999";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    public int MinCountNoAddressDevice => 1;
    /// <summary>
    /// Minimum and maximum are both 1, so a no-address group holds exactly one such device, unlike
    /// the 1 to 99 of the other descriptors.
    /// </summary>
    public int MaxCountNoAddressDevice => 1;
    public string TypeString => "amk";
    public string SensorType => default;
    public string SvgSourse => "Module";
    public string Mask => "D8";
    /// <summary>
    /// The prefix 15 followed by six X characters covers the leading digits that every serial in
    /// the range shares.
    /// </summary>
    public string NullMask => "15XXXXXX";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    /// <summary>
    /// Entry signal and entry type are locked, so Fire and Firefighter always apply.
    /// </summary>
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    /// <summary>
    /// Active state cannot be edited and defaults to true, so it stays on.
    /// </summary>
    public bool EditDeviceActive => false;
    public bool DefaultDeviceActive => true;
    public bool VisibleAutoRearm => false;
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
    /// Only Off and On are offered, without Blink.
    /// </summary>
    public List<EExitMode> ExitModes => new() { EExitMode.Off, EExitMode.On };
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// Both lists hold the same two types in the same order, so either enum value maps back to this
    /// descriptor.
    /// </summary>
    public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC_22_A, EDeviceType.AMK_DC };
    public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC_22_A, EDeviceType.AMK_DC };
    /// <summary>
    /// Only AMC_22_A is given here, even though DeviceTypes also names AMK_DC.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.AMC_22_A;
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
    /// Consumption of 1.5, held as a decimal so the value stays exact.
    /// </summary>
    public decimal ConsumptionValue => 1.5m;
    /// <summary>
    /// Power-off editing is allowed here, as in AMC1_42Exit2 but not in AMC_11_3.
    /// </summary>
    public bool EditOnPowerOff => true;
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
    /// None is listed first and matches DefaultAlarm; Fire2 is the only other response.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
}
