using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{

    /// <summary>
    /// Each member maps to a resource key whose name differs from the member name, so renaming a
    /// member leaves its text unchanged.
    /// </summary>
    public enum EZoneExitType
    {
        [Display(Name = nameof(ResManager.ZoneStarting), ResourceType = typeof(ResManager))]
        APT,
        [Display(Name = nameof(ResManager.ZoneOff), ResourceType = typeof(ResManager))]
        ON_OFF,
        [Display(Name = nameof(ResManager.ZoneStartingTrimmed), ResourceType = typeof(ResManager))]
        Trimmed,
        [Display(Name = nameof(ResManager.ZoneNotification), ResourceType = typeof(ResManager))]
        Notification,
        [Display(Name = nameof(ResManager.ZoneSFSZ), ResourceType = typeof(ResManager))]
        SFSZ,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Alarm,
        AlarmButtonZone,
        Climate,
        Config,
        ControlPanelResetZone,
        Disabled,
        EnrollGuardCardsIdentiferSide,
        EnrollGuardCardsPersonSide,
        Entry,
        Exit,
        Mgn,
        NoExit,
        Off,
        Output,
        Pgz,
        PostBoard,
        SignalZone,
        Static,
        Technological,
        Terminal,
        TriggeredOnPost,
        UOO,
        Zone,
        // Aliases carry their member's text: which of a value's names the runtime prints is not fixed.
        [Display(Name = nameof(ResManager.ZoneStarting), ResourceType = typeof(ResManager))]
        Apt = APT,
        [Display(Name = nameof(ResManager.ZoneOff), ResourceType = typeof(ResManager))]
        OnOff = ON_OFF,
        // The importer's names for the aux data's zone types the exporter writes as Apt (0) and Climate (1).
        [Display(Name = nameof(ResManager.ZoneStarting), ResourceType = typeof(ResManager))]
        Protect = APT,
        Start = Climate,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        [Display(Name = nameof(ResManager.ZoneOff), ResourceType = typeof(ResManager))]
        Onoff = OnOff,
        Extinguishing = 30,
        Security = 31,
        SmokeRemoval = 32
    }
}
