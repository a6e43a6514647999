using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// A, B and C are numbered 0 to 2. Default(EAlgorithm) is A.
    /// </summary>
    public enum EAlgorithm
    {
        [Display(Name = nameof(ResManager.AlgorithmA), ResourceType = typeof(ResManager))]
        A = 0,

        [Display(Name = nameof(ResManager.AlgorithmB), ResourceType = typeof(ResManager))]
        B = 1,

        [Display(Name = nameof(ResManager.AlgorithmC), ResourceType = typeof(ResManager))]
        C = 2,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        HighPriority = 3,
        OR = 4,
        SecondRayWithTestZone = 5,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        Standard = 6,
        Reask = 7,
        Forced = 8,
        AlarmZone = 9
    }
}
