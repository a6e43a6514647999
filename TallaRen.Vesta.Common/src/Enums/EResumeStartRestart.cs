/*
 * Choices for counting on resume, start or restart. Only None, ContinueCounting and ResetCounting
 * carry localized names.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EResumeStartRestart
    {
        [Display(Name = nameof(ResManager.NoneResumeStartRestart), ResourceType = typeof(ResManager))]
        None,
        [Display(Name = nameof(ResManager.ContinueCounting), ResourceType = typeof(ResManager))]
        ContinueCounting,
        [Display(Name = nameof(ResManager.ResetCounting), ResourceType = typeof(ResManager))]
        ResetCounting,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Disable,
        /// <summary>
        /// Disable takes 3 after ResetCounting (2), so NoResume is 4 and Start is 7.
        /// </summary>
        NoResume,
        OffAndOn,
        Restart,
        Start
    }
}
