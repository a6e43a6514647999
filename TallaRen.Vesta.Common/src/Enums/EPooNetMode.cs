using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Mode1 to Mode3 are stored as 0 to 2, one less than the number in each name.
/// </summary>
public enum EPooNetMode
{
    [Display(Name = nameof(ResManager.PooNetMode1), ResourceType = typeof(ResManager))]
    Mode1 = 0,
    [Display(Name = nameof(ResManager.PooNetMode2), ResourceType = typeof(ResManager))]
    Mode2 = 1,
    [Display(Name = nameof(ResManager.PooNetMode3), ResourceType = typeof(ResManager))]
    Mode3 = 2,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Main = 3,
    MainWithReserve = 4
}
