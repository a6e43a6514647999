/*
 * Categories All, Time, Disabled and State shown by localized names; Disabled takes its text from
 * the DisableControl resource.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EVisibleCategory
    {
        [Display(Name = nameof(ResManager.AllCategory), ResourceType = typeof(ResManager))]
        All,
        [Display(Name = nameof(ResManager.TimeCategory), ResourceType = typeof(ResManager))]
        Time,
        [Display(Name = nameof(ResManager.DisableControl), ResourceType = typeof(ResManager))]
        Disabled,
        [Display(Name = nameof(ResManager.StateCategory), ResourceType = typeof(ResManager))]
        State,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Delays,
        /// <summary>
        /// Delays takes 4 after State (3), so Entry is 5 and Timings is 10; none of these has a
        /// Display name.
        /// </summary>
        Entry,
        Failures,
        Modes,
        Options,
        Signals,
        Timings
    }
}
