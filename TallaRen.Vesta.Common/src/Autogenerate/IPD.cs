/*
 * Describes the IPD device kind, a Detector-mode device, through IDeviceInfo as constant getter
 * values plus lists rebuilt on every read. Nothing is stored, so properties can be read in any
 * order. Its serial numbers have six significant digits and are shown padded to eight characters.
 * Entry signal and entry type are fixed, but several flags are on that IO102 leaves off: dragging
 * into rays A and C, EditNoBadNet, EditPreDust and InternalLedOff.
 */
#pragma warning disable
// Code generated automatically by transformer
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Collections.Generic;
using EAlarm = TallaRen.Vesta.Common.Enums.EAlarm;
using EDeviceMode = TallaRen.Vesta.Common.Enums.EDeviceMode;
using EDeviceType = TallaRen.Vesta.Common.Enums.EDeviceType;
using EEntryTypeSignal = TallaRen.Vesta.Common.Enums.EEntryTypeSignal;
using EExitMode = TallaRen.Vesta.Common.Enums.EExitMode;
using EExitTypeSignal = TallaRen.Vesta.Common.Enums.EExitTypeSignal;
using ELightMode = TallaRen.Vesta.Common.Enums.ELightMode;
using EPower = TallaRen.Vesta.Common.Enums.EPower;
using ESlowComp = TallaRen.Vesta.Common.Enums.ESlowComp;
using ETypeEntry = TallaRen.Vesta.Common.Enums.ETypeEntry;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// ИПД
    /// </summary>
    public sealed class IPD : IDeviceInfo
    {
        /// <summary>
        /// With MaxSerialNumber this gives the bounds 100000 and 999999, which are six-digit
        /// numbers.
        /// </summary>
        public int MinSerialNumber
        {
            get => 100000;
        }

        /// <summary>
        /// This is MinSerialNumber padded with two leading zeros. Formatting 100000 with the D8
        /// mask gives exactly 00100000, and 999999 gives the text of ViewMaxSerialNumber.
        /// </summary>
        public string ViewMinSerialNumber
        {
            get => "00100000";
        }

        public int MaxSerialNumber
        {
            get => 999999;
        }

        public string ViewMaxSerialNumber
        {
            get => "00999999";
        }

        public bool HasChildrenDevice
        {
            get => false;
        }

        public int MaxChildrenDevice
        {
            get => 0;
        }

        public EDeviceMode Mode
        {
            get => EDeviceMode.Detector;
        }

        public int MinCountNoAddressDevice
        {
            get => 0;
        }

        public int MaxCountNoAddressDevice
        {
            get => 0;
        }

        public string TypeString
        {
            get => "dym";
        }

        public string SensorType
        {
            get => null;
        }

        public string SvgSourse
        {
            get => "SmokeDetector";
        }

        public string Mask
        {
            get => "D8";
        }

        /// <summary>
        /// Two zeros followed by six placeholders match a six-digit serial padded to the eight
        /// characters that D8 produces.
        /// </summary>
        public string NullMask
        {
            get => "00XXXXXX";
        }

        public bool EnabledState
        {
            get => true;
        }

        /// <summary>
        /// EditEntrySignal and EditTypeEntry are both false, so the defaults Fire and Firefighter
        /// are paired with settings marked not editable.
        /// </summary>
        public bool EditEntrySignal
        {
            get => false;
        }

        public EEntryTypeSignal DefaultEntryTypeSignal
        {
            get => EEntryTypeSignal.Fire;
        }

        public bool EditTypeEntry
        {
            get => false;
        }

        public ETypeEntry DefaultTypeEntry
        {
            get => ETypeEntry.Firefighter;
        }

        public bool EditExitSignal
        {
            get => false;
        }

        public EExitTypeSignal DefaultExitTypeSignal
        {
            get => EExitTypeSignal.OnStart;
        }

        public bool EditDeviceActive
        {
            get => false;
        }

        public bool DefaultDeviceActive
        {
            get => true;
        }

        public bool VisibleAutoRearm
        {
            get => false;
        }

        public bool DefaultAutoRearm
        {
            get => false;
        }

        public bool VisibleResetShl
        {
            get => false;
        }

        public bool VisibleInvertAlarm
        {
            get => false;
        }

        public bool VisibleDeviceBreak
        {
            get => false;
        }

        public bool VisibleDeviceShort
        {
            get => false;
        }

        /// <summary>
        /// The alarm field is marked visible while EditDeviceAlarm is false, so it is shown but not
        /// editable.
        /// </summary>
        public bool VisibleEditAlarm
        {
            get => true;
        }

        public bool EditDeviceAlarm
        {
            get => false;
        }

        public EAlarm DefaultAlarm
        {
            get => EAlarm.None;
        }

        public bool VisibleActiveTime
        {
            get => false;
        }

        public bool VisibleNoFailureIfOff
        {
            get => false;
        }

        public bool DefaultNoFailureIfOff
        {
            get => false;
        }

        public bool VisibleNoFailureIfOn
        {
            get => false;
        }

        public bool EditNoFailureIfOn
        {
            get => false;
        }

        public bool DefaultNoFailureIfOn
        {
            get => false;
        }

        public bool VisibleNoFailureIfZoneAlarm
        {
            get => false;
        }

        public bool VisibleAlarmAfterBad
        {
            get => true;
        }

        public bool DefaultEnableAlarmAfterBad
        {
            get => false;
        }

        public bool IsNeedCheckDeviceInRayA
        {
            get => false;
        }

        /// <summary>
        /// DragDeviceInRayA and DragDeviceInRayC are true while IsNeedCheckDeviceInRayA and
        /// IsNeedCheckDeviceInRayC stay false. DropDeviceInGeneralGroup is false, the reverse of
        /// IO102.
        /// </summary>
        public bool DragDeviceInRayA
        {
            get => true;
        }

        public bool IsNeedCheckDeviceInRayC
        {
            get => false;
        }

        public bool DragDeviceInRayC
        {
            get => true;
        }

        public bool DropDeviceInGeneralGroup
        {
            get => false;
        }

        public bool EntryKeyboardDevice
        {
            get => true;
        }

        public bool EntryAccessKeyDevice
        {
            get => true;
        }

        public bool ExitKeyboardDevice
        {
            get => false;
        }

        public bool ExitAccessKeyDevice
        {
            get => false;
        }

        public bool PowerKeyboardDevice
        {
            get => false;
        }

        public bool FailureKeyboardDevice
        {
            get => false;
        }

        /// <summary>
        /// A new empty list is built on each read, so items added by a caller are not kept.
        /// </summary>
        public List<EExitMode> ExitModes
        {
            get => new List<EExitMode>();
        }

        public int MaxAddress
        {
            get => 255;
        }

        public bool BlockedRay
        {
            get => true;
        }

        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name only IPD. Both lists are
        /// rebuilt on each read.
        /// </summary>
        public List<EDeviceType> DeviceTypes
        {
            get => new List<EDeviceType>() { EDeviceType.IPD };
        }

        public List<EDeviceType> UnknownDeviceTypes
        {
            get => new List<EDeviceType>() { EDeviceType.IPD };
        }

        public EDeviceType ExDeviceType
        {
            get => EDeviceType.IPD;
        }

        public bool IsNeedCheckNoAddressDevice
        {
            get => false;
        }

        /// <summary>
        /// MinTempFire, MaxTempFire and TempFireDefault are all zero, which leaves an empty range.
        /// </summary>
        public int MinTempFire
        {
            get => 0;
        }

        public int MaxTempFire
        {
            get => 0;
        }

        public int TempFireDefault
        {
            get => 0;
        }

        /// <summary>
        /// This is true here but false in IO102 and IO102_Ex.
        /// </summary>
        public bool EditNoBadNet
        {
            get => true;
        }

        public byte SubType
        {
            get => 0x00;
        }

        public bool IsChildrenPanel
        {
            get => true;
        }

        public bool NeedsDeviceType
        {
            get => false;
        }

        public bool CanEditDescription
        {
            get => true;
        }

        public bool IsSerialNumberEditable
        {
            get => false;
        }

        public bool IsChildrenReadOnly
        {
            get => false;
        }

        /// <summary>
        /// The value is an exact decimal 0.4, compared with 1.0m in both IO102 classes.
        /// </summary>
        public decimal ConsumptionValue
        {
            get => 0.4m;
        }

        public bool EditOnPowerOff
        {
            get => false;
        }

        /// <summary>
        /// EditPreDust and InternalLedOff are true here, whereas both IO102 classes return false
        /// for them.
        /// </summary>
        public bool EditPreDust
        {
            get => true;
        }

        public ESlowComp SlowComp
        {
            get => ESlowComp.Fast;
        }

        public int MaxFlowRate
        {
            get => 0;
        }

        public double MaxFlowSensitivity
        {
            get => 0;
        }

        public bool InternalLedOff
        {
            get => true;
        }

        public bool NeedsPowerOnAndActiveModeValidation
        {
            get => false;
        }

        public bool EditActiveMode
        {
            get => false;
        }

        public bool EditPassiveMode
        {
            get => false;
        }

        public ELightMode DefaultLightMode
        {
            get => ELightMode.Off;
        }

        /// <summary>
        /// A new list is built on each read. It holds None, which equals DefaultAlarm, and Fire2.
        /// </summary>
        public List<EAlarm> AlarmResponseModes
        {
            get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
        }
    }
}
#pragma warning restore
