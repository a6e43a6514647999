using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EAutoOnInit
    {
        /// <summary>
        /// On is 0, so an unset value means On.
        /// </summary>
        [Display(Name = nameof(ResManager.OnAutoOnInit), ResourceType = typeof(ResManager))]
        On = 0,

        [Display(Name = nameof(ResManager.OffAutoOnInit), ResourceType = typeof(ResManager))]
        Off = 1,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Activate = 2,
        AsStart = 3,
        HaveSeparateAlgorithm = 4,
        No = 5
    }
}
