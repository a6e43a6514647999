/*
 * Gives fixed IDeviceInfo values for the one kind of the three that may have child devices, up to
 * four of them. Every member is a constant expression with no state, so reads can happen in any
 * order, and the three list properties return a new instance each time. Several values are empty,
 * zero or null: the exit-mode list, MaxAddress and TypeString. It also differs in requiring a
 * device type and forbidding description edits.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMR1_04 : IDeviceInfo
{
    /// <summary>
    /// The range 16100000 to 16199999 covers 100000 numbers. AMR1_04Exit1 shows the same range in
    /// its View strings.
    /// </summary>
    public int MinSerialNumber => 16100000;
    public string ViewMinSerialNumber => "16100000";
    public int MaxSerialNumber => 16199999;
    public string ViewMaxSerialNumber => "16199999";
    /// <summary>
    /// Children are allowed, at most 4, and NeedsDeviceType further down is true for this kind
    /// only.
    /// </summary>
    public bool HasChildrenDevice => true;
    public int MaxChildrenDevice => 4;
    public EDeviceMode Mode => EDeviceMode.None;
    /// <summary>
    /// Both no-address counts are 0, unlike the two other kinds, whose minimum is 1.
    /// </summary>
    public int MinCountNoAddressDevice => 0;
    public int MaxCountNoAddressDevice => 0;
    public string TypeString => null;
    public string SensorType => null;
    public string SvgSourse => "Module";
    /// <summary>
    /// Mask has nine characters while NullMask has eight, so the two strings are not the same
    /// length.
    /// </summary>
    public string Mask => "########X";
    public string NullMask => "161XXXXX";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    /// <summary>
    /// Device activity is editable here and off by default, whereas AMK_DC fixes it on.
    /// </summary>
    public bool EditDeviceActive => true;
    public bool DefaultDeviceActive => false;
    public bool VisibleAutoRearm => true;
    public bool DefaultAutoRearm => false;
    public bool VisibleResetShl => true;
    public bool VisibleInvertAlarm => true;
    public bool VisibleDeviceBreak => false;
    public bool VisibleDeviceShort => false;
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
    /// The list is empty, not null, so callers can loop over it without a null check and simply get
    /// no modes.
    /// </summary>
    public List<EExitMode> ExitModes => new();
    public int MaxAddress => 0;
    public bool BlockedRay => true;
    public List<EDeviceType> DeviceTypes => new(){EDeviceType.AMR1_04};
    public List<EDeviceType> UnknownDeviceTypes => new(){EDeviceType.AMR1_04};
    public EDeviceType ExDeviceType => EDeviceType.AMR1_04;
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
    /// This is the only nonzero consumption among the three kinds.
    /// </summary>
    public decimal ConsumptionValue => 7.0m;
    public bool EditOnPowerOff => true;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    /// <summary>
    /// Active and passive modes are both locked here, while the other two kinds allow editing them.
    /// </summary>
    public bool EditActiveMode => false;
    public bool EditPassiveMode => false;
    public ELightMode DefaultLightMode => ELightMode.Off;
    public List<EAlarm> AlarmResponseModes => new(){EAlarm.None, EAlarm.Fire2};
}
