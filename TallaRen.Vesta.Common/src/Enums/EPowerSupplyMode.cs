/*
 * Lists power supply modes by address count: One, Three and Four each get a localized name and
 * description from ResManager. The rest are hidden aliases that share those three values.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EPowerSupplyMode
    {
        /// <summary>
        /// Values run 0, 1, 2, not 1, 3, 4. Casting Four to int gives 2, so the address count comes
        /// from the member, not its number.
        /// </summary>
        [Display(Name = nameof(ResManager.One), Description = nameof(ResManager.OneAddressPS), ResourceType = typeof(ResManager))]
        One,
        [Display(Name = nameof(ResManager.Three), Description = nameof(ResManager.ThreeAddressPS), ResourceType = typeof(ResManager))]
        Three,
        [Display(Name = nameof(ResManager.Four), Description = nameof(ResManager.FourAddressPS), ResourceType = typeof(ResManager))]
        Four,

        // Names the Configurator uses for the same three modes (1, 3 or 4 addresses): aliases, kept out of pickers.
        [Browsable(false)] R12 = One,
        [Browsable(false)] R24 = Three,
        [Browsable(false)] R24Reserve = Four,
        [Browsable(false)] MainWithoutBackupDevice = One,
        [Browsable(false)] MainWithBackupDevice = Three,
        [Browsable(false)] BackupDevice = Four,
        [Browsable(false)] PowerSupplyMode_2P1H = One,
        [Browsable(false)] PowerSupplyMode_2P2H = Three,
        [Browsable(false)] PowerSupplyMode_3P1H = Four
    }
}
