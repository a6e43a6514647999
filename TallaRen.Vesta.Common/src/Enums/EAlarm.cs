using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Сигнализация
    /// </summary>
    public enum EAlarm
    {
        /// <summary>
        /// Срабатывание
        /// </summary>
        [Display(Name = nameof(ResManager.Triggering), ResourceType = typeof(ResManager))]
        None = 0,

        /// <summary>
        /// Двойное срабатывание
        /// </summary>
        [Display(Name = nameof(ResManager.DoubleTriggering), ResourceType = typeof(ResManager))]
        Fire2 = 1,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        // (the XML export writes double triggering as Double, the import reads it as ManFire, single as Fire)
        Double = Fire2,
        Fire = None,
        ManFire = Fire2
    }
}
