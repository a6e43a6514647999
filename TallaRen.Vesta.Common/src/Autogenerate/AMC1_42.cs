/*
 * Describes the AMC1_42 device type as fixed IDeviceInfo values. These cover its serial number
 * range, masks, which settings are shown or editable and their defaults, placement rules, power
 * draw and accepted alarm modes. Every member is an expression-bodied getter returning a constant,
 * so no state is kept and call order does not matter. Unlike AMC1_42Entry1 and AMC1_42Entry2, it
 * allows up to 6 children, has Mode None and reports a non-zero ConsumptionValue.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMC1_42 : IDeviceInfo
{
    /// <summary>
    /// Both bounds begin with 159, the same prefix NullMask starts with. The View strings repeat
    /// these numbers as text and are not derived from them, so a change to a bound must be copied
    /// into its string by hand.
    /// </summary>
    public int MinSerialNumber => 15900000;
    public string ViewMinSerialNumber => "15900000";
    public int MaxSerialNumber => 15999999;
    public string ViewMaxSerialNumber => "15999999";
    public bool HasChildrenDevice => true;
    /// <summary>
    /// Goes with HasChildrenDevice above. Both entry descriptors of this type return false and 0
    /// for the pair.
    /// </summary>
    public int MaxChildrenDevice => 6;
    public EDeviceMode Mode => EDeviceMode.None;

    public int MinCountNoAddressDevice => 0;

    /// <summary>
    /// Both no-address counts are 0 here, while the entry descriptors give 1 and 10.
    /// </summary>
    public int MaxCountNoAddressDevice => 0;
    public string TypeString => null;
    public string SensorType => null;
    public string SvgSourse => "Module";
    public string Mask => "########X";
    public string NullMask => "159XXXXX";
    public bool EnabledState => true;
    public bool EditEntrySignal => true;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
    public bool EditTypeEntry => true;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

    public bool EditDeviceActive => true;

    public bool DefaultDeviceActive => false;

    public bool VisibleAutoRearm => true;

    public bool DefaultAutoRearm => false;

    public bool VisibleResetShl => true;

    public bool VisibleInvertAlarm => true;

    public bool VisibleDeviceBreak => false;

    public bool VisibleDeviceShort => false;

    public bool VisibleEditAlarm => true;

    /// <summary>
    /// The alarm setting is visible but not editable, so DefaultAlarm None stays in force. None is
    /// also the first item of AlarmResponseModes.
    /// </summary>
    public bool EditDeviceAlarm => false;

    public EAlarm DefaultAlarm => EAlarm.None;

    public bool VisibleActiveTime => false;

    public bool VisibleNoFailureIfOff => false;

    public bool DefaultNoFailureIfOff => false;

    public bool VisibleNoFailureIfOn => false;

    public bool EditNoFailureIfOn => false;
    public bool DefaultNoFailureIfOn => false;

    public bool VisibleNoFailureIfZoneAlarm => false;

    public bool VisibleAlarmAfterBad => false;

    public bool DefaultEnableAlarmAfterBad => false;

    public bool IsNeedCheckDeviceInRayA => false;

    public bool DragDeviceInRayA => true;

    public bool IsNeedCheckDeviceInRayC => false;

    public bool DragDeviceInRayC => false;

    public bool DropDeviceInGeneralGroup => true;

    public bool EntryKeyboardDevice => true;

    public bool EntryAccessKeyDevice => true;

    public bool ExitKeyboardDevice => true;

    public bool ExitAccessKeyDevice => true;

    public bool PowerKeyboardDevice => false;

    public bool FailureKeyboardDevice => true;

    /// <summary>
    /// A collection expression inside an expression-bodied getter, so each read allocates a new
    /// empty list and changes to it are not seen by later reads.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    /// <summary>
    /// 0 here, against 255 on both entry descriptors.
    /// </summary>
    public int MaxAddress => 0;

    public bool BlockedRay => true;

    /// <summary>
    /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMC1_42 itself.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.AMC1_42];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMC1_42];

    public EDeviceType ExDeviceType => EDeviceType.AMC1_42;
    public bool IsNeedCheckNoAddressDevice => false;

    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    public byte SubType => 0;

    public bool IsChildrenPanel => false;

    public bool NeedsDeviceType => true;

    public bool CanEditDescription => false;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    /// <summary>
    /// Decimal literal 7.0; the entry descriptors return 0.0.
    /// </summary>
    public decimal ConsumptionValue => 7.0M;

    public bool EditOnPowerOff => true;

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
    /// Two modes, None and Fire2, where each entry descriptor lists only None. A fresh list is
    /// built on every read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
