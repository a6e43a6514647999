/*
 * Zone entity for a panel. Its behavior and timing flags are generated observable properties, and
 * it links to its panel, its logical element and other groups. View helpers are marked NotMapped
 * so EF ignores them. Setting ParentPanel derives the dotted AddressString, and CopySetting moves
 * behavior settings between zones.
 */
using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Zone (group) of a panel, or one of the four service zones (<see cref="IsGeneralGroup"/>).</summary>
public partial class Group : Entity
{
    [ObservableProperty] private int? address;
    [ObservableProperty] private string addressString = string.Empty;
    [ObservableProperty] private EZoneExitType type;
    [ObservableProperty] private bool isGeneralGroup;
    [ObservableProperty] private EGeneralGroupType generalGroupType;
    [ObservableProperty] private EStateBlocked blocked;
    [ObservableProperty] private EAutoOnInit autoOnInit;
    [ObservableProperty] private EInitOn initOn;
    [ObservableProperty] private EResumeStartRestart resumeStartRestart;
    [ObservableProperty] private EStopIfNoStart stopIfNoStart;
    [ObservableProperty] private bool failureIfAuxFailure;
    [ObservableProperty] private bool failureIfReserveFailure;
    [ObservableProperty] private bool ignoreLackDevices;
    [ObservableProperty] private bool ignoreReset;
    [ObservableProperty] private bool isSoundZone;
    /// <summary>
    /// Changing RestoreAutoOnDoor also raises PropertyChanged for IsEditResumeStartRestart, which
    /// is computed from it and has no storage.
    /// </summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsEditResumeStartRestart))] private bool restoreAutoOnDoor;
    [ObservableProperty] private bool skipStartMsg;
    [ObservableProperty] private int startDelay;
    [ObservableProperty] private int startDelay2;
    [ObservableProperty] private int startDelay3;
    [ObservableProperty] private bool startReserveIfSuccessOff;
    [ObservableProperty] private int startStepTime;
    [ObservableProperty] private int startSuccessTime;
    [ObservableProperty] private int stopDelay;
    [ObservableProperty] private bool stopIfStartReserve;

    public int? ParentPanelId { get; set; }
    /// <summary>
    /// Written by hand so the property setter can derive AddressString.
    /// </summary>
    private Panel? parentPanel;
    /// <summary>Owning panel; the add windows set it after the address, which gives the zone its dotted address.</summary>
    public Panel? ParentPanel
    {
        get => parentPanel;
        // AddressString is set only when the panel is non-null and Address was set first: panel
        // address 2 with Address 5 gives "2.5". Setting Address afterwards, or clearing the panel,
        // leaves the old string.
        set { parentPanel = value; if (value != null && Address != null) AddressString = $"{value.Address}.{Address}"; }
    }

    public LogicalElement? LogicalElement { get; set; }

    public List<Group> AdditionalGroups { get; set; } = [];
    public List<Group> ReservGroups { get; set; } = [];
    /// <summary>
    /// Inverse of ReservGroups: the groups that list this one as a reserve.
    /// </summary>
    public List<Group> ParentReservGroups { get; set; } = [];

    /// <summary>The types the edit window offers: each zone type once, as the add window lists them.</summary>
    [NotMapped] public IEnumerable<EZoneExitType> AvailableTypes => Enum.GetValues<EZoneExitType>().Distinct();
    /// <summary>
    /// These aliases return the same list objects, so edits made through them change the mapped
    /// collections.
    /// </summary>
    [NotMapped] public List<Group> AdditionalGroupsList => AdditionalGroups;
    [NotMapped] public List<Group> ReservGroupsList => ReservGroups;
    /// <summary>
    /// Additional and reserve groups are editable only for ordinary zones, not the service ones.
    /// </summary>
    [NotMapped] public bool IsEditAdditionalGroupsSettings => IsGeneralGroup != true;
    [NotMapped] public bool IsEditReservGroupsSettings => IsGeneralGroup != true;
    [NotMapped] public bool IsEditResumeStartRestart => RestoreAutoOnDoor;

    /// <summary>Number of start steps: one per start delay that is set.</summary>
    public int CalcStartStepCount() => new[] { StartDelay, StartDelay2, StartDelay3 }.Count(item => item > 0);

    /// <summary>Takes the settings (not name, address, type or links) of another zone.</summary>
    public void CopySetting(Group source)
    {
        // Each assignment goes through the generated setter, which raises PropertyChanged only for
        // values that differ; a change to RestoreAutoOnDoor also updates IsEditResumeStartRestart.
        Blocked = source.Blocked;
        AutoOnInit = source.AutoOnInit;
        InitOn = source.InitOn;
        ResumeStartRestart = source.ResumeStartRestart;
        StopIfNoStart = source.StopIfNoStart;
        FailureIfAuxFailure = source.FailureIfAuxFailure;
        FailureIfReserveFailure = source.FailureIfReserveFailure;
        IgnoreLackDevices = source.IgnoreLackDevices;
        IgnoreReset = source.IgnoreReset;
        IsSoundZone = source.IsSoundZone;
        RestoreAutoOnDoor = source.RestoreAutoOnDoor;
        SkipStartMsg = source.SkipStartMsg;
        StartDelay = source.StartDelay;
        StartDelay2 = source.StartDelay2;
        StartDelay3 = source.StartDelay3;
        StartReserveIfSuccessOff = source.StartReserveIfSuccessOff;
        StartStepTime = source.StartStepTime;
        StartSuccessTime = source.StartSuccessTime;
        StopDelay = source.StopDelay;
        StopIfStartReserve = source.StopIfStartReserve;
    }

    /// <summary>Tells bound views that the restore settings may have changed.</summary>
    public void NotifyRestoreChanged()
    {
        // Raises both notifications unconditionally, unlike the generated setter, which stays
        // silent when the value is unchanged.
        OnPropertyChanged(nameof(RestoreAutoOnDoor));
        OnPropertyChanged(nameof(IsEditResumeStartRestart));
    }
}
