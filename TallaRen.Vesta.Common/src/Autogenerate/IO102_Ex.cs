/*
 * Describes the IO102_Ex device kind through IDeviceInfo as fixed values read from getters. Each
 * getter returns a constant or a newly built list, so no state is shared and the order of calls
 * does not matter. Every property matches IO102 except SubType: the serial range, masks, defaults,
 * flags and device type lists are all the same. A change to a shared value has to be made in both
 * classes to keep them aligned.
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
    public sealed class IO102_Ex : IDeviceInfo
    {
        /// <summary>
        /// Together with MaxSerialNumber this bounds serials between 11250000 and 11299999, the
        /// same range that IO102 uses. Every number in it starts with 112, as NullMask shows.
        /// </summary>
        public int MinSerialNumber
        {
            get => 11250000;
        }

        /// <summary>
        /// This is the text form of MinSerialNumber, kept by hand next to the integer. It has to be
        /// edited together with it.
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
        /// As a .NET numeric format, D8 pads to eight digits. An eight-digit serial such as
        /// 11299999 comes out unchanged and equals ViewMaxSerialNumber.
        /// </summary>
        public string Mask
        {
            get => "D8";
        }

        /// <summary>
        /// It is eight characters long, the same width as the D8 output.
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
        /// It sits beside EditEntrySignal, which is true, so this default belongs to an editable
        /// setting.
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
        /// It is supplied even though EditExitSignal is false and ExitModes returns no items.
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
        /// The value is true while EditDeviceActive is false.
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
        /// It equals the first entry of AlarmResponseModes.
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
        /// Each read creates a new empty list, so a caller cannot add exit modes that persist.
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
        /// UnknownDeviceTypes holds the same pair. Both lists are rebuilt on each read, so editing
        /// one result changes nothing else.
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
        /// ExDeviceType names this class's own device type, which is also the second entry of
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
        /// MinTempFire, MaxTempFire and TempFireDefault are all zero, so no temperature range is
        /// set.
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
        /// This is the one value that sets the class apart from IO102, whose SubType is 0x00.
        /// </summary>
        public byte SubType
        {
            get => 0x01;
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
        /// The m suffix makes this an exact decimal value. It is the same as IO102.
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
        /// A new list is built on each read, holding None (equal to DefaultAlarm) and Fire2.
        /// </summary>
        public List<EAlarm> AlarmResponseModes
        {
            get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
        }
    }
}
#pragma warning restore
