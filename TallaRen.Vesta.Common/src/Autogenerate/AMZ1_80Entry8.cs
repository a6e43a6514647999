// ReSharper disable All

using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    // ReSharper disable once InconsistentNaming
    public sealed class AMZ1_80Entry8 : IDeviceInfo
    {
        /// <summary>
        /// Describes one device kind through IDeviceInfo as constant, stateless properties that
        /// callers read for limits, defaults and flags. Its values match AMZ1_80Entry7 apart from
        /// MinSerialNumber and MaxSerialNumber of 7, a NullMask whose last character is 7, and the
        /// enum member AMZ1_80Entry8 in the three type properties. The List properties create a new
        /// list on each read, so one caller's changes never reach another.
        /// </summary>
        public int MinSerialNumber => 7;
        public string ViewMinSerialNumber => "16000000";
        /// <summary>
        /// Min and max both equal 7, which leaves a one-value range if compared inclusively; the
        /// View strings beside them are the same text as in AMZ1_80Entry7 and are not derived from
        /// these numbers.
        /// </summary>
        public int MaxSerialNumber => 7;
        public string ViewMaxSerialNumber => "16099999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Entry;
    
        /// <summary>
        /// The no-address device count runs from 1 to 10 when read as inclusive bounds, and
        /// IsNeedCheckNoAddressDevice below is false for this kind.
        /// </summary>
        public int MinCountNoAddressDevice => 1;
        public int MaxCountNoAddressDevice => 10;
        public string TypeString => "am80";
        public string SensorType => null;
        public string SvgSourse => "ModuleEntry";
        public string Mask => "D8";
        public string NullMask => "160XXXX7";
        public bool EnabledState => true;
        public bool EditEntrySignal => true;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
        public bool EditTypeEntry => true;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        /// <summary>
        /// Device activity is editable and starts false, unlike AMZ_1_NC, where editing is off and
        /// the default is true.
        /// </summary>
        public bool EditDeviceActive => true;
        public bool DefaultDeviceActive => false;
        public bool VisibleAutoRearm => true;
        public bool DefaultAutoRearm => false;
        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => true;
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
        /// <summary>
        /// An empty initializer, so each read yields a new list with Count 0, which matches the
        /// exit signal editing being off above.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>() { };
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// All three type properties name AMZ1_80Entry8 only, so each list here has exactly one
        /// element.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.AMZ1_80Entry8 };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.AMZ1_80Entry8 };
        public EDeviceType ExDeviceType => EDeviceType.AMZ1_80Entry8;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// The fire temperature minimum, maximum and default are all 0, so this range holds the
        /// single value 0.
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
        /// <summary>
        /// A decimal zero; the M suffix keeps the literal exact.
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
        /// Contains only EAlarm.None, which is also DefaultAlarm, so the default lies inside the
        /// list of allowed responses.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>() { EAlarm.None };
    }
}
