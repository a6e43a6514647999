/*
 * Numbers the device categories with explicit values 0 to 27. The first eighteen are each paired
 * with a Display resource key in ResManager; the appended members from Dal onward carry no Display
 * attribute.
 */
using System.ComponentModel.DataAnnotations;
namespace TallaRen.Vesta.Common.Enums
{
    //Специально присвоил значения явно, чтобы они не поменялись при дополнении enum'а
    public enum EDeviceGroup
    {
        [Display(ResourceType = typeof(ResManager), Name = "POO")]
        Poo = 0,
        [Display(ResourceType = typeof(ResManager), Name = "IC")]
        IC = 1,
        /// <summary>
        /// Resource keys need not match member names: Panel reads key Panels, Keyboard reads
        /// Keyboards and PowerSupply reads PowerSupples, so renaming a member leaves its shown text
        /// unchanged.
        /// </summary>
        [Display(ResourceType = typeof(ResManager), Name = "Panels")]
        Panel = 2,
        /// <summary>
        /// Keyboard is 3 here but 8 in EConditionElement, while Panel is 2 in both, so values
        /// passed between the two enums line up only by name.
        /// </summary>
        [Display(ResourceType = typeof(ResManager), Name = "Keyboards")]
        Keyboard = 3,
        [Display(ResourceType = typeof(ResManager), Name = "EntryModule")]
        EntryModule = 4,
        [Display(ResourceType = typeof(ResManager), Name = "ExitModule")]
        ExitModule = 5,
        [Display(ResourceType = typeof(ResManager), Name = "EntryExitModule")]
        EntryExitModule = 6,
        [Display(ResourceType = typeof(ResManager), Name = "Detector")]
        Detector = 7,
        [Display(ResourceType = typeof(ResManager), Name = "StartModule")]
        StartModule = 8,
        [Display(ResourceType = typeof(ResManager), Name = "Annunciator")]
        Annunciator = 9,
        [Display(ResourceType = typeof(ResManager), Name = "AnnunciatorEridan")]
        AnnunciatorEridan = 10,
        [Display(ResourceType = typeof(ResManager), Name = "PowerSupples")]
        PowerSupply = 11,
        [Display(ResourceType = typeof(ResManager), Name = "VoltageModule")]
        VoltageModule = 12,
        [Display(ResourceType = typeof(ResManager), Name = "DetectorEridan")]
        DetectorEridan = 13,
        [Display(ResourceType = typeof(ResManager), Name = "DetectorExEridan")]
        DetectorExEridan = 14,
        [Display(ResourceType = typeof(ResManager), Name = "StartModuleEridan")]
        StartModuleEridan = 15,
        [Display(ResourceType = typeof(ResManager), Name = "StartModuleExEridan")]
        StartModuleExEridan = 16,
        [Display(ResourceType = typeof(ResManager), Name = "AnnunciatorExEridan")]
        AnnunciatorExEridan = 17,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Dal = 18,
        /// <summary>
        /// Values run on without gaps from Dal = 18 to Xs2000 = 27, so the next free number is 28.
        /// </summary>
        IpModule = 19,
        Jay = 20,
        JayRom485 = 21,
        Module = 22,
        NAMIExit = 23,
        Sam = 24,
        Siren = 25,
        U1AOExit = 26,
        Xs2000 = 27
    }
}
