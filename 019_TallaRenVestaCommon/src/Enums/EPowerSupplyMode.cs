using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// The Display attribute resolves Name and Description through ResManager, so both resource
    /// keys must exist or the lookup fails at display time.
    /// </summary>
    public enum EPowerSupplyMode
    {
        [Display(Name = nameof(ResManager.One), Description = nameof(ResManager.OneAddressPS), ResourceType = typeof(ResManager))]
        One,
        [Display(Name = nameof(ResManager.Three), Description = nameof(ResManager.ThreeAddressPS), ResourceType = typeof(ResManager))]
        Three,
        [Display(Name = nameof(ResManager.Four), Description = nameof(ResManager.FourAddressPS), ResourceType = typeof(ResManager))]
        Four,

        // Names the Configurator (002) uses, appended so earlier members keep their numbers.
        R12,
        R24,
        R24Reserve,
        // Names the Configurator (002) uses, appended with their own numbers so earlier members keep theirs.
        MainWithoutBackupDevice = 6,
        MainWithBackupDevice = 7,
        BackupDevice = 8,
        PowerSupplyMode_2P2H = 9,
        PowerSupplyMode_3P1H = 10,
        PowerSupplyMode_2P1H = 11
    }
}
