/*
 * Describes one device kind to callers of IDeviceInfo through fixed, expression-bodied properties,
 * with no fields and no state, so an instance can be read in any order and any number of times.
 * Every getter returns a constant except the List properties, whose collection expressions build a
 * new List on each read; a caller that changes one returned list does not change what the next
 * read returns. DisplayScript6 and DisplayScript7 repeat these members and differ only in the
 * serial number pair, the last character of NullMask and the EDeviceType they return.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class DisplayScript5 : IDeviceInfo
{
    #region IDevice interface implementation
    /// <summary>
    /// MinSerialNumber and MaxSerialNumber both return 4, so the pair bounds a single value, 4 to
    /// 4; the same digit is the last character of NullMask.
    /// </summary>
    public int MinSerialNumber => 4;

    /// <summary>
    /// The displayed bounds are string literals and are not formatted from the int bounds; 15500000
    /// and 15599999 share the 155 prefix that also opens NullMask.
    /// </summary>
    public string ViewMinSerialNumber => "15500000";

    public int MaxSerialNumber => 4;

    public string ViewMaxSerialNumber => "15599999";

    public bool HasChildrenDevice => false;

    public int MaxChildrenDevice => 0;

    public EDeviceMode Mode => EDeviceMode.Exit;

    public int MinCountNoAddressDevice => 0;

    public int MaxCountNoAddressDevice => 0;
   
    public string TypeString => "aso";

    /// <summary>
    /// Returns null, not an empty string, so any reader that dereferences SensorType needs a null
    /// check.
    /// </summary>
    public string SensorType => null;

    public string SvgSourse => "SignBoard";

    public string Mask => "D8";

    public string NullMask => "155XXXX4";

    public bool EnabledState => true;
    
    public bool EditEntrySignal => false;

    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

    public bool EditTypeEntry => false;

    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

    public bool EditExitSignal => true;

    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

    public bool EditDeviceActive => true;

    public bool DefaultDeviceActive => false;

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

    public bool VisibleNoFailureIfOff => false;

    public bool DefaultNoFailureIfOff => false;

    public bool VisibleNoFailureIfOn => false;
    
    public bool EditNoFailureIfOn => false;

    public bool DefaultNoFailureIfOn => false;

    public bool VisibleNoFailureIfZoneAlarm => false;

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

    public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// DeviceTypes and UnknownDeviceTypes each hold the one entry DisplayScript5, the same value
    /// ExDeviceType returns.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.DisplayScript5];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.DisplayScript5];

    public EDeviceType ExDeviceType => EDeviceType.DisplayScript5;

    public bool IsNeedCheckNoAddressDevice => false;

    /// <summary>
    /// The fire temperature minimum, maximum and default are all 0, as are MaxFlowRate and
    /// MaxFlowSensitivity further down.
    /// </summary>
    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;
    
    public byte SubType => 0;

    public bool IsChildrenPanel => false;

    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    public decimal ConsumptionValue => 0.0m;

    public bool EditOnPowerOff => false;

    public bool EditPreDust => false;

    public ESlowComp SlowComp => ESlowComp.Fast;

    public int MaxFlowRate => 0;

    public double MaxFlowSensitivity => 0;

    public bool InternalLedOff => false;

    public bool NeedsPowerOnAndActiveModeValidation => false;

    public bool EditActiveMode => true;

    public bool EditPassiveMode => true;

    public ELightMode DefaultLightMode  => ELightMode.Off;

    /// <summary>
    /// Two responses are listed, and the first, EAlarm.None, equals DefaultAlarm.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
 
    #endregion IDevice interface implementation
}
