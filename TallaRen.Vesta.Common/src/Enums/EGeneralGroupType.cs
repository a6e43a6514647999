using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// No Display attributes, so these values carry no localised label. Values 0 to 3 are explicit.
/// </summary>
public enum EGeneralGroupType
{
    Start = 0,
    StartOrFire = 1,
    Fire = 2,
    Failure = 3,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    // The general zone an imported entry or an unsorted exit goes to: the failure zone, the only one holding entries.
    GOT = Failure,
    StartDevices = Start,
    StartOrFireDevices = StartOrFire
}
