/*
 * Gives each exit signal kind a fixed number and tags the first thirteen in two ways: a Category
 * string (Zone, FireZone or General) and an ElementModeGroup value from EExitTypeSignalGroup,
 * declared below, alongside a ResManager caption. Zone members fall in Group or RayGroup, FireZone
 * members fall in Ray, and General members fall in the General group.
 */
using TallaRen.Vesta.Common.Attribute;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace TallaRen.Vesta.Common.Enums;

public enum EExitTypeSignal
{
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.Group)][Display(Name = nameof(ResManager.OnStartDelaySignal), ResourceType = typeof(ResManager))] OnStartDelay = 0,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.Group)][Display(Name = nameof(ResManager.OnStartDoneSignal), ResourceType = typeof(ResManager))] OnStartDone = 1,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.Group)][Display(Name = nameof(ResManager.OnStartSignal), ResourceType = typeof(ResManager))] OnStart = 2,
    /// <summary>
    /// OnAttention is declared before OnFire but holds 12, so declaration order differs from
    /// numeric order. Enum.GetValues returns values sorted by number, which places it after
    /// OnFailureGeneral (11).
    /// </summary>
    [Category("FireZone")][ElementModeGroup(EExitTypeSignalGroup.Ray)][Display(Name = nameof(ResManager.OnAttentionSignal), ResourceType = typeof(ResManager))] OnAttention = 12,
    /// <summary>
    /// OnFire and OnAttention are the only Ray members, and OnFireStart and OnFailure are the only
    /// RayGroup ones.
    /// </summary>
    [Category("FireZone")][ElementModeGroup(EExitTypeSignalGroup.Ray)][Display(Name = nameof(ResManager.OnFireSignal), ResourceType = typeof(ResManager))] OnFire = 3,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.RayGroup)][Display(Name = nameof(ResManager.OnFireStartSignal), ResourceType = typeof(ResManager))] OnFireStart = 4,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.Group)][Display(Name = nameof(ResManager.OnAutoOnSignal), ResourceType = typeof(ResManager))] OnAutoOn = 5,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.Group)][Display(Name = nameof(ResManager.OnAutoOffSignal), ResourceType = typeof(ResManager))] OnAutoOff = 6,
    [Category("Zone")][ElementModeGroup(EExitTypeSignalGroup.RayGroup)][Display(Name = nameof(ResManager.OnFailureSignal), ResourceType = typeof(ResManager))] OnFailure = 7,
    [Category("General")][ElementModeGroup(EExitTypeSignalGroup.General)][Display(Name = nameof(ResManager.OnStartGeneralSignal), ResourceType = typeof(ResManager))] OnStartGeneral = 8,
    [Category("General")][ElementModeGroup(EExitTypeSignalGroup.General)][Display(Name = nameof(ResManager.OnFireGeneralSignal), ResourceType = typeof(ResManager))] OnFireGeneral = 9,
    [Category("General")][ElementModeGroup(EExitTypeSignalGroup.General)][Display(Name = nameof(ResManager.OnFireStartGeneralSignal), ResourceType = typeof(ResManager))] OnFireStartGeneral = 10,
    [Category("General")][ElementModeGroup(EExitTypeSignalGroup.General)][Display(Name = nameof(ResManager.OnFailureGeneralSignal), ResourceType = typeof(ResManager))] OnFailureGeneral = 11,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    DamagingBreak = 13,
    Evacuation = 15,
    Failure = 16,
    Fire = 17,
    NotificationLowLevel = 18,
    NotificationMidLevel = 19,
    Open = 20,
    Short = 22,
    Siren = 23,
    Strobe = 24,
    Warring = 25,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    OpenCollector = 27,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Control = 28,
    Indication = 29,
    Power = 30,
    Service = 31,
    StagedAlarm = 32
}

/// <summary>
/// Lists the groups an exit signal kind can belong to. The ElementModeGroup tags above refer to
/// these four members, each captioned from ResManager.
/// </summary>
public enum EExitTypeSignalGroup
{
    [Display(Name = nameof(ResManager.ExitGroupTypeSignal), ResourceType = typeof(ResManager))]
    Group = 0,
    [Display(Name = nameof(ResManager.ExitRayTypeSignal), ResourceType = typeof(ResManager))] 
    Ray = 1,
    [Display(Name = nameof(ResManager.ExitRayGroupTypeSignal), ResourceType = typeof(ResManager))]
    RayGroup = 2,
    [Display(Name = nameof(ResManager.ExitGeneralTypeSignal), ResourceType = typeof(ResManager))]
    General = 3
}
