/*
 * Describes the Vesta_ST detector to code that reads it through IDeviceInfo. Every member is an
 * expression-bodied getter that returns a constant, so the class holds no state and every instance
 * gives the same answers. The list properties build a new List on each read, so a caller that adds
 * to or clears one changes nothing seen by the next read. Its values match Vesta_T except for
 * SensorType, SvgSourse and ExDeviceType.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Автоматически сгенерированный класс с информацией об устройстве Vesta_ST
    /// </summary>
    public sealed class Vesta_ST : IDeviceInfo
    {
        /// <summary>
        /// Serial numbers are bounded by 1 and 60. ViewMinSerialNumber and ViewMaxSerialNumber
        /// repeat these bounds as text, so a change to either bound must be made in both forms.
        /// </summary>
        public int MinSerialNumber => 1;
        public string ViewMinSerialNumber => "1";
        public int MaxSerialNumber => 60;
        public string ViewMaxSerialNumber => "60";
        /// <summary>
        /// HasChildrenDevice is false and MaxChildrenDevice is 0, so both say that this detector
        /// takes no child devices.
        /// </summary>
        public bool HasChildrenDevice => false;
        public int MaxChildrenDevice => 0;
        public EDeviceMode Mode => EDeviceMode.Detector;
        /// <summary>
        /// Both no-address counts are 0, which gives an empty range, and IsNeedCheckNoAddressDevice
        /// below is false.
        /// </summary>
        public int MinCountNoAddressDevice => 0;
        public int MaxCountNoAddressDevice => 0;
        public string TypeString => "mc2_leo";
        public string SensorType => "comb";
        public string SvgSourse => "ComboDetector";
        public string Mask => "D2";
        public string NullMask => "XX";
        public bool EnabledState => true;
        public bool EditEntrySignal => false;
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
        public bool EditTypeEntry => false;
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
        public bool EditExitSignal => false;
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        public bool EditDeviceActive => false;
        public bool DefaultDeviceActive => true;
        public bool VisibleAutoRearm => false;
        public bool DefaultAutoRearm => false;
        public bool VisibleResetShl => false;
        public bool VisibleInvertAlarm => false;
        public bool VisibleDeviceBreak => false;
        public bool VisibleDeviceShort => false;
        public bool VisibleEditAlarm => true;
        public bool EditDeviceAlarm => false;
        /// <summary>
        /// DefaultAlarm is None, which is also the first entry of AlarmResponseModes at the end of
        /// the class.
        /// </summary>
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
        public bool IsNeedCheckDeviceInRayA => false;
        public bool DragDeviceInRayA => true;
        public bool IsNeedCheckDeviceInRayC => false;
        public bool DragDeviceInRayC => true;
        public bool DropDeviceInGeneralGroup => false;
        public bool EntryKeyboardDevice => true;
        public bool EntryAccessKeyDevice => true;
        public bool ExitKeyboardDevice => false;
        public bool ExitAccessKeyDevice => false;
        public bool PowerKeyboardDevice => false;
        public bool FailureKeyboardDevice => false;
        /// <summary>
        /// Returns a new empty list on each read, so this detector offers no exit modes.
        /// </summary>
        public List<EExitMode> ExitModes => new List<EExitMode>();
        public int MaxAddress => 255;
        public bool BlockedRay => true;
        /// <summary>
        /// DeviceTypes groups this model with Vesta_T and Vesta_S. UnknownDeviceTypes holds the
        /// same three plus Vesta_FDM, four in all.
        /// </summary>
        public List<EDeviceType> DeviceTypes => new List<EDeviceType>() { EDeviceType.Vesta_T, EDeviceType.Vesta_ST, EDeviceType.Vesta_S };
        public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType>() { EDeviceType.Vesta_T, EDeviceType.Vesta_ST, EDeviceType.Vesta_S, EDeviceType.Vesta_FDM };
        public EDeviceType ExDeviceType => EDeviceType.Vesta_ST;
        public bool IsNeedCheckNoAddressDevice => false;
        /// <summary>
        /// The minimum, maximum and default fire temperatures are all 0, so the range collapses to
        /// the single value 0.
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
        /// There are two response modes, None and Fire2. A fresh list is built on each read, like
        /// the other list properties.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => new List<EAlarm>
        {
            EAlarm.None,
            EAlarm.Fire2,
        };
    }
}
