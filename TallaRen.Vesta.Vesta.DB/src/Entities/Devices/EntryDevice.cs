/*
 * Defines the entry device class and its detector subtypes as EF entities. Their fields become
 * observable properties through the MVVM toolkit's source generator, so each setter raises change
 * notification. All subtypes are stored in the device table, and CopySetting moves settings
 * between entries of any type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>Entry (input): detectors and module inputs.</summary>
public partial class EntryDevice : Device
{
    /// <summary>
    /// Each field becomes a generated property (alarmDelay becomes AlarmDelay) whose setter raises
    /// PropertyChanged; code and bindings must use the property, not the field.
    /// </summary>
    [ObservableProperty] private int alarmDelay;
    [ObservableProperty] private int alarmOffDelay;
    [ObservableProperty] private EAlarm eAlarm;
    [ObservableProperty] private EBreak eBreak;
    [ObservableProperty] private EShort eShort;
    [ObservableProperty] private bool enableAlarmAfterBad;
    [ObservableProperty] private bool enableAutoRearm;
    [ObservableProperty] private bool enableResetShl;
    [ObservableProperty] private bool invertAlarm;
    [ObservableProperty] private bool noBadIfZoneAlarm;
    [ObservableProperty] private ENoBadNet noBadNet;
    [ObservableProperty] private bool internalLedOff;
    [ObservableProperty] private EPreDust preDust;

    /// <summary>Copies the entry settings of <paramref name="source"/> (not identity, address or links).</summary>
    public void CopySetting(EntryDevice source)
    {
        // TypeEntry, TypeSignal and the failure and no-answer delays are inherited members, so
        // they copy across any two entry types.
        TypeEntry = source.TypeEntry;
        TypeSignal = source.TypeSignal;
        AlarmDelay = source.AlarmDelay;
        AlarmOffDelay = source.AlarmOffDelay;
        FailureDelay = source.FailureDelay;
        FailureOffDelay = source.FailureOffDelay;
        NoAnswerDelay = source.NoAnswerDelay;
        EAlarm = source.EAlarm;
        EBreak = source.EBreak;
        EShort = source.EShort;
        EnableAlarmAfterBad = source.EnableAlarmAfterBad;
        EnableAutoRearm = source.EnableAutoRearm;
        EnableResetShl = source.EnableResetShl;
        InvertAlarm = source.InvertAlarm;
        NoBadIfZoneAlarm = source.NoBadIfZoneAlarm;
        NoBadToZone = source.NoBadToZone;
        // The last three copy only between entries of the same runtime class: copying from an
        // IPDDevice to an IPTDevice leaves NoBadNet, InternalLedOff and PreDust as they were.
        if (GetType() == source.GetType())
        {
            NoBadNet = source.NoBadNet;
            InternalLedOff = source.InternalLedOff;
            PreDust = source.PreDust;
        }
    }
}

public partial class IPTDevice : EntryDevice, IInternalLedDevice
{
    [ObservableProperty] private ERiseFire riseFire;
    [ObservableProperty] private int termFire;
}

public partial class IPDLDevice : EntryDevice, IInternalLedDevice, ISmokeDevice
{
    /// <summary>
    /// Nullable, so a detector can carry no sensitivity value; the same holds for SmokeDay below.
    /// </summary>
    [ObservableProperty] private ESensitivity? sensitivity;
    [ObservableProperty] private ESlowComp slowComp;
}

public partial class IPDDevice : EntryDevice, IInternalLedDevice, ISmokeDevice
{
    [ObservableProperty] private ESmokeDay? smokeDay;
}

public partial class IPFDevice : EntryDevice
{
    [ObservableProperty] private EFireDetectorType fireDetectorType;
    [ObservableProperty] private bool isHeating;
    [ObservableProperty] private EPerformanceMode performanceMode;
    [ObservableProperty] private EThresholdLevel thresholdLevel;
}

public partial class IPDADevice : EntryDevice
{
    [ObservableProperty] private int flowRate;
    [ObservableProperty] private int flowSensitivity;
}

/// <summary>
/// Subtypes with no fields of their own still get their own class, and with it their own
/// discriminator value in the device table.
/// </summary>
public class UDPSHADevice : EntryDevice, IInternalLedDevice;

public class DetectorIprDevice : EntryDevice, IInternalLedDevice;

public class NitaDetector : EntryDevice;
