/*
 * Describes the IO102 device kind through IDeviceInfo. Each getter returns a constant, or a new
 * list built on every call, so the class keeps no state and its properties can be read in any
 * order. The values cover several things: the serial number range and how it is shown, which
 * settings are visible or editable and their defaults, and which device types the description
 * covers. Warnings are switched off for the whole file and switched back on after the class.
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
    public sealed class IO102 : IDeviceInfo
    {
        /// <summary>
        /// With MaxSerialNumber this gives the bounds 11250000 and 11299999. Every number in
        /// between begins with 112, the same prefix that NullMask shows before its placeholders.
        /// </summary>
        public int MinSerialNumber
        {
            get => 11250000;
        }

        /// <summary>
        /// This holds the same number as MinSerialNumber, but as text. Nothing here derives one
        /// from the other, so a change to one must be copied to the other.
        /// </summary>
        public string ViewMinSerialNumber
        {
            get => "11250000";
        }

        public int MaxSerialNumber
        {
            get => 11299999;
        }

        public string ViewMaxSerialNumber
        {
            get => "11299999";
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
            get => EDeviceMode.Entry;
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
            get => "io102";
        }

        public string SensorType
        {
            get => null;
        }

        public string SvgSourse
        {
            get => "Module";
        }

        /// <summary>
        /// As a standard .NET numeric format string, D8 pads a number to eight digits. 11250000
        /// already has eight, so it prints unchanged and matches ViewMinSerialNumber.
        /// </summary>
        public string Mask
        {
            get => "D8";
        }

        /// <summary>
        /// The eight characters match the width that D8 produces.
        /// </summary>
        public string NullMask
        {
            get => "112XXXXX";
        }

        public bool EnabledState
        {
            get => true;
        }

        public bool EditEntrySignal
        {
            get => true;
        }

        /// <summary>
        /// EditEntrySignal returns true, so this default sits beside an editable flag.
        /// DefaultExitTypeSignal, by contrast, sits beside EditExitSignal, which is false.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal
        {
            get => EEntryTypeSignal.AutoOffStop;
        }

        public bool EditTypeEntry
        {
            get => true;
        }

        public ETypeEntry DefaultTypeEntry
        {
            get => ETypeEntry.Technological;
        }

        public bool EditExitSignal
        {
            get => false;
        }

        /// <summary>
        /// A value is still supplied even though EditExitSignal is false and ExitModes is empty.
        /// </summary>
        public EExitTypeSignal DefaultExitTypeSignal
        {
            get => EExitTypeSignal.OnStart;
        }

        public bool EditDeviceActive
        {
            get => false;
        }

        /// <summary>
        /// The default is true while EditDeviceActive is false, so the value is paired with a flag
        /// that marks it not editable.
        /// </summary>
        public bool DefaultDeviceActive
        {
            get => true;
        }

        public bool VisibleAutoRearm
        {
            get => true;
        }

        public bool DefaultAutoRearm
        {
            get => false;
        }

        public bool VisibleResetShl
        {
            get => true;
        }

        public bool VisibleInvertAlarm
        {
            get => true;
        }

        public bool VisibleDeviceBreak
        {
            get => false;
        }

        public bool VisibleDeviceShort
        {
            get => false;
        }

        public bool VisibleEditAlarm
        {
            get => false;
        }

        public bool EditDeviceAlarm
        {
            get => false;
        }

        /// <summary>
        /// None is also the first entry that AlarmResponseModes returns.
        /// </summary>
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

        public bool DragDeviceInRayA
        {
            get => false;
        }

        public bool IsNeedCheckDeviceInRayC
        {
            get => false;
        }

        public bool DragDeviceInRayC
        {
            get => false;
        }

        public bool DropDeviceInGeneralGroup
        {
            get => true;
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
        /// A new empty list is built on each read, so items a caller adds are gone on the next
        /// read.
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
        /// UnknownDeviceTypes builds a list with the same two entries, and IO102_Ex returns the
        /// same pair. Both lists are rebuilt on each read.
        /// </summary>
        public List<EDeviceType> DeviceTypes
        {
            get => new List<EDeviceType>() { EDeviceType.IO102, EDeviceType.IO102_Ex };
        }

        public List<EDeviceType> UnknownDeviceTypes
        {
            get => new List<EDeviceType>() { EDeviceType.IO102, EDeviceType.IO102_Ex };
        }

        /// <summary>
        /// This names IO102_Ex even in the plain IO102 class, and it is the second entry of
        /// DeviceTypes.
        /// </summary>
        public EDeviceType ExDeviceType
        {
            get => EDeviceType.IO102_Ex;
        }

        public bool IsNeedCheckNoAddressDevice
        {
            get => false;
        }

        /// <summary>
        /// MinTempFire, MaxTempFire and TempFireDefault are all zero, which gives an empty range.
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

        public bool EditNoBadNet
        {
            get => false;
        }

        /// <summary>
        /// This is the only getter whose value differs from IO102_Ex, which returns 0x01. Every
        /// other property of the two classes returns the same value.
        /// </summary>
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
        /// The m suffix makes this an exact decimal. IPD returns 0.4m for the same property.
        /// </summary>
        public decimal ConsumptionValue
        {
            get => 1.0m;
        }

        public bool EditOnPowerOff
        {
            get => false;
        }

        public bool EditPreDust
        {
            get => false;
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
            get => false;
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
        /// The list is rebuilt on every read. Its entries are None, which matches DefaultAlarm, and
        /// Fire2.
        /// </summary>
        public List<EAlarm> AlarmResponseModes
        {
            get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
        }
    }
}
#pragma warning restore
