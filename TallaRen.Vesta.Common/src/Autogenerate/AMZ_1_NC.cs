// ReSharper disable All

using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    // ReSharper disable once InconsistentNaming
    public sealed class AMZ_1_NC : IDeviceInfo
    {
        /// <summary>
        /// Describes one device kind through IDeviceInfo, with each property an expression body
        /// returning a constant, so instances keep no state and answer alike. Unlike the two
        /// AMZ1_80 kinds, it uses a real eight-digit serial range, fixes device activity on, checks
        /// no-address devices, marks itself a children panel, and allows a second alarm response.
        /// The List properties allocate a new list on each read, so changes by one caller stay
        /// local to that copy.
        /// </summary>
        public int MinSerialNumber => 11500000;
        public string ViewMinSerialNumber => "11500000";
        /// <summary>
        /// Inclusive range 11500000 to 11999999 spans 11999999 - 11500000 + 1 = 500000 serial
        /// numbers, and the View strings hold the same digits as text.
        /// </summary>
        public int MaxSerialNumber => 11999999;
        public string ViewMaxSerialNumber => "11999999";
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Entry;
    
        public int MinCountNoAddressDevice => 1;
        /// <summary>
        /// The no-address device count goes from 1 to 20, and IsNeedCheckNoAddressDevice is true
        /// for this kind, unlike the AMZ1_80 kinds.
        /// </summary>
        public int MaxCountNoAddressDevice => 20;
        public string TypeString => "amtsh";
        public string SensorType => null;
        public string SvgSourse => "Module";
        public string Mask => "D8";
        public string NullMask => "11XXXXXX";
        public bool EnabledState => true;
        public bool EditEntrySignal => true;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
        public bool EditTypeEntry => true;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        /// <summary>
        /// Editing is off and the default is true, so device activity stays on for callers that
        /// honour the edit flag.
        /// </summary>
        public bool EditDeviceActive => false;
        public bool DefaultDeviceActive => true;
        public bool VisibleAutoRearm => true;
        public bool DefaultAutoRearm => false;
        public bool VisibleResetShl => true;
        public bool VisibleInvertAlarm => true;
        public bool VisibleDeviceBreak => true;
        public bool VisibleDeviceShort => true;
        public bool VisibleEditAlarm => true;
        /// <summary>
        /// Alarm editing is on, and the choices are bounded by AlarmResponseModes, which starts at
        /// DefaultAlarm None.
        /// </summary>
        public bool EditDeviceAlarm => true;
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
        /// The empty initializer gives a new list with Count 0 on every read.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>() { };
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all carry AMZ_1_NC alone.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.AMZ_1_NC };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.AMZ_1_NC };
        public EDeviceType ExDeviceType => EDeviceType.AMZ_1_NC;
        public bool IsNeedCheckNoAddressDevice => true;
        public int MinTempFire => 0;
        public int MaxTempFire => 0;
        public int TempFireDefault => 0;
        public bool EditNoBadNet => false;
        public byte SubType => 0;
        /// <summary>
        /// Set true even though HasChildrenDevice is false and MaxChildrenDevice is 0.
        /// </summary>
        public bool IsChildrenPanel => true;
        public bool NeedsDeviceType => false;
        public bool CanEditDescription => true;
        public bool IsSerialNumberEditable => false;
        public bool IsChildrenReadOnly => false;
        /// <summary>
        /// A decimal literal of 4.0, the only non-zero ConsumptionValue among the three kinds
        /// shown.
        /// </summary>
        public decimal ConsumptionValue => 4.0M;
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
        /// Two entries, None first and Fire2 second, so the default None is the first member and
        /// Fire2 is the one alternative.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
