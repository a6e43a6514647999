/*
 * Describes one device type to the rest of the program through IDeviceInfo. Every property returns
 * a constant, so an instance holds no state and any two instances answer alike. Other code reads
 * these flags and defaults to decide which settings a user sees or may edit, and what a newly
 * added device starts with. Each list-valued property builds a new List on every read, so a caller
 * that changes a returned list never alters what the next caller gets.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;

public sealed class AMC1_42Exit2 : IDeviceInfo
{
    public int MinSerialNumber => 5;
    public string ViewMinSerialNumber => "15900000";
    public int MaxSerialNumber => 5;
    public string ViewMaxSerialNumber => "15900000";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    public int MinCountNoAddressDevice => 1;
    public int MaxCountNoAddressDevice => 99;
    public string TypeString => "am42out";
    /// <summary>
    /// The default of a string is null, so this type reports no sensor type.
    /// </summary>
    public string SensorType => default;
    public string SvgSourse => "ModuleExit";
    public string Mask => "D8";
    public string NullMask => "159XXXX5";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    /// <summary>
    /// Active state is editable here and starts off false, unlike AMC_11_3 and AMC_22_A below,
    /// which fix it at true.
    /// </summary>
    public bool EditDeviceActive => true;
    public bool DefaultDeviceActive => false;
    public bool VisibleAutoRearm => false;
    public bool DefaultAutoRearm => false;
    public bool VisibleResetShl => false;
    public bool VisibleInvertAlarm => true;
    public bool VisibleDeviceBreak => false;
    public bool VisibleDeviceShort => false;
    public bool VisibleEditAlarm => true;
    /// <summary>
    /// Alarm editing is off, so the alarm stays at None, which is also the first entry of
    /// AlarmResponseModes.
    /// </summary>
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
    /// Only Off and On are offered, without the Blink entry that AMC_11_3 lists.
    /// </summary>
    public List<EExitMode> ExitModes => new() { EExitMode.Off, EExitMode.On };
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name the same single type.
    /// </summary>
    public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC1_42Exit2 };
    public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC1_42Exit2 };
    public EDeviceType ExDeviceType => EDeviceType.AMC1_42Exit2;
    public bool IsNeedCheckNoAddressDevice => false;
    /// <summary>
    /// Minimum, maximum and default fire temperature are all 0, so the range holds only that one
    /// value.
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
    public bool EditOnPowerOff => true;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    /// <summary>
    /// True here, while AMC_11_3 and AMC_22_A in this document return false.
    /// </summary>
    public bool NeedsPowerOnAndActiveModeValidation => true;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };

    /// <summary>
    /// Nothing to set up, since the class has no fields.
    /// </summary>
    public AMC1_42Exit2()
    {
        
    }
}
