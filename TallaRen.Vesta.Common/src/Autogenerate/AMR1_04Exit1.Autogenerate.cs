/*
 * Supplies constant IDeviceInfo values for an exit kind that shares AMR1_04's displayed range
 * 16100000 to 16199999 and shows the ModuleExit image. It has no children and allows from 1 up to
 * 99 no-address devices. Its members carry no state, and each list property creates a fresh list
 * per read. It is the only one of the three kinds that asks for power-on and active-mode
 * validation.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMR1_04Exit1 : IDeviceInfo
{
    /// <summary>
    /// The numeric bounds are 0, while the View strings show 16100000 and 16199999. A comparison
    /// against MinSerialNumber and MaxSerialNumber therefore sees 0 to 0, and only the displayed
    /// text carries the range.
    /// </summary>
    public int MinSerialNumber => 0;
    public string ViewMinSerialNumber => "16100000";
    public int MaxSerialNumber => 0;
    public string ViewMaxSerialNumber => "16199999";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    /// <summary>
    /// The count of no-address devices may run from 1 to 99, whereas AMK_DC fixes it at 1.
    /// </summary>
    public int MinCountNoAddressDevice => 1;
    public int MaxCountNoAddressDevice => 99;
    public string TypeString => "am04";
    public string SensorType => null;
    public string SvgSourse => "ModuleExit";
    public string Mask => "D8";
    /// <summary>
    /// NullMask ends in a literal 0 instead of X, unlike AMR1_04's 161XXXXX.
    /// </summary>
    public string NullMask => "161XXXX0";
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
    /// <summary>
    /// NoFailureIfOff is shown and on by default. NoFailureIfOn also defaults to true but is
    /// neither shown nor editable.
    /// </summary>
    public bool VisibleNoFailureIfOff => true;
    public bool DefaultNoFailureIfOff => true;
    public bool VisibleNoFailureIfOn => false;
    public bool EditNoFailureIfOn => false;
    public bool DefaultNoFailureIfOn => true;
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
    /// Only Off and On are offered, without the Blink mode that AMK_DC includes.
    /// </summary>
    public List<EExitMode> ExitModes => new(){EExitMode.Off, EExitMode.On};
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    public List<EDeviceType> DeviceTypes => new(){EDeviceType.AMR1_04Exit1};
    public List<EDeviceType> UnknownDeviceTypes => new(){EDeviceType.AMR1_04Exit1};
    public EDeviceType ExDeviceType => EDeviceType.AMR1_04Exit1;
    public bool IsNeedCheckNoAddressDevice => false;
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
    public bool EditOnPowerOff => true;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    /// <summary>
    /// Only this kind of the three sets this flag to true.
    /// </summary>
    public bool NeedsPowerOnAndActiveModeValidation => true;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    public List<EAlarm> AlarmResponseModes => new(){EAlarm.None, EAlarm.Fire2};
}
