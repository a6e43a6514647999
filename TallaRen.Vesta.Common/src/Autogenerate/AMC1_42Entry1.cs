/*
 * Describes the AMC1_42Entry1 device type as constant IDeviceInfo values, with Mode Entry and
 * TypeString "am42in". It matches AMC1_42Entry2 in every member except the serial number values (0
 * here, 1 there), the last character of NullMask and the three device type members. Compared with
 * AMC1_42, it has no children, allows 1 to 10 no-address devices and a MaxAddress of 255. It also
 * shows break and short settings, checks placement in both rays and draws no power.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMC1_42Entry1 : IDeviceInfo
{
    /// <summary>
    /// Min and max are both 0, a single value. The View strings hold "15900000", the same text as
    /// AMC1_42's lower bound, and do not follow these numbers.
    /// </summary>
    public int MinSerialNumber => 0;
    public string ViewMinSerialNumber => "15900000";
    public int MaxSerialNumber => 0;
    public string ViewMaxSerialNumber => "15900000";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Entry;

    /// <summary>
    /// Lower bound 1 and upper bound 10, where AMC1_42 gives 0 and 0.
    /// </summary>
    public int MinCountNoAddressDevice => 1;

    public int MaxCountNoAddressDevice => 10;
    public string TypeString => "am42in";
    public string SensorType => null;
    public string SvgSourse => "ModuleEntry";
    public string Mask => "D8";
    /// <summary>
    /// Differs from AMC1_42Entry2's NullMask only in the final character: 0 here and 1 there,
    /// matching each class's serial number value.
    /// </summary>
    public string NullMask => "159XXXX0";
    public bool EnabledState => true;
    public bool EditEntrySignal => true;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
    public bool EditTypeEntry => true;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
    /// <summary>
    /// The exit signal cannot be edited here, unlike on AMC1_42, yet DefaultExitTypeSignal still
    /// returns OnStart.
    /// </summary>
    public bool EditExitSignal => false;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

    public bool EditDeviceActive => true;

    public bool DefaultDeviceActive => false;

    public bool VisibleAutoRearm => true;

    public bool DefaultAutoRearm => false;

    public bool VisibleResetShl => true;

    public bool VisibleInvertAlarm => true;

    /// <summary>
    /// Break and short settings are shown here but hidden on AMC1_42.
    /// </summary>
    public bool VisibleDeviceBreak => true;

    public bool VisibleDeviceShort => true;

    public bool VisibleEditAlarm => true;

    public bool EditDeviceAlarm => false;

    public EAlarm DefaultAlarm => EAlarm.None;

    public bool VisibleActiveTime => false;

    public bool VisibleNoFailureIfOff => false;

    public bool DefaultNoFailureIfOff => false;

    public bool VisibleNoFailureIfOn => false;

    public bool EditNoFailureIfOn => false;
    public bool DefaultNoFailureIfOn => false;

    public bool VisibleNoFailureIfZoneAlarm => false;

    public bool VisibleAlarmAfterBad => true;

    public bool DefaultEnableAlarmAfterBad => false;

    /// <summary>
    /// Both ray checks return true here, whereas AMC1_42 returns false for both and also false for
    /// DragDeviceInRayC.
    /// </summary>
    public bool IsNeedCheckDeviceInRayA => true;

    public bool DragDeviceInRayA => true;

    public bool IsNeedCheckDeviceInRayC => true;

    public bool DragDeviceInRayC => true;

    public bool DropDeviceInGeneralGroup => true;

    public bool EntryKeyboardDevice => true;

    public bool EntryAccessKeyDevice => true;

    public bool ExitKeyboardDevice => false;

    public bool ExitAccessKeyDevice => false;

    public bool PowerKeyboardDevice => false;

    public bool FailureKeyboardDevice => true;

    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    public List<EDeviceType> DeviceTypes => [EDeviceType.AMC1_42Entry1];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMC1_42Entry1];

    public EDeviceType ExDeviceType => EDeviceType.AMC1_42Entry1;
    public bool IsNeedCheckNoAddressDevice => false;

    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    public byte SubType => 0;

    public bool IsChildrenPanel => false;

    /// <summary>
    /// NeedsDeviceType and CanEditDescription are the reverse of AMC1_42's values.
    /// </summary>
    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    /// <summary>
    /// Zero draw here, against 7.0 on AMC1_42.
    /// </summary>
    public decimal ConsumptionValue => 0.0M;

    public bool EditOnPowerOff => false;

    public bool EditPreDust => false;

    public ESlowComp SlowComp => ESlowComp.Fast;

    public int MaxFlowRate => 0;

    public double MaxFlowSensitivity => 0;

    public bool InternalLedOff => false;

    public bool NeedsPowerOnAndActiveModeValidation => false;

    public bool EditActiveMode => false;

    public bool EditPassiveMode => false;

    public ELightMode DefaultLightMode => ELightMode.Off;

    /// <summary>
    /// Only None, which is also DefaultAlarm. A new single-item list is built on each read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None];
}
