using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Обрыв
    /// </summary>
    public enum EBreak
    {
        /// <summary>
        /// None is 0 and is the default. Alarm shares the Triggering resource with EAlarm.None.
        /// </summary>
        [Display(Name = nameof(ResManager.EBreak), ResourceType = typeof(ResManager))]
        None = 0,

        [Display(Name = nameof(ResManager.Triggering), ResourceType = typeof(ResManager))]
        Alarm = 1,

        [Display(Name = nameof(ResManager.Norm), ResourceType = typeof(ResManager))]
        Ok = 2,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Failure = 3
    }
}
