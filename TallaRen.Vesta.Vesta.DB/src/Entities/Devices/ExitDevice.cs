using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Models;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>Exit (output): relays, sirens, start modules.</summary>
public partial class ExitDevice : Device
{
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(VisibleExitDisableSettings), nameof(IsEditStartStage))] private EExitTypeSignal signal;
    [ObservableProperty] private EExitMode? activeMode;
    [ObservableProperty] private EExitMode? passiveMode;
    [ObservableProperty] private int activeTime;
    [ObservableProperty] private bool autoOffIfBad;
    [ObservableProperty] private bool? noFailureIfOff;
    [ObservableProperty] private bool? noFailureIfOn;
    [ObservableProperty] private bool? noFailureIfZoneAlarm;
    [ObservableProperty] private EPower? powerOff;
    [ObservableProperty] private EPower? powerOn;
    [ObservableProperty] private int startStage;

    /// <summary>
    /// The algorithm picker's tree: the signal groups as roots and under them the signals that carry a group
    /// (ElementModeGroup); the picked node's ElementMode is the Signal.
    /// </summary>
    [NotMapped]
    public List<ModeElementNode> ExitAlgorithmModeTypes => AlgorithmModeTypes;

    /// <summary>The start stage is set only on a staged-alarm exit (the property grid's rule).</summary>
    [NotMapped]
    public bool IsEditStartStage => Signal == EExitTypeSignal.StagedAlarm;

    /// <summary>One tree for every exit (its nodes are read only).</summary>
    public static readonly List<ModeElementNode> AlgorithmModeTypes =
    [
        ..Enum.GetValues<EExitTypeSignalGroup>().Select(group => new ModeElementNode(group)),
        ..Enum.GetValues<EExitTypeSignal>()
            .Where(signal => typeof(EExitTypeSignal).GetField(signal.ToString())!.IsDefined(typeof(ElementModeGroupAttribute), false))
            .Select(signal => new ModeElementNode(signal))
    ];

    /// <summary>Copies the exit settings of <paramref name="source"/> (not identity, address or links).</summary>
    public void CopySetting(ExitDevice source)
    {
        Signal = source.Signal;
        ActiveMode = source.ActiveMode;
        PassiveMode = source.PassiveMode;
        ActiveTime = source.ActiveTime;
        AutoOffIfBad = source.AutoOffIfBad;
        NoFailureIfOff = source.NoFailureIfOff;
        NoFailureIfOn = source.NoFailureIfOn;
        NoFailureIfZoneAlarm = source.NoFailureIfZoneAlarm;
        PowerOff = source.PowerOff;
        PowerOn = source.PowerOn;
        StartStage = source.StartStage;
        FailureDelay = source.FailureDelay;
        FailureOffDelay = source.FailureOffDelay;
        NoAnswerDelay = source.NoAnswerDelay;
        NoBadToZone = source.NoBadToZone;
    }
}

public partial class SirenDevice : ExitDevice
{
    [ObservableProperty] private ELightMode lightMode;
    [ObservableProperty] private ETonality tonality;
}

/// <summary>Start module: which line states it checks.</summary>
public partial class AMKDevice : ExitDevice
{
    [ObservableProperty] private bool netCheckModeOff;
    [ObservableProperty] private bool netCheckModeOn;
    [ObservableProperty] private bool netCheckModeButtonOff;
    [ObservableProperty] private bool netCheckModeButtonOn;
    [ObservableProperty] private bool netCheckMode1Off;
    [ObservableProperty] private bool netCheckMode2Off;
    [ObservableProperty] private bool netCheckMode1On;
    [ObservableProperty] private bool netCheckMode2On;

    /// <summary>The eight checks in bit order (bit n = index n), as written to the device.</summary>
    [NotMapped]
    public List<bool> NetCheckMode =>
        [NetCheckModeOff, NetCheckModeOn, NetCheckModeButtonOff, NetCheckModeButtonOn, NetCheckMode2Off, NetCheckMode1Off, NetCheckMode2On, NetCheckMode1On];
}
